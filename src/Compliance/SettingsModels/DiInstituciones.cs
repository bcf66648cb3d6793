using System;
using System.Threading.Tasks;
using Abp.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Peltafen.Compliance.BribelixModule.Settings;

namespace Peltafen.Compliance.SettingsModels
{
    /// <summary>
    /// The institutions' (external providers') endpoints the services use, as the host saved them.
    /// </summary>
    public static class DiInstituciones
    {
        public static ExternalServiceEndpoint Endpoints { get; private set; } = new ExternalServiceEndpoint();

        /// <summary>
        /// Reads the endpoints again from the host's settings, so new values take effect without a
        /// restart.
        /// </summary>
        public static async Task ConfigureService(IServiceProvider serviceProvider)
        {
            var settingManager = serviceProvider.GetRequiredService<ISettingManager>();
            Endpoints = new ExternalServiceEndpoint
            {
                OrganizadaCheque = await settingManager.GetSettingValueForApplicationAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixOrganizada_Cheque_URL),
                OrganizadaDivorcio = await settingManager.GetSettingValueForApplicationAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixOrganizada_Divorcio_URL),
                CamaraChubut = await settingManager.GetSettingValueForApplicationAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixCamaraChubut_URL)
            };
        }
    }
}
