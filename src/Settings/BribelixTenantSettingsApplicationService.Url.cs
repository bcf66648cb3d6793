/*
 * Gives the tenant settings service a ContentUrlHelper for building served paths.
 */
namespace Peltafen.Compliance.BribelixModule.Settings
{
    public partial class BribelixTenantSettingsApplicationService
    {
        public ContentUrlHelper Url { get; set; }
    }
}
