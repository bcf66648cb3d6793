/*
 * Runs a person's compliance check with the provider and stores the outcome.
 * GetInformationIndividual logs in, fetches the report for the supplier's document, and turns a
 * failed call into a CheckOneResult using the status code recorded for that call.
 * CreateOrUpdateCheckOne takes a received report and writes it onto the person's single CheckOne
 * row. It saves that row so it has an id, rebuilds every list table's rows for that id from the
 * report's blocks, and downloads the report document. ImportFromDrive is independent: it scans the
 * configured drive folder and inserts the files it has not seen before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Abp.Domain.Repositories;
using Abp.Domain.Services;
using Abp.EntityFrameworkCore;
using Abp.Timing;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using Peltafen.Compliance.BribelixModule.Common;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.BribelixModule.SearchEngines;
using Peltafen.Compliance.Configuration;
using Peltafen.Compliance.EntityFrameworkCore;
using Peltafen.Compliance.Errors;
using Peltafen.Compliance.People.JsonCustomerFiles;
using Peltafen.Compliance.People.Suppliers;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Los controles de las personas de un lote: pide al proveedor el informe del documento de la
    /// persona, guarda su CheckOne con las 22 listas de sus bloques y trae del drive los archivos de
    /// personas.
    /// </summary>
    public class CheckOneManager : DomainService
    {
        private readonly IRepository<Supplier, long> _supplierRepository;
        private readonly IRepository<CheckOne, long> _checkOneRepository;
        private readonly IRepository<JsonCustomerFile, long> _jsonCustomerFileRepository;
        private readonly IDbContextProvider<ComplianceDbContext> _dbContextProvider;
        /// <summary>
        /// Created here rather than injected, so both provider calls of one manager use this same
        /// client instance.
        /// </summary>
        private readonly CheckOneClient _client = new CheckOneClient();

        public CheckOneManager(IRepository<Supplier, long> supplierRepository,
                               IRepository<CheckOne, long> checkOneRepository,
                               IRepository<JsonCustomerFile, long> jsonCustomerFileRepository,
                               IDbContextProvider<ComplianceDbContext> dbContextProvider)
        {
            _supplierRepository = supplierRepository;
            _checkOneRepository = checkOneRepository;
            _jsonCustomerFileRepository = jsonCustomerFileRepository;
            _dbContextProvider = dbContextProvider;
        }

        /// <summary>
        /// Pide el informe del documento de la persona. Un informe recibido es Success con el
        /// informe; cada respuesta de error del proveedor da su código.
        /// </summary>
        internal async Task<CheckOneIndividualResult> GetInformationIndividual(long supplierId, long batchId, string chaveProcess, int attempt)
        {
            var supplier = await _supplierRepository.GetAsync(supplierId);
            Logger.Info($"CheckOneManager.GetInformationIndividual: person {supplierId}, batch {batchId}, process {chaveProcess}, attempt {attempt}");

            // The login is outside the try below, so a login failure reaches the caller instead of
            // becoming a CheckOneResult.
            var login = await _client.LoginAsync();
            string json;
            try
            {
                json = await _client.GetReportAsRawJsonAsync(login.token, supplier.Document, null, false, null, supplier.TenantId, string.Empty);
            }
            catch (Exception)
            {
                // Any exception from the report call ends here. The result is chosen from the
                // status code recorded with the error, for example a recorded 429 gives
                // ErrorRetriesPerDay.
                return new CheckOneIndividualResult { Result = ToCheckOneResult(LastReportStatusCode()) };
            }

            // A response with no "res" member gets the same result as a 404,
            // StatusCondeDataNotFound.
            var report = JObject.Parse(json)["res"]?.ToObject<CheckOneDocumentChecking>();
            return report == null
                ? new CheckOneIndividualResult { Result = CheckOneResult.StatusCondeDataNotFound }
                : new CheckOneIndividualResult { Result = CheckOneResult.Success, oDocumentChecking = report };
        }

        /// <summary>
        /// Guarda el CheckOne de la persona (uno por persona: un nuevo informe lo actualiza) y
        /// reemplaza sus listas por las de los bloques del informe; el documento del informe
        /// (bloque LDISASPDF_MNT) se guarda en reportFolder.
        /// </summary>
        internal async Task<CheckOne> CreateOrUpdateCheckOne(long supplierId, long batchId, CheckOneDocumentChecking report, string nivelici, string chaveProcess, string reportFolder)
        {
            var supplier = await _supplierRepository.GetAsync(supplierId);
            // The lookup is by tenant and person, which keeps one row per person; a repeat report
            // reuses it.
            var checkOne = await _checkOneRepository.FirstOrDefaultAsync(c => c.TenantId == supplier.TenantId && c.PersonId == supplierId);
            if (checkOne == null)
            {
                // CreationTime is set only here, so an update keeps the first creation time while
                // ProcessedDate and BatchDate move to now.
                checkOne = await _checkOneRepository.InsertAsync(new CheckOne { TenantId = supplier.TenantId, PersonId = supplierId, CreationTime = Clock.Now });
            }
            // The report's name wins; the supplier's stored name is used only when the report has
            // none.
            checkOne.PersonName = report.nombre ?? supplier.Name;
            checkOne.PersonDocument = supplier.Document;
            checkOne.SegmentId = supplier.SegmentId;
            checkOne.Plan = report.plan;
            checkOne.nivelici = nivelici;
            checkOne.ProcessingStatus = CheckOneProcessingStatus.Processed;
            checkOne.ProcessedDate = Clock.Now;
            checkOne.CheckOneBatchControlConfigId = supplier.CheckoneBatchControlConfigId;
            checkOne.BatchDate = Clock.Now;
            // Saved now: the related records point to the check's id.
            await CurrentUnitOfWork.SaveChangesAsync();

            // The list rows are changed through this context; neither they nor ReportFile are
            // saved by this method, and they are written when the surrounding unit of work saves.
            var db = _dbContextProvider.GetDbContext();
            // Removal in ReplaceRecords does not depend on the block, so a report without blocks
            // still clears the person's existing list rows.
            var bloques = report.bloques ?? new APIBlock();
            // Each call deletes the rows of that type pointing to this check and adds the block's
            // entries, so a second report replaces lists instead of appending to them.
            ReplaceRecords<CheckOnePEP>(db, checkOne.Id, bloques.LDISASPEP_MNT?.info);
            ReplaceRecords<CheckOneTerrorismo>(db, checkOne.Id, bloques.LDISASTER_MNT?.info);
            ReplaceRecords<CheckOneSujetoObligado>(db, checkOne.Id, bloques.LDISASSOB_MNT?.info);
            ReplaceRecords<CheckOneSancionado>(db, checkOne.Id, bloques.LDISASSAN_MNT?.info);
            ReplaceRecords<CheckOneChqRechazados>(db, checkOne.Id, bloques.LDISASCHR_MNT?.info);
            ReplaceRecords<CheckOneNoticiasAdversas>(db, checkOne.Id, bloques.LDISASNDV_MNT?.info);
            ReplaceRecords<CheckOneLicitaciones>(db, checkOne.Id, bloques.LDISASLIC_MNT?.info);
            ReplaceRecords<CheckOneBancos>(db, checkOne.Id, bloques.LDISASCEN_MNT?.info);
            ReplaceRecords<CheckOneActividades>(db, checkOne.Id, bloques.LDISASACT_MNT?.info);
            ReplaceRecords<CheckOneImpuestos>(db, checkOne.Id, bloques.LDISASIMP_MNT?.info);
            ReplaceRecords<CheckOneMarcas>(db, checkOne.Id, bloques.LDISASMAR_MNT?.info);
            ReplaceRecords<CheckOneSeguros>(db, checkOne.Id, bloques.LDISASSEG_MNT?.info);
            ReplaceRecords<CheckOneLegales>(db, checkOne.Id, bloques.LDISASLEG_MNT?.info);
            ReplaceRecords<CheckOneTelefonos>(db, checkOne.Id, bloques.LDISASTEL_MNT?.info);
            ReplaceRecords<CheckOneDomicilios>(db, checkOne.Id, bloques.LDISASDOM_MNT?.info);
            ReplaceRecords<CheckOneDomicilioFiscal>(db, checkOne.Id, bloques.LDISASDOF_MNT?.info);
            ReplaceRecords<CheckOneBoletines>(db, checkOne.Id, bloques.LDISASBOL_MNT?.info);
            ReplaceRecords<CheckOneRelSociedades>(db, checkOne.Id, bloques.LDISASRSC_MNT?.info);
            ReplaceRecords<CheckOneRelFamiliares>(db, checkOne.Id, bloques.LDISASRFA_MNT?.info);
            ReplaceRecords<CheckOneRelConocidos>(db, checkOne.Id, bloques.LDISASRCO_MNT?.info);
            ReplaceRecords<CheckOneQuiebras>(db, checkOne.Id, bloques.LDISASQUI_MNT?.info);
            ReplaceRecords<CheckOneRelaciones>(db, checkOne.Id, bloques.LDISASRPC_MNT?.info);

            // The document is fetched only when the block carries a non-empty valorS value.
            var documentUrl = bloques.LDISASPDF_MNT?.valorS;
            if (!string.IsNullOrEmpty(documentUrl))
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(reportFolder);
                // The file is named by the check id plus the URL's extension, for example check 57
                // with a URL ending in .pdf gives 57.pdf. A later report for the same person
                // overwrites that file.
                var reportFile = Path.Combine(reportFolder, $"{checkOne.Id}{Path.GetExtension(documentUrl)}");
                await File.WriteAllBytesAsync(reportFile, await _client.DownloadDocumentAsync(documentUrl));
                checkOne.ReportFile = reportFile;
            }
            return checkOne;
        }

        /// <summary>
        /// Guarda como archivos de personas (JsonCustomerFile) los archivos del drive que aún no
        /// están: el drive es la carpeta DriveFolder de la configuración, con una subcarpeta por
        /// tenant (su id). Devuelve cuántos se importaron.
        /// </summary>
        public async Task<int> ImportFromDrive()
        {
            var driveFolder = AppConfigurations.Configuration["DriveFolder"];
            // With no DriveFolder setting, or a setting that names a missing folder, nothing is
            // imported and 0 is returned.
            if (string.IsNullOrEmpty(driveFolder) || !Directory.Exists(driveFolder))
                return 0;

            var imported = 0;
            foreach (var tenantFolder in Directory.GetDirectories(driveFolder))
            {
                // Only subfolders named by an integer are read, and that integer becomes the
                // TenantId; a folder such as "archive" is skipped.
                if (!int.TryParse(Path.GetFileName(tenantFolder), out var tenantId))
                    continue;
                // Only files directly inside the tenant folder are read, sorted by path so they
                // are inserted in name order.
                foreach (var file in Directory.GetFiles(tenantFolder).OrderBy(f => f))
                {
                    var fileName = Path.GetFileName(file);
                    // A file is skipped when the tenant already has a file with that name, even if
                    // its content has changed since.
                    if (await _jsonCustomerFileRepository.CountAsync(f => f.TenantId == tenantId && f.FileName == fileName) > 0)
                        continue;
                    await _jsonCustomerFileRepository.InsertAsync(new JsonCustomerFile { TenantId = tenantId, FileName = fileName, Content = await File.ReadAllTextAsync(file) });
                    imported++;
                }
            }
            return imported;
        }

        private static void ReplaceRecords<TRecord>(ComplianceDbContext db, long checkOneId, IEnumerable<object> info) where TRecord : class
        {
            var records = db.Set<TRecord>();
            // Loads this check's existing rows of the type through the checkOne_Id property and
            // marks them deleted. This runs even when info is null.
            records.RemoveRange(records.Where(r => EF.Property<long>(r, "checkOne_Id") == checkOneId));
            foreach (var item in info ?? Enumerable.Empty<object>())
            {
                // The record's properties are named as the block's fields.
                var record = JObject.FromObject(item);
                // The parent id is written into the JSON before conversion, so each new record is
                // linked to the check.
                record["checkOne_Id"] = checkOneId;
                records.Add(record.ToObject<TRecord>());
            }
        }

        /// <summary>
        /// GetReportAsRawJsonAsync reports the provider's status code (ResponseStatusCode) and then
        /// throws an error without it, reported last: the code is the one of the error reported
        /// just before, when that one is of the same call.
        /// </summary>
        private static int? LastReportStatusCode()
        {
            var recorded = ErrorCollection.Recorded;
            // Fewer than two recorded errors yields null, which ToCheckOneResult maps to Error.
            if (recorded.Count < 2)
                return null;
            var last = recorded[recorded.Count - 1];
            var previous = recorded[recorded.Count - 2];
            if (last.MethodName != $"{nameof(CheckOneClient)}.{nameof(CheckOneClient.GetReportAsRawJsonAsync)}"
                || previous.MethodName != last.MethodName || previous.Properties == null)
                return null;
            // Example: the previous error from GetReportAsRawJsonAsync has ResponseStatusCode 412
            // and the last one has the same method name, so 412 is returned and becomes
            // ErrorRequirements.
            return JObject.FromObject(previous.Properties)["ResponseStatusCode"]?.Value<int?>();
        }

        private static CheckOneResult ToCheckOneResult(int? statusCode)
        {
            switch (statusCode)
            {
                case 404: return CheckOneResult.StatusCondeDataNotFound;
                case 429: return CheckOneResult.ErrorRetriesPerDay;
                case 412: return CheckOneResult.ErrorRequirements;
                // 408 and 504 both count as a timeout. A null code and any code not listed give
                // Error.
                case 408:
                case 504: return CheckOneResult.ErrorTimeOut;
                default: return CheckOneResult.Error;
            }
        }
    }

    internal class CheckOneIndividualResult
    {
        public CheckOneResult Result { get; set; }
        /// <summary>
        /// Set only when Result is Success; otherwise it stays null.
        /// </summary>
        public CheckOneDocumentChecking oDocumentChecking { get; set; }
    }
}
