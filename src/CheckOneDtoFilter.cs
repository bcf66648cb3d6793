/*
 * Carries the checks grid's filter values, and for exports also the grid layout key.
 */
using System;
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Filters of the checks grid; a null list or 0 means no filter.
    /// </summary>
    public class CheckOneDtoFilter
    {
        public List<int> CheckOriginIds { get; set; }
        public List<long> BranchIds { get; set; }
        public List<int> TransactionResultIds { get; set; }
        public List<int> AmountIds { get; set; }
        public List<int> TerritoryIds { get; set; }
        public List<int> DistrictIds { get; set; }
        public List<int> RegionIds { get; set; }
        public List<int> CustomerTypeIds { get; set; }
        public List<int> RatingIds { get; set; }
        public List<int> BeneficiaryIds { get; set; }
        /// <summary>
        /// Nullable, so each date bound can be left unset.
        /// </summary>
        public DateTime? DateStart { get; set; }
        public DateTime? DateEnd { get; set; }
        /// <summary>
        /// These status and number fields are plain ints, so an unset field arrives as 0.
        /// </summary>
        public int ProcessingStatus { get; set; }
        public int CBCSegmentStatus { get; set; }
        public int SegmentStatus { get; set; }
        public int DefaultTransactionNumber { get; set; }
    }

    public class CheckOneExportDtoFilter : CheckOneDtoFilter
    {
        /// <summary>
        /// Adds only the grid configuration key to the grid filters, for the export.
        /// </summary>
        public string GridConfigKey { get; set; }
    }
}
