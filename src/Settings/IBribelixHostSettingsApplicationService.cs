/*
 * Declares the host's settings service: read all editable settings, read the panel style and save
 * every setting from one input.
 */
using System.Threading.Tasks;
using Abp.Application.Services;

namespace Peltafen.Compliance.BribelixModule.Settings
{
    public interface IBribelixHostSettingsApplicationService : IApplicationService
    {
        Task<BribelixHostSettingsEditInput> GetAllSettings();

        Task<BribelixStyleSettings> GetAppPanelStyleSettings();

        Task UpdateAllSettings(BribelixHostSettingsEditInput input);
    }
}
