/*
 * Runs the CVD major risk update stored procedure for the posted ids under the signed-in user's
 * organisation, writes an audit entry and returns the first result table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Infrastructure.Helper;
using System.Data;
namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel(IDiagnosisTrackerService _service,
        IGroupService _Groupservice, ISetupService _service2, IForCustomDropDownService serviceOptionList) : MasterPageModel
    {

        public async Task<JsonResult> OnPostCVDMajorRiskUpdate(object obj)
        {
            try
            {
                // If a property such as SetupId is missing from the posted body, calling ToString
                // on it throws, and the catch handles it.
                dynamic json = JObject.Parse(obj.ToString());

                // The organisation id comes from the session rather than the request.
                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisTrackerCVDMajorRiskUpdate]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, json.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, json.SetupGroupId.ToString()),
                          clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, json.SetupId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, json.StoreLocationId.ToString())

                        );
                // The audit is written after the procedure succeeds. If it throws, the caller gets
                // the empty result even though the procedure already ran.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Application.DTO.Common.Enum.AuditActivities.LogAuditActivity, "Update Diagnosis CVD Major Risk", 0, "", (int)LordeFen.Application.DTO.Common.Enum.FormCodes.HealthTracker, 2023);
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure returns an empty JSON string instead of an error status.
                return new JsonResult("");
            }
        }

    }

}
