/*
 * One member row in an incident team formation, with the member's department, company and location
 * and the audit fields.
 */
using System;
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
public class InitialTeamFormationDetail
{
    public int Id { get; set; }
    /// <summary>
    /// Links the row to its parent team formation, the one whose InitialTeamFormationDetailsList
    /// holds it.
    /// </summary>
    public int TeamFormationId { get; set; }
    public long EmployeeId { get; set; }
    public int DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public string EmployeeCode { get; set; }
    public int ReportTypeId { get; set; }
    public string Code { get; set; }
    public string EmployeeName { get; set; }
    public int CompanyId { get; set; }
    public int LocationId { get; set; }
    public int OrgId { get; set; }
    public int StoreLocationId { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public System.DateTime CreatedDateTime { get; set; }
    public long UpdatedUserId { get; set; }
    public System.DateTime UpdatedDateTime { get; set; }
    /// <summary>
    /// IsDeleted sits beside IsObsolete. The two flags are independent, and code must set each one
    /// itself.
    /// </summary>
    public bool IsDeleted { get; set; }
 }
}
