/*
 * Returns profile list items for a department group as JSON from a page POST, querying a stored
 * procedure only when the posted DepartmentGroup is positive, and otherwise returning an empty
 * JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetExistingProfileDataAsync(object Obj)
        {
            // Parsing sits outside the try, so malformed JSON throws instead of returning the
            // empty result.
            dynamic r = JObject.Parse(Obj.ToString());

            try
            {
                if (r.DepartmentGroup > 0)
                {
                    string LovSQL = "Corporate_Spu_Pdssrg_c_Get_ProfileData";
                    // Only non-obsolete rows are requested, filtered by the group id passed as
                    // text.
                    dynamic Lov = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                        LovSQL,
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, r.DepartmentGroup.ToString())
                    );

                    return new JsonResult(Lov);
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // A logged failure returns the same empty string as a non-positive group, so
                // callers cannot tell them apart.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
