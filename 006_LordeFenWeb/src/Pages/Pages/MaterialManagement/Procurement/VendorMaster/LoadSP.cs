/*
 * Gives the vendor category lookup as Value and Text rows, bound by @rIsObsolete and @rOrgId.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.VendorMaster
{
    internal static class LoadSP
    {
        internal static string getSql()
        {
            return "select Id as Value, Title as Text from sProcurement.tVendorCategoryMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        }
    }
}
