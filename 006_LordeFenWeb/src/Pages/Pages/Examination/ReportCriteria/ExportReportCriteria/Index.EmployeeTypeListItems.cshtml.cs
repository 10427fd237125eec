/*
 * Returns employee-type dropdown items as JSON for an AJAX POST from the export report criteria
 * page. It parses the JSON body and calls one stored procedure through the shared clConnObj,
 * passing the session user's OrgId and @rIsObsolete as false. A group filter is added only when
 * one is supplied, and any error is logged and returned as an empty string.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnPostEmployeeTypeListItemsAsync([ModelBinder(BinderType = typeof(JsonStringModelBinder))] object Obj)
        {
            // Parsing runs before the try block, so a malformed body throws out of this handler
            // instead of reaching the logging branch.
            dynamic requestBodyParameters = JObject.Parse(Obj.ToString());

            try
            {
                // For example, EmployeeTypeGroup 3 adds @rEmployeeTypeGroupId=3, while 0 or a
                // negative value omits that parameter entirely.
                if (requestBodyParameters.EmployeeTypeGroup > 0)
                {
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(EmployeeConfigurationProcedureNames.GetEmployeeTypeListCombobox,
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.BigInt, requestBodyParameters.EmployeeTypeGroup.ToString())
                    ));
                }
                else
                {
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(EmployeeConfigurationProcedureNames.GetEmployeeTypeListCombobox,
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
                    ));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                
                // Callers receive an empty string rather than an empty list, so the page script
                // must accept both shapes.
                return new JsonResult("");
            }
        }

    }
}
