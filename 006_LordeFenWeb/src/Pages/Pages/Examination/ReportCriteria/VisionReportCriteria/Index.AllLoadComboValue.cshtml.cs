/*
 * Returns the companies for a posted company group as JSON select-list items, for filling a
 * dropdown. It returns an empty JSON string when the group is not positive or the query fails.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostAllLoadComboValueAsync(object Obj)
        {
            // Parsing sits outside the try, so malformed input throws to the caller instead of
            // returning "".
            dynamic jsonData = JObject.Parse(Obj.ToString());
            try
            {
                // Only a positive group id runs the query; zero or a negative value returns "".
                if (jsonData.CompanyGroup > 0)
                {
                    string spName = clSpName.usp_EHS_CompanyListLordeFen_GetAsync;
                    dynamic dynData = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                        spName,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jsonData.CompanyGroup.ToString())
                    );

                    return new JsonResult(dynData);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the client gets the same "" as for a
                // non-positive group.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
