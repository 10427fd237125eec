/*
 * Holds a company group dropdown query whose text matches
 * CommonCompanyMaster.DropDownCompanyGroup, filtered on the obsolete flag and organization.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompnyGroupMaster
{
    public static class SQLScripts
    {
        public static class SQLHRM
        {
            public const string GetCompanyGroupMasterList = "select Id as Value, Title as Text from sHrm.tCompanyGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        }
    }
}
