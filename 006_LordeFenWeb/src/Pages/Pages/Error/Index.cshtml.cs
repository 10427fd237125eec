/*
 * Renders an error page that keeps the status code it was given and, when an exception was
 * recorded for the request, logs that exception and keeps the failing path.
 */
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;

namespace LordeFen.Web.Pages.Pages.Error
{
    /// <summary>
    /// Caching is turned off so one request's error page is never stored and served for another.
    /// </summary>
    [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
    public class IndexModel : PageModel
    {
        public short StatusCode { get; set; }

        [BindProperty]
        public string PreviousRoute { get; set; }

        public IActionResult OnGet(short StatusCode)
        {
            try
            {
                this.StatusCode = StatusCode;

                // This is null when no exception was recorded, so only the status code is shown.
                var exceptionDetails = HttpContext.Features.Get<IExceptionHandlerPathFeature>();

                if (exceptionDetails != null)
                {
                    PreviousRoute = exceptionDetails.Path;
                    var ex = exceptionDetails.Error;
                    Serilog.Log.Error(ex, ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or logging is caught here so the error page still
                // renders.
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
    }
}
