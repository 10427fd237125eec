/*
 * Holds one employee's job record: title, designation, location, department, position, company,
 * contractor, process, skill, group, grade, subtype, legal entity and reporting manager, mostly as
 * an id with its text, plus statutory numbers, dates and text-only organisation names. It stores
 * values only and derives none of them.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeJobDetails
{
    public long Id { get; set; }

    public long EmployeeId { get; set; }

    public int EmployeeJobTitleId { get; set; }

    public string? EmployeeJobTitle { get; set; }

    public int EmployeeDesignationId { get; set; }

    public string? EmployeeDesignation { get; set; }

    public int EmployeeLocationId { get; set; }

    public string? EmployeeLocation { get; set; }

    public int OrganizationDepartmentId { get; set; }

    public string? OrganizationDepartment { get; set; }

    public int DesignatedPositionId { get; set; }

    public string? DesignatedPosition { get; set; }

    public string? EPFNumber { get; set; }

    public string? ESINumber { get; set; }

    /// <summary>
    /// DateOfJoining, ActiveUpto, DateOfLeaving and MedicalDate are non-nullable, so an unset date
    /// reads as DateTime.MinValue; nothing here checks that joining comes before leaving.
    /// </summary>
    public DateTime DateOfJoining { get; set; }

    public DateTime ActiveUpto { get; set; }

    public int MedicalCoverageId { get; set; }
    public string? MedicalCoverage { get; set; }

    public bool IsSkilled { get; set; }

    public long UpdatedUserId { get; set; }
    public int EmployeeCompanyId { get; set; }
    public string? EmployeeCompany { get; set; }
    public int EmployeeTypeId { get; set; }
    public int ContractorId { get; set; }
    public DateTime UpdatedDateTime { get; set; }
    public string? ContractorName { get; set; }

    public int ProcessTypeId { get; set; }
    public string? ProcessType { get; set; }
    public DateTime DateOfLeaving { get; set; }
    public string? ReasonOfLeaving { get; set; }
    public bool IsWorkinginShift { get; set; }
    public int SkillId { get; set; }
    public string? Skill { get; set; }

    public int EmployeeStoreLocationId { get; set; }

    public int EmployeeGroupId { get; set; }

    public string? EmployeeGroup { get; set; }

    public int GradeId { get; set; }

    public string? Grade { get; set; }

    public int EmployeeSubTypeId { get; set; }

    public string? EmployeeSubType { get; set; }

    public string? EmployeeGroupCode { get; set; }

    /// <summary>
    /// The manager is a long id with a separate code string; the two are not checked against each
    /// other.
    /// </summary>
    public long ReportingManagerId { get; set; }
    public string? ReportingMangaerCode { get; set; }
    public string? JobDescription { get; set; }
    public DateTime MedicalDate { get; set; }
    public int Verticalid { get; set; }
    public string? TargetGroup { get; set; }

    public int EmployeeLegalEntityId { get; set; }
    public string? EmployeeLegalEntity { get; set; }
    /// <summary>
    /// RawMaterialUsed through Business are text only; this class has no id property for any of
    /// them.
    /// </summary>
    public string? RawMaterialUsed { get; set; }
    public string? HazardousProcess { get; set; }
    public string? DangerousProcess { get; set; }
    public string? FunctionName { get; set; }
    public string? DepartmentGroup { get; set; }
    public string? CompanyGroup { get; set; }
    public string? SubBusiness { get; set; }
    public string? Business { get; set; }
}
