/*
 * Shapes that the batch-control screens exchange: configs with their edit input, grid
 * configurations, the records a config sends to the provider, per-person execution records and the
 * people of a segment. CheckOneBatchControlDetails bundles one config, one record and a segment's
 * people into a single answer. The list inputs get SkipCount and MaxResultCount paging from
 * PagedResultRequestDto, and only the record list input adds a filter. Records point back to their
 * config through BatchControlConfigId, which is a long like the config's own Id.
 */
using System;
using System.Collections.Generic;
using Abp.Application.Services.Dto;
using Peltafen.Compliance.BribelixModule.SAP;

namespace Peltafen.Compliance.BribelixModule.Dto
{
    /// <summary>
    /// A batch control config as lists and details show it; the mail password is only in the edit
    /// input.
    /// </summary>
    public class CheckOneBatchControlConfigDto : EntityDto<long>
    {
        public string Name { get; set; }
        public string Identifier { get; set; }
        public int Version { get; set; }
        public int loads { get; set; }
        public string mail_send_account { get; set; }
        public string mail_from_account { get; set; }
        public string JsonStringDatasource { get; set; }
        public string PeopleTypeCode { get; set; }
        public string PeopleCategoryCode { get; set; }
        /// <summary>
        /// A plain int, so an input that omits it arrives as 0.
        /// </summary>
        public int JsonPageNumber { get; set; }
        public string BatchControlConfigGridId { get; set; }
        /// <summary>
        /// Nullable, so a config can exist without a control.
        /// </summary>
        public long? ControlId { get; set; }
        /// <summary>
        /// Typed by the Status enum from the SAP namespace, not by a string like ExecutionState.
        /// </summary>
        public Status Status { get; set; }
        /// <summary>
        /// StartDate and EndDate are carried as text rather than DateTime, so no date parsing or
        /// format check happens in this type.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string ExecutionState { get; set; }
    }

    /// <summary>
    /// Every stored field but the tenant, which is the session's: an update replaces the whole row.
    /// </summary>
    public class CheckOneBatchControlConfigEditInput : CheckOneBatchControlConfigDto
    {
        /// <summary>
        /// Declared only on the edit input, so serializing a plain CheckOneBatchControlConfigDto
        /// never emits this field.
        /// </summary>
        public string password_send_account { get; set; }
    }

    /// <summary>
    /// Adds nothing to ABP paging, so SkipCount and MaxResultCount are its only inputs.
    /// </summary>
    public class CheckOneBatchControlConfigListInput : PagedResultRequestDto
    {
    }

    /// <summary>
    /// Keyed by EntityDto's int Id, while configs and records use long keys; the grid configuration
    /// travels as one string.
    /// </summary>
    public class CheckOneBatchControlConfigGridDto : EntityDto
    {
        public string GridConfig { get; set; }
    }

    /// <summary>
    /// Carries the same two values as CheckOneBatchControlConfigGridDto, but as a plain class that
    /// is not an EntityDto.
    /// </summary>
    public class CheckOneGridList
    {
        public int Id { get; set; }
        public string GridConfig { get; set; }
    }

    public class CheckOneBatchControlRecordListDto : EntityDto<long>
    {
        public long BatchControlConfigId { get; set; }
        public int? SegmentId { get; set; }
        /// <summary>
        /// IsSuccess and FailureReason together give a record's outcome; FailureReason is free
        /// text.
        /// </summary>
        public bool IsSuccess { get; set; }
        public string FailureReason { get; set; }
        public DateTime CreationTime { get; set; }
    }

    public class CheckOneBatchControlRecordListInput : PagedResultRequestDto
    {
        /// <summary>Record ids as text; when none names a record of the tenant, all are listed.</summary>
        public List<string> bribelixKeyCollection { get; set; }
    }

    /// <summary>
    /// A record with the order fields it sends to the provider.
    /// </summary>
    public class CheckOneBatchControlRecordDetailsDto : CheckOneBatchControlRecordListDto
    {
        public string cli_a { get; set; }
        public string cli_df { get; set; }
        public string cli_cuit { get; set; }
        public string cli_r_soc { get; set; }
        public string cli_use { get; set; }
        public string file_template { get; set; }
        /// <summary>
        /// The only order field that is not text; an omitted value arrives as 0.
        /// </summary>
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
    /// Counts a person's runs under one config: ExecutionCount is a plain int, and
    /// LastExecutionTime is nullable, so a record can exist without an execution time.
    /// </summary>
    public class CheckOnePersonBatchControlRecordDto : EntityDto<long>
    {
        public long BatchControlConfigId { get; set; }
        public long PersonId { get; set; }
        public int ExecutionCount { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
        public DateTime? LastExecutionTime { get; set; }
    }

    public class CheckOnePersonBatchControlRecordListInput : PagedResultRequestDto
    {
    }

    /// <summary>
    /// The people of a segment.
    /// </summary>
    public class PersonDetailsDto
    {
        /// <summary>
        /// Not nullable here, unlike the SegmentId of a record or a supplier, so a missing segment
        /// reads as 0.
        /// </summary>
        public int SegmentId { get; set; }
        public string SegmentName { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null unless it is filled.
        /// </summary>
        public List<PersonDto> Persons { get; set; }
    }

    public class PersonDto : EntityDto<long>
    {
        public string Name { get; set; }
        public string Document { get; set; }
    }

    public class CheckOneBatchControlDetails
    {
        /// <summary>
        /// Each of the three parts is a separate reference and may be null on its own.
        /// </summary>
        public CheckOneBatchControlConfigDto controlConfig { get; set; }
        public CheckOneBatchControlRecordDetailsDto controlRecord { get; set; }
        public PersonDetailsDto peopleCustomerDetails { get; set; }
    }
}
