/*
 * Serves a page handler that takes a JSON object with a Function value and returns matching rows
 * as select-list items in JSON. It chooses between two queries by a user configuration flag, and a
 * non-positive Function or any caught error yields an empty-string JSON result.
 */
#region NameSpaces

using LordeFen.SessionHelper;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Serilog;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;

#endregion

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport;

public partial class IndexModel : MasterPageModel
{
    #region Get Function

    public async Task<JsonResult> OnGetFunctionAllQuery(
        object Obj)
    {
        // Obj is turned back into text and parsed so that Function is bound at run time; this
        // parse runs before the try block, so its errors are not caught below.
        dynamic r_Post = JObject.Parse(Obj.ToString()!);
        try
        {
            if (r_Post.Function > 0)
            {

                string mQuery = mr.auni.s;
                // bool.Parse throws unless the setting reads true or false, and the catch then
                // returns an empty result.
                var mLocationWise =
                    bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                if (mLocationWise)
                {
                    // The user's location id is appended directly into the query text, not passed
                    // as a parameter.
                    mQuery = mr.aung.s + SecuritySession.UserProfile.LocationId +
                             " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title Order by Id Desc";
                }

                // Both parameters are passed whichever query was chosen, and Function is sent as
                // text for an Int parameter.
                var _list = await clConnObj.ExecuteSQLAsync<SelectListItem>(mQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete"
                        , SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionId",
                        SqlDbType.Int, r_Post.Function.ToString()));
                return new JsonResult(_list);
            }

            // For example, Function 0 or -1 skips the query and returns an empty string.
            return new JsonResult("");
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
            return new JsonResult("");
        }
    }

    #endregion
}
