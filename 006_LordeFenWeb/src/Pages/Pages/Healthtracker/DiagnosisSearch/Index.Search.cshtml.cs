/*
 * Looks up diagnosis tracker remarks for a set of employees and returns the first result table as
 * a JSON array. Filters come from the posted body, organisation and user ids come from the
 * session, and the location id is fixed at zero.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The body is bound as dynamic and parsed again from its text, and exceptions here are not
        /// caught.
        /// </summary>
        public async Task<JsonResult> OnPostSearchAsync([FromBody] dynamic str)
        {
            dynamic jData = JObject.Parse(str.ToString());


            // Unlike the list handlers, this passes EmployeeIds instead of employee code and names
            // and sends no manual condition. It hard-codes @rLocationId to 0 while still taking
            // StoreLocationId from the request. Only TargetGroupId is converted to text, and the
            // other filters pass as JSON values.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisTrackerRemarkGetById]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jData.MainType.Value),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jData.SetupGroupId.Value),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jData.SetupId.Value),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, jData.SectorId.Value),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, jData.VerticalId.Value),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jData.CompanyGroupId.Value),
                clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, jData.EmployeeCompanyId.Value),
                clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, jData.LocationMainGroupId.Value),
                clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, jData.LocationSubGroupId.Value),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jData.StoreLocationId.Value),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, jData.FunctionId.Value),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jData.DepartmentGroupId.Value),
                clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, jData.EmployeeIds.Value),
                // The screen builds no condition of its own: no text from the request is run as SQL.
                clConnObj.GetSqlParam("@rSqlColdition", SqlDbType.NVarChar, ""),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, jData.DepartmentId.Value),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jData.TargetGroupId.Value.ToString())
                );
            // Only the first result table is returned, so the procedure must yield at least one
            // table.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));

        }


    }
}
