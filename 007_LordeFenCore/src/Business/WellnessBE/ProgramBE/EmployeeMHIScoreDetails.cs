/*
 * Carries one employee's detail within a program: identity and email, organization, location and
 * department, plus survey and MHI category text; LocationId and DepartmentId are nullable, so
 * either can be absent.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class EmployeeMHIScoreDetails
{
    public int Id { get; set; }
    public int OrgId { get; set; }
    public int ProgramId { get; set; }
    public string ProgramName { get; set; }
    public long EmployeeId { get; set; }
    public string EmployeeCode { get; set; }
    public string EmployeeName { get; set; }
    public int? LocationId { get; set; }
    public string EmployeeEmail { get; set; }
    public string LocationName { get; set; }
    public int? DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public string SurveyCategory { get; set; }
    public string MHICategory { get; set; }

}
