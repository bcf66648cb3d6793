/*
 * Reads the panel style that users see from the host's style settings into a
 * BribelixStyleSettings.
 */
using System.Threading.Tasks;
using Abp.Configuration;

namespace Peltafen.Compliance.BribelixModule.Settings
{
    public static class PanelStyleSettingManagerExtensions
    {
        /// <summary>
        /// The panel styles the users are shown, as the host's UpdateAllSettings saves them.
        /// </summary>
        public static async Task<BribelixStyleSettings> GetUserPanelStyleSettings(this ISettingManager settingManager)
        {
            // Each of the seven HOST keys is awaited in turn, and each value comes through ABP's
            // usual fallback from user to tenant to application to default. No USER key is read,
            // and MainPrimaryColor has no HOST key, so it stays null.
            return new BribelixStyleSettings
            {
                LoginTitle = await settingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_LoginTitle),
                LoginTitleIconSvg = await settingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_LoginTitleIconSvg),
                MainTitle = await settingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_MainTitle),
                MainTitleIconSvg = await settingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_MainTitleIconSvg),
                AppTitle = await settingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_AppTitle),
                AppTitleIconSvg = await settingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_AppTitleIconSvg),
                MainBackgroundImageUrl = await settingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_MainBackgroundUrl)
            };
        }
    }
}
