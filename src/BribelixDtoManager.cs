using AutoMapper;
using Peltafen.Compliance.Editions.Dto;
using Peltafen.Compliance.MultiTenancy.Dto;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Home for this module's AutoMapper maps; it currently adds none, so every mapping must be
    /// registered here rather than inline.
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

        }

    }
}
