/*
 * Four response shapes, each with an info list of detail rows. LDISASRSC_MNT, LDISASRFA_MNT and
 * LDISASRCO_MNT use detail classes with the same ident, nombre and rel members. Those detail
 * classes are still distinct types, so code handling all three must treat each one separately or
 * map between them.
 */
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// LISTA DE BOLETINES OFICIALES EN LOS QUE APARECE EL CUIT, NOMBRE O RAZON SOCIAL DE LA PERSONA B?SQUEDA DE 48 MESES
    /// </summary>
    class LDISASBOL_MNT : ResponseApiField
    {
        public List<LDISASBOL_MNT_Det> info { get; set; }
    }

    class LDISASBOL_MNT_Det
    {
        /// <summary>
        /// anio is text, so sorting rows by it compares characters, not numeric values.
        /// </summary>
        public string anio { get; set; }
        public string pais { get; set; }
        public string prov { get; set; }
        /// <summary>
        /// link is a plain string rather than a Uri, so nothing checks its form.
        /// </summary>
        public string link { get; set; }
        public string extracto { get; set; }
    }

    class LDISASRSC_MNT : ResponseApiField
    {
        public List<LDISASRSC_MNT_Det> info { get; set; }
    }

    class LDISASRSC_MNT_Det
    {
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
    }

    class LDISASRFA_MNT : ResponseApiField
    {
        public List<LDISASRFA_MNT_Det> info { get; set; }
    }

    class LDISASRFA_MNT_Det
    {
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
    }

    class LDISASRCO_MNT : ResponseApiField
    {
        public List<LDISASRCO_MNT_Det> info { get; set; }
    }

    class LDISASRCO_MNT_Det
    {
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
    }
}
