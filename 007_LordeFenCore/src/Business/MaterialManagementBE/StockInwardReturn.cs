/*
 * Describes a return against a stock inward, with item, batch, quantity and cost fields as plain
 * properties. A return can hold a list of further StockInwardReturn entries and a list of
 * StockInwardReturnBatch entries, so one instance can sit above item-level instances of the same
 * type. InwardQuantity, ReturnedQuantity and AvailableQuantity are stored as given, and none is
 * derived from another.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    /// <summary>
    /// Represents StockInwardReturn Class.
    /// This class is used to declare 'StockInwardReturn' data members. 
    /// This class can be used in the Presentation, Business and Data Access Layer.
    /// </summary>
    public class StockInwardReturn
    {
        public long Id { get; set; }
        public string Number { get; set; }
        public long StockInwardId { get; set; }
        public string ReturnByName { get; set; }
        public int FromStoreLocationId { get; set; }
        public string Remark { get; set; }
        public long CreatedUserId { get; set; }
        public int OrgId { get; set; }
        public long StockInwardBatchId { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public decimal Quantity { get; set; }
        public long StockItemId { get; set; }
        public decimal WeightedAverageCost { get; set; }
        public decimal InwardQuantity { get; set; }
        public decimal InwardValue { get; set; }
        public int StockBatchId { get; set; }
        public decimal AvailableQuantity { get; set; }
        public decimal ReturnedQuantity { get; set; }
        /// <summary>
        /// Its elements are the owning type, so callers decide how deep the nesting goes.
        /// </summary>
        public List<StockInwardReturn> StockInwardReturnDataList { get; set; }
        public List<StockInwardReturnBatch> StockInwardReturnBatchDataList { get; set; }
        public String InwardNumber { get; set; }
        public int ReasonId { get; set; }
        public String StockBatchNumber { get; set; }
    }
}
