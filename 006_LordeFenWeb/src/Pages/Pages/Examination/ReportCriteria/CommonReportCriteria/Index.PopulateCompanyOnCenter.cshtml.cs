/*
 * Serves a cascading dropdown request by reading a Business id from JSON input and returning, as
 * JSON, the select-list items the CriteriaInstance.popRptCFCompany query yields for that sector.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Data;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region Cascading DDLs

        public async Task<JsonResult> OnGetpopulateCompanyOnCenterAsync(object Obj)
        {
            try
            {
                // Obj's text is parsed as JSON; malformed input throws and reaches the catch,
                // which logs it and returns an empty string.
                dynamic data = JObject.Parse(Obj.ToString());
                // A zero or negative id skips the query and returns an empty string.
                if (data.Business > 0)
                {
                    string sQry = CriteriaInstance.popRptCFCompany;
                    // The Business id is bound to @rSectorId, and @rIsObsolete is fixed to false.
                    var objArray = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQry, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, data.Business.ToString()));
                    return new JsonResult(objArray);
                }
                else
                    return new JsonResult("");
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); return new JsonResult(""); }
        }
        #endregion
    }
}
