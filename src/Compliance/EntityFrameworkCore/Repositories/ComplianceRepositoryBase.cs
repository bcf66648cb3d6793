using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.EntityFrameworkCore;

namespace Peltafen.Compliance.EntityFrameworkCore.Repositories
{
    /// <summary>
    /// The repository of every entity over ComplianceDbContext; IRepository resolves to it.
    /// </summary>
    public class ComplianceRepositoryBase<TEntity, TPrimaryKey> : EfCoreRepositoryBase<ComplianceDbContext, TEntity, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>
    {
    }

    public class ComplianceRepositoryBase<TEntity> : ComplianceRepositoryBase<TEntity, int>, IRepository<TEntity>
        where TEntity : class, IEntity<int>
    {
    }
}
