/*
 * Runs one batch revalidation against the BRIBELIX service for the suppliers linked to a batch
 * control configuration, then reports on the batch and closes it. It first reads time and count
 * limits from settings. It stops early if the endpoint's throttling flag is set or the master
 * login fails. A first loop refreshes the token and watches elapsed time. A second stage evaluates
 * up to the count limit of suppliers one at a time, saving a per-supplier success or failure and
 * turning batch-wide failures into the shared `record`. That record then picks the notification
 * template and decides whether the configuration is blocked, finalized or left open, before
 * pending records are updated and application flags are reset.
 */
using Abp.BackgroundJobs;
using Abp.Dependency;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.SearchEngines;
using Peltafen.Compliance.Data;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.People.Suppliers;
using Peltafen.Compliance.SettingsModels;
using Abp.Domain.Uow;

namespace Peltafen.Compliance.BribelixModule.Agent
{
    public partial class BribelixBatchEvaluationAsyncBackgroundJob : AsyncBackgroundJob<CheckOneExecuteBatchEvaluationArgs>, ITransientDependency
    {
        /// <summary>
        /// ABP runs the whole method inside one unit of work, so the repository queries and manager
        /// calls below share that unit.
        /// </summary>
        [UnitOfWork]
        public async override Task ExecuteAsync(CheckOneExecuteBatchEvaluationArgs args)
        {
            // Key of the boolean entry in the endpoint properties that marks the service as
            // throttled; it is read at every checkpoint in the method.
            const string throttlingStateKey = "throttling_state";
            // Holds the kind of batch-wide stop seen in the second stage; only "retries-per-day"
            // ends the supplier loop early.
            string throttlingId = string.Empty;
            // Both settings are returned as strings and parsed below; a value that is not an
            // integer makes int.Parse throw before any try block, so the job fails without sending
            // a notification.
            string tempoReadDb = await _settingManager.GetSettingValueAsync("Compliance.LimitBribelixTimeRevalidation");
            string contReadDb = await _settingManager.GetSettingValueAsync("Compliance.LimitBRIBELIXRevalidationExecuted");

            // Minutes allowed since startTime; with 30, the first loop breaks on the first pass
            // after more than 30 minutes have elapsed.
            int limitTimeExecuted = int.Parse(tempoReadDb);
            // Used both as the number of first-loop passes and as the maximum number of suppliers
            // taken in the second stage.
            int limitExecuted = int.Parse(contReadDb);

            DateTime startTime = DateTime.UtcNow;
            // The endpoint settings are fetched once, and every later throttling check reads this
            // same object.
            ExternalServiceEndpoint settings = await CheckOneClient.GetServiceEndpoint();
            // Stays null unless a batch-level failure is recorded; null later means the batch
            // counts as complete.
            CheckOneBatchControlRecord record = null;
            if ((bool)settings.EndpointProperties[throttlingStateKey])
            {
                Logger.Info("[SaveBatchControlProc] Disable execution because RegisterConstraintsFailureCount >= ThrottlingRegisterConstraintsFailure");
                Logger.Info("We are in a state of RegisterConstraintsFailure. No actions will execute");
                return;
            }

            // Logs in with the default master identity; a failed login returns before any record,
            // notification or flag reset.
            var loginResult = await _checkOneClient.TryLogin(CheckOnePersonIdentifier.Default,
                                                             CheckOnePersonType.Master);
            if (!loginResult.IsSuccess)
            {
                Logger.Error($"Unable to login on BRIBELIX. Reason: '{loginResult.FailureReason}");
                return;
            }

            try
            {
                // Each pass refreshes the token and checks the time budget before it looks at the
                // suppliers and the throttling flag.
                for (int i = 0; i < limitExecuted; i++)
                {
                    await SearchEngines.CheckOneClient.RefreshTokenIfNeeded();
                    var query = _suppliers.GetAll().Where(x => x.CheckoneBatchControlConfigId == args.ConfigBatchControlId);
                    var endTime = DateTime.UtcNow;
                    TimeSpan ts = endTime - startTime;
                    if (ts.TotalMinutes > limitTimeExecuted)
                        break;
                    // CountAsync runs before the flag is read, so each pass issues a count query
                    // for the configuration's suppliers.
                    if (await query.CountAsync() > 0 && (bool)settings.EndpointProperties[throttlingStateKey])
                    {
                        if (throttlingId != "timeout")
                        {
                            var oValidationBatchControlConfigContext = await _checkOneBatchControlConfigManager
                                .SearchEngine.GetAll()
                                .Where(x => x.Id == args.ConfigBatchControlId)
                                .Select(y => new
                                {
                                    y.Identifier,
                                    y.Name
                                })
                                .FirstOrDefaultAsync();

                            // Without a configuration row the notice names the configuration id.
                            string identificador = oValidationBatchControlConfigContext == null 
                                ? $"cpf {args.ConfigBatchControlId:N0}" 
                                : oValidationBatchControlConfigContext.Identifier + " - " + oValidationBatchControlConfigContext.Name;


                            await CheckOneNotificationHelper.NotifyUsersAsync(UserIdentifierHelper.TYPE_ADMIN,
                                               Roles.MASTER_ROLE, 
                                               "Processamento de critério cancelado. Servidor BRIBELIX inativo", "warning", 
                                               $"Cancelado [{identificador}], servidor BRIBELIX inativo.");

                            Logger.Info($"The process was cancelled because the BRIBELIX server is not active. Result returned: false");

                            // Finalizes the configuration and, through the break below, ends the
                            // first loop; the second stage still runs afterwards.
                            await _checkOneBatchControlConfigManager.FinalizedBatchControlConfig(args.ConfigBatchControlId);
                        }
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors in the first stage are only logged, so the supplier evaluation below
                // still runs.
                Logger.Error("BribelixBatchEvaluationAsyncBackgroundJob [beforeLoop]", e);
            }

            try
            {
                var query = _suppliers.GetAll().Where(x => x.CheckoneBatchControlConfigId == args.ConfigBatchControlId);
                Logger.Debug($"BribelixBatchEvaluationAsyncBackgroundJob: getting people from drive {limitExecuted}");
                // The query is materialized at once, so at most limitExecuted suppliers are
                // processed and later database changes do not affect the list.
                var it = query.Take(limitExecuted).ToList().GetEnumerator();
                while (it.MoveNext())
                {
                    // The inner loop exists only so that a timeout can retry the same supplier;
                    // every other path leaves it after one pass.
                    while (true)
                    {
                        await SearchEngines.CheckOneClient.RefreshTokenIfNeeded();
                        // This break leaves only the inner loop, so the outer loop moves on to the
                        // next supplier and hits the same check again.
                        if ((bool)settings.EndpointProperties[throttlingStateKey])
                        {
                            Logger.Error($"Unable to execute because RegisterConstraintsFailureCount >= ThrottlingRegisterConstraintsFailure");
                            break;
                        }

                        long checkOneId;
                        try
                        {
                            var oDataModel = it.Current;
                            if (oDataModel == null)
                                break;
                            checkOneId = oDataModel.Id;
                            
                            Logger.Info($"BribelixBatchEvaluationAsyncBackgroundJob:[calling CheckBribelixOne.GetIndivifual({checkOneId}]");

                            // The existing per-supplier record supplies ExecutionCount, and the
                            // next attempt number (count plus one) is passed to the query.
                            var personBatchControlRecord = await _checkOnePersonBatchControlRecordManager.GetRecord(checkOneId,
                                                                                                                    args.ConfigBatchControlId);


                            var result = await _checkOneManager.GetInformationIndividual(checkOneId, BribelixBatchEvaluationAsyncBackgroundJob.checkOneBatchId, args.ChaveProcess, personBatchControlRecord.ExecutionCount+1);


                            // A data-not-found result is stored as a success with that reason, so
                            // the supplier is treated as handled.
                            if (result.Result == CheckOneResult.StatusCondeDataNotFound)
                            {
                                await _checkOnePersonBatchControlRecordManager.CreateRecordSuccessful(checkOneId, args.ConfigBatchControlId, "data-not-found");
                                break;
                            }

                            if (result.Result==CheckOneResult.ErrorRetriesPerDay)
                            {
                                Logger.Error("BribelixBatchEvaluationAsyncBackgroundJob: errorRetriesPerDay");
                                record = await _checkOneBatchControlRecordManager.CreateRecordFailure(args.ConfigBatchControlId, "retries-per-day");
                                // The limit holds for every supplier, so the outer loop stops
                                // after this break.
                                throttlingId = "retries-per-day";
                                break;
                            }
                            else if (result.Result == CheckOneResult.ErrorTimeOut)
                            {
                                continue;
                            }
                            else if (result.Result==CheckOneResult.ErrorRequirements)
                            {
                                record = await _checkOneBatchControlRecordManager.CreateRecordFailure(args.ConfigBatchControlId, "requirements");
                                throttlingId = "requirements";
                                break;
                            }
                            else if (result.Result != CheckOneResult.Success)
                            {
                                Logger.Error($"BribelixBatchEvaluationAsyncBackgroundJob: result.Result not equal Success. Result:{result.Result}");
                                await _checkOnePersonBatchControlRecordManager.CreateRecordFailure(checkOneId, args.ConfigBatchControlId, result.Result.ToString());
                            }
                            else
                            {
                                Logger.Info($"BribelixBatchEvaluationAsyncBackgroundJob:[calling CheckBribelixOne.GetIndivifual - Sucesso]");

                                // The success record is written before the checking data is
                                // stored, so if CreateOrUpdateCheckOne throws, the success record
                                // stays and the catch below only logs.
                                await _checkOnePersonBatchControlRecordManager.CreateRecordSuccessful(checkOneId, args.ConfigBatchControlId);
                                await _checkOneManager.CreateOrUpdateCheckOne(checkOneId, BribelixBatchEvaluationAsyncBackgroundJob.checkOneBatchId, result.oDocumentChecking, result.oDocumentChecking.nivelici, 
                                                                              args.ChaveProcess, _appFolders.ReportsBribelixMapFolder);
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors for one supplier are logged and swallowed, and the outer loop
                            // continues with the next supplier.
                            Logger.Error("BribelixBatchEvaluationAsyncBackgroundJob [loop]", e);
                        }
                        break;
                    }
                    if (throttlingId == "retries-per-day")
                        break;
                }
                // Releases the list enumerator once every supplier has been processed or the loop
                // has stopped early.
                it.Dispose();
                // Import from drive runs only if the loop ends without throwing; an exception
                // skips it, and the catch below records the batch as failed.
                var nUpdated = await _checkOneManager.ImportFromDrive();
                Logger.Info($"BribelixBatchEvaluationAsyncBackgroundJob elaborated {limitExecuted} in {(DateTime.UtcNow - startTime).TotalMinutes} minutes. {nUpdated} csv dowloaded");                           
            }
            catch (Exception e)
            {
                // A failure here replaces any earlier record with an "error" record, which none of
                // the branches below close.
                Logger.Error("BribelixBatchEvaluationAsyncBackgroundJob [end]", e);
                record = await _checkOneBatchControlRecordManager.CreateRecordFailure(args.ConfigBatchControlId, "error");
            }
            // The configuration is queried again to build the notification text and to add its
            // Version.
            var batchControlConfigContext = await _checkOneBatchControlConfigManager
                .SearchEngine.GetAll()
                .Where(x => x.Id == args.ConfigBatchControlId)
                .Select(y => new
                {
                    y.Identifier,
                    y.Name,
                    y.Version
                })
                .FirstOrDefaultAsync();

            // With Identifier "A1" and Name "Batch" this gives "A1 - Batch"; with no row and id
            // 1234 it gives "cpf 1,234", where the group separator depends on the current culture.
            string identificadorSucesso = batchControlConfigContext == null ? $"cpf {args.ConfigBatchControlId:N0}" : batchControlConfigContext.Identifier + " - " + batchControlConfigContext.Name;
            // Gives the same text as identificadorSucesso in both cases; it is used only for the
            // completion notification.
            string titulo = batchControlConfigContext == null ? $"{identificadorSucesso}" : $"{batchControlConfigContext.Identifier} - {batchControlConfigContext.Name}";
            // "D" formats the id as plain digits with no group separators, unlike the N0 form
            // above.
            string idLog = args.ConfigBatchControlId.ToString("D");
            // Stays null when the configuration row is missing, and that null is passed on to the
            // notification template.
            string versao = batchControlConfigContext == null ? null : batchControlConfigContext.Version.ToString("D");

            // A non-null record means a batch-level failure; retries-per-day may block the setting
            // instead of closing it, timeout and requirements close it, and an error leaves it
            // open to run again.
            if (record != null)
            {
                // Every branch fetches a template by name, fills it with the identifier, id and
                // version, and sends it to admin users holding the master role.
                if (record.FailureReason == "retries-per-day")
                {
                    var notificationData = _notificationHelper.GetTemplateNotifyUsers("CriterionNotExecutedDailyLimitOrMax",
                    identificadorSucesso, idLog, versao);

                    await _notificationHelper.NotifyUsersAsync(UserIdentifierHelper.TYPE_ADMIN, Roles.MASTER_ROLE,
                                                               notificationData.Subject, notificationData.NotificationType,
                                                               notificationData.Body);
                    
                    string autoInactivateRetriesPerDayValue = await _settingManager.GetSettingValueAsync("Compliance.Bribelix.RevalidationQueryAutoInactivateAfterRetriesPerDay");
                    // An empty or unparsable setting counts as false, so the configuration is
                    // finalized rather than blocked.
                    bool inactivate = bool.TryParse(autoInactivateRetriesPerDayValue, out bool isInactivateRetries) ? isInactivateRetries : false;
		    
                    string hasAnyRecordCancelled = await _settingManager.GetSettingValueAsync("Compliance.HasAnyRevalidationRecordCancelled");

                    // The cancelled-record flag is set back to "0" only when it reads exactly "1";
                    // any other value is left as it is.
                    if (!string.IsNullOrEmpty(hasAnyRecordCancelled))
                    {
                        if (hasAnyRecordCancelled.Equals("1"))
                        {
                            _settingManager.ChangeSettingForApplication("Compliance.HasAnyRevalidationRecordCancelled", "0");
                        }
                    }

                    if (inactivate)
                    {
                        // Blocking is used in place of finalizing, so a blocked configuration is
                        // never finalized by this run.
                        await _checkOneBatchControlConfigManager.BlockBatchControlConfig(args.ConfigBatchControlId);
                    }
                    else
                    {
                        await _checkOneBatchControlConfigManager.FinalizedBatchControlConfig(args.ConfigBatchControlId);
                    }
                }
                else if (record.FailureReason == "timeout")
                {
                    var notificationData = _notificationHelper.GetTemplateNotifyUsers("CriterionNotExecutedLimitTimeExceeded",
                    identificadorSucesso, idLog, versao);

                    await _notificationHelper.NotifyUsersAsync(UserIdentifierHelper.TYPE_ADMIN, Roles.MASTER_ROLE,
                                                               notificationData.Subject, notificationData.NotificationType,
                                                               notificationData.Body);
                    
                    string hasAnyRecordCancelled = await _settingManager.GetSettingValueAsync("Compliance.HasAnyRevalidationRecordCancelled");

                    if (!string.IsNullOrEmpty(hasAnyRecordCancelled))
                    {
                        if (hasAnyRecordCancelled.Equals("1"))
                        {
                            _settingManager.ChangeSettingForApplication("Compliance.HasAnyRevalidationRecordCancelled", "0");
                        }
                    }

                    await _checkOneBatchControlConfigManager.FinalizedBatchControlConfig(args.ConfigBatchControlId);
                }
                else if (record.FailureReason == "requirements")
                {
                    var notificationData = _notificationHelper.GetTemplateNotifyUsers("CriterionNotExecutedRequirements",
                    identificadorSucesso, idLog, versao);

                    await _notificationHelper.NotifyUsersAsync(UserIdentifierHelper.TYPE_ADMIN, Roles.MASTER_ROLE,
                                                               notificationData.Subject, notificationData.NotificationType,
                                                               notificationData.Body);

                    string hasAnyRecordCancelledRequirements = await _settingManager.GetSettingValueAsync("Compliance.HasAnyRevalidationRecordCancelled");

                    if (!string.IsNullOrEmpty(hasAnyRecordCancelledRequirements))
                    {
                        if (hasAnyRecordCancelledRequirements.Equals("1"))
                        {
                            _settingManager.ChangeSettingForApplication("Compliance.HasAnyRevalidationRecordCancelled", "0");
                        }
                    }

                    await _checkOneBatchControlConfigManager.FinalizedBatchControlConfig(args.ConfigBatchControlId);
                }
            }
            else
            {
                // A null record means no batch-level failure was stored, even if some suppliers
                // failed one by one.
                var notificationData = _notificationHelper.GetTemplateNotifyUsers("RevalidationComplete",
                titulo, idLog, versao);

                await _notificationHelper.NotifyUsersAsync(UserIdentifierHelper.TYPE_ADMIN, Roles.MASTER_ROLE,
                                                               notificationData.Subject, notificationData.NotificationType,
                                                               notificationData.Body);

                await _checkOneBatchControlConfigManager.FinalizedBatchControlConfig(args.ConfigBatchControlId);
            }

            // Runs after every outcome that got past the login, moving this configuration's
            // pending per-supplier records on.
            await CheckOnePersonBatchControlRecordManager.UpdatePendingRecordsToRevalidationOrDeletedOnFail(new FilterPendingResults { ConfigurationNumber = args.ConfigBatchControlId });

            // The flag is read again here because the branches above may already have changed it.
            string hasAnyRecordCancelledEnd = await _settingManager.GetSettingValueAsync("Compliance.HasAnyRevalidationRecordCancelled");

            if (!string.IsNullOrEmpty(hasAnyRecordCancelledEnd))
            {
                if (hasAnyRecordCancelledEnd.Equals("1"))
                {
                    _settingManager.ChangeSettingForApplication("Compliance.HasAnyRevalidationRecordCancelled", "0");
                }
            }

            // The daily admin alert flag is cleared at the end of every run that got past the
            // login, whatever the outcome.
            _settingManager.ChangeSettingForApplication("Compliance.HasAnyAdminDailyLimitAlertSentToday", "0");
        }
    }
}
