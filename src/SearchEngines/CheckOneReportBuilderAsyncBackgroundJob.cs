/*
 * Runs a background job that builds one CheckOne report. It reads the tenant's provider endpoint
 * settings, builds a control record, posts it to the provider, and saves a CheckOne that combines
 * the record with the provider's reply. ExecuteAsync calls GetBribelixSrc before RequestCheckOne,
 * because the request needs the endpoint's base URL and user name. All the work runs inside a new,
 * non-transactional unit of work that is completed only after the save succeeds; any exception is
 * logged and rethrown.
 */
using Abp.Domain.Uow;
using Peltafen.Compliance.EntityFrameworkCore;
using Peltafen.Compliance.Agent;
using Abp.Dependency;
using Abp.IO.Extensions;
using Abp.Json;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.SettingsModels;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    public class CheckOneReportBuilderAsyncBackgroundJob : AgentAsyncBackgroundJobBase<CheckOneReportBuilderArgs>, ITransientDependency
    {
        public override async Task ExecuteAsync(CheckOneReportBuilderArgs args)
        {
            // RequiresNew keeps the job out of any unit of work the caller already has open.
            // Because it is non-transactional, the save is not held inside a wider transaction.
            // The one-hour timeout bounds the whole run, including the provider call.
            using (var unitOfWork = UnitOfWorkManager.Begin(new UnitOfWorkOptions { Scope = TransactionScopeOption.RequiresNew, IsTransactional = false, Timeout = TimeSpan.FromHours(1) }))
            using (var dbContext = _dbContextProvider.GetDbContext())
            {
                try
                {
                    // Settings come first because RequestCheckOne needs the base URL and the user
                    // name they carry.
                    var settings = await GetBribelixSrc(args);

                    SimpleLogger.LogAsync($"Iniciando Proceso de Informe {args.Identificador}");
                    var entity = await RequestCheckOne(args, settings);
                    // The save stores the order's registry row and the CheckOne built from the
                    // provider's reply.
                    await dbContext.CheckOnes.AddAsync(entity);
                    await dbContext.SaveChangesAsync();

                    SimpleLogger.LogAsync($"Terminado Proceso de Informe {entity.Identificador}");

                    // Complete is reached only when the save and the log call succeed; on any
                    // exception the unit of work is disposed without being completed.
                    unitOfWork.Complete();
                }
                catch (Exception ex)
                {
                    SimpleLogger.LogAsync(ex);
                    // Rethrowing after logging lets the job infrastructure see the failure instead
                    // of treating the run as done.
                    throw;
                }
            }
        }

        private async Task<ExternalServiceEndpoint> GetBribelixSrc(CheckOneReportBuilderArgs args)
        {
            // Expects exactly one "BRIBELIX.src" endpoint per tenant; a tenant without one is a
            // configuration error.
            var settings = await _serviceEndpointRepository.GetAll()
                .Where(p => p.TenantId == args.TenantId && p.Name == "BRIBELIX.src")
                .FirstOrDefaultAsync()
                ?? throw new Abp.AbpException($"El tenant {args.TenantId} no tiene el endpoint BRIBELIX.src configurado");

            // If the endpoint row has no password, one is looked up by the endpoint's user name
            // through the external client.
            if (string.IsNullOrEmpty(settings.Password))
                settings.Password = await _unirestClient.GetSrcById(settings.UserName);

            if (string.IsNullOrEmpty(settings.Password))
                settings.Password = "<bribelix-password>";
            return settings;
        }

        private async Task<CheckOne> RequestCheckOne(CheckOneReportBuilderArgs args, ExternalServiceEndpoint settings)
        {
            // Fetches control data from the external client using the consultation id and the
            // token.
            var src = await _unirestClient.GetControl(args.ConsultaId, args.Token);

            var client = new CheckOneClient(settings.BaseUrl);
            // The control record is filled from args.TenantId (also as text in cli_a), Cuit,
            // SujetoObligado, Token, Plan and Identificador, and from the endpoint's user name;
            // every other field has a fixed value. The registry service gets a context from the
            // same provider the job uses.
            var registry = await CheckOneRegistryService.GetRegistry(new CheckOneBatchControlRecord() { TenantId = args.TenantId, cli_a = args.TenantId.ToString(), cli_df = "", cli_cuit = args.Cuit, cli_r_soc = args.SujetoObligado, cli_use = settings.UserName, file_template = "SAMPLECO", rpt_value = 46, rs_df = "", codigo = args.Token, nov = "", rpt_serie = "A", factura_serie = "", factura_nro = "", std_rep_gen = "SI", caso_nro = "", ctrl_ip = "203.0.113.8", ctrl_usr = "SAMPLECO", ctrl_pc = "host_pc", ctrl_tstamp = "15-07-2025 14:56:55", ctrl_session = "<session-token>", ctrl_appname = "Sampleco_LAFT", batch = "1920_18_24_KYC_SolicitantePersonaJuridica_100_20240825-021255.txt", workflow = "REGULAR", plan = args.Plan, informe_ref = args.Identificador }, _dbContextProvider.GetDbContext());
            var result = await client.CheckOnePost(registry);
            // Ref and ClientRef are both filled from the reply's informe_ref.
            var bribelixResult = new Workflow
            {
                Id = result.bribelix_id,
                State = result.flujo,
                StateDate = result.flujo_fecha,
                ReportDate = result.informe_fecha,
                Numero = result.numero,
                Serie = result.serie,
                Ref = result.informe_ref,
                CasoNro = result.caso_nro,
                ClientRef = result.informe_ref
            };

            var entity = new CheckOne();
            // The registry is mapped first and the Workflow second, so for any member both
            // mappings set, the provider's reply gives the final value.
            ObjectMapper.Map(registry, entity);
            ObjectMapper.Map(bribelixResult, entity);

            return entity;
        }

    }
}
