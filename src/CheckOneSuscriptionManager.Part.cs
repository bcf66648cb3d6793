using System;
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Domain.Repositories;
using Abp.UI;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.Suscriptions;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// The purchase check: a tenant's plan (SuscriptionPlan, the billing system's data) says how
    /// many controls it may run; a tenant without a plan may run none.
    /// </summary>
    public partial class CheckOneSuscriptionManager
    {
        private readonly IRepository<CheckOneBatchControlConfig, long> _checkOneBatchControlConfigRepository;
        private readonly IRepository<CheckOne, long> _checkOneRepository;
        private readonly IRepository<SuscriptionPlan, long> _suscriptionPlanRepository;

        public CheckOneSuscriptionManager(
            IRepository<CheckOneBatchControlConfig, long> checkOneBatchControlConfigRepository,
            IRepository<CheckOne, long> checkOneRepository,
            IRepository<SuscriptionPlan, long> suscriptionPlanRepository)
        {
            _checkOneBatchControlConfigRepository = checkOneBatchControlConfigRepository;
            _checkOneRepository = checkOneRepository;
            _suscriptionPlanRepository = suscriptionPlanRepository;
        }

        /// <summary>
        /// Null when the tenant's plan has room for loads more controls; otherwise the alert.
        /// </summary>
        [RemoteService(false)]
        public async Task<CheckOneSuscriptionAlertDto> EnsureCanControlWithAlertAsync(int tenantId, int loads)
        {
            var plan = await _suscriptionPlanRepository.FirstOrDefaultAsync(p => p.TenantId == tenantId);
            if (plan == null)
                return NoPlanAlert();

            if (plan.Consumption + loads > plan.ControlLimit)
            {
                return new CheckOneSuscriptionAlertDto
                {
                    Message = $"The subscription plan allows {plan.ControlLimit} compliance control(s): {plan.Consumption} used, {loads} asked.",
                    SuggestTitle = "Upgrade the subscription plan"
                };
            }
            return null;
        }

        /// <summary>
        /// The plan's consumption becomes the count of the tenant's checks. A tenant without a plan
        /// has nothing to update, and the caller gets the alert as a user-facing error.
        /// </summary>
        [RemoteService(false)]
        public async Task UpdateConsumption(int tenantId, long? userId)
        {
            var plan = await _suscriptionPlanRepository.FirstOrDefaultAsync(p => p.TenantId == tenantId);
            if (plan == null)
            {
                var alert = NoPlanAlert();
                throw new UserFriendlyException(alert.Message, alert.SuggestTitle);
            }

            plan.Consumption = await _checkOneRepository.CountAsync(c => c.TenantId == tenantId);
            plan.LastModifierUserId = userId;
            plan.LastModificationTime = DateTime.Now;
        }

        /// <summary>
        /// The control's pending SAP count of its period (when it has one), with the plan's alert
        /// for one more control, the alert naming the origin.
        /// </summary>
        [RemoteService(false)]
        public async Task<CheckOneSuscriptionAlertDto> ContchecksCanControlWithAlertAsync(int? tenantId, long controlId, string origin)
        {
            var alert = await GetAlertBatchEvaluationSuscription(tenantId.Value, controlId) ?? new CheckOneSuscriptionAlertDto { ControlId = controlId };
            var planAlert = await EnsureCanControlWithAlertAsync(tenantId.Value, 1);
            if (planAlert != null)
            {
                alert.Message = $"{origin}: {planAlert.Message}";
                alert.SuggestTitle = planAlert.SuggestTitle;
            }
            return alert;
        }

        private static CheckOneSuscriptionAlertDto NoPlanAlert()
        {
            return new CheckOneSuscriptionAlertDto
            {
                Message = "The tenant has no subscription plan for compliance controls.",
                SuggestTitle = "Purchase a subscription plan"
            };
        }
    }
}
