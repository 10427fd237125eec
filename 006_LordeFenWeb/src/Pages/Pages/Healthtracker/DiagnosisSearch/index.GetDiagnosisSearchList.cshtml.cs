/*
 * Runs the diagnosis search stored procedure with the filters posted as JSON and returns its first
 * result table as a JSON array. The organisation and user ids come from the session, and every
 * other filter comes from the body. No exception is caught here, so a parse error, a missing key
 * or a database error goes up to the caller.
 */
#region Using directives

using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Net.Http;
using System.Threading.Tasks;

#endregion

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// The body arrives as a dynamic value, is turned back into JSON text and is then parsed
        /// again as a JObject.
        /// </summary>
        public async Task<JsonResult> OnPostGetDiagnosisSearchListAsync([FromBody] dynamic str)
        {
            // Every key read below must be in the body, spelled exactly as written (for example
            // empLastName and empFirstName). A missing key gives a null member, and reading its
            // Value then throws.
            dynamic final_query = JObject.Parse(str.ToString());
            // Each filter is passed as its raw JSON value through .Value, not as a string. The
            // parameter names, including @rSqlColdition, must match the procedure's parameters as
            // they stand.
            DataSet dds = await clConnObj.getDataSetAsync(CommandType.StoredProcedure, "[sExamination].[pDiagnosisSearchListGetBind]",
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, final_query.MainType.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, final_query.SetupGroupId.Value),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, final_query.SetupId.Value),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, final_query.SectorId.Value),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, final_query.VerticalId.Value),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, final_query.CompanyGroupId.Value),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, final_query.EmployeeCompanyId.Value),
                    clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, final_query.LocationMainGroupId.Value),
                    clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, final_query.LocationSubGroupId.Value),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, final_query.LocationId.Value),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, final_query.StoreLocationId.Value),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, final_query.FunctionId.Value),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, final_query.DepartmentGroupId.Value),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, final_query.EmployeeCode.Value),
                    clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, final_query.empLastName.Value),
                    clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, final_query.empFirstName.Value),
                    // The screen builds no condition of its own: no text from the request is run as SQL.
                    clConnObj.GetSqlParam("@rSqlColdition", SqlDbType.VarChar, ""),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, final_query.DepartmentId.Value),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, final_query.TargetGroupId.Value),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rManualCondition", SqlDbType.VarChar, final_query.ManualCondition.Value));

            // Only the first result table is returned. If the procedure returns no result set,
            // Tables[0] throws.
            return new JsonResult(clConnObj.DataTableToJSONArray(dds.Tables[0], false));
        }
    }
}
