/*
 * Serves the Bribelix screens for checked records: a paged grid with its total, a single-record
 * read, an Excel export of the whole grid, one list per child entity of a record, and three
 * lookups sent through CheckOneClient. Grid, count and export all start from the same filter
 * passed to CheckOneRepository; the export then reshapes the returned DataTable to the columns of
 * a saved grid layout before the temp file cache builds the file. Child lists are read by record
 * id from their own repositories and cast to DTOs. The lookups return a one-item list and report
 * failures in that item's Error field instead of throwing.
 */
using Abp.Application.Features;
using Abp.Authorization;
using Abp.Domain.Repositories;
using Microsoft.AspNetCore.Mvc;
using Peltafen.Compliance.BribelixModule.Dto;
using Peltafen.Compliance.BribelixModule.Settings;
using Peltafen.Compliance.Dto;
using Peltafen.Compliance.Grids;
using Peltafen.Compliance.MultiTenancy;
using Peltafen.Compliance.Storage;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.BribelixModule.SearchEngines;
using AutoMapper;
using Abp.Localization;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Common;
using System.Data;
using Abp.Auditing;
using Peltafen.Compliance.Helpers.Helpers;
using Abp.Extensions;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Both the "Bribelix" feature for the tenant and the "Bribelix" permission for the user are required for
    /// every method here.
    /// </summary>
    [RequiresFeature("Bribelix")]
    [AbpAuthorize("Bribelix")]
    public class BribelixAppService : BribelixAppServiceBase, IBribelixAppService
    {

        #region Fields

        private readonly TenantManager _tenantManager;
        /// <summary>
        /// Concrete repository for the parent records, used for the grid page, its count, the
        /// export DataTable and single reads; the generic repositories below hold child rows linked
        /// to a parent by checkOne_Id.
        /// </summary>
        private readonly CheckOneRepository _checkOneRepo;
        /// <summary>
        /// Each child repository serves exactly one of the Get...List methods, so adding a child
        /// entity means a new field, constructor parameter, assignment and method together.
        /// </summary>
        private readonly IRepository<CheckOneBoletines, long> _checkOneBoletinesRepo;
        private readonly IRepository<CheckOneBancos, long> _checkOneBancosRepo;
        private readonly IRepository<CheckOneActividades, long> _checkOneActividadesRepo;
        private readonly IRepository<CheckOneChqRechazados, long> _checkOneChqRechazadosRepo;
        private readonly IRepository<CheckOneDomicilios, long> _checkOneDomiciliosRepo;
        private readonly IRepository<CheckOneDomicilioFiscal, long> _checkOneDomicilioFiscalRepo;
        private readonly IRepository<CheckOneImpuestos, long> _checkOneImpuestosRepo;
        private readonly IRepository<CheckOneLegales, long> _checkOneLegalesRepo;
        private readonly IRepository<CheckOneMarcas, long> _checkOneMarcasRepo;
        private readonly IRepository<CheckOneNoticiasAdversas, long> _checkOneNoticiasAdversasRepo;
        private readonly IRepository<CheckOnePEP, long> _checkOnePEPRepo;
        private readonly IRepository<CheckOneQuiebras, long> _checkOneQuiebrasRepo;
        private readonly IRepository<CheckOneRelaciones, long> _checkOneRelacionesRepo;
        private readonly IRepository<CheckOneRelConocidos, long> _checkOneRelConocidosRepo;
        private readonly IRepository<CheckOneRelFamiliares, long> _checkOneRelFamiliaresRepo;
        private readonly IRepository<CheckOneRelSociedades, long> _checkOneRelSociedadesRepo;
        private readonly IRepository<CheckOneSancionado, long> _checkOneSancionadoRepo;
        private readonly IRepository<CheckOneSeguros, long> _checkOneSegurosRepo;
        private readonly IRepository<CheckOneSujetoObligado, long> _checkOneSujetoObligadoRepo;
        private readonly IRepository<CheckOneTelefonos, long> _checkOneTelefonosRepo;
        private readonly IRepository<CheckOneTerrorismo, long> _checkOneTerrorismoRepo;
        private readonly IRepository<CheckOneLicitaciones, long> _checkOneLicitacionesRepo;
        /// <summary>
        /// Supplies the saved column layout and selected options that ExportInformation uses to
        /// shape and label the exported sheet.
        /// </summary>
        private readonly IGridConfigManager _gridConfigManager;
        /// <summary>
        /// Turns the finished DataTable into the downloadable file returned by ExportInformation.
        /// </summary>
        private readonly ITempFileCacheManager _tempFileCacheManager;
        private readonly ILocalizationContext _localizationContext;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Every dependency comes in through this constructor from the container and is kept in the
        /// matching read-only field; none is created or replaced later.
        /// </summary>
        public BribelixAppService(
            TenantManager tenantManager,
            CheckOneRepository checkOneRepo,
            IRepository<CheckOneBoletines, long> checkOneBoletinesRepo,
            IRepository<CheckOneBancos, long> checkOneBancosRepo,
            IRepository<CheckOneActividades, long> checkOneActividadesRepo,
            IRepository<CheckOneChqRechazados, long> checkOneChqRechazadosRepo,
            IRepository<CheckOneDomicilios, long> checkOneDomiciliosRepo,
            IRepository<CheckOneDomicilioFiscal, long> checkOneDomicilioFiscalRepo,
            IRepository<CheckOneImpuestos, long> checkOneImpuestosRepo,
            IRepository<CheckOneLegales, long> checkOneLegalesRepo,
            IRepository<CheckOneMarcas, long> checkOneMarcasRepo,
            IRepository<CheckOneNoticiasAdversas, long> checkOneNoticiasAdversasRepo,
            IRepository<CheckOnePEP, long> checkOnePEPRepo,
            IRepository<CheckOneQuiebras, long> checkOneQuiebrasRepo,
            IRepository<CheckOneRelaciones, long> checkOneRelacionesRepo,
            IRepository<CheckOneRelConocidos, long> checkOneRelConocidosRepo,
            IRepository<CheckOneRelFamiliares, long> checkOneRelFamiliaresRepo,
            IRepository<CheckOneRelSociedades, long> checkOneRelSociedadesRepo,
            IRepository<CheckOneSancionado, long> checkOneSancionadoRepo,
            IRepository<CheckOneSeguros, long> checkOneSegurosRepo,
            IRepository<CheckOneSujetoObligado, long> checkOneSujetoObligadoRepo,
            IRepository<CheckOneTelefonos, long> checkOneTelefonosRepo,
            IRepository<CheckOneTerrorismo, long> checkOneTerrorismoRepo,
            IRepository<CheckOneLicitaciones, long> checkOneLicitacionesRepo,
            IGridConfigManager gridConfigManager,
            ITempFileCacheManager tempFileCacheManager,
            ILocalizationContext localizationContext)
        {
            _tenantManager = tenantManager;
            _checkOneRepo = checkOneRepo;
            _checkOneBoletinesRepo = checkOneBoletinesRepo;
            _checkOneBancosRepo = checkOneBancosRepo;
            _checkOneActividadesRepo = checkOneActividadesRepo;
            _checkOneChqRechazadosRepo = checkOneChqRechazadosRepo;
            _checkOneDomiciliosRepo = checkOneDomiciliosRepo;
            _checkOneDomicilioFiscalRepo = checkOneDomicilioFiscalRepo;
            _checkOneImpuestosRepo = checkOneImpuestosRepo;
            _checkOneLegalesRepo = checkOneLegalesRepo;
            _checkOneMarcasRepo = checkOneMarcasRepo;
            _checkOneNoticiasAdversasRepo = checkOneNoticiasAdversasRepo;
            _checkOnePEPRepo = checkOnePEPRepo;
            _checkOneQuiebrasRepo = checkOneQuiebrasRepo;
            _checkOneRelacionesRepo = checkOneRelacionesRepo;
            _checkOneRelConocidosRepo = checkOneRelConocidosRepo;
            _checkOneRelFamiliaresRepo = checkOneRelFamiliaresRepo;
            _checkOneRelSociedadesRepo = checkOneRelSociedadesRepo;
            _checkOneSancionadoRepo = checkOneSancionadoRepo;
            _checkOneSegurosRepo = checkOneSegurosRepo;
            _checkOneSujetoObligadoRepo = checkOneSujetoObligadoRepo;
            _checkOneTelefonosRepo = checkOneTelefonosRepo;
            _checkOneTerrorismoRepo = checkOneTerrorismoRepo;
            _checkOneLicitacionesRepo = checkOneLicitacionesRepo;
            _gridConfigManager = gridConfigManager;
            _tempFileCacheManager = tempFileCacheManager;
            _localizationContext = localizationContext;
        }

        #endregion Constructors

        /// <summary>
        /// ExportInformation reads Columns and SelectedOptions from the result without a null
        /// check, so the key must resolve to a config that has both.
        /// </summary>
        private GridConfigDto GetPrivateConfig(string key) => _gridConfigManager.GetPrivateConfig(key);

        #region  Methods
        //Cuadro completo
        public async Task<FileDto> ExportInformation(CheckOneExportDtoFilter filter)
        {
            // The filter carries both the grid config key and the data filter, so the exported
            // columns follow the user's saved layout while the rows come from the repository
            // query.
            var gridConfig = GetPrivateConfig(filter.GridConfigKey);
            // Columns without an ExportField are dropped here, so hidden or non-exportable grid
            // columns never reach the sheet.
            var columns = gridConfig.Columns.Where(c => !string.IsNullOrEmpty(c.ExportField)).ToList();

            // The source table is read by column name, so it must contain a field for each
            // remaining column's trimmed Name, or "PrI" for predictor columns.
            var dtRecords = await _checkOneRepo.GetInformationDataTable(filter);
            DataTable dtRecordsExportar = new DataTable();
            // The row-number column is inserted at index 0 so it becomes the first column of the
            // sheet; its ExportField equals its Name, which is why the numbering branch below can
            // write by name.
            columns.Insert(0, new GridConfigColumnDto { Name = "Numero", ExportField = "Numero" });

            // DataTable columns are named after ExportField, so two layout columns with the same
            // ExportField make Columns.Add throw DuplicateNameException before any row is written.
            columns.ForEach(c =>
                dtRecordsExportar.Columns.Add(c.ExportField)
            );

            // Numbers follow the order of rows in the source table and start at 1; for example the
            // third source row is written with 3.
            int numeroFila = 1;

            foreach (DataRow dtRecord in dtRecords.Rows)
            {
                DataRow dtRecordConValoresExportar = dtRecordsExportar.NewRow();

                // Each pass fills one export row cell by cell, using the layout column to decide
                // which source field to read and which export cell to write.
                columns.ToList().ForEach(c =>
                {
                    // Any failure for one cell is swallowed, so that cell stays empty while the
                    // rest of the row and the remaining rows are still exported.
                    try
                    {
                        // The trimmed name is the source field's key; the target cell is the
                        // export column, named by ExportField.
                        var c_Name = c.Name.Trim();
                        // This compares the untrimmed Name, so only the inserted column, or a
                        // layout column named exactly "Numero", gets the row number.
                        if (c.Name == "Numero")
                        {
                            dtRecordConValoresExportar[c_Name] = numeroFila;
                        }
                        else if (c_Name.ToLower().Contains("predictor"))
                        {
                            dtRecordConValoresExportar[c.ExportField] = dtRecord.ObtenerValorFila("PrI");
                        }
                        else
                        {
                            // Source fields are read by the trimmed Name, while the target cell is
                            // addressed by ExportField, so the two names may differ.
                            dtRecordConValoresExportar[c.ExportField] = dtRecord.ObtenerValorFila(c_Name);
                        }
                    }
                    catch
                    { }
                }
                );
                // The row is added even when some cells failed, so the sheet always has one row
                // per source row.
                dtRecordsExportar.Rows.Add(dtRecordConValoresExportar);
                numeroFila++;
            }

            // SelectedOptions becomes a dictionary keyed by Item1, so two options with the same
            // Item1 make ToDictionary throw ArgumentException and no file is produced.
            var fileDto = _tempFileCacheManager.CreateExcelFromDataTableSdk(dtRecordsExportar, "Cuadro completo", gridConfig.SelectedOptions.ToDictionary(o => o.Item1, o => o.Item2));
            return fileDto;
        }

        [HttpGet]
        public BribelixTenantPlanSettings GetPlanSettings()
        {
            return null;
        }

        /////////////////////////////////////////////////////////////////////////////////
        ////////////////////    Obtención del resultado de cada Tab ////////////////////
        /////////////////////////////////////////////////////////////////////////////////

        [HttpPost]
        public async Task<CheckOneGridResult> GetInformation(CheckOneDtoFilter filter)
        {
            // The page and the total come from two separate repository calls with the same filter;
            // TotalCount lets the grid page through results beyond the rows returned in Data.
            var data = await _checkOneRepo.GetGridDataAsync(filter);

            return new CheckOneGridResult
            {
                TotalCount = _checkOneRepo.GetCount(filter),
                Data = data
            };
        }

        [HttpGet]
        public async Task<CheckOneDto> Read(long id)
        {
            // The record is loaded by primary key and then mapped to the DTO through the
            // configured object mapper, not through a cast like the child lists use.
            var dbCheck = await _checkOneRepo.GetAsync(id);

            return ObjectMapper.Map<CheckOneDto>(dbCheck);
        }

        /* Obtenemos la lista de la entidad Actividades en base al filtrado aplicado en el grid, línea de referencia */
        [HttpGet]
        public async Task<List<CheckOneActividadesDto>> GetActividadesList(long id)
        {
            // All child rows whose checkOne_Id equals the given id are returned; an id with no
            // children yields an empty list, not an error.
            var items = await _checkOneActividadesRepo.GetAllListAsync(c => c.checkOne_Id == id);

            // Each entity is converted by a cast to its DTO type, so the conversion rules live
            // with those types; the other list methods below follow the same pattern.
            return items.Select(i => (CheckOneActividadesDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneDomiciliosDto>> GetDomiciliosList(long id)
        {
            var items = await _checkOneDomiciliosRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneDomiciliosDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneDomicilioFiscalDto>> GetDomicilioFiscalList(long id)
        {
            var items = await _checkOneDomicilioFiscalRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneDomicilioFiscalDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneTelefonosDto>> GetTelefonosList(long id)
        {
            var items = await _checkOneTelefonosRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneTelefonosDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneBancosDto>> GetBancosList(long id)
        {
            var items = await _checkOneBancosRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneBancosDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneBoletinesDto>> GetBoletinesList(long id)
        {
            var items = await _checkOneBoletinesRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneBoletinesDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneChqRechazadosDto>> GetChqRechazadosList(long id)
        {
            var items = await _checkOneChqRechazadosRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneChqRechazadosDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneImpuestosDto>> GetImpuestosList(long id)
        {
            var items = await _checkOneImpuestosRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneImpuestosDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneLegalesDto>> GetLegalesList(long id)
        {
            var items = await _checkOneLegalesRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneLegalesDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneMarcasDto>> GetMarcasList(long id)
        {
            var items = await _checkOneMarcasRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneMarcasDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneNoticiasAdversasDto>> GetNoticiasAdversasList(long id)
        {
            // Same lookup by parent id as the other lists; the result order is whatever the
            // repository returns, since no sorting is applied here.
            var items = await _checkOneNoticiasAdversasRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneNoticiasAdversasDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOnePEPDto>> GetPEPList(long id)
        {
            var items = await _checkOnePEPRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOnePEPDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneQuiebrasDto>> GetQuiebrasList(long id)
        {
            var items = await _checkOneQuiebrasRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneQuiebrasDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneRelConocidosDto>> GetRelConocidosList(long id)
        {
            var items = await _checkOneRelConocidosRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneRelConocidosDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneRelacionesDto>> GetRelacionesList(long id)
        {
            var items = await _checkOneRelacionesRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneRelacionesDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneRelFamiliaresDto>> GetRelFamiliaresList(long id)
        {
            var items = await _checkOneRelFamiliaresRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneRelFamiliaresDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneRelSociedadesDto>> GetRelSociedadesList(long id)
        {
            var items = await _checkOneRelSociedadesRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneRelSociedadesDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneSancionadoDto>> GetSancionadoList(long id)
        {
            var items = await _checkOneSancionadoRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneSancionadoDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneLicitacionesDto>> GetLicitacionesList(long id)
        {
            // As with every child list here, no paging is applied, so all matching rows of the
            // record are loaded at once.
            var items = await _checkOneLicitacionesRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneLicitacionesDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneSegurosDto>> GetSegurosList(long id)
        {
            var items = await _checkOneSegurosRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneSegurosDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneSujetoObligadoDto>> GetSujetoObligadoList(long id)
        {
            var items = await _checkOneSujetoObligadoRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneSujetoObligadoDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOneTerrorismoDto>> GetTerrorismoList(long id)
        {
            var items = await _checkOneTerrorismoRepo.GetAllListAsync(c => c.checkOne_Id == id);

            return items.Select(i => (CheckOneTerrorismoDto)i).ToList();
        }

        [HttpGet]
        public async Task<List<CheckOnePredictorIngresoDTO>> GetPredictorIngresoList(string valPRI)
        {
            // Holds either the service's reply or, when the call throws, the exception message;
            // both are then handled by the same parsing step.
            string response;
            try
            {
                // A new client is created for every call; nothing is reused between requests.
                CheckOneClient client = new CheckOneClient();
                response = await client.GetPredictorIngresoAsync(valPRI);
            }
            catch (Exception ex) //error no esperado
            {
                // The message is stored instead of rethrown, so a failed call reaches the caller
                // as text in the Error field rather than as an exception.
                response = ex.Message;
            }

            CheckOnePredictorIngresoDTO data;
            try
            {
                // A reply that is not valid JSON for this DTO, including an exception message,
                // fails here and takes the catch branch below.
                data = JsonConvert.DeserializeObject<CheckOnePredictorIngresoDTO>(response);
            }
            catch (Exception ex)
            {
                data = new CheckOnePredictorIngresoDTO();
                // Error holds the raw text that could not be parsed, which is either the service
                // reply or the exception message from the call above.
                data.Error = response;
                return new List<CheckOnePredictorIngresoDTO>() { data };
            }

            // Every path returns a list of exactly one item; the JSON literal null would
            // deserialize to a null item here.
            var items = new List<CheckOnePredictorIngresoDTO>();
            items.Add(data);

            return items;
        }

        [HttpGet]
        public async Task<List<CheckOneIngresoComprDTO>> GetCMIList(string valCMI)
        {
            // Same call, parse and error pattern as GetPredictorIngresoList, applied to the CMI
            // lookup and its DTO.
            string response;
            try
            {
                CheckOneClient client = new CheckOneClient();
                response = await client.GetCMIAsync(valCMI);
            }
            catch (Exception ex) //error no esperado
            {
                response = ex.Message;
            }

            CheckOneIngresoComprDTO data;
            try
            {
                data = JsonConvert.DeserializeObject<CheckOneIngresoComprDTO>(response);
            }
            catch (Exception ex)
            {
                data = new CheckOneIngresoComprDTO();
                // The unparsed text is kept in Error so the caller can show what came back instead
                // of an empty result.
                data.Error = response;
                return new List<CheckOneIngresoComprDTO>() { data };
            }

            var items = new List<CheckOneIngresoComprDTO>();
            items.Add(data);

            return items;
        }

        [HttpGet]
        public async Task<List<CheckOneSitBCRADTO>> GetSTBList(string valSTB)
        {
            // Same call, parse and error pattern as the two lookups above, applied to the STB
            // lookup and its DTO.
            string response;
            try
            {
                CheckOneClient client = new CheckOneClient();
                response = await client.GetSTBAsync(valSTB);
            }
            catch (Exception ex) //error no esperado
            {
                response = ex.Message;
            }

            CheckOneSitBCRADTO data;
            try
            {
                data = JsonConvert.DeserializeObject<CheckOneSitBCRADTO>(response);
            }
            catch (Exception ex)
            {
                data = new CheckOneSitBCRADTO();
                // As in the other lookups, a failed call or an unreadable reply both end here with
                // the text in Error and a one-item list.
                data.Error = response;
                return new List<CheckOneSitBCRADTO>() { data };
            }

            var items = new List<CheckOneSitBCRADTO>();
            items.Add(data);

            return items;
        }

        #endregion Methods

    }
}
