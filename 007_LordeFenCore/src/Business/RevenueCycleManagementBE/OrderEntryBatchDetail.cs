/*
 * Records one batch drawn for an order entry line: which batch, from which issue location, how
 * much, and who updated it last.
 */
using System;

namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class OrderEntryBatchDetail
    {
        #region Dproperty 
        public int Id { get; set; }
        public int OrderEntryDetailId { get; set; }
        public int BatchSourceTypeId { get; set; }
        public int BatchId { get; set; }
        public int IssueLocationId { get; set; }
        /// <summary>
        /// QuantityTaken is an int, so only whole units can be recorded per batch.
        /// </summary>
        public int QuantityTaken { get; set; }
        public int ItemId { get; set; }
        public int ItemSourceTypeId { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        #endregion
    }
}
