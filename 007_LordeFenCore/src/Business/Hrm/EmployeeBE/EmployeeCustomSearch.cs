/*
 * Extends DataTableSearchModel with employee filter values: codes and names, job, department,
 * company, contractor and status selections, personal-attribute ids, and birth and joining date
 * ranges. It has no logic; the values are only stored for whatever runs the search.
 */
using LordeFen.Core.Common;
namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeCustomSearch : DataTableSearchModel
{
    public int OrgId { get; set; }

    public int EmployeeLocationId { get; set; }

    public int EmployeeStoreLocationId { get; set; }

    public int TargetGroupId { get; set; }

    public long Id { get; set; }

    public long EmployeeId { get; set; }

    public long CreatedUserId { get; set; }

    public string? UIDNumber { get; set; }

    public string? Code { get; set; }

    public string? FirstName { get; set; }

    public string? Name { get; set; }

    /// <summary>
    /// Most selection ids in this class are typed string?, unlike the int ids on
    /// EmployeeSearchResultData, so copying between the two needs conversion, and a null or empty
    /// string is a value a reader has to handle.
    /// </summary>
    public string? EmployeeJobTitleId { get; set; }

    public string? EmployeeJobTitle { get; set; }

    public string? EmployeeDesignationId { get; set; }

    public string? EmployeeDesignation { get; set; }

    public string? EmployeeLocation { get; set; }

    public string? OrganizationDepartmentId { get; set; }

    public string? DepartmentGroupId { get; set; }

    public string? OrganizationDepartment { get; set; }

    public string? LastName { get; set; }

    public string? Contractor { get; set; }

    public string? ContractorId { get; set; }

    public string? EmployeeCompanyId { get; set; }

    public string? EmployeeCompanyGroupId { get; set; }

    public string? EmployeeCompany { get; set; }

    public string? StatusId { get; set; }

    public string? StatusName { get; set; }

    public string? EmployeeTypeId { get; set; }

    public string? EmployeeType { get; set; }

    public string? DepartmentId { get; set; }

    public string? Department { get; set; }

    public string? NationalityId { get; set; }

    public string? ReligionId { get; set; }

    public string? MaritalStatusId { get; set; }

    public string? QualificationId { get; set; }

    public string? BloodGroupId { get; set; }

    public string? MedicalCoverageId { get; set; }

    public string? GenderId { get; set; }

    public string? ColumnName { get; set; }

    public string? Title { get; set; }

    /// <summary>
    /// The From/To pairs are non-nullable DateTime, so an unset bound reads as DateTime.MinValue,
    /// and nothing here checks that From is not after To.
    /// </summary>
    public DateTime DOBFromDate { get; set; }

    public DateTime DOBToDate { get; set; }

    public DateTime DOJFromDate { get; set; }

    public DateTime DOJToDate { get; set; }

    public DateTime DateOfJoining { get; set; }

    public DateTime DateOfBirth { get; set; }

    public bool IsCommon { get; set; }

    public bool IsDelete { get; set; }

}
