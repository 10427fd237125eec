/*
 * Returns the signed-in user's organisation's non-obsolete companies as select-list items for a
 * posted JSON filter, narrowed to one employee type group when a positive group id is sent. Both
 * branches pass the same obsolete flag and session organisation id, and differ only in the extra
 * group parameter.
 */
using System.Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetCompanyNameByDate(object Obj)
        {
            // Parsing runs before the try, so text that is not a JSON object throws out of the
            // handler instead of giving the empty result.
            dynamic jsonData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // Zero or negative group ids fall through to the list of all companies in the
                // organisation.
                if (jsonData.EmployeeTypeGroup > 0)
                {
                    var proc = StoreProcs.spGetCompanyByEmployeeTypeGroup;
                    var params1 = clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString());
                    var params2 = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                    var params3 = clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, jsonData.EmployeeTypeGroup.ToString());

                    var CompanyNameList = await clConnObj.ExecuteSQLAsync<SelectListItem>(proc, CommandType.Text, params1, params2, params3);

                    return new JsonResult(CompanyNameList);
                }
                else
                {

                    var proc1 = StoreProcs.spGetCompanyAll;
                    var params4 = clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString());
                    var params5 = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());

                    var CompanyNameList = await clConnObj.ExecuteSQLAsync<SelectListItem>(proc1, CommandType.Text, params4, params5);

                    return new JsonResult(CompanyNameList);
                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                // When a query fails, callers get an empty JSON string, not an empty array.
                return new JsonResult("");
            }
        }
    }
}
