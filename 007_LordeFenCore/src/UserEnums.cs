namespace LordeFen.Core
{
    /// <summary>
    /// Source of a user account (UserSourceTypeId): 95 for an employee, 1 for any other user.
    /// </summary>
    public enum UserSourceType
    {
        SystemUsers = 1,
        Employee_Portal = 1,
        Employee = 95
    }

    /// <summary>
    /// Fixed roles, before IdHelper.GetIntIdForOrg maps them to an organisation's ids.
    /// </summary>
    public enum Role
    {
        SysSuperAdmin = 1,
        SuperAdmin = 2,
        HospitalAdmin = 24
    }
}
