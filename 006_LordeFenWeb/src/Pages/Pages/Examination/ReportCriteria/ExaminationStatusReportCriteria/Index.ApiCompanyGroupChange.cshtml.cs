/*
 * Page handler that takes a posted JSON body with a CompanyGroup value and returns the matching
 * rows as JSON select-list items, or an empty string otherwise.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostApiCompanyGroupChangeAsync(dynamic Obj)
        {
            // Parsing happens before the try block, so malformed JSON is not caught by this
            // handler.
            dynamic jarr = JObject.Parse(Obj.ToString());

            try
            {
                // Zero or negative group ids skip the query entirely.
                if (jarr.CompanyGroup > 0)
                {
                    string sp = Sps.sEXAMINATION_MEDICAL_REPORT;

                    // Rows are read as SelectListItem, and the obsolete flag is always sent as
                    // false.
                    var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(sp, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jarr.CompanyGroup.ToString()));

                    return new JsonResult(data);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The error is logged, and the client gets the same empty result as for a missing
                // group.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
