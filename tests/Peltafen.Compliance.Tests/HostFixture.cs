using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Abp.Dependency;
using Microsoft.AspNetCore.Mvc.Testing;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Peltafen.Compliance.EntityFrameworkCore;

namespace Peltafen.Compliance.Tests
{
    /// <summary>
    /// The host as the program joins it, on a database of its own that the setup creates and the
    /// fixture drops at the end, with the stand-in server of stubs/ on port 5199. ABP's container
    /// is static, so every test shares this one host.
    /// </summary>
    public class HostFixture : IDisposable
    {
        /// <summary>
        /// Tests use the literal TenantId = 1 in seeded entities, which matches the TenantId
        /// constant here.
        /// </summary>
        public const int AdminId = 1, HostUserId = 2, TenantId = 1;
        public const string StandInUrl = "http://127.0.0.1:5199";

        /// <summary>
        /// This list includes the extra instances that tests start through StartStandIn, so Dispose
        /// kills those too.
        /// </summary>
        private readonly List<Process> _standIns = new List<Process>();

        private readonly string _connectionString;
        public WebApplicationFactory<Program> Factory { get; }

        public HostFixture()
        {
            // The "N" format gives 32 hex digits with no hyphens, for example
            // compliance_test_3f2a…, so each run gets its own database.
            _connectionString = $"Server=127.0.0.1;Port=3306;Database=compliance_test_{Guid.NewGuid():N};User=compliance;Password=compliance;";
            // The double underscore maps to the configuration key ConnectionStrings:Default.
            Environment.SetEnvironmentVariable("ConnectionStrings__Default", _connectionString);
            Environment.SetEnvironmentVariable("ApiCheckOneBaseUrl", StandInUrl);
            Environment.SetEnvironmentVariable("RiesgoOnLineSearchUrl", StandInUrl + "/buscador/search.php");
            Environment.SetEnvironmentVariable("ApiUnirestBaseUrl", StandInUrl + "/unirest");
            Environment.SetEnvironmentVariable("ReportsBribelixMapFolder", Directory.CreateTempSubdirectory().FullName);
            Environment.SetEnvironmentVariable("DriveFolder", Directory.CreateTempSubdirectory().FullName);
            StartStandIn(StandInUrl);
            Factory = new WebApplicationFactory<Program>();
            // Creating and disposing one client starts the host, so its startup happens in the
            // fixture rather than inside the first test.
            Factory.CreateClient().Dispose();
        }

        /// <summary>Starts the stand-in server (built with the solution) on url, with its settings.</summary>
        public void StartStandIn(string url, params string[] settings)
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Compliance.slnx"))) dir = Path.GetDirectoryName(dir);
            // This takes the first StandInServer.dll found at any depth under bin, so the stubs
            // must have been built first.
            var bin = Directory.GetFiles(Path.Combine(dir, "stubs", "StandInServer", "bin"), "StandInServer.dll", SearchOption.AllDirectories)[0];
            var process = Process.Start(new ProcessStartInfo("dotnet", $"\"{bin}\" --urls {url} {string.Join(" ", settings)}") { UseShellExecute = false });
            _standIns.Add(process);
            using var http = new HttpClient();
            // This makes up to 100 tries 100 ms apart, about 10 s in all. Any response, even an
            // error status, counts as ready, and only connection failures are retried. If every
            // try fails, it returns without an error.
            for (var i = 0; i < 100; i++)
            {
                try { http.GetAsync(url + "/standin/orders").GetAwaiter().GetResult(); return; }
                catch (HttpRequestException) { Thread.Sleep(100); }
            }
        }

        public HttpClient Client(long userId)
        {
            var client = Factory.CreateClient();
            client.DefaultRequestHeaders.Add("X-User-Id", userId.ToString());
            return client;
        }

        public Task<HttpResponseMessage> Post(long userId, string path, object body) =>
            Client(userId).PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));

        /// <summary>Runs work on a DbContext of the host and saves it.</summary>
        public async Task Db(Func<ComplianceDbContext, Task> work)
        {
            // A fresh context is resolved on each call, so every WaitFor poll reads current rows.
            // The save after work also fills in the Ids of the entities added.
            using var db = IocManager.Instance.ResolveAsDisposable<ComplianceDbContext>();
            await work(db.Object);
            await db.Object.SaveChangesAsync();
        }

        /// <summary>Waits (up to 30 s) until done holds on the database.</summary>
        public async Task WaitFor(Func<ComplianceDbContext, Task<bool>> done)
        {
            var ok = false;
            // 60 polls of 500 ms give the 30 s limit. The delay comes first, so even a condition
            // that already holds waits half a second.
            for (var i = 0; i < 60 && !ok; i++)
            {
                await Task.Delay(500);
                await Db(async db => ok = await done(db));
            }
            Assert.True(ok, "the run did not end");
        }

        public static async Task<JToken> Result(HttpResponseMessage response)
        {
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {body}");
            // The body is expected to be a JSON object that wraps the method's return value under
            // "result".
            return JObject.Parse(body)["result"];
        }

        public void Dispose()
        {
            // The host is disposed before the database is dropped. The drop opens its own
            // connection with the same string and takes the name from connection.Database.
            Factory.Dispose();
            _standIns.ForEach(p => p.Kill());
            using var connection = new MySqlConnection(_connectionString);
            connection.Open();
            using var command = new MySqlCommand($"DROP DATABASE `{connection.Database}`", connection);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Naming the collection "host" and listing HostFixture here creates a single fixture for all
    /// the classes marked [Collection("host")].
    /// </summary>
    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture> { }
}
