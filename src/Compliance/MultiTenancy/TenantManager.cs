using Abp.Domain.Services;

namespace Peltafen.Compliance.MultiTenancy
{
    /// <summary>
    /// Injected by the application services; the tenants themselves are the host's.
    /// </summary>
    public class TenantManager : DomainService
    {
    }
}
