/*
 * Razor page model whose only member is a fixed screen title string.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LordeFen.Web.Pages.Pages.MIS.ImportHealthIndexParameters
{
    public class IndexModel : PageModel
    {
        public string ScreenName
        {
            get { return "ImportHealthIndex Parameters"; }
        }
    }
}
