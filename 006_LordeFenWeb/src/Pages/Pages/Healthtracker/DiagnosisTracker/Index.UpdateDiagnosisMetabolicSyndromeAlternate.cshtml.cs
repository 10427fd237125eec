/*
 * Saves the metabolic syndrome setting for the posted main type, setup group, setup and store
 * location through a stored procedure. It then writes an audit entry and returns the procedure's
 * first result table as JSON. Any failure is logged and answered with an empty string.
 */
#region Using
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;
#endregion
namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel : MasterPageModel
    {
        #region Update Diagnosis Metabolic Syndrome
        public async Task<JsonResult> OnPostUpdateDiagnosisMetabolicSyndromeAsync(object obj)
        {
            try
            {
                // The body must be a JSON object. A missing property gives a null member, so its
                // ToString throws and lands in the catch.
                dynamic parameters = JObject.Parse(obj.ToString());

                // The org id comes from the session, not the request.
                DataSet dsResult = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisTrackerMetabolicSyndromeUpdate]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, parameters.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, parameters.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, parameters.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, parameters.StoreLocationId.ToString()));
                // This runs only after the procedure succeeds. If it throws, the update is already
                // saved but the caller gets an empty string.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)AuditActivity.ActivityTote.ActivityLog, "Update Diagnosis Metabolic Syndrome", 0, "", (int)LordeFen.Infrastructure.Helper.AuditHelper.AuditTrailTypeEnum.Add, (int)LordeFen.Infrastructure.Helper.AuditHelper.PageTypeEnum.Find_A_Doctor, false, false, null);
                return new JsonResult(clConnObj.DataTableToJSON(dsResult.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers must tell this empty string apart from a row result.
                return new JsonResult("");
            }
        }
        #endregion

    }
}
