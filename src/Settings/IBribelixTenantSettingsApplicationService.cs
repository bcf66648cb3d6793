/*
 * Declares the tenant's settings service: read and save the panel style that users are shown.
 */
using System.Threading.Tasks;
using Abp.Application.Services;

namespace Peltafen.Compliance.BribelixModule.Settings
{
    public interface IBribelixTenantSettingsApplicationService : IApplicationService
    {
        Task<BribelixStyleSettings> GetUserPanelStyleSettings();

        Task UpdatePanelStyleUserSettingAsync(BribelixStyleSettings settings);
    }
}
