/*
 * Answers an autocomplete request: it reads a prefix from a JSON payload, looks up employees for
 * the user's store location through a stored procedure, and returns "code:Id" strings as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnGetLoadEmployeeAutoComplete(object Obj)
        {
            try
            {
                var List = new List<string>();
                DataSet ds = null;
                // Obj must serialize to JSON with a "prefix" property; if it doesn't, the
                // exception goes to the catch below.
                dynamic result = JObject.Parse(Obj.ToString());
                // Square brackets are removed from the prefix, and @rForCanteen is fixed at 1.
                ds = await clConnObj.getDataSetAsync("[sSupport].[pEmployeeGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, result.prefix.Value.Replace("[","").Replace("]","")),
                                                                                                             clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                                                                             clConnObj.GetSqlParam("@rForCanteen",SqlDbType.Int, "1"));

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Colons are removed from the code so the only colon separates code from Id,
                    // e.g. code "A:1" with Id 7 gives "A1:7".
                    List.Add(string.Format("{0}:{1}", row["code"].ToString().Replace(":", "").Replace("[", "").Replace("]", ""), row["Id"]));
                }

                return new JsonResult(List);
            }
            catch (Exception ex)
            {
                // Log the exception
                Log.Error(ex, ex.Message);              
                // On failure the client gets an empty JSON string rather than an array.
                return new JsonResult("");
            }
        }
    }
}
