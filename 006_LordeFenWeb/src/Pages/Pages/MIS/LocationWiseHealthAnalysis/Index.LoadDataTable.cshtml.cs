/*
 * Serves a POST that loads the location-wise health analysis grid. It parses a JSON filter string
 * from the client and passes each filter to a stored procedure as a typed SQL parameter, alongside
 * the organisation and user id from the signed-in session. It then returns the procedure's first
 * result table as a JSON array. Any failure along the way is logged, and the response becomes an
 * empty JSON string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using RouteAttribute = Microsoft.AspNetCore.Mvc.RouteAttribute;
using Newtonsoft.Json.Linq;
using Serilog;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Obj must be JSON object text holding every field read below. A null Obj, or any missing
        /// field, throws inside the try block and ends in the empty-string response.
        /// </summary>
        public async Task<IActionResult> OnPostLoadDataTable(string Obj)
        {
            try
            {
                // Reading through dynamic resolves each property by name at run time. The .Value
                // calls unwrap a JValue, and Convert can also take a JValue directly because it
                // implements IConvertible.
                dynamic jsonParams = JObject.Parse(Obj.ToString());
                // Each value is normalised through Convert and then handed over as a string. A
                // numeric JSON value is rounded to even, so 2.5 becomes 2 and 3.5 becomes 4, while
                // non-numeric text throws FormatException. The two date fields and the name and
                // code fields go through as raw text. OrgId and UserId come from the session
                // rather than the request.
                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pLocationWiseHealthAnalysisGet]", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, Convert.ToInt32(jsonParams.MaINTypeId.Value).ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, Convert.ToInt32(jsonParams.SetupGroupId.Value).ToString()),
                   clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, Convert.ToInt32(jsonParams.SetupId.Value).ToString()),
                   clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, Convert.ToInt32(jsonParams.HealthIndicatorId.Value).ToString()),
                   clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, Convert.ToInt32(jsonParams.SectorId.Value).ToString()),
                   clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, Convert.ToInt32(jsonParams.VerticalId.Value).ToString()),
                   clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, Convert.ToInt32(jsonParams.CompanyGroupId.Value).ToString()),
                   clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, Convert.ToInt32(jsonParams.EmployeeCompanyId.Value).ToString()),
                   clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, Convert.ToInt32(jsonParams.LocationMainGroupId.Value).ToString()),
                   clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, Convert.ToInt32(jsonParams.LocationSubGroupId.Value).ToString()),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, Convert.ToInt32(jsonParams.LocationId).ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, Convert.ToInt32(jsonParams.StoreLocationId.Value).ToString()),
                   clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, Convert.ToInt32(jsonParams.FunctionId.Value).ToString()),
                   clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, Convert.ToInt32(jsonParams.DepartmentGroupId.Value).ToString()),
                   clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, jsonParams.EmployeeCode.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, jsonParams.empLastName.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, jsonParams.empFirstName.ToString()),
                   clConnObj.GetSqlParam("@rFromPercentage", SqlDbType.Decimal, Convert.ToDecimal(jsonParams.FromPercentage.Value).ToString()),
                   clConnObj.GetSqlParam("@rToPercentage", SqlDbType.Decimal, Convert.ToDecimal(jsonParams.ToPercentage.Value).ToString()),
                   clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, Convert.ToInt32(jsonParams.DepartmentId).ToString()),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                   clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Int, Convert.ToInt32(jsonParams.IsActiveHealth).ToString()),
                   clConnObj.GetSqlParam("@rIsOPDSetup", SqlDbType.Int, Convert.ToInt32(jsonParams.IsOPDSetup).ToString()),
                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, jsonParams.FromDate.ToString()),
                   clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, jsonParams.ToDate.ToString())
                   );
                // Only the first result set is serialised. If the procedure returns no table, the
                // index throws and the catch handles it.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                // The full exception goes to the Serilog log, while the client receives no detail.
                Log.Error(ex, ex.Message);
                // The caller gets a JSON string instead of an array here, so client code must
                // treat that as "no data or failed".
                return new JsonResult("");
            }
        }

    }
}
