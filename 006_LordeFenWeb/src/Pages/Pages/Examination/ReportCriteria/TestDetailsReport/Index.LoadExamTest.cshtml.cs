/*
 * Answers a page POST whose JSON form body carries a Business value, returning as JSON the
 * select-list items a text query yields for that sector, or an empty string.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using static Dapper.SqlMapper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostLoadExamTestAsync([FromForm] object Obj)
        {
            // Parsing happens before the try, so a body that isn't valid JSON throws here and
            // isn't logged below.
            dynamic obj = JObject.Parse(Obj.ToString());

            try
            {

                if (obj.Business > 0)
                {
                    var strSPCmd = mr.auou.s;

                    // The query is limited to non-obsolete rows of the sector given by Business.
                    var lstpat = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                        strSPCmd,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, obj.Business.ToString()));
                  
                    return new JsonResult(lstpat);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                // Failures return the same empty string as a non-positive Business, so the caller
                // can't tell them apart.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

    }
}
