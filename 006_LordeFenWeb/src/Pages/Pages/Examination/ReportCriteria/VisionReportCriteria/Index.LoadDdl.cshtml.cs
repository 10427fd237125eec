/*
 * Handles a POST that fills dependent dropdowns from a JSON body. A positive ExaminationType loads
 * setup-master items scoped to the signed-in user's organisation and store location. Otherwise a
 * positive DepartmentGroup runs a text query for that group. Any other input, or an exception,
 * yields an empty-string JSON result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Localization;
using LordeFen.Core.Application;
using Microsoft.Azure.Storage;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostLoadDdlAsync([FromBody] object m)
        {
            // Property access on the dynamic object is resolved at runtime, so the names must
            // match the client's JSON keys exactly.
            dynamic req = Newtonsoft.Json.Linq.JObject.Parse(m.ToString());
            try
            {
                // ExaminationType takes precedence; when it is positive, DepartmentGroup is
                // ignored.
                if(req.ExaminationType>0)
                {
                    //ddlDepartmentGroup
                    MasterBE.SetupMaster md = new MasterBE.SetupMaster();
                    md.OrgId = SecuritySession.UserProfile.OrgId;
                    md.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // Going through the string turns the JSON token into an int, e.g. 3 becomes 3.
                    md.MainTypeId = Convert.ToInt32(req.ExaminationType.ToString());
                    var ddlSource = await new CommonMasterDDL(strConnectionString).GetSetupMasterList(md);
                    return new JsonResult(ddlSource);
                }
                if (req.DepartmentGroup>0 && req.ExaminationType<=0) 
                {
                    string str = SQLStoreProc.Select_sp_GeneralExaminationDashboardDDL;
                    var lst = await clConnObj.ExecuteSQLAsync<SelectListItem>(str,
                                                                              CommandType.Text,
                                                                              clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                                                                              clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, req.DepartmentGroup.ToString()));
                    return new JsonResult(lst);
                }
                // The client gets "" here, not an empty list, exactly as on the error path.
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
