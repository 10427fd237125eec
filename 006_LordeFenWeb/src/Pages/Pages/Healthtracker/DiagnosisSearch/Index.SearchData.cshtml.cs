/*
 * Runs the diagnosis search bind procedure with the long command timeout and returns the first
 * result table as a JSON array. Organisation and user ids come from the session, and every other
 * filter is converted to text from the posted body. Any failure is logged and answered with a
 * success=false object, so the reply is an array on success and an object on failure.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    
    public partial class IndexModel: MasterPageModel
    {

        /// <summary>
        /// Data is the raw JSON body bound as dynamic, and its text is parsed again below.
        /// </summary>
        public async Task<JsonResult> OnPostSearchDataAsync([FromBody] dynamic Data)
        {
            // Parsing sits inside the try, so malformed JSON also ends in the error reply.
            try
            {
                // Each filter is read as .Value.ToString(), so a missing property or a JSON null
                // throws and the catch turns it into the error reply. Employee code and names are
                // sent as VarChar here, whereas the list and grid-load handlers send them as
                // NVarChar.
                dynamic mainJson = Newtonsoft.Json.Linq.JObject.Parse(Data.ToString());
                // The screen builds no condition of its own: no text from the request is run as SQL.
                DataSet ds = await (clConnObj.getLongDataSetAsync("[sExamination].[pDiagnosisSearchListBindWithValue]", System.Data.CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut, clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, mainJson.MainType.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, mainJson.SetupGroupId.Value.ToString()), clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, mainJson.SetupId.Value.ToString()), clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, mainJson.SectorId.Value.ToString()), clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, mainJson.VerticalId.Value.ToString()), clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, mainJson.CompanyGroupId.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, mainJson.EmployeeCompanyId.Value.ToString()), clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, mainJson.LocationMainGroupId.Value.ToString()), clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, mainJson.LocationSubGroupId.Value.ToString()), clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, mainJson.LocationId.Value.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, mainJson.StoreLocationId.Value.ToString()), clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, mainJson.FunctionId.Value.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, mainJson.DepartmentGroupId.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, mainJson.EmployeeCode.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.VarChar, mainJson.empLastName.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.VarChar, mainJson.empFirstName.Value.ToString()), clConnObj.GetSqlParam("@rSqlColdition", System.Data.SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, mainJson.DepartmentId.Value.ToString()), clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, mainJson.TargetGroupId.Value.ToString()), clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rManualCondition", System.Data.SqlDbType.VarChar, mainJson.ManualCondition.Value.ToString())));
                // A successful reply is a bare array of the first table's rows, with no success
                // flag.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                // The full exception is logged, and only its message reaches the client.
                Log.Error(ex, ex.Message);
                // The error reply uses the keys success, message and error.
                return new JsonResult(new { success = false, message = "An error occurred while processing the request.", error = ex.Message });
            }
        }

    }
}
