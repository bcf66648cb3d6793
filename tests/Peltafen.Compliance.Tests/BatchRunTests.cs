/*
 * Exercises the batch evaluation job end to end on the shared host. Batch seeds a subscription
 * plan, a batch config and one supplier per document. Run resolves the background job and awaits
 * one execution for a config, and State reads back the config's ExecutionState. A test calls Batch
 * before Run, because the config and supplier Ids only exist once Db has saved. Several tests
 * change process-wide values (AppConfigurations.Configuration entries and an application setting)
 * and put them back in finally blocks, because every test in the "host" collection runs against
 * the same host and would otherwise inherit them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Abp.Configuration;
using Abp.Dependency;
using Microsoft.EntityFrameworkCore;
using Peltafen.Compliance.BribelixModule.Agent;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.SearchEngines;
using Peltafen.Compliance.Configuration;
using Peltafen.Compliance.People.Suppliers;
using Peltafen.Compliance.Suscriptions;

namespace Peltafen.Compliance.Tests
{
    /// <summary>
    /// Joining the "host" collection gives this class the one HostFixture, and xUnit runs it one
    /// test at a time alongside the other members, which the shared configuration changes below
    /// depend on.
    /// </summary>
    [Collection("host")]
    public class BatchRunTests
    {
        private readonly HostFixture _host;

        public BatchRunTests(HostFixture host) => _host = host;

        /// <summary>A batch of the documents, and a plan of the test's own.</summary>
        private async Task<(long Config, long[] Suppliers)> Batch(params string[] documents)
        {
            // The identifier is "L" plus the first six hex digits of a new GUID, so repeated runs
            // do not reuse one. loads equals the document count, so Batch("a", "b") gives loads =
            // 2.
            var config = new CheckOneBatchControlConfig { TenantId = 1, Name = "Lote", Identifier = "L" + Guid.NewGuid().ToString("N")[..6], loads = documents.Length };
            var suppliers = documents.Select(d => new Supplier { TenantId = 1, Name = "P " + d, Document = d }).ToArray();
            await _host.Db(async db =>
            {
                // Each call adds one more plan row for tenant 1 with a limit of 1000 controls. The
                // launch test in BatchTests shows that a launch is refused when tenant 1 has no
                // plan.
                db.SuscriptionPlans.Add(new SuscriptionPlan { TenantId = 1, ControlLimit = 1000 });
                db.CheckOneBatchControlConfigs.Add(config);
                // This save must come first so that config.Id is assigned. Without it, every
                // supplier would point at Id 0.
                await db.SaveChangesAsync();
                foreach (var s in suppliers) s.CheckoneBatchControlConfigId = config.Id;
                // The suppliers are saved by the SaveChangesAsync that Db runs after this
                // callback, so their Ids are filled in by the time the return below reads them.
                db.Suppliers.AddRange(suppliers);
            });
            return (config.Id, suppliers.Select(s => s.Id).ToArray());
        }

        private static async Task Run(long configId)
        {
            // The job is awaited directly, so the whole run has finished when Run returns. A
            // launch through the app service only queues the job, which is why the first test
            // polls with WaitFor instead.
            using var job = IocManager.Instance.ResolveAsDisposable<BribelixBatchEvaluationAsyncBackgroundJob>();
            await job.Object.ExecuteAsync(new CheckOneExecuteBatchEvaluationArgs { ConfigBatchControlId = configId, TenantId = 1, UserId = 1 });
        }

        private async Task<string> State(long configId)
        {
            string state = null;
            // The lambda assigns the captured local. State therefore returns null when the run
            // never set an execution state.
            await _host.Db(async db => state = (await db.CheckOneBatchControlConfigs.SingleAsync(c => c.Id == configId)).ExecutionState);
            return state;
        }

        [Fact]
        public async Task A_launched_run_stores_the_checks_that_the_grid_read_and_tabs_show()
        {
            var (config, suppliers) = await Batch("20123456789", "99999999999");

            // LaunchBatchControlProcess queues the run, and WaitFor polls for up to 30 s until the
            // config reaches "Finalized".
            await HostFixture.Result(await _host.Post(HostFixture.AdminId, BatchTests.Service + "LaunchBatchControlProcess", new { Id = config }));
            await _host.WaitFor(db => db.CheckOneBatchControlConfigs.AnyAsync(c => c.Id == config && c.ExecutionState == "Finalized"));

            long checkId = 0;
            await _host.Db(async db =>
            {
                // SingleAsync also asserts that exactly one check was stored for the first
                // document.
                checkId = (await db.CheckOnes.SingleAsync(c => c.PersonId == suppliers[0])).Id;
                Assert.False(await db.CheckOnes.AnyAsync(c => c.PersonId == suppliers[1]));
                // Ordering by PersonId lines the records up with the order of the expected tuples
                // in the next assertion.
                var records = await db.CheckOnePersonBatchControlRecords.Where(r => r.BatchControlConfigId == config).OrderBy(r => r.PersonId).ToListAsync();
                // The first document's record has status success and no reason. The unknown
                // document's record also has status success, but with reason "data-not-found", and
                // no check is stored for it.
                Assert.Equal(new[] { ("success", (string)null), ("success", "data-not-found") }, records.Select(r => (r.Status, r.Reason)));
            });
            var client = _host.Client(HostFixture.AdminId);
            var check = await HostFixture.Result(await client.GetAsync("/api/services/app/Bribelix/Read?id=" + checkId));
            Assert.Equal(("ALTO", "20123456789"), ((string)check["nivelici"], (string)check["personDocument"]));
            Assert.NotEmpty(await HostFixture.Result(await client.GetAsync("/api/services/app/Bribelix/GetPEPList?id=" + checkId)));
            Assert.NotEmpty(await HostFixture.Result(await client.GetAsync("/api/services/app/Bribelix/GetBancosList?id=" + checkId)));
            // A page size of 1000 keeps the new check on the first page even though other tests
            // have already added checks to the same database.
            var grid = await HostFixture.Result(await _host.Post(HostFixture.AdminId, "/api/services/app/Bribelix/GetInformation", new { DefaultTransactionNumber = 1000 }));
            Assert.Contains(checkId, grid["data"].Select(r => (long)r["id"]));
        }

        [Fact]
        public async Task The_providers_daily_limit_makes_the_batch_failure_and_closes_or_blocks_as_set()
        {
            // A second instance on its own port carries the daily limit, so the shared instance on
            // 5199 stays unlimited. With ReportsPerDay=0, the check in TryCountReport (0 >= 0)
            // refuses every report. This process is only killed when the fixture is disposed.
            const string limited = "http://127.0.0.1:5198";
            _host.StartStandIn(limited, "--StandIn:ReportsPerDay=0");
            AppConfigurations.Configuration["ApiCheckOneBaseUrl"] = limited;
            try
            {
                var closed = await Batch("20123456789", "30712345674");
                // This run happens while the auto-inactivate setting is still off, and it ends
                // Finalized with the failure reason "retries-per-day".
                await Run(closed.Config);
                using (var settings = IocManager.Instance.ResolveAsDisposable<ISettingManager>())
                    await settings.Object.ChangeSettingForApplicationAsync("Compliance.Bribelix.RevalidationQueryAutoInactivateAfterRetriesPerDay", "true");
                var blocked = await Batch("20123456789");
                await Run(blocked.Config);

                await _host.Db(async db => Assert.Equal("retries-per-day", (await db.CheckOneBatchControlRecords.SingleAsync(r => r.BatchControlConfigId == closed.Config)).FailureReason));
                Assert.Equal(("Finalized", "Blocked"), (await State(closed.Config), await State(blocked.Config)));
            }
            finally
            {
                AppConfigurations.Configuration["ApiCheckOneBaseUrl"] = HostFixture.StandInUrl;
                using var settings = IocManager.Instance.ResolveAsDisposable<ISettingManager>();
                await settings.Object.ChangeSettingForApplicationAsync("Compliance.Bribelix.RevalidationQueryAutoInactivateAfterRetriesPerDay", "false");
            }
        }

        [Fact]
        public async Task A_drive_file_that_cannot_be_read_makes_the_batch_failure()
        {
            var drive = Directory.CreateTempSubdirectory().FullName;
            // personas.json, in a folder named "1" under the drive folder, is a symbolic link to
            // borrado.json, which is never created. The file therefore exists by name but cannot
            // be read.
            File.CreateSymbolicLink(Path.Combine(Directory.CreateDirectory(Path.Combine(drive, "1")).FullName, "personas.json"), Path.Combine(drive, "borrado.json"));
            // The previous value is kept so that the finally block can put the original drive
            // folder back.
            var previous = AppConfigurations.Configuration["DriveFolder"];
            AppConfigurations.Configuration["DriveFolder"] = drive;
            try
            {
                var (config, _) = await Batch("20123456789");
                await Run(config);

                // The unreadable file gives the batch record the failure reason "error" and leaves
                // the execution state unset.
                await _host.Db(async db => Assert.Equal("error", (await db.CheckOneBatchControlRecords.SingleAsync(r => r.BatchControlConfigId == config)).FailureReason));
                Assert.Null(await State(config));
            }
            finally
            {
                AppConfigurations.Configuration["DriveFolder"] = previous;
            }
        }

        [Fact]
        public async Task A_throttled_endpoint_leaves_everything_as_it_was()
        {
            var (config, _) = await Batch("20123456789");
            // A wrong password makes each run fail against the endpoint. The loop keeps running
            // the job until the endpoint reports throttling_state as true.
            AppConfigurations.Configuration["ApiCheckOnePassword"] = "wrong";
            try
            {
                while (!(bool)(await CheckOneClient.GetServiceEndpoint()).EndpointProperties["throttling_state"])
                    await Run(config);
                AppConfigurations.Configuration["ApiCheckOnePassword"] = "standin-pass";
                // The password is correct again, but the endpoint is still throttled. This run
                // must therefore leave no person records and no execution state.
                await Run(config);

                Assert.Null(await State(config));
                await _host.Db(async db => Assert.False(await db.CheckOnePersonBatchControlRecords.AnyAsync(r => r.BatchControlConfigId == config)));
            }
            finally
            {
                AppConfigurations.Configuration["ApiCheckOnePassword"] = "standin-pass";
                // The endpoint is fetched once while ApiCheckOneThrottlingMinutes is 0, and then
                // 30 is set back. This is the sequence the test ends with so that the tests that
                // follow do not start throttled.
                AppConfigurations.Configuration["ApiCheckOneThrottlingMinutes"] = "0";
                await CheckOneClient.GetServiceEndpoint();
                AppConfigurations.Configuration["ApiCheckOneThrottlingMinutes"] = "30";
            }
        }
    }
}
