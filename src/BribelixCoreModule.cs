/*
 * Hooks its providers into ABP's configuration during pre-initialization, so they are in place
 * before modules initialize; it depends on the AutoMapper module, so that module starts first.
 */
using Abp.AutoMapper;
using Abp.Localization.Dictionaries;
using Abp.Localization.Dictionaries.Json;
using Abp.Modules;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Registers the module's features, settings, permissions and localization source.
    /// </summary>
    [DependsOn(typeof(AbpAutoMapperModule))]
    public class BribelixCoreModule : AbpModule
    {
        public override void PreInitialize()
        {
            Configuration.Features.Providers.Add<BribelixFeaturesProvider>();
            Configuration.Settings.Providers.Add<BribelixSettingProvider>();
            Configuration.Settings.Providers.Add<BribelixCoreSettingProvider>();
            Configuration.Authorization.Providers.Add<BribelixAuthorizationProvider>();
            // The dictionaries are JSON resources of this assembly under the
            // Peltafen.Compliance.Localization namespace, registered under
            // ComplianceSettingsConsts.LocalizationSourceName, which lookups must use.
            Configuration.Localization.Sources.Add(new DictionaryBasedLocalizationSource(ComplianceSettingsConsts.LocalizationSourceName,
                new JsonEmbeddedFileLocalizationDictionaryProvider(typeof(BribelixCoreModule).Assembly, "Peltafen.Compliance.Localization")));
        }
    }
}
