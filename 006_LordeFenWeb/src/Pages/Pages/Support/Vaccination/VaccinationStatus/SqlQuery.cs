/*
 * Four drop-down texts, each returning Id as Value and Title as Text sorted by Title for @rOrgId.
 * Every call builds the same literal text.
 */
namespace LordeFen.Web.Pages.Pages.Support.Vaccination.VaccinationStatus
{
    internal static class SqlQuery
    {
        internal static string VaccineMasterDropDownList()
        {
            return "select Id as Value, Title as Text from sSupport.tVaccineMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        }

        /// <summary>
        /// Returns exactly the same text as VaccineMasterDropDownList.
        /// </summary>
        internal static string VaccineMasterList()
        {
            return "select Id as Value, Title as Text from sSupport.tVaccineMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        }

        internal static string DepartmentMasterList()
        {
            return "select Id as Value, Title as Text from sCommon.tOrganizationDepartmentMaster where OrgId = @rOrgId order by Title";
        }

        internal static string EmployeeTypeMasterList()
        {
            return "select Id as Value, Title as Text from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        }
    }
}
