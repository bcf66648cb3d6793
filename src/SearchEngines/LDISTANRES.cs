/*
 * Response shape whose info list holds rows of four strings; none of them, fecha included, is
 * parsed or checked here.
 */
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{

    class LDISASQUI_MNT : ResponseApiField
    {
        public List<LDISASQUI_MNT_Det> info { get; set; }
    }
    class LDISASQUI_MNT_Det
    {
        public string fecha { get; set; }
        public string prov { get; set; }
        public string rol { get; set; }
        public string texto { get; set; }

    }
}
