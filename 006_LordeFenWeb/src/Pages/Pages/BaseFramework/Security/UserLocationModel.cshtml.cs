/*
 * Saves which sites a user is mapped to from a posted JSON payload. The org and creating-user ids
 * come from the session, while the target user id and mapping XML come from the payload; all four
 * are passed to the [sSecurity].[pUserSiteAdd] stored procedure. A positive first result cell
 * counts as success: an audit entry is written and the first result table is returned as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security;

public partial class UserLocationModel : MasterPageModel
{
    public async Task<IActionResult> OnPostSiteUserLocation(object Obj)
    {
        try
        {
            // The payload must carry UserId and MappingXml; if either is absent, the ToString call
            // throws and the catch handles it.
            dynamic obj = JObject.Parse(Obj.ToString());
            DataSet RetDs = await clConnObj.getDataSetAsync("[sSecurity].[pUserSiteAdd]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, obj.UserId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rMapping", SqlDbType.NVarChar, obj.MappingXml.ToString()));
            // Success needs the first cell of the first row to parse as an integer above zero, so
            // a returned "0" or an empty table falls to the else branch.
            if (RetDs != null && RetDs.Tables[0].Rows.Count > 0 && Convert.ToInt32(RetDs.Tables[0].Rows[0][0].ToString()) > 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 1079, "SaveSite", 0, "UserSite(UserId) - " + obj.UserId.ToString());
                return new JsonResult(clConnObj.DataTableToJSONArray(RetDs.Tables[0], false));
            }
            else
            {
                TempData["ErrorMessage"] = "Error on save";
                // Callers tell outcomes apart by the response: a JSON array on success, 0 on a
                // failed save, and an empty string after an exception.
                return new JsonResult(0);
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
