/*
 * Answers a POST whose JSON body carries a Vertical id, returning that vertical's non-obsolete
 * work types as select-list items, or an empty string when the id isn't positive or the lookup
 * fails.
 */
using Microsoft.AspNetCore.Mvc;
using Serilog;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetWorkType(object Obj)
        {
            // Parsing sits outside the try, so malformed JSON throws past the catch below.
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                if (obj.Vertical > 0)
                {
                    string iQueryResults = mr.auoe.s;
                    // The query text comes from mr.auoe.s and is bound to a false @rIsObsolete
                    // flag and the vertical id.
                    var WorkType = await clConnObj.ExecuteSQLAsync<SelectListItem>(iQueryResults, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                      clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, obj.Vertical.ToString()));
                    return new JsonResult(WorkType);
                }
                else
                {
                    // Callers get an empty string here, not an empty list.
                    return new JsonResult("");
                }
            }
            catch (Exception Ex)
            {
                // Failures are logged and answered like a non-positive id.
                Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }
    }
}
