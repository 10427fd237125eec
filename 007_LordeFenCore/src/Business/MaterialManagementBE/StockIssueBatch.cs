/*
 * One batch allocation within a stock issue line: batch ids, issued and available quantity, batch
 * number, and manufacturing and expiry dates.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Xml;
using System;
using System.Text;
namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockIssueBatch : IXMLDoc
  {
    public int Id { get; set; }
    public int StockIssueDetailId { get; set; }
    public int StockBatchId { get; set; }
    public int FromStockBatchId { get; set; }
    public int ToStockBatchId { get; set; }
    public decimal Quantity { get; set; }
    public String Number { get; set; }
    public String BatchNo { get; set; }
    public DateTime ManufacturingDate { get; set; }
    public DateTime ExpiryDate { get; set; }
    public decimal AvailableQuantity { get; set; }
    public int StockItemId { get; set; }

    /// <summary>
    /// Both interface methods have empty bodies, so calling either leaves the document or the
    /// builder unchanged for every property name.
    /// </summary>
    public void GetXML(string propertyName, IGetXML iGetXMLData, XmlNode parentNode, ref XmlDocument xmlDoc)
    {
    }

    public void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
    {
    }
  }
}
