namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// El informe de una persona ("res" de la respuesta del proveedor) con su nivel (nivelici).
    /// </summary>
    internal class CheckOneDocumentChecking : APIResponse
    {
        public string nivelici { get; set; }
    }
}
