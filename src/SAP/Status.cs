namespace Peltafen.Compliance.BribelixModule.SAP
{
    /// <summary>
    /// Estado de un control de lote en SAP.
    /// </summary>
    public enum Status
    {
        Pending,
        Success
    }
}
