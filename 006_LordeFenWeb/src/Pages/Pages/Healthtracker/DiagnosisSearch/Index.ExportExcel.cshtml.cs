/*
 * Runs the diagnosis search procedure with the posted filters, writes an export audit entry, hands
 * the result set to the shared export controller, and returns both the rows and the export outcome
 * as JSON. Organisation and user ids come from the signed-in session, and every other filter comes
 * from the posted body. The steps run in a fixed order inside one try block: query, audit, export,
 * reply. A failure at any step skips the steps after it and ends in a success=false reply.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using System.Data;
using Serilog;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        [Authorize]

        public async Task<IActionResult> OnPostExportExcelAsync([FromBody] dynamic str)
        {
            // Any exception is caught below, logged and turned into a success=false JSON reply.
            // This covers bad JSON, a missing filter, the query, the audit write and the export.
            try
            {
                // The bound body is turned back into text and parsed again, so the filters can be
                // read as dynamic properties. Each property read below must exist in the posted
                // JSON, or the access throws and the catch block answers.
                dynamic searchObject = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
                // The screen builds no condition of its own: no text from the request is run as SQL.
                DataSet result = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisSearchListGetWithMail]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, searchObject.MainType.Value), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, searchObject.SetupGroupId.Value), clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, searchObject.SetupId.Value), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, searchObject.SectorId.Value), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, searchObject.VerticalId.Value), clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, searchObject.CompanyGroupId.Value), clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, searchObject.EmployeeCompanyId.Value), clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, searchObject.LocationMainGroupId.Value), clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, searchObject.LocationSubGroupId.Value), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, searchObject.LocationId.Value), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, searchObject.StoreLocationId.Value), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, searchObject.FunctionId.Value), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, searchObject.DepartmentGroupId.Value), clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, searchObject.EmployeeCode.Value), clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, searchObject.empLastName.Value), clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, searchObject.empFirstName.Value), clConnObj.GetSqlParam("@rSqlColdition", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, searchObject.DepartmentId.Value), clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, searchObject.TargetGroupId.Value), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rManualCondition", SqlDbType.VarChar, searchObject.ManualCondition.Value));
                // The audit entry is written only after the query has returned, so a failed query
                // leaves no export record.
                if (SecuritySession.UserProfile != null)
                {
                    // The activity is recorded against the session's organisation, user and
                    // session, with fixed screen, activity type and result values and an empty
                    // reference.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(orgId: SecuritySession.UserProfile.OrgId,
                                                       userId: SecuritySession.UserProfile.UserId,
                                                       sessionId: SecuritySession.UserProfile.SessionId,
                                                       screenId: 20453,
                                                       action: "Export",
                                                       recordId: 0,
                                                       referenceNo: "",
                                                       activityTypeId: 3,
                                                       result: 2023,
                                                       isAddEditViewLog: false,
                                                       isCrew: false);
                }
                // A new export controller is built for each request from the page's connection
                // string, settings, hub context, configuration and context accessor.
                var _ExamController = new CommonExportController(connectionString: strConnectionString, appSetting: appSetting, hubContext: hubContext, _Configuration, _ContextAccessor);

                // The whole DataSet is passed on, tagged with the session's organisation, current
                // screen, user and user source type.
                CommonExportController.ExportResult res = await _ExamController.InitiateExcelExportAsyncForDiagnosis(
                                                                            result,
                                                                            SecuritySession.UserProfile.OrgId,
                                                                            SecuritySession.UserProfile.CurrentScreenId, 
                                                                            "Export",
                                                                            SecuritySession.UserProfile.UserId,
                                                                            SecuritySession.UserProfile.UserSourceTypeId
                                                                        );

                // Tables[0] must exist, or this line throws into the catch.
                return new JsonResult(new
                {
                    success = true,
                    data = clConnObj.DataTableToJSONArray(result.Tables[0]),
                    ExportResult = res
                });
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, and the reply below still passes ex.Message
                // to the client.
                Log.Error(ex, ex.Message);
                // Error replies use the keys success, message and error, which differ from the
                // keys the grid-load handler uses for its failures.
                return new JsonResult(new
                {
                    success = false,
                    message = "An error occurred while processing the request.",
                    error = ex.Message
                });
            }
        }
    }
}
