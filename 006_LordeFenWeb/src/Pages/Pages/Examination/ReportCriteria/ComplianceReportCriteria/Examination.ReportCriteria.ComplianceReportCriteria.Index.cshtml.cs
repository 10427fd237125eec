/*
 * Returns the panel types for one vertical as JSON select-list items for a dropdown. The request
 * object is parsed as JSON, and a positive Vertical value runs a parameterized query that pulls
 * active panel types sorted by name. A missing result path or any exception gives an empty JSON
 * string instead.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetFill0(object Obj)
        {
            try
            {
                dynamic requestBodyJObject = JObject.Parse(Obj.ToString());
                if (requestBodyJObject.Vertical > 0)
                {
                    var commandText = @"SELECT vt.VerticalPanelTypeId AS Value, vt.PanelType AS Text FROM VerticalPanelType vt WHERE vt.VerticalId = @rVerticalId AND vt.IsObsolete = @rIsObsolete Order by vt.PanelType asc";
                    // IsObsolete is bound to false, so only active panel types are listed; both
                    // values are passed as strings.
                    var ddl = await clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, requestBodyJObject.Vertical.ToString()));
                    return new JsonResult(ddl);
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the caller gets the same empty result as
                // when no vertical is chosen.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
