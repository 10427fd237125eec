/*
 * Holds an employee type dropdown query, filtered on the obsolete flag and organization and
 * ordered by Title.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee
{
    public static class sp
    {
        public const string sHrm_pEmployeTypeCBOGet = "select Id as Value, Title as Text from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
    }
}
