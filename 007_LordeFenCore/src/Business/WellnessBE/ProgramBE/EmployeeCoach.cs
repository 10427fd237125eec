/*
 * Defines a request that filters by organization and location, and the employee row it returns,
 * which pairs each employee with a program and its category text; EmployeeCoach has no members.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class EmployeeCoach
{

}
public class EmployeeListCoachRequest
{
    public int OrgId { get; set; }
    public int LocationId { get; set; }

}
public class EmployeeListCoach
{
    public int Id { get; set; }
    public long EmployeeId { get; set; }
    public string EmployeeName { get; set; }
    public int ProgramId { get; set; }
    public string ProgramName { get; set; }
    public string MHICategory { get; set; }
    public string EmployeeCode { get; set; }
    public string DepartmentName { get; set; }
    public string LocationName { get; set; }
}
