/*
 * Returns location options as JSON for a sector sent by the client. The request object is parsed,
 * and a SQL text runs only for a positive Business value, with the rows returned as select-list
 * items.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetRentalLocation(object Obj)
        {
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                // A zero or negative Business value skips the query and returns an empty string,
                // not an empty list.
                if (data.Business > 0)
                {
                    string sSQL = mr.getdata.s_LocationData;

                    // Non-obsolete rows are requested by passing false, and Business becomes the
                    // sector id.
                    var result = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text, this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), this.clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, data.Business.ToString()));

                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception edi)
            {
                // Errors are logged, and the caller gets the same empty string as the non-positive
                // case.
                Serilog.Log.Error(edi, edi.Message);
                return new JsonResult("");
            }
        }
    }
}
