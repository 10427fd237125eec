/*
 * Handles a GET request for dropdown items by parsing a JSON argument and running one of two SQL
 * texts. Both texts are bound to non-obsolete rows and to the session user's organization id. A
 * positive EmployeeTypeGroup also binds that group id, and the rows come back as SelectListItem
 * JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        public async System.Threading.Tasks.Task<JsonResult> OnGetGetEmployeeTypeGroupsAsync(object Obj)
        {
            // Parsing happens before the try, so malformed input is not caught or logged by the
            // handler below.
            dynamic myobj = JObject.Parse(Obj.ToString());
            try
            {
                // For example, EmployeeTypeGroup 3 binds @rEmployeeTypeGroupId "3", while 0 or a
                // negative value takes the else branch with no group parameter.
                if (myobj.EmployeeTypeGroup > 0)
                {
                    var retListCompany = await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.auhy.s, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeGroupId", System.Data.SqlDbType.Int, myobj.EmployeeTypeGroup.ToString()));
                    return new JsonResult(retListCompany);
                }
                else
                {
                    var retListCompany = await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.auhz.s, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(retListCompany);
                }
            }
            catch (System.Exception e)
            {
                Log.Error(e, e.Message);
                // On failure the client receives a JSON empty string rather than an empty array.
                return new JsonResult("");
            }
        }

    }
}
