/*
 * Reads a column by index as T, giving default(T) for a database null and a direct cast otherwise.
 */
using System.Data;

namespace Peltafen.Compliance.BribelixModule
{
    public static class IDataRecordExtensions
    {
        public static T GetValueOrDefault<T>(
        this IDataReader reader, int index)
        {
            return reader.IsDBNull(index)
                ? default(T) : (T)reader.GetValue(index);
        }
    }
}
