/*
 * Serves a GET request that runs the diagnosis search with values and mail details, writes an
 * export audit entry, and starts an Excel export of the result. It returns the rows and the export
 * result together. Organisation and user ids come from the session, and the other filters come
 * from the JSON in str. After parsing, the query, audit, export and reply run in that order inside
 * a try block, and a failure at any step returns a success=false reply.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// As a GET handler, it receives the filter JSON as str from the query string or route
        /// values, not from a request body.
        /// </summary>
        public async Task<JsonResult> OnGetGridLoadAsync(string str)
        {
            // Parsing happens before the try block, so malformed JSON or a null str throws out of
            // the handler instead of producing the success=false reply.
            dynamic param = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            try
            {
                // This call passes the configured LongCommandTimeOut, unlike the plain
                // getDataSetAsync used by the export and list handlers.
                DataSet dsResult = await clConnObj.getLongDataSetAsync(
                    "[sExamination].[pDiagnosisSearchListGetWithValueWithMail]", System.Data.CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                    clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, param.MainType.Value),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, param.SetupGroupId.Value),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, param.SetupId.Value),
                    clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, param.SectorId.Value),
                    clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, param.VerticalId.Value),
                    clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, param.CompanyGroupId.Value),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, param.EmployeeCompanyId.Value),
                    clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, param.LocationMainGroupId.Value),
                    clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, param.LocationSubGroupId.Value),
                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, param.LocationId.Value),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, param.StoreLocationId.Value),
                    clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, param.FunctionId.Value),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, param.DepartmentGroupId.Value),
                    clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, param.EmployeeCode.Value),
                    clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.NVarChar, param.empLastName.Value),
                    clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.NVarChar, param.empFirstName.Value),
                    // The screen builds no condition of its own: no text from the request is run as SQL.
                    clConnObj.GetSqlParam("@rSqlColdition", System.Data.SqlDbType.NVarChar, ""),
                    clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, param.DepartmentId.Value),
                    clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, param.TargetGroupId.Value),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rManualCondition", System.Data.SqlDbType.NVarChar, param.ManualCondition.Value)
                );
                // The audit entry is written only when a profile is present and only after the
                // query has succeeded.
                if (SecuritySession.UserProfile != null)
                {
                    // This uses the short overload that takes only organisation, user, session,
                    // screen and action, unlike the export handler's named-argument call.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20453, "Export");
                }
                // The export controller is created for each request from the page's connection
                // string, settings, hub context, configuration and context accessor.
                var _commonExportController = new CommonExportController(strConnectionString, appSetting, hubContext, _Configuration, _ContextAccessor);

                // The full result set goes to the same diagnosis export routine the export handler
                // uses, tagged with the session's organisation, screen, user and user source type.
                var exportResult = await _commonExportController.InitiateExcelExportAsyncForDiagnosis(
                    dsResult,
                    SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.CurrentScreenId,
                    "Export",
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.UserSourceTypeId
                );

                // On success, data holds the first table as a JSON array and _export holds the
                // export result.
                return new JsonResult(
                    new { success = true, data = clConnObj.DataTableToJSONArray(dsResult.Tables[0]), _export = exportResult }
                );
            }
            catch (Exception ex)
            {
                // The full exception is written to the log before the reply is built.
                Log.Error(ex, ex.Message);
                // On failure, data holds a fixed message and msg holds the exception text, so
                // callers must check success before treating data as rows.
                return new JsonResult(new { success = false, data = "An error occurred while processing the request.", msg = ex.Message });
            }
        }

    }
}
