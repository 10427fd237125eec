/*
 * Handles a page POST that records an action against a tip: it reads an id and action from the
 * JSON body, passes them with the signed-in user's id to a stored procedure, and returns that
 * procedure's scalar result as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages;
using LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex;
using Serilog;
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostSaveTipsActionAsync([FromBody] object Obj)
        {
            try
            {
                // The body must be a JSON object with Id and Action properties; if either is
                // absent, the .Value access below throws and the catch handles it.
                dynamic o = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                // The user id comes from the session, not from the request body.
                var result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pUpdateTipsStatus]", CommandType.StoredProcedure, 
                                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, o.Id.Value.ToString()),
                                    clConnObj.GetSqlParam("@rAction", System.Data.SqlDbType.VarChar, o.Action.Value.ToString()),
                                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
                
                return new JsonResult(result);

            }
            catch (Exception e)
            {

                Log.Error(e, e.Message);
                // The client gets an empty string rather than an error status, so it must treat ""
                // as failure.
                return new JsonResult("");
            }

        }

    }
}
