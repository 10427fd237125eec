/*
 * Holds one item line of a stock transfer, with its requested, available and transferred
 * quantities, item code and name, unit, freeze and batch-tracking flags, and a list of
 * StockTransferBatch lines. It implements IXMLDoc so that the XML builder behind IGetXML can ask
 * it to write the nested batch list.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockTransferDetail:IXMLDoc
    {
        public int Id { get; set; }
        public int StockTransferId { get; set; }
        public int StockItemId { get; set; }
        public decimal TransferredQuantity { get; set; }
        public decimal AvailableQuantity { get; set; }
        public string Remark { get; set; }
        public string RequestNumber { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public bool IsFreezed { get; set; }
        public string UOM { get; set; }
        public decimal RequestedQuantity { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        /// <summary>
        /// The batch list is null until a caller assigns it; it is handed as is to CreateNodes in
        /// GetXML below.
        /// </summary>
        public List<StockTransferBatch> StockTransferBatchDataList { get; set; }
        public string Number { get; set; }
        public int StockBatchId { get; set; }
        public void GetXML(string propertyName, IGetXML iGetXMLData, XmlNode parentNode, ref XmlDocument xmlDoc)
        {
        }

        /// <summary>
        /// Builds XML into the caller's StringBuilder, which is passed by ref so CreateNodes can
        /// append to it or replace it.
        /// </summary>
        public void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
        {
            // The compare is an exact, case-sensitive string match, so only the name
            // StockTransferBatchDataList triggers output; any other property name leaves xmlDoc
            // untouched.
            if (propertyName == "StockTransferBatchDataList")
            {
                // CreateNodes is called with StockTransferBatch as the type argument, so the items
                // of the list are written as batch nodes.
                iGetXMLData.CreateNodes<StockTransferBatch>(StockTransferBatchDataList, ref xmlDoc);
            }
        }
    }
}
