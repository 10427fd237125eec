/*
 * Answers a page POST by passing ids from a JSON body and the session user to a stored procedure
 * and returning one of its result sets as JSON.
 */
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetEmployeeByStoreLocationAsync(string floor, string room, string locate, [FromBody] object str, CancellationToken cancellationToken) {
            // Parsed as a dynamic JObject, so each id below is read via .Value and sent as text.
            dynamic body = JObject.Parse(str.ToString());
            DataSet data = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyEmployeeGetByStoreLocation]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, body.ExaminationMainTypeId.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, body.VerticalId.Value.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, body.SetupGroupId.Value.ToString()), clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, body.TargetGroupId.Value.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
            // Only the second table is returned; the first result set is dropped.
            return new JsonResult(clConnObj.DataTableToJSON(data.Tables[1]));
        }
    }
}
