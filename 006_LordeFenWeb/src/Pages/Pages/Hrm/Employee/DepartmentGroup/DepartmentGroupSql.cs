/*
 * Nests the function dropdown query under DynamicSQL.Common.Employee.DepartmentGroup and declares
 * an audit value enum. The query returns function masters as Value and Text, filtered by the
 * obsolete flag and organization.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.DepartmentGroup
{
    public static class DynamicSQL
    {
        public static class Common
        {
            public static class Employee
            {
                public static class DepartmentGroup
                {
                    public static readonly string BindFunction = "SELECT Id AS Value, Title AS Text FROM sCommon.tFunctionMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
                }
            }
        }
    }

    public enum AuditValueType
    {
        Update = -1
    }
}
