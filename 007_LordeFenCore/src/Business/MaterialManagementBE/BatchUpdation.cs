/*
 * Holds the data for updating the batches of one stock item. BatchUpdation carries the item, goods
 * receipt note detail, store location and screen ids, one list of BatchUpdationDetails rows and
 * the matching POItemDetails. Each BatchUpdationDetails row describes one batch: its number,
 * expiry, quantities, conversion factor, unit and linked ids. A row can be cloned field by field
 * through its copy constructor. The classes hold no logic beyond one default and that copy, so
 * every other value comes from whoever fills them.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class BatchUpdation
    {
        /// <summary>
        /// The constructor turns GoodsReceiptNoteReqd on, where a bool would otherwise start false.
        /// Object initializers run after the constructor, so an initializer can still set it back
        /// to false.
        /// </summary>
        public BatchUpdation()
        {
            GoodsReceiptNoteReqd = true;
        }
        public int StockItemId { get; set; }
        public int GoodsReceiptNoteDetailId { get; set; }
        public int StoreLocationId { get; set; }
        public int ScreenId { get; set; }

        public bool IsEditable { get; set; }
        /// <summary>
        /// The list is not created in the constructor, so it stays null until the caller assigns
        /// it. Code that adds rows must create the list first.
        /// </summary>
        public List<BatchUpdationDetails> BatchUpdationDetailsList { get; set; }
        /// <summary>
        /// This also starts null. It holds the purchase order line that the batch rows are received
        /// against.
        /// </summary>
        public POItemDetails POItemDetails { get; set; }
        public bool GoodsReceiptNoteReqd { get; set; }
        public string ItemCode { get; set; }
    }

    public class POItemDetails
    {
        public long PurchaseOrderDetailId { get; set; }
        public decimal POQty { get; set; }
        public decimal POBonusQty { get; set; }
        public string UOM { get; set; }
        /// <summary>
        /// ConversionFactor is a string here but a decimal in BatchUpdationDetails, so moving the
        /// value between the two needs a parse or a format.
        /// </summary>
        public string ConversionFactor { get; set; }
    }

    public class BatchUpdationDetails
    {
        public BatchUpdationDetails()
        {

        }
        /// <summary>
        /// Copies the fields named below one at a time. All of them are value types or strings, so
        /// the copy shares no mutable state with the source. Price is not among them and starts at
        /// 0 in the copy. A property added to the class is carried over only if it gets its own
        /// line here. A null argument throws NullReferenceException at the first read.
        /// </summary>
        public BatchUpdationDetails(BatchUpdationDetails BatchUpdationDetailsObject)
        {
            this.BatchId = BatchUpdationDetailsObject.BatchId;
            this.AvailableQuantity = BatchUpdationDetailsObject.AvailableQuantity;
            this.BatchNumber = BatchUpdationDetailsObject.BatchNumber;
            this.ConversionFactor = BatchUpdationDetailsObject.ConversionFactor;
            this.CreatedUserId = BatchUpdationDetailsObject.CreatedUserId;
            this.CurrentBonusQuantityPercentage = BatchUpdationDetailsObject.CurrentBonusQuantityPercentage;
            this.CurrentReceiptBonusQuantity = BatchUpdationDetailsObject.CurrentReceiptBonusQuantity;
            this.CurrentReceiptQuantity = BatchUpdationDetailsObject.CurrentReceiptQuantity;
            this.CurrentReceiptQuantityPercentage = BatchUpdationDetailsObject.CurrentReceiptQuantityPercentage;
            this.ExpiryDate = BatchUpdationDetailsObject.ExpiryDate;
            this.GoodsReceiptBatchId = BatchUpdationDetailsObject.GoodsReceiptBatchId;
            this.GoodsReceiptNoteDetailId = BatchUpdationDetailsObject.GoodsReceiptNoteDetailId;
            this.GoodsReturnNoteDetailId = BatchUpdationDetailsObject.GoodsReturnNoteDetailId;
            this.IsObsolete = BatchUpdationDetailsObject.IsObsolete;
            this.IsPOUOM = BatchUpdationDetailsObject.IsPOUOM;
            this.POQuantity = BatchUpdationDetailsObject.POQuantity;
            this.Quantity = BatchUpdationDetailsObject.Quantity;
            this.StockItemId = BatchUpdationDetailsObject.StockItemId;
            this.StoreLocationId = BatchUpdationDetailsObject.StoreLocationId;
            this.TempGoodsReturnNoteDetailId = BatchUpdationDetailsObject.TempGoodsReturnNoteDetailId;
            this.TransferredBatchId = BatchUpdationDetailsObject.TransferredBatchId;
            this.UOM = BatchUpdationDetailsObject.UOM;
            this.WACGoodsReceiptBatchId = BatchUpdationDetailsObject.WACGoodsReceiptBatchId;
            this.WACStockBatchId = BatchUpdationDetailsObject.WACStockBatchId;
        }
        public int BatchId { get; set; }
        public int TempGoodsReturnNoteDetailId { get; set; }
        public int GoodsReturnNoteDetailId { get; set; }
        public int GoodsReceiptNoteDetailId { get; set; }
        public int WACStockBatchId { get; set; }
        public int WACGoodsReceiptBatchId { get; set; }
        public int GoodsReceiptBatchId { get; set; }
        public int StockItemId { get; set; }
        public int StoreLocationId { get; set; }
        public string BatchNumber { get; set; }
        public DateTime ExpiryDate { get; set; }
        public decimal CurrentReceiptQuantity { get; set; }
        public decimal CurrentReceiptQuantityPercentage { get; set; }
        public decimal CurrentReceiptBonusQuantity { get; set; }
        public decimal CurrentBonusQuantityPercentage { get; set; }
        public decimal AvailableQuantity { get; set; }
        public decimal Quantity { get; set; }
        public decimal POQuantity { get; set; }
        /// <summary>
        /// This is a decimal, so fractional factors such as 2.5 are held exactly.
        /// </summary>
        public decimal ConversionFactor { get; set; }
        public string UOM { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public long TransferredBatchId { get; set; }
        public bool IsPOUOM { get; set; }
        public decimal Price { get; set; }
    }
}
