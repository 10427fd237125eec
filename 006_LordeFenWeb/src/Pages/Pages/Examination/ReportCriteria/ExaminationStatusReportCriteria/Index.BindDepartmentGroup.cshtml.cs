/*
 * Razor Pages GET handler: it parses a JSON argument and, if its DepartmentGroup is positive,
 * returns the stored procedure's rows as select-list items in JSON; otherwise it returns an empty
 * string.
 */
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetBindDepartmentGroupAsync(object Obj)
        {
            // Parsing runs before the try block, so a parse exception is not caught by this
            // handler.
            dynamic d = JObject.Parse(Obj.ToString());
            try
            {
                if (d.DepartmentGroup > 0)
                {
                    // The obsolete flag is passed as false, and the group id as an int parameter.
                    dynamic DepartmentGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(DatabaseSchemas.System + ".usp_BindDepartmentGroup", System.Data.CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, d.DepartmentGroup.ToString()));

                    return new JsonResult(DepartmentGroup);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                // After logging, the caller gets the same empty-string result as the non-positive
                // case.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
