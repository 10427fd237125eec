/*
 * Serves the POST handlers that fill the case report criteria page's dependent drop-downs and look
 * up a title record. Each handler parses the raw request body into a dynamic JSON object and
 * checks its key fields. It then runs one SQL text command with the user's OrgId and LocationId
 * from SecuritySession.UserProfile plus values from the request, and returns the rows as JSON. The
 * department group, function and employee type lists are each queried with an id taken from
 * another selection, so the client sends the current parent choice with each call. Errors inside
 * the try blocks are logged through Serilog and answered with an empty payload, not an error
 * status.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Data;
using Microsoft.Data.SqlClient;
using Serilog;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns the first drop-down list as SelectListItem rows, only when the posted
        /// ParticipantType is 1009; any other value yields an empty JSON string.
        /// </summary>
        public async Task<JsonResult> OnPostChangePaticipantTypeDropDown([FromBody] Object Obj)
        {
            // Parsing happens before the try, so a body that is not a JSON object throws out of
            // the handler instead of reaching the catch below.
            dynamic returnData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            ///เช็ค ParticipantType Type
            try
            {
                var ParticipantType = "";
                // Both checks must pass: a value of 0 or below stops here, and a positive value
                // other than 1009 falls to the inner else.
                if (returnData.ParticipantType > 0)
                {
                    if (returnData.ParticipantType == 1009)
                    {
                        var mySqlDynamic = mr.auof.s;
                        // @rIsObsolete is always sent as false, so only rows the query treats as
                        // not obsolete should come back, scoped to the session user's organisation
                        // and location.
                        var selectListItems = await clConnObj
                            .ExecuteSQLAsync<SelectListItem>(mySqlDynamic, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                            );

                        return new JsonResult(selectListItems);
                    }
                    else
                    {
                        // The client receives the JSON string "" rather than an empty array, and
                        // must tell the two apart.
                        return new JsonResult("");
                    }
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // Swallows the exception after logging, so a failed query looks the same to the
                // client as a non-matching ParticipantType.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] Object Obj)
        {
            dynamic returnData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            ///เช็ค ParticipantType Type
            try
            {
                var ParticipantType = "";
                if (returnData.ParticipantType > 0)
                {
                    if (returnData.ParticipantType == 1009)
                    {
                        // An empty OrgId falls back to the session OrgId; for example OrgId ""
                        // with session OrgId 5 sends "5", while OrgId "42" sends "42".
                        var OrgId = returnData.OrgId == "" ? SecuritySession.UserProfile.OrgId.ToString() : returnData.OrgId.ToString();
                        var mySqlDynamic = mr.aoii.s;
                        var selectListItems = await clConnObj
                            .ExecuteSQLAsync<SelectListItem>(mySqlDynamic, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rOrgIdLevel", SqlDbType.Int, OrgId)
                            );
                        return new JsonResult(selectListItems);
                    }
                    else
                    {
                        return new JsonResult("");
                    }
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
        /// Fills the function list, narrowed by department group when one is chosen and by
        /// organisation otherwise.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] Object Obj)
        {
            dynamic returnData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            ///เช็ค ParticipantType Type
            try
            {
                var ParticipantType = "";
                if (returnData.ParticipantType > 0)
                {
                    if (returnData.ParticipantType == 1009)
                    {
                        // Nested choice: DepartmentGroupId "0" means none chosen, so OrgId is used
                        // (or the session OrgId if OrgId is ""); e.g. DepartmentGroupId "0", OrgId
                        // "" sends the session OrgId, while DepartmentGroupId "12" sends "12"
                        // whatever OrgId holds.
                        var OrgId = returnData.DepartmentGroupId == "0" ? returnData.OrgId == "" ? SecuritySession.UserProfile.OrgId.ToString() : returnData.OrgId.ToString() : returnData.DepartmentGroupId.ToString();
                        // The chosen id goes into @rOrgIdLevel, the same parameter the department
                        // group handler uses.
                        var mySqlDynamic = mr.aohk.s;
                        var selectListItems = await clConnObj
                            .ExecuteSQLAsync<SelectListItem>(mySqlDynamic, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rOrgIdLevel", SqlDbType.Int, OrgId)
                             );
                        return new JsonResult(selectListItems);
                    }
                    else
                    {
                        return new JsonResult("");
                    }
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
        /// Fills the employee type group list; it needs no selection from the request beyond the
        /// ParticipantType gate.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] Object Obj)
        {
            dynamic returnData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            ///เช็ค ParticipantType Type
            try
            {
                var ParticipantType = "";
                if (returnData.ParticipantType > 0)
                {
                    if (returnData.ParticipantType == 1009)
                    {
                        var mySqlDynamic = mr.aook.s;
                        var selectListItems = await clConnObj
                            .ExecuteSQLAsync<SelectListItem>(mySqlDynamic, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                           );
                        return new JsonResult(selectListItems);
                    }
                    else
                    {
                        return new JsonResult("");
                    }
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
        /// Fills the employee type list, filtered by the chosen employee type group.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] Object Obj)
        {
            dynamic returnData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            ///เช็ค ParticipantType Type
            try
            {
                var ParticipantType = "";
                if (returnData.ParticipantType > 0)
                {
                    if (returnData.ParticipantType == 1009)
                    {
                        // EmpTypeGroupId "0" falls back to OrgId, then to the session OrgId, and
                        // the result is sent as @rEmployeeTypeGroupId; e.g. EmpTypeGroupId "0",
                        // OrgId "7" sends "7" as the group id.
                        var EmpTypeGroupId = returnData.EmpTypeGroupId == "0" ? returnData.OrgId == "" ? SecuritySession.UserProfile.OrgId.ToString() : returnData.OrgId.ToString() : returnData.EmpTypeGroupId.ToString();
                        var mySqlDynamic = mr.apag.s;
                        var selectListItems = await clConnObj
                            .ExecuteSQLAsync<SelectListItem>(mySqlDynamic, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, EmpTypeGroupId)
                         );
                        return new JsonResult(selectListItems);
                    }
                    else
                    {
                        return new JsonResult("");
                    }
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
                /// Looks up a profile by the posted IdNo and returns its title plus the ids needed
                /// to preset the other criteria fields.
                /// </summary>
                public async Task<IActionResult> OnPostGetTitleByCode([FromBody] Object Obj)
        {
            dynamic returnData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {

                // Only an empty string is rejected here; any other IdNo value goes to the query.
                if (returnData.IdNo != "")
                {
                    // A new connection object is built from strConnectionString for this call and
                    // used for this lookup.
                    clConn clConnObj = new(strConnectionString);
                    var mySql = mr.apcs.s;
                    // The call is awaited through .Result, so the request thread blocks until the
                    // DataTable is filled.
                    DataTable dt = clConnObj
                        .ExecuteSQLAsync<DataTable>(mySql,System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@profileno", SqlDbType.VarChar, returnData.IdNo)).Result;

                    // Only the first row is read; an empty table or a null numeric column makes
                    // the indexing or Convert call throw, which the catch turns into the empty
                    // tableData payload.
                    var DataJsonOut = new
                    {
                        TitleCode = dt.Rows[0]["title_code"].ToString(),
                        TitleDesc = dt.Rows[0]["title_desc"].ToString(),
                        ProfileId = Convert.ToInt64(dt.Rows[0]["ProfileId"].ToString()),
                        AssignId = Convert.ToInt64(dt.Rows[0]["AssignId"].ToString()),
                        DepartmentGroupId = Convert.ToInt32(dt.Rows[0]["DepartmentGroupId"].ToString()),
                        EmployeeTypeGroupId = Convert.ToInt32(dt.Rows[0]["EmployeeTypeGroupId"].ToString()),
                        OrgId = Convert.ToInt32(dt.Rows[0]["OrgId"].ToString()),
                        FunctionId = Convert.ToInt32(dt.Rows[0]["FunctionId"].ToString()),
                        EmployeeTypeId = Convert.ToInt32(dt.Rows[0]["EmployeeTypeId"].ToString()),

                    };
                    return new JsonResult(DataJsonOut);
                }
                else
                {
                    // The "is var" pattern always matches, so this always returns Content with
                    // {"tableData":[]} and the null branch is never taken.
                    return System.Text.Json.JsonSerializer.Serialize(new { tableData = new List<string> { } }) is var ret36 ? Content(ret36, "application/json") : null;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Gives the same empty tableData shape as the no-input case, so the client cannot
                // tell a failed lookup from a blank IdNo.
                return System.Text.Json.JsonSerializer.Serialize(new { tableData = new List<string> { } }) is var ret37 ? Content(ret37, "application/json") : null;
            }
        }




                /// <summary>
                /// Resolves a title id to its code and description for the matching input fields.
                /// </summary>
                public async Task<IActionResult> OnPostGetCodeByTitle([FromBody] Object Obj)
        {
            dynamic returnData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {

                // Rejects "", "0" and null, so only a real selection reaches the query.
                if ((returnData.IdTitleId != "" && returnData.IdTitleId != "0" && returnData.IdTitleId != null))
                {
                    clConn clConnObj = new(strConnectionString);
                    // Like the IdNo lookup, this uses its own connection object and blocks on
                    // .Result.
                    var mySql = mr.apcc.s;
                    DataTable dt = clConnObj
                        .ExecuteSQLAsync<DataTable>(mySql, System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@TitleId", SqlDbType.Int, returnData.IdTitleId.ToString())).Result;

                    // Reads the first row only; if the title id matches nothing, the indexing
                    // throws and the catch answers with empty tableData.
                    var DataJsonOut = new { TitleCode = dt.Rows[0]["title_code"].ToString(), TitleDesc = dt.Rows[0]["title_desc"].ToString() };
                    return new JsonResult(DataJsonOut);
                }
                else
                {
                    // Always returns {"tableData":[]} as application/json, since the pattern match
                    // cannot fail.
                    return System.Text.Json.JsonSerializer.Serialize(new { tableData = new List<string> { } }) is var ret38 ? Content(ret38, "application/json") : null;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Errors end in the same empty payload after being logged.
                return System.Text.Json.JsonSerializer.Serialize(new { tableData = new List<string> { } }) is var ret39 ? Content(ret39, "application/json") : null;
            }
        }
    }
}
