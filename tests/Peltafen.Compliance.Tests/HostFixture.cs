using System;
using System.Net.Http;
using System.Threading.Tasks;
using Abp.Dependency;
using Microsoft.AspNetCore.Mvc.Testing;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using Peltafen.Compliance.EntityFrameworkCore;

namespace Peltafen.Compliance.Tests
{
    /// <summary>
    /// The host as the program joins it, on a database of its own that the setup creates and the
    /// fixture drops at the end. ABP's container is static, so every test shares this one host.
    /// </summary>
    public class HostFixture : IDisposable
    {
        public const int AdminId = 1, HostUserId = 2, TenantId = 1;

        private readonly string _connectionString;
        public WebApplicationFactory<Program> Factory { get; }

        public HostFixture()
        {
            _connectionString = $"Server=127.0.0.1;Port=3306;Database=compliance_test_{Guid.NewGuid():N};User=compliance;Password=compliance;";
            Environment.SetEnvironmentVariable("ConnectionStrings__Default", _connectionString);
            Factory = new WebApplicationFactory<Program>();
            Factory.CreateClient().Dispose();
        }

        public HttpClient Client(long userId)
        {
            var client = Factory.CreateClient();
            client.DefaultRequestHeaders.Add("X-User-Id", userId.ToString());
            return client;
        }

        /// <summary>Runs work on a DbContext of the host and saves it.</summary>
        public async Task Db(Func<ComplianceDbContext, Task> work)
        {
            using var db = IocManager.Instance.ResolveAsDisposable<ComplianceDbContext>();
            await work(db.Object);
            await db.Object.SaveChangesAsync();
        }

        public static async Task<JToken> Result(HttpResponseMessage response)
        {
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {body}");
            return JObject.Parse(body)["result"];
        }

        public void Dispose()
        {
            Factory.Dispose();
            using var connection = new MySqlConnection(_connectionString);
            connection.Open();
            using var command = new MySqlCommand($"DROP DATABASE `{connection.Database}`", connection);
            command.ExecuteNonQuery();
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture> { }
}
