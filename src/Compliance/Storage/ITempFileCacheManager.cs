/*
 * TempFileCacheManager implements this: it caches each built spreadsheet under a new token, and
 * GetFile returns those bytes by token.
 */
using System.Collections.Generic;
using System.Data;
using Peltafen.Compliance.Dto;

namespace Peltafen.Compliance.Storage
{
    public interface ITempFileCacheManager
    {
        FileDto CreateExcelFromDataTableSdk(DataTable table, string sheetName, Dictionary<string, string> headerOptions);

        byte[] GetFile(string token);
    }
}
