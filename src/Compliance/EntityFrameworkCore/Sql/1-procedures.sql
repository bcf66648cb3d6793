-- The procedures CheckOneRepository calls. A filter sent as 0 (a date as NULL) filters nothing.

-- The checks of a tenant that pass every filter, newest first. Its first 43 columns are the layout
-- GetCheckOneList reads by position (segment code and description from Segments by id, TotalCount
-- the count of every match); the columns after them are read by name by the export only. The grid
-- (v_is_export false) gets the first v_default_transaction_number rows, the export every row; every
-- column is named as the checks grid configuration names it.
CREATE PROCEDURE rpt_checkone_search(
    IN v_tenant_id INT,
    IN v_segment_id_check_origin INT,
    IN v_segment_id_branch INT,
    IN v_segment_id_transaction_result INT,
    IN v_segment_id_amount INT,
    IN v_segment_id_territory INT,
    IN v_segment_id_district INT,
    IN v_segment_id_region INT,
    IN v_segment_id_customer_type INT,
    IN v_segment_id_rating INT,
    IN v_segment_id_beneficiary INT,
    IN v_date_start DATETIME,
    IN v_date_end DATETIME,
    IN v_processing_status INT,
    IN v_cbc_segment_status INT,
    IN v_segment_id_status INT,
    IN v_default_transaction_number INT,
    IN v_is_export BOOLEAN)
BEGIN
    -- INT, so that TotalCount is read as an int (COUNT gives a BIGINT).
    DECLARE v_total INT;
    DECLARE v_limit INT;

    -- The matching checks. PersonId is kept there as an INT, the type the grid reads it as (the
    -- checks table holds a BIGINT).
    DROP TEMPORARY TABLE IF EXISTS tmp_checkone_search;
    CREATE TEMPORARY TABLE tmp_checkone_search (PersonId INT) AS
    SELECT c.Id, c.PersonId
    FROM CheckOnes c
    WHERE c.TenantId = v_tenant_id
      AND (v_segment_id_check_origin = 0 OR c.CheckOriginSegmentId = v_segment_id_check_origin)
      AND (v_segment_id_branch = 0 OR c.BranchSegmentId = v_segment_id_branch)
      AND (v_segment_id_transaction_result = 0 OR c.TransactionResultSegmentId = v_segment_id_transaction_result)
      AND (v_segment_id_amount = 0 OR c.AmountSegmentId = v_segment_id_amount)
      AND (v_segment_id_territory = 0 OR c.TerritorySegmentId = v_segment_id_territory)
      AND (v_segment_id_district = 0 OR c.DistrictSegmentId = v_segment_id_district)
      AND (v_segment_id_region = 0 OR c.RegionSegmentId = v_segment_id_region)
      AND (v_segment_id_customer_type = 0 OR c.CustomerTypeSegmentId = v_segment_id_customer_type)
      AND (v_segment_id_rating = 0 OR c.RatingSegmentId = v_segment_id_rating)
      AND (v_segment_id_beneficiary = 0 OR c.BeneficiarySegmentId = v_segment_id_beneficiary)
      AND (v_date_start IS NULL OR c.CreationTime >= v_date_start)
      AND (v_date_end IS NULL OR c.CreationTime <= v_date_end)
      AND (v_processing_status = 0 OR c.ProcessingStatus = v_processing_status)
      AND (v_cbc_segment_status = 0 OR c.CBCSegmentStatus = v_cbc_segment_status)
      AND (v_segment_id_status = 0 OR c.SegmentId = v_segment_id_status);

    SELECT COUNT(*) INTO v_total FROM tmp_checkone_search;
    SET v_limit = IF(v_is_export, v_total, v_default_transaction_number);

    SELECT
        c.Id,
        c.ProcessingStatus,
        c.CBCSegmentStatus,
        c.CheckOriginSegmentId, so.Code AS CheckOriginSegmentCode, so.Description AS CheckOriginSegmentDescription,
        c.BranchSegmentId, sb.Code AS BranchSegmentCode, sb.Description AS BranchSegmentDescription,
        c.TransactionResultSegmentId, st.Code AS TransactionResultSegmentCode, st.Description AS TransactionResultSegmentDescription,
        c.AmountSegmentId, sa.Code AS AmountSegmentCode, sa.Description AS AmountSegmentDescription,
        c.TerritorySegmentId, ste.Code AS TerritorySegmentCode, ste.Description AS TerritorySegmentDescription,
        c.DistrictSegmentId, sd.Code AS DistrictSegmentCode, sd.Description AS DistrictSegmentDescription,
        c.RegionSegmentId, sr.Code AS RegionSegmentCode, sr.Description AS RegionSegmentDescription,
        c.CustomerTypeSegmentId, sc.Code AS CustomerTypeSegmentCode, sc.Description AS CustomerTypeSegmentDescription,
        c.RatingSegmentId, sra.Code AS RatingSegmentCode, sra.Description AS RatingSegmentDescription,
        sdt.Description AS DateSegmentDescription,
        sro.Description AS RequestOriginSegmentDescription,
        c.Description,
        c.DescriptionDetail,
        t.PersonId,
        c.PersonName,
        c.PersonDocument,
        c.AdditionalData,
        c.CreationTime,
        c.ProcessedDate,
        c.SegmentId, ss.Description AS SegmentDescription,
        v_total AS TotalCount,
        c.PrI,
        c.PrI AS Predictor
    FROM tmp_checkone_search t
    JOIN CheckOnes c ON c.Id = t.Id
    LEFT JOIN Segments so ON so.Id = c.CheckOriginSegmentId
    LEFT JOIN Segments sb ON sb.Id = c.BranchSegmentId
    LEFT JOIN Segments st ON st.Id = c.TransactionResultSegmentId
    LEFT JOIN Segments sa ON sa.Id = c.AmountSegmentId
    LEFT JOIN Segments ste ON ste.Id = c.TerritorySegmentId
    LEFT JOIN Segments sd ON sd.Id = c.DistrictSegmentId
    LEFT JOIN Segments sr ON sr.Id = c.RegionSegmentId
    LEFT JOIN Segments sc ON sc.Id = c.CustomerTypeSegmentId
    LEFT JOIN Segments sra ON sra.Id = c.RatingSegmentId
    LEFT JOIN Segments sdt ON sdt.Id = c.DateSegmentId
    LEFT JOIN Segments sro ON sro.Id = c.RequestOriginSegmentId
    LEFT JOIN Segments ss ON ss.Id = c.SegmentId
    ORDER BY c.CreationTime DESC, c.Id DESC
    LIMIT v_limit;

    DROP TEMPORARY TABLE tmp_checkone_search;
END$$

-- How many checks of the tenant have the given processing status; with v_only_news, only those
-- not processed yet.
CREATE PROCEDURE rpt_count_checkone_to_process(
    IN v_tenant_id INT,
    IN v_processing_status INT,
    IN v_only_news BOOLEAN)
BEGIN
    SELECT COUNT(*)
    FROM CheckOnes
    WHERE TenantId = v_tenant_id
      AND ProcessingStatus = v_processing_status
      AND (NOT v_only_news OR ProcessedDate IS NULL);
END$$
