/*
 * Handles a POST whose JSON body carries a Business value and returns that sector's available
 * reports as a JSON list, or an empty string otherwise.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Primitives;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSearchReportNameAsync([FromBody] object Obj)
        {
            JsonResult result;

            // Parsed as dynamic so Business can be read without a typed model.
            dynamic ParsedResult = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            try
            {
                // A zero or negative Business skips the lookup.
                if ((ParsedResult.Business) > 0)
                {
                    // The name is prefixed by SPName, e.g. S.GetAvailableReports when SPName is S.
                    var WProcedure = Convert.ToString(base.SPName) + ".GetAvailableReports";

                    // Requests only non-obsolete reports, with Business as the sector id.
                    var _objSupp = await clConnObj.ExecuteSQLAsync<SelectListItem>(WProcedure, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, (ParsedResult.Business).ToString()));

                    result = new JsonResult(_objSupp);
                }
                else
                {
                    result = new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so callers see the same empty response as for
                // a non-positive Business.
                Serilog.Log.Error(ex, ex.Message);

                result = new JsonResult("");
            }
            return result;
        } 
    }
}
