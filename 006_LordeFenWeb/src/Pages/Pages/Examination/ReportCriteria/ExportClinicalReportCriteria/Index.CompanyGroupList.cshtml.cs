/*
 * Returns, as JSON, the select-list items of one company group for the clinical report export
 * page, or an empty string when no positive group id is given or the query throws.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using System.Data;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetCompanyGroupListAsync(object Obj)
        {
            // Parsing runs before the try block, so an exception thrown here leaves the handler
            // instead of being logged below.
            dynamic prmData = JObject.Parse(Obj.ToString());
            try
            {
                if (prmData.CompanyGroup > 0)
                {
                    string SQLquery = Pms.sypComFunctionSql.sqlComCompanyGroupGetListForExportClinicalReport;

                    // Passing false for @rIsObsolete filters on that flag, and both values are
                    // passed as strings typed Bit and Int.
                    var query = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLquery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                        , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, prmData.CompanyGroup.ToString()));
                    return new JsonResult(query);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The caller gets the same empty string as for a non-positive id, and the error
                // detail stays only in the log.
                return new JsonResult("");
            }
        }

    }
}
