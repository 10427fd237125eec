/*
 * Saves a user's location mapping from a page post. It parses the JSON in Obj, sends its UserId
 * and MappingXml to a stored procedure along with the session's organisation and user ids, and
 * reads the first cell of the first returned row as a status. A positive status clears cached
 * location lists, writes an audit entry and returns the rows as JSON. A status of -101 returns the
 * rows without those steps, and any other result returns 0. Exceptions are logged and yield an
 * empty string.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.BaseFramework;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class UserLocationModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostSave(string Obj)
        {
            try
            {
                var cachingService = new CachingService();
                // saveObj is dynamic, so a missing UserId or MappingXml only fails at runtime, and
                // that failure lands in the catch below.
                dynamic saveObj = JObject.Parse(Obj.ToString());
                DataSet DsData = await clConnObj.getDataSetAsync("[sSecurity].[pUserLocationAdd]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, saveObj.UserId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rMapping", SqlDbType.NVarChar, saveObj.MappingXml.ToString()));

                // For example, a first cell of "5" takes this branch, "-101" takes the next one,
                // and "0" or an empty table falls to the error branch. A non-numeric cell throws
                // and is caught.
                if (DsData != null && DsData.Tables[0].Rows.Count > 0 && Convert.ToInt32(DsData.Tables[0].Rows[0][0].ToString()) > 0)
                {
                    // The keys are built from the session user's ids, not the saved UserId. With
                    // org 3, location 7 and user 12, this key is
                    // "3_7_12_LoadDropDownsLocationMaster".
                    cachingService.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + SessionHelper.SecuritySession.UserProfile.LocationId.ToString() + "_" + SessionHelper.SecuritySession.UserProfile.UserId.ToString() + "_LoadDropDownsLocationMaster");
                    cachingService.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_UserLocation");
                    cachingService.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_UserStoreLocation");
                    cachingService.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + SessionHelper.SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDropDownListsNg");
                    cachingService.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + SessionHelper.SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDataSetNg");
                    cachingService.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + SessionHelper.SecuritySession.UserProfile.UserId.ToString() + "_LoadMobAllLocationDropDownLists");
                    // The audit entry runs only after a positive status and records the saved
                    // UserId.
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 1079, "Save", 0, "UserLocation(UserId) - " + saveObj.UserId.ToString());
                    return new JsonResult(clConnObj.DataTableToJSONArray(DsData.Tables[0]));
                }
                else if (DsData != null && DsData.Tables[0].Rows.Count > 0 && Convert.ToInt32(DsData.Tables[0].Rows[0][0].ToString()) == -101)
                {
                    return new JsonResult(clConnObj.DataTableToJSONArray(DsData.Tables[0]));
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on save";
                    return new JsonResult(0);
                }


            }
            catch (Exception ex)
            {
                // An empty string lets the caller tell an exception apart from the 0 returned on a
                // failed save.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

    }
}
