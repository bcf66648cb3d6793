/*
 * Registers this assembly's services by convention in Initialize. Earlier, in PreInitialize, it
 * adds an AutoMapper configurator that hands all mapping setup to BribelixDtoManager, after the
 * shared and core modules it depends on.
 */
using Abp.AutoMapper;
using Abp.Modules;

namespace Peltafen.Compliance.BribelixModule {
    [DependsOn(
        typeof(BribelixApplicationSharedModule),
        typeof(BribelixCoreModule)
        )]
    public class BribelixApplicationModule : AbpModule {
        public override void PreInitialize() {
            // Every map of the module is created in BribelixDtoManager.
            Configuration.Modules.AbpAutoMapper().Configurators.Add(config => {
                BribelixDtoManager.CreateMappings(config);
            });

        }

        public override void Initialize() {
            IocManager.RegisterAssemblyByConvention(typeof(BribelixApplicationModule).Assembly);
        }
    }
}
