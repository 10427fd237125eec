/*
 * Id, EmployeeId and the department, designation, location and benefiter type ids are value types,
 * so any left unset read as zero rather than null.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE;

/// <summary>
/// Search criteria and result row of the employee detail list.
/// </summary>
public class EmployeeDetail
{
    public long Id { get; set; }
    public int OrgId { get; set; }
    public long EmployeeId { get; set; }
    public string Code { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public int DepartmentId { get; set; }
    public int DesignationId { get; set; }
    public int LocationId { get; set; }
    public int StoreLocationId { get; set; }
    public int CSRBenefiterTypeId { get; set; }
    public int ParticipantSourceType { get; set; }
    /// <summary>
    /// IsCodeSearch reads false when left unset.
    /// </summary>
    public bool IsCodeSearch { get; set; }
}
