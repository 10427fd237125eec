/*
 * Returns a JSON list of select-list items for the function id in a JSON request, picking one of
 * two queries by a user configuration setting. Any failure is logged and an empty JSON string is
 * returned.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        public async Task<IActionResult> GetData(object Obj)
        {
            try
            {
                dynamic jobj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // A function value of zero or less skips the query and returns the empty result.
                if (jobj.Function > 0)
                {
                    string sql = mr.aunj.s;
                    // bool.Parse throws unless the setting reads true or false; the catch below
                    // handles that.
                    var departmentGroupLocWise = bool.Parse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    if (departmentGroupLocWise == true)
                    {
                        // The query text takes the user's location id and filters by function,
                        // sorted by title.
                        sql = mr.aung.s + LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString() + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    }

                    // Both parameters are passed for either query, with IsObsolete bound as false.
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                          clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, jobj.Function.ToString())));
                }
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
           
            return new JsonResult("");
        }
    }
}
