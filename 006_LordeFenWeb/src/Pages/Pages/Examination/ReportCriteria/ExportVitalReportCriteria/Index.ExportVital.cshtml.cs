/*
 * Answers a POST whose JSON body carries a CompanyGroup id by running a stored procedure for that
 * group and returning its rows as SelectListItem JSON. A non-positive group id or any exception
 * thrown inside the try gives an empty-string JSON result, and the exception is logged.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data; 

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostExportVital(dynamic Obj)
        {
            // The dynamic body is turned back into text and parsed so its fields can be read by
            // name; this sits outside the try, so a parse error is not caught below.
            dynamic oCollection = JObject.Parse(Obj.ToString());
            try
            {
                // Only positive ids run the query; a CompanyGroup of 0 goes straight to the empty
                // result.
                if (oCollection.CompanyGroup > 0)
                {
                    string cName = mr.auog.s;
                    bool rIsObsolete = false;
                    // The obsolete flag is always false here, and both parameters are passed as
                    // strings for the Bit and BigInt types.
                    var results = await clConnObj.ExecuteSQLAsync<SelectListItem>(cName, CommandType.StoredProcedure,
                                                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                                                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.BigInt, oCollection.CompanyGroup.ToString()));
                    return new JsonResult(results);
                }

                return new JsonResult("");
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
