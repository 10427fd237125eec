/*
 * Collects shared Hrm employee values: save-result and audit enums, a module id, and dropdown
 * queries for the sub-type and transfer-in screens.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee
{
    // The save procedures of the Hrm masters answer 11 for an update, -102 for a duplicate code and
    // -103 for a duplicate name (the other Hrm master screens read the same numbers).
    public enum StatusEnum { Update = 11, DuplicateCode = -102, DuplicateName = -103 }
    /// <summary>
    /// These members have no explicit values, so Create, Update and Delete are 0, 1 and 2.
    /// </summary>
    public enum AuditAction { Create, Update, Delete }
    public enum ModuleID { EmployeeManagement = -1 }
    public static class Sqls
    {
        public static class Hrm
        {
            public static class Employee
            {
                public static class EmployeeSubTypeMasterSqlBE
                {
                    public const string FillEmployeeTypeGroup = "select Id as Value, Title as Text from sHrm.tEmployeeTypeGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
                    public const string FillEmployeeSubTypeGroup = "select Id as Value, Title as Text from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and EmployeeTypeGroupId = @rEmployeeTypeGroupId order by Title";
                }
                public static class EmployeeTransferInSqlBE
                {
                    public const string FillFromLocation = "select Id as Value, Title as Text from sCommon.tLocationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and Id <> @rLocationId order by Title";
                    public const string FillToLocation = "select Id as Value, Title as Text from sCommon.tLocationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and Id = @rLocationId order by Title";
                }
            }
        }
    }
}
