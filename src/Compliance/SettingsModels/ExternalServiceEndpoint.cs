using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace Peltafen.Compliance.SettingsModels
{
    /// <summary>
    /// Un servicio externo de un tenant (por ejemplo "BRIBELIX.src"): su dirección y su usuario.
    /// Las URLs de los proveedores del host viajan en los mismos objetos sin guardarse en la tabla.
    /// </summary>
    public class ExternalServiceEndpoint : Entity<long>
    {
        public int? TenantId { get; set; }
        public string Name { get; set; }
        public string BaseUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        [NotMapped]
        public Dictionary<string, object> EndpointProperties { get; set; } = new Dictionary<string, object>();

        [NotMapped]
        public string OrganizadaCheque { get; set; }
        [NotMapped]
        public string OrganizadaDivorcio { get; set; }
        [NotMapped]
        public string CamaraChubut { get; set; }
    }
}
