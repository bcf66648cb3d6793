using System;
using System.Collections.Generic;

namespace Peltafen.Compliance.Grids
{
    public class GridConfigColumnDto
    {
        public string Name { get; set; }
        public string ExportField { get; set; }
        public int Order { get; set; }
        /// <summary>"number", "date" or text.</summary>
        public string Type { get; set; }
    }

    /// <summary>
    /// A grid's configuration: its columns and the options selected in it (name, value).
    /// </summary>
    public class GridConfigDto
    {
        public List<GridConfigColumnDto> Columns { get; set; } = new List<GridConfigColumnDto>();
        public List<Tuple<string, string>> SelectedOptions { get; set; } = new List<Tuple<string, string>>();
    }

    public interface IGridConfigManager
    {
        GridConfigDto GetPrivateConfig(string key);
    }
}
