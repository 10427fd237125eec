/*
 * Extends DataTableSearchModel with one employee search row: identity, names, job, location,
 * department, company, contractor, status, type and personal values, organisation ids and a
 * selection flag, plus birth and joining date ranges. Its one computed member gives an encoded
 * form of EmployeeId.
 */
using LordeFen.Core.Common;

namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeSearchResultData : DataTableSearchModel
{
    public int OrgId { get; set; }
    public long EmployeeId { get; set; }
    public string? PageName { get; set; }
    public string? Code { get; set; }
    public string? TemporaryCode { get; set; }
    public string? Name { get; set; }

    public int EmployeeJobTitleId { get; set; }

    public string? EmployeeJobTitle { get; set; }

    public int EmployeeDesignationId { get; set; }

    public string? EmployeeDesignation { get; set; }

    public int EmployeeLocationId { get; set; }

    public string? EmployeeLocation { get; set; }
    public int OrganizationDepartmentId { get; set; }
    public string? OrganizationDepartment { get; set; }

    public string? SurName { get; set; }
    public string? Contractor { get; set; }
    public int ContractorId { get; set; }

    public int CompanyId { get; set; }
    public string? Company { get; set; }

    public int StatusId { get; set; }

    public string? Status { get; set; }

    public DateTime DateOfJoining { get; set; }

    public int EmployeeTypeId { get; set; }

    public string? EmployeeType { get; set; }

    public DateTime DateOfBirth { get; set; }

    public int GenderId { get; set; }

    public int DepartmentId { get; set; }

    public int DocumentTypeId { get; set; }

    public string? Department { get; set; }

    public DateTime DOBFromDate { get; set; }

    public DateTime DOBToDate { get; set; }

    public DateTime DOJFromDate { get; set; }

    public DateTime DOJToDate { get; set; }

    public string? Religion { get; set; }

    public string? MaritalStatus { get; set; }

    public string? Qualification { get; set; }

    public string? BloodGroup { get; set; }

    public string? MedicalCoverage { get; set; }

    public string? Gender { get; set; }

    public int EmployeeStoreLocationId { get; set; }

    public int TargetGroupId { get; set; }

    public int companygroupid { get; set; }

    public int verticalid { get; set; }
    public string? vertical { get; set; }

    public int businessid { get; set; }
    public string? business { get; set; }

    public int LegalEntityId { get; set; }

    /// <summary>
    /// An int separate from the long EmployeeId; strEmployeeId reads only EmployeeId.
    /// </summary>
    public int Id { get; set; }
    public string? LegalEntity { get; set; }

    public bool IsChecked { get; set; }

    /// <summary>
    /// Computed on every read: a nonzero EmployeeId is turned into its decimal string and passed to
    /// Common.Common.Encode, while 0 yields "". For example, EmployeeId 0 gives "" and EmployeeId
    /// 42 gives the result of Encode("42").
    /// </summary>
    public string? strEmployeeId
    {
        get
        {
            if (EmployeeId != 0)
            {
                return Common.Common.Encode(EmployeeId.ToString());
            }
            else
            {
                return "";
            }


        }
        // The empty setter discards any assigned value, so a serializer or binder can write here
        // without error and the next read still comes from EmployeeId.
        set { }
    }

}
