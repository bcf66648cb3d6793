/*
 * Response shape whose info list holds rows of four string members.
 */
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    class LDISASACT_MNT : ResponseApiField
    {
        public List<LDISASACT_MNT_Det> info { get; set; }
    }
    class LDISASACT_MNT_Det
    {
        public string codClae { get; set; }
        public string desc { get; set; }
        /// <summary>
        /// fInicioAct and principal stay raw strings here, and nothing converts or checks them.
        /// </summary>
        public string fInicioAct { get; set; }
        public string principal { get; set; }

    }
}
