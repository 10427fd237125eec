/*
 * Data holder for an organisation department: code, title, phone, extension, mobile and email, a
 * clinical flag, a department head id, a department group, and an employee name and code.
 */
namespace LordeFen.Core.Application.MasterBE;

public class OrganizationDepartmentMaster
{
    public int Id { get; set; }
    public int OrgId { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public string PhoneNo { get; set; }
    public string Remark { get; set; }
    public bool IsClinical { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public long UpdateduserId { get; set; }
    public string ExtensionPhoneNumber { get; set; }
    public string MobileNumber { get; set; }
    public string Email { get; set; }
    public long DepartmentHeadId { get; set; }
    public int DepartmentGroupId { get; set; }
    public string DepartmentGroup { get; set; }
    /// <summary>
    /// IsWildCardSearch is a bool switch carried along with the record fields rather than in a type
    /// of its own.
    /// </summary>
    public bool IsWildCardSearch { get; set; }
    public string EmployeeName { get; set; }
    public string EmployeeCode { get; set; }
}
