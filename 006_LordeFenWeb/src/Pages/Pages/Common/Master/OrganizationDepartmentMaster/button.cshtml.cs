/*
 * Backs a page whose GET handler does nothing, so it renders without model data.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LordeFen.Web.Pages.Pages.Common.Master.OrganizationDepartmentMaster
{
    public class buttonModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
