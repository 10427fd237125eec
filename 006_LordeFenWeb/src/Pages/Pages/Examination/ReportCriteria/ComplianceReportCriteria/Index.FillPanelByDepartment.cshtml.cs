/*
 * Returns select-list items filtered by a function id read from a JSON request body, serialized as
 * JSON. By default it runs the query held in m.Sql; when the user configuration switch for
 * location-wise department groups is true, it builds the query from a stored prefix plus the
 * current user's location id.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Threading.Tasks;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region PanelByDepartment

        public async Task<JsonResult> OnFillPanelByDepartmentAsync(object Obj)
        {
            dynamic Body = JObject.Parse(Obj.ToString());

            try
            {
                // A zero or negative function id returns an empty string without querying.
                if (!(Body.Function > 0))
                {
                    return new JsonResult("");
                }

                var Sql = m.Sql;
                // Configuration values other than true or false make bool.Parse throw, which the
                // catch turns into an empty result.
                bool DepartmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));

                if (DepartmentGroupLocationWise == true)
                {
                    // The location id is appended directly after the stored prefix, so that prefix
                    // must end exactly where the id belongs.
                    Sql = m._DepartmentGroupByLocationQrt + SecuritySession.UserProfile.LocationId.ToString() + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                }

                // Both parameters are always passed; the location-wise text references only
                // @rFunctionId and fixes IsObsolete=0 itself.
                var lst = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql
                    , CommandType.Text
                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                    , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, Body.Function.ToString())
                );

                return new JsonResult(lst);
            }
            catch (Exception ex)
            {
                // Errors return the same empty string as a missing function, so callers cannot
                // tell them apart.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion
    }
}
