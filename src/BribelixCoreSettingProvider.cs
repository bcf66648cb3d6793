/*
 * Declares the module's settings with their default values as strings, so ABP returns these values
 * until a stored value overrides them.
 */
using System.Collections.Generic;
using Abp.Configuration;
using Peltafen.Compliance.BribelixModule.Settings;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Every setting the module reads or writes, with its default: the batch evaluation limits and
    /// flags, the host's external service endpoints and the host's and users' panel styles.
    /// </summary>
    public class BribelixCoreSettingProvider : SettingProvider
    {
        /// <summary>
        /// Entries without a scopes argument take ABP's default application scope and hold one
        /// value for the whole application; the USER panel style entries are user scoped, so each
        /// user may store their own value over the default.
        /// </summary>
        public override IEnumerable<SettingDefinition> GetSettingDefinitions(SettingDefinitionProviderContext context)
        {
            // Defaults are strings: the two limits default to "30" and "100", the auto-inactivate
            // flag to "false" and the two HasAny flags to "0"; most titles default to "Bribelix",
            // with "clouds" as the background.
            return new[]
            {
                new SettingDefinition("Compliance.LimitBribelixTimeRevalidation", "30"),
                new SettingDefinition("Compliance.LimitBRIBELIXRevalidationExecuted", "100"),
                new SettingDefinition("Compliance.Bribelix.RevalidationQueryAutoInactivateAfterRetriesPerDay", "false"),
                new SettingDefinition("Compliance.HasAnyRevalidationRecordCancelled", "0"),
                new SettingDefinition("Compliance.HasAnyAdminDailyLimitAlertSentToday", "0"),

                new SettingDefinition(SettingsManagerList.ExternalServiceEndpoints_BribelixOrganizada_Cheque_URL, ""),
                new SettingDefinition(SettingsManagerList.ExternalServiceEndpoints_BribelixOrganizada_Divorcio_URL, ""),
                new SettingDefinition(SettingsManagerList.ExternalServiceEndpoints_BribelixCamaraChubut_URL, ""),

                new SettingDefinition(PanelStyleSettings.PanelStyle_HOST_MainBackgroundUrl, "clouds"),
                new SettingDefinition(PanelStyleSettings.PanelStyle_HOST_LoginTitle, "Bribelix"),
                new SettingDefinition(PanelStyleSettings.PanelStyle_HOST_LoginTitleIconSvg, ""),
                new SettingDefinition(PanelStyleSettings.PanelStyle_HOST_MainTitle, "Bribelix"),
                new SettingDefinition(PanelStyleSettings.PanelStyle_HOST_MainTitleIconSvg, ""),
                new SettingDefinition(PanelStyleSettings.PanelStyle_HOST_AppTitle, "Bribelix"),
                new SettingDefinition(PanelStyleSettings.PanelStyle_HOST_AppTitleIconSvg, ""),

                new SettingDefinition(PanelStyleSettings.PanelStyle_USER_MainBackgroundUrl, "clouds", scopes: SettingScopes.User),
                new SettingDefinition(PanelStyleSettings.PanelStyle_USER_MainPrimaryColor, "#072741", scopes: SettingScopes.User),
                new SettingDefinition(PanelStyleSettings.PanelStyle_USER_LoginTitle, "Bribelix", scopes: SettingScopes.User),
                new SettingDefinition(PanelStyleSettings.PanelStyle_USER_LoginTitleIconSvg, "", scopes: SettingScopes.User),
                new SettingDefinition(PanelStyleSettings.PanelStyle_USER_MainTitle, "Bribelix", scopes: SettingScopes.User),
                new SettingDefinition(PanelStyleSettings.PanelStyle_USER_MainTitleIconSvg, "", scopes: SettingScopes.User),
                new SettingDefinition(PanelStyleSettings.PanelStyle_USER_AppTitle, "Bribelix", scopes: SettingScopes.User),
                new SettingDefinition(PanelStyleSettings.PanelStyle_USER_AppTitleIconSvg, "", scopes: SettingScopes.User)
            };
        }
    }
}
