/*
 * Handles an AJAX POST that filters employee health-index parameter data. The JSON request body is
 * read as a dynamic object, and each filter field is bound to a parameter of a stored procedure
 * together with the signed-in user's organisation and user ids. The first result table comes back
 * to the client as a JSON array. The handler belongs to the partial IndexModel and relies on
 * clConnObj and SecuritySession from its base page model.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages calls this by convention when a POST request names the GetDetailTable
        /// handler, and it binds the posted JSON to str.
        /// </summary>
        public async Task<JsonResult> OnPostGetDetailTable(JObject str)
        {
            // Reading fields through a dynamic object means every property used below must be
            // present in the request, because calling .Value on a missing one fails at runtime
            // instead of sending a null parameter.
            dynamic objData = JObject.Parse(str.ToString());
            // The organisation and user ids come from the session rather than the request body.
            // Text filters pass their raw values, while the numeric and date fields are turned
            // into strings first. The dates go in as VarChar, so the procedure parses them, and
            // PageIndex selects which page of rows it returns.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisEmployeeParameterGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, objData.MaINTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, objData.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, objData.SetupId.Value.ToString()),
                clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, objData.HealthIndicatorId.Value.ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, objData.SectorId.Value.ToString()),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, objData.VerticalId.Value.ToString()),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, objData.CompanyGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, objData.EmployeeCompanyId.Value.ToString()),
                clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, objData.LocationMainGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, objData.LocationSubGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, objData.LocationId.Value.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, objData.StoreLocationId.Value.ToString()),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, objData.FunctionId.Value.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, objData.DepartmentGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, objData.PageIndex.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, objData.EmployeeCode.Value),
                clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, objData.fName.Value),
                clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, objData.lName.Value),
                clConnObj.GetSqlParam("@rFromPercentage", SqlDbType.Decimal, objData.FromPercentage.Value.ToString()),
                clConnObj.GetSqlParam("@rToPercentage", SqlDbType.Decimal, objData.ToPercentage.Value.ToString()),
                clConnObj.GetSqlParam("@rHealthIndexParameterId", SqlDbType.VarChar, objData.HealthIndexParameterId.Value.ToString()),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, objData.DepartmentId.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, objData.EmployeeType.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, objData.EmployeeTypeGroup.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, objData.EmployeeSubType.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, objData.FromDate.Value.ToString()),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, objData.ToDate.Value.ToString()));
            // Only the first table of the DataSet is turned into JSON, so any later result sets
            // are dropped, and a result with no tables makes this indexing throw.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
    }
}
