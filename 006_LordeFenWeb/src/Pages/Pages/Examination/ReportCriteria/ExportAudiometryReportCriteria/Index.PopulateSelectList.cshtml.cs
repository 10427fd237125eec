/*
 * Parses the posted form object as JSON and, when it carries a positive DepartmentGroup, runs a
 * parameterized SQL query whose rows come back as select list items in a JSON response. A zero or
 * negative group, or any exception raised inside the try, returns a JSON empty string instead.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostPopulateSelectListAsync([FromForm]object Obj)
        {
            // Parsing happens before the try, so malformed input is not handled by the catch
            // below.
            dynamic RequestJObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                if (RequestJObj.DepartmentGroup > 0)
                {
                    string sqlQuery = mr.aunn.s;
                    // The obsolete flag is always passed as false, and the department group is
                    // passed as its string form.
                    var ResultList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, RequestJObj.DepartmentGroup.ToString())
                        );

                    var json = new JsonResult(ResultList);
                    return json;
                }
                else
                {
                    var json = new JsonResult("");
                    return json;
                }
            }
            catch (Exception e)
            {
                // The exception is logged with Serilog, and the caller receives the same empty
                // result as the non-positive group case.
                Serilog.Log.Error(e, e.Message);

                var json = new JsonResult("");
                return json;
            }
        }
    }
}
