/*
 * Saves one month of asset checks for an ambulance from a posted JSON body. It passes the
 * ambulance, year, month and string value, plus the session user's organisation and user id, to a
 * stored procedure, then writes an audit entry. Success and failure both return an empty JSON
 * string and differ only by status code.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSaveAssets([FromBody] object _str)
        {
            try
            {
                // The body is re-parsed from its string form. A missing property gives null, so
                // its .Value access throws and the request ends in the catch.
                dynamic jsonData = JObject.Parse(_str.ToString());
                clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveAmbulanceAssets]",
                    clConnObj.GetSqlParam("@rAmbulanceId", System.Data.SqlDbType.Int, jsonData.AmbulanceId.Value),                  
                    clConnObj.GetSqlParam("@rYear", System.Data.SqlDbType.Int, jsonData.Year.Value),
                    clConnObj.GetSqlParam("@rMonth", System.Data.SqlDbType.Int, jsonData.Month.Value),
                    clConnObj.GetSqlParam("@rStr", System.Data.SqlDbType.NVarChar, jsonData.str.Value),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                );

                // The audit entry is written only after the procedure call returns without
                // throwing.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
              (int)AuditActivityType.SaveUpdateDelete, "Save", 0, "Ambulance Vehicle Parameter List", (int)Infrastructure.Constants.Module.PatientRecords, (int)Infrastructure.Constants.Feature.Fitness, false);

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Errors from parsing, the procedure or the audit call all end up here.
                Log.Error(ex, ex.Message);
                // Failure returns an empty result with an error status code.
                return new JsonResult("") { StatusCode = 500 };
            }
        }
    }
}
