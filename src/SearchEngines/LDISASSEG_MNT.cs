/*
 * Response shape whose info list holds rows of two strings, nombSeg and nombRie; info stays null
 * until something assigns it.
 */
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
class LDISASSEG_MNT : ResponseApiField
    {
        public List<LDISASSEG_MNT_Det> info { get; set; }
    }
    class LDISASSEG_MNT_Det
    {
        public string nombSeg { get; set; }
        public string nombRie { get; set; }

    }
}
