/*
 * Lists checking parameters as Value/Text dropdown rows sorted by title, filtered by the bound
 * @rIsObsolete and @rOrgId.
 */
namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItemMaster
{
    public static class Resource
    {
        public const string fCheckingParameterItemMasterSelectListAsync = "select Id as Value, Title as Text from sCanteen.tCheckingParameterMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
    }
}
