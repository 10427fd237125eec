/*
 * One line of a stock issue: the item, requested, issued and available quantities, cost, handling
 * flags and the StockIssueBatch rows for the line. It implements IXMLDoc. Only the string-builder
 * GetXML does any work: it hands the batch list to the supplied IGetXML object, and only for the
 * property named StockIssueBatchDataList. The XmlDocument overload does nothing.
 */
using System.Collections.Generic;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Xml;
using System;
using System.Text;
namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockIssueDetail : IXMLDoc
  {
    public int Id { get; set; }
    public int StockIssueId { get; set; }
    public int StockIssueRequestDetailId { get; set; }
    public int StockItemId { get; set; }
    public decimal IssuedQuantity { get; set; }
    public bool Selected { get; set; }
    public int StockBatchId { get; set; }
    public decimal AvailableQuantity { get; set; }
    public String Remark { get; set; }
    public string StockItemCode { get; set; }
    public string StockItemName { get; set; }
    public string UOM { get; set; }
    public decimal RequestedQuantity { get; set; }
    public decimal WeightedAverageCost { get; set; }
    public bool IsFreezed { get; set; }

    public bool IsBatchWiseTracking { get; set; }
    public bool IsFirstAdd { get; set; }
    public bool IsCSSD { get; set; }
    public bool IsLinen { get; set; }

    public List<StockIssueBatch> StockIssueBatchDataList { get; set; }
    public bool IsBatchNoVisible { get; set; }
    public string BatchNo { get; set; }
    public string Number { get; set; }
    public int Size { get; set; }

    /// <summary>
    /// Empty, so the XmlDocument path adds nothing for any property of this line.
    /// </summary>
    public void GetXML(string propertyName, IGetXML iGetXMLData, XmlNode parentNode, ref XmlDocument xmlDoc)
    {
    }

    public void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
    {

      // The name test is an exact, case-sensitive string comparison. Any other name, or a null
      // list, writes nothing to xmlDoc. An empty list still passes the test and is handed on.
      if (propertyName == "StockIssueBatchDataList" && StockIssueBatchDataList != null)
      {
        // xmlDoc is passed by ref, so CreateNodes may replace the builder instance that the caller
        // holds.
        iGetXMLData.CreateNodes<StockIssueBatch>(StockIssueBatchDataList, ref xmlDoc);
      }

    }
  }
}
