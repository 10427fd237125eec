/*
 * Serves department-group and department option lists as JSON, filtered by the function id in the
 * request. Each handler parses the input as JSON and picks a base query from mr. A user
 * configuration flag can switch it to a location-scoped query. The rows are read through clConnObj
 * as SelectListItem. A non-positive id or any exception is answered with an empty JSON string.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;

using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Obj's text must be a JSON object with a Function member.
        /// </summary>
        public async Task<JsonResult> OnGetLoadDepartmentGroupFilter(object Obj)
        {
            try
            {
                dynamic strData = JObject.Parse(Obj.ToString());

                // OnGetLoadDepartmentGroupFilter
                if (strData.Function > 0)
                {
                    string strSql = mr.auni.s;
                    // bool.Parse throws unless the setting reads true or false, so a missing value
                    // ends in the catch.
                    bool DepartmentGroupLocationWise = bool.Parse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    if (DepartmentGroupLocationWise)
                        strSql = mr.aung.s + SecuritySession.UserProfile.LocationId.ToString() + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    // Both parameters are supplied whichever query was chosen, e.g. Function 7 is
                    // passed as "7".
                    var item = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, strData.Function.ToString()));

                    return new JsonResult(item);
                }
                else
                {
                    // This reply is an empty string, not an empty list.
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// POST twin of the handler above, reading Obj from the body and driven by a different
        /// flag.
        /// </summary>
        public async Task<JsonResult> OnPostLoadDepartmentFilter([FromBody] object Obj)
        {
            try
            {
                dynamic strData = JObject.Parse(Obj.ToString());

                // OnGetLoadDepartmentFilter
                if (strData.Function > 0)
                {
                    string strSql = mr.asne.s;
                    bool DepartmentLocationWise = bool.Parse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue(ConfigurationConstant.sHrmDepartmentLocationWise));
                    // The text is mr.asnf.s, the location id, a bracket-and-space constant, then
                    // mr.asnf.s1.
                    if (DepartmentLocationWise)
                        strSql = mr.asnf.s + SecuritySession.UserProfile.LocationId.ToString() + GlobalConstant.Constants.bracketSpaceStr + mr.asnf.s1;
                    var item = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, strData.Function.ToString()));

                    return new JsonResult(item);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
