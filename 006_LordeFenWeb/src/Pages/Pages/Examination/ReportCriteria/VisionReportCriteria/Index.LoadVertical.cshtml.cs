/*
 * Turns a vertical id, passed as a JSON string in the query, into select-list items for the vision
 * report criteria page by running a stored procedure and returning the rows as JSON.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using System;
using System.Data;
using System.Security.Principal;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        [MultiplePagePermissionAuthorize(new string[] { "VIEW_VISIONREPORT", "VIEW_COHORTREPORT" })]
        public async Task<JsonResult> OnGetLoadVerticalAsync(object Obj)
        {
            string vRes = string.Empty;
            // Parsing runs before the try block, so malformed JSON in Obj escapes this handler
            // instead of being logged below.
            dynamic alParams = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // Zero or negative ids skip the query; for example Vertical 0 falls through to the
                // empty-string result.
                if (alParams.Vertical > 0)
                {
                    vRes = Core.Common.CommonConstants.StoreProcedures.LoadVerticalOnPageLoad;
                    // Only non-obsolete rows are requested, since @rIsObsolete is passed as false.
                    var obj = await clConnObj.ExecuteSQLAsync<SelectListItem>(vRes, System.Data.CommandType.StoredProcedure,
                                                                                                               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                                                                                                               clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, alParams.Vertical.ToString()));



                    return new JsonResult(obj);
                }
               


            }
            catch (Exception ex)
            {
                // After logging, control falls through to the empty result.
                Serilog.Log.Error(ex, ex.Message);

            }
             
            // Reached both without a vertical and after an error, so the client gets the same
            // response for both.
            return new JsonResult("");



          
          
        }


    }
}
