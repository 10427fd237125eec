/*
 * Adds a POST handler to the partial IndexModel page that always answers with a fixed JSON
 * failure, whatever body is sent.
 */
using Autofac.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using SkiaSharp;

namespace LordeFen.Web.Pages.Pages.MIS.ExaminationAll
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The body is bound as a plain object and never read.
        /// </summary>
        public async Task<JsonResult> OnPostSetExaminationSession([FromBody] object str)
        {
                // Failure is reported through the success flag, since JsonResult keeps HTTP status
                // 200.
                return new JsonResult(new { success = false, message = "No context" });
            }
    }
}
