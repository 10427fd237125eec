/*
 * Holds one batch line of a stock reset: the detail it belongs to, the batch ids, quantity, batch
 * number, expiry, available quantity, item and price. It implements IXMLDoc.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Text;
using System.Xml;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockResetBatch:IXMLDoc
    {
        public int Id { get; set; }
        public int StockResetDetailId { get; set; }
        public int StockBatchId { get; set; }
        /// <summary>
        /// There are three batch ids, StockBatchId, FromStockBatchId and ToStockBatchId, each set
        /// separately, and nothing here relates them.
        /// </summary>
        public int FromStockBatchId { get; set; }
        public int ToStockBatchId { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// StockResetBatchId is a long while Id is an int, so the two are separate values, not
        /// copies of each other.
        /// </summary>
        public long StockResetBatchId { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// ExpiryDate is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        public decimal AvailableQuantity { get; set; }
        public int StockItemId { get; set; }
        public decimal Price { get; set; }
        public void GetXML(string propertyName, IGetXML iGetXMLData, XmlNode parentNode, ref XmlDocument xmlDoc)
        {
           
            }
        public void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
        {
         
            }
    }
}
