/*
 * Answers an AJAX post with the departments of a chosen function as select-list items. It reads
 * the function id from a JSON body and switches to a location-specific query when the user
 * configuration enables it. Any failure is logged and answered with an empty string.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetDepartmentAsync([FromBody]object Obj)
        {
            dynamic req = JObject.Parse(Obj.ToString());
            try
            {
                // A Function of zero or less skips the query and returns an empty JSON string.
                if (req.Function > 0)
                {
                    string strSql = Sql.sHrm.DepartmentSelList;
                    // bool.Parse throws unless the setting reads true or false, and the catch
                    // below turns that into an empty result.
                    bool isLocationWiseDepartment = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    if (isLocationWiseDepartment)
                    {
                        // Appends the session user's location id and a filter that uses the same
                        // @rFunctionId parameter passed below.
                        strSql = Sql.sHrm.DepartmentSelList_LocationWise + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    }
                    // Both parameters are always sent, though the location-wise text filters
                    // obsolete rows with a literal instead of @rIsObsolete.
                    var jsonData = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, req.Function.ToString()));
                    return new JsonResult(jsonData);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
