/*
 * Answers a GET request with department select-list items for a given function, returned as JSON.
 * It parses the request object, picks a query text, and runs it through the page's shared
 * connection object with bound parameters. A function id of zero or less, or any failure inside
 * the try, returns an empty JSON string.
 */
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Dynamic;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetmGetDeparment(object Obj)
        {
            dynamic D = JObject.Parse(Obj.ToString());
            try
            {
                // Only a positive Function value triggers the query.
                if (D.Function > 0)
                {
                    string sQry = mr.aunh.s;
                    // If the setting is not a parsable boolean, bool.Parse throws and the catch
                    // returns an empty string.
                    bool blGLW = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    // When location-wise grouping is on, the query uses the user's location id and
                    // filters on @rFunctionId.
                    if (blGLW)
                        sQry = mr.aung.s + SecuritySession.UserProfile.LocationId +
                            " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";

                    dynamic Response = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQry, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, D.Function.ToString()));
                    return new JsonResult(Response);
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
