namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Look-up types: the employee status type is 4, as the other employee lists pass it; the audit
    /// type is not in the repository (placeholder).
    /// </summary>
    public enum LookUpTypes
    {
        EmployeeStatus = 4,
        Audit = -1
    }

    /// <summary>
    /// Look-up values; the id is not in the repository (placeholder).
    /// </summary>
    public enum LookUpValues
    {
        Normal = -1
    }
}
