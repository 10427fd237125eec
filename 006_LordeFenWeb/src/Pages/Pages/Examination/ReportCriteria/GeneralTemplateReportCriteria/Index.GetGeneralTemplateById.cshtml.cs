/*
 * Looks up a general template by its numeric id, taken from a JSON request object, and returns the
 * matching rows as select-list items in a JSON result; an empty string means no result.
 */
#region "Imports"

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;

#endregion "Imports"

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region "Function"

        private async Task<JsonResult> GetGeneralTemplateById(object Obj)
        {
            // Parsing happens before the try, so malformed JSON reaches the caller instead of
            // producing the empty result.
            dynamic Criteria = JObject.Parse(Obj.ToString());
            try
            {
                // An id of zero or below skips the database and returns the empty result.
                if (Criteria.Report > 0)
                {
                    // Only non-obsolete rows are requested, because false is passed as the one-bit
                    // @rIsObsolete flag.
                    var Result = await clConnObj.ExecuteSQLAsync<SelectListItem>(clConstCommon.CommandText.GetGeneralTemplateById, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                        clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.Int, Criteria.Report.ToString()));
                    return new JsonResult(Result);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception Ex)
            {
                // Query failures are logged and then return the same empty result as an invalid
                // id.
                Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }

        #endregion "Function"
    }
}
