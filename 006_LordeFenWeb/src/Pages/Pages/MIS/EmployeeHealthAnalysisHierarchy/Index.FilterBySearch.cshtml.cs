/*
 * Runs the employee health-analysis search for this page and returns one page of results as JSON.
 * The client sends every filter as a single JSON string. The handler parses it and passes each
 * filter to the stored procedure as a typed parameter, along with the organisation and user from
 * the session profile. It then serialises one result table from the returned data set. Any failure
 * is logged and turned into an empty-string JSON reply.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthAnalysisHierarchy
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages runs this GET handler when the request's handler name is FilterBySearch. Obj
        /// must be a JSON object holding every property read below.
        /// </summary>
        public async Task<IActionResult> OnGetFilterBySearchAsync(string Obj)
        {
            try
            {
                // Because obj is dynamic over a JObject, a property missing from the JSON becomes
                // null, so the later .Value access throws and ends in the catch block.
                dynamic obj = JObject.Parse(Obj.ToString());

                // Org and user come from UserProfile, not from the request, which scopes results
                // to the signed-in session. Numeric filters are converted and then passed as
                // strings, so a value such as 12.7 for an Int filter becomes "13" after
                // Convert.ToInt32 rounding. The dates are formatted month/day/year and sent as
                // VarChar, so the procedure receives text in that order.
                DataSet ds = await clConnObj.getLongDataSetAsync(
                        "[sExamination].[pHealthAnalysisEmployeeGet]",
                        CommandType.StoredProcedure,
                        600,
                        clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, Convert.ToInt32(obj.MaINTypeId.Value).ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, Convert.ToInt32(obj.SetupGroupId.Value).ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, Convert.ToInt32(obj.SetupId.Value).ToString()),
                        clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, Convert.ToInt32(obj.HealthIndicatorId.Value).ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, Convert.ToInt32(obj.SectorId.Value).ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, Convert.ToInt32(obj.VerticalId.Value).ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, Convert.ToInt32(obj.CompanyGroupId.Value).ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, Convert.ToInt32(obj.EmployeeCompanyId.Value).ToString()),
                        clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, Convert.ToInt32(obj.LocationMainGroupId.Value).ToString()),
                        clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, Convert.ToInt32(obj.LocationSubGroupId.Value).ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, Convert.ToInt32(obj.LocationId.Value).ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, Convert.ToInt32(obj.StoreLocationId.Value).ToString()),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, Convert.ToInt32(obj.FunctionId.Value).ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, Convert.ToInt32(obj.DepartmentGroupId.Value).ToString()),
                        clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, Convert.ToInt32(obj.PageIndex.Value).ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, obj.EmployeeCode.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, obj.empLastName.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, obj.empFirstName.ToString()),
                        clConnObj.GetSqlParam("@rFromPercentage", SqlDbType.Decimal, Convert.ToDecimal(obj.FromPercentage.Value).ToString()),
                        clConnObj.GetSqlParam("@rToPercentage", SqlDbType.Decimal, Convert.ToDecimal(obj.ToPercentage.Value).ToString()),
                        clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, Convert.ToInt32(obj.TargetGroupId).ToString()),
                        clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, obj.PageSize.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, Convert.ToInt32(obj.DepartmentId).ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, obj.FromDate.ToString("MM/dd/yyyy")),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, obj.ToDate.ToString("MM/dd/yyyy"))
                        );

                // Only the second table of the data set is returned. If the procedure yields fewer
                // than two tables, indexing throws and the catch path replies instead.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[1], false));
            }
            catch (Exception ex)
            {
                // Logging with the exception object keeps the stack trace, which the empty reply
                // hides from the client.
                Serilog.Log.Error(ex, ex.Message);
                // The client gets a JSON empty string rather than an array, so callers must handle
                // both shapes.
                return new JsonResult("");
            }

        }
    }
}
