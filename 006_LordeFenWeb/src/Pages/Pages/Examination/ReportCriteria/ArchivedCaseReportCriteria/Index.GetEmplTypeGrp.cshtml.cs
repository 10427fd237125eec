/*
 * Razor Pages POST handler that returns dropdown items as JSON. It parses the posted object and
 * checks its EmployeeTypeGroup value. A positive value picks one SQL text, with that group id as
 * an extra parameter; otherwise another SQL text runs with only the obsolete flag and organisation
 * id. Errors are logged and an empty-string result is returned.
 */
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Common;
using Serilog;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetEmplTypeGrp(object Obj)
        {
            try
            {
                // Obj's text must be a JSON object, or parsing throws into the catch.
                dynamic o = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                // Zero or negative group ids take the unfiltered branch.
                if ((o.EmployeeTypeGroup > 0))
                {
                    string sSql = mr.auhx.s;
                    // The obsolete flag is always sent as false, and the organisation id comes
                    // from the session's user profile.
                    var res = clConnObj.ExecuteSQLAsync<SelectListItem>(sSql, CommandType.Text,
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                            , clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, o.EmployeeTypeGroup.ToString()));

                    IEnumerable<SelectListItem> modelList = await res;
                    return new JsonResult(modelList);
                }
                else
                {
                    string sSql = mr.auhw.s;
                    var res = clConnObj.ExecuteSQLAsync<SelectListItem>(sSql, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                    IEnumerable<SelectListItem> modelList = await res;
                    return new JsonResult(modelList);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure, clients get a string instead of an array, so they must handle both
                // shapes.
                return new JsonResult("");
            }
        }
    }
}
