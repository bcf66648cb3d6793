/*
 * Checks what the started host exposes for the Bribelix module. The admin's user configuration
 * must list the module's features, a default setting and the granted permission. A user without
 * the permission must be refused with 403, while the admin gets through.
 */
using System.Linq;
using System.Threading.Tasks;
using Peltafen.Compliance.Authorization.Users;

namespace Peltafen.Compliance.Tests
{
    [Collection("host")]
    public class StartTests
    {
        private readonly HostFixture _host;

        public StartTests(HostFixture host) => _host = host;

        [Fact]
        public async Task Admin_configuration_shows_the_module_features_settings_and_permissions()
        {
            var result = await HostFixture.Result(await _host.Client(HostFixture.AdminId).GetAsync("/AbpUserConfiguration/GetAll"));

            // Values are read from the configuration JSON as strings, so the feature's "true" and
            // the cron expression of the frequency setting are compared literally.
            Assert.Equal("true", (string)result["features"]["allFeatures"]["Bribelix"]["value"]);
            Assert.NotNull(result["features"]["allFeatures"]["Bribelix.Statistics"]);
            Assert.Equal("0 */1 * * *", (string)result["setting"]["values"]["Bribelix.WebGroupOriganizadaFrecuencia"]);
            Assert.Equal("true", (string)result["auth"]["grantedPermissions"]["Bribelix"]);
        }

        [Fact]
        public async Task A_user_without_the_Bribelix_permission_is_refused()
        {
            await _host.Db(async db =>
            {
                // User 10 is created only if missing and gets no permissions, so the check holds
                // when the shared database is reused.
                if (!db.Users.Any(u => u.Id == 10))
                    db.Users.Add(new User { Id = 10, TenantId = HostFixture.TenantId, UserName = "viewer" });
                await Task.CompletedTask;
            });

            var response = await _host.Client(10).GetAsync("/api/services/app/Bribelix/GetPlanSettings");

            Assert.Equal(403, (int)response.StatusCode);
            // The same endpoint succeeds for the admin, so the 403 above comes from the missing
            // permission and not from the endpoint itself.
            Assert.True((await _host.Client(HostFixture.AdminId).GetAsync("/api/services/app/Bribelix/GetPlanSettings")).IsSuccessStatusCode);
        }
    }
}
