using System.Linq;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Services;
using Abp.Timing;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// El resultado de cada persona de un lote: pendiente mientras se la consulta, luego exitoso
    /// (con "data-not-found" como motivo si el proveedor no tiene datos) o fallido con su motivo.
    /// </summary>
    public class CheckOnePersonBatchControlRecordManager : DomainService
    {
        public const string Pending = "pending";
        public const string Success = "success";
        public const string Failure = "failure";
        public const string Revalidation = "revalidation";

        private readonly IRepository<CheckOnePersonBatchControlRecord, long> _recordRepository;
        private readonly IRepository<CheckOneBatchControlConfig, long> _configRepository;

        public CheckOnePersonBatchControlRecordManager(IRepository<CheckOnePersonBatchControlRecord, long> recordRepository,
                                                       IRepository<CheckOneBatchControlConfig, long> configRepository)
        {
            _recordRepository = recordRepository;
            _configRepository = configRepository;
        }

        /// <summary>
        /// El registro de la persona en el lote, pendiente hasta que se guarde el resultado de esta
        /// consulta; la primera vez se crea sin ejecuciones.
        /// </summary>
        public async Task<CheckOnePersonBatchControlRecord> GetRecord(long personId, long configBatchControlId)
        {
            var record = await _recordRepository.FirstOrDefaultAsync(r => r.PersonId == personId && r.BatchControlConfigId == configBatchControlId);
            if (record == null)
            {
                var config = await _configRepository.GetAsync(configBatchControlId);
                record = await _recordRepository.InsertAsync(new CheckOnePersonBatchControlRecord
                {
                    TenantId = config.TenantId,
                    BatchControlConfigId = configBatchControlId,
                    PersonId = personId,
                    Status = Pending
                });
                // Saved now so that the next lookup of this person in the run finds it.
                await CurrentUnitOfWork.SaveChangesAsync();
            }
            else
            {
                record.Status = Pending;
            }
            return record;
        }

        public Task CreateRecordSuccessful(long personId, long configBatchControlId, string reason = null)
        {
            return SetResult(personId, configBatchControlId, Success, reason);
        }

        public Task CreateRecordFailure(long personId, long configBatchControlId, string reason)
        {
            return SetResult(personId, configBatchControlId, Failure, reason);
        }

        /// <summary>
        /// Las personas que la ejecución dejó pendientes: las ya ejecutadas antes vuelven a
        /// revalidación; las que nunca se ejecutaron se borran.
        /// </summary>
        public static async Task UpdatePendingRecordsToRevalidationOrDeletedOnFail(FilterPendingResults filter)
        {
            using (var recordRepository = IocManager.Instance.ResolveAsDisposable<IRepository<CheckOnePersonBatchControlRecord, long>>())
            {
                // The status is read from the tracked records, so results not saved yet count.
                var pending = (await recordRepository.Object.GetAllListAsync(r => r.BatchControlConfigId == filter.ConfigurationNumber)).Where(r => r.Status == Pending);
                foreach (var record in pending)
                {
                    if (record.ExecutionCount > 0)
                        record.Status = Revalidation;
                    else
                        await recordRepository.Object.DeleteAsync(record);
                }
            }
        }

        private async Task SetResult(long personId, long configBatchControlId, string status, string reason)
        {
            var record = await GetRecord(personId, configBatchControlId);
            record.Status = status;
            record.Reason = reason;
            record.ExecutionCount++;
            record.LastExecutionTime = Clock.Now;
        }
    }
}
