/*
 * Serves an AJAX POST from the page: when the JSON body's CompanyGroup is positive, it runs a text
 * SQL command for that group, passing false for the obsolete flag, and returns the rows as
 * select-list items in JSON; otherwise it returns an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Data.Common;
using System.Net.Mail;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnPostGetExaminationDateCriteriaAjaxAsync([FromBody] object Obj)
        {
            try
            {
                // The bound body is turned back into text and parsed so its fields can be read by
                // name.
                dynamic j = JObject.Parse(Obj.ToString());                

                if (j.CompanyGroup > 0)
                {
                    string SQL = mf.SqlCmd.s;

                    // Parameter values are passed as strings, so the flag goes in as "False".
                    dynamic result = await clConnObj.ExecuteSQLAsync<SelectListItem>(clConnObj, SQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                                                                                               , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, j.CompanyGroup.ToString()));
                    return new JsonResult(result);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the client gets the same empty result as for
                // a non-positive group.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
