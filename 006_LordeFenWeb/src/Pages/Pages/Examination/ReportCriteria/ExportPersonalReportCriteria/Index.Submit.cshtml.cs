/*
 * Returns, for an AJAX post, the select-list items a stored procedure yields for a given business
 * sector, or an empty JSON string when the sector is not positive or an error is thrown.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using System.Data;
using ClosedXML.Excel;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Infrastructure;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region SUBMIT
        public async Task<JsonResult> OnPostSubmitAsync([FromBody]dynamic Obj)
        {
            try
            {
                // The bound dynamic body is turned back into text and reparsed as a JObject so its
                // Business member can be read.
                dynamic data = JObject.Parse(Obj.ToString());
                if (data.Business > 0)
                {
                    string mstrSP = commonFunction.ChkStoreProc(GlobalCommonVariables.ExamStoreProc.sprptGetIndividualForm);
                    // The Bit parameter gets the text of false, and the sector id is passed as
                    // text.
                    SqlParameter[] mParam = { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                                            ,clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, data.Business.ToString()) };
                    var lst = await clConnObj.ExecuteSQLAsync<SelectListItem>(mstrSP, CommandType.Text, mParam);

                    return new JsonResult(lst);
                }
                else
                {
                    // Callers get a string here rather than an empty list, so they must handle
                    // both shapes.
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the caller receives the same empty string as for a
                // non-positive sector.
                Log.Error(ex, ex.Message);

                return new JsonResult("");
            }
        }
        #endregion
    }
}
