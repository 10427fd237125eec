/*
 * Backs a page whose GET handler is empty, so the page renders with no model data.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LordeFen.Web.Pages.Pages.Common.Master.OrganizationDepartmentMaster
{
    public class button_onlytransparentModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
