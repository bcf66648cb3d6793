/*
 * Host-only application service, guarded by two permission names, that reads and writes host-level
 * settings. GetAllSettings collects the external service endpoint URLs together with the panel
 * styles. GetAppPanelStyleSettings reads the host titles and icons and adds a fixed background
 * image and colour. UpdateAllSettings stores the new endpoints through updater helpers and
 * reschedules the Quartz triggers of each provider. It then writes the host panel style settings
 * and finally reconfigures a service.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Abp.Authorization;
using Abp.MultiTenancy;
using Peltafen.Compliance.SettingsModels;
using Peltafen.Compliance.Authorization;

namespace Peltafen.Compliance.BribelixModule.Settings
{
    [MultiTenancySide(MultiTenancySides.Host)]
    [AbpAuthorize("Bribelix.Host", "Bribelix.Host.Settings")]
    public partial class BribelixHostSettingsApplicationService : BribelixAppServiceBase, IBribelixHostSettingsApplicationService
    {

        /// <summary>
        /// Reads the three endpoint URLs one after another, then adds the panel styles.
        /// </summary>
        [HttpGet]
        public async Task<BribelixHostSettingsEditInput> GetAllSettings()
        {
            var hostSettings = new BribelixHostSettingsEditInput
            {
                ExternalServiceEndpoints = new ExternalServiceEndpoint
                {
                    OrganizadaCheque = await SettingManager.GetSettingValueAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixOrganizada_Cheque_URL),
                    OrganizadaDivorcio = await SettingManager.GetSettingValueAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixOrganizada_Divorcio_URL),
                    CamaraChubut = await SettingManager.GetSettingValueAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixCamaraChubut_URL)
                },
                PanelStyles = await SettingManager.GetUserPanelStyleSettings()
            };
            return hostSettings;
        }

        [HttpGet]
        public async Task<BribelixStyleSettings> GetAppPanelStyleSettings()
        {
            BribelixStyleSettings ss = new BribelixStyleSettings();
            ss.LoginTitle = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_LoginTitle);
            ss.LoginTitleIconSvg = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_LoginTitleIconSvg);
            ss.MainTitle = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_MainTitle);
            ss.MainTitleIconSvg = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_MainTitleIconSvg);
            ss.AppTitle = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_AppTitle);
            ss.AppTitleIconSvg = await SettingManager.GetSettingValueAsync(PanelStyleSettings.PanelStyle_HOST_AppTitleIconSvg);
            // Background image and primary colour are fixed here rather than read from settings,
            // so changing them means changing this code.
            ss.MainBackgroundImageUrl = Url.Content("/images/panel_backgrounds/bribelix/clouds.jpg");
            ss.MainPrimaryColor = "#072741";
            return ss;
        }

        [HttpPost]
        public async Task UpdateAllSettings(BribelixHostSettingsEditInput input)
        {
            #region GENERAL ZR-2895

            // A cheque URL containing webqa gives 24, and any other URL gives 48; this value
            // becomes the Organizda interval below. A null URL throws here, before anything is
            // saved.
            var organizadaCheque = (input.ExternalServiceEndpoints.OrganizadaCheque.Contains("webqa")) ? 24 : 48;
            var organizadaDivorcio = (input.ExternalServiceEndpoints.OrganizadaDivorcio.Contains("webqa")) ? 24 : 48;
            // True when the Chubut URL contains webtest. It selects 12 instead of 24 below.
            var testCamaraChubut = input.ExternalServiceEndpoints.CamaraChubut.Contains("webtest");

            await UpdaterOrganizada(new ExternalServiceEndpoint()
            {
                OrganizadaCheque = input.ExternalServiceEndpoints.OrganizadaCheque,
                OrganizadaDivorcio = input.ExternalServiceEndpoints.OrganizadaDivorcio
            });
            await UpdaterCamaraChubut(new ExternalServiceEndpoint()
            {
               CamaraChubut = input.ExternalServiceEndpoints.CamaraChubut
            });

            // Every ProviderType except Bcra is rescheduled. CamaraChubut and Organizda get an
            // explicit interval, and the others use the helper's other overload.
            foreach (ProviderType pt in (ProviderType[])System.Enum.GetValues(typeof(ProviderType)))
                if (pt != ProviderType.Bcra)
                    if (pt == ProviderType.CamaraChubut || pt == ProviderType.Organizda)
                    {
                        // Worked example: Organizda with a webqa cheque URL gets 24, otherwise 48.
                        // CamaraChubut gets 12 with a webtest URL, otherwise 24.
                        await QuartzTriggersHelper.Update(pt, GetEntityType().AbpUsersId, CalculateIntervalType(pt), pt == ProviderType.Organizda ? organizadaCheque : testCamaraChubut ? 12 : 24);
                    }
                    else
                        await QuartzTriggersHelper.Update(pt, GetEntityType().AbpUsersId);

            #endregion GENERAL ZR-2895

            #region PERSONALIZACIONES VISUALES ZR-2940

            // The host background setting is set to clouds whatever the input holds. The other
            // style values are copied from input.PanelStyles as given.
            await SettingManager.ChangeSettingForApplicationAsync(PanelStyleSettings.PanelStyle_HOST_MainBackgroundUrl, "clouds");
            await SettingManager.ChangeSettingForApplicationAsync(PanelStyleSettings.PanelStyle_HOST_LoginTitle, input.PanelStyles.LoginTitle);
            await SettingManager.ChangeSettingForApplicationAsync(PanelStyleSettings.PanelStyle_HOST_LoginTitleIconSvg, input.PanelStyles.LoginTitleIconSvg);
            await SettingManager.ChangeSettingForApplicationAsync(PanelStyleSettings.PanelStyle_HOST_MainTitle, input.PanelStyles.MainTitle);
            await SettingManager.ChangeSettingForApplicationAsync(PanelStyleSettings.PanelStyle_HOST_MainTitleIconSvg, input.PanelStyles.MainTitleIconSvg);
            await SettingManager.ChangeSettingForApplicationAsync(PanelStyleSettings.PanelStyle_HOST_AppTitle, input.PanelStyles.AppTitle);
            await SettingManager.ChangeSettingForApplicationAsync(PanelStyleSettings.PanelStyle_HOST_AppTitleIconSvg, input.PanelStyles.AppTitleIconSvg);
            
            #endregion

            #region Config
            // Runs last, after every setting above has been written.
            await DiInstituciones.ConfigureService(_serviceProvider);//ZR-3453
            #endregion
        }

    }
}
