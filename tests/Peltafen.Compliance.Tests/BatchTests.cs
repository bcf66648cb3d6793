/*
 * Tests the BribelixBatchEvaluation app service, and the subscription alert next to it, over HTTP
 * as the admin. Get and Post send the request and unwrap "result" through HostFixture.Result,
 * which fails the test on any non-success status. Tests that expect an error status call
 * _host.Post directly. Add writes an entity straight to the database, and Db saves it, so the
 * returned entity already has its Id. Most tests also seed tenant 2 rows, which must stay
 * invisible and unchanged through tenant 1's calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Abp.BackgroundJobs;
using Abp.Dependency;
using Abp.Zero;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using Peltafen.Compliance.Authorization.Users;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.BribelixModule.SAP;
using Peltafen.Compliance.BribelixModule.SuscriptionSAP;
using Peltafen.Compliance.Data.Segments;
using Peltafen.Compliance.People.JsonCustomerFiles;
using Peltafen.Compliance.People.Suppliers;
using Peltafen.Compliance.Suscriptions;

namespace Peltafen.Compliance.Tests
{
    [Collection("host")]
    public class BatchTests
    {
        /// <summary>
        /// This path is public because BatchRunTests reuses it to launch a batch.
        /// </summary>
        public const string Service = "/api/services/app/BribelixBatchEvaluation/";
        private readonly HostFixture _host;

        public BatchTests(HostFixture host) => _host = host;

        private async Task<JToken> Get(string method) => await HostFixture.Result(await _host.Client(HostFixture.AdminId).GetAsync(Service + method));
        private async Task<JToken> Post(string method, object body) => await HostFixture.Result(await _host.Post(HostFixture.AdminId, Service + method, body));

        private async Task<T> Add<T>(T entity) where T : class
        {
            await _host.Db(db => { db.Add(entity); return Task.CompletedTask; });
            return entity;
        }

        [Fact]
        public async Task Configs_are_created_updated_listed_and_deleted_within_the_tenant()
        {
            // This config belongs to tenant 2. The admin works in tenant 1, so this row must not
            // be editable or listed through the service.
            var other = await Add(new CheckOneBatchControlConfig { TenantId = 2, Name = "Ajena" });
            // An Id of 0 creates a new config, and the call after it updates that same row through
            // the returned id.
            var id = (long)(await Post("CreateOrUpdateBatchControlConfig", new { Id = 0, Name = "Lote A", loads = 3 }))["id"];
            await Post("CreateOrUpdateBatchControlConfig", new { Id = id, Name = "Lote B", loads = 4 });
            var foreignEdit = await _host.Post(HostFixture.AdminId, Service + "CreateOrUpdateBatchControlConfig", new { other.Id, Name = "Pisada" });
            // User 11 holds only the "Bribelix" permission. The 403 below therefore shows that
            // creating a batch config needs more than that permission.
            await Add(new User { Id = 11, TenantId = HostFixture.TenantId, UserName = "consulta" });
            await Add(new UserPermissionSetting { TenantId = HostFixture.TenantId, UserId = 11, Name = "Bribelix", IsGranted = true });
            var withoutBatchConfig = await _host.Post(11, Service + "CreateOrUpdateBatchControlConfig", new { Id = 0, Name = "Lote C" });

            // An edit of a foreign config answers 404, and the missing permission answers 403. The
            // next line checks that the foreign row still keeps its name.
            Assert.Equal((404, 403), ((int)foreignEdit.StatusCode, (int)withoutBatchConfig.StatusCode));
            await _host.Db(async db => Assert.Equal("Ajena", (await db.CheckOneBatchControlConfigs.SingleAsync(c => c.Id == other.Id && c.TenantId == 2)).Name));

            Assert.Equal("Lote B", (string)(await Get("GetBatchControlConfigForEdit?Id=" + id))["name"]);
            // Asking for another tenant's config succeeds but gives a null result rather than an
            // error.
            Assert.Equal(JTokenType.Null, (await Get("GetBatchControlConfigForEdit?Id=" + other.Id)).Type);
            var selector = (await Post("GetBatchControlConfigForSelectorUIList", new { })).Select(c => (long)c["id"]).ToList();
            var list = await Post("GetBatchControlConfigForUIList", new { });
            Assert.Contains(id, selector);
            Assert.DoesNotContain(other.Id, selector);
            // The paged list's total must match the selector's count, so both lists cover the same
            // set of tenant configs.
            Assert.Equal(selector.Count, (int)list["totalCount"]);

            await Post("DeleteBatchControlConfig", new { Id = id });
            Assert.DoesNotContain(id, (await Post("GetBatchControlConfigForSelectorUIList", new { })).Select(c => (long)c["id"]));
        }

        [Fact]
        public async Task Grid_configs_are_updated_duplicated_and_read_from_a_configs_key_list()
        {
            var grid = await Add(new CheckOneBatchControlConfigGrid { TenantId = 1, GridConfig = "X" });
            var foreign = await Add(new CheckOneBatchControlConfigGrid { TenantId = 2, GridConfig = "Ajena" });
            await Post("UpdateBatchControlConfigGrid", new { grid.Id, GridConfig = "A" });
            Assert.Equal(404, (int)(await _host.Post(HostFixture.AdminId, Service + "UpdateBatchControlConfigGrid", new { foreign.Id, GridConfig = "Pisada" })).StatusCode);
            // The copy's name comes back as "A - A", which is the updated name "A" followed by " -
            // A".
            var copy = await Post("DuplicateBatchControlConfigGrid", new { grid.Id });

            Assert.Equal("A", (string)(await Get("GetBatchControlConfigGrid?gridConfigId=" + grid.Id))["gridConfig"]);
            Assert.Equal("A - A", (string)copy["gridConfig"]);
            // The key list holds the two grid ids with an empty entry between them and a trailing
            // semicolon. The read returns only the two grids, in key order, so empty entries are
            // skipped.
            var config = await Add(new CheckOneBatchControlConfig { TenantId = 1, BatchControlConfigGridId = $"{grid.Id};;{copy["id"]};" });
            Assert.Equal(new[] { "A", "A - A" }, (await Get("GetConfigGridFromBatchControlConfig?controlId=" + config.Id)).Select(g => (string)g["gridConfig"]));
        }

        [Fact]
        public async Task Records_are_paged_picked_by_key_and_detailed()
        {
            var segment = await Add(new Segment { TenantId = 1, Name = "Seg R" });
            var config = await Add(new CheckOneBatchControlConfig { TenantId = 1, Name = "Lote R" });
            // r1 and r2 belong to the same config, but only r1 carries the segment. The supplier
            // in that segment is what the details call returns as a person.
            var r1 = await Add(new CheckOneBatchControlRecord { TenantId = 1, BatchControlConfigId = config.Id, SegmentId = segment.Id });
            var r2 = await Add(new CheckOneBatchControlRecord { TenantId = 1, BatchControlConfigId = config.Id });
            var foreign = await Add(new CheckOneBatchControlRecord { TenantId = 2 });
            await Add(new Supplier { TenantId = 1, SegmentId = segment.Id, Name = "Persona R" });
            // A person record in tenant 2 with PersonId 77 must not appear in tenant 1's person
            // list.
            await Add(new CheckOnePersonBatchControlRecord { TenantId = 2, PersonId = 77 });

            // SkipCount 1 with MaxResultCount 1 returns one item. The total is only required to be
            // at least 2, because other tests also add records.
            var page = await Post("GetBatchControlRecordsForUIList", new { SkipCount = 1, MaxResultCount = 1 });
            // The keys mix valid ids, an id with a leading space, a foreign tenant's id and the
            // text "x". Only r1 and r2 come back, in that order.
            var byKeys = await Post("GetBatchControlRecordsForGrid", new { bribelixKeyCollection = new[] { r1.Id.ToString(), " " + r2.Id, foreign.Id.ToString(), "x" }, MaxResultCount = 10 });
            var details = await Get("GetBatchControlConfigForDetails?Id=" + config.Id);
            // A config with no records still returns its own data, but its controlRecord is null.
            var neverRun = await Get("GetBatchControlConfigForDetails?Id=" + (await Add(new CheckOneBatchControlConfig { TenantId = 1, Name = "Sin correr" })).Id);
            var persons = await Post("GetPersonBatchControlRecordsForUIList", new { });

            Assert.Single(page["items"]);
            Assert.True((int)page["totalCount"] >= 2);
            Assert.Equal(new[] { r1.Id, r2.Id }, byKeys["items"].Select(r => (long)r["id"]));
            Assert.Equal(r1.Id, (long)details["controlRecord"]["id"]);
            Assert.Equal("Persona R", (string)details["peopleCustomerDetails"]["persons"].Single()["name"]);
            Assert.Equal(("Sin correr", JTokenType.Null), ((string)neverRun["controlConfig"]["name"], neverRun["controlRecord"].Type));
            Assert.DoesNotContain(77L, persons["items"].Select(p => (long)p["personId"]));
        }

        [Fact]
        public async Task Recovery_loads_the_configs_page_of_its_people_file()
        {
            // The content is an array of pages. Page 1 holds "Uno", and page 2 holds "Dos" and
            // "Tres".
            var file = await Add(new JsonCustomerFile { TenantId = 1, Content = "[[{\"Name\":\"Uno\",\"Document\":\"1\"}],[{\"Name\":\"Dos\",\"Document\":\"2\"},{\"Name\":\"Tres\",\"Document\":\"3\"}]]" });
            // JsonStringDatasource holds the file's Id as text. JsonPageNumber 2 selects the
            // second array, so recovery must create exactly Dos and Tres as suppliers of this
            // config.
            var config = await Add(new CheckOneBatchControlConfig { TenantId = 1, JsonStringDatasource = file.Id.ToString(), JsonPageNumber = 2 });

            await Post("RecoverBatchControlConfig", new { config.Id });

            await _host.Db(async db => Assert.Equal(new[] { "Dos", "Tres" },
                await db.Suppliers.Where(s => s.CheckoneBatchControlConfigId == config.Id).OrderBy(s => s.Name).Select(s => s.Name).ToListAsync()));
        }

        [Fact]
        public async Task The_pending_count_covers_only_the_controls_period_and_pending_checks()
        {
            await Add(new CheckOneBatchControlConfig { TenantId = 1, ControlId = 77, Status = Status.Success, StartDate = "2024-01-01 00:00", EndDate = "2024-01-31 00:00" });
            // Of these six checks, only the first two count toward the pending number. The 15:00
            // check on the period's last day is included even though EndDate is "2024-01-31
            // 00:00". The excluded ones are the February check, the Informed one, the one for
            // control 78 and the one in tenant 2.
            foreach (var (date, state, control, tenant) in new[] { ("2024-01-10", SapSuscriptionState.Pending, 77L, 1), ("2024-01-31 15:00", SapSuscriptionState.Pending, 77L, 1),
                ("2024-02-01", SapSuscriptionState.Pending, 77L, 1), ("2024-01-10", SapSuscriptionState.Informed, 77L, 1), ("2024-01-10", SapSuscriptionState.Pending, 78L, 1), ("2024-01-10", SapSuscriptionState.Pending, 77L, 2) })
                await Add(new CheckOne { TenantId = tenant, BatchDate = DateTime.Parse(date), SapSuscriptionState = state, CheckOneBatchControlConfigId = control });

            var alert = await HostFixture.Result(await _host.Client(HostFixture.AdminId).GetAsync("/api/services/app/CheckOneSuscriptionManager/GetAlertBatchEvaluationSuscription?tenantId=1&controlId=77"));

            Assert.Equal(2, (int)alert["pendingCount"]);
            // The period text shows only the dates of StartDate and EndDate, without their times.
            Assert.Equal("Periodo 2024-01-01 a 2024-01-31", (string)alert["period"]);
            Assert.Contains("Batch Control", (string)(await Get("GetAlertBatchEvaluationSuscription?controlId=77"))["message"]);
        }

        [Fact]
        public async Task A_launch_alerts_without_a_plan_and_queues_the_run_within_one()
        {
            // When this test starts it expects tenant 1 to have no plan, so the launch below is
            // refused.
            var config = await Add(new CheckOneBatchControlConfig { TenantId = 1, Name = "Lote L", loads = 1 });

            var refused = await _host.Post(HostFixture.AdminId, Service + "LaunchBatchControlProcess", new { config.Id });
            using (var store = IocManager.Instance.ResolveAsDisposable<IBackgroundJobStore>())
                Assert.DoesNotContain((await store.Object.GetWaitingJobsAsync(100)), j => j.JobArgs.Contains($"\"ConfigBatchControlId\":{config.Id}"));
            Assert.Contains("subscription", await refused.Content.ReadAsStringAsync());

            var plan = await Add(new SuscriptionPlan { TenantId = 1, ControlLimit = 1000 });
            // With a plan in place, the same launch goes through and its run reaches "Finalized".
            await Post("LaunchBatchControlProcess", new { config.Id });

            await _host.WaitFor(db => db.CheckOneBatchControlConfigs.AnyAsync(c => c.Id == config.Id && c.ExecutionState == "Finalized"));
            // The launch writes to the plan row as the acting admin, which sets LastModifierUserId
            // to 1.
            await _host.Db(async db => Assert.Equal(HostFixture.AdminId, (await db.SuscriptionPlans.SingleAsync(p => p.Id == plan.Id)).LastModifierUserId));
            // The plan is removed so that tenant 1 is back to the state this test found it in.
            await _host.Db(db => { db.Remove(plan); return Task.CompletedTask; });
        }
    }
}
