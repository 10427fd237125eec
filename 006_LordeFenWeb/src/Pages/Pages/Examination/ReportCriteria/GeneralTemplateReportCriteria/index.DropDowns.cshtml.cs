/*
 * Feeds the cascading drop-down lists of the general template report criteria page. The browser
 * posts a small JSON body, and each handler parses it into a dynamic JObject. Most handlers branch
 * on its FilterType (PeriodProfileComparison, PeriodComparison, Audiogram or
 * ExaminationComparison) to choose a stored procedure and its parameters. The rows come back
 * through clConnObj as SelectListItem objects and are returned as JSON. A FilterType outside those
 * four values, or any exception, yields the JSON string "" instead of an array, so callers must
 * accept either shape.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.SessionHelper;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages handler reached by a POST with handler=ChangeddlReportType. All four
        /// recognised filter types run the same company-group lookup for the posted
        /// DepartmentGroup, so here the branching only separates known report types (a list) from
        /// unknown ones (""). A change that makes one report type differ should be made inside its
        /// own branch.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlReportType([FromBody] Object Obj)
        {
            try
            {
                // The body is bound as a plain object and re-parsed from its text so that its
                // properties can be read dynamically. If DepartmentGroup is missing from the JSON,
                // calling ToString on it throws at run time and the request ends in the catch
                // block with "".
                dynamic _obj = JObject.Parse(Obj.ToString());
                // FilterType is compared as an exact string, so any other spelling or casing falls
                // through to the final else.
                if (_obj.FilterType == "PeriodProfileComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetLookupCompnayGroup", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "PeriodComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetLookupCompnayGroup", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "Audiogram")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetLookupCompnayGroup", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "ExaminationComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetLookupCompnayGroup", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else
                {
                    // An unknown report type returns an empty JSON string rather than an empty
                    // array.
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with Serilog and then swallowed, so the client sees the
                // same "" as for an unknown filter type. It has no status code to tell the two
                // apart.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Fills the parameter list. The three period and audiogram report types load workstation
        /// types with no arguments. ExaminationComparison instead loads examination types, with a
        /// fixed filter type of 1 and empty employee-type-group and department-group ids, so that
        /// branch ignores everything posted except FilterType.
        /// </summary>
        public async Task<JsonResult> OnPostChangeParameterDropDown([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());
                if (_obj.FilterType == "PeriodProfileComparison")
                {
                    // No parameters are sent, so the result does not depend on any selection made
                    // on the page.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetWorkStationType", CommandType.StoredProcedure);
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "PeriodComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetWorkStationType", CommandType.StoredProcedure);
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "Audiogram")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetWorkStationType", CommandType.StoredProcedure);
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "ExaminationComparison")
                {
                    // The group ids are sent as empty strings typed VarChar, while the filter type
                    // is sent as the text "1" typed BigInt.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetExaminationTypeCompnayGroup", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rFilterType", SqlDbType.BigInt, "1"),
                     clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.VarChar, ""),
                     clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, ""),
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                    return new JsonResult(result);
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
        /// Fills the list that follows the examination type choice. The period and audiogram report
        /// types get the round list from sp_GetRound, and ExaminationComparison gets the vertical
        /// list. Neither procedure takes arguments, so only FilterType matters in the body.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());
                if (_obj.FilterType == "PeriodProfileComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetRound", CommandType.StoredProcedure);
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "PeriodComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetRound", CommandType.StoredProcedure);
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "Audiogram")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetRound", CommandType.StoredProcedure);
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "ExaminationComparison")
                {
                    // ExaminationComparison is the only report type here that uses a different
                    // procedure.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetVertical", CommandType.StoredProcedure);
                    return new JsonResult(result);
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
        /// Runs when the sector selection changes. It reads EmployeeTypeGroup and DepartmentGroup
        /// from the body, and the report type decides both the procedure and the filter code.
        /// PeriodProfileComparison asks sp_GetEmployeeType for code "1", Audiogram and
        /// ExaminationComparison ask for code "2", and PeriodComparison loads departments instead.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());
                if (_obj.FilterType == "PeriodProfileComparison")
                {
                    // The parameter name @rEmployeeTypeGroupstId is used as it stands here and in
                    // the Audiogram branch, while the ExaminationComparison branch sends
                    // @rEmployeeTypeGroupId. Each name must match what the procedure declares, or
                    // the call fails and ends in the catch.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetEmployeeType", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFilterType", SqlDbType.VarChar, "1"),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupstId", SqlDbType.VarChar, _obj.EmployeeTypeGroup.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "PeriodComparison")
                {
                    // For PeriodComparison the sector change loads departments, with both group
                    // ids typed BigInt. A non-numeric id therefore fails when converted rather
                    // than when matched in the query.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetDepartment", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.BigInt, _obj.EmployeeTypeGroup.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "Audiogram")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetEmployeeType", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFilterType", SqlDbType.VarChar, "2"),
                     clConnObj.GetSqlParam("@rEmployeeTypeGroupstId", SqlDbType.VarChar, _obj.EmployeeTypeGroup.ToString()),
                     clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "ExaminationComparison")
                {
                    // Same procedure and code "2" as the Audiogram branch, but the filter type is
                    // typed Int rather than VarChar, and the parameter name is
                    // @rEmployeeTypeGroupId.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetEmployeeType", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFilterType", SqlDbType.Int, "2"),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.VarChar, _obj.EmployeeTypeGroup.ToString()),
                     clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                    return new JsonResult(result);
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
        /// Runs when the vertical selection changes. The period and audiogram report types load
        /// departments filtered by the posted EmployeeTypeGroup and DepartmentGroup.
        /// ExaminationComparison loads functions with the same two ids.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());
                if (_obj.FilterType == "PeriodProfileComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetDepartment", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.BigInt, _obj.EmployeeTypeGroup.ToString()),
                     clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "PeriodComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetDepartment", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.BigInt, _obj.EmployeeTypeGroup.ToString()),
                     clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "Audiogram")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetDepartment", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.BigInt, _obj.EmployeeTypeGroup.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "ExaminationComparison")
                {
                    // The only branch of this handler that calls a different procedure; the
                    // parameters are the same as in the department branches.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetFunction", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.BigInt, _obj.EmployeeTypeGroup.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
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
        /// Company-group lookup that takes no notice of FilterType. It returns the list for any
        /// DepartmentGroup other than 0.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());
                // DepartmentGroup is compared with the number 0 through dynamic binding. A posted
                // 0 therefore short-circuits to "" without calling the database, and any other
                // value goes through to the lookup.
                if (_obj.DepartmentGroup == 0)
                {
                    return new JsonResult("");
                }
                else
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetLookupCompnayGroup", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.BigInt, _obj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Loads employee type groups for the posted DepartmentGroup. Both period report types send
        /// filter code "1", and Audiogram and ExaminationComparison send code "2"; apart from that
        /// code, all four branches make the same call. The department group id is passed as VarChar
        /// here, while several other handlers send it as BigInt.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());
                if (_obj.FilterType == "PeriodProfileComparison")
                {
                    // The IsObsolete argument is built from false.ToString(), as in the other
                    // handlers that pass it.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetEmployeeTypeGroup", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFilterType", SqlDbType.VarChar, "1"),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "PeriodComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetEmployeeTypeGroup", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFilterType", SqlDbType.VarChar, "1"),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "Audiogram")
                {
                    // From here on the code is "2", which is what separates the audiogram and
                    // examination lists from the period lists.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetEmployeeTypeGroup", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFilterType", SqlDbType.VarChar, "2"),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                    return new JsonResult(result);
                }
                else if (_obj.FilterType == "ExaminationComparison")
                {
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetEmployeeTypeGroup", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFilterType", SqlDbType.VarChar, "2"),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                    return new JsonResult(result);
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
        /// Loads functions for the posted DepartmentGroup without looking at FilterType. Every
        /// request that parses and reaches the database returns the procedure's rows.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());

                // DepartmentGroup must be present in the body, or ToString throws and the handler
                // returns "".
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetCR_FunctionDepartmentGroup", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                return new JsonResult(result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Passes the posted FilterType straight through as the procedure's filter argument rather
        /// than mapping it to "1" or "2". Whatever text the page sends is what the procedure
        /// receives.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());

                // This handler reads the keys EmployeeTypeGroupId and DepartmentGroupId, not
                // EmployeeTypeGroup and DepartmentGroup as the branching handlers do. A body built
                // for the other handlers makes ToString throw on the missing key, and the result
                // is "".
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetCR_EmployeeTypeDropDownList", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFilterType", SqlDbType.VarChar, _obj.FilterType.ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.VarChar, _obj.EmployeeTypeGroupId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroupId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Loads examination types from the sector, department group and employee type group. It
        /// takes the same four arguments, built the same way, as
        /// OnPostChangeEmployeeTypeGroupDropDown, so the two handlers stay interchangeable on the
        /// client side.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());

                // FilterType is again forwarded as raw text, and the same …Id keys must be present
                // in the posted JSON.
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_ExaminationTypeBy_SectorDepartmentGroup_EmpTypeGrp", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFilterType", SqlDbType.VarChar, _obj.FilterType.ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.VarChar, _obj.EmployeeTypeGroupId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Loads rounds for a department group. Unlike OnPostChangeExaminationtypeDropDown, which
        /// returns the unfiltered round list for the period and audiogram report types, this one
        /// filters by the posted DepartmentGroup.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] Object Obj)
        {
            try
            {
                dynamic _obj = JObject.Parse(Obj.ToString());

                // The group id is sent as VarChar with the key DepartmentGroup (not
                // DepartmentGroupId). Any failure in parsing or in the procedure call returns ""
                // through the catch.
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("sp_GetRoundDropDownList", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, _obj.DepartmentGroup.ToString()));
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
    }
}
