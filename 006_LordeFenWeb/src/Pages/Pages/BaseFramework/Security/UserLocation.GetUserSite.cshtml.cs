/*
 * Returns one user's site or location assignments as JSON for a posted request: the request's
 * TabId picks which stored procedure runs, the organization comes from the session, and the first
 * result table is serialized back to the caller.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
        public partial class UserLocationModel : MasterPageModel
        {
                /// <summary>
                /// Obj is parsed from its string form, so the body must be a JSON object carrying
                /// TabId and UserId; a missing key throws and is handled by the catch below.
                /// </summary>
                public async Task<IActionResult> OnPostGetUserSite([FromBody] object Obj)
                {
                        try
                        {
                                //DECLARATION
                                JObject jsonObj = JObject.Parse(Obj.ToString());
                                //DECLARATION
                                string searchCriteria = jsonObj["TabId"].ToString();
                                DataSet dsReturn = null;
                                // Only the exact string "2" selects the site list; any other
                                // TabId, such as "1" or "3", falls through to the location list.
                                if (searchCriteria == "2")
                                {
                                        // OrgId is taken from the session rather than the request
                                        // body.
                                        dsReturn = await clConnObj.getDataSetAsync("[sSecurity].[pUserSiteListGet]", CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, jsonObj["UserId"].ToString()));
                                }
                                else
                                {
                                        dsReturn = await clConnObj.getDataSetAsync("[sSecurity].[pUserLocationListGet]", CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, jsonObj["UserId"].ToString()));
                                }
                                // Only the first table of the returned DataSet is sent back.
                                return new JsonResult(clConnObj.DataTableToJSONArray(dsReturn.Tables[0], false));
                        }
                        catch (Exception detail)
                        {
                                Serilog.Log.Error(detail, detail.Message);
                                // On any failure the caller gets a JSON empty string instead of an
                                // array, so client code must handle both shapes.
                                return new JsonResult("");
                        }
                }
        }
}
