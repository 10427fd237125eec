/*
 * Handles a page POST carrying a JSON object with a Vertical id and returns database rows for that
 * vertical as JSON select-list items, or an empty string otherwise.
 */
using LordeFen.Core.Common;
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetData([Bind] object Obj)
        {
            // Parsing runs before the try block, so malformed JSON throws to the caller instead of
            // being logged.
            dynamic jsonStr = JObject.Parse(Obj.ToString());

            try
            {
                // Zero or negative values skip the query; Vertical 5 runs it with @rVerticalId
                // "5".
                if (jsonStr.Vertical > 0)
                {
                    var sql = StoredProcedure.RTestReportCriteriaNew;

                    // Both parameters go in as strings, and @rIsObsolete is always "False".
                    dynamic data = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, jsonStr.Vertical.ToString()));

                    return new JsonResult(data);
                }
                else {
                    return new JsonResult("");
                }
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failures return the same empty string as an unset vertical.
                return new JsonResult("");
            }

        }
    }
}
