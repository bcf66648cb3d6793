using System;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// Argumentos de BribelixBatchEvaluationAsyncBackgroundJob: la configuración de lote a evaluar.
    /// Marked serializable so the arguments can be persisted and passed to a background job.
    /// </summary>
    [Serializable]
    public class CheckOneExecuteBatchEvaluationArgs
    {
        public long ConfigBatchControlId { get; set; }

        public string ChaveProcess { get; set; }

        public int TenantId { get; set; }

        public long? UserId { get; set; }
    }
}
