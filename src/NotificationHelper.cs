using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp;
using Abp.Localization;
using Abp.Notifications;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Este helper se usa por reflexion en DirectNotificationManager.SendNotificationAsync y necesita code duro el nombre de esta clase
    /// </summary>
    public class NotificationHelper
    {
        /// <summary>
        /// Publishes it to the user through INotificationPublisher; it is found by its class name through
        /// reflection, so renaming it or changing its signature breaks that lookup.
        /// </summary>
        public async Task SendNotificationAsync(string notificationName, UserIdentifier user, LocalizableString message, IDictionary<string, object> messageData = null, NotificationSeverity severity = NotificationSeverity.Info)
        {
            await Abp.Dependency.IocManager.Instance.Resolve<INotificationPublisher>().PublishAsync(notificationName, new LocalizableMessageNotificationData(message) { Properties = new Dictionary<string, object>(messageData ?? new Dictionary<string, object>()) }, severity: severity, userIds: new[] { user });
        }

    }
}
