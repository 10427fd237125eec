/*
 * Two POST handlers for the archived case report criteria page. The viewer handler fills a report
 * detail from the posted JSON and returns what commonFunction builds from it. The lookup handler
 * returns department items for a posted function id. Both log any exception and return an empty
 * string in place of data.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Data;
using System.Threading.Tasks;
using ITfoxtec.Identity.Saml2.Tokens;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetViewerData([FromBody] dynamic fromdata)
        {
            // Stays empty when any step fails, so the client receives an empty string.
            string data = "";
            try
            {
                dynamic index = JsonConvert.DeserializeObject(fromdata.ToString());
                BaseFrameworkBE.ReportDetail reportDetail = new BaseFrameworkBE.ReportDetail();
                await GetReportDetail(reportDetail, index);
                // Set after GetReportDetail, so the posted ViewMode is the value passed on.
                reportDetail.ViewMode = index.ViewMode;
                data = await commonFunction.GetReportDetail(reportDetail, Report);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(data);
        }

        public async Task<JsonResult> OnPostLoadLookup(dynamic Obj)
        {
            // Parsed before the try block, so a malformed body is not caught by this handler.
            dynamic data = JObject.Parse(Obj.ToString());
            try
            {
                if (data.Function > 0)
                {
                    // get department from department group location - start
                    string qryDepartments = "SELECT DepartmentId, Title FROM Department WHERE IsObsolete=@rIsObsolete AND FunctionId=@rFunctionId ";
                    // bool.Parse throws unless the setting reads true or false, and the catch
                    // below then returns an empty string.
                    var departmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    if (departmentGroupLocationWise)
                    {
                        // The view name ends with the user's location id, for example location 3
                        // gives DepartmentLookup_UserLocation_V3. IsObsolete is written into the
                        // text, so @rIsObsolete has no placeholder in this query.
                        qryDepartments = "SELECT DepartmentId, Title FROM DepartmentLookup_UserLocation_V" + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    }
                    // get department from department group location - end
                    var lookup = await clConnObj.ExecuteSQLAsync<SelectListItem>(qryDepartments,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, data.Function.ToString()));

                    return new JsonResult(lookup);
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
