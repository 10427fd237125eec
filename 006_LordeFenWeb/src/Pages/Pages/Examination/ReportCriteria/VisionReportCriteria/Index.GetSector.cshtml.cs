/*
 * Answers an AJAX post by reading Business from a JSON payload and, when positive, returning the
 * matching sectors as select-list items; otherwise it returns an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Portal;
using Serilog;
using System.Data;
using System.Text.Json;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetSector(object Obj)
        {
            // Parsing runs outside the try, so malformed JSON is not caught here.
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try {
                if (obj.Business > 0) {
                    // Obsolete sectors are excluded by passing false, and Business is sent as the
                    // sector id.
                    var lSector = await clConnObj.ExecuteSQLAsync<SelectListItem>("EHR.spGet_Sector", CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, obj.Business.ToString()));
                    return new JsonResult(lSector);
                } else {
                    return new JsonResult("");
                }
            } catch (Exception ex) {
                // After logging, the caller gets the same empty result as a non-positive Business.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
