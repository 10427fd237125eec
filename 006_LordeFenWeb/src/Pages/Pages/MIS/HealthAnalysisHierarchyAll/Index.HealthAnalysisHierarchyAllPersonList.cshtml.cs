/*
 * Handles a page POST that takes examination main type, setup group and target group ids from a
 * JSON body, adds the session user's organisation and user ids, runs a stored procedure and
 * returns its second result table as JSON.
 */
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostHealthAnalysisHierarchyAllPersonList([FromBody] dynamic str)
        {
            // The request body carries the JSON. A missing ExaminationMainTypeId, SetupGroupId or
            // TargetGroupId field makes the .Value access below throw.
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            // Each value is passed to GetSqlParam as a string, together with its SqlDbType.
            var Ds = (System.Data.DataSet)await clConnObj.getDataSetAsync(
                "[sExamination].[pHealthAnalysisHierarchyOrgGetTwo]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, obj.ExaminationMainTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, obj.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, obj.TargetGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
          );
            // Only Tables[1] is returned and the first result set is ignored, so the procedure
            // must yield at least two tables or this index throws.
            return new JsonResult(clConnObj.DataTableToJSON(Ds.Tables[1]));
        }
    }
}
