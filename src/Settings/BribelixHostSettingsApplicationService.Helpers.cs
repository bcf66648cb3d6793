/*
 * Private helpers of the host settings service: they write provider endpoint URLs from an
 * ExternalServiceEndpoint as application-wide settings, build an EntityType for the session's user
 * and pick the unit of refresh intervals.
 */
using System;
using System.Threading.Tasks;
using Peltafen.Compliance.Authorization;
using Peltafen.Compliance.SettingsModels;
using Quartz;

namespace Peltafen.Compliance.BribelixModule.Settings
{
    public partial class BribelixHostSettingsApplicationService
    {
        private readonly IServiceProvider _serviceProvider;

        public BribelixHostSettingsApplicationService(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public ContentUrlHelper Url { get; set; }

        private async Task UpdaterOrganizada(ExternalServiceEndpoint endpoint)
        {
            // The two writes run one after the other, so if the first one throws, the Divorcio URL
            // is left unchanged.
            await SettingManager.ChangeSettingForApplicationAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixOrganizada_Cheque_URL, endpoint.OrganizadaCheque);
            await SettingManager.ChangeSettingForApplicationAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixOrganizada_Divorcio_URL, endpoint.OrganizadaDivorcio);
        }

        private async Task UpdaterCamaraChubut(ExternalServiceEndpoint endpoint)
        {
            await SettingManager.ChangeSettingForApplicationAsync(SettingsManagerList.ExternalServiceEndpoints_BribelixCamaraChubut_URL, endpoint.CamaraChubut);
        }

        /// <summary>
        /// The triggers are updated for the session's user.
        /// </summary>
        private EntityType GetEntityType()
        {
            // AbpSession.UserId is null when no user is signed in, and the EntityType then carries
            // no user.
            return new EntityType { AbpUsersId = AbpSession.UserId };
        }

        /// <summary>
        /// The intervals of the endpoint-driven providers (Organizda, CamaraChubut) are in hours.
        /// </summary>
        private IntervalUnit CalculateIntervalType(ProviderType pt)
        {
            // This gives Hour for every provider; QuartzTriggersHelper.Update still swaps in hours
            // and 24 when the interval it is given is 0.
            return IntervalUnit.Hour;
        }
    }
}
