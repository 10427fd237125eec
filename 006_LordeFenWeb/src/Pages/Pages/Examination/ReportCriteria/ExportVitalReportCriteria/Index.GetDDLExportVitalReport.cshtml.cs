/*
 * Returns dropdown options as JSON for the export vital report criteria page. A positive
 * ExaminationType in the posted body loads setup master items for the user's org and store
 * location. Otherwise a positive DepartmentGroup runs a stored procedure filtered by that group.
 * Any other input, or any exception, returns an empty-string JSON result.
 */
using System.Data;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostGetDDLExportVitalReport([FromBody] object Obj)
    {
        try
        {
            // Obj is bound as a plain object, so its text is reparsed to read fields dynamically.
            dynamic body = JObject.Parse(Obj.ToString());

            if (body.ExaminationType > 0)
            {
                // The examination type goes into MainTypeId, converted through its string form.
                var setupMaster = new SetupMaster
                {
                    OrgId = SecuritySession.UserProfile.OrgId,
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                    MainTypeId = Convert.ToInt32(body.ExaminationType.ToString())
                };

                var objclCommonMasterRule = new CommonMasterDDL(strConnectionString);
                List<SelectListItem> lstSelectListMaster = await objclCommonMasterRule.GetSetupMasterList(setupMaster);

                return new JsonResult(lstSelectListMaster);
            }
            else if (body.DepartmentGroup > 0 && body.ExaminationType <= 0)
            {
                // The obsolete flag is always passed as false, as the string "False".
                var lstSelectList = await clConnObj.ExecuteSQLAsync<SelectListItem>("spGetExportVitalReportDDL", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, body.DepartmentGroup.ToString()));

                return new JsonResult(lstSelectList);

            }
            else
            {
                return new JsonResult("");
            }

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // A failure returns the same empty result as unmatched input.
            return new JsonResult("");
        }
    }

}
