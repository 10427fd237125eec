/*
 * Answers an AJAX post for this page's doctor drop-down, returning SelectListItem rows as JSON.
 * EmployeeType in the request body chooses between two SQL texts from mr. Both are bound to the
 * session user's organisation, with @rIsObsolete set to false. Any exception is logged and yields
 * an empty string.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Linq.Expressions;
using LordeFen.SessionHelper;
using System.Runtime.ConstrainedExecution;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region ddlDoctor
        public async Task<JsonResult> OnPostDDLDoctorAsync([FromBody] object Obj)
        {
            try
            {

                dynamic response = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                // A positive EmployeeType selects the query that also takes an employee-type
                // parameter; zero or below uses the organisation-only query.
                if (response.EmployeeType > 0)
                {
                    string sSql = mr.spProSel_DoctorIHC;

                    // Each parameter value is passed as a string with its SqlDbType given
                    // alongside.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, response.EmployeeType.ToString())
                    );

                    return new JsonResult(result);
                }
                else
                {
                    string sSql = mr.spProSel_Doctor;

                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSql,
                        CommandType.Text, new[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        }
                    );

                    return new JsonResult(result);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers get an empty string instead of a list here, so client code must handle
                // both shapes.
                return new JsonResult("");
            }
        }
        #endregion
    }
}
