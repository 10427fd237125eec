/*
 * Returns a JSON list of report types for an AJAX GET from the general template report criteria
 * page. ExaminationType and DepartmentGroup are read from a JSON payload. A positive examination
 * type returns setup-master entries for the user's organisation and store location. Otherwise a
 * positive department group runs a portal SQL query. Other input, or an exception, returns an
 * empty-string JSON result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System.Data;
using System;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<ActionResult> OnGetReportTypeAsync(dynamic Obj)
        {
            dynamic dataObj = JObject.Parse(Obj.ToString());

            try
            {
                // Examination type takes precedence, so when it is positive the department group
                // is ignored.
                if (dataObj.ExaminationType > 0)
                {
                    var beSetupMaster = new SetupMaster()
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                        MainTypeId = Convert.ToInt32(dataObj.ExaminationType.ToString())
                    };

                    CommonMasterDDL DDLPageController = new CommonMasterDDL(strConnectionString);
                    List<SelectListItem> DDLReportList = await DDLPageController.GetSetupMasterList(beSetupMaster);

                    return new JsonResult(DDLReportList);
                }
                else if (dataObj.DepartmentGroup > 0 && dataObj.ExaminationType <= 0)
                {
                    // Only non-obsolete report types are requested, and the flag is passed to the
                    // bit parameter as its string form.
                    bool rIsObsolete = false;

                    dynamic ReportTypObj = await clConnObj.ExecuteSQLAsync<SelectListItem>(mrBaseCore.mrPortal.GetGeneralReporttype, CommandType.Text,
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                         clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, dataObj.DepartmentGroup.ToString()));

                    return new JsonResult(ReportTypObj);
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Errors are logged, but the client gets the same empty result as for unmatched
                // input and cannot tell the two apart.
                return new JsonResult("");
            }
        }

    }

}
