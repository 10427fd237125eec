/*
 * Returns dropdown options as JSON for a posted selection. A positive examination type yields
 * setup-master items scoped to the session user's organisation and store. Otherwise a positive
 * department group yields items from a SQL command. Any other input, or a caught error, yields an
 * empty JSON string.
 */
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using RestSharp;
using System.Data;

using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult?> OnPostDepartmentGroupOptionAsync(string Obj)
        {
            // Obj is parsed as a JSON object and read dynamically, so ExaminationType and
            // DepartmentGroup are resolved at runtime.
            dynamic userData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // The examination type takes precedence: when it is positive, the department group
                // is not consulted.
                if (userData.ExaminationType > 0)
                {
                    SetupMaster objDDL = new SetupMaster()
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId
                    };
                    // Converting through a string turns the dynamic JSON token into an int.
                    objDDL.MainTypeId = Convert.ToInt32(userData.ExaminationType.ToString());
                    CommonMasterDDL objDDLList = new CommonMasterDDL(strConnectionString);
                    List<SelectListItem> lstDepartmentGroup = await objDDLList.GetSetupMasterList(objDDL);
                    return new JsonResult(lstDepartmentGroup);
                }
                else if (userData.DepartmentGroup > 0 && userData.ExaminationType <= 0)
                {
                    string strExec = "sqlCPD003l4";
                    // Passes false for the obsolete bit together with the chosen department group
                    // id.
                    var lstgroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(strExec, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, userData.DepartmentGroup.ToString()));
                    return new JsonResult(lstgroup);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers get the same empty result as for unmatched input, so failures show only
                // in the log.
                return new JsonResult("");
            }
        }
    }
}
