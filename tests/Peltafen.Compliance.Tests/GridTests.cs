/*
 * Tests the Bribelix check grid, Read, a tab list and the Excel export over HTTP as the admin.
 * SeedChecks puts five checks under a branch segment whose Id the test chooses. Each test uses its
 * own branch (900, 910, 920, 930), so their rows never overlap in the shared database. In each
 * seed, only Ana (10 February) and Beto (20 February) match a February filter for that branch in
 * tenant 1. Both the grid and the export place Beto first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.Data.Segments;

namespace Peltafen.Compliance.Tests
{
    [Collection("host")]
    public class GridTests
    {
        private const string Service = "/api/services/app/Bribelix/";
        private readonly HostFixture _host;

        public GridTests(HostFixture host) => _host = host;

        /// <summary>Checks of the branch in 2001 (two of them in February), one of another branch, one of another tenant.</summary>
        private async Task<CheckOne[]> SeedChecks(int branch)
        {
            // The segment is inserted with an explicit Id, so each branch number can be seeded
            // only once per database.
            var checks = new[]
            {
                new CheckOne { TenantId = 1, BranchSegmentId = branch, CreationTime = new DateTime(2001, 2, 10), PersonName = "Ana", PrI = "ALTO" },
                new CheckOne { TenantId = 1, BranchSegmentId = branch, CreationTime = new DateTime(2001, 2, 20), PersonName = "Beto", PrI = "BAJO" },
                new CheckOne { TenantId = 1, BranchSegmentId = branch, CreationTime = new DateTime(2001, 5, 1), PersonName = "Ciro" },
                new CheckOne { TenantId = 1, BranchSegmentId = branch + 1, CreationTime = new DateTime(2001, 2, 15), PersonName = "Dora" },
                new CheckOne { TenantId = 2, BranchSegmentId = branch, CreationTime = new DateTime(2001, 2, 15), PersonName = "Eva" },
            };
            await _host.Db(db =>
            {
                db.Segments.Add(new Segment { Id = branch, TenantId = 1, Code = "S" + branch, Description = "Sucursal " + branch });
                db.CheckOnes.AddRange(checks);
                return Task.CompletedTask;
            });
            return checks;
        }

        [Fact]
        public async Task The_grid_gives_only_the_matching_rows_and_their_total()
        {
            var checks = await SeedChecks(900);
            // A DefaultTransactionNumber of 1 limits the page to one row, while totalCount still
            // counts both February matches, giving one row but a total of 2.
            var filter = new { BranchIds = new[] { 900 }, CheckOriginIds = new int[0], DateStart = new DateTime(2001, 2, 1), DateEnd = new DateTime(2001, 2, 28), DefaultTransactionNumber = 1 };

            var result = await HostFixture.Result(await _host.Post(HostFixture.AdminId, Service + "GetInformation", filter));

            var row = result["data"].Single();
            // The single row on the page is Beto's check from 20 February, not Ana's from 10
            // February.
            Assert.Equal(checks[1].Id, (long)row["id"]);
            Assert.Equal("Sucursal 900", (string)row["branchSegmentDescription"]);
            Assert.Equal(2, (int)result["totalCount"]);
        }

        [Fact]
        public async Task Read_maps_a_check_and_fails_on_a_missing_id()
        {
            var checks = await SeedChecks(910);

            Assert.Equal("Ana", (string)(await HostFixture.Result(await _host.Client(HostFixture.AdminId).GetAsync(Service + "Read?id=" + checks[0].Id)))["personName"]);
            // An id that has no check gives a non-success status rather than an empty result.
            Assert.False((await _host.Client(HostFixture.AdminId).GetAsync(Service + "Read?id=987654")).IsSuccessStatusCode);
        }

        [Fact]
        public async Task A_tab_list_holds_only_its_checks_rows()
        {
            var checks = await SeedChecks(920);
            await _host.Db(db =>
            {
                // checks[0] has two activities and checks[1] has one. The list for checks[0] must
                // hold only A1 and A2, and the assertion sorts them because the endpoint's order
                // is not checked.
                db.CheckOneActividades.AddRange(new CheckOneActividades { checkOne_Id = checks[0].Id, codClae = "A1" },
                    new CheckOneActividades { checkOne_Id = checks[0].Id, codClae = "A2" }, new CheckOneActividades { checkOne_Id = checks[1].Id, codClae = "B1" });
                return Task.CompletedTask;
            });

            var list = await HostFixture.Result(await _host.Client(HostFixture.AdminId).GetAsync(Service + "GetActividadesList?id=" + checks[0].Id));

            Assert.Equal(new[] { "A1", "A2" }, list.Select(a => (string)a["codClae"]).OrderBy(c => c));
        }

        [Fact]
        public async Task The_export_writes_the_options_the_numbered_rows_and_the_predictor_from_PrI()
        {
            await SeedChecks(930);
            var filter = new { BranchIds = new[] { 930 }, CheckOriginIds = new int[0], DateStart = new DateTime(2001, 2, 1), DateEnd = new DateTime(2001, 2, 28), GridConfigKey = "CheckOneGrid" };
            // The export answers with a token, and the workbook itself is downloaded from
            // DownloadTempFile with that token.
            var file = await HostFixture.Result(await _host.Post(HostFixture.AdminId, Service + "ExportInformation", filter));

            var bytes = await _host.Client(HostFixture.AdminId).GetByteArrayAsync("/File/DownloadTempFile?fileToken=" + (string)file["fileToken"]);

            using var document = SpreadsheetDocument.Open(new System.IO.MemoryStream(bytes), false);
            var part = document.WorkbookPart;
            Assert.Equal("Cuadro completo", part.Workbook.Descendants<Sheet>().Single().Name);
            // InnerText gives a cell's stored value. The names can be compared as text only
            // because the cells hold the strings themselves.
            var rows = part.WorksheetParts.Single().Worksheet.Descendants<Row>()
                .Select(r => r.Elements<Cell>().Select(c => c.InnerText).ToList()).ToList();
            // The first row holds the sheet's options, and the header is expected in the third
            // row, so the data starts in the fourth.
            Assert.Equal(new[] { "Grilla", "Controles" }, rows[0]);
            var header = rows[2];
            Assert.Equal("Numero", header[0]);
            // PrI and AdditionalData get no columns of their own. PrI's value appears under
            // "Predictor" instead, so Beto shows BAJO.
            Assert.DoesNotContain("PrI", header);
            Assert.DoesNotContain("AdditionalData", header);
            var name = header.IndexOf("PersonName");
            var predictor = header.IndexOf("Predictor");
            // Rows are numbered from 1 in the first column. Beto (numbered 1) comes before Ana
            // (numbered 2).
            Assert.Equal(new[] { ("1", "Beto", "BAJO"), ("2", "Ana", "ALTO") }, rows.Skip(3).Select(r => (r[0], r[name], r[predictor])));
        }
    }
}
