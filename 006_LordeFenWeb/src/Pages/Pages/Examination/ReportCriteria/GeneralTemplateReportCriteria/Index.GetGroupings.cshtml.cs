/*
 * Returns the template groupings for the posted Business sector id as select-list items, or an
 * empty JSON string when the id is not positive or the query throws.
 */
#pragma warning disable CS8604 // Hide the Possible null reference to Suppress the warning
#region Import library
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
#endregion Import library

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    /// <summary>
    /// This class handles the master related activities
    /// </summary>
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnPostGetGroupingsAsync(object Obj) 
        {
            // Parsing runs outside the try block, so malformed JSON is not logged or turned into
            // an empty result here.
            dynamic strParseParam = JObject.Parse(Obj.ToString());
            try
            {
                // A Business value of 0 or below skips the query and falls through to the empty
                // result.
                if (strParseParam.Business > 0)
                {
                    string strSql = "modSpGblRpt_ExamReportCriterias.GetTemplateGroupings";

                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, strParseParam.Business.ToString()));

                    return new JsonResult(result);
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // The caller gets the same empty string as for a non-positive id.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }

}
