/*
 * Gives BribelixBatchEvaluationAsyncBackgroundJob its collaborators through the constructor. The
 * setting manager, the supplier repository and the batch managers come from the container. The
 * batch managers keep the per-person results, the failed-run records and the final ExecutionState
 * of the configuration, and the notification helper builds and sends the end-of-run notices.
 */
using Abp.Configuration;
using Abp.Domain.Repositories;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.SearchEngines;
using Peltafen.Compliance.Data;
using Peltafen.Compliance.People.Suppliers;

namespace Peltafen.Compliance.BribelixModule.Agent
{
    public partial class BribelixBatchEvaluationAsyncBackgroundJob
    {
        /// <summary>
        /// The provider's batch the checks are asked in; 0, nothing assigns another.
        /// </summary>
        public static long checkOneBatchId;

        private readonly ISettingManager _settingManager;
        private readonly CheckOneClient _checkOneClient;
        private readonly IRepository<Supplier, long> _suppliers;
        private readonly CheckOneManager _checkOneManager;
        /// <summary>
        /// Keeps each person's pending, success, failure or revalidation status for the
        /// configuration.
        /// </summary>
        private readonly CheckOnePersonBatchControlRecordManager _checkOnePersonBatchControlRecordManager;
        private readonly CheckOneBatchControlRecordManager _checkOneBatchControlRecordManager;
        private readonly CheckOneBatchControlConfigManager _checkOneBatchControlConfigManager;
        /// <summary>
        /// The helper keeps the tenant found by GetTemplateNotifyUsers until NotifyUsersAsync, so
        /// within this job the two calls must stay paired and in that order.
        /// </summary>
        private readonly CheckOneBatchNotificationHelper _notificationHelper;
        private readonly AppFolders _appFolders;

        /// <summary>
        /// Since the client is not a constructor parameter, the container cannot supply or replace
        /// it, and each job instance gets its own.
        /// </summary>
        public BribelixBatchEvaluationAsyncBackgroundJob(ISettingManager settingManager,
                                                         IRepository<Supplier, long> suppliers,
                                                         CheckOneManager checkOneManager,
                                                         CheckOnePersonBatchControlRecordManager checkOnePersonBatchControlRecordManager,
                                                         CheckOneBatchControlRecordManager checkOneBatchControlRecordManager,
                                                         CheckOneBatchControlConfigManager checkOneBatchControlConfigManager,
                                                         CheckOneBatchNotificationHelper notificationHelper,
                                                         AppFolders appFolders)
        {
            _settingManager = settingManager;
            // The client is internal, so it is created here rather than taken by the public constructor.
            _checkOneClient = new CheckOneClient();
            _suppliers = suppliers;
            _checkOneManager = checkOneManager;
            _checkOnePersonBatchControlRecordManager = checkOnePersonBatchControlRecordManager;
            _checkOneBatchControlRecordManager = checkOneBatchControlRecordManager;
            _checkOneBatchControlConfigManager = checkOneBatchControlConfigManager;
            _notificationHelper = notificationHelper;
            _appFolders = appFolders;
        }
    }
}
