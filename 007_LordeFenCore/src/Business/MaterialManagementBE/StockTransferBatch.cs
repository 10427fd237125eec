/*
 * Holds one batch line within a transfer detail: the detail id, the from and to batch ids,
 * quantity, batch number, expiry, available quantity and item. It implements IXMLDoc, and
 * StockTransferDetail turns lists of it into XML nodes.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Text;
using System.Xml;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockTransferBatch:IXMLDoc
    {
        public int Id { get; set; }
        public int StockTransferDetailId { get; set; }
        public int FromStockBatchId { get; set; }
        /// <summary>
        /// ToStockBatchId is a long while FromStockBatchId is an int, so an int id widens into it
        /// implicitly but a value taken from it needs a cast.
        /// </summary>
        public long ToStockBatchId { get; set; }
        public decimal Quantity { get; set; }
        public string Number { get; set; }
        public DateTime ExpiryDate { get; set; }
        public decimal AvailableQuantity { get; set; }
        public int  StockItemId { get; set; }
        public void GetXML(string propertyName, IGetXML iGetXMLData, XmlNode parentNode, ref XmlDocument xmlDoc)
        {
        }

        public void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
        {
        }
    }
}
