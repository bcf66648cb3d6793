namespace Peltafen.Compliance.Errors
{
    /// <summary>
    /// El servicio externo que falló; None para los errores propios de la aplicación.
    /// </summary>
    public enum ErrorService
    {
        None = 0,
        ROL = 1,
    }

    public enum ErrorType
    {
        Application = 0,
        Api = 1,
    }

    public enum ErrorLevel
    {
        Error = 0,
        Warning = 1,
    }
}
