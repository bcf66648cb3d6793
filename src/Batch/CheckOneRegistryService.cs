using System.Threading.Tasks;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.EntityFrameworkCore;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// Registro de los pedidos de informe.
    /// </summary>
    public static class CheckOneRegistryService
    {
        /// <summary>
        /// Adds the order to the context, so it is stored when the context is saved, and gives it
        /// back.
        /// </summary>
        public static async Task<CheckOneBatchControlRecord> GetRegistry(CheckOneBatchControlRecord record, ComplianceDbContext dbContext)
        {
            await dbContext.CheckOneBatchControlRecords.AddAsync(record);
            return record;
        }
    }
}
