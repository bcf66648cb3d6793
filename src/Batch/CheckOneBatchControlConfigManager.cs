/*
 * Marks a batch configuration as finalized or blocked by writing one of two ExecutionState strings
 * onto it.
 */
using System.Threading.Tasks;
using Abp.Domain.Repositories;
using Abp.Domain.Services;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// Las configuraciones de lote: SearchEngine es su repositorio; al terminar una ejecución la
    /// configuración queda finalizada o bloqueada (ExecutionState).
    /// </summary>
    public class CheckOneBatchControlConfigManager : DomainService
    {
        public const string Finalized = "Finalized";
        public const string Blocked = "Blocked";

        public CheckOneBatchControlConfigManager(IRepository<CheckOneBatchControlConfig, long> searchEngine)
        {
            SearchEngine = searchEngine;
        }

        /// <summary>
        /// Public, so callers outside the manager also use this repository.
        /// </summary>
        public IRepository<CheckOneBatchControlConfig, long> SearchEngine { get; }

        public Task FinalizedBatchControlConfig(long configBatchControlId)
        {
            // Both public methods go through SetExecutionState and differ only in the string
            // written.
            return SetExecutionState(configBatchControlId, Finalized);
        }

        public Task BlockBatchControlConfig(long configBatchControlId)
        {
            return SetExecutionState(configBatchControlId, Blocked);
        }

        private async Task SetExecutionState(long configBatchControlId, string executionState)
        {
            // An unknown id is ignored silently; the new state is set on the tracked entity only
            // and reaches the database when the unit of work saves.
            var config = await SearchEngine.FirstOrDefaultAsync(configBatchControlId);
            if (config != null)
                config.ExecutionState = executionState;
        }
    }
}
