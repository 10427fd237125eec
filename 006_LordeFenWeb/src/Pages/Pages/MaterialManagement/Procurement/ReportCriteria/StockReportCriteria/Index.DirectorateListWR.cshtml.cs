/*
 * Returns, as JSON select-list items, the directorates under a posted item main group for the
 * signed-in user's organisation, by calling a stored procedure through the page's shared
 * connection object.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDirectorateListWRAsync([FromBody] object Obj)
        {
            // Parsing happens before the try block, so malformed JSON in the body throws to the
            // caller instead of being logged and answered with an empty result.
            dynamic json = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // Zero or negative ids skip the query and return an empty string, the same shape
                // as the error path.
                if (json.MainGroup > 0)
                {
                    string strQuery = "usp_DirectorateListByMainGroupIdW_R";
                    // The organisation id comes from the session rather than the request, and
                    // false is passed for @rIsObsolete.
                    var results = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.BigInt, json.MainGroup.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(results);
                }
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
