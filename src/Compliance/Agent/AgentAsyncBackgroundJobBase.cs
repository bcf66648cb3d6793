using Abp.BackgroundJobs;
using Abp.Domain.Repositories;
using Abp.EntityFrameworkCore;
using Abp.ObjectMapping;
using Peltafen.Compliance.EntityFrameworkCore;
using Peltafen.Compliance.SettingsModels;

namespace Peltafen.Compliance.Agent
{
    /// <summary>
    /// Base de los jobs de los agentes: lo que leen y escriben les llega por inyección de
    /// propiedades, así los jobs no necesitan constructor.
    /// </summary>
    public abstract class AgentAsyncBackgroundJobBase<TArgs> : AsyncBackgroundJob<TArgs>
    {
        protected IDbContextProvider<ComplianceDbContext> _dbContextProvider;
        protected IRepository<ExternalServiceEndpoint, long> _serviceEndpointRepository;
        protected UnirestClient _unirestClient;

        public IObjectMapper ObjectMapper { get; set; } = NullObjectMapper.Instance;

        public IDbContextProvider<ComplianceDbContext> DbContextProvider { set => _dbContextProvider = value; }
        public IRepository<ExternalServiceEndpoint, long> ServiceEndpointRepository { set => _serviceEndpointRepository = value; }
        public UnirestClient UnirestClient { set => _unirestClient = value; }
    }
}
