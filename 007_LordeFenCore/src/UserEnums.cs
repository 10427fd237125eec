namespace LordeFen.Core
{
    /// <summary>
    /// Source of a user account (UserSourceTypeId). Employees are 95, as CreateUser stores them
    /// and the appointment service sends for its system users; the other source that the
    /// two-factor rule names beside 95 is 1.
    /// </summary>
    public enum UserSourceType
    {
        Employee_Portal = 1,
        Employee = 95,
        SystemUsers = 95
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
