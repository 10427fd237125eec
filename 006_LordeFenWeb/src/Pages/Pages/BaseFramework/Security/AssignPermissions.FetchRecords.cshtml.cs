/*
 * Serves a GET handler that parses a JSON string of ids, loads permission rows through GetTaskList
 * either by role or by user, stores them in AssignList and returns them as JSON. Any exception is
 * logged and answered with an empty JSON string.
 */
#region UsingDirectives
using System;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using SessionExtensions = Microsoft.AspNetCore.Http.SessionExtensions;
using Microsoft.AspNetCore.Hosting;
#endregion


namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class AssignPermissionsModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetFetchRecordsAsync(string str)
        {
            try
            {
                dynamic json = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());

                // An empty string becomes 0; a non-numeric value makes Convert throw, which lands
                // in the catch below.
                var roleId = json._roleid == "" ? 0 : Convert.ToInt32(json._roleid.Value.ToString());

                var modId = json._modid == "" ? 0 : Convert.ToInt32(json._modid.Value.ToString());

                var resId = json._resid == "" ? 0 : Convert.ToInt32(json._resid.Value.ToString());

                long _userid = json._userid == "" ? 0 : Convert.ToInt64(json._userid.Value.ToString());

                // A _rdId of 0 or 1 queries by role with user id 0; any other value queries by
                // user with role id 0, e.g. _rdId 2 and _userid "15" give GetTaskList(0, modId,
                // resId, 15, true).
                if (json._rdId == 1 || json._rdId == 0)
                {
                    AssignList = await GetTaskList(roleId, modId, resId, 0, true);
                }
                else
                {
                    AssignList = await GetTaskList(0, modId, resId, _userid, true);
                }

                return new JsonResult(AssignList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                // Callers get a JSON string here rather than a list, so client code must handle
                // both shapes.
                return new JsonResult("");
            }

        }

    }
}
