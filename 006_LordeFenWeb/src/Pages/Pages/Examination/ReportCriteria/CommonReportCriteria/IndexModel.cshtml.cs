/*
 * Serves an autocomplete POST: it reads a department group id from a JSON payload and, for a
 * positive id, queries non-obsolete items of that group and returns them as select-list items in
 * JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{

    public partial class IndexModel : MasterPageModel
    {
        #region REGION - OBJECT METHOD
        public async Task<JsonResult> OnPostGetDepartmentGroup_AutocompleteAsync(object Obj)
        {
            dynamic jsonObj = JObject.Parse(Obj.ToString());
            try
            {
                // Zero or negative ids skip the database; an id of 5, for example, runs the query
                // with @rDepartmentGroupId "5".
                if (jsonObj.DepartmentGroup > 0)
                {
                    string subsql = DbSql.mr001_0067_List;
                    var departmentGroupItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(subsql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonObj.DepartmentGroup.ToString()));
                    return new JsonResult(departmentGroupItems); // Return as JSON to the frontend
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // An error is logged and answered with the same empty-string JSON as a
                // non-positive id, so the caller cannot tell the two apart.
                return new JsonResult("");
            }
        }
        #endregion
    }

}
