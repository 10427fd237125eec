/*
 * Takes a posted JSON body with a department group id, runs a parameterized query for that group
 * and returns the rows as select-list items, or an empty string when the id isn't positive or the
 * query fails.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetDepartmentScreenDisplay([FromBody] object Obj)
        {
            // Parsing happens outside the try, so malformed JSON throws to the caller instead of
            // yielding "".
            dynamic JsonObject = JObject.Parse(Obj.ToString());

            try
            {
                // Only a positive id runs the query; for example, 0 or -1 returns "".
                if (JsonObject.DepartmentGroup > 0)
                {
                    string sSQL = mr.aunn.s;

                    var arrOrgDepartmentRuleParameters = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, JsonObject.DepartmentGroup.ToString())
                    );

                    return new JsonResult(arrOrgDepartmentRuleParameters);
                }
                else
                {
                    // An empty string rather than an empty array, so the client must handle both
                    // shapes.
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // After logging, a failure looks the same to the caller as a non-positive id.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
