/*
 * Razor Pages model whose GET handler does no work, so the page renders without loading any data.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class AssignPermissionsModel : PageModel
    {
        public void OnGet()
        { }
    }
}
