/*
 * Registers the module's permission tree with ABP. It defines a root permission with a tenant-only
 * batch configuration child and a host-only permission. Settings permissions go under the shared
 * Pages permission, which is reused when already defined and created otherwise. Display names are
 * looked up through the compliance localization source.
 */
using Abp.Authorization;
using Abp.Localization;
using Abp.MultiTenancy;

namespace Peltafen.Compliance.BribelixModule
{
    public class BribelixAuthorizationProvider : AuthorizationProvider
    {
        public override void SetPermissions(IPermissionDefinitionContext context)
        {
            // The module's own permissions, named by the services' AbpAuthorize attributes
            var bribelix = context.CreatePermission("Bribelix", L("Bribelix"));
            bribelix.CreateChildPermission("Bribelix.Tenant.BatchConfig", L("Bribelix.Tenant.BatchConfig"), multiTenancySides: MultiTenancySides.Tenant);
            context.CreatePermission("Bribelix.Host", L("Bribelix.Host"), multiTenancySides: MultiTenancySides.Host);

            //Host
            var pages = context.GetPermissionOrNull("Pages") ?? context.CreatePermission("Pages", L("Pages"));
            // No tenancy side is passed here, so this permission takes ABP's default of both
            // sides. The host settings service names it in its AbpAuthorize attribute.
            var settings = pages.CreateChildPermission("Bribelix.Host.Settings", L("Settings"));

            //Tenant
            var adminSettings = pages.CreateChildPermission("Bribelix.Settings", L("Settings"));
            // Nested under the tenant settings permission and limited to the tenant side.
            var siguimientoBCRA = adminSettings.CreateChildPermission("Bribelix.SiguimientoBCRA", L("SiguimientoBCRA"), multiTenancySides: MultiTenancySides.Tenant);
        }

        /// <summary>
        /// Wraps a key as a localizable string that is resolved against the compliance localization
        /// source when it is displayed.
        /// </summary>
        private static ILocalizableString L(string name)
        {
            return new LocalizableString(name, ComplianceSettingsConsts.LocalizationSourceName);
        }
    }
}
