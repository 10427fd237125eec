/*
 * Returns select-list items for a requested function as JSON. The query text comes from mr members
 * and switches to a location-scoped query when a user configuration flag is set.
 */
#region NameSpaces

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Quartz.Util;
using System.Data;


#endregion 

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnGetJson(object Obj)
    {
        // Obj's string form must parse as a JSON object; a parse failure throws here, outside the
        // try, so the catch below does not handle it.
        dynamic Data = JObject.Parse(Obj.ToString());
        try
        {            
            // Only a positive Function runs the query; zero or a negative value returns an empty
            // string.
            if (Data.Function > 0)
            {
                string strSql = mr.aunh.s;
                // bool.Parse throws unless the setting reads true or false, and the catch then
                // returns an empty result.
                bool IsInportLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                // When set, the user's location id is concatenated into the SQL text, and the
                // query filters by FunctionId and orders by title.
                if (IsInportLocationWise)
                    strSql = mr.aung.s + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";

                // Both parameters are always passed, including @rIsObsolete as false, whichever
                // query text was chosen.
                var Result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, Data.Function.ToString()));                
                return new JsonResult(Result);                
            }
            else
            {
                return new JsonResult("");
            }
           
        }
        catch (Exception ex)
        {
            // Errors are logged and the caller gets the same empty string as when no function is
            // given.
            Serilog.Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
    
}
