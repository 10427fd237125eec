/*
 * Serves the compliance report criteria page's cascading dropdowns: each POST handler reads one
 * numeric id from a JSON body and returns matching SelectListItem options as JSON. Every handler
 * follows the same two-step path. First it parses the body into a dynamic JObject, leaving it null
 * if parsing fails. Then it runs a query through clConnObj with an obsolete flag of false plus the
 * id, and returns the list. Any exception is logged through Serilog, and the client gets an empty
 * JSON string instead of a list.
 */
#nullable disable
using System;
using System.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LordeFen.SessionHelper;
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            dynamic jsonData = null;
            // The body is turned back into a string and parsed so fields can be read by name; a
            // null body or malformed JSON ends up in the empty catch and leaves jsonData null.
            try
            {
                jsonData = JObject.Parse(Obj.ToString());
            }
            catch
            {
            }
            try
            {
                // The query runs only when parsing succeeded and DepartmentGroup is above zero;
                // otherwise the caller gets "" rather than an empty array, so client code must
                // handle both shapes.
                if (jsonData!=null&&jsonData.DepartmentGroup > 0) {
                    string strSql = mrHYPoint.ddlComplianceReportDepartmentGroup;
                    // The SQL is run as plain text, and rIsObsolete is fixed to false; both
                    // parameter values are passed as strings, for example DepartmentGroup 7
                    // becomes "7".
                    var objList = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonData.DepartmentGroup.ToString()));
                    return new JsonResult(objList);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Database or binding failures are logged with the exception and answered with the
                // same "" as invalid input, so the client cannot tell the two apart.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] object Obj)
        {
            dynamic jsonData = null;
            try
            {
                jsonData = JObject.Parse(Obj.ToString());
            }
            catch
            {
            }
            try
            {
                if (jsonData!=null&&jsonData.DepartmentGroup > 0) {
                    string strSql = mrHYPoint.ddlComplianceReportDepartmentGroup;
                    var objList = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonData.DepartmentGroup.ToString()));
                    return new JsonResult(objList);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            dynamic jsonData = null;
            try
            {
                jsonData = JObject.Parse(Obj.ToString());
            }
            catch
            {
            }
            try
            {
                // A FunctionGroup of 0 or below, or a body that did not parse, skips the database
                // call entirely.
                if (jsonData!=null&&jsonData.FunctionGroup > 0) {
                    string strSql = mrHYPoint.ddlComplianceReportFunction;
                    var objList = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionGroup", SqlDbType.Int, jsonData.FunctionGroup.ToString()));
                    return new JsonResult(objList);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            dynamic jsonData = null;
            try
            {
                jsonData = JObject.Parse(Obj.ToString());
            }
            catch
            {
            }
            try
            {
                if (jsonData!=null&&jsonData.EmployeeTypeGroup > 0) {
                    string strSql = mrHYPoint.ddlComplianceReportEmployeeType;
                    var objList = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeGroup", SqlDbType.Int, jsonData.EmployeeTypeGroup.ToString()));
                    return new JsonResult(objList);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            dynamic jsonData = null;
            try
            {
                jsonData = JObject.Parse(Obj.ToString());
            }
            catch
            {
            }
            try
            {
                // The guard reads EmployeeType, not EmployeeTypeGroup, so callers must post that
                // field name.
                if (jsonData!=null&&jsonData.EmployeeType > 0) {
                    string strSql = mrHYPoint.ddlComplianceReportNewJob;
                    var objList = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rEmployeeType", SqlDbType.Int, jsonData.EmployeeType.ToString()));
                    return new JsonResult(objList);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] object Obj)
        {
            dynamic jsonData = null;
            try
            {
                jsonData = JObject.Parse(Obj.ToString());
            }
            catch
            {
            }
            try
            {
                // Only a parse failure is guarded here, so a DepartmentGroup of 0 still reaches
                // the procedure; a missing field makes the ToString call below throw, which ends
                // in the logged "" path.
                if (jsonData!=null)
                {
                    string strSql = mrRound.dllRoundList;
                    // The command type is StoredProcedure, so strSql holds a procedure name rather
                    // than query text.
                    var objList = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonData.DepartmentGroup.ToString()));
                    return new JsonResult(objList);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
