/*
 * Returns dropdown items as JSON for a posted body carrying ExaminationType and DepartmentGroup. A
 * positive ExaminationType takes priority and yields setup-master items scoped to the signed-in
 * user's organisation and store. Otherwise a positive DepartmentGroup yields test reports for that
 * group. Anything else, or any exception inside the try, returns an empty string as JSON.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostFetchExaminationTypeAsync([FromBody] object Obj)
        {
            // Parsing sits before the try, so a body that is not a JSON object throws out of the
            // handler rather than returning the empty result.
            dynamic bodyS = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                if (bodyS.ExaminationType > 0)
                {
                    SetupMaster objS = new SetupMaster();
                    objS.OrgId = SecuritySession.UserProfile.OrgId;
                    objS.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // The value goes through its string form, so a token of 7 reaches
                    // Convert.ToInt32 as "7" and yields 7.
                    objS.MainTypeId = Convert.ToInt32(bodyS.ExaminationType.ToString());

                    CommonMasterDDL obj = new CommonMasterDDL(strConnectionString);
                    List<SelectListItem> list = await obj.GetSetupMasterList(objS);

                    return new JsonResult(list);
                }

                #region Code
                if (bodyS.DepartmentGroup > 0 && bodyS.ExaminationType <= 0)
                {
                    string strProcedureName = SPInfo.ReportExamination_TestReportFetch;
                    var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(strProcedureName, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, bodyS.DepartmentGroup.ToString()));

                    return new JsonResult(list);
                }
                #endregion

                // Reached when neither id is positive, and callers get an empty string rather than
                // an empty list.
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // The client sees the same empty result as for a request with no usable id, and
                // the exception appears only in the log.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
