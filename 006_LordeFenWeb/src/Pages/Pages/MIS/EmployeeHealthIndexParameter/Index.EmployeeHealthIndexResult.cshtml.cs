/*
 * Adds a JSON POST handler to the IndexModel page that runs a health-index query and starts an
 * Excel export from its result. The request body supplies the filters and page index, while the
 * organisation and user come from SecuritySession. The handler fills a DataSet through clConnObj,
 * hands the whole DataSet to a CommonExportController built from the page's shared connection
 * string, settings, hub context, configuration and context accessor, then returns the first table
 * and the export outcome together. The query must finish before the export starts, because the
 * export works on that same DataSet.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.SignalR;
using LordeFen.SessionHelper;
using LordeFen.Web.Hubs;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Controllers;
using ClosedXML.Excel;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// JSON POST handler "EmployeeHealthIndexResult". It reads one page of health-index results for
        /// the user's organisation, starts an Excel export of them, and returns the rows together
        /// with the export outcome.
        /// </summary>
        public async Task<JsonResult> OnPostEmployeeHealthIndexResultAsync([FromBody] dynamic jsonData)
        {
            // Any failure below is caught, including reading a property the request body lacks:
            // the dynamic lookup yields null, and the following .Value then throws a runtime
            // binder exception.
            try
            {
                // jsonData is dynamic, so jdata is dynamic too. Each jdata.X therefore resolves to
                // a JToken at runtime, and .Value reads the raw value inside it.
                var jdata = JObject.Parse(jsonData.ToString());
                // OrgId and UserId come from the session, so the request cannot pick them. Most
                // values are turned into strings before GetSqlParam, for example PageIndex 2
                // becomes "2". EmployeeCode, fName and lName are passed as their raw values, and
                // the dates are sent as VarChar text.
                DataSet dsData = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisEmployeeParameterGetWithMail]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMaINTypeId", System.Data.SqlDbType.Int, jdata.MaINTypeId.Value.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, jdata.SetupGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, jdata.SetupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rHealthIndicatorId", System.Data.SqlDbType.Int, jdata.HealthIndicatorId.Value.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, jdata.SectorId.Value.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, jdata.VerticalId.Value.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, jdata.CompanyGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, jdata.EmployeeCompanyId.Value.ToString()),
                    clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, jdata.LocationMainGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, jdata.LocationSubGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, jdata.LocationId.Value.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, jdata.StoreLocationId.Value.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, jdata.FunctionId.Value.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, jdata.DepartmentGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@PageIndex", System.Data.SqlDbType.Int, jdata.PageIndex.Value.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, jdata.EmployeeCode.Value),
                    clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.VarChar, jdata.fName.Value),
                    clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.VarChar, jdata.lName.Value),
                    clConnObj.GetSqlParam("@rFromPercentage", System.Data.SqlDbType.Decimal, jdata.FromPercentage.Value.ToString()),
                    clConnObj.GetSqlParam("@rToPercentage", System.Data.SqlDbType.Decimal, jdata.ToPercentage.Value.ToString()),
                    clConnObj.GetSqlParam("@rHealthIndexParameterId", System.Data.SqlDbType.VarChar, jdata.HealthIndexParameterId.Value.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, jdata.DepartmentId.Value.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, jdata.EmployeeType.Value.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGoupId", System.Data.SqlDbType.Int, jdata.EmployeeTypeGroup.Value.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", System.Data.SqlDbType.Int, jdata.EmployeeSubType.Value.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.VarChar, jdata.FromDate.Value.ToString()),
                    clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.VarChar, jdata.ToDate.Value.ToString()));
                // A new controller is built for every request, with the page's own connection
                // string, settings, SignalR hub context, configuration and HTTP context accessor.
                var commonExportController = new LordeFen.Web.Controllers.CommonExportController(strConnectionString, appSetting, hubContext, _Configuration, _ContextAccessor);
                // The full DataSet goes to the export, together with the session's org, current
                // screen, user and user source type, and the fixed label "Export".
                var exportResult = await commonExportController.InitiateExcelExportAsyncForHealthIndex(dsData, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.CurrentScreenId, "Export", SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.UserSourceTypeId);
                // Only a StatusCode of 0 is rewritten here. Any other code reaches the client
                // exactly as the export returned it.
                if (exportResult.StatusCode == 0)
                {
                    // Replaces the result with a fresh one, so whatever message came back with
                    // code 0 is dropped and the client sees an empty Message.
                    exportResult = new LordeFen.Web.Controllers.CommonExportController.ExportResult { StatusCode = 0, Message = "" };
                }
                // status is true only when the export returned 1. Only Tables[0] becomes rows, so
                // a DataSet with no tables throws here and ends in the catch below.
                return new JsonResult(new { status = exportResult.StatusCode == 1, result = clConnObj.DataTableToJSONArray(dsData.Tables[0], false), mes = exportResult });
            }
            catch (Exception ex)
            {
                // Logs the full exception through Serilog's static logger before building the
                // error response.
                Serilog.Log.Error(ex, ex.Message);
                // The error shape differs from the success shape: it uses "message" and "error"
                // keys, with no "result" or "mes".
                return new JsonResult(new { status = false, message = "An error occurred while processing the request.", error = ex.Message });
            }
        }
    }
}
