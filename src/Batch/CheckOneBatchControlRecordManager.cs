/*
 * Stores a failed batch run as a new CheckOneBatchControlRecord tied to its configuration and
 * tenant.
 */
using System.Threading.Tasks;
using Abp.Domain.Repositories;
using Abp.Domain.Services;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// Los registros de ejecución de un lote: una falla del lote (límite diario, requisitos) queda
    /// como un registro no exitoso con su motivo.
    /// </summary>
    public class CheckOneBatchControlRecordManager : DomainService
    {
        private readonly IRepository<CheckOneBatchControlRecord, long> _recordRepository;
        /// <summary>
        /// Read only to find the configuration's tenant.
        /// </summary>
        private readonly IRepository<CheckOneBatchControlConfig, long> _configRepository;

        public CheckOneBatchControlRecordManager(IRepository<CheckOneBatchControlRecord, long> recordRepository,
                                                 IRepository<CheckOneBatchControlConfig, long> configRepository)
        {
            _recordRepository = recordRepository;
            _configRepository = configRepository;
        }

        public async Task<CheckOneBatchControlRecord> CreateRecordFailure(long configBatchControlId, string failureReason)
        {
            // GetAsync throws when the configuration id does not exist, so no orphan record is
            // inserted; the tenant is copied from the configuration.
            var config = await _configRepository.GetAsync(configBatchControlId);
            // Only the failure fields are set; the provider fields stay null, rpt_value stays 0
            // and CreationTime takes the current local time.
            return await _recordRepository.InsertAsync(new CheckOneBatchControlRecord
            {
                TenantId = config.TenantId,
                BatchControlConfigId = configBatchControlId,
                IsSuccess = false,
                FailureReason = failureReason
            });
        }
    }
}
