/*
 * Returns tracker tips for one tracker id as JSON, scoped to the signed-in user's organisation and
 * read from the first result table of a stored procedure.
 */
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostTrackerTipsAsync([FromBody] object str)
        {
            // The posted body is parsed as a JSON object whose ParameterId value becomes the
            // tracker id.
            dynamic data = JObject.Parse(str.ToString());

            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pDiagnosisTrackerTipsGetByIds", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rTrackerId", SqlDbType.VarChar, data.ParameterId.Value));

            // Only the first result set is serialised; any later tables are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
