/*
 * Builds JSON dropdown options for group or location from a JSON request object. A positive
 * examination type takes priority and loads either round groups or setup-master entries scoped to
 * the user's organisation and store location. Otherwise a positive department group loads
 * locations through a stored procedure. Errors are logged and answered with an empty string.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria;
public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult?> OnGetBindGroupLocationOptions(object Obj)
    {
        dynamic dParams = JObject.Parse(Obj.ToString());
        try
        {
            // DepartmentGroup is only consulted when ExaminationType is zero or negative.
            if (dParams.ExaminationType > 0)
            {
                SetupMaster setupMaster = new SetupMaster();
                setupMaster.OrgId = SecuritySession.UserProfile.OrgId;
                setupMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                setupMaster.MainTypeId = Convert.ToInt32(dParams.ExaminationType.ToString());

                var pgFunction = new CommonMasterDDL(strConnectionString);
                dynamic? filteredMasters;

                // Round groups replace the setup-master list only when the flag is on and the main
                // type is 1. For example, a main type of 2 always uses GetSetupMasterList.
                if (RoundGroupWithLocationEnable && setupMaster.MainTypeId == 1)
                {
                    filteredMasters = await BindRoundGroup(setupMaster.MainTypeId);
                }
                else
                {
                    filteredMasters = await pgFunction.GetSetupMasterList(setupMaster);
                }

                return new JsonResult(filteredMasters);
            }
            else if (dParams.DepartmentGroup > 0 && dParams.ExaminationType <= 0)
            {
                string sSP = "nsp_MasterLocationGet";

                // Only non-obsolete locations are requested, filtered by the department group id.
                var filteredMasters = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSP,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, dParams.DepartmentGroup.ToString())
                    );
                return new JsonResult(filteredMasters);
            }
            else
            {
                // The no-selection case returns the same empty-string payload as a failure.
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
