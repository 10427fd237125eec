/*
 * Serves three POST lookups that each parse a JSON request body, pass selected values as
 * parameters to a stored procedure through clConnObj.getDataSet, and return the first result table
 * converted by clConnObj.DataTableToJSONArray. The employee search also reads the organisation id
 * from SecuritySession.UserProfile, so it depends on the caller's session; the other two use only
 * the body.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using Newtonsoft.Json.Linq;
using System.Data;

namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {
        [HttpPost]
        public JsonResult BindEmployeeCommonDetails([FromBody] object str)
        {
            DataSet? lstData = new DataSet();
            // Parsing happens before the try, so a malformed body is not caught by the logging
            // handler below. The body is expected to carry empcode, empfname, emplname and
            // EmployeeLocationId.
            dynamic obj = JObject.Parse(str.ToString());
            try
            {
                // Middle name, mobile number and date of birth are always sent as empty strings,
                // and the source type, department, employee and store location ids as "0". Only
                // code, first name, last name, location and the session's OrgId come from the
                // request.
                lstData = clConnObj.getDataSet(
                    "[sCommon].[pEmployeeSearchGet]",
                    clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, obj.empcode.Value),
                    clConnObj.GetSqlParam("@rFirstName", System.Data.SqlDbType.VarChar, obj.empfname.Value),
                    clConnObj.GetSqlParam("@rLastName", System.Data.SqlDbType.VarChar, obj.emplname.Value),
                    clConnObj.GetSqlParam("@rMiddleName", System.Data.SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@rMobileNumber", System.Data.SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@rDOB", System.Data.SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@rEmployeeLocationId", System.Data.SqlDbType.Int, obj.EmployeeLocationId.Value.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, "0")
                );
            }
            catch (Exception e) { Log.Error(e, e.Message); }

            return new JsonResult(clConnObj.DataTableToJSONArray(lstData.Tables[0]));
        }


        [HttpPost]
        public async Task<JsonResult> BindCommonSearch([FromBody] object str)
        {
            DataSet? lstData = new DataSet();
            try
            {
                JObject obj = JObject.Parse(str.ToString());

                // For a string token, JToken.ToString returns the raw text. sDiv is then bound to
                // an Int parameter, so it must hold a numeric string.
                string? sSearch = obj["sSearch"].ToString();
                string? sDiv = obj["sDiv"].ToString();

                lstData = clConnObj.getDataSet(
                    "[pCommonSearchGet]",
                    new SqlParameter("@sSearch", System.Data.SqlDbType.VarChar) { Value = sSearch },
                    new SqlParameter("@sDiv", System.Data.SqlDbType.Int) { Value = sDiv }
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return new JsonResult(clConnObj.DataTableToJSONArray(lstData.Tables[0]));
        }


        [HttpPost]
        public async Task<IActionResult> BindDependent([FromBody] object str)
        {
            JObject obj = JObject.Parse(str.ToString()); DataSet? lstData = new DataSet();
            // The body key employeeCaseId supplies @dEmployeeId, and dEmployeeCaseId supplies
            // @dEmployeeCaseId. The null-conditional reads pass null for a missing key, and
            // @dCreatedBy is fixed at "1".
            lstData = clConnObj.getDataSet(
                "pEmployeeDependentsGet",
                clConnObj.GetSqlParam("@dCreatedBy", System.Data.SqlDbType.Int, "1"),
                clConnObj.GetSqlParam("@dEmployeeId", System.Data.SqlDbType.Int, obj["employeeCaseId"]?.ToString()),
                clConnObj.GetSqlParam("@dEmployeeCaseId", System.Data.SqlDbType.Int, obj["dEmployeeCaseId"]?.ToString())
            );
            // Ok returns status 200 with the same JSON array shape that the other two actions
            // return through JsonResult.
            return Ok(clConnObj.DataTableToJSONArray(lstData.Tables[0]));
        }
    }
}
