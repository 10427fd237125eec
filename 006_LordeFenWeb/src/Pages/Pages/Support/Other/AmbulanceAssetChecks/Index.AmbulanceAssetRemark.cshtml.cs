/*
 * Handles a Razor Pages POST that reads ambulance, period, asset and remark values from a JSON
 * body, writes an audit entry, then runs a stored procedure and returns its single scalar result
 * as JSON. Any exception is logged and answered with an empty-string JSON result.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostAmbulanceAssetRemark([FromBody] JObject _str)
        {
            try
            {
                // Reparsing into a dynamic object lets fields be read by name; a missing field
                // gives null, so its .Value access throws and control goes to the catch.
                dynamic o = JObject.Parse(_str.ToString());
                // The audit entry is awaited before the query, so it is recorded even if the query
                // then fails.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9097, "Ambulance Remark Get", 0, "Ambulance Remark", 3, 2023, false, false, null);
                // The organisation id comes from the session rather than the request body.
                var queryResult = await this.clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAmbulanceAssetRemarkGet]", CommandType.StoredProcedure, this.clConnObj.GetSqlParam("@rAmbulanceId", System.Data.SqlDbType.Int, o.AmbulanceId.Value), this.clConnObj.GetSqlParam("@rYear", System.Data.SqlDbType.Int, o.Year.Value), this.clConnObj.GetSqlParam("@rMonth", System.Data.SqlDbType.Int, o.Month.Value), this.clConnObj.GetSqlParam("@rflag", System.Data.SqlDbType.Int, o.flag.Value.ToString()), this.clConnObj.GetSqlParam("@rAssetId", System.Data.SqlDbType.Int, o.AssetId.Value.ToString()), this.clConnObj.GetSqlParam("@rDayRemark", System.Data.SqlDbType.Int, o.DayRemark.Value.ToString()), this.clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(queryResult);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
    }
}
