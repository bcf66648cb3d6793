using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using MySql.Data.MySqlClient;

namespace Peltafen.Compliance.EntityFrameworkCore
{
    /// <summary>
    /// On a clean database: creates the tables of every entity, then runs the SQL scripts shipped
    /// in Sql/ (the stored procedures and the demo data) in the order of their names, each statement ended by $$.
    /// </summary>
    public static class ComplianceDbSetup
    {
        public static void EnsureCreated(ComplianceDbContext db)
        {
            if (!db.Database.EnsureCreated())
                return;

            var assembly = typeof(ComplianceDbSetup).Assembly;
            var connection = (MySqlConnection)db.Database.GetDbConnection();
            connection.Open();
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".sql")).OrderBy(n => n))
            {
                using var reader = new StreamReader(assembly.GetManifestResourceStream(name));
                foreach (var statement in reader.ReadToEnd().Split("$$").Where(s => !string.IsNullOrWhiteSpace(s)))
                {
                    using var command = new MySqlCommand(statement, connection);
                    command.ExecuteNonQuery();
                }
            }
            connection.Close();
        }
    }
}
