/*
 * Answers a POST with JSON select-list items for the function id in the request body, picking one
 * of two SQL queries from a user configuration flag; a non-positive function id or any exception
 * yields an empty string instead.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetItemTypeInputModels([FromBody] object Obj)
        {
            try
            {
                dynamic jParams = JObject.Parse(Obj.ToString());

                if (jParams.Function > 0)
                {
                    string rQry = mr.aunh.s;

                    // bool.Parse throws on any value other than "true" or "false", and the catch
                    // below turns that into an empty result.
                    bool _DepartmentGroupLocationWise = (bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise")));

                    if (_DepartmentGroupLocationWise)
                        rQry = mr.aung.s + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";


                    // Both parameters are passed whichever query was chosen, and the function id
                    // is sent as the string form of the JSON value.
                    var vDs =  await clConnObj.ExecuteSQLAsync<SelectListItem>(rQry, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, jParams.Function.ToString()));

                    return new JsonResult(vDs);
                }
                else
                    return new JsonResult("");

            }
            catch (Exception e)
            {
                // The error is logged, and the caller gets the same empty string as for a
                // non-positive function id.
                Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
    }
}
