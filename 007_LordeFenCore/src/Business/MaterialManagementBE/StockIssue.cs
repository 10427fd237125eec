/*
 * Header record of a stock issue: source store location, department and first-aid ids, who issued
 * and who requested it, issue and request dates, and the StockIssueDetail lines it contains.
 * Search-screen values sit beside the header fields: a from and to date range and two drop-down
 * selections. Each detail can in turn hold its own batch rows.
 */
using System.Collections.Generic;
using System;
namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockIssue
  {
    public long Id { get; set; }
    public int OrgId { get; set; }
    public int ddlSerchissueType { get; set; }
    public int DetailSearchDropDown { get; set; }
    public string IssuedByName { get; set; }
    public String Number { get; set; }
    public int StockIssueRequestId { get; set; }
    public string StockIssueType { get; set; }
    public int ToOrganizationDepartmentId { get; set; }
    public string ToOrganizationDepartmentCode { get; set; }
    public int FromStoreLocationId { get; set; }
    public int FirstAidId { get; set; }
    public int FirstAidDetailId { get; set; }
    public string FirstAid { get; set; }
    public string FromStoreLocationCode { get; set; }
    public string Remark { get; set; }
    public long UserId { get; set; }
    public string RequestNumber { get; set; }
    public string RequestedBy { get; set; }
    public int StockIssueTypeId { get; set; }
    public DateTime IssuedDate { get; set; }
    public DateTime RequestedDate { get; set; }
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }
    public int OtherLocationSourceId { get; set; }
    /// <summary>
    /// Null until assigned; callers must check before iterating it.
    /// </summary>
    public List<StockIssueDetail> StockIssueDetailDataList { get; set; }
    public int StockId { get; set; }

  }
}
