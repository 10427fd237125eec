/*
 * One line of a stock reset: item and batch, reset, requested and available quantities, unit and
 * weighted average cost, reset value, flags, expiry, and vendor and PO and invoice references,
 * plus its StockResetBatch rows. It implements IXMLDoc. The string-builder GetXML passes the batch
 * list to the supplied IGetXML object, and only for the property named StockResetBatchDataList.
 * The XmlDocument overload is empty and adds nothing.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace LordeFen.Core.Business.MaterialManagementBE
{

  public class StockResetDetail : IXMLDoc
  {
    public long Id { get; set; }
    public long StockResetId { get; set; }
    public int StockResetRequestDetailId { get; set; }
    public int StockItemId { get; set; }
    public int StockBatchId { get; set; }
    public decimal ResetQuantity { get; set; }
    public decimal AvailableQuantity { get; set; }
    public String Remark { get; set; }
    public string StockItemCode { get; set; }
    public long StockResetBatchId { get; set; }
    public string StockItemName { get; set; }
    public string UOM { get; set; }
    public decimal RequestedQuantity { get; set; }
    public decimal Quantity { get; set; }
    public decimal WeightedAverageCost { get; set; }
    public bool IsFreezed { get; set; }
    public bool IsBatchWiseTracking { get; set; }
    public string BatchName { get; set; }
    public bool IsCSSD { get; set; }
    public bool IsLinen { get; set; }
    /// <summary>
    /// ResetValue is stored as given; nothing here computes it from ResetQuantity and UnitCost.
    /// </summary>
    public decimal ResetValue { get; set; }
    public decimal UnitCost { get; set; }
    public bool Selected { get; set; }
    public int OrgId { get; set; }
    public long CreatedUserId { get; set; }
    public DateTime ExpiryDate { get; set; }
    public string POReference { get; set; }
    public string InvoiceReference { get; set; }
    public List<StockResetBatch> StockResetBatchDataList { get; set; }
    public string BatchNo { get; set; }
    public int venderId { get; set; }
    public string VendorCode { get; set; }
    public string venderName { get; set; }

    public void GetXML(string propertyName, IGetXML iGetXMLData, XmlNode parentNode, ref XmlDocument xmlDoc)
    {
    }

    public void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
    {

      // Exact, case-sensitive name match. Any other name, or a null list, writes nothing. An empty
      // list still passes the test and is handed on.
      if (propertyName == "StockResetBatchDataList" && StockResetBatchDataList != null)
      {
        // xmlDoc is passed by ref, so CreateNodes may replace the caller's builder instance.
        iGetXMLData.CreateNodes<StockResetBatch>(StockResetBatchDataList, ref xmlDoc);
      }
    }
  }
}
