/*
 * Serves dropdown data for the first-aid page through a Razor Pages POST handler. It reads a JSON
 * body, maps its EntityId to a stored procedure, and runs that procedure with the current
 * session's user and store location. The resulting SelectListItem rows go back to the caller as
 * JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System.Data;
using Serilog;
using System.Transactions;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class UserFirstAidModel : MasterPageModel
    {
        #region Event

        public async Task<IActionResult> OnPostFillddlDetail([FromBody] Object Obj)
        {
            try
            {
                // The raw body is re-serialised and parsed as a dynamic JObject, so EntityId is
                // read by name at run time.
                dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                string QueryToRun;
                // EntityId values 1 to 4 select kit list, kit type, kit category and place list
                // respectively.
                if (obj.EntityId == 1)
                {
                    QueryToRun = QueryPaths.GetFirstAidKitList;
                }
                else if (obj.EntityId == 2)
                {
                    QueryToRun = QueryPaths.GetFirstAidKitType;
                }
                else if (obj.EntityId == 3)
                {
                    QueryToRun = QueryPaths.GetFirstAidKitCategory;
                }
                else if (obj.EntityId == 4)
                {
                    QueryToRun = QueryPaths.GetPlaceList;
                }
                else
                {
                    QueryToRun = "";
                }

                // For EntityId 4 (places) the store location parameter is left null, so only the
                // obsolete flag and user id carry values.
                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                        obj.EntityId != 4
                            ? clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())
                            : null
                };
                
                var ddldetail = await(clConnObj.ExecuteSQLAsync<SelectListItem>(QueryToRun, CommandType.StoredProcedure, param));

                return new JsonResult(ddldetail);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Errors are logged and answered with an empty JSON string rather than an error
                // status.
                return new JsonResult("");
            }
        }

        #endregion
    }
}
