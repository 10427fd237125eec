/*
 * Holds the company group dropdown query, which returns Id and Title as Value and Text, ordered by
 * Title.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompanyMaster
{
    public partial class CommonCompanyMaster
    {
        private const string DropDownCompanyGroup = "select Id as Value, Title as Text from sHrm.tCompanyGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
    }
}
