/*
 * Fetches the examination round groups for a main type, limited to the signed-in user's
 * organisation, and returns them as JSON.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;


namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetsExaminationRoundGroupGetsAsync(object str)
        {
            // The argument must parse as a JSON object with a MainTypeId value, or this throws.
            dynamic json = JObject.Parse(str.ToString());
            // The organisation id comes from the session profile, not the request.
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, json.MainTypeId.Value.ToString()),
            clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));

            // Only the first result table is serialised.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
