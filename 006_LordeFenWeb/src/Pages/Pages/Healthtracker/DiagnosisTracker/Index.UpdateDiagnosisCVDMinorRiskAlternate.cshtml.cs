/*
 * Razor Pages POST handler that forwards a diagnosis CVD minor-risk update to a stored procedure
 * and returns its first result table as JSON. It parses the posted body, takes the organisation id
 * from the session and four ids from the body, runs the procedure, writes an audit entry, then
 * serializes the result. Any exception is logged and answered with an empty JSON string.
 */
using System.Data;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using System.Text.Json;
using LordeFen.Portal;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker;

public partial class IndexModel : MasterPageModel
{

    public async Task<JsonResult> OnPostUpdateDiagnosisCVDMinorRiskAsync(object obj)
    {

        try
        {
            // A missing key yields null, so the following ToString throws and falls into the
            // catch.
            var jsonObj = Newtonsoft.Json.Linq.JObject.Parse(obj.ToString());
            // The organisation id comes from the session, never from the request body.
            var ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisTrackerCVDMinorRiskUpdate]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),

                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jsonObj["MainTypeId"].ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonObj["SetupGroupId"].ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jsonObj["SetupId"].ToString()),

                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jsonObj["StoreLocationId"].ToString())

                );
            // Runs only once the procedure call has completed without throwing.
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, 20353, "Update Diagnosis CVD Minor Risk", 0, "", 3, 2023, false, false);

            // Only the first table is returned; an empty dataset would throw here and be caught
            // below.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            // Failure gives an empty string, not an error status, so callers must check for it.
            return new JsonResult("");
        }
    }
}
