/*
 * Header of a stock request: the requesting store location, department and first-aid ids, who
 * asked and when, and its request lines. The lines can be held two ways, as a list and as an
 * int-keyed dictionary, and nothing here keeps the two in step. Search inputs such as item code,
 * item title and a date range sit beside the header fields.
 */
using System.Collections.Generic;
using System;
namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockIssueRequest
  {
    public int Id { get; set; }
    public int orgId { get; set; }
    public string ItemCode { get; set; }
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }
    public string ItemTitle { get; set; }
    public string StockIssueRequestNumber { get; set; }
    public int StoreLocationId { get; set; }
    public int LocationId { get; set; }

    /// <summary>
    /// Independent of Id; nothing copies one into the other, so the two can differ.
    /// </summary>
    public int stockIssueRequestId { get; set; }
    public String Number { get; set; }
    public String RequestNumber { get; set; }
    public int FromStoreLocationId { get; set; }
    public int ToDepartmentId { get; set; }
    public int FirstAidId { get; set; }
    public String ReqNo { get; set; }
    public string FirstAid { get; set; }
    public string RequestedByName { get; set; }
    public String Remark { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public DateTime RequestedDate { get; set; }
    public long CreatedUserId { get; set; }
    public Dictionary<int, StockIssueRequestDetail> StockIssueRequestDetailDictionary { get; set; }
    public List<StockIssueRequestDetail> StockIssueRequestDetail { get; set; }
    public short SourceTypeId { get; set; }
    public int SourceId { get; set; }

  }
}
