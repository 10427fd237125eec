/*
 * Directory row holding department, role and employee ids with an employee's code, name, phone
 * numbers and email.
 */
namespace LordeFen.Core.Application.MasterBE;

public class OrganizationalDepartmentTelephoneDirectory
{
    public int DeptId { get; set; }
    public int RoleId { get; set; }
    public int EmpId { get; set; }
    public string Empcode { get; set; }
    public string Name { get; set; }
    public string TelNo { get; set; }
    public string Extn { get; set; }
    public string MobNo { get; set; }
    public string EmailId { get; set; }


    //input
    public string InputDepartmentName { get; set; }
    public string InputRoleName { get; set; }
    public string InputEmpName { get; set; }
}
