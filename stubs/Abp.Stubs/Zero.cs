// Stand-in for what Abp.ZeroCore gives a host (the package is not served by the registry): a
// permission checker that reads the user's granted permission names from a table, a feature value
// store that reads a tenant's feature values from a table, and a setting store that keeps settings
// in a table. Written from what ABP's interfaces ask, not from the package's source.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp.Application.Features;
using Abp.Authorization;
using Abp.Configuration;
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.Domain.Uow;
using Abp.EntityFrameworkCore;
using Abp.Runtime.Session;
using Microsoft.EntityFrameworkCore;

namespace Abp.Zero
{
    public class UserPermissionSetting : Entity<long>
    {
        public int? TenantId { get; set; }
        public long UserId { get; set; }
        public string Name { get; set; }
        public bool IsGranted { get; set; }
    }

    public class TenantFeatureSetting : Entity<long>
    {
        public int TenantId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class Setting : Entity<long>
    {
        public int? TenantId { get; set; }
        public long? UserId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public abstract class AbpZeroDbContext : AbpDbContext
    {
        protected AbpZeroDbContext(DbContextOptions options) : base(options) { }

        public DbSet<UserPermissionSetting> UserPermissions { get; set; }
        public DbSet<TenantFeatureSetting> TenantFeatures { get; set; }
        public DbSet<Setting> Settings { get; set; }
    }

    /// <summary>Runs each read or write in the current unit of work, or in one of its own.</summary>
    public abstract class ZeroStoreBase<TDbContext> where TDbContext : AbpZeroDbContext
    {
        public IUnitOfWorkManager UnitOfWorkManager { get; set; }
        public IDbContextProvider<TDbContext> DbContextProvider { get; set; }

        protected async Task<T> WithContext<T>(System.Func<TDbContext, Task<T>> work)
        {
            using (var uow = UnitOfWorkManager.Begin())
            {
                var result = await work(DbContextProvider.GetDbContext());
                await uow.CompleteAsync();
                return result;
            }
        }
    }

    /// <summary>
    /// Only the user's own rows count in this stub. ABP Zero's checker also grants through the
    /// user's roles, and there a user row with IsGranted false overrides a role's grant.
    /// </summary>
    public class ZeroPermissionChecker<TDbContext> : ZeroStoreBase<TDbContext>, IPermissionChecker
        where TDbContext : AbpZeroDbContext
    {
        public IAbpSession AbpSession { get; set; } = NullAbpSession.Instance;

        public Task<bool> IsGrantedAsync(string permissionName) =>
            AbpSession.UserId == null ? Task.FromResult(false) : IsGrantedAsync(AbpSession.ToUserIdentifier(), permissionName);

        public bool IsGranted(string permissionName) => IsGrantedAsync(permissionName).GetAwaiter().GetResult();

        public Task<bool> IsGrantedAsync(UserIdentifier user, string permissionName) =>
            WithContext(db => db.UserPermissions.AnyAsync(p => p.UserId == user.UserId && p.Name == permissionName && p.IsGranted));

        public bool IsGranted(UserIdentifier user, string permissionName) => IsGrantedAsync(user, permissionName).GetAwaiter().GetResult();
    }

    /// <summary>
    /// A tenant without its own row gets null here, whereas ABP Zero's store falls back to the
    /// value set for the tenant's edition.
    /// </summary>
    public class ZeroFeatureValueStore<TDbContext> : ZeroStoreBase<TDbContext>, IFeatureValueStore
        where TDbContext : AbpZeroDbContext
    {
        public Task<string> GetValueOrNullAsync(int tenantId, Feature feature) =>
            WithContext(db => db.TenantFeatures.Where(f => f.TenantId == tenantId && f.Name == feature.Name).Select(f => f.Value).FirstOrDefaultAsync());

        public string GetValueOrNull(int tenantId, Feature feature) => GetValueOrNullAsync(tenantId, feature).GetAwaiter().GetResult();
    }

    public class ZeroSettingStore<TDbContext> : ZeroStoreBase<TDbContext>, ISettingStore
        where TDbContext : AbpZeroDbContext
    {
        private static SettingInfo ToInfo(Setting s) => new SettingInfo(s.TenantId, s.UserId, s.Name, s.Value);

        private static IQueryable<Setting> Of(TDbContext db, int? tenantId, long? userId) =>
            db.Settings.Where(s => s.TenantId == tenantId && s.UserId == userId);

        public Task<SettingInfo> GetSettingOrNullAsync(int? tenantId, long? userId, string name) =>
            WithContext(async db => (await Of(db, tenantId, userId).FirstOrDefaultAsync(s => s.Name == name)) is Setting s ? ToInfo(s) : null);

        public SettingInfo GetSettingOrNull(int? tenantId, long? userId, string name) => GetSettingOrNullAsync(tenantId, userId, name).GetAwaiter().GetResult();

        public Task DeleteAsync(SettingInfo setting) => WithContext(async db =>
        {
            db.Settings.RemoveRange(await Of(db, setting.TenantId, setting.UserId).Where(s => s.Name == setting.Name).ToListAsync());
            return await db.SaveChangesAsync();
        });

        public void Delete(SettingInfo setting) => DeleteAsync(setting).GetAwaiter().GetResult();

        public Task CreateAsync(SettingInfo setting) => WithContext(db =>
        {
            db.Settings.Add(new Setting { TenantId = setting.TenantId, UserId = setting.UserId, Name = setting.Name, Value = setting.Value });
            return db.SaveChangesAsync();
        });

        public void Create(SettingInfo setting) => CreateAsync(setting).GetAwaiter().GetResult();

        public Task UpdateAsync(SettingInfo setting) => WithContext(async db =>
        {
            foreach (var s in await Of(db, setting.TenantId, setting.UserId).Where(s => s.Name == setting.Name).ToListAsync())
                s.Value = setting.Value;
            return await db.SaveChangesAsync();
        });

        public void Update(SettingInfo setting) => UpdateAsync(setting).GetAwaiter().GetResult();

        public Task<List<SettingInfo>> GetAllListAsync(int? tenantId, long? userId) =>
            WithContext(async db => (await Of(db, tenantId, userId).ToListAsync()).Select(ToInfo).ToList());

        public List<SettingInfo> GetAllList(int? tenantId, long? userId) => GetAllListAsync(tenantId, userId).GetAwaiter().GetResult();
    }
}
