/*
 * Holds the fixed titles of reported errors; Error.Internal puts Internal in Title, and
 * Error.ToString writes the title before the method name.
 */
namespace Peltafen.Compliance.Errors
{
    /// <summary>
    /// Títulos de los errores informados.
    /// </summary>
    public static class ApplicationErrors
    {
        public const string Internal = "Error interno";
        public const string SendInitializeDocument = "Error al enviar la consulta";
        public const string SendLoginDocument = "Error de autenticación con el proveedor";
        public const string ClienteHTTP = "Error del cliente HTTP";
    }
}
