/*
 * A customer entity with a long key, holding its tenant, name and document.
 */
using Abp.Domain.Entities;

namespace Peltafen.Compliance.People.Customers
{
    public class Customer : Entity<long>
    {
        public int TenantId { get; set; }
        public string Name { get; set; }
        public string Document { get; set; }
    }
}
