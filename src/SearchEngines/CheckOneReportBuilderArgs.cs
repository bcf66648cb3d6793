using Abp;
using System;
using System.Net.Http;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// Marked serializable so the arguments can be persisted and passed to a background job.
    /// </summary>
    [Serializable]
    public class CheckOneReportBuilderArgs
    {
        public UserIdentifier User { get; set; }

        public long CheckOneId { get; set; }

        public int TenantId { get; set; }

        public string TenantName { get; set; }
        public bool InlcuirNSE { get; set; }
        public string Plan { get; set; }
        /// <summary>
        /// Passed on as the result count; null means the client falls back to 100.
        /// </summary>
        public int? CantidadElementosInfo { get; set; }

        /// <summary>
        /// The control asked of the unirest service, with the token the service issued; the token
        /// is also the order's code.
        /// </summary>
        public long ConsultaId { get; set; }
        public string Token { get; set; }

        public string Cuit { get; set; }
        public string SujetoObligado { get; set; }
        /// <summary>
        /// The report's reference (informe_ref) sent with the order.
        /// </summary>
        public string Identificador { get; set; }
    }
}
