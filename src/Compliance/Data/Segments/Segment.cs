/*
 * A named, coded segment owned by one tenant, stored through the context's Segments set.
 */
using Abp.Domain.Entities;

namespace Peltafen.Compliance.Data.Segments
{
    public class Segment : Entity
    {
        public int TenantId { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
