/*
 * Parses the request object as JSON. For a positive DepartmentGroup, it runs a parameterised text
 * query and returns its rows as SelectListItem values in a JsonResult; otherwise it returns an
 * empty-string JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnGetDepartmentGroupDetailsAsync(object Obj)
        {
            // Parsing happens before the try, so malformed input throws to the caller instead of
            // returning an empty result.
            dynamic data = JObject.Parse(Obj.ToString());
            try
            {
                // A zero or negative group id skips the database; for example, 0 returns "".
                if (data.DepartmentGroup > 0)
                {
                    string sSQLS = mr.auno.s;

                    var result = await ExecuteSQLAsync<SelectListItem>(clConnObj,
                            sSQLS, System.Data.CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, data.DepartmentGroup.ToString())
                        );

                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception Ex)
            {
                // Errors are logged, not rethrown, so the caller gets the same empty result as for
                // an invalid group.
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }
    }
}
