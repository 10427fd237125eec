/*
 * Deletes stock for a location and sub-location: it reads two ids and a flag from a JSON body,
 * runs a stored procedure only when the user has a session id, logs an audit entry before and
 * after, and answers 1.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDeleteStock([FromBody] object str)
        {
            // The untyped body is parsed as text so its properties can be read dynamically;
            // int.Parse throws if an id is not numeric text.
            dynamic data = JObject.Parse(str.ToString());
            int LocationId = int.Parse(data.LocationId.Value);
            int SubLocationId = int.Parse(data.SubLocationId.Value);
            var flag = data.flag.Value;

            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20459, "Delete", 0, "Start Delete Stock.", 3, 2023);
                // The flag goes to the bit parameter as its string form.
                clConnObj.ExecuteNonQuerySQL("[sTool].[pSubLocationStockDelete]", clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId), clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.Int, SubLocationId), clConnObj.GetSqlParam("@rFlag", SqlDbType.Bit, flag.ToString()));
            }

            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20459, "Delete", 0, "", 3, 2023);
            }

            // Returns 1 even when no session id existed and nothing was deleted.
            return new JsonResult(1);
        }
    }
}
