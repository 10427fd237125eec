/*
 * Returns the users for a posted function id as JSON select-list items, using a location-wise
 * query when the user configuration enables it; a non-positive id or any caught failure yields an
 * empty string.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;

using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetListUserAsync(object Obj)
        {
            dynamic d;

            // Parsing happens before the try block, so malformed JSON in Obj is not caught or
            // logged here.
            d = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            try
            {
                if (d.Function > 0)
                {

                    string strSQLFrmwrk =ExamQry.lstUsers;

                    // bool.Parse throws on any value other than true or false text, which the
                    // catch turns into an empty reply.
                    bool bDepGroup = bool.Parse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    if (bDepGroup)
                    {
                        // The session's location id is joined into the SQL text; the function id
                        // stays a parameter.
                        strSQLFrmwrk = ExamQry.lstUserswithlocation + LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId + @" WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    }

                    var ListUser = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQLFrmwrk, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, (d.Function).ToString()));

                    return new JsonResult(ListUser);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
