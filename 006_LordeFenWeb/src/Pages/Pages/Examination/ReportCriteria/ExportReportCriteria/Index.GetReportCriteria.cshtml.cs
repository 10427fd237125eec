/*
 * Answers an AJAX post with a list of report criteria options chosen by the posted filters. A
 * positive examination type wins and loads setup master entries for the session user's
 * organisation and store location. Otherwise a positive department group runs a stored procedure
 * that returns select list items. Any other input, or any exception thrown inside the try, yields
 * an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Web.PageController;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Obj is a JSON text read through dynamic properties, so ExaminationType and
        /// DepartmentGroup are resolved at run time.
        /// </summary>
        public async Task<JsonResult> OnPostGetReportCriteria(string Obj)
        {
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                if (obj.ExaminationType > 0)
                {
                    SetupMaster model = new SetupMaster
                    {
                        OrgId = SessionHelper.SecuritySession.UserProfile.OrgId,
                        StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId,
                        MainTypeId = Convert.ToInt32(obj.ExaminationType.ToString())
                    };
                    var vSetupMaster = await new CommonMasterDDL(strConnectionString).GetSetupMasterList(model);
                    var ddl = vSetupMaster;
                    return new JsonResult(ddl);
                }
                else if (obj.DepartmentGroup > 0 && obj.ExaminationType <= 0)
                {
                    string Functionname = "ac_GetReportCriteriaMaster";
                    // The obsolete flag is sent as false and the department group id as text, and
                    // each result row maps to a SelectListItem.
                    var vSetupMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Functionname, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, obj.DepartmentGroup.ToString()));
                    return new JsonResult(vSetupMaster);
                }
                else
                {
                    // An empty string comes back here and on failure, so the caller cannot tell
                    // the two apart.
                    return new JsonResult("");
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
    }
}
