using System.Threading;
using System.Threading.Tasks;
using Abp.Logging;
using Peltafen.Compliance.SettingsModels;
using Quartz;

namespace Peltafen.Compliance.BribelixModule.Settings
{
    /// <summary>
    /// The scheduler of the providers' refreshes: one job and one trigger per provider, keyed by
    /// the provider's name.
    /// </summary>
    public static class QuartzTriggersHelper
    {
        public const string Group = "Providers";
        public const int DefaultIntervalHours = 24;

        private static readonly Task<IScheduler> SchedulerTask = QuartzSchedulerBuilder.Create().BuildScheduler().AsTask();

        public static Task<IScheduler> GetSchedulerAsync() => SchedulerTask;

        /// <summary>
        /// Starts the scheduler with every provider's trigger at its default interval.
        /// </summary>
        public static async Task StartAsync()
        {
            await (await SchedulerTask).Start();
            foreach (ProviderType pt in (ProviderType[])System.Enum.GetValues(typeof(ProviderType)))
                await Update(pt, null);
        }

        /// <summary>
        /// Replaces the provider's trigger: every interval units of intervalType, or every
        /// DefaultIntervalHours hours when no interval is given.
        /// </summary>
        public static async Task Update(ProviderType pt, long? userId, IntervalUnit intervalType = default, int interval = default)
        {
            if (interval == default)
            {
                intervalType = IntervalUnit.Hour;
                interval = DefaultIntervalHours;
            }

            var job = JobBuilder.Create<ProviderRefreshJob>().WithIdentity(pt.ToString(), Group).Build();
            var trigger = TriggerBuilder.Create()
                .WithIdentity(pt.ToString(), Group)
                .UsingJobData("UserId", userId)
                .WithSchedule(CalendarIntervalScheduleBuilder.Create().WithInterval(interval, intervalType))
                .Build();
            await (await SchedulerTask).ScheduleJob(job, new[] { trigger }, ScheduleJobOptions.Replacing);
        }
    }

    /// <summary>
    /// What a provider's trigger fires: the provider's refresh is due. The refresh itself is not
    /// part of this module, so the job only logs it.
    /// </summary>
    public class ProviderRefreshJob : IJob
    {
        public ValueTask Execute(IJobExecutionContext context, CancellationToken cancellationToken)
        {
            LogHelper.Logger.Info($"The {context.JobDetail.Key.Name} provider's refresh is due (trigger set for user {context.MergedJobDataMap["UserId"]}).");
            return ValueTask.CompletedTask;
        }
    }
}
