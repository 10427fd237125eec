/*
 * Runs the diagnosis search list for the signed-in user's organisation. It parses the posted JSON
 * body and passes its filter fields, with OrgId and UserId taken from the session, to a stored
 * procedure under the long command timeout. The first result table is returned as a JSON array.
 * Any failure instead returns an object with status false and the exception message.
 */
using System.Data;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch;

public partial class IndexModel : MasterPageModel
{
    /// <summary>
    /// The whole request body binds to str through FromBody, so the client must post the filter
    /// object as the body rather than as a form field.
    /// </summary>
    public async Task<IActionResult> OnPostDiagnosisSearchListAsync([FromBody] object str)
    {
        try
        {
            // Every field read below must exist in the body. A missing one makes its .Value access
            // throw, and so does a null body, and both end in the catch.
            dynamic jsonString = JObject.Parse(str.ToString());
            // This handler reads the main type from a field named MainType, and the query runs
            // under the configured LongCommandTimeOut instead of the default timeout.
            DataSet ds = await clConnObj.getLongDataSetAsync("[sExamination].[pDiagnosisSearchListGetWithValue]", CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jsonString.MainType.Value),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            #region
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonString.SetupGroupId.Value),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jsonString.SetupId.Value),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, jsonString.SectorId.Value),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, jsonString.VerticalId.Value),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jsonString.CompanyGroupId.Value),
                clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, jsonString.EmployeeCompanyId.Value),
                clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, jsonString.LocationMainGroupId.Value),
                clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, jsonString.LocationSubGroupId.Value),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, jsonString.LocationId.Value),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jsonString.StoreLocationId.Value),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, jsonString.FunctionId.Value),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonString.DepartmentGroupId.Value),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, jsonString.EmployeeCode.Value),
                clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, jsonString.empLastName.Value),
                clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, jsonString.empFirstName.Value),
                // The screen builds no condition of its own: no text from the request is run as SQL.
                clConnObj.GetSqlParam("@rSqlColdition", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, jsonString.DepartmentId.Value),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jsonString.TargetGroupId.Value),
            #endregion
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rManualCondition", SqlDbType.VarChar, jsonString.ManualCondition.Value));
            // Only the first table is returned. A data set with no tables throws here and ends in
            // the catch.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // The error is an object while success is an array, and both go out with the default
            // status of 200. Callers therefore tell them apart by the JSON shape or the status
            // field.
            return new JsonResult(new { status = false, message = "An error occurred while processing the request.", error = ex.Message });
        }
    }
}
