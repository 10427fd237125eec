/*
 * Returns dropdown items as JSON for a page handler, chosen by which id the client's JSON query
 * string carries. A positive examination type loads setup-master items scoped to the user's
 * organization and store location. Otherwise, a positive department group loads items from a
 * hierarchy query. Any other input, or any exception, yields an empty-string JSON result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Application.MasterBE;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnGetDepartmentGrpListAsync(string Obj)
    {
        // Obj is parsed before the try, so malformed JSON throws out of the handler rather than
        // reaching the catch.
        dynamic Request = JObject.Parse(Obj.ToString());
        try
        {
            // Examination type wins: if both ids are positive, only the setup-master list is
            // returned.
            if (Request.ExaminationType > 0)
            {

                //Get Main Specialty
                SetupMaster BEobj = new SetupMaster();
                BEobj.OrgId = SecuritySession.UserProfile.OrgId;
                BEobj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Going through the string converts the JSON token to an int, so 5 and "5" both
                // become 5.
                BEobj.MainTypeId = Convert.ToInt32(Request.ExaminationType.ToString());
                CommonMasterDDL CommonMasterDDL = new CommonMasterDDL(strConnectionString);
                List<SelectListItem> DepartmentGrp = await CommonMasterDDL.GetSetupMasterList(BEobj);
                return new JsonResult(DepartmentGrp);
            }
            else if (Request.DepartmentGroup > 0 && Request.ExaminationType <= 0)
            {
                //Get Id Object List
                var DropDown = await clConnObj.ExecuteSQLAsync<SelectListItem>("dbo.dsp_EHR_GetSetupMasterListForHierarchy", CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, Request.DepartmentGroup.ToString()));

                return new JsonResult(DropDown);
            }
            // Reached when neither id is positive, for example when both are 0.
            return new JsonResult("");
        }
        catch (Exception ex)
        {
            //Log exception
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
