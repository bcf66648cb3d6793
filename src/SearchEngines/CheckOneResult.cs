namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// Resultado de la consulta del informe de una persona al proveedor (CheckOneManager).
    /// </summary>
    public enum CheckOneResult
    {
        Success = 0,
        /// <summary>El proveedor no tiene datos del documento (404).</summary>
        StatusCondeDataNotFound = 1,
        /// <summary>Se alcanzó el límite diario de informes del proveedor (429).</summary>
        ErrorRetriesPerDay = 2,
        /// <summary>El proveedor no respondió a tiempo (408, 504).</summary>
        ErrorTimeOut = 3,
        /// <summary>Faltan requisitos para pedir el informe (412).</summary>
        ErrorRequirements = 4,
        /// <summary>Cualquier otra falla.</summary>
        Error = 5,
    }
}
