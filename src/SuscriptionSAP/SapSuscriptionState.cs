namespace Peltafen.Compliance.BribelixModule.SuscriptionSAP
{
    /// <summary>
    /// Estado de un control en la suscripción de SAP: Pending hasta que se informa.
    /// </summary>
    public enum SapSuscriptionState
    {
        Pending,
        Informed
    }
}
