/*
 * Handles a POST whose JSON body carries four setup identifiers, runs two stored procedures scoped
 * to the signed-in user's organisation, then writes an audit entry. Only the first procedure's
 * first result table is returned, as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel : MasterPageModel
    {
        
        public async Task<IActionResult> OnPostUpdateDiagnosisTracker([FromBody] dynamic obj)
        {
            try
            {
                #region
                // Re-parsing the body as a JObject gives dynamic access to its properties; a
                // missing property comes back null, so its ToString call throws and lands in the
                // catch.
                dynamic jsonobj =  JObject.Parse(obj.ToString());
                DataSet ds;
                    // The organisation id comes from the session rather than the request body.
                    ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisTrackerEmployeeUpdateALL]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jsonobj.MainTypeId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonobj.SetupGroupId.ToString()), clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jsonobj.SetupId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jsonobj.StoreLocationId.ToString()));
                DataSet dsBulk;
                // Takes the same parameters as the first call, plus the bit flag @rIsAll, passed
                // as the string "True".
                dsBulk = await clConnObj.getDataSetAsync("[sExamination].[pLSDTrackerEmployeeUpdateBulk]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jsonobj.MainTypeId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonobj.SetupGroupId.ToString()), clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jsonobj.SetupId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jsonobj.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rIsAll", SqlDbType.Bit, true.ToString()));
                // Runs only after both procedures succeed, so a failure in either skips the audit
                // entry.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20353, "Update Diagnosis ALL", 0, "", 3, 2023);
                #endregion

                // Throws into the catch if the procedure returns no tables.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // On any failure the client receives an empty-string JSON result.
                return new JsonResult(""); // Error message log
            }
        }
    }
}
