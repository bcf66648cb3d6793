/*
 * Shapes for the checks grid and for a single check. CheckOneGridDto lists, for each kind of
 * segment, a nullable id with its code and description. It also carries the person, the processing
 * state, the dates and a TotalCount on every row. CheckOneGridResult pairs a TotalCount with the
 * array of rows, and CheckOneDto is the fuller view of one check with its plan, series, number and
 * batch config link.
 */
using System;
using Abp.Application.Services.Dto;
using Peltafen.Compliance.BribelixModule.Common;

namespace Peltafen.Compliance.BribelixModule.Dto
{
    /// <summary>
    /// A row of the checks grid, in the order rpt_checkone_search gives its columns.
    /// </summary>
    public class CheckOneGridDto : EntityDto<long>
    {
        /// <summary>
        /// Both states are enums from the Common namespace, so they serialize by their enum values,
        /// not as free text.
        /// </summary>
        public CheckOneProcessingStatus ProcessingStatus { get; set; }
        public CheckOneCBCSegmentStatus CBCSegmentStatus { get; set; }
        /// <summary>
        /// Each segment kind comes as a nullable int id followed by a code and a description; the
        /// same triple repeats for branch, transaction result, amount, territory, district, region,
        /// customer type and rating.
        /// </summary>
        public int? CheckOriginSegmentId { get; set; }
        public string CheckOriginSegmentCode { get; set; }
        public string CheckOriginSegmentDescription { get; set; }
        public int? BranchSegmentId { get; set; }
        public string BranchSegmentCode { get; set; }
        public string BranchSegmentDescription { get; set; }
        public int? TransactionResultSegmentId { get; set; }
        public string TransactionResultSegmentCode { get; set; }
        public string TransactionResultSegmentDescription { get; set; }
        public int? AmountSegmentId { get; set; }
        public string AmountSegmentCode { get; set; }
        public string AmountSegmentDescription { get; set; }
        public int? TerritorySegmentId { get; set; }
        public string TerritorySegmentCode { get; set; }
        public string TerritorySegmentDescription { get; set; }
        public int? DistrictSegmentId { get; set; }
        public string DistrictSegmentCode { get; set; }
        public string DistrictSegmentDescription { get; set; }
        public int? RegionSegmentId { get; set; }
        public string RegionSegmentCode { get; set; }
        public string RegionSegmentDescription { get; set; }
        public int? CustomerTypeSegmentId { get; set; }
        public string CustomerTypeSegmentCode { get; set; }
        public string CustomerTypeSegmentDescription { get; set; }
        public int? RatingSegmentId { get; set; }
        public string RatingSegmentCode { get; set; }
        public string RatingSegmentDescription { get; set; }
        /// <summary>
        /// Date and request origin come only as descriptions, with no id or code.
        /// </summary>
        public string DateSegmentDescription { get; set; }
        public string RequestOriginSegmentDescription { get; set; }
        public string Description { get; set; }
        public string DescriptionDetail { get; set; }
        /// <summary>
        /// The person id is int? here, while CheckOneDto carries it as long?.
        /// </summary>
        public int? PersonId { get; set; }
        public string PersonName { get; set; }
        public string PersonDocument { get; set; }
        public string AdditionalData { get; set; }
        /// <summary>
        /// CreationTime is required, while ProcessedDate is nullable and so may be absent on a row.
        /// </summary>
        public DateTime CreationTime { get; set; }
        public DateTime? ProcessedDate { get; set; }
        public int? SegmentId { get; set; }
        public string SegmentDescription { get; set; }
        /// <summary>
        /// Repeated on every row; CheckOneGridResult also has a TotalCount of its own beside the
        /// row array.
        /// </summary>
        public int TotalCount { get; set; }
    }

    public class CheckOneGridResult
    {
        public int TotalCount { get; set; }
        /// <summary>
        /// An array, not a list, so the rows are fixed in number once they are built.
        /// </summary>
        public CheckOneGridDto[] Data { get; set; }
    }

    /// <summary>
    /// One check, as Read gives it.
    /// </summary>
    public class CheckOneDto : EntityDto<long>
    {
        /// <summary>
        /// Unlike the grid row, this view carries the check's own identifier, plan, series and
        /// number, but none of the segment columns.
        /// </summary>
        public string Identificador { get; set; }
        public CheckOneProcessingStatus ProcessingStatus { get; set; }
        /// <summary>
        /// Declared as long?, so it can hold ids beyond the int? range used by CheckOneGridDto.
        /// </summary>
        public long? PersonId { get; set; }
        public string PersonName { get; set; }
        public string PersonDocument { get; set; }
        public string Description { get; set; }
        public string DescriptionDetail { get; set; }
        public string AdditionalData { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime? ProcessedDate { get; set; }
        public string Plan { get; set; }
        public string PrI { get; set; }
        public string nivelici { get; set; }
        /// <summary>
        /// Links the check to a batch control config; Supplier carries a field of the same name and
        /// type.
        /// </summary>
        public long? CheckOneBatchControlConfigId { get; set; }
        /// <summary>
        /// State is text here, kept apart from the ProcessingStatus enum.
        /// </summary>
        public string State { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
    }
}
