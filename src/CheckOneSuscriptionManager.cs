/*
 * Builds the pending-SAP-subscription alert for one batch control of a tenant. It first loads the
 * control's configuration and, only when that run succeeded, derives a day-granular period from
 * its start and end strings. It then counts the tenant's checks of that control still pending SAP
 * subscription within the period.
 */
using Abp.Application.Services;
using Abp.EntityFrameworkCore;
using Abp.UI;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.Extensions;
using Peltafen.Compliance.BribelixModule.SAP;
using Peltafen.Compliance.BribelixModule.SuscriptionSAP;
using Peltafen.Compliance.EntityFrameworkCore;

namespace Peltafen.Compliance.BribelixModule
{
    public partial class CheckOneSuscriptionManager : ApplicationService
    {
        public async Task<CheckOneSuscriptionAlertDto> GetAlertBatchEvaluationSuscription(int tenantId, long? controlId)
        {
            CheckOneSuscriptionAlertDto alertDto = null;

            var batchControl = await _checkOneBatchControlConfigRepository.FirstOrDefaultAsync(f =>
                                f.TenantId == tenantId
                                && f.ControlId == controlId);

            // Returns null when the configuration is missing or its status is anything but
            // Success.
            if (batchControl != null && batchControl.Status == Status.Success)
            {
                alertDto = new CheckOneSuscriptionAlertDto();
                alertDto.ControlId = controlId;
                // Only the first ten characters, the yyyy-MM-dd part, are parsed, so any time part
                // is dropped. A string shorter than ten characters makes the range slice throw.
                DateTime startDate = batchControl.StartDate[0..10].ToDateTime("yyyy-MM-dd");

                DateTime endDate = batchControl.EndDate[0..10].ToDateTime("yyyy-MM-dd");

                alertDto.Period = $"Periodo {startDate.ToString("yyyy-MM-dd")} a {endDate.ToString("yyyy-MM-dd")}";
                // The end date counts whole: a BatchDate at any time of that day is in the range.
                var rows = await _checkOneRepository.GetAll().Where(w =>
                    w.TenantId == tenantId &&
                    w.SapSuscriptionState == SapSuscriptionState.Pending &&
                    w.CheckOneBatchControlConfigId == controlId &&
                    w.BatchDate >= startDate && w.BatchDate < endDate.AddDays(1)).CountAsync();

                alertDto.PendingCount = rows;
            }

            return alertDto;
        }
    }
}
