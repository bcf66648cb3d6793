/*
 * Declares two module settings whose values are five-field cron expressions. Both default to
 * minute zero of every hour, can be read by clients and take their labels from the compliance
 * localization source.
 */
using System.Collections.Generic;
using Abp.Configuration;
using Abp.Localization;

namespace Peltafen.Compliance.BribelixModule {
    public class BribelixSettingProvider : SettingProvider {
        public override IEnumerable<SettingDefinition> GetSettingDefinitions(SettingDefinitionProviderContext context) {
            return new[] {
                new SettingDefinition("Bribelix.WebGroupOriganizadaFrecuencia", "0 */1 * * *", L("Bribelix.WebServices.GroupOrganizada.Frecuencia"), isVisibleToClients: true),
                new SettingDefinition("Bribelix.WebIDServicesBCRAFrecuencia", "0 */1 * * *", L("Bribelix.WebServices.BCRA.Frecuencia"), isVisibleToClients: true)
            };
        }

        /// <summary>
        /// Creates a localizable label from a key in the compliance localization source.
        /// </summary>
        private static ILocalizableString L(string name) {
            return new LocalizableString(name, ComplianceSettingsConsts.LocalizationSourceName);
        }
    }
}
