/*
 * Returns the dropdown options for a chosen report as JSON, based on a numeric report code in the
 * request body. The body is parsed into a dynamic object, and its Report value picks one branch.
 * Each branch takes a SQL text from MastersResource, runs it through clConnObj.ExecuteSQLAsync as
 * SelectListItem rows with @rIsObsolete set to false, and caches the list under a fixed key.
 * Unknown codes, codes 10095 to 10098, and any exception all give an empty-string JSON result, so
 * the caller always gets a JsonResult.
 */
using Microsoft.AspNetCore.Mvc;

using Microsoft.IdentityModel.Tokens;

using Microsoft.Data.SqlClient;

using System.Dynamic;

using Newtonsoft.Json;

using System.Text.Encodings.Web;

using Microsoft.AspNetCore.DataProtection.KeyManagement;

using Microsoft.AspNetCore.Routing;

using Microsoft.AspNetCore.Http;

using Microsoft.Data.SqlClient.Server;


using Serilog;

using Microsoft.AspNetCore.Mvc.Rendering;

using ClosedXML.Excel;

using LazyCache;

using Newtonsoft.Json.Linq;



namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// Obj is taken as object, not a typed model, so the JSON is read by re-serializing it with
        /// ToString and parsing it again. The only field read is Report.
        /// </summary>
        public async Task<IActionResult> ChangeddlReportType([FromBody] object Obj)
        {
            // A CachingService is created on each call. Entries are told apart only by the string
            // keys below, which contain no request data.
            IAppCache cache = new CachingService();
            try
            {
                // A null Obj or malformed JSON throws here and ends in the catch block, which
                // returns "". If Report is absent, every comparison below is false and the method
                // reaches the final empty result.
                dynamic json = JObject.Parse(Obj.ToString());

                // The codes are checked one after another. Example: a body of {"Report":10085}
                // fails the first four tests and runs the GenderList query, cached under
                // "GenderWiseList".
                if (json.Report == 10081)
                {
                    string sQryBloodGroup = MastersResource.BloodGroupList.sResourceString;
                    // GetOrAddAsync runs the query only when "BloodGroupList" is not already
                    // cached. Later calls for this code get the stored list for as long as the
                    // entry remains, so database changes made in between are not seen through this
                    // path.
                    IEnumerable<SelectListItem> lstBloodGroup = await cache.GetOrAddAsync("BloodGroupList", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryBloodGroup, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstBloodGroup);
                }
                else if (json.Report == 10082)
                {
                    string sQryBloodGroup = MastersResource.BloodGroupSummary.sResourceString;
                    IEnumerable<SelectListItem> lstBloodGroup = await cache.GetOrAddAsync("BloodGroupSummary", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryBloodGroup, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstBloodGroup);
                }
                else if (json.Report == 10083)
                {
                    string sQryBloodGroup = MastersResource.BloodGroupChart.sResourceString;
                    IEnumerable<SelectListItem> lstBloodGroup = await cache.GetOrAddAsync("BloodGroupChart", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryBloodGroup, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstBloodGroup);
                }
                else if (json.Report == 10084)
                {
                    // This branch reuses the BloodGroupChart query from code 10083 but caches it
                    // under its own key. The two codes therefore hold separate copies of the same
                    // query result.
                    string sQryBloodGroup = MastersResource.BloodGroupChart.sResourceString;
                    IEnumerable<SelectListItem> lstBloodGroup = await cache.GetOrAddAsync("BloodGroupAgeGroupWise", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryBloodGroup, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstBloodGroup);
                }
                else if (json.Report == 10085)
                {
                    string sQryGenders = MastersResource.GenderList.sResourceString;
                    // The flag is passed as the string from false.ToString(), which is "False",
                    // together with SqlDbType.Bit. The same pattern is used in every branch.
                    IEnumerable<SelectListItem> lstGenders = await cache.GetOrAddAsync("GenderWiseList", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryGenders, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstGenders);
                }
                else if (json.Report == 10086)
                {
                    string sQryGenders = MastersResource.GenderList.sResourceString;
                    // Codes 10085, 10086 and 10087 all run the GenderList query and differ only in
                    // cache key. Changing the resource text affects all three, but each key
                    // refreshes only when its own entry is rebuilt.
                    IEnumerable<SelectListItem> lstGenders = await cache.GetOrAddAsync("GenderWiseSummary", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryGenders, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstGenders);
                }
                else if (json.Report == 10087)
                {
                    string sQryGenders = MastersResource.GenderList.sResourceString;
                    IEnumerable<SelectListItem> lstGenders = await cache.GetOrAddAsync("GenderAgeGroupWise", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryGenders, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstGenders);
                }
                else if (json.Report == 10088)
                {
                    string sQryProcess = MastersResource.ProcessWiseList.sResourceString;
                    IEnumerable<SelectListItem> lstProcess = await cache.GetOrAddAsync("ProcessWiseList", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryProcess, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstProcess);
                }
                else if (json.Report == 10089)
                {
                    string sQryProcess = MastersResource.ProcessWiseSummary.sResourceString;
                    IEnumerable<SelectListItem> lstProcess = await cache.GetOrAddAsync("ProcessWiseSummary", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryProcess, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstProcess);
                }
                else if (json.Report == 10090)
                {
                    string sQryProcess = MastersResource.ProcessWiseSummary.sResourceString;
                    // This branch runs the same ProcessWiseSummary text as 10089 under the key
                    // "ProcessAgeGroupWise". The same pairing exists for 10093 with 10092.
                    IEnumerable<SelectListItem> lstProcess = await cache.GetOrAddAsync("ProcessAgeGroupWise", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryProcess, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstProcess);
                }
                else if (json.Report == 10091)
                {
                    string sQryMaritalStatus = MastersResource.MaritalStatusList.sResourceString;
                    IEnumerable<SelectListItem> lstMaritalStatus = await cache.GetOrAddAsync("MaritalStatusList", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryMaritalStatus, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstMaritalStatus);
                }
                else if (json.Report == 10092)
                {
                    string sQryMaritalStatus = MastersResource.MaritalStatusSummary.sResourceString;
                    IEnumerable<SelectListItem> lstMaritalStatus = await cache.GetOrAddAsync("MaritalStatusSummary", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryMaritalStatus, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstMaritalStatus);
                }
                else if (json.Report == 10093)
                {
                    string sQryMaritalStatus = MastersResource.MaritalStatusSummary.sResourceString;
                    IEnumerable<SelectListItem> lstMaritalStatus = await cache.GetOrAddAsync("MaritalStatusAgeGroupWise", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryMaritalStatus, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()) }));

                    return new JsonResult(lstMaritalStatus);
                }
                else if (json.Report == 10094)
                {
                    string sQryEmpDependantList = MastersResource.EmployeeDependantList.sResourceString;
                    // This is the one branch with a second parameter: @rId is fixed to 1 as a
                    // string for an Int parameter. The cache key has no id in it, so the list
                    // stored under "EmployeeDependantList" is always the one built for id 1.
                    IEnumerable<SelectListItem> lstEmpDependantList = await cache.GetOrAddAsync("EmployeeDependantList", () => clConnObj.ExecuteSQLAsync<SelectListItem>(sQryEmpDependantList, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, "1") }));

                    return new JsonResult(lstEmpDependantList);
                }
                else if (json.Report == 10095 || json.Report == 10096 || json.Report == 10098 || json.Report == 10097)
                {
                    // These four codes are known but have no option list. They return the same
                    // empty-string JSON as an unmatched code, so the client cannot tell the two
                    // cases apart.
                    return new JsonResult("");
                }

                // This is reached for any Report value not listed above, including a missing one.
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Serilog records the full exception before it is swallowed. This log is the only
                // trace of a parse or database failure, because the client receives the same "" as
                // for an unmatched code.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
