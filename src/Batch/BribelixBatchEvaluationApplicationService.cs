/*
 * Application service for one tenant's batch compliance controls. It manages the batch control
 * configs, launches a config as a background evaluation job, edits the grid configurations linked
 * to a config, and pages through run records and per-person records. Most methods read the tenant
 * id from the session and add it to every lookup. Some also switch off the MustHaveTenant filter
 * and rely on that explicit match instead. A config names its grids through a semicolon-separated
 * id string. Writes are flushed with CurrentUnitOfWork.SaveChangesAsync before the saved entity is
 * mapped back to a DTO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using Abp.Authorization;
using Abp.BackgroundJobs;
using Abp.Domain.Repositories;
using Microsoft.AspNetCore.Mvc;
using Peltafen.Compliance.Authorization.Users;
using Peltafen.Compliance.BribelixModule.Dto;
using Peltafen.Compliance.MultiTenancy;
using Peltafen.Compliance.People.Customers;
using Peltafen.Compliance.People.Suppliers;
using Abp.MultiTenancy;
using Abp.Extensions;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.Data.Segments;
using Microsoft.AspNetCore.Hosting;
using System.Net;
using Abp;
using Peltafen.Compliance.Helpers;
using Peltafen.Compliance.Suscriptions;
using System.Net.Mail;
using Abp.Net.Mail;
using Peltafen.Compliance.People.JsonCustomerFiles;
using Abp.AutoMapper;
using Abp.Runtime.Session;
using Abp.Domain.Entities;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// Every action requires the "Bribelix" permission and runs only in a tenant context. Each lookup
    /// also filters on the session tenant id.
    /// </summary>
    [Abp.Authorization.AbpAuthorize(new string[] { "Bribelix" })]
    [Abp.MultiTenancy.MultiTenancySide(MultiTenancySides.Tenant)]
    public class BribelixBatchEvaluationApplicationService : BribelixAppServiceBase, IBribelixBatchApplicationService
    {
        private readonly UserManager _userManager;
        private readonly TenantManager _tenantManager;
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly IBackgroundJobManager _backgroundJobManager;
        // Used to process a config's JSON datasource, to look up segments and to build the people
        // results shown in the details view.
        private readonly CheckOneRepository _checkOneRepository;
        private readonly IRepository<CheckOneBatchControlConfig, long> _bribelixBatchControlConfigRepository;
        private readonly IRepository<CheckOneBatchControlRecord, long> _bribelixBatchControlRecordRepository;
        private readonly IRepository<Supplier, long> _suppliersRepository;
        private readonly IRepository<Customer, long> _customerRepository;
        private readonly IRepository<CheckOnePersonBatchControlRecord, long> _bribelixPersonBatchControlRecordRepository;
        private readonly IRepository<CheckOneBatchControlConfigGrid> _checkOneBatchControlConfigGridRepository;
        // Checks whether the tenant's subscription allows a number of controls, and records
        // consumption after a launch.
        private readonly CheckOneSuscriptionManager _checkOneSuscriptionManager;

        /// <summary>Set by property injection; without an executer the queries run synchronously.</summary>
        public Abp.Linq.IAsyncQueryableExecuter AsyncQueryableExecuter { get; set; } = Abp.Linq.NullAsyncQueryableExecuter.Instance;

        // Only stores the injected dependencies. AsyncQueryableExecuter is set by property
        // injection, not here.
        public BribelixBatchEvaluationApplicationService(
            UserManager userManager,
            TenantManager tenantManager,
            IWebHostEnvironment hostingEnvironment,
            IBackgroundJobManager backgroundJobManager,
             CheckOneRepository checkOneRepository,
            IRepository<CheckOneBatchControlConfig, long> bribelixBatchControlConfigRepository,
             IRepository<CheckOneBatchControlRecord, long> bribelixBatchControlRecordRepository,
             IRepository<Supplier, long> suppliersRepository,
             IRepository<Customer, long> customerRepository,
             IRepository<CheckOnePersonBatchControlRecord, long> bribelixPersonBatchControlRecordRepository,
             IRepository<CheckOneBatchControlConfigGrid> bribelixBatchControlConfigGridRepository,
             CheckOneSuscriptionManager checkOneSuscriptionManager)
        {
            this._userManager = userManager;
            this._tenantManager = tenantManager;
            this._hostingEnvironment = hostingEnvironment;
            this._backgroundJobManager = backgroundJobManager;
            _checkOneRepository = checkOneRepository;

            this._bribelixBatchControlConfigRepository = bribelixBatchControlConfigRepository;
            this._bribelixBatchControlRecordRepository = bribelixBatchControlRecordRepository;
            this._suppliersRepository = suppliersRepository;
            this._customerRepository = customerRepository;
            this._bribelixPersonBatchControlRecordRepository = bribelixPersonBatchControlRecordRepository;
            this._checkOneBatchControlConfigGridRepository = bribelixBatchControlConfigGridRepository;
            this._checkOneSuscriptionManager = checkOneSuscriptionManager;
        }

        [HttpPost]
        [Abp.Authorization.AbpAuthorize(new string[] { "Bribelix", "Bribelix.Tenant.BatchConfig" }, RequireAllPermissions = true)]
        public async Task<CheckOneBatchControlConfigDto> CreateOrUpdateBatchControlConfig(CheckOneBatchControlConfigEditInput input)
        {
            // GetTenantId throws when the session has no tenant, so none of the lookups below ever
            // run with a null tenant id.
            var tenantId = AbpSession.GetTenantId();

            // The new entity is given the session tenant id before the input fields are mapped
            // onto it.
            var checkOneBatchControlConfig = input.MapTo(new CheckOneBatchControlConfig { TenantId = tenantId });
            CheckOneBatchControlConfig savedConfig;
            // An Id of 0 marks a new config, which is inserted; any other Id replaces the tenant's
            // stored row with the mapped input, and an Id that names none of its rows is not found.
            if (input.Id == 0L)
            {
                savedConfig = await _bribelixBatchControlConfigRepository.InsertAsync(checkOneBatchControlConfig);
            }
            else
            {
                if (await _bribelixBatchControlConfigRepository.CountAsync(m => m.Id == input.Id && m.TenantId == tenantId) == 0)
                    throw new EntityNotFoundException(typeof(CheckOneBatchControlConfig), input.Id);
                savedConfig = await _bribelixBatchControlConfigRepository.UpdateAsync(checkOneBatchControlConfig);
            }
            // Saving before mapping makes sure an inserted row has its generated Id when the DTO
            // is built.
            await CurrentUnitOfWork.SaveChangesAsync();
            return savedConfig.MapTo<CheckOneBatchControlConfigDto>();
        }

        [HttpPost]
        public async Task DeleteBatchControlConfig(EntityDto input)
        {
            var tenantId = AbpSession.GetTenantId();

            // Matching on TenantId as well as Id keeps one tenant from deleting another's config.
            // When nothing matches, the config is reported as not found.
            var checkOneBatchControlConfig = await _bribelixBatchControlConfigRepository.FirstOrDefaultAsync(m => m.Id == input.Id && m.TenantId == tenantId)
                ?? throw new EntityNotFoundException(typeof(CheckOneBatchControlConfig), input.Id);
            await this._bribelixBatchControlConfigRepository.DeleteAsync(checkOneBatchControlConfig);
            await CurrentUnitOfWork.SaveChangesAsync();
        }

        [HttpGet]
        public async Task<CheckOneBatchControlConfigEditInput> GetBatchControlConfigForEdit(EntityDto input)
        {
            var tenantId = AbpSession.GetTenantId();

            var checkOneBatchControlConfig = await _bribelixBatchControlConfigRepository.FirstOrDefaultAsync(m => m.Id == input.Id && m.TenantId == tenantId);

            return checkOneBatchControlConfig.MapTo<CheckOneBatchControlConfigEditInput>();
        }

        [HttpPost]
        [Abp.Authorization.AbpAuthorize(new string[] { "Bribelix", "Bribelix.Tenant.BatchConfig" }, RequireAllPermissions = true)]
        public async Task LaunchBatchControlProcess(EntityDto input)
        {
            var tenantId = AbpSession.GetTenantId();

            // Loads the config that is launched. Its loads value is the number of compliance
            // controls the subscription is asked to allow.
            var bcc = await _bribelixBatchControlConfigRepository.FirstOrDefaultAsync(m => m.Id == input.Id && m.TenantId == tenantId);
            var alert = await _checkOneSuscriptionManager.EnsureCanControlWithAlertAsync(tenantId, bcc.loads);
            var message = alert?.Message;
            // The job is queued only when the subscription check returns no alert message. This
            // covers both a null alert and an alert whose Message is null.
            if (message == null)
            {
                message = (alert?.Message == null) ? ($"BATCH Evaluation Process has been scheduled to execute {bcc.loads} compliance control(s); report status is reflected in batch control records panel below.") : (alert.Message + " " + alert.SuggestTitle);

                // The job arguments carry the tenant, the config id and the user, so the job can
                // work outside this request's session. A null delay queues the job to run as soon
                // as a worker takes it.
                await this._backgroundJobManager.EnqueueAsync<Agent.BribelixBatchEvaluationAsyncBackgroundJob, CheckOneExecuteBatchEvaluationArgs>(new CheckOneExecuteBatchEvaluationArgs
                {
                    TenantId = tenantId,
                    ConfigBatchControlId = bcc.Id,
                    UserId = base.AbpSession.UserId
                }, Abp.BackgroundJobs.BackgroundJobPriority.Normal, null);
            }
            // This call comes after the branch, so consumption is updated even when an alert
            // stopped the job from being queued.
            await _checkOneSuscriptionManager.UpdateConsumption(tenantId, base.AbpSession.UserId);
        }

        [HttpPost]
        public async Task RecoverBatchControlConfig(EntityDto input)
        {
            var tenantId = AbpSession.GetTenantId();
            // With the MustHaveTenant filter off, the explicit TenantId match in the query is the
            // only thing that scopes the lookup to this tenant.
            using (base.CurrentUnitOfWork.DisableFilter(new string[] { "MustHaveTenant" }))
            {
                var checkOneBatchControlConfig = await _bribelixBatchControlConfigRepository.FirstOrDefaultAsync(m => m.Id == input.Id && m.TenantId == tenantId);
                var channel_account = checkOneBatchControlConfig.mail_send_account;
                var channel_password = checkOneBatchControlConfig.password_send_account;
                var channel_from = checkOneBatchControlConfig.mail_from_account;
                // JsonStringDatasource is parsed as a numeric file id. long.Parse throws if it
                // holds anything other than a whole number.
                var fileId = long.Parse(checkOneBatchControlConfig.JsonStringDatasource);
                // The config's send account, password and from address are passed in together with
                // the config itself. JsonPageNumber is converted and given for both page
                // arguments.
                await _checkOneRepository.ProcessJsonStringDatasourceAsync(checkOneBatchControlConfig.TenantId, fileId, checkOneBatchControlConfig.PeopleTypeCode, checkOneBatchControlConfig.PeopleCategoryCode, null, Convert.ToInt32(checkOneBatchControlConfig.JsonPageNumber), Convert.ToInt32(checkOneBatchControlConfig.JsonPageNumber), channel_account, channel_password, channel_from, checkOneBatchControlConfig);
                await this.CurrentUnitOfWork.SaveChangesAsync();
            }
        }

        [HttpPost]
        public async Task<IList<CheckOneBatchControlConfigDto>> GetBatchControlConfigForSelectorUIList()
        {
            IList<CheckOneBatchControlConfig> bribelixItems;
            var tenantId = AbpSession.GetTenantId();
            // The filter is off only for this query. The predicate still limits the rows to the
            // session tenant.
            using (base.CurrentUnitOfWork.DisableFilter(new string[] { "MustHaveTenant" }))
            {
                bribelixItems = await _bribelixBatchControlConfigRepository.GetAllListAsync(m => m.TenantId == tenantId);
            }
            return bribelixItems.MapTo<IList<CheckOneBatchControlConfigDto>>();
        }

        [HttpPost]
        public async Task<PagedResultDto<CheckOneBatchControlConfigDto>> GetBatchControlConfigForUIList(CheckOneBatchControlConfigListInput input)
        {
            var tenantId = AbpSession.GetTenantId();
            using (base.CurrentUnitOfWork.DisableFilter(new string[] { "MustHaveTenant" }))
            {
                // Neither the count nor the list applies paging from input. The whole tenant list
                // is returned, and count equals the number of items.
                var queryable = _bribelixBatchControlConfigRepository.GetAll().Where(m => m.TenantId == tenantId);
                var count = await AsyncQueryableExecuter.CountAsync(queryable);
                var list = await AsyncQueryableExecuter.ToListAsync(from p in queryable
                                                                    select p);
                var ret = list.MapTo<List<CheckOneBatchControlConfigDto>>();
                return new PagedResultDto<CheckOneBatchControlConfigDto>(count, ret);
            }
        }


        [HttpPost]
        [Abp.Authorization.AbpAuthorize(new string[] { "Bribelix" })]
        public async Task<CheckOneBatchControlConfigGridDto> UpdateBatchControlConfigGrid(CheckOneBatchControlConfigGridDto input)
        {
            var tenantId = AbpSession.GetTenantId();
            // The lookup is tenant-scoped, and a grid of another tenant is not found. ObjectMapper
            // then copies the input onto the tracked entity, so only fields that appear in the
            // mapping are overwritten.
            var checkOneBatchControlConfigGrid = await _checkOneBatchControlConfigGridRepository.FirstOrDefaultAsync(m => m.Id == input.Id && m.TenantId == tenantId)
                ?? throw new EntityNotFoundException(typeof(CheckOneBatchControlConfigGrid), input.Id);
            var c = ObjectMapper.Map(input, checkOneBatchControlConfigGrid);
            // c is the tracked entity with the input copied onto it. UpdateAsync returns that
            // entity, which is then saved and mapped back.
            var cdto = await _checkOneBatchControlConfigGridRepository.UpdateAsync(c);
            await CurrentUnitOfWork.SaveChangesAsync();
            return cdto.MapTo<CheckOneBatchControlConfigGridDto>();
        }

        [HttpPost]
        [Abp.Authorization.AbpAuthorize(new string[] { "Bribelix" })]
        public async Task<CheckOneBatchControlConfigGridDto> DuplicateBatchControlConfigGrid(CheckOneBatchControlConfigGridDto input)
        {
            var tenantId = AbpSession.GetTenantId();

            var checkOneBatchControlConfigGrid = await _checkOneBatchControlConfigGridRepository.FirstOrDefaultAsync(m =>
                m.Id == input.Id && m.TenantId == tenantId);
            // The copy is mapped from the stored grid, not from the input. So c.GridConfig starts
            // out equal to the original's GridConfig.
            var c = checkOneBatchControlConfigGrid.MapTo<CheckOneBatchControlConfigGrid>();
            // Because both sides hold the same value, a grid named "Main" is copied as "Main -
            // Main".
            c.GridConfig = checkOneBatchControlConfigGrid.GridConfig + " - " + c.GridConfig;
            var cdto = await _checkOneBatchControlConfigGridRepository.InsertAsync(c);
            await CurrentUnitOfWork.SaveChangesAsync();
            return cdto.MapTo<CheckOneBatchControlConfigGridDto>();
        }

        [HttpGet]
        [Abp.Authorization.AbpAuthorize(new string[] { "Bribelix" })]
        public async Task<CheckOneBatchControlConfigGridDto> GetBatchControlConfigGrid(long gridConfigId)
        {
            var tenantId = AbpSession.GetTenantId();
            var checkOneBatchControlConfigGrid = await _checkOneBatchControlConfigGridRepository.FirstOrDefaultAsync(m =>
                m.Id == gridConfigId && m.TenantId == tenantId);
            return checkOneBatchControlConfigGrid.MapTo<CheckOneBatchControlConfigGridDto>();
        }

        [HttpGet]
        [Abp.Authorization.AbpAuthorize(new string[] { "Bribelix" })]
        public async Task<CheckOneSuscriptionAlertDto> GetAlertBatchEvaluationSuscription(long? controlId)
        {
            // A missing controlId is sent to the subscription check as 0.
            var id = controlId.HasValue ? controlId.Value : 0;
            // Uses the nullable session TenantId directly, not GetTenantId, and tags the check
            // with the "Batch Control" label.
            return await _checkOneSuscriptionManager.ContchecksCanControlWithAlertAsync(AbpSession.TenantId, id, "Batch Control");
        }

        [HttpGet]
        [Abp.Authorization.AbpAuthorize(new string[] { "Bribelix" })]
        public CheckOneGridList[] GetConfigGridFromBatchControlConfig(long controlId)
        {
            var tenantId = AbpSession.GetTenantId();
            using (CurrentUnitOfWork.DisableFilter(new string[] { "MustHaveTenant" }))
            {
                // This method is synchronous, so the config and each grid are read with blocking
                // FirstOrDefault calls.
                var config = _bribelixBatchControlConfigRepository.FirstOrDefault(m => m.Id == controlId && m.TenantId == tenantId);
                // A null id string is treated as empty. For example, "3;7;" splits into "3", "7"
                // and "", and the empty piece is skipped below.
                var ids = (config.BatchControlConfigGridId ?? "").Split(";");
                List<CheckOneBatchControlConfigGridDto> grids = new List<CheckOneBatchControlConfigGridDto>();
                foreach (var id in ids.Where(x => x != ""))
                {
                    // One query runs per id. An id that names none of the tenant's grids gives a
                    // null entry, which GetConfigGridList drops. A non-numeric piece makes
                    // long.Parse throw.
                    var grid = _checkOneBatchControlConfigGridRepository.FirstOrDefault(m => m.Id == long.Parse(id) && m.TenantId == tenantId).MapTo<CheckOneBatchControlConfigGridDto>();
                    grids.Add(grid);
                }
                return GetConfigGridList(grids);
            }
        }


        [HttpGet]
        public async Task<CheckOneBatchControlDetails> GetBatchControlConfigForDetails(EntityDto input)
        {
            var tenantId = AbpSession.GetTenantId();
            var bcc = await _bribelixBatchControlConfigRepository.FirstOrDefaultAsync(m => m.Id == input.Id && m.TenantId == tenantId);
            // Takes the first run record for this config, and its SegmentId selects the people
            // segment. If the config has never been run, bcr is null and there is no record or
            // segment to show.
            var bcr = await _bribelixBatchControlRecordRepository.FirstOrDefaultAsync(m => m.BatchControlConfigId == bcc.Id && m.TenantId == tenantId);
            // With no run record, bcr?.SegmentId passes null for the segment id.
            Peltafen.Compliance.Data.Segments.Segment segment = await this._checkOneRepository.GetSegmentById(tenantId, bcr?.SegmentId);

            var configDto = bcc.MapTo<CheckOneBatchControlConfigDto>();
            var recordDto = bcr.MapTo<CheckOneBatchControlRecordDetailsDto>();
            // The people details are built from whatever segment the run record pointed to, then
            // mapped to PersonDetailsDto.
            var peopleDetails = _checkOneRepository.FillPersonsResults(segment).MapTo<PersonDetailsDto>();
            return new CheckOneBatchControlDetails()
            {
                controlConfig = configDto,
                controlRecord = recordDto,
                peopleCustomerDetails = peopleDetails
            };
        }


        [HttpPost]
        public async Task<PagedResultDto<CheckOneBatchControlRecordListDto>> GetBatchControlRecordsForUIList(CheckOneBatchControlRecordListInput input)
        {
            var tenantId = AbpSession.GetTenantId();
            // GetAllListAsync loads every record of the tenant into memory. Count, Skip and Take
            // then run on that list. With 45 records, SkipCount 20 and MaxResultCount 10, count is
            // 45 and items 21 to 30 are returned, in the order the store gave them.
            var queryable = (await _bribelixBatchControlRecordRepository.GetAllListAsync(m => m.TenantId == tenantId)).AsQueryable();
            var count = queryable.Count();
            var list = queryable.Skip(input.SkipCount).Take(input.MaxResultCount).ToList();
            var ret = list.MapTo<List<CheckOneBatchControlRecordListDto>>();
            return new PagedResultDto<CheckOneBatchControlRecordListDto>(count, ret);
        }

        [HttpPost]
        public async Task<PagedResultDto<CheckOneBatchControlRecordListDto>> GetBatchControlRecordsForGrid(CheckOneBatchControlRecordListInput input)
        {
            var tenantId = AbpSession.GetTenantId();
            var keyList = new List<long>();
            // Each key is trimmed and parsed. Non-numeric keys are skipped, and each parsed id is
            // checked with its own query against the tenant's records, so only ids of existing
            // records are kept. A repeated key is added twice, but Contains below still matches
            // the record only once.
            if (input.bribelixKeyCollection != null)
            {
                foreach (var key in input.bribelixKeyCollection)
                {
                    if (!long.TryParse(key.Trim(), out long s)) continue;
                    var cbr = _bribelixBatchControlRecordRepository.FirstOrDefault(m => m.TenantId == tenantId && m.Id == s);
                    if (cbr != null) keyList.Add(s);
                }
            }

            // When no key survives, including when the collection is null or all its keys are
            // unknown, the method falls through to the unfiltered list of all the tenant's
            // records.
            if (keyList.Count > 0)
            {
                // The keyed path is paged in memory in the same way, and its count is the number
                // of matching records, not the number of keys.
                var queryable = (await _bribelixBatchControlRecordRepository.GetAllListAsync(m => m.TenantId == tenantId && keyList.Contains(m.Id))).AsQueryable();
                var count = queryable.Count();
                var list = queryable.Skip(input.SkipCount).Take(input.MaxResultCount).ToList();
                var dto = list.MapTo<List<CheckOneBatchControlRecordListDto>>();
                return new PagedResultDto<CheckOneBatchControlRecordListDto>(count, dto);
            }

            var query = (await _bribelixBatchControlRecordRepository.GetAllListAsync(m => m.TenantId == tenantId)).AsQueryable();
            var cnt = query.Count();
            var lst = query.Skip(input.SkipCount).Take(input.MaxResultCount).ToList();
            var to = lst.MapTo<List<CheckOneBatchControlRecordListDto>>();
            return new PagedResultDto<CheckOneBatchControlRecordListDto>(cnt, to);
        }

        [HttpPost]
        public async Task<PagedResultDto<CheckOnePersonBatchControlRecordDto>> GetPersonBatchControlRecordsForUIList(CheckOnePersonBatchControlRecordListInput input)
        {
            var tenantId = AbpSession.GetTenantId();
            // The count is every person record of the tenant; the list is the page that
            // SkipCount and MaxResultCount ask for.
            var queryable = _bribelixPersonBatchControlRecordRepository.GetAll().Where(m => m.TenantId == tenantId);
            // Here Count and the Skip/Take page are run through the async executer against the
            // query itself, rather than loading every row first as the run-record lists do.
            var count = await AsyncQueryableExecuter.CountAsync(queryable);
            var list = await AsyncQueryableExecuter.ToListAsync(from p in queryable.Skip(input.SkipCount).Take(input.MaxResultCount)
                                                                select p);
            var ret = list.MapTo<List<CheckOnePersonBatchControlRecordDto>>();
            return new PagedResultDto<CheckOnePersonBatchControlRecordDto>(count, ret);
        }

        /// <summary>
        /// The grids as a list; an id that named no grid (a null entry) is left out.
        /// </summary>
        private CheckOneGridList[] GetConfigGridList(List<CheckOneBatchControlConfigGridDto> grids)
        {
            // Keeps the order of the ids in the config's string and copies only Id and GridConfig
            // into each list entry.
            return grids.Where(g => g != null).Select(g => new CheckOneGridList { Id = g.Id, GridConfig = g.GridConfig }).ToArray();
        }

    }
}
