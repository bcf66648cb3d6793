using System;
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// Una página del buscador de personas de Riesgo Online: las personas halladas y el total de
    /// coincidencias.
    /// </summary>
    internal class ROLPersonasResponse
    {
        public List<ROLPersona> List { get; set; }
        public int TotalResults { get; set; }
    }

    /// <summary>
    /// Una persona del buscador; CreatedAt es la fecha de alta, por la que se ordenan los resultados.
    /// </summary>
    internal class ROLPersona
    {
        public string Cuit { get; set; }
        public string Nombre { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
