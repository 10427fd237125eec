/*
 * Saves one ambulance's asset-check parameters for a given year and month. It parses the posted
 * JSON, passes its AmbulanceId, Year, Month and str values, along with the session's organisation
 * id, to a stored procedure, then writes an audit entry. It returns an empty JSON result, with
 * status 500 if any step throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSaveParameters([FromBody] object _str)
        {
            try
            {
                // Members are read dynamically, so a field missing from the body makes its .Value
                // access throw, which ends in the catch block.
                dynamic _dyjsonStr = JObject.Parse(_str.ToString());
                clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveAssetParameters]",
                    clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, _dyjsonStr.AmbulanceId.Value),
                    clConnObj.GetSqlParam("@rYear", SqlDbType.Int, _dyjsonStr.Year.Value),
                    clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, _dyjsonStr.Month.Value),
                    clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, _dyjsonStr.str.Value)
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // The audit entry is written only once the procedure call has returned without an
                // exception, and it passes 0 as the entity id.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                        ActivityLogging.ActivityLogActivities.AmbulanceAssetCheck, "Save", 0, LogEntityNames.Asset, ActivityLogging.ActivityLogPageGroup.Support);   
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Same body as success, but the status code tells the client the save failed.
                return new JsonResult("") { StatusCode = StatusCodes.Status500InternalServerError };
            }
        }
    }
}
