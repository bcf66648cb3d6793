using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// Unlike most sections, this holds a single object in valor rather than a list in info.
    /// </summary>
    class
    LDISASNSE_MNT : ResponseApiField
    {
        public LDISASNSE_MNT_Det valor { get; set; }
    }
    class
    LDISASNSE_MNT_Det
    {
        public string nse { get; set; }
        /// <summary>
        /// Nullable so that a missing or null bound deserializes as null; a null means no value,
        /// not zero.
        /// </summary>
        public decimal? minimo { get; set; }
        public decimal? maximo { get; set; }
    }

    /// <summary>
    /// CAMBIO DE DOCUMENTO 
    /// </summary>
    class
       LDISASCMI_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// CAMBIO DE DOMICILIO POR CORREO
    /// </summary>
    class LDISASCCQ_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// CAMBIO DE DOMICILIO POR COOREO RECHAZADO
    /// </summary>
    class LDISASCCR_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// CAMBIO DE JERARQUIA
    /// </summary>
    class LDISASCJE_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// CAMBIO DE OTROS DATOS INFORMATIVOS
    /// </summary>
    class LDISASCOT_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// DOMICILIOS FISCALES AFIP MT41
    /// </summary>
    class LDISASDOF_MNT : ResponseApiField
    {
        /// <summary>
        /// Same item shape as LDISASDOM_MNT_Det, but a separate type.
        /// </summary>
        public List<LDISASDOF_MNT_Det> info { get; set; }

    }
    class LDISASDOF_MNT_Det
    {
        public string domic { get; set; }
        public string prov { get; set; }
        public string local { get; set; }
        public string pais { get; set; }
        public string cp { get; set; }
    }

    /// <summary>
    /// FIALTAS
    /// </summary>
    class LDISASFIA_MNT : ResponseApiField
    { }

    class LDISASPOB_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// PERSONAS RELACIONADAS (PEPS)
    /// </summary>
    class LDISASPRI_MNT : ResponseApiField
    {
    }

    //PRESTADORES DE SERVICIOS BANCARIOS I
    class LDISASPSB_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// BUSQUEDA AMPLIADA EN PERSONAS RELACIONADAS (PER)
    /// </summary>
    class LDISASRPC_MNT : ResponseApiField
    {
        /// <summary>
        /// Same shape as the other relation items, plus a date kept as text.
        /// </summary>
        public List<LDISASRPC_MNT_Det> info { get; set; }
    }
    class LDISASRPC_MNT_Det
    {
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
        public string fecha { get; set; }

    }

    /// <summary>
    /// SOCIOS COMANDATARIOS VIGENTES
    /// </summary>
    class LDISASSCV_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// SOCIOS COMANDATARIOS DE LOS ULTIMOS 12 MESES
    /// </summary>
    class LDISASSIB_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// SOCIOS MENORES DE EDAD RELACIONADOS (SMR)
    /// </summary>
    class LDISASSMB_MNT : ResponseApiField
    {
    }

    /// <summary>
    /// TIENE INHIBICIONES  
    /// </summary>
    class LDISASTIN_MNT : ResponseApiField
    { }

    /// <summary>
    /// Each item in info is a type with its description, both kept as strings.
    /// </summary>
    class LDISASTSC_MNT : ResponseApiField
    {
        public List<LDISASTSC_MNT_Det> info { get; set; }
    }

    class LDISASTSC_MNT_Det
    {
        public string tipo { get; set; }
        public string desc { get; set; }
    }
}
