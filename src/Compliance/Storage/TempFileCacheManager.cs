using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Abp.Dependency;
using Abp.Runtime.Caching;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Peltafen.Compliance.Dto;

namespace Peltafen.Compliance.Storage
{
    /// <summary>
    /// Keeps generated files in memory (ABP's cache) under a token of their own, until the host gives
    /// them back by that token.
    /// </summary>
    public class TempFileCacheManager : ITempFileCacheManager, ISingletonDependency
    {
        public const string TempFileCacheName = "TempFileCache";
        public const string XlsxMimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        private readonly ICacheManager _cacheManager;

        public TempFileCacheManager(ICacheManager cacheManager)
        {
            _cacheManager = cacheManager;
        }

        /// <summary>
        /// One sheet: a row per header option (key, value), then the table's column names, then its
        /// rows. Every cell is written as text.
        /// </summary>
        public FileDto CreateExcelFromDataTableSdk(DataTable table, string sheetName, Dictionary<string, string> headerOptions)
        {
            using var stream = new MemoryStream();
            using (var document = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                worksheetPart.Worksheet = new Worksheet(sheetData);
                workbookPart.Workbook = new Workbook(new Sheets(
                    new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = sheetName }));

                foreach (var option in headerOptions)
                    sheetData.AppendChild(NewRow(new[] { option.Key, option.Value }));
                sheetData.AppendChild(NewRow(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow row in table.Rows)
                    sheetData.AppendChild(NewRow(row.ItemArray.Select(v => v == DBNull.Value ? null : Convert.ToString(v))));
            }

            var token = Guid.NewGuid().ToString("N");
            _cacheManager.GetCache<string, byte[]>(TempFileCacheName).Set(token, stream.ToArray());

            return new FileDto { FileName = sheetName + ".xlsx", FileType = XlsxMimeType, FileToken = token };
        }

        /// <summary>
        /// The file kept under the token, or null when there is none.
        /// </summary>
        public byte[] GetFile(string token)
        {
            return token == null ? null : _cacheManager.GetCache<string, byte[]>(TempFileCacheName).GetOrDefault(token);
        }

        // Cells carry no reference, so an empty value still gets its (empty) cell to keep the next
        // ones in their columns.
        private static Row NewRow(IEnumerable<string> values)
        {
            return new Row(values.Select(v => string.IsNullOrEmpty(v)
                ? new Cell()
                : new Cell
                {
                    DataType = CellValues.InlineString,
                    InlineString = new InlineString(new Text(v) { Space = SpaceProcessingModeValues.Preserve })
                }));
        }
    }
}
