/*
 * Saves a remark posted as JSON for an ambulance asset in a given year and month, then records an
 * audit entry. The body is parsed dynamically, and its fields are passed with the session's
 * organisation and user ids to a stored procedure. The saved flag lets the error handler tell a
 * failed write, which returns status 500, from a failure after the write, which still succeeds.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using Serilog;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSaveAmbulanceRemark([FromBody] object _str)
        {
            bool saved = false;
            try
            {
                // Fields are read dynamically while the procedure arguments are built, so a
                // missing or malformed property throws before anything is written.
                dynamic data = JObject.Parse(_str.ToString());

                clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveAmbulanceAssetRemark]",
                   clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, data.AmbulanceId.Value),
                   clConnObj.GetSqlParam("@rYear", SqlDbType.Int, data.Year.Value),
                   clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, data.Month.Value),
                   clConnObj.GetSqlParam("@rflag", SqlDbType.Int, data.flag.Value.ToString()),
                   clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, data.AssetId.Value.ToString()),
                   clConnObj.GetSqlParam("@rDayRemark", SqlDbType.Int, data.DayRemark.Value.ToString()),
                   clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, data.Remark.Value),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
               );
                // Set only after the procedure call returns, so any later exception means the
                // remark is already stored.
                saved = true;

                // Awaited after the write, so a failure here cannot undo the saved remark.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                SecuritySession.UserProfile.UserId,
                SecuritySession.UserProfile.SessionId,
                9097,
                "Save Ambulance Remark",
                0, "Save Ambulance Remark",
                3,
                2023,
                false, false);
            }
            catch (Exception ex)
            {
                // Parse, database and audit exceptions are logged here; only audit exceptions are swallowed.
                Log.Error(ex, ex.Message);
                // A parse or database failure leaves saved false and returns 500; an audit failure
                // falls through to the normal response.
                if (!saved)
                {
                    return new JsonResult("") { StatusCode = 500 };
                }
            }
            // The empty result is returned when the save succeeded.
            return new JsonResult("");
        }

    }
}
