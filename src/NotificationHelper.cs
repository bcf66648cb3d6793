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
        /// Completes at once without sending anything; it is found by its class name through
        /// reflection, so renaming it or changing its signature breaks that lookup.
        /// </summary>
        public async Task SendNotificationAsync(string notificationName, UserIdentifier user, LocalizableString message, IDictionary<string, object> messageData = null, NotificationSeverity severity = NotificationSeverity.Info)
        {
            await Task.Delay(TimeSpan.Zero);
        }

    }
}
