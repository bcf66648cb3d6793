/*
 * Holds two response shapes whose info lists carry rows with identical members, plus
 * LDISASEFI_MNT, which adds none of its own.
 */
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    class LDISASCEN_MNT : ResponseApiField
    {
        public List<LDISASCEN_MNT_Det> info { get; set; }
    }

    class
        LDISASCEN_MNT_Det
    {
        public string codEnt { get; set; }
        public string nomEnt { get; set; }
        public string periodo { get; set; }
        public string sit { get; set; }
        /// <summary>
        /// Non-nullable, so an unset monto reads as 0 and cannot be told apart from a real zero.
        /// </summary>
        public decimal monto { get; set; }
        public string diasAtraso { get; set; }
    }

    /// <summary>
    /// INFORMACION CRS DE MAS DE 24 MESES
    /// </summary>
    class LDISASCRP_MNT : ResponseApiField
    {
        public List<LDISASCRP_MNT_Det> info { get; set; }
    }

    /// <summary>
    /// Same members as LDISASCEN_MNT_Det but a distinct type, so rows must be copied to move
    /// between the two lists.
    /// </summary>
    class LDISASCRP_MNT_Det
    {
        public string codEnt { get; set; }
        public string nomEnt { get; set; }
        public string periodo { get; set; }
        public string sit { get; set; }
        public decimal monto { get; set; }
        public string diasAtraso { get; set; }
    }

    class LDISASEFI_MNT : ResponseApiField
    { }
}
