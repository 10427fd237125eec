/*
 * Answers an AJAX GET with dropdown items as JSON. The request object is parsed as JSON and one
 * source is chosen: a positive ExaminationType loads the setup master list for that main type, and
 * a positive DepartmentGroup runs a SQL query for that group's items. Any other input, or an
 * exception, yields an empty-string JSON result.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.SessionHelper;
using Serilog;
using static System.Net.Mime.MediaTypeNames;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
	public partial class IndexModel : MasterPageModel
	{
        /// <summary>
        /// Obj must serialize to JSON with ExaminationType and DepartmentGroup fields;
        /// ExaminationType is tested first, so it wins when both are positive.
        /// </summary>
        public async Task<JsonResult> OnGetGetDepartmentGroupDDLAsync(object Obj)
        {
            dynamic objectResult = JObject.Parse(Obj.ToString());
            try
            {
                if (objectResult.ExaminationType > 0)
                {
                    // Scopes the lookup to the signed-in user's organisation and store location.
                    SetupMaster objSetup = new SetupMaster() { OrgId = SecuritySession.UserProfile.OrgId, StoreLocationId = SecuritySession.UserProfile.StoreLocationId };
                    objSetup.MainTypeId = Convert.ToInt32(objectResult.ExaminationType.ToString());
                    LordeFen.Infrastructure.Web.PageController.CommonMasterDDL objpro = new LordeFen.Infrastructure.Web.PageController.CommonMasterDDL(strConnectionString);
                    var lsPro = await objpro.GetSetupMasterList(objSetup);
                    return new JsonResult(lsPro);
                }
                else if (objectResult.DepartmentGroup > 0 && objectResult.ExaminationType <= 0)
                {
                    string strSql = MasterBLLDto.GetDDLSetUpMaster;

                    // Binds a false obsolete flag and the group id as typed parameters to the
                    // shared SQL text.
                    var lsProjectGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, objectResult.DepartmentGroup.ToString()));
                    return new JsonResult(lsProjectGroup);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failures are logged and return the same empty result as the no-selection branch.
                return new JsonResult("");
            }
        }
    }
}
