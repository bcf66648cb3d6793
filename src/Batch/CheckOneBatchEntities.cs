/*
 * Maps the batch tables as EF entities with long keys, except the grid, which uses Entity's int
 * key. Control records and person records point to their configuration through
 * BatchControlConfigId. The record managers copy the configuration's TenantId onto the records
 * they create.
 */
using System;
using Abp.Domain.Entities;
using Peltafen.Compliance.BribelixModule.SAP;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// Configuración de un lote de controles: su origen de personas, su grid y su periodo.
    /// </summary>
    public class CheckOneBatchControlConfig : Entity<long>
    {
        public int TenantId { get; set; }
        public string Name { get; set; }
        public string Identifier { get; set; }
        public int Version { get; set; }
        public int loads { get; set; }
        public string mail_send_account { get; set; }
        public string password_send_account { get; set; }
        public string mail_from_account { get; set; }
        public string JsonStringDatasource { get; set; }
        public string PeopleTypeCode { get; set; }
        public string PeopleCategoryCode { get; set; }
        public int JsonPageNumber { get; set; }
        public string BatchControlConfigGridId { get; set; }
        public long? ControlId { get; set; }
        public Status Status { get; set; }
        /// <summary>
        /// The period bounds are plain strings, and nothing here checks their format or that the
        /// start precedes the end.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>Finalized or Blocked once a run ends.</summary>
        public string ExecutionState { get; set; }
    }

    /// <summary>
    /// Una ejecución (o un pedido) de un lote; también es el registro que se envía al proveedor.
    /// </summary>
    public class CheckOneBatchControlRecord : Entity<long>
    {
        public int TenantId { get; set; }
        /// <summary>
        /// Links the record to CheckOneBatchControlConfig by id; the record manager sets it
        /// together with the configuration's tenant.
        /// </summary>
        public long BatchControlConfigId { get; set; }
        public int? SegmentId { get; set; }
        /// <summary>
        /// False, with a FailureReason, for runs stopped by a failure.
        /// </summary>
        public bool IsSuccess { get; set; }
        public string FailureReason { get; set; }
        /// <summary>
        /// Set from the local clock when the object is created, not when it is saved, and
        /// overwritten by the stored value when a row is loaded.
        /// </summary>
        public DateTime CreationTime { get; set; } = DateTime.Now;

        public string cli_a { get; set; }
        public string cli_df { get; set; }
        public string cli_cuit { get; set; }
        public string cli_r_soc { get; set; }
        public string cli_use { get; set; }
        public string file_template { get; set; }
        public int rpt_value { get; set; }
        public string rs_df { get; set; }
        public string codigo { get; set; }
        public string nov { get; set; }
        public string rpt_serie { get; set; }
        public string factura_serie { get; set; }
        public string factura_nro { get; set; }
        public string std_rep_gen { get; set; }
        public string caso_nro { get; set; }
        public string ctrl_ip { get; set; }
        public string ctrl_usr { get; set; }
        public string ctrl_pc { get; set; }
        public string ctrl_tstamp { get; set; }
        public string ctrl_session { get; set; }
        public string ctrl_appname { get; set; }
        public string batch { get; set; }
        public string workflow { get; set; }
        public string plan { get; set; }
        public string informe_ref { get; set; }
    }

    /// <summary>
    /// El resultado de una persona dentro de un lote.
    /// </summary>
    public class CheckOnePersonBatchControlRecord : Entity<long>
    {
        public int TenantId { get; set; }
        public long BatchControlConfigId { get; set; }
        public long PersonId { get; set; }
        /// <summary>
        /// Incremented once per stored result; when a run ends with the person still pending, zero
        /// executions means the record is deleted, and more means it goes back to revalidation.
        /// </summary>
        public int ExecutionCount { get; set; }
        /// <summary>
        /// Holds one of the person-record manager's strings: pending, success, failure or
        /// revalidation.
        /// </summary>
        public string Status { get; set; }
        public string Reason { get; set; }
        /// <summary>
        /// Null until the first result is stored, then the clock time of the latest one.
        /// </summary>
        public DateTime? LastExecutionTime { get; set; }
    }

    public class CheckOneBatchControlConfigGrid : Entity
    {
        public int TenantId { get; set; }
        public string GridConfig { get; set; }
    }
}
