/*
 * Backs a Razor page whose empty GET handler sets no state before rendering.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
namespace LordeFen.Web.Pages.Pages.Common
{
    public class buttonModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
