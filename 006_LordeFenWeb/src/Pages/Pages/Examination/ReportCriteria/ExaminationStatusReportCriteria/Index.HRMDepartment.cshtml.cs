/*
 * Returns, as JSON, the select-list items for the function posted from the form. The SQL text
 * comes from mr fields and is narrowed to the user's location when a configuration flag is set.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostHRMDepartment([FromForm] object Obj)
        {
            dynamic val = JObject.Parse(Obj.ToString());
            try
            {
                // When Function is zero or negative, no query runs and the caller gets an
                // empty-string JSON.
                if (val.Function > 0)
                {
                    string text = mr.auni.s;
                    if (bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise")))
                    {
                        // The location id is concatenated into the SQL text, while the function id
                        // is bound as a parameter.
                        text = mr.aung.s + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    }

                    // Rows are mapped to SelectListItem, with @rIsObsolete bound to false.
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(text, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, val.Function.ToString())));
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // The client gets the same empty-string JSON as when no function is selected.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
