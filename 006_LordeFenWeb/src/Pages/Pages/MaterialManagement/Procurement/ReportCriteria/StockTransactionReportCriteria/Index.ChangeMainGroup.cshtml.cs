/*
 * Returns, for a posted JSON body with a MainGroup value, a JSON list of SelectListItem rows from
 * a text SQL query run with that group id, the session user's OrgId and a false obsolete flag. A
 * MainGroup of zero or less, or any exception during the query, yields an empty-string JSON result
 * instead.
 */
using System;
using System.Data;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Serilog;
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockTransactionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostChangeMainGroup(object Obj)
        {
            // Parsing sits outside the try, so malformed JSON is not caught by the handler below.
            dynamic jsonRes = JObject.Parse(Obj.ToString());
            try
            {
                // For example, MainGroup 0 or -3 skips the query and returns "".
                if (jsonRes.MainGroup > 0)
                {
                    string strSQLID = mr.auzl.s;
                    // The SQL text comes from mr.auzl.s, and every parameter value is handed to
                    // GetSqlParam as a string alongside its SQL type.
                    var DataSet = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQLID,
                                                                                       CommandType.Text,
                                                                                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.BigInt, jsonRes.MainGroup.ToString()));
                    return new JsonResult(DataSet);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The caller gets the same "" as for a non-positive group, so a failure looks like
                // an empty selection.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
}
}
}
