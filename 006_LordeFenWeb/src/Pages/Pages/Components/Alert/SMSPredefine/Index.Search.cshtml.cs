/*
 * Answers the page's search post: it reads a JSON body of filter fields, runs a stored procedure
 * with them, and returns the first result table as a JSON array. Numeric filters become integers,
 * where an empty string means 0. Text filters become strings, where a missing field means an empty
 * string. The organisation id comes from the user's session rather than the request. Failures
 * during conversion or the query are logged and answered with an empty array and status 500.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSPredefine
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnPostSearch([FromBody] object str)
        {
            DataSet ds = new DataSet();
            // Parsing happens before the try block, so malformed JSON is not handled by the catch
            // below.
            dynamic data = JObject.Parse(str.ToString());
            try
            {
                // Each numeric filter maps an empty string to 0, so "" gives 0 and "12" gives 12.
                // A non-numeric value makes Convert.ToInt32 throw, and so does a missing field,
                // because ToString is then called on null. Either case ends in the catch block.
                int lintSectorId = data.BussinessId == "" ? 0 : Convert.ToInt32(data.BussinessId.ToString());
                int lintVerticalId = data.VericalId == "" ? 0 : Convert.ToInt32(data.VericalId.ToString());
                int lintCompanyGroupId = data.CompanyGroupId == "" ? 0 : Convert.ToInt32(data.CompanyGroupId.ToString());
                int lintEmployeeCompanyId = data.CompanyId == "" ? 0 : Convert.ToInt32(data.CompanyId.ToString());
                int lintMainGroupId = data.LocationMainId == "" ? 0 : Convert.ToInt32(data.LocationMainId.ToString());
                int lintLocationSubGroupId = data.LocSubGroupId == "" ? 0 : Convert.ToInt32(data.LocSubGroupId.ToString());
                int lintLocationId = data.LocationId == "" ? 0 : Convert.ToInt32(data.LocationId.ToString());
                int lintStoreId = data.SubLocationId == "" ? 0 : Convert.ToInt32(data.SubLocationId.ToString());
                int lintFunctionId = data.FunctionId == "" ? 0 : Convert.ToInt32(data.FunctionId.ToString());
                int lintDepartmentGroupId = data.DepartmentGroupId == "" ? 0 : Convert.ToInt32(data.DepartmentGroupId.ToString());
                // A field absent from the body reads as null here, so the coalesce gives an empty
                // string instead.
                string lstrEmployeeCode = data.EmpCode ?? "";
                string lstrEmployeeLname = data.EmpLName ?? "";
                string lstrEmployeeFname = data.EmpFName ?? "";
                string lstrSubject = data.Subject ?? "";
                string lstrMsgText = data.Message ?? "";
                int lintDepartmentId = data.DepartmentId == "" ? 0 : Convert.ToInt32(data.DepartmentId.ToString());
                // The org id is taken from the session profile and passed as a string to an Int
                // parameter, so a client cannot choose another organisation through the body.
                string lngOrgId = SecuritySession.UserProfile.OrgId.ToString();
                var listPara = new SqlParameter[]
                 {
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, lngOrgId),
                    clOnnObj.GetSqlParam("@rSectorId", SqlDbType.Int, lintSectorId),
                    clOnnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, lintVerticalId),
                    clOnnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, lintCompanyGroupId),
                    clOnnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, lintEmployeeCompanyId),
                    clOnnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, lintMainGroupId),
                    clOnnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, lintLocationSubGroupId),
                    clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, lintLocationId),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, lintStoreId),
                    clOnnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, lintFunctionId),
                    clOnnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, lintDepartmentGroupId),
                    clOnnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, lstrEmployeeCode),
                    clOnnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, lstrEmployeeLname),
                    clOnnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, lstrEmployeeFname),
                    clOnnObj.GetSqlParam("@rSubject", SqlDbType.VarChar, lstrSubject),
                    clOnnObj.GetSqlParam("@rMsgText", SqlDbType.VarChar, lstrMsgText),
                    clOnnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, lintDepartmentId)
                 };
                // The array passes all seventeen filters to the procedure, including the zero and
                // empty defaults.
                ds = await clOnnObj.getDataSetAsync("[sAlert].[pSendMobileGetDataSetExcel]", CommandType.StoredProcedure, listPara);

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; an empty array is returned with an
                // error status.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new JArray()) { StatusCode = StatusCodes.Status500InternalServerError };
            }

            // This line runs only when the query succeeded. It reads Tables[0] outside the try
            // block, so a result with no tables throws here without going through the catch.
            var tmpAry = clOnnObj.DataTableToJSONArray(ds.Tables[0], false);
            return new JsonResult(tmpAry);
        }
    }
}
