/*
 * Models an asset adjustment as a header, AssetAdjustment, with lines, AssetAdjustmentDetail. Each
 * line points back to its header through AssetAdjustmentId and to an audit detail line through
 * AssetAuditDetailId. Both classes are plain property bags with no behavior.
 */
using System;
using System.Collections.Generic;


namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetAdjustment
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
      
        public int StoreLocationId { get; set; }
        /// <summary>
        /// This list is not initialized here, so it stays null until a caller assigns one. Readers
        /// should check it before iterating.
        /// </summary>
        public List<AssetAdjustmentDetail> AssetAdjustmentDetailList { get; set; }

        public string AdjustedBy { get; set; }
    }

    public class AssetAdjustmentDetail
    {
        public int Id { get; set; }
        public int AssetAdjustmentId { get; set; }
        public int AssetAuditDetailId { get; set; }
        public string LocationCode { get; set; }
        public string AssetCode { get; set; }
        public string AssetName { get; set; }
        public string ModelNo { get; set; }
        public string OldStatus { get; set; }
        public int StatusId { get; set; }
        public string Remark { get; set; }
        public int ReasonId { get; set; }
        public int LocationId { get; set; }
        public int CategoryId { get; set; }
        public string Category { get; set; }
        public int DeptId { get; set; }
        public string Department { get; set; }
        public string AuditNumber { get; set; }

        
    }

}
