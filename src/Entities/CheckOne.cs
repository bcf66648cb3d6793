/*
 * Stores one screening check as an ABP entity with a long Id: the tenant, nullable segment ids,
 * the person checked, the provider's report fields, batch and SAP subscription state, and the
 * order's workflow fields. The workflow dates are plain strings, in the same shape as
 * CheckOnePostResult, so they must be parsed (for example with StringExtensions.ToDateTime) before
 * any date comparison. BuildAsApiMethodExpandoObject is the one behaviour, and it builds the
 * request shape from four of these properties.
 */
using System;
using System.Dynamic;
using Abp.Domain.Entities;
using Peltafen.Compliance.BribelixModule.Common;
using Peltafen.Compliance.BribelixModule.SuscriptionSAP;

namespace Peltafen.Compliance.BribelixModule.Entities
{
    /// <summary>
    /// Un control de una persona: los segmentos por los que filtra el grid, los datos del informe
    /// del proveedor y el flujo del pedido.
    /// </summary>
    public class CheckOne : Entity<long>
    {
        /// <summary>
        /// The class implements only Entity&lt;long&gt;, not IMustHaveTenant, so ABP's automatic
        /// tenant filter does not cover it, and every query must filter on TenantId itself.
        /// </summary>
        public int TenantId { get; set; }
        public string Identificador { get; set; }

        public CheckOneProcessingStatus ProcessingStatus { get; set; }
        public CheckOneCBCSegmentStatus CBCSegmentStatus { get; set; }
        public int? CheckOriginSegmentId { get; set; }
        public int? BranchSegmentId { get; set; }
        public int? TransactionResultSegmentId { get; set; }
        public int? AmountSegmentId { get; set; }
        public int? TerritorySegmentId { get; set; }
        public int? DistrictSegmentId { get; set; }
        public int? RegionSegmentId { get; set; }
        public int? CustomerTypeSegmentId { get; set; }
        public int? RatingSegmentId { get; set; }
        public int? BeneficiarySegmentId { get; set; }
        public int? DateSegmentId { get; set; }
        public int? RequestOriginSegmentId { get; set; }
        public int? SegmentId { get; set; }
        public string Description { get; set; }
        public string DescriptionDetail { get; set; }
        public long? PersonId { get; set; }
        public string PersonName { get; set; }
        public string PersonDocument { get; set; }
        public string AdditionalData { get; set; }
        /// <summary>
        /// This is not nullable, so a check created without setting it holds DateTime.MinValue.
        /// </summary>
        public DateTime CreationTime { get; set; }
        public DateTime? ProcessedDate { get; set; }

        // Informe del proveedor
        public string Plan { get; set; }
        public string PrI { get; set; }
        public string nivelici { get; set; }
        public string ReportFile { get; set; }

        // Lote y suscripción
        public long? CheckOneBatchControlConfigId { get; set; }
        public DateTime? BatchDate { get; set; }
        /// <summary>
        /// This is not nullable, so a new check starts at the enum's zero value.
        /// </summary>
        public SapSuscriptionState SapSuscriptionState { get; set; }

        // Flujo del pedido (Workflow)
        public string BribelixId { get; set; }
        public string State { get; set; }
        public string StateDate { get; set; }
        public string ReportDate { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
        public string Ref { get; set; }
        public string CasoNro { get; set; }
        public string ClientRef { get; set; }

        /// <summary>
        /// The check as the provider's API takes it.
        /// </summary>
        public ExpandoObject BuildAsApiMethodExpandoObject()
        {
            // Each assignment adds a member under the name written, even when the value is null,
            // so the key is still present; for example, a null PersonDocument gives iddocumento
            // set to null.
            dynamic o = new ExpandoObject();
            o.iddocumento = PersonDocument;
            o.nombre = PersonName;
            o.plan = Plan;
            // Identificador goes out as informe_ref, the same name that CheckOnePostResult and the
            // order registry use.
            o.informe_ref = Identificador;
            return o;
        }
    }
}
