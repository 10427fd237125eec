/*
 * Returns a user's location options as JSON for a posted function id, picking one of two SQL texts
 * by a user configuration flag and running it with that id as a parameter.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostGetLocation(object Obj)
    {
        dynamic jObject = JObject.Parse(Obj.ToString());
        try
        {
            // A Function of zero or less, such as 0, skips the query and falls through to the
            // empty result below.
            if (jObject.Function > 0)
            {
                var qry = mr.aunh.s;
                // bool.Parse throws on any value other than true or false, ignoring case; the
                // catch then returns an empty result.
                var bWithDepartmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                // The current user's location id is joined into the SQL text, while the function
                // id stays a bound parameter.
                if (bWithDepartmentGroupLocationWise)
                    qry = mr.aung.s + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                var flagDataLocation = await clConnObj.ExecuteSQLAsync<SelectListItem>(qry,
                    CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, jObject.Function.ToString()));
                return new JsonResult(flagDataLocation);
            }
            {
                return new JsonResult("");
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and the client gets an empty string rather than an error status.
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
