/*
 * Saves one ambulance's medicine check for a given year and month. The posted JSON is parsed, and
 * its fields go to a stored procedure together with the caller's organisation. An audit entry is
 * then written, and an empty JSON result is returned.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSaveMedicines([FromBody] object _str)
        {

            try
            {
                // Parsing the body's text makes each field reachable by name; if a field is
                // absent, its .Value fails in the call below and control goes to the catch.
                dynamic str = JObject.Parse(_str.ToString());

                clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveAssetMedicine]",
                    clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, str.AmbulanceId.Value),
                    clConnObj.GetSqlParam("@rYear", SqlDbType.Int, str.Year.Value),
                    clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, str.Month.Value),
                    clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, str.str.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );
                // The audit entry is written only once the procedure call has returned without
                // throwing.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9097, "Save", 0, "Medicine", 3, 2023);

                return new JsonResult("");


            }
            catch (Exception e)
            {
                // Parse, database and audit failures all end here, answering with an empty
                // result and an error status.
                Log.Error(e, e.Message);
                return new JsonResult("") { StatusCode = 500 };
            }
        }

    }
}
