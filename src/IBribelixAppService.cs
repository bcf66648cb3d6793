/*
 * ABP application service contract for checks: export filtered checks to a file, read plan
 * settings, query the grid, read one check by id, and run three lookups keyed by a string value.
 * Only GetPlanSettings is synchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Application.Services;
using Peltafen.Compliance.BribelixModule.Dto;
using Peltafen.Compliance.BribelixModule.Settings;
using Peltafen.Compliance.Dto;

namespace Peltafen.Compliance.BribelixModule
{
    public interface IBribelixAppService : IApplicationService
    {
        Task<FileDto> ExportInformation(CheckOneExportDtoFilter filter);
        BribelixTenantPlanSettings GetPlanSettings();
        Task<CheckOneGridResult> GetInformation(CheckOneDtoFilter filter);
        Task<CheckOneDto> Read(long id);
        /// <summary>
        /// The parameter names match those of CheckOneClient's GetPredictorIngresoAsync,
        /// GetCMIAsync and GetSTBAsync.
        /// </summary>
        Task<List<CheckOnePredictorIngresoDTO>> GetPredictorIngresoList(string valPRI);
        Task<List<CheckOneIngresoComprDTO>> GetCMIList(string valCMI);
        Task<List<CheckOneSitBCRADTO>> GetSTBList(string valSTB);
    }
}
