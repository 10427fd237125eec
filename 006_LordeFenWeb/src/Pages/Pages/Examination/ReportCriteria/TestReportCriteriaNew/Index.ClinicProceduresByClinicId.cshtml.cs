/*
 * Answers a GET request with the clinic procedures for the business id read from a JSON query
 * value, returning them as select-list items, or an empty JSON string when the id is not positive
 * or the query throws.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnGetClinicProceduresByClinicIdAsync([FromQuery] object Obj)
    {
        dynamic d = JObject.Parse(Obj.ToString());
        try
        {
            // A zero or negative Business skips the query.
            if (d.Business > 0)
            {
                var s = clsLIS.SP.ExamResult.DropDown.cClinicProcedures;
                // Business is passed as the sector id, and the false bit asks for non-obsolete
                // procedures.
                var objResult = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(s, CommandType.Text,
                    this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    this.clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, d.Business.ToString()));
                return new JsonResult(objResult);
            }
            else
            {
                return new JsonResult("");
            }
        }
        catch (Exception ex)
        {
            // The caller gets the same empty string as when Business is not positive, so the two
            // cases look alike to the client.
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
