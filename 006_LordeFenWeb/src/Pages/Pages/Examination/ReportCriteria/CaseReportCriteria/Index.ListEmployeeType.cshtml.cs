/*
 * Handles a posted request on the case report criteria page and returns select-list items as JSON,
 * choosing between two SQL queries by the posted employee type. A positive type adds it as a
 * parameter alongside the current user's organisation and a false obsolete flag; otherwise only
 * the organisation and flag are passed. Failures are logged and yield an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Net.Http;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostListEmployeeType([FromBody] object Obj)
        {
            // Parsing happens before the try block, so a body that is not a JSON object throws out
            // of the handler instead of returning the empty result.
            dynamic json = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // An employee type of zero or less falls to the query without the type parameter.
                if (json.EmployeeType > 0)
                {
                    string sqlsel = mr.auom.s;
                    var getData = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlsel, System.Data.CommandType.Text
                        , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                        , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, json.EmployeeType.ToString()));
                    return new JsonResult(getData);                   
                }
                else
                {
                    string sqlsel = mr.auon.s;
                    SqlParameter[] sqlparaGrp = new SqlParameter[2];
                    sqlparaGrp[0] = clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString());
                    sqlparaGrp[1] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                    var getData = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlsel, System.Data.CommandType.Text, sqlparaGrp);
                    return new JsonResult(getData);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after a caught exception, so the client gets an empty string rather
            // than a list.
            return new JsonResult("");
        }
    }
}
