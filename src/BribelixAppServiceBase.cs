using Abp.Application.Services;
using Peltafen.Compliance.Authorization.Users;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// All your application services inherit from this class.
    /// Other services may inherit too but this class has some useful methods for an application service.
    /// </summary>
    public abstract class BribelixAppServiceBase : ApplicationService
    {
        public UserManager UserManager { get; set; }

        /// <summary>
        /// Returns the session's tenant id and throws when there is none, so tenant-only logic
        /// cannot run for a host user with a null TenantId.
        /// </summary>
        protected int GetCurrentTenantIdOrCrash()
        {
            var tenantId = AbpSession.TenantId;
            if (tenantId == null)
                throw new System.Exception("There should be a tenant. Host users should use TenantSettingsAppService to manage tenant settings.");
            return tenantId.Value;
        }
    }
}
