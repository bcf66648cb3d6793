/*
 * Three classes here carry an info list of detail rows: LDISASLEG_MNT, LDISASTEL_MNT and
 * LDISASDOM_MNT. Six others declare no members of their own. No class has an access modifier, so
 * every one is internal to its assembly.
 */
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    class LDISASLEG_MNT : ResponseApiField
    {
        public List<LDISASLEG_MNT_Det> info { get; set; }
    }

    class LDISASLEG_MNT_Det
    {
        public string fCausa { get; set; }
        public string nombCausa { get; set; }
        /// <summary>
        /// cuit is a string, so whatever formatting it holds is kept and nothing checks it here.
        /// </summary>
        public string cuit { get; set; }
        public string nombre { get; set; }
        public string exped { get; set; }
        public string juzgado { get; set; }
        public string secret { get; set; }
    }


    class LDISASDEF_MNT : ResponseApiField
    {
    }
    class LDISASTEL_MNT : ResponseApiField
    {
        public List<LDISASTEL_MNT_Det> info { get; set; }
    }
    class LDISASTEL_MNT_Det
    {
        public string telefono { get; set; }
        public string tipo { get; set; }

    }

    class
        LDISASPRO_MNT : ResponseApiField
    {
    }

    class
        LDISASCIV_MNT : ResponseApiField
    {
    }

    class LDISASDOM_MNT : ResponseApiField
    {
        public List<LDISASDOM_MNT_Det> info { get; set; }
    }

    class LDISASDOM_MNT_Det
    {
        /// <summary>
        /// All five address parts, cp included, are plain strings with none required, so any of
        /// them may be null.
        /// </summary>
        public string domic { get; set; }
        public string prov { get; set; }
        public string local { get; set; }
        public string pais { get; set; }
        public string cp { get; set; }
    }




    class
        LDISASLNA_MNT : ResponseApiField
    {
    }



    class
    LDISASNAC_MNT : ResponseApiField
    {
    }

    class
        LDISASCLA_MNT : ResponseApiField
    {
    }
}
