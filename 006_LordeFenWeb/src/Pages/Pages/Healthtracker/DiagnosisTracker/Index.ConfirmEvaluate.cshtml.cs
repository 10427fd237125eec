/*
 * Takes a JSON body of ids, runs a stored procedure that updates the diagnosis NCD risk for the
 * signed-in user's organisation, records an audit entry, and returns the procedure's first result
 * table as JSON.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Serilog;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostConfirmEvaluate([FromBody] object obj)
        {
            try
            {
                // Dynamic access on the parsed JObject means a missing property yields null, so
                // the ToString calls below throw and fall into the catch.
                dynamic oJsonObject = Newtonsoft.Json.Linq.JObject.Parse(obj.ToString());

                // OrgId comes from the session rather than the request body.
                System.Data.DataSet ds = await this.clConnObj.getDataSetAsync("[sExamination].[pDiagnosisTrackerNCDRiskUpdate]", System.Data.CommandType.StoredProcedure, this.clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), this.clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.BigInt, oJsonObject.MainTypeId.ToString()), this.clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.BigInt, oJsonObject.SetupGroupId.ToString()), this.clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.BigInt, oJsonObject.SetupId.ToString()), this.clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, oJsonObject.StoreLocationId.ToString()));

                // Audit Log
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20353, "Update Diagnosis NCD's Risk", 0, "", 3, 2023, false, false, null);

                // Only the first table is returned; if the procedure returns none, indexing throws
                // and the catch handles it.
                return new JsonResult(this.clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any failure reaches the client as an empty JSON string rather than an error
                // status.
                return new JsonResult("");
            }
        }
    }
}
