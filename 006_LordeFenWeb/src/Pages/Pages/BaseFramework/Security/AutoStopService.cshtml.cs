/*
 * Page model whose only handler, OnGet, does nothing, so the page renders without loading data and
 * has no POST handler.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;


namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class AutoStopServiceModel : PageModel
    {    
        public void OnGet()
        {
        }        
    }
}
