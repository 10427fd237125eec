
/*
 * Serves a Razor Pages GET handler that reads a JSON filter object from the query, runs the
 * diagnosis-analysis details stored procedure with those filters and the signed-in user's
 * organisation, and returns the first result table as JSON text. The page model's clConnObj does
 * both the database call and the table-to-JSON conversion, and SecuritySession's UserProfile
 * supplies the organisation id. Any failure is logged and becomes an empty-string result.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;


using LordeFen.Core.Common;


using LordeFen.SessionHelper;

using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using System.ComponentModel.Design;
using LordeFen.Portal;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.IdentityModel.Tokens;
using DocumentFormat.OpenXml.InkML;
using System.Dynamic;
using Microsoft.IdentityModel;
using Serilog;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Razor Pages binds this to the handler named DiagnosisalanysisDetailsGet, reached by a
        /// GET whose _str query value carries the filter JSON.
        /// </summary>
        public async Task<JsonResult> OnGetDiagnosisalanysisDetailsGetAsync(string? searchTerm = "", string? startDate = "", string? endDate = "", string? triggerStatus = "", string? _str = "")
        {
            // Stays empty unless both the procedure call and the conversion succeed.
            string result = "";
            try
            {


                // Every property read below must exist in _str, because a missing one is null and
                // calling .Value on it throws into the catch; a null or malformed _str fails the
                // same way. For example, {"MaINTypeId":2,...} makes obj.MaINTypeId.Value the long
                // 2.
                dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());
                // The organisation id is taken from the session, not from the request. The dates
                // are passed as the raw strings from the JSON, typed VarChar.
                DataSet dataSet = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisAnalysisDetailsGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMaINTypeId", System.Data.SqlDbType.Int, obj.MaINTypeId.Value),

                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),

                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, obj.SetupGroupId.Value),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, obj.SetupId.Value),
                    clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, obj.SectorId.Value),


                    clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, obj.VerticalId.Value),

                    clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, obj.CompanyGroupId.Value),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, obj.EmployeeCompanyId.Value),
                    clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, obj.LocationMainGroupId.Value),

                    clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, obj.LocationSubGroupId.Value),

                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, obj.LocationId.Value),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, obj.StoreLocationId.Value),
                    clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, obj.FunctionId.Value),

                    clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, obj.DepartmentGroupId.Value),
                    clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, obj.DepartmentId.Value),
                    clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, obj.EmployeeCode.Value),
                    clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.VarChar, obj.empLastName.Value),
                    clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.VarChar, obj.empFirstName.Value),
                    clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.VarChar, obj.fromDate.Value),
                    clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.VarChar, obj.toDate.Value),
                    clConnObj.GetSqlParam("@rColumnName", System.Data.SqlDbType.VarChar, obj.ColumnName.Value),
                    clConnObj.GetSqlParam("@rMasterId", System.Data.SqlDbType.Int, obj.MasterId.Value),
                    clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.NVarChar, obj.TargetGroupId.Value),
                    clConnObj.GetSqlParam("@rmtype", System.Data.SqlDbType.Int, obj.TypeId.Value)

                );

                // Only the first table of the returned set is used, and a set with no tables
                // throws into the catch.
                result = clConnObj.DataTableToJSON(dataSet.Tables[0]);

            }
            catch (Exception ex)
            {

                // Logs the full exception through Serilog's static logger before the client gets
                // an empty result.
                Log.Error(ex, ex.Message);
                // To the caller, a failure looks only like this empty string.
                return new JsonResult("");
            }
            // JsonResult serializes the string itself, so the client receives the table JSON as a
            // quoted JSON string and must parse it a second time.
            return new JsonResult(result);
        }
    }
}
