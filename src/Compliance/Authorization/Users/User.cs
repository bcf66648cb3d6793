using Abp.Domain.Entities;

namespace Peltafen.Compliance.Authorization.Users
{
    /// <summary>
    /// A user of a tenant (TenantId set) or of the host (TenantId null); IsAdmin marks the
    /// tenant's administrators.
    /// </summary>
    public class User : Entity<long>
    {
        public int? TenantId { get; set; }
        public string UserName { get; set; }
        public bool IsAdmin { get; set; }
    }
}
