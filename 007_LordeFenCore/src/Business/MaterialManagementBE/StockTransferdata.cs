/*
 * Holds a flattened stock transfer row that mixes header fields from StockTransfer, line fields
 * from StockTransferDetail and batch fields from StockTransferBatch in one object. It can also
 * carry a list of its own type, so a single instance can hold many rows. Its GetXML writes the
 * batch list the same way StockTransferDetail does. It does not declare IXMLDoc, so it is only
 * reached through a direct call to GetXML.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockTransferdata
    {
        /// <summary>
        /// Id is a long, while TransferId, TransferNo and StockTransferId are ints; all of them are
        /// set independently.
        /// </summary>
        public long Id { get; set; }
        public string Number { get; set; }
        public int StockTransferRequestId { get; set; }
        /// <summary>
        /// orgId starts with a lowercase letter, unlike the other properties, so code that maps
        /// fields by name must use this exact spelling.
        /// </summary>
        public int orgId { get; set; }
        public int TransferId { get; set; }
        public int TransferNo { get; set; }
        public string TransferredByName { get; set; }
        public int FromStoreLocationId { get; set; }
        public int ToStoreLocationId { get; set; }
        public string FromStoreLocationCode { get; set; }
        public string ToStoreLocationCode { get; set; }
        public string Remark { get; set; }
        public long UserId { get; set; }
        public string RequestNumber { get; set; }
        public string RequestedBy { get; set; }
        public DateTime TransferredDate { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime RequestedDate { get; set; }
        public decimal AvailableQuantity { get; set; }
        public string BatchNumber { get; set; }
        /// <summary>
        /// These line fields repeat those of StockTransferDetail; FromLocationId and ToLocationId
        /// are stored apart from FromStoreLocationId and ToStoreLocationId above, and nothing here
        /// links them.
        /// </summary>
        public int StockTransferId { get; set; }
        public int StockItemId { get; set; }
        public int FromLocationId { get; set; }
        public int ToLocationId { get; set; }
        public decimal TransferredQuantity { get; set; }
        public string StockItemName { get; set; }
        public bool IsFreezed { get; set; }
        public string UOM { get; set; }
        public string ItemCode { get; set; }
        public decimal RequestedQuantity { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        /// <summary>
        /// Null until a caller assigns it; GetXML passes it to CreateNodes without creating it.
        /// </summary>
        public List<StockTransferBatch> StockTransferBatchDataList { get; set; }
        public int StockBatchId { get; set; }
       
        /// <summary>
        /// Appends to the caller's StringBuilder, passed by ref so CreateNodes can append to it or
        /// replace it; only the exact, case-sensitive name StockTransferBatchDataList produces
        /// output.
        /// </summary>
        public void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
        {
            if (propertyName == "StockTransferBatchDataList")
            {
                iGetXMLData.CreateNodes<StockTransferBatch>(StockTransferBatchDataList, ref xmlDoc);
            }
        }

        /// <summary>
        /// These batch fields repeat those of StockTransferBatch, including ToStockBatchId as a
        /// long beside the int FromStockBatchId.
        /// </summary>
        public int StockTransferDetailId { get; set; }
        public int FromStockBatchId { get; set; }
        public long ToStockBatchId { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// ExpiryDate is non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
       
        /// <summary>
        /// A list of the same type, null until assigned, so one object can act as a container for
        /// many flattened rows.
        /// </summary>
        public List<StockTransferdata> StockTransferdataList { get; set; }

    }
}
