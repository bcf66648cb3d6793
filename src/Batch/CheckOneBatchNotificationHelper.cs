/*
 * Builds the Portuguese text of a batch notice from a template name and sends it.
 * GetTemplateNotifyUsers looks up the configuration named by idLog and remembers its tenant, and
 * NotifyUsersAsync uses that remembered tenant to pick whom to notify. The two calls must be made
 * in that order on the same instance, because the tenant lives in a field between them. As a
 * transient dependency, each resolution starts with no tenant.
 */
using System;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Repositories;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// Los avisos del fin de una evaluación de lote. GetTemplateNotifyUsers arma el aviso de la
    /// plantilla para la configuración idLog, y NotifyUsersAsync lo envía a los administradores del
    /// tenant de esa configuración.
    /// </summary>
    public class CheckOneBatchNotificationHelper : ITransientDependency
    {
        private readonly IRepository<CheckOneBatchControlConfig, long> _configRepository;
        /// <summary>
        /// Null until GetTemplateNotifyUsers runs, and also null when idLog matches no
        /// configuration.
        /// </summary>
        private int? _tenantId;

        public CheckOneBatchNotificationHelper(IRepository<CheckOneBatchControlConfig, long> configRepository)
        {
            _configRepository = configRepository;
        }

        public CheckOneNotificationData GetTemplateNotifyUsers(string template, string identificador, string idLog, string versao)
        {
            // Runs before the template is checked, so even an unknown template updates the tenant;
            // idLog must be a decimal long, otherwise long.Parse throws before anything is built;
            // for example, "17" loads configuration 17.
            _tenantId = _configRepository.FirstOrDefault(long.Parse(idLog))?.TenantId;

            switch (template)
            {
                case "CriterionNotExecutedDailyLimitOrMax":
                    return new CheckOneNotificationData("Critério não executado. Limite de consultas BRIBELIX atingido", "warning",
                        $"Critério [{identificador}] (id {idLog}, versão {versao}) não executado: atingido o limite diário ou máximo de consultas BRIBELIX.");
                case "CriterionNotExecutedLimitTimeExceeded":
                    return new CheckOneNotificationData("Critério não executado. Tempo limite excedido", "warning",
                        $"Critério [{identificador}] (id {idLog}, versão {versao}) não executado: excedido o tempo limite do processamento.");
                case "CriterionNotExecutedRequirements":
                    return new CheckOneNotificationData("Critério não executado. Requisitos não atendidos", "warning",
                        $"Critério [{identificador}] (id {idLog}, versão {versao}) não executado: faltam requisitos para consultar o BRIBELIX.");
                case "RevalidationComplete":
                    return new CheckOneNotificationData("Revalidação concluída", "success",
                        $"Revalidação [{identificador}] (id {idLog}, versão {versao}) concluída.");
                default:
                    // Any other template name, including a case variant such as
                    // "revalidationcomplete", throws.
                    throw new ArgumentException($"Unknown notification template '{template}'", nameof(template));
            }
        }

        /// <summary>
        /// userType and role name the tenant's admins (the only users there are).
        /// </summary>
        public async Task NotifyUsersAsync(string userType, string role, string subject, string notificationType, string body)
        {
            // Without a remembered tenant the userType and role overload is used; with one, the
            // tenant id replaces both and they are ignored.
            if (_tenantId == null)
                await CheckOneNotificationHelper.NotifyUsersAsync(userType, role, subject, notificationType, body);
            else
                await CheckOneNotificationHelper.NotifyUsersAsync(_tenantId.Value, subject, notificationType, body);
        }
    }

    public class CheckOneNotificationData
    {
        public CheckOneNotificationData(string subject, string notificationType, string body)
        {
            Subject = subject;
            NotificationType = notificationType;
            Body = body;
        }

        public string Subject { get; }
        public string NotificationType { get; }
        public string Body { get; }
    }
}
