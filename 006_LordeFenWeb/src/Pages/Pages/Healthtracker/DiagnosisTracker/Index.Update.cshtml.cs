/*
 * Razor Pages handler for a posted update: it reads four ids from the JSON body and runs two
 * stored procedures in turn, both scoped to the session user's organisation. It then writes an
 * audit entry and returns the first procedure's first table as JSON. Any failure is logged and
 * answered with an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostUpdate([FromBody] object obj)
        {
            try
            {
                // The body is parsed again as a JObject so fields can be read dynamically; if a
                // field is missing, its ToString call below throws and control goes to the catch.
                dynamic aData = JObject.Parse(obj.ToString());
                DataSet dsReturn = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisTrackerEmployeeUpdate]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, aData.MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, aData.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, aData.SetupId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, aData.StoreLocationId.ToString()));

                // Runs only after the first procedure completes, with the same five parameters
                // plus a bit flag passed as false.
                DataSet dsBulkReturn = await clConnObj.getDataSetAsync("[sExamination].[pLSDTrackerEmployeeUpdateBulk]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, aData.MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, aData.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, aData.SetupId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, aData.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rIsAll", SqlDbType.Bit, false.ToString()));

                // Audit logging happens only after both procedures succeed; if it throws, the
                // updates have already run but the caller still gets an empty result.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20353, "Update Diagnosis", 0, "", 3, 2023);

                // Only table 0 of the first call's DataSet is returned.
                return new JsonResult(clConnObj.DataTableToJSON(dsReturn.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client sees an empty string rather than an error status.
                return new JsonResult("");
            }
        }
    }
}
