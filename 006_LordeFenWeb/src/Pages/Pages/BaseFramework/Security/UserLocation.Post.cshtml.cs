/*
 * Saves a user's store-location mapping posted as JSON. For a positive UserId it calls a stored
 * procedure with the session's organisation, that user and the mapping payload. When the first
 * result cell is positive, it clears the session user's cached location drop-down data, writes an
 * audit entry and returns the result table as JSON. Otherwise it puts a message in TempData.
 */
using LazyCache;
using Microsoft.AspNetCore.Http.HttpResults;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class UserLocationModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostAsync(dynamic Obj)
        {
            LazyCache.IAppCache cache = new CachingService();
            try
            {
                var UserObject = JObject.Parse(Obj.ToString());
                // A UserId that is not numeric throws here and ends in the catch block, not the
                // "Select User" branch.
                if (Convert.ToInt64(UserObject.UserId.ToString()) > 0)
                {
                    // The MappingXml text is sent as the NVarChar parameter @rStoreLocationId.
                    DataSet dsResult = await clConnObj.getDataSetAsync("[sSecurity].[pUserAccessAdd_New]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserObject.UserId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.NVarChar, UserObject.MappingXml.ToString()));
                    // Success requires a non-empty first table whose first row's first column is
                    // above zero.
                    if (dsResult != null && dsResult.Tables[0].Rows.Count > 0 && Convert.ToInt32(dsResult.Tables[0].Rows[0][0].ToString()) > 0)
                    {
                        // The key joins OrgId, LocationId and UserId of the logged-in user, not of
                        // the edited user.
                        cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + SessionHelper.SecuritySession.UserProfile.LocationId.ToString() + "_" + SessionHelper.SecuritySession.UserProfile.UserId.ToString() + "_LoadDropDownsLocationMaster");

                        _ = await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 1079, "Save", 0, "UserLocation(UserId) - " + UserObject.UserId.ToString());
                        return new JsonResult(clConnObj.DataTableToJSONArray(dsResult.Tables[0], false));
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error on save";
                        // Failure to save returns JSON 0, while a missing user returns the page
                        // itself.
                        return new JsonResult(0);
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Select User";
                    return Page();
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and answered with an empty JSON string.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

    }
}
