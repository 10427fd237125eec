/*
 * Returns, as JSON, the report list for a posted function id, with each row mapped to a
 * SelectListItem. A user setting decides whether the query is the default report SQL or a
 * location-scoped one. Any exception yields the same empty-string result as a non-positive id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Localization;
using Quartz;
using System;
using System.Data;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnPostAllRecords(System.Object Obj)
        {
            // The posted body is reparsed from its string form into a dynamic JObject so that its
            // Function property can be read.
            dynamic TableConditions = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // Only a positive Function id runs a query.
                if (TableConditions.Function > 0)
                {
                    string SQL = ThisPageObject.function.ReportSQL;
                    bool DepartmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    // The location-scoped query appends the user's LocationId, then filters out
                    // obsolete rows and orders by title.
                    if (DepartmentGroupLocationWise)
                        SQL = ThisPageObject.function.ReportSQLInLocation + SecuritySession.UserProfile.LocationId.ToString() + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    // Both parameters are sent with either SQL text.
                    var ReportJSON = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, TableConditions.Function.ToString()));
                    return new JsonResult(ReportJSON);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                // After logging, the caller gets the same empty result as for a non-positive id,
                // so it cannot tell a failure from no request.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
