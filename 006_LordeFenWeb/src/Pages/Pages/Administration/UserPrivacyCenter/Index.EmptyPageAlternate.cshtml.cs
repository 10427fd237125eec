/*
 * Razor page model part that sets AllowCreate to true by default and does nothing on GET beyond
 * rendering.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LordeFen.Web.Pages.Pages.Administration.UserPrivacyCenter
{
    public partial class IndexModel : PageModel
    {
        public bool AllowCreate { get; set; } = true;

        /// <summary>
        /// on page load
        /// </summary>
        public void OnGet()
        {
        }
    }
}
