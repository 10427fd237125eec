/*
 * Answers a JSON post by turning the posted examination type into a dropdown list of setup
 * entries, scoped to the signed-in user's organisation and store location. The result is returned
 * as JSON for the page's script. An unsupported type or any error returns an empty string instead.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Reads the request body as a raw object, then re-parses its text so its properties can be
        /// read dynamically.
        /// </summary>
        public async Task<JsonResult> OnPostRoundChange([FromBody] object obj)
        {
            try
            {
                dynamic list = JObject.Parse(obj.ToString());
                // The accepted values are 1 through 9. Any other value, such as 10 or 0, skips the
                // lookup and reaches the empty result at the end.
                if (list.ExaminationType > 0 && (list.ExaminationType == 2 || list.ExaminationType == 6
                    || list.ExaminationType == 1 || list.ExaminationType == 5 || list.ExaminationType == 7 ||
                    list.ExaminationType == 3 || list.ExaminationType == 4 || list.ExaminationType == 5 ||
                    list.ExaminationType == 8 || list.ExaminationType == 9))
                {

                    SetupMaster objSetupMaster = new SetupMaster();
                    objSetupMaster.OrgId = SecuritySession.UserProfile.OrgId;
                    objSetupMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // Going through a string turns the JSON token into an int; for example, 6
                    // becomes MainTypeId 6.
                    objSetupMaster.MainTypeId = Convert.ToInt32(Convert.ToString(list.ExaminationType));

                    CommonMasterDDL objCommonMasterDDL = new CommonMasterDDL(strConnectionString);
                    List<SelectListItem> lstSetupMaster = await objCommonMasterDDL.GetSetupMasterList(objSetupMaster);
                    return new JsonResult(lstSetupMaster);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Callers get the same empty string on failure as on an unsupported type, so they
                // cannot tell the two apart.
                return new JsonResult("");
            }

            return new JsonResult("");
        }
    }
}
