/*
 * Reads a template detail id from the posted JSON, passes it as an integer SQL parameter to a text
 * command, and returns the resulting items as JSON. An empty string comes back when the id is not
 * positive or the query throws.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Common;
using LordeFen.Web;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetUploadFileDetails(dynamic Obj)
        {
            // Parsing sits outside the try block, so malformed input is not caught or logged here.
            var jsonObj = JObject.Parse(Obj.ToString());
            try
            {
                // Ids of zero or below skip the database call.
                if (jsonObj.Parameter > 0)
                {
                    string uuid = mr.auoz.s;
                    dynamic list = await clConnObj.ExecuteSQLAsync<SelectListItem>(uuid, CommandType.Text,
                        clConnObj.GetSqlParam("@rGeneralExaminationTemplateDetailId", SqlDbType.Int, jsonObj.Parameter.ToString()));
                    return new JsonResult(list);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // Errors get the same empty-string reply as the no-id case, so callers cannot tell
                // them apart.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
