/*
 * Returns the non-obsolete test elements, sorted by name, as select-list items in JSON when the
 * posted object carries a positive department group. A non-positive group and a failed query both
 * give an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region "OnGroupChanged"

        public async Task<JsonResult> OnGroupChanged(object Obj)
        {
            // Parsing runs before the try, so malformed JSON is not logged here and reaches the
            // caller.
            dynamic jsonObj = JObject.Parse(Obj.ToString());
            try
            {
                // A group of zero or below skips the query and falls through to the empty result.
                if (jsonObj.DepartmentGroup > 0)
                {
                    string SQLCommand = "select TestElemId, TestElemName from TestElementM where IsObsolete=@rIsObsolete Order by TestElemName";
                    var selTestElm = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(SQLCommand, CommandType.Text, this.clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, jsonObj.DepartmentGroup.ToString()));

                    return new JsonResult(selTestElm);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the client cannot tell a failure from having no
                // group.
                Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }

        #endregion "OnGroupChanged"
    }
}
