/*
 * Serves the page's cascading drop-down lists: each POST handler reads one numeric id from a JSON
 * request body, runs a stored procedure filtered by that id, and returns the rows as
 * SelectListItem JSON for the browser to fill the next list. Every handler follows the same steps:
 * parse the body into a dynamic JObject, check that the chosen id is above zero, call
 * clConnObj.ExecuteSQLAsync with an @rIsObsolete flag built from false plus the id parameter, and
 * return the result. An id of zero or less, or any exception, produces a JSON empty string instead
 * of a list, so client scripts must accept either a string or an array.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Web.Controllers;
using System.Data;
using Serilog;
using static System.Net.Mime.MediaTypeNames;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages routes a POST with handler=ChangeExaminationtypeDropDown here, and the body
        /// is bound as a raw object so its shape is not checked until it is parsed.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] object Obj)
        {
            try
            {
                // Parsing the object's text into a dynamic JObject lets the code read body
                // properties by name, such as r.DepartmentGroup, without a model class; a property
                // name the client spells differently will not match.
                dynamic r = JObject.Parse(Obj.ToString());

                // Zero or a negative id stands for "nothing selected", so the database is not
                // queried; for example DepartmentGroup 0 goes straight to the empty-string reply.
                if (r.DepartmentGroup > 0)
                {
                    string strSP = TableNames.spGetRuleDepartmentGroup;
                    // The id is turned into a string and passed as an Int parameter, leaving
                    // conversion to GetSqlParam; the stored procedure's rows are mapped into
                    // SelectListItem objects for the client.
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, r.DepartmentGroup.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    // The empty-string reply is the JSON value "" rather than an empty array,
                    // which the caller has to tell apart from a list.
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged through Serilog and then swallowed, so the browser sees
                // the same "" reply as for an unselected value and gets no error status.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangedddlSector([FromBody] object Obj)
        {
            try
            {
                dynamic r = JObject.Parse(Obj.ToString());

                if (r.Sector > 0)
                {
                    string strSP = TableNames.spGetIndustrySector1;
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rIndustrySectorId", SqlDbType.Int, r.Sector.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] object Obj)
        {
            try
            {
                dynamic r = JObject.Parse(Obj.ToString());

                if (r.IndustryValue > 0)
                {
                    string strSP = TableNames.spGetIndustryValues;
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rIndustryValueId", SqlDbType.Int, r.IndustryValue.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            try
            {
                dynamic r = JObject.Parse(Obj.ToString());

                if (r.CompnayGroup > 0)
                {
                    string strSP = TableNames.spGetCompany;
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, r.CompnayGroup.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Takes the same DepartmentGroup input as the examination-type handler but calls the
        /// rule-function procedure, so one selection can feed two different lists.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] object Obj)
        {
            try
            {
                dynamic r = JObject.Parse(Obj.ToString());

                if (r.DepartmentGroup > 0)
                {
                    string strSP = TableNames.spGetRuleFunction;
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, r.DepartmentGroup.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            try
            {
                dynamic r = JObject.Parse(Obj.ToString());

                if (r.Function > 0)
                {
                    string strSP = TableNames.spGetCompanyReporting;
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, r.Function.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            try
            {
                dynamic r = JObject.Parse(Obj.ToString());

                if (r.DepartmentGroup > 0)
                {
                    string strSP = TableNames.spGetRuleDepartmentGroup;
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, r.DepartmentGroup.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            try
            {
                dynamic r = JObject.Parse(Obj.ToString());

                if (r.Employeetype > 0)
                {
                    string strSP = TableNames.spGetPlan;
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rEmpTypeId", SqlDbType.Int, r.Employeetype.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] object Obj)
        {
            try
            {
                dynamic r = JObject.Parse(Obj.ToString());

                if (r.CompnayGroup > 0)
                {
                    string strSP = TableNames.spGetCompanyReportingUnit;
                    // Only the procedure name and the parameter name differ from the company-group
                    // handler; the int value comes from the same JSON field.
                    var g = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, r.CompnayGroup.ToString()));

                    return new JsonResult(g);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
