/*
 * Returns, as JSON for a dropdown, the employee types found for a posted employee type group and
 * the signed-in user's organization. When no positive group id is posted, it runs a separate
 * stored query without the group id. Query failures are logged and answered with an empty-string
 * JSON result.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    #region "Public Members..."
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnGetEmployeeTypeGroup(object Obj)
        {
            // The request object's string form is parsed here, outside the try, so JSON that fails
            // to parse is not caught by the handler's logging below.
            dynamic jsonData = JObject.Parse(Obj.ToString());
            try
            {
                #region "Employee Type Preview"

                // A group id of 0 or below takes the else branch, so only a chosen group reaches
                // the group-filtered query.
                if (jsonData.EmployeeTypeGroup > 0)
                {
                    string sRefEmployeeType = PEmpReport.GetEmployeeTypeByEmployeeTypeGroup;
                    // Values are passed as strings and typed by GetSqlParam: false for
                    // @rIsObsolete, the profile's OrgId, and the posted group id.
                    var lstEmployeeType = await clConnObj.ExecuteSQLAsync<SelectListItem>(sRefEmployeeType, CommandType.Text,
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, jsonData.EmployeeTypeGroup.ToString()));
                    return new JsonResult(lstEmployeeType);
                }
                else
                {
                    // This query gets only the obsolete flag and organization id, with no group id
                    // parameter.
                    string sResBoolean = PEmpReport.EmptyListQuery;
                    var lstEmployeeType = await clConnObj.ExecuteSQLAsync<SelectListItem>(sResBoolean, CommandType.Text,
                                                    new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                    return new JsonResult(lstEmployeeType);
                }

                #endregion "Employee Type Preview"
            }
            catch (Exception e) { Serilog.Log.Error(e, e.Message); return new JsonResult(""); }
        }
        #endregion "Public Members..."
    }
}
