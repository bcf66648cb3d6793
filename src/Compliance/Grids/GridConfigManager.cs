using System.Collections.Generic;
using System.IO;
using Abp.Dependency;
using Newtonsoft.Json;

namespace Peltafen.Compliance.Grids
{
    /// <summary>
    /// The grids' configurations, by key, as shipped in GridConfigs.json (an embedded resource).
    /// </summary>
    public class GridConfigManager : IGridConfigManager, ISingletonDependency
    {
        private const string ResourceName = "Peltafen.Compliance.Compliance.Grids.GridConfigs.json";

        /// <summary>
        /// Read again on every call, so a caller that changes the configuration it got changes no
        /// other caller's. An unknown key throws.
        /// </summary>
        public GridConfigDto GetPrivateConfig(string key)
        {
            using var reader = new StreamReader(typeof(GridConfigManager).Assembly.GetManifestResourceStream(ResourceName));
            return JsonConvert.DeserializeObject<Dictionary<string, GridConfigDto>>(reader.ReadToEnd())[key];
        }
    }
}
