using System;
using System.IO;
using Abp.Dependency;
using Peltafen.Compliance.Configuration;

namespace Peltafen.Compliance.Data
{
    /// <summary>
    /// Carpetas donde la aplicación guarda sus archivos. ReportsBribelixMapFolder (clave de
    /// configuración del mismo nombre) recibe los documentos de los informes del proveedor; por
    /// defecto App_Data/ReportsBribelix junto al programa.
    /// </summary>
    public class AppFolders : ISingletonDependency
    {
        public string ReportsBribelixMapFolder =>
            AppConfigurations.Configuration["ReportsBribelixMapFolder"]
            ?? Path.Combine(AppContext.BaseDirectory, "App_Data", "ReportsBribelix");
    }
}
