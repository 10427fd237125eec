/*
 * Holds a StockFreezeAdjusment header with its detail lines. Each line pairs a stock batch, item
 * and store location with system and physical quantities, a weighted average cost and a
 * StockVerificationApprovalId. Nothing here computes anything.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockFreezeAdjusment
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public long CreatedUserId { get; set; }
        public List<StockFreezeAdjustmentDetail> StockFreezeAdjustmentDetailList { get; set; }
    }
    public class StockFreezeAdjustmentDetail
    {
        public int Id { get; set; }
        public int StockBatchId { get; set; }
        public int StockItemId { get; set; }
        public int StoreLocationId { get; set; }
        public Decimal SystemQuantity { get; set; }
        public Decimal PhysicalQuantity { get; set; }
        public long StockVerificationApprovalId { get; set; }
        public decimal WeightedAverageCost { get; set; }
    }
}
