/*
 * Answers a JSON POST with select-list items queried for one company group, returning an empty
 * JSON string when the group id is not positive or the query fails.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostExportRiskExamReportCriteriaAsync([FromBody] object Obj)
        {
            // Parsing sits outside the try, so malformed input throws rather than returning the
            // empty result.
            dynamic oJson = JObject.Parse(Obj.ToString());
            try
            {
                if (oJson.CompanyGroup > 0)
                {
                    string sql = mr.auog.s;
                    // The group id is sent as text and @rIsObsolete always as false.
                    var temp = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql
                        , CommandType.Text
                        , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                        , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, oJson.CompanyGroup.ToString())
                    );

                    return new JsonResult(temp);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, then answered like a non-positive id.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
