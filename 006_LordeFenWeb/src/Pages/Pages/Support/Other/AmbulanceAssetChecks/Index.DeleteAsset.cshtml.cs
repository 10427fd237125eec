/*
 * Handles a JSON POST that runs the stored procedure [sSupport].[pDeleteAmbulanceAsset] and then
 * writes an audit log entry. The body supplies the ambulance, year, month, flag and asset id,
 * while the organisation id comes from the session. Any exception gives an empty JSON result with
 * status 500.
 */
using Microsoft.AspNetCore.Authorization;

using Microsoft.AspNetCore.Hosting;

using Microsoft.AspNetCore.Http;

using Microsoft.AspNetCore.Mvc;

using Microsoft.AspNetCore.Routing;

using Microsoft.Data.SqlClient;

using Microsoft.Extensions.Configuration;

using Microsoft.Extensions.Localization;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

using LordeFen.Core.Common;







using LordeFen.Infrastructure.Helper;

using LordeFen.SessionHelper;

using LordeFen.Web;



using Serilog;

using SkiaSharp;

using System;


using System.ComponentModel.Design;

using System.Data;

using System.Data.Common;



using System.Net.Http;


using System.Text.Encodings.Web;

using System.Text.Json;

using System.Text.Json.Serialization;

using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        #region deleteasset

        public async Task<JsonResult> OnPostDeleteAsset([FromBody] object _str)
        {
            try
            {
                // The body is read as a dynamic JObject. A missing property yields null, so its
                // .Value throws and the request ends in the 500 path below.
                dynamic json = JObject.Parse(_str.ToString());
                // The organisation id is taken from SecuritySession rather than from the request
                // body.
                clConnObj.ExecuteNonQuerySQL("[sSupport].[pDeleteAmbulanceAsset]", clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, json.AmbulanceId.Value), clConnObj.GetSqlParam("@rYear", SqlDbType.Int, json.Year.Value), clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, json.Month.Value), clConnObj.GetSqlParam("@rflag", SqlDbType.Int, json.flag.Value.ToString()), clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, json.AssetId.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // The audit entry is written only after the procedure call returns. If auditing
                // throws, the procedure has already run but the client still gets 500.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(SecusrityModuleEnum.DeleteAmbulanceAsset), "Delete Ambulance Asset", 0, "Delete Ambulance Asset", (int)ActivityType.Edit, (int)ModuleEnum.LordeFenPlus, false);
            }
            catch (Exception ex)
            {
                // The full exception is logged, but the client gets only the status code.
                Log.Error(ex, ex.Message);
                // Failure returns an error status so the client does not treat it as success.
                return new JsonResult("") { StatusCode = StatusCodes.Status500InternalServerError };
            }

            // Success returns an empty JSON string with the default 200 status.
            return new JsonResult("");
        }


        #endregion
    }

    }
