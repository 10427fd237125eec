/*
 * Looks up the departments for a chosen function and returns them to the page as JSON select-list
 * items. The query is picked by a configuration flag. A non-positive function or any error returns
 * an empty string.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetDepartmentAsync(object Obj)
        {
            #region Local Variable
            dynamic rbObj = null;
            #endregion Local Variable

            dynamic response = null;
            rbObj = JObject.Parse(Obj.ToString());
            try
            {
                // A Function of zero or less, such as 0 for no selection, skips the query and
                // returns an empty string.
                if (rbObj.Function > 0)
                {
                    string qry = mr.aunh.s;
                    // bool.Parse throws on any value other than true or false, and the catch then
                    // returns an empty string.
                    bool DepartmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    // This location-wise query appends the user's location id, filters by
                    // @rFunctionId and sorts by title.
                    if (DepartmentGroupLocationWise)
                        qry = mr.aung.s + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    response = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                                        qry, CommandType.Text,
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, rbObj.Function.ToString()));

                    response = new JsonResult(response);
                }
                else
                {
                    response = new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                // Errors are logged, and the client receives an empty string rather than an error
                // status.
                Log.Error(ex, ex.Message);
                response = new JsonResult("");
            }
            return response;
        }
    }
}
