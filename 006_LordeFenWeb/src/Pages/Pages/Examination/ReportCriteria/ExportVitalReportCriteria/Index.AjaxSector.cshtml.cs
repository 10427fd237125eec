/*
 * Answers an AJAX post by reading Business from the posted JSON, running the sector query for a
 * positive value and returning the rows as select-list items in JSON; any other value or an error
 * returns an empty string.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostAjaxSectorAsync(object Obj)
    {
        // The posted object is turned back into text and parsed dynamically, so Business is
        // resolved only at runtime.
        dynamic rObj = JObject.Parse(Obj.ToString());
        try
        {
            if (rObj.Business > 0)
            {
                string sql = Resource.uspCheckSector;
                // The Business value is sent as the sector id, and the obsolete flag is sent as
                // false.
                var resultPlant = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, rObj.Business.ToString()));

                return new JsonResult(resultPlant);
            }
            else
            {
                return new JsonResult("");
            }
        }
        catch (Exception ex)
        {
            // Errors get the same empty-string reply as a non-positive Business, so the caller
            // cannot tell the two apart.
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
