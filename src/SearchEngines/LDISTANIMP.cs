/*
 * Response shape whose info list holds rows of four strings, with estado and perInscrip kept as
 * unparsed text.
 */
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    class LDISASIMP_MNT : ResponseApiField
    {
        public List<LDISASIMP_MNT_Det> info { get; set; }
    }
    class LDISASIMP_MNT_Det
    {
        public string codImp { get; set; }
        public string nombImp { get; set; }
        public string perInscrip { get; set; }
        public string estado { get; set; }
    }
}
