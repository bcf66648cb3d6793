/*
 * Configures the web host in pre-initialization. It turns on multi-tenancy, swaps ABP's unit of
 * work, permission checker, feature store and setting store for the EF Core and Zero
 * implementations over ComplianceDbContext, and exposes the batch module's application services as
 * controllers. It also registers the DbContext, its provider and the generic repositories in
 * Castle Windsor. The connection string is read from AppConfigurations.Configuration, so Program
 * must assign it before ABP starts the modules. Initialize then registers this assembly's own
 * classes by convention.
 */
using Abp.Application.Features;
using Abp.AspNetCore;
using Abp.AspNetCore.Configuration;
using Abp.Authorization;
using Abp.Configuration;
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.EntityFrameworkCore;
using Abp.Modules;
using Abp.Zero;
using Castle.MicroKernel.Registration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Peltafen.Compliance.BribelixModule;
using Peltafen.Compliance.Configuration;
using Peltafen.Compliance.EntityFrameworkCore;
using Peltafen.Compliance.EntityFrameworkCore.Repositories;

namespace Peltafen.Compliance.Web
{
    /// <summary>
    /// The host: makes the application services HTTP endpoints, enables multi-tenancy and wires
    /// the EF unit of work and repositories and the stand-ins of stubs/Abp.Stubs.
    /// </summary>
    [DependsOn(typeof(BribelixApplicationModule), typeof(AbpAspNetCoreModule))]
    public class ComplianceWebHostModule : AbpModule
    {
        public override void PreInitialize()
        {
            Configuration.MultiTenancy.IsEnabled = true;
            // Each replacement is transient, so every resolution gets a new instance, and the
            // three Zero stores all read through ComplianceDbContext.
            Configuration.ReplaceService<IUnitOfWork, EfCoreUnitOfWork>(DependencyLifeStyle.Transient);
            Configuration.ReplaceService<IPermissionChecker, ZeroPermissionChecker<ComplianceDbContext>>(DependencyLifeStyle.Transient);
            Configuration.ReplaceService<IFeatureValueStore, ZeroFeatureValueStore<ComplianceDbContext>>(DependencyLifeStyle.Transient);
            Configuration.ReplaceService<ISettingStore, ZeroSettingStore<ComplianceDbContext>>(DependencyLifeStyle.Transient);
            Configuration.Modules.AbpAspNetCore().CreateControllersForAppServices(typeof(BribelixApplicationModule).Assembly);

            // One options object is built here from the Default connection string and then shared
            // by every ComplianceDbContext instance the container creates.
            var options = new DbContextOptionsBuilder<ComplianceDbContext>()
                .UseMySQL(AppConfigurations.Configuration.GetConnectionString("Default")).Options;
            // The context is transient, and IDbContextProvider hands repositories the context of
            // the current unit of work; both generic repository shapes resolve to
            // ComplianceRepositoryBase.
            IocManager.IocContainer.Register(
                Component.For<DbContextOptions<ComplianceDbContext>>().Instance(options),
                Component.For<ComplianceDbContext>().LifestyleTransient(),
                Component.For(typeof(IDbContextProvider<>)).ImplementedBy(typeof(UnitOfWorkDbContextProvider<>)).LifestyleTransient(),
                Component.For(typeof(IRepository<>)).ImplementedBy(typeof(ComplianceRepositoryBase<>)).LifestyleTransient(),
                Component.For(typeof(IRepository<,>)).ImplementedBy(typeof(ComplianceRepositoryBase<,>)).LifestyleTransient());
        }

        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(ComplianceWebHostModule).Assembly);
        }
    }
}
