namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeAllDetail
{
    /// <summary>
    /// The results of the record-remove procedure, as its other callers read them.
    /// </summary>
    public enum Status
    {
        Error = 0,
        Deleted = 1,
        ReferencePending = -101
    }

    /// <summary>
    /// The procedures the employee screen runs for its type lists, called with the parameters it
    /// passes.
    /// </summary>
    public static class ODBNames
    {
        public static class ushrm
        {
            public const string puEmployeeTypeAttributeFilterForDropDownList = "EXEC puEmployeeTypeAttributeFilterForDropDownList @rIsObsolete = @rIsObsolete, @EmpGroupTypeId = @EmpGroupTypeId, @rOrgId = @rOrgId";
            public const string puEmployeeTypeFilterForDropDownList = "EXEC puEmployeeTypeFilterForDropDownList @rIsObsolete = @rIsObsolete, @EmpTypeId = @EmpTypeId, @rOrgId = @rOrgId";
        }
    }
}
