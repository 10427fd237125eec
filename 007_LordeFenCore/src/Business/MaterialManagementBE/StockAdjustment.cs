/*
 * Holds a stock adjustment header and its item lines as plain settable properties with no logic of
 * their own. The header carries a list of StockAdjustmentDetail lines, a single ItemDetail, two
 * StockBatchDetails lists, a nested StockAdjustment and a string-to-string ResultData1 map. Each
 * line records system, adjusted and physical quantities next to batch, reason, location and cost
 * figures. No member here computes one quantity from the others, so callers must keep them
 * consistent.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockAdjustment
    {
        public DateTime CreatedDateTime { get; set; }
        public int AdjustmentId { get; set; }
        public int StockAdjustmentIDHiddenField { get; set; }
        public string AdjustmentNumber { get; set; }
        public string Remark { get; set; }
        public string StrXmlDoc { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int StoreLocationId { get; set; }
        public int BatchNoDropDownId { get; set; }
        public List<StockAdjustmentDetail> StockAdjustmentDetailDataList { get; set; }
        public String AdjustmentBy { get; set; }
        public List<StockBatchDetails> StockBatchDetailsDataList1 { get; set; }
        public List<StockBatchDetails> StockBatchDetailsDataList2 { get; set; }
        /// <summary>
        /// An adjustment can hold another instance of its own type here, and callers decide how
        /// deep that nesting goes.
        /// </summary>
        public StockAdjustment StockAdjustment1 { get; set; }
        /// <summary>
        /// Holds a System.Data DataSet rather than a bool, so it can be null and carries tables
        /// instead of a flag.
        /// </summary>
        public DataSet IsBatchWiseTracking { get; set; }
        public Dictionary<String, String> ResultData1 { get; set; }
        public StockAdjustmentDetail ItemDetail { get; set; }
    }

    public class StockAdjustmentDetail
    {
        public int AdjustmentDetailId { get; set; }
        public int StockAdjustmentId { get; set; }
        public int stockItemId { get; set; }
        public int StoreLocationId { get; set; }
        public int ReasonId { get; set; }
        public int LocationId { get; set; }
        public int GoodsReceiptNoteBatchId { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset expiry reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        public Decimal SystemQuantity { get; set; }
        public Decimal AdjustedQuantity { get; set; }
        public Decimal PhysicalQuantity { get; set; }
        public String Remark { get; set; }
        public String CodeIDHiddenField { get; set; }
        public String Code { get; set; }
        public String Name { get; set; }
        public String UOM { get; set; }
        public String BatchNo { get; set; }
        public int BatchNoId { get; set; }
        public String Reason { get; set; }
        public String Location { get; set; }
        public Decimal WeightedAverageCost { get; set; }
        public Decimal CorpAllocationPercentage { get; set; }
        public Decimal PatientAllocationPercentage { get; set; }
        public Boolean IsFreezed { get; set; }
        public Decimal AvailableQuantity { get; set; }
        public int OrgId { get; set; }
        public Decimal Quantity { get; set; }
        public int ExpireDays { get; set; }
        public int StockBatchID { get; set; }
        public int flag { get; set; }
    }
}
