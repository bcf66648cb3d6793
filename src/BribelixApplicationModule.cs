using Abp.AutoMapper;
using Abp.Modules;

namespace Peltafen.Compliance.BribelixModule {
    /// <summary>
    /// Loads the shared module and the core module before this one.
    /// </summary>
    [DependsOn(
        typeof(BribelixApplicationSharedModule),
        typeof(BribelixCoreModule)
        )]
    public class BribelixApplicationModule : AbpModule {
        public override void PreInitialize() {
            // No mappings are registered yet; the empty configurator is only a place to add them.
            Configuration.Modules.AbpAutoMapper().Configurators.Add(config => {
            });

        }

        public override void Initialize() {
        }
    }
}
