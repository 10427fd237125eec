/*
 * Handles a search request from the page: filter values from the posted JSON are passed, along
 * with the signed-in user's organisation and user id, to a stored procedure, and the first table
 * it returns is sent back as a JSON array. Any exception is logged and answered with an empty
 * string instead of an error status.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Component;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Dynamic;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages maps this to POST requests with handler "Search"; the body is bound as a
        /// JSON object.
        /// </summary>
        public async Task<JsonResult> OnPostSearchAsync([FromBody] JObject _str)
        {

            // Callers must treat an empty-string result as failure, because errors never surface
            // as an HTTP error code.
            try
            {
                // Read as dynamic, the filters live in a nested object named Value; a field
                // missing there reads as null rather than throwing.
                dynamic _jsonStr = JObject.Parse(_str.ToString());
                // Organisation and user id come from the session, never from the request body, so
                // the client cannot pick another organisation's data.
                DataSet dtLSDDiagnosisSearch = await clConnObj.getDataSetAsync("[sExamination].[pLSDDiagnosisSearchListGet]", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, _jsonStr.Value.SectorId),
                  clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, _jsonStr.Value.VerticalId),
                  clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, _jsonStr.Value.CompanyGroupId),
                  clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, _jsonStr.Value.EmployeeCompanyId),
                  clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, _jsonStr.Value.LocationMainGroupId),
                  clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, _jsonStr.Value.LocationSubGroupId),
                  clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, _jsonStr.Value.LocationId),
                  clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, _jsonStr.Value.FunctionId),
                  clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, _jsonStr.Value.DepartmentGroupId),
                  clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, _jsonStr.Value.DepartmentId),
                  clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, _jsonStr.Value.EmployeeCode),
                  clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.VarChar, _jsonStr.Value.empLastName),
                  clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.VarChar, _jsonStr.Value.empFirstName),
                  clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, _jsonStr.Value.TargetGroupId),
                  clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                  // The screen builds no condition of its own: no text from the request is run as SQL.
                  clConnObj.GetSqlParam("@rSqlColdition", System.Data.SqlDbType.VarChar, ""));
                // Only the first result set is returned; if the procedure yields no table, the
                // index throws and the catch answers "".
                return new JsonResult(clConnObj.DataTableToJSONArray(dtLSDDiagnosisSearch.Tables[0], false));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); return new JsonResult(""); }

        }
    }
}
