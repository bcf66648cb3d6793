/*
 * Tests the Bribelix host and tenant settings services over HTTP. The host test saves endpoint
 * URLs and panel styles and reads them back. It then checks that each provider's Quartz trigger
 * was rescheduled with an interval that depends on the saved URL, and that a rejected update
 * leaves the stored values unchanged. The tenant tests save one user's panel styles and check that
 * another permitted user still sees the default. They also record, through a publisher swapped
 * into the container, which users were notified. A host user must be refused.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp;
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.Notifications;
using Castle.MicroKernel.Registration;
using Peltafen.Compliance.Authorization.Users;
using Peltafen.Compliance.BribelixModule.Settings;
using Peltafen.Compliance.SettingsModels;
using Quartz;

namespace Peltafen.Compliance.Tests
{
    [Collection("host")]
    public class SettingsTests
    {
        private const string Host = "/api/services/app/BribelixHostSettings/";
        private const string Tenant = "/api/services/app/BribelixTenantSettings/";
        private readonly HostFixture _host;

        public SettingsTests(HostFixture host) => _host = host;

        /// <summary>
        /// Looks the trigger up in the shared scheduler by the provider type's name and the
        /// helper's group; the cast assumes a calendar-interval trigger and throws for any other
        /// kind.
        /// </summary>
        private static async Task<ICalendarIntervalTrigger> Trigger(ProviderType pt) =>
            (ICalendarIntervalTrigger)await (await QuartzTriggersHelper.GetSchedulerAsync()).GetTrigger(new TriggerKey(pt.ToString(), QuartzTriggersHelper.Group));

        [Fact]
        public async Task The_hosts_update_is_read_back_and_reschedules_the_triggers_by_their_urls()
        {
            var input = new
            {
                ExternalServiceEndpoints = new { OrganizadaCheque = "http://webqa.local/cheque", OrganizadaDivorcio = "http://prod.local/div", CamaraChubut = "http://webtest.local/cc" },
                PanelStyles = new { LoginTitle = "Ingreso", MainTitle = "Principal", AppTitle = "App" }
            };
            await HostFixture.Result(await _host.Post(HostFixture.HostUserId, Host + "UpdateAllSettings", input));

            var all = await HostFixture.Result(await _host.Client(HostFixture.HostUserId).GetAsync(Host + "GetAllSettings"));
            Assert.Equal("http://webtest.local/cc", (string)all["externalServiceEndpoints"]["camaraChubut"]);
            Assert.Equal("http://webqa.local/cheque", (string)all["externalServiceEndpoints"]["organizadaCheque"]);
            Assert.Equal("Ingreso", (string)all["panelStyles"]["loginTitle"]);
            // From this input, the webqa URL saved for OrganizadaCheque gives the Organizda
            // trigger an interval of 24, and the webtest URL for CamaraChubut gives its trigger
            // 12.
            Assert.Equal(24, (await Trigger(ProviderType.Organizda)).RepeatInterval);
            Assert.Equal(12, (await Trigger(ProviderType.CamaraChubut)).RepeatInterval);

            // A null URL fails before anything is saved.
            var failed = await _host.Post(HostFixture.HostUserId, Host + "UpdateAllSettings", new { ExternalServiceEndpoints = new { OrganizadaCheque = "http://other" }, PanelStyles = new { } });
            // This request sends only OrganizadaCheque among the endpoints, leaving the other URLs
            // null.
            Assert.False(failed.IsSuccessStatusCode);
            all = await HostFixture.Result(await _host.Client(HostFixture.HostUserId).GetAsync(Host + "GetAllSettings"));
            Assert.Equal("http://webqa.local/cheque", (string)all["externalServiceEndpoints"]["organizadaCheque"]);
        }

        /// <summary>
        /// Replaces the real notification publisher and keeps one (name, user) pair per target user
        /// of each publish, ignoring every other argument; userIds must not be null, because Select
        /// on null throws.
        /// </summary>
        private class RecordingPublisher : INotificationPublisher
        {
            public readonly List<(string Name, UserIdentifier User)> Sent = new List<(string, UserIdentifier)>();

            public Task PublishAsync(string notificationName, NotificationData data = null, EntityIdentifier entityIdentifier = null,
                NotificationSeverity severity = NotificationSeverity.Info, UserIdentifier[] userIds = null, UserIdentifier[] excludedUserIds = null,
                int?[] tenantIds = null, System.Type[] targetNotifiers = null)
            {
                Sent.AddRange(userIds.Select(u => (notificationName, u)));
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task A_users_styles_are_his_own_and_each_admin_is_notified()
        {
            await _host.Db(db =>
            {
                // The users are added only if missing so the shared database can be reused: 20 is
                // a second admin of tenant 1, 21 a non-admin of tenant 1, and 22 an admin of
                // tenant 2.
                if (!db.Users.Any(u => u.Id == 20))
                    db.Users.AddRange(new User { Id = 20, TenantId = 1, UserName = "admin2", IsAdmin = true }, new User { Id = 21, TenantId = 1, UserName = "other" },
                        new User { Id = 22, TenantId = 2, UserName = "admin-t2", IsAdmin = true });
                return Task.CompletedTask;
            });
            var publisher = new RecordingPublisher();
            // Registered as the default under its own name so the settings service resolves this
            // instance rather than the real publisher.
            IocManager.Instance.IocContainer.Register(Component.For<INotificationPublisher>().Instance(publisher).IsDefault().Named("recording-publisher"));

            await HostFixture.Result(await _host.Post(HostFixture.AdminId, Tenant + "UpdatePanelStyleUserSetting", new { LoginTitle = "Mío", MainTitle = "Mi panel" }));

            Assert.Equal("Mío", (string)(await HostFixture.Result(await _host.Client(HostFixture.AdminId).GetAsync(Tenant + "GetUserPanelStyleSettings")))["loginTitle"]);
            // Granting user 21 the Bribelix permission lets it call the service; it then gets the
            // title "Bribelix" instead of the admin's "Mío", which shows that styles are kept per
            // user.
            await _host.Db(db => { db.UserPermissions.Add(new Abp.Zero.UserPermissionSetting { TenantId = 1, UserId = 21, Name = "Bribelix", IsGranted = true }); return Task.CompletedTask; });
            Assert.Equal("Bribelix", (string)(await HostFixture.Result(await _host.Client(21).GetAsync(Tenant + "GetUserPanelStyleSettings")))["loginTitle"]);
            // Only 1 and 20 are notified: 21 is not an admin and 22 belongs to tenant 2. Sorting
            // makes the check independent of the order the notifications were sent in.
            Assert.Equal(new long[] { 1, 20 }, publisher.Sent.Where(s => s.Name == "Bribelix.PersonalizacionChange").Select(s => s.User.UserId).OrderBy(i => i));
        }

        [Fact]
        public async Task A_host_user_cannot_save_user_styles()
        {
            // The grant has no tenant and gives the host user the permission, so the refusal below
            // comes from being a host user rather than from a missing permission.
            await _host.Db(db => { db.UserPermissions.Add(new Abp.Zero.UserPermissionSetting { UserId = HostFixture.HostUserId, Name = "Bribelix", IsGranted = true }); return Task.CompletedTask; });

            var response = await _host.Post(HostFixture.HostUserId, Tenant + "UpdatePanelStyleUserSetting", new { LoginTitle = "Host" });

            Assert.False(response.IsSuccessStatusCode);
        }
    }
}
