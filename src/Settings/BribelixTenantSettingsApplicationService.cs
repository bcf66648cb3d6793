/*
 * Tenant-side service, requiring the Bribelix permission, through which the current user reads and
 * customizes panel styles. Reads return the user-scoped title and icon settings with a fixed
 * background image and colour. The update writes each style setting for the calling user and then
 * notifies every admin of the tenant.
 */
using System;
using System.Threading.Tasks;
using Abp;
using Abp.Authorization;
using Abp.Extensions;
using Abp.MultiTenancy;
using Abp.Notifications;
using Peltafen.Compliance.Authorization;
using Peltafen.Compliance.Authorization.Users;
using Microsoft.AspNetCore.Mvc;
using Peltafen.Compliance.SettingsModels;

namespace Peltafen.Compliance.BribelixModule.Settings
{
    [MultiTenancySide(MultiTenancySides.Tenant)]
    [AbpAuthorize("Bribelix")]
    public partial class BribelixTenantSettingsApplicationService : BribelixAppServiceBase, IBribelixTenantSettingsApplicationService
    {
        #region UI FormPanel
        /// <summary>
        /// Titles and icons come from user-scoped settings, while the background and colour are
        /// fixed values not read from storage.
        /// </summary>
        [HttpGet]
        public async Task<BribelixStyleSettings> GetUserPanelStyleSettings()
        {
            BribelixStyleSettings ss = new BribelixStyleSettings();

            ss.LoginTitle = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_USER_LoginTitle);
            ss.LoginTitleIconSvg = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_USER_LoginTitleIconSvg);
            ss.MainTitle = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_USER_MainTitle);
            ss.MainTitleIconSvg = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_USER_MainTitleIconSvg);
            ss.AppTitle = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_USER_AppTitle);
            ss.AppTitleIconSvg = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_USER_AppTitleIconSvg);
            
            ss.MainBackgroundImageUrl = Url.Content("/images/panel_backgrounds/bribelix/clouds.jpg");
            ss.MainPrimaryColor = "#072741";

            return ss;
        }

        [HttpPost]
        public async Task UpdatePanelStyleUserSettingAsync(BribelixStyleSettings settings)
        {
            // Admins are loaded first, so a session without a tenant throws here before anything
            // is written.
            var admins = await UserManager.GetAdminsAsync(GetCurrentTenantIdOrCrash());

            // UserId.Value throws when the session has no user.
            var userIdentifier = new UserIdentifier(AbpSession.TenantId, AbpSession.UserId.Value);

            // A null background or colour is stored as clouds or #072741, the same values
            // GetUserPanelStyleSettings returns. The other fields are stored as given, nulls
            // included.
            await SettingManager.ChangeSettingForUserAsync(userIdentifier, PanelStyleSettings.PanelStyle_USER_MainBackgroundUrl, settings.MainBackgroundImageUrl ?? "clouds");
            await SettingManager.ChangeSettingForUserAsync(userIdentifier, PanelStyleSettings.PanelStyle_USER_MainPrimaryColor, settings.MainPrimaryColor ?? "#072741");
            await SettingManager.ChangeSettingForUserAsync(userIdentifier, PanelStyleSettings.PanelStyle_USER_LoginTitle, settings.LoginTitle);
            await SettingManager.ChangeSettingForUserAsync(userIdentifier, PanelStyleSettings.PanelStyle_USER_LoginTitleIconSvg, settings.LoginTitleIconSvg);
            await SettingManager.ChangeSettingForUserAsync(userIdentifier, PanelStyleSettings.PanelStyle_USER_MainTitle, settings.MainTitle);
            await SettingManager.ChangeSettingForUserAsync(userIdentifier, PanelStyleSettings.PanelStyle_USER_MainTitleIconSvg, settings.MainTitleIconSvg);
            await SettingManager.ChangeSettingForUserAsync(userIdentifier, PanelStyleSettings.PanelStyle_USER_AppTitle, settings.AppTitle);
            await SettingManager.ChangeSettingForUserAsync(userIdentifier, PanelStyleSettings.PanelStyle_USER_AppTitleIconSvg, settings.AppTitleIconSvg);
            
            // Sends one notification per admin, only after all the settings are saved.
            foreach (var admin in admins)
            {
                // The message passed is null and no data is given, so NotificationHelper sends an
                // empty property dictionary.
                await new NotificationHelper().SendNotificationAsync("Bribelix.PersonalizacionChange", new UserIdentifier(admin.TenantId, admin.Id), null);
            }

        }
        #endregion
    }
}
