using System.Collections.Generic;
using System.Threading.Tasks;
using Abp;
using Abp.Dependency;
using Abp.Localization;
using Abp.Logging;
using Abp.Notifications;
using Abp.Runtime.Session;
using Peltafen.Compliance.Authorization.Users;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Avisos de las evaluaciones de lotes a los usuarios de un tipo y rol; solo existen los
    /// administradores del tenant (UserIdentifierHelper.TYPE_ADMIN, Roles.MASTER_ROLE). Cada aviso se
    /// publica con NotificationHelper a cada administrador.
    /// </summary>
    public static class CheckOneNotificationHelper
    {
        public const string NotificationName = "Bribelix.BatchEvaluation";

        /// <summary>
        /// Avisa a los administradores del tenant de la sesión; sin tenant no hay a quién avisar.
        /// </summary>
        public static async Task NotifyUsersAsync(string userType, string role, string subject, string notificationType, string body)
        {
            var tenantId = IocManager.Instance.Resolve<IAbpSession>().TenantId;
            if (tenantId == null)
            {
                LogHelper.Logger.Warn($"CheckOneNotificationHelper: no tenant to notify '{subject}'");
                return;
            }
            await NotifyUsersAsync(tenantId.Value, subject, notificationType, body);
        }

        internal static async Task NotifyUsersAsync(int tenantId, string subject, string notificationType, string body)
        {
            List<User> admins;
            using (var userManager = IocManager.Instance.ResolveAsDisposable<UserManager>())
                admins = await userManager.Object.GetAdminsAsync(tenantId);

            var notificationHelper = new NotificationHelper();
            foreach (var admin in admins)
            {
                await notificationHelper.SendNotificationAsync(NotificationName, new UserIdentifier(tenantId, admin.Id),
                    new LocalizableString(subject, ComplianceSettingsConsts.LocalizationSourceName),
                    new Dictionary<string, object> { ["Subject"] = subject, ["Body"] = body },
                    ToSeverity(notificationType));
            }
        }

        private static NotificationSeverity ToSeverity(string notificationType)
        {
            switch (notificationType)
            {
                case "success": return NotificationSeverity.Success;
                case "warning": return NotificationSeverity.Warn;
                case "error": return NotificationSeverity.Error;
                default: return NotificationSeverity.Info;
            }
        }
    }
}
