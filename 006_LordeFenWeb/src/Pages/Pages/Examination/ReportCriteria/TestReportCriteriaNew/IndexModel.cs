/*
 * Serves a page handler that parses its argument as a JSON object and, when its CompanyGroup value
 * is positive, runs a text SQL query filtered by that group and a false obsolete flag, returning
 * the rows as select-list items in a JSON result. A non-positive group, a parse failure or a query
 * failure each yields a JSON empty string, with exceptions logged.
 */
using LordeFen.Core.Common;
using LordeFen.Portal;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    public partial class IndexModel : MasterPageModel
    {
        #region Event Header

        #region OnReadcboCompanyGroup
        public async Task<JsonResult> OnReadcboCompanyGroup(object Obj)
        {
            dynamic requestObj;
            try
            {
                // Malformed text throws here and is caught by the outer handler.
                requestObj = JObject.Parse(Obj.ToString());
                try
                {
                    // Example: CompanyGroup 5 runs the query with @rCompanyGroupId bound to "5";
                    // zero or a negative value skips the database.
                    if(requestObj.CompanyGroup > 0){
                        var query = mr.auog.s;
                        // Parameter values are handed over as strings, so the group id and false
                        // are converted with ToString before binding.
                        var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(query
                       , CommandType.Text
                       , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                       , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, requestObj.CompanyGroup.ToString()));
                   return new JsonResult(data);
                   }
                   else{
                        return new JsonResult("");
                   }
                }
                catch (Exception ex)
                {
                    // Query or comparison failures end here, giving the caller the same
                    // empty-string result as the non-positive case.
                    Log.Error(ex, ex.Message);
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            
        }
        #endregion

        #endregion


    }

}
