/*
 * Looks up the departments for a posted function and returns them as JSON select-list items. When
 * the user configuration groups departments by location, the session user's location is added to
 * the query first. Any other case returns an empty string.
 */
using Microsoft.AspNetCore.Mvc; 
using LordeFen.Core.Common; 
using Microsoft.AspNetCore.Authorization; 
using LordeFen.SessionHelper; 
using Microsoft.AspNetCore.Mvc.Rendering; 
using Newtonsoft.Json; 
using System.Data; 
using LordeFen.Infrastructure.Helper; 
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostGetDataAsync(object Obj)
    {
        // The parse runs before the try, so a body that is not valid JSON is not logged or turned
        // into an empty result here.
        dynamic objData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
        try
        {
            // Zero or a negative function id skips the lookup and returns an empty string.
            if (objData.Function > 0)
            {
                string strQuery = clQuery.FillDepartmentLocationWise.rFunctionDepartment;
                // bool.Parse throws unless the setting reads true or false, and the catch below
                // handles that.
                var sHrmDepartmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));

                if (sHrmDepartmentGroupLocationWise)
                {
                    strQuery = clQuery.FillDepartmentLocationWise.rFunctionDepartment + SecuritySession.UserProfile.LocationId.ToString() + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                }

                var selList = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, CommandType.Text,
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (false).ToString()),
                                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, objData.Function.ToString()));

                return new JsonResult(selList);
            }

            return new JsonResult("");
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
            // Failures give the same empty string as a missing function, so the client cannot tell
            // them apart.
            return new JsonResult("");
        }
    }
}
