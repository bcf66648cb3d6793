using Abp.Domain.Entities;

namespace Peltafen.Compliance.People.Suppliers
{
    /// <summary>
    /// A person of a batch: the batch evaluation asks the provider for its document.
    /// </summary>
    public class Supplier : Entity<long>
    {
        public int TenantId { get; set; }
        public string Name { get; set; }
        public string Document { get; set; }
        public int? SegmentId { get; set; }
        public long? CheckoneBatchControlConfigId { get; set; }
    }
}
