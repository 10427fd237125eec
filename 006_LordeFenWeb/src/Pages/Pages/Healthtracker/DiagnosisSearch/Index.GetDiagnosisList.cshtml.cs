/*
 * Returns the diagnosis search list for the posted filters as a JSON array, with organisation and
 * user ids taken from the session rather than the request. Exceptions are not caught here, so bad
 * JSON, a missing property or a failing query reaches the framework's own error handling instead
 * of a JSON error reply.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Threading.Tasks;
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// str is a plain string parameter, bound by name from the request rather than from the raw
        /// body as in the [FromBody] handlers.
        /// </summary>
        public async Task<JsonResult> OnPostGetDiagnosisListAsync(string str)
        {
            // Each filter read below, from MainType to ManualCondition, must be present in the
            // JSON, because reading .Value from a missing property throws.
            dynamic parameters = JObject.Parse(str.ToString());
            // The JSON values are handed to GetSqlParam as they are, without ToString, and
            // employee code and names go in as NVarChar. This call uses getDataSetAsync, not the
            // long-timeout variant used by the grid-load and search-data handlers.
            DataSet data = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisSearchListGet]", System.Data.CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, parameters.MainType.Value),
                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, parameters.SetupGroupId.Value),
                  clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, parameters.SetupId.Value),
                  clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, parameters.SectorId.Value),
                  clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, parameters.VerticalId.Value),
                  clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, parameters.CompanyGroupId.Value),
                  clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, parameters.EmployeeCompanyId.Value),
                  clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, parameters.LocationMainGroupId.Value),
                  clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, parameters.LocationSubGroupId.Value),
                  clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, parameters.LocationId.Value),
                  clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, parameters.StoreLocationId.Value),
                  clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, parameters.FunctionId.Value),
                  clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, parameters.DepartmentGroupId.Value),
                  clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, parameters.EmployeeCode.Value),
                  clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.NVarChar, parameters.empLastName.Value),
                  clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.NVarChar, parameters.empFirstName.Value),
                  // The screen builds no condition of its own: no text from the request is run as SQL.
                  clConnObj.GetSqlParam("@rSqlColdition", System.Data.SqlDbType.NVarChar, ""),
                  clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, parameters.DepartmentId.Value),
                  clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, parameters.TargetGroupId.Value),
                  clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rManualCondition", System.Data.SqlDbType.NVarChar, parameters.ManualCondition.Value)
                  );
            // Only the first result table is returned, so the procedure must yield at least one
            // table or indexing throws.
            return new JsonResult(clConnObj.DataTableToJSONArray(data.Tables[0], false));
        }
    }
}
