using System;
using Abp.Domain.Entities;

namespace Peltafen.Compliance.Suscriptions
{
    /// <summary>
    /// A tenant's purchased plan, as the outside billing system gives it: how many compliance
    /// controls it may run and how many it has run. Nothing here makes one; a tenant without a row
    /// has no plan.
    /// </summary>
    public class SuscriptionPlan : Entity<long>
    {
        public int TenantId { get; set; }
        public int ControlLimit { get; set; }
        public int Consumption { get; set; }
        public long? LastModifierUserId { get; set; }
        public DateTime? LastModificationTime { get; set; }
    }
}
