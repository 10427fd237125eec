/*
 * Answers an AJAX post carrying a CompanyGroup id with that group's company profiles as
 * select-list items, or an empty JSON string when the id is not positive or the query fails.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

using Newtonsoft.Json.Linq;

using LordeFen.Core.Common;

using System.Data;
using System.Runtime;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        [Obsolete]
        public async Task<JsonResult> OnPostCommon(object Obj)
        {
            // Parsing sits outside the try, so malformed JSON throws out of the handler instead of
            // returning the empty result.
            dynamic jsonObject = JObject.Parse(Obj.ToString());
            try
            {
                if (jsonObject.CompanyGroup > 0)
                {
                    var spname = General._StrPullCompanyProfileList;
                    // Both parameters are passed as strings, and the bit parameter receives
                    // "False".
                    var Lst = await clConnObj.ExecuteSQLAsync<SelectListItem>(spname,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jsonObject.CompanyGroup.ToString()));

                    return new JsonResult(Lst);
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // The error is logged, then the caller gets the same empty string as for a
                // non-positive group, so the two cases look alike.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
