/*
 * Answers a posted department group id with that group's departments as JSON select-list items,
 * fetched from a stored procedure, or with an empty string when no group id above zero is given or
 * the query fails.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using Newtonsoft.Json.Linq;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDepartmentGroup(object Obj)
        {
            // Parsing runs before the try, so malformed JSON is not caught by the handler below.
            dynamic jsonObj = JObject.Parse(Obj.ToString());

            try
            {
                // For example, a group of 0 returns an empty string instead of a list.
                if (jsonObj.DepartmentGroup > 0)
                {
                    // Both parameters are passed as strings, with @rIsObsolete fixed to false.
                    var rtndata = await clConnObj.ExecuteSQLAsync<SelectListItem>("cmspGetDepartmentList",
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonObj.DepartmentGroup.ToString())
                    );
                    return new JsonResult(rtndata);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the caller gets the same empty result as for no group.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
