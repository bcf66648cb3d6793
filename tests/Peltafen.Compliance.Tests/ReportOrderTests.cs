using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Abp.BackgroundJobs;
using Abp.Dependency;
using Microsoft.EntityFrameworkCore;
using Peltafen.Compliance.BribelixModule.SearchEngines;

namespace Peltafen.Compliance.Tests
{
    [Collection("host")]
    public class ReportOrderTests
    {
        private readonly HostFixture _host;

        public ReportOrderTests(HostFixture host) => _host = host;

        private static CheckOneReportBuilderArgs Args(int tenantId, string identificador) => new CheckOneReportBuilderArgs
        {
            TenantId = tenantId, ConsultaId = 1, Token = "unirest-demo-token", Cuit = "30712345674",
            SujetoObligado = "Empresa Ejemplo S.A.", Identificador = identificador, Plan = "PLAN1"
        };

        [Fact]
        public async Task A_queued_order_is_registered_and_received_by_the_provider()
        {
            // The demo endpoint points at the started program's stand-in; the tests' runs elsewhere.
            await _host.Db(async db => (await db.ExternalServiceEndpoints.SingleAsync(e => e.TenantId == 1)).BaseUrl = HostFixture.StandInUrl);
            // Disposing the wrapper releases the resolved job manager back to the container once
            // the job is queued.
            using (var jobs = IocManager.Instance.ResolveAsDisposable<IBackgroundJobManager>())
                await jobs.Object.EnqueueAsync<CheckOneReportBuilderAsyncBackgroundJob, CheckOneReportBuilderArgs>(Args(1, "INF-T1"));

            Peltafen.Compliance.BribelixModule.Batch.CheckOneBatchControlRecord row = null;
            // WaitFor repeats the query until a row exists, and the query stores its result in row
            // so the assertions below can read it.
            await _host.WaitFor(async db => (row = await db.CheckOneBatchControlRecords.FirstOrDefaultAsync(r => r.informe_ref == "INF-T1")) != null);

            Assert.Equal(("1", "30712345674", "Empresa Ejemplo S.A.", "demo-src", "unirest-demo-token", "PLAN1"),
                (row.cli_a, row.cli_cuit, row.cli_r_soc, row.cli_use, row.codigo, row.plan));
            var orders = await new HttpClient().GetStringAsync(HostFixture.StandInUrl + "/standin/orders");
            Assert.Contains("INF-T1", orders);
            // The endpoint had no password: it took the one the unirest service gives.
            await _host.Db(async db => Assert.Equal("demo-src-password", (await db.ExternalServiceEndpoints.SingleAsync(e => e.TenantId == 1 && e.Name == "BRIBELIX.src")).Password));
            await _host.Db(async db => Assert.Equal(1, (await db.CheckOnes.SingleAsync(c => c.Identificador == "INF-T1")).TenantId));
        }

        [Fact]
        public async Task A_tenant_without_the_endpoint_fails()
        {
            // Resolving the job and running it inline lets its exception reach the test instead of
            // being handled by the job queue.
            using var job = IocManager.Instance.ResolveAsDisposable<CheckOneReportBuilderAsyncBackgroundJob>();

            await Assert.ThrowsAsync<Abp.AbpException>(() => job.Object.ExecuteAsync(Args(7, "INF-T7")));
            Assert.DoesNotContain("INF-T7", await new HttpClient().GetStringAsync(HostFixture.StandInUrl + "/standin/orders"));
        }
    }
}
