/*
 * Serves a Search post for the employee health-index page. It parses a JSON filter string, passes
 * its values to a stored procedure together with the session's organisation and user IDs, and
 * returns the first result table as a JSON array. Database access goes through the clConnObj
 * helper, and user context comes from SecuritySession.
 */
using System.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages runs this handler for POST requests whose handler name is Search. The str
        /// argument must be JSON object text; a null str throws before any query runs.
        /// </summary>
        public async Task<JsonResult> OnPostSearchAsync(string str)
        {
            // Each filter is read dynamically as a JToken. If a key the next call reads is absent,
            // the call fails at runtime instead of sending a default value.
            dynamic jsString = JObject.Parse(str.ToString());
            // OrgId and UserId come from the session profile, not from the JSON. Several keys map
            // to differently named parameters: fName and lName become the first and last name, and
            // EmployeeType becomes @rEmployeeTypeId. HealthIndexParameterId is sent as VarChar,
            // unlike the other IDs. PageIndex 1 arrives as "1".
            DataSet dsResult = await clConnObj.getDataSetAsync("[sExamination].[prc_GetHealthAnalysisEmployeeExport]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMaINTypeId", System.Data.SqlDbType.Int, jsString.MaINTypeId.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, jsString.SetupGroupId.Value.ToString()), clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, jsString.SetupId.Value.ToString()), clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, jsString.SectorId.Value.ToString()), clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, jsString.VerticalId.Value.ToString()), clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, jsString.CompanyGroupId.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, jsString.EmployeeCompanyId.Value.ToString()), clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, jsString.LocationMainGroupId.Value.ToString()), clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, jsString.LocationSubGroupId.Value.ToString()), clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, jsString.LocationId.Value.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, jsString.StoreLocationId.Value.ToString()), clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, jsString.FunctionId.Value.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, jsString.DepartmentGroupId.Value.ToString()), clConnObj.GetSqlParam("@PageIndex", System.Data.SqlDbType.Int, jsString.PageIndex.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, jsString.EmployeeCode.Value), clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.VarChar, jsString.fName.Value), clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.VarChar, jsString.lName.Value), clConnObj.GetSqlParam("@rFromPercentage", System.Data.SqlDbType.Decimal, jsString.FromPercentage.Value.ToString()), clConnObj.GetSqlParam("@rToPercentage", System.Data.SqlDbType.Decimal, jsString.ToPercentage.Value.ToString()), clConnObj.GetSqlParam("@rHealthIndexParameterId", System.Data.SqlDbType.VarChar, jsString.HealthIndexParameterId.Value.ToString()), clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, jsString.DepartmentId.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, jsString.EmployeeType.Value.ToString()), clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // Only the first result table is serialized, so any later tables are dropped. A result
            // with no tables throws here.
            return new JsonResult(clConnObj.DataTableToJSONArray(dsResult.Tables[0], false));
        }
    }
}
