using AutoMapper;
using Peltafen.Compliance.BribelixModule.Dto;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.BribelixModule.SearchEngines;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Home for this module's AutoMapper maps; every mapping must be registered here rather than
    /// inline.
    /// </summary>
    internal static class BribelixDtoManager
    {
        /// <summary>
        /// This method can be used to refactor/organize mapping configuration for the application.
        /// 
        /// Never use CreateMap method directly in ConfigurationMapper class,
        /// since it may complicate refactoring when we need to replace a DTO,
        /// also callbacks are more useful with the defined way in this method, because we can reach the mapping context more intuitively.
        /// </summary>
        /// <param name="configuration">Mapper configuration</param>
        public static void CreateMappings(IMapperConfigurationExpression configuration)
        {
            // Checks
            configuration.CreateMap<CheckOne, CheckOneDto>();

            // Pedido de informe: el registro y la respuesta del flujo sobre el CheckOne
            configuration.CreateMap<CheckOneBatchControlRecord, CheckOne>()
                .ForMember(d => d.Id, o => o.Ignore())
                .ForMember(d => d.Identificador, o => o.MapFrom(s => s.informe_ref));
            configuration.CreateMap<Workflow, CheckOne>()
                .ForMember(d => d.Id, o => o.Ignore())
                .ForMember(d => d.BribelixId, o => o.MapFrom(s => s.Id));

            // Lotes
            configuration.CreateMap<CheckOneBatchControlConfig, CheckOneBatchControlConfigDto>();
            configuration.CreateMap<CheckOneBatchControlConfig, CheckOneBatchControlConfigEditInput>();
            configuration.CreateMap<CheckOneBatchControlConfigEditInput, CheckOneBatchControlConfig>()
                .ForMember(d => d.TenantId, o => o.Ignore());
            configuration.CreateMap<CheckOneBatchControlConfigGrid, CheckOneBatchControlConfigGridDto>();
            configuration.CreateMap<CheckOneBatchControlConfigGridDto, CheckOneBatchControlConfigGrid>()
                .ForMember(d => d.Id, o => o.Ignore())
                .ForMember(d => d.TenantId, o => o.Ignore());
            configuration.CreateMap<CheckOneBatchControlConfigGrid, CheckOneBatchControlConfigGrid>()
                .ForMember(d => d.Id, o => o.Ignore());
            configuration.CreateMap<CheckOneBatchControlRecord, CheckOneBatchControlRecordListDto>();
            configuration.CreateMap<CheckOneBatchControlRecord, CheckOneBatchControlRecordDetailsDto>();
            configuration.CreateMap<CheckOnePersonBatchControlRecord, CheckOnePersonBatchControlRecordDto>();
        }

    }
}
