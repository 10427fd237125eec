/*
 * One reviewer row in an incident team formation, with the reviewer's organisation placement,
 * display code and name, and audit fields.
 */
using System;
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
public class InitialTeamFormationReviewer
{
    public int Id { get; set; }
    public int TeamFormationId { get; set; }
    public long EmployeeId { get; set; }
    public int LocationId { get; set; }
    public int OrgId { get; set; }
    public int StoreLocationId { get; set; }
    public int CompanyId { get; set; }
    public int DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public string EmployeeCode { get; set; }
    public string EmployeeName { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public System.DateTime CreatedDateTime { get; set; }
    public long UpdatedUserId { get; set; }
    public System.DateTime UpdatedDateTime { get; set; }
    /// <summary>
    /// Like the member rows, a reviewer has both an IsDeleted and an IsObsolete flag, and nothing
    /// here ties the two together.
    /// </summary>
    public bool IsDeleted { get; set; }
 }
}
