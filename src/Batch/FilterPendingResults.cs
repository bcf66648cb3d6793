namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// Los registros de personas pendientes de una configuración de lote.
    /// </summary>
    public class FilterPendingResults
    {
        public long ConfigurationNumber { get; set; }
    }
}
