using Abp.Domain.Entities;

namespace Peltafen.Compliance.People.JsonCustomerFiles
{
    /// <summary>
    /// A stored people file: its pages of people as JSON.
    /// </summary>
    public class JsonCustomerFile : Entity<long>
    {
        public int TenantId { get; set; }
        public string FileName { get; set; }
        public string Content { get; set; }
    }
}
