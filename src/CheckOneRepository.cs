/*
 * Serves the check grid, its export and the to-process counts by calling MySQL stored procedures
 * directly on the Entity Framework context's connection. It also loads suppliers from a stored
 * JSON people file and reads segments and their suppliers through the context's sets. The grid and
 * the export call the same search procedure with identical filter parameters and differ only in
 * the export flag. The grid maps each result row by column position into a DTO that also carries
 * the total count. The export copies columns by name into a DataTable laid out by the user's saved
 * grid configuration. Each procedure call opens the context's connection, reads everything, then
 * closes it.
 */
using Abp.Collections.Extensions;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Runtime.Session;
using Abp.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Peltafen.Compliance.BribelixModule.Common;
using Peltafen.Compliance.BribelixModule.Dto;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.EntityFrameworkCore;
using Peltafen.Compliance.EntityFrameworkCore.Repositories;
using Peltafen.Compliance.Data.Segments;
using Peltafen.Compliance.Grids;
using Peltafen.Compliance.People.JsonCustomerFiles;
using Peltafen.Compliance.People.Suppliers;
using Peltafen.Compliance.Segments;
using BribelixFilter = Peltafen.Compliance.BribelixModule.CheckOneDtoFilter;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Repository for CheckOne whose report queries bypass LINQ and go through stored procedures on
    /// the same context.
    /// </summary>
    public class CheckOneRepository : ComplianceRepositoryBase<CheckOne, long>
    {
        /// <summary>
        /// Both properties are filled by the container's property injection, so they are null when
        /// the class is built by hand. GetTenantId needs a tenant in the session.
        /// </summary>
        public IAbpSession AbpSession { get; set; }
        public IGridConfigManager GridConfigManager { get; set; }

        /// <summary>
        /// Grid entry point: the tenant always comes from the current session, never from the
        /// filter.
        /// </summary>
        public Task<CheckOneGridDto[]> GetGridDataAsync(BribelixFilter filter) => GetCheckOneList(filter, AbpSession.GetTenantId());

        /// <summary>
        /// Waits synchronously on the full grid query and returns TotalCount from its first row
        /// only; an empty result gives 0. Each call reruns the whole search.
        /// </summary>
        public int GetCount(BribelixFilter filter) => GetGridDataAsync(filter).Result.Select(r => r.TotalCount).FirstOrDefault();

        /// <summary>
        /// The export's column set, order and types come from the caller's private grid
        /// configuration stored under filter.GridConfigKey.
        /// </summary>
        public Task<DataTable> GetInformationDataTable(CheckOneExportDtoFilter filter) => GetCheckOneExportList(AbpSession.GetTenantId(), GridConfigManager.GetPrivateConfig(filter.GridConfigKey).Columns, filter);

        /// <summary>
        /// Builds the DataTable schema from the given columns first, then fills one row per
        /// procedure result row. Every column value is looked up by its configured name.
        /// </summary>
        public async Task<DataTable> GetCheckOneExportList(int tenantId, List<GridConfigColumnDto> columns, CheckOneDtoFilter filter)
        {
            var dt = new DataTable();

            // This is a lazy LINQ query, so it is re-sorted every time it is enumerated: once for
            // the schema and again for each result row. Its Order values decide the DataTable
            // column order.
            var orderedColumns = columns.OrderBy(o => o.Order);
            foreach (var col in orderedColumns)
            {
                var nm = col.Name;
                // "number" maps to decimal, "date" to DateTime, and any other type to string.
                _ = col.Type switch
                {
                    "number" => dt.Columns.Add(nm, typeof(decimal)),
                    "date" => dt.Columns.Add(nm, typeof(DateTime)),
                    _ => dt.Columns.Add(nm, typeof(string))
                };
            }

            // Same procedure and parameter list as GetCheckOneList; only v_is_export differs (true
            // here). Keep both parameter lists in step when the procedure changes.
            string storedProcedureName = "rpt_checkone_search";
            using (var cmd = GetContext().Database.GetDbConnection().CreateCommand())
            {
                cmd.CommandText = storedProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;

                // Parameter names must match the procedure's declared parameters, because they are
                // bound by name.
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_tenant_id", tenantId));
                // Only the first id of each filter list is sent; a null or empty list sends 0.
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_check_origin", filter.CheckOriginIds.IsNullOrEmpty() ? 0 : filter.CheckOriginIds[0]));
                // A branch id above int.MaxValue is sent as 0, the same as no branch filter; for
                // example, 3000000000 becomes 0.
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_branch", filter.BranchIds.IsNullOrEmpty() ? 0 : (filter.BranchIds[0] > int.MaxValue ? 0 : filter.BranchIds[0])));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_transaction_result", filter.TransactionResultIds.IsNullOrEmpty() ? 0 : filter.TransactionResultIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_amount", filter.AmountIds.IsNullOrEmpty() ? 0 : filter.AmountIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_territory", filter.TerritoryIds.IsNullOrEmpty() ? 0 : filter.TerritoryIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_district", filter.DistrictIds.IsNullOrEmpty() ? 0 : filter.DistrictIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_region", filter.RegionIds.IsNullOrEmpty() ? 0 : filter.RegionIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_customer_type", filter.CustomerTypeIds.IsNullOrEmpty() ? 0 : filter.CustomerTypeIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_rating", filter.RatingIds.IsNullOrEmpty() ? 0 : filter.RatingIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_beneficiary", filter.BeneficiaryIds.IsNullOrEmpty() ? 0 : filter.BeneficiaryIds[0]));

                // Dates and the three status values pass through unchanged, including nulls, and
                // are left for the procedure to interpret.
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_date_start", filter.DateStart));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_date_end", filter.DateEnd));

                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_processing_status", filter.ProcessingStatus));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_cbc_segment_status", filter.CBCSegmentStatus));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_status", filter.SegmentStatus));

                // Zero or negative values fall back to 10; for example, 0 or -5 sends 10, and 25
                // sends 25.
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_default_transaction_number", filter.DefaultTransactionNumber > 0 ? filter.DefaultTransactionNumber : 10));

                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_is_export", true));

                // The raw command runs on the connection taken from the context, so the connection
                // is opened here through the context before executing.
                await GetContext().Database.OpenConnectionAsync();
                using (var reader = await cmd.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        DataRow dr = dt.NewRow();

                        // Every configured column name must be a column of the procedure's result,
                        // or the name lookup fails. Database nulls are stored in the row as
                        // DBNull.
                        foreach (var col in orderedColumns)
                        {
                            var value = reader[col.Name];

                            dr[col.Name] = value;
                        }
                        dt.Rows.Add(dr);
                    }
                }
                // This close is reached only when reading finishes without an exception.
                await GetContext().Database.CloseConnectionAsync();
            }

            return dt;
        }

        /// <summary>
        /// Counts the tenant's checks waiting for the step named by segmentName, using a count
        /// procedure. onlyNews is passed through to it as a flag.
        /// </summary>
        public async Task<int> CountToProcess(int tenantId, string segmentName, bool onlyNews = true)
        {
            string storedProcedureName = "rpt_count_checkone_to_process";
            int processingStatus = 0;
            // Picks the pending status that matches the segment name. Any other name leaves
            // processingStatus at 0.
            switch (segmentName)
            {
                // nameof(Segment) is the literal text "Segment", so the caller must pass exactly
                // that string.
                case nameof(Segment):
                    processingStatus = (int)CheckOneProcessingStatus.Pending;
                    break;
                case SegmentNames.BCCHECK_SEGMENT_NAME:
                    processingStatus = (int)CheckOneProcessingStatus.SegmentPending;
                    break;
                case SegmentNames.BCCHECK_AMOUNT_SEGMENT_NAME:
                    processingStatus = (int)CheckOneProcessingStatus.AmountPending;
                    break;
            }

            using (var cmd = GetContext().Database.GetDbConnection().CreateCommand())
            {
                cmd.CommandText = storedProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_tenant_id", tenantId));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_processing_status", processingStatus));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_only_news", onlyNews));

                await GetContext().Database.OpenConnectionAsync();

                // Takes the first column of the first row. If there are no rows the result is
                // null, and Convert.ToInt32(null) returns 0.
                object countObj = await cmd.ExecuteScalarAsync();
                await GetContext().Database.CloseConnectionAsync();

                return Convert.ToInt32(countObj);
            }
        }

        /// <summary>
        /// Runs the search procedure in grid mode and maps each result row to a CheckOneGridDto by
        /// column position.
        /// </summary>
        public async Task<CheckOneGridDto[]> GetCheckOneList(BribelixFilter filter, int tenantId)
        {
            string storedProcedureName = "rpt_checkone_search";
            List<CheckOneGridDto> items = new List<CheckOneGridDto>();
            using (var cmd = GetContext().Database.GetDbConnection().CreateCommand())
            {
                cmd.CommandText = storedProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_tenant_id", tenantId));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_check_origin", filter.CheckOriginIds.IsNullOrEmpty() ? 0 : filter.CheckOriginIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_branch", filter.BranchIds.IsNullOrEmpty() ? 0 : (filter.BranchIds[0] > int.MaxValue ? 0 : filter.BranchIds[0])));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_transaction_result", filter.TransactionResultIds.IsNullOrEmpty() ? 0 : filter.TransactionResultIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_amount", filter.AmountIds.IsNullOrEmpty() ? 0 : filter.AmountIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_territory", filter.TerritoryIds.IsNullOrEmpty() ? 0 : filter.TerritoryIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_district", filter.DistrictIds.IsNullOrEmpty() ? 0 : filter.DistrictIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_region", filter.RegionIds.IsNullOrEmpty() ? 0 : filter.RegionIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_customer_type", filter.CustomerTypeIds.IsNullOrEmpty() ? 0 : filter.CustomerTypeIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_rating", filter.RatingIds.IsNullOrEmpty() ? 0 : filter.RatingIds[0]));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_beneficiary", filter.BeneficiaryIds.IsNullOrEmpty() ? 0 : filter.BeneficiaryIds[0]));

                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_date_start", filter.DateStart));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_date_end", filter.DateEnd));

                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_processing_status", filter.ProcessingStatus));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_cbc_segment_status", filter.CBCSegmentStatus));
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_segment_id_status", filter.SegmentStatus));

                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_default_transaction_number", filter.DefaultTransactionNumber > 0 ? filter.DefaultTransactionNumber : 10));

                // Grid mode; the export sets this flag to true.
                cmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("v_is_export", false));

                await GetContext().Database.OpenConnectionAsync();
                using (var reader = await cmd.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        // Columns are read by ordinal, so the procedure's column order must stay
                        // exactly 0 to 42 as listed. Columns 0 to 2 use GetFieldValue and must
                        // never be NULL. The others map NULL to default(T); for example, a NULL
                        // CreationTime becomes DateTime.MinValue. Because GetValueOrDefault
                        // unboxes, each column's runtime type must match T exactly, so a BIGINT
                        // read as int? would throw. TotalCount at 42 is what GetCount reads.
                        CheckOneGridDto checkOneDto = new CheckOneGridDto
                        {
                            Id = reader.GetFieldValue<long>(0),
                            ProcessingStatus = (CheckOneProcessingStatus)reader.GetFieldValue<int>(1),
                            CBCSegmentStatus = (CheckOneCBCSegmentStatus)reader.GetFieldValue<int>(2),

                            CheckOriginSegmentId = reader.GetValueOrDefault<int?>(3),
                            CheckOriginSegmentCode = reader.GetValueOrDefault<string>(4),
                            CheckOriginSegmentDescription = reader.GetValueOrDefault<string>(5),

                            BranchSegmentId = reader.GetValueOrDefault<int?>(6),
                            BranchSegmentCode = reader.GetValueOrDefault<string>(7),
                            BranchSegmentDescription = reader.GetValueOrDefault<string>(8),

                            TransactionResultSegmentId = reader.GetValueOrDefault<int?>(9),
                            TransactionResultSegmentCode = reader.GetValueOrDefault<string>(10),
                            TransactionResultSegmentDescription = reader.GetValueOrDefault<string>(11),

                            AmountSegmentId = reader.GetValueOrDefault<int?>(12),
                            AmountSegmentCode = reader.GetValueOrDefault<string>(13),
                            AmountSegmentDescription = reader.GetValueOrDefault<string>(14),

                            TerritorySegmentId = reader.GetValueOrDefault<int?>(15),
                            TerritorySegmentCode = reader.GetValueOrDefault<string>(16),
                            TerritorySegmentDescription = reader.GetValueOrDefault<string>(17),

                            DistrictSegmentId = reader.GetValueOrDefault<int?>(18),
                            DistrictSegmentCode = reader.GetValueOrDefault<string>(19),
                            DistrictSegmentDescription = reader.GetValueOrDefault<string>(20),

                            RegionSegmentId = reader.GetValueOrDefault<int?>(21),
                            RegionSegmentCode = reader.GetValueOrDefault<string>(22),
                            RegionSegmentDescription = reader.GetValueOrDefault<string>(23),

                            CustomerTypeSegmentId = reader.GetValueOrDefault<int?>(24),
                            CustomerTypeSegmentCode = reader.GetValueOrDefault<string>(25),
                            CustomerTypeSegmentDescription = reader.GetValueOrDefault<string>(26),

                            RatingSegmentId = reader.GetValueOrDefault<int?>(27),
                            RatingSegmentCode = reader.GetValueOrDefault<string>(28),
                            RatingSegmentDescription = reader.GetValueOrDefault<string>(29),

                            DateSegmentDescription = reader.GetValueOrDefault<string>(30),
                            RequestOriginSegmentDescription = reader.GetValueOrDefault<string>(31),

                            Description = reader.GetValueOrDefault<string>(32),
                            DescriptionDetail = reader.GetValueOrDefault<string>(33),

                            PersonId = reader.GetValueOrDefault<int?>(34),
                            PersonName = reader.GetValueOrDefault<string>(35),
                            PersonDocument = reader.GetValueOrDefault<string>(36),

                            AdditionalData = reader.GetValueOrDefault<string>(37),

                            CreationTime = reader.GetValueOrDefault<DateTime>(38),
                            ProcessedDate = reader.GetValueOrDefault<DateTime?>(39),

                            SegmentId = reader.GetValueOrDefault<int?>(40),
                            SegmentDescription = reader.GetValueOrDefault<string>(41),

                            TotalCount = reader.GetValueOrDefault<int>(42)
                        };
                        items.Add(checkOneDto);
                    }
                }
                await GetContext().Database.CloseConnectionAsync();
            }

            return items.ToArray();
        }

        /// <summary>
        /// Loads pages pageFrom to pageTo (counted from 1) of the tenant's stored people file into the
        /// batch of config: each person not yet in it becomes a Supplier of the batch. The file's
        /// Content is a JSON array of pages, each an array of people with Name and Document. The
        /// people codes and the mail account are not used here; the caller's unit of work saves.
        /// </summary>
        public async Task ProcessJsonStringDatasourceAsync(int tenantId, long fileId, string peopleTypeCode, string peopleCategoryCode, int? segmentId, int pageFrom, int pageTo, string mailAccount, string mailPassword, string mailFrom, Batch.CheckOneBatchControlConfig config)
        {
            // FirstAsync throws when no file has this id for this tenant, so a file of another
            // tenant is never loaded.
            var file = await GetContext().Set<JsonCustomerFile>().FirstAsync(f => f.Id == fileId && f.TenantId == tenantId);
            var suppliers = GetContext().Set<Supplier>();
            // Documents already in the batch are fetched once, and the list then grows as people
            // are added, so later checks also see this run's additions.
            var inBatch = await suppliers.Where(s => s.CheckoneBatchControlConfigId == config.Id).Select(s => s.Document).ToListAsync();
            var pages = Newtonsoft.Json.Linq.JArray.Parse(file.Content);
            // Pages are counted from 1. With pageFrom 2 and pageTo 3 this is Skip(1).Take(2),
            // which gives the second and third pages flattened into one sequence of people. A
            // pageTo below pageFrom selects nothing.
            foreach (var person in pages.Skip(pageFrom - 1).Take(pageTo - pageFrom + 1).SelectMany(p => p))
            {
                var document = (string)person["Document"];
                // Skips people whose document is already in the batch, whether they were stored
                // earlier or added earlier in this same file.
                if (inBatch.Contains(document))
                    continue;
                inBatch.Add(document);
                // Only tracks the new supplier in the context; nothing is written until the
                // context saves.
                suppliers.Add(new Supplier { TenantId = tenantId, Name = (string)person["Name"], Document = document, SegmentId = segmentId, CheckoneBatchControlConfigId = config.Id });
            }
        }

        /// <summary>
        /// Returns null when no segment of this tenant has the id, so segments of other tenants are
        /// never returned.
        /// </summary>
        public Task<Segment> GetSegmentById(int tenantId, int? id)
        {
            return GetContext().Set<Segment>().FirstOrDefaultAsync(s => s.TenantId == tenantId && s.Id == id);
        }

        /// <summary>
        /// The segment's people (the tenant's suppliers of that segment); null without a segment.
        /// </summary>
        public PersonDetailsDto FillPersonsResults(Segment segment)
        {
            if (segment == null)
                return null;
            // The supplier query runs synchronously through ToList while the DTO is being built.
            return new PersonDetailsDto
            {
                SegmentId = segment.Id,
                SegmentName = segment.Name,
                Persons = GetContext().Set<Supplier>()
                    .Where(s => s.TenantId == segment.TenantId && s.SegmentId == segment.Id)
                    .Select(s => new PersonDto { Id = s.Id, Name = s.Name, Document = s.Document })
                    .ToList()
            };
        }
    }
}
