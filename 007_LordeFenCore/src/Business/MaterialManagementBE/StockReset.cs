/*
 * Header of a stock reset: its number, request link, target store location, who reset it and when,
 * vendor and PO and invoice references, and its detail and batch rows. It also carries a date
 * range and request date, and nests a StockResets class with a single string property.
 */
using System.Collections.Generic;
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockReset
  {
    public long Id { get; set; }
    public String Number { get; set; }
    public long StockResetRequestId { get; set; }
    public string ResetByName { get; set; }
    public int ToStoreLocationId { get; set; }
    public string ToStoreLocationCode { get; set; }
    public String Remark { get; set; }
    public long UserId { get; set; }
    public int BatchId { get; set; }
    public string RequestNumber { get; set; }
    public string RequestedBy { get; set; }
    public DateTime ResetDate { get; set; }
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }


    public int OrgId { get; set; }
    public DateTime RequestedDate { get; set; }

    /// <summary>
    /// A single detail and a detail list are separate properties; nothing here keeps them
    /// consistent.
    /// </summary>
    public StockResetDetail StockResetDetailData { get; set; }
    public List<StockResetBatch> StockResetBatchData { get; set; }
    public List<StockResetDetail> StockResetDetailDataList { get; set; }

    public string POReference { get; set; }
    public string InvoiceReference { get; set; }
    public int venderId { get; set; }
    public string VendorCode { get; set; }
    public string venderName { get; set; }
    /// <summary>
    /// Nested type, named from outside as StockReset.StockResets.
    /// </summary>
    public class StockResets
    {
      public string TxtCopied { get; set; }
    }
  }
}
