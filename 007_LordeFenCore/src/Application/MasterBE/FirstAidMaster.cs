/*
 * One flat holder used for several first-aid shapes: the master record with code, title,
 * department and custodian; issue records with stock item, quantity, remarks and detail rows; and
 * inspection records with their dates and detail rows. Fields a given use does not fill keep their
 * defaults, so callers must know which subset they have set. It also carries output fields,
 * DocumentNumber and Message, next to the inputs.
 */
using System;

namespace LordeFen.Core.Application.MasterBE;

public class FirstAidMaster
{
    public long Id { get; set; }
    public string Code { get; set; }
    public int OrganizationDepartmentId { get; set; }
    public string OrganizationDepartmentName { get; set; }
    public string Title { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    public long UpdatedBy { get; set; }
    public DateTime UpdatedDate { get; set; }
    public int OrgId { get; set; }
    public int StoreLocationId { get; set; }
    public int LocationId { get; set; }
    public long CustodianEmployeeId { get; set; }
    public string EmployeeCode { get; set; }
    public string EmployeeName { get; set; }
    public long EmployeeId { get; set; }
    public string IssueNo { get; set; }
    public DateTime IssueDate { get; set; }
    public string IssueBy { get; set; }
    public string Remark { get; set; }
    public string AdditionalRemark { get; set; }
    public int FirstAidId { get; set; }
    public long CreatedUserId { get; set; }
    public long UpdatedUserId { get; set; }
    public long FirstAidEmployeeId { get; set; }
    public int StockItemId { get; set; }
    public decimal? IssuedQuantity { get; set; }
    public string DetailRemark { get; set; }
    public long FirstAidEmployeeDetailId { get; set; }
    public string DocumentNumber { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// DepartmentId is a string here while OrganizationDepartmentId is an int, so moving a value
    /// between them needs a conversion.
    /// </summary>
    public string DepartmentId { get; set; }
    public string StockItemName { get; set; }
    public string StockItemCode { get; set; }

    //inspection
    public string InspectionNo { get; set; }
    public long FirstAidInspectionId { get; set; }
    public DateTime InspectionDate { get; set; }
    public DateTime InspectionFromDate { get; set; }
    public DateTime InspectionToDate { get; set; }
    public long FirstAidInspectionDetailId { get; set; }
    public bool IsWellMaintained { get; set; }
    public string CustodianName { get; set; }
    /// <summary>
    /// FirstAidInActive is an int rather than a bool, so what each value means depends on what
    /// callers store in it.
    /// </summary>
    public int FirstAidInActive { get; set; }
}
