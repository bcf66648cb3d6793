/*
 * LDISASMAR_MNT carries four-string rows in info, while the other six classes here add no members
 * to their base.
 */
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    class LDISASMAR_MNT : ResponseApiField
    {
        public List<LDISASMAR_MNT_Det> info { get; set; }
    }

    class LDISASMAR_MNT_Det
    {
        /// <summary>
        /// numActa is text rather than a number, so its characters are kept as set and never
        /// checked as numeric.
        /// </summary>
        public string numActa { get; set; }
        public string tipo { get; set; }
        public string marca { get; set; }
        public string clase { get; set; }
    }
    class LDISASFNA_MNT : ResponseApiField
    {
    }

    class LDISASEDA_MNT : ResponseApiField
    {
    }

    class LDISASTIP_MNT : ResponseApiField
    {
    }

    class LDISASGEN_MNT : ResponseApiField
    {
    }


    class LDISASIMC_MNT : ResponseApiField
    {
    }


    class LDISASEXP_MNT : ResponseApiField
    {
    }


}
