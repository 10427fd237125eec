/*
 * Handles a Razor Pages POST that runs a filtered, paged stored-procedure query over employee
 * health-index parameter data and returns one result table as JSON. The client sends its filters
 * as a JSON string, which is parsed into a dynamic object. Each filter becomes a stored procedure
 * parameter, alongside the organisation and user ids taken from the session. The resulting
 * DataSet's second table is then serialised through the clConnObj helper inherited from
 * MasterPageModel.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using System.Data;


namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages routes a POST with handler=GetData here; str must be JSON text holding every
        /// filter key read below.
        /// </summary>
        public async Task<JsonResult> OnPostGetDataAsync(string str)
        {
            // Invalid JSON makes JObject.Parse throw, and a missing key yields null, so its later
            // .Value access throws.
            dynamic @params = JObject.Parse(str.ToString());
            // OrgId and UserId come from the session rather than the client. Most values go
            // through .Value.ToString(), but EmployeeCode is passed as the token itself. The keys
            // EmployeeType, EmployeeTypeGroup and EmployeeSubType feed parameters whose names end
            // in Id or GoupId.
            DataSet dslist = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisEmployeeParameterGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, @params.MaINTypeId.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, @params.SetupGroupId.Value.ToString()), clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, @params.HealthIndicatorId.Value.ToString()),
                               clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, @params.SectorId.Value.ToString()), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, @params.VerticalId.Value.ToString()), clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, @params.CompanyGroupId.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, @params.EmployeeCompanyId.Value.ToString()), clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, @params.LocationMainGroupId.Value.ToString()), clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, @params.LocationSubGroupId.Value.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, @params.LocationId.Value.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, @params.StoreLocationId.Value.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, @params.FunctionId.Value.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, @params.DepartmentGroupId.Value.ToString()), clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, @params.PageIndex.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, @params.EmployeeCode), clConnObj.GetSqlParam("@rFromPercentage", SqlDbType.Decimal, @params.FromPercentage.Value.ToString()), clConnObj.GetSqlParam("@rToPercentage", SqlDbType.Decimal, @params.ToPercentage.Value.ToString()), clConnObj.GetSqlParam("@rHealthIndexParameterId", SqlDbType.NVarChar, @params.HealthIndexParameterId.Value.ToString()),
                               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, @params.DepartmentId.Value.ToString()),
                               clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, @params.EmployeeType.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, @params.EmployeeTypeGroup.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, @params.EmployeeSubType.Value.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

            // Only the second result set is returned, so the procedure must produce at least two
            // tables or the index throws.
            return new JsonResult(clConnObj.DataTableToJSON(dslist.Tables[1]));
        }
    }
}
