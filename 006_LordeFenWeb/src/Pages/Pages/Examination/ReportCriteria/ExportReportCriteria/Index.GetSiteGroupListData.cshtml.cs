/*
 * Returns a JSON list of select items for one sector: the request object is parsed as JSON and its
 * Business value filters a text query; an empty string is returned when Business is not positive
 * or the query throws.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetGetSiteGroupListData(object Obj)
        {
            dynamic JObj = JObject.Parse(Obj.ToString());
            try
            {
                if (JObj.Business > 0)
                {
                    var mystr = mr.auot.s;
                    // Business is passed as @rSectorId, with @rIsObsolete fixed to false.
                    var JSeriData = await clConnObj.ExecuteSQLAsync<SelectListItem>(mystr, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, JObj.Business.ToString()));

                    return new JsonResult(JSeriData);
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Errors are logged, then the caller gets the same empty result.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
