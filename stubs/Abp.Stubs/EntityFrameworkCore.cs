// Stand-in for the parts of Abp.EntityFrameworkCore that the project calls (the package is not
// served by the registry): a DbContext base, a DbContext provider, a repository base over a
// DbContext and a unit of work that saves the DbContext. Written from the project's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Microsoft.EntityFrameworkCore;

namespace Abp.EntityFrameworkCore
{
    public abstract class AbpDbContext : DbContext
    {
        protected AbpDbContext(DbContextOptions options) : base(options) { }
    }

    public interface IDbContextProvider<out TDbContext> where TDbContext : DbContext
    {
        TDbContext GetDbContext();
    }

    /// <summary>
    /// Gives the DbContext of the current unit of work; outside a unit of work it gives a new one.
    /// </summary>
    public class UnitOfWorkDbContextProvider<TDbContext> : IDbContextProvider<TDbContext>, ITransientDependency
        where TDbContext : DbContext
    {
        private readonly ICurrentUnitOfWorkProvider _currentUnitOfWorkProvider;
        private readonly IIocResolver _iocResolver;

        public UnitOfWorkDbContextProvider(ICurrentUnitOfWorkProvider currentUnitOfWorkProvider, IIocResolver iocResolver)
        {
            _currentUnitOfWorkProvider = currentUnitOfWorkProvider;
            _iocResolver = iocResolver;
        }

        public TDbContext GetDbContext()
        {
            var uow = _currentUnitOfWorkProvider.Current;
            while (uow != null && !(uow is EfCoreUnitOfWork)) uow = uow.Outer;
            return uow is EfCoreUnitOfWork efUow
                ? efUow.GetOrCreateDbContext<TDbContext>()
                : _iocResolver.Resolve<TDbContext>();
        }
    }

    /// <summary>
    /// Keeps one DbContext per type for the unit of work and saves it on SaveChanges and Complete.
    /// </summary>
    public class EfCoreUnitOfWork : UnitOfWorkBase, ITransientDependency
    {
        private readonly IIocResolver _iocResolver;
        private readonly Dictionary<Type, DbContext> _dbContexts = new Dictionary<Type, DbContext>();

        public EfCoreUnitOfWork(IIocResolver iocResolver, IConnectionStringResolver connectionStringResolver,
            IUnitOfWorkDefaultOptions defaultOptions, IUnitOfWorkFilterExecuter filterExecuter)
            : base(connectionStringResolver, defaultOptions, filterExecuter)
        {
            _iocResolver = iocResolver;
        }

        public TDbContext GetOrCreateDbContext<TDbContext>() where TDbContext : DbContext
        {
            if (!_dbContexts.TryGetValue(typeof(TDbContext), out var dbContext))
                _dbContexts[typeof(TDbContext)] = dbContext = _iocResolver.Resolve<TDbContext>();
            return (TDbContext)dbContext;
        }

        public override void SaveChanges()
        {
            foreach (var dbContext in _dbContexts.Values) dbContext.SaveChanges();
        }

        public override async Task SaveChangesAsync()
        {
            foreach (var dbContext in _dbContexts.Values) await dbContext.SaveChangesAsync();
        }

        protected override void CompleteUow() => SaveChanges();

        protected override Task CompleteUowAsync() => SaveChangesAsync();

        protected override void DisposeUow()
        {
            foreach (var dbContext in _dbContexts.Values) _iocResolver.Release(dbContext);
            _dbContexts.Clear();
        }
    }

    public class EfCoreRepositoryBase<TDbContext, TEntity, TPrimaryKey> : AbpRepositoryBase<TEntity, TPrimaryKey>
        where TDbContext : DbContext
        where TEntity : class, IEntity<TPrimaryKey>
    {
        /// <summary>Set by property injection.</summary>
        public IDbContextProvider<TDbContext> DbContextProvider { get; set; }

        public virtual TDbContext GetContext() => DbContextProvider.GetDbContext();

        protected virtual DbSet<TEntity> Table => GetContext().Set<TEntity>();

        public override IQueryable<TEntity> GetAll() => Table;

        public override Task<IQueryable<TEntity>> GetAllAsync() => Task.FromResult(GetAll());

        public override TEntity Insert(TEntity entity) => Table.Add(entity).Entity;

        public override TEntity Update(TEntity entity)
        {
            var entry = GetContext().Entry(entity);
            if (entry.State == EntityState.Detached) Table.Update(entity);
            return entity;
        }

        public override void Delete(TEntity entity) => Table.Remove(entity);

        public override void Delete(TPrimaryKey id)
        {
            var entity = Table.Find(id);
            if (entity != null) Delete(entity);
        }
    }
}
