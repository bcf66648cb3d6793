using System.Data;

namespace Peltafen.Compliance.Helpers.Helpers
{
    public static class DataRowExtensions
    {
        /// <summary>
        /// El valor de la columna de la fila; una columna que la fila no tiene lanza.
        /// </summary>
        public static object ObtenerValorFila(this DataRow row, string name)
        {
            return row[name];
        }
    }
}
