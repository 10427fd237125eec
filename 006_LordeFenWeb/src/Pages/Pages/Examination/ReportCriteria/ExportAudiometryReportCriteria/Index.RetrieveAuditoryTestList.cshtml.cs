/*
 * Returns the select-list items for a chosen vertical as JSON, or an empty string when no vertical
 * is given or the query fails.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetRetrieveAuditoryTestList(object Obj)
        {
            // Parsing happens before the try, so malformed JSON propagates to the caller instead
            // of reaching the catch below.
            dynamic objects = JObject.Parse(Obj.ToString());
            try
            {
                // A Vertical of 0 or less skips the query entirely.
                if (objects.Vertical > 0)
                {
                    string sqlSELECT = mr.auod.s;

                    // Both parameter values are passed as text: false becomes "False" for the bit
                    // flag, and Vertical's string form is used for the int.
                    var VerticalList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSELECT, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, objects.Vertical.ToString()));
                    return new(VerticalList);
                }
                else
                {
                    return new("");
                }
            }
            catch (Exception ex)
            {
                // The failure is logged, and the client gets the same empty-string result as the
                // no-vertical case.
                Serilog.Log.Error(ex, ex.Message);
                return new("");
            }
        }
    }
}
