namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// El flujo de un pedido según la respuesta del proveedor; se mapea sobre el CheckOne.
    /// </summary>
    public class Workflow
    {
        public string Id { get; set; }
        public string State { get; set; }
        public string StateDate { get; set; }
        public string ReportDate { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
        public string Ref { get; set; }
        public string CasoNro { get; set; }
        public string ClientRef { get; set; }
    }
}
