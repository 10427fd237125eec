/*
 * Holds the header of one stock transfer: its number, the request it answers, the from and to
 * store locations, who transferred it and when, plus a list of StockTransferDetail lines. Batch
 * number and available quantity are also stored on the header.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockTransfer
    {      
        public long Id { get; set; }
        public string Number { get; set; }
        public int StockTransferRequestId { get; set; }
        public string TransferredByName { get; set; }
        public int FromStoreLocationId { get; set; }
        public int ToStoreLocationId { get; set; }
        public string FromStoreLocationCode { get; set; }
        public string ToStoreLocationCode { get; set; }
        public string Remark { get; set; }
        public long UserId { get; set; }
        public string RequestNumber { get; set; }
        public string RequestedBy { get; set; }
        /// <summary>
        /// The three DateTime fields are non-nullable, so any left unset read as DateTime.MinValue.
        /// </summary>
        public DateTime TransferredDate { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime RequestedDate { get; set; }
        /// <summary>
        /// The detail list is null until a caller assigns it; nothing in this class creates or
        /// fills it.
        /// </summary>
        public List<StockTransferDetail> StockTransferDetailDataList { get; set; }
        public decimal AvailableQuantity { get; set; }
        public string BatchNumber { get; set; }
    }
}
