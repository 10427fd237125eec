/*
 * Serves a page POST with a JSON body of four ids. It runs a stored procedure with them and the
 * signed-in user's id, then returns the procedure's second result table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System.Text.Json.Nodes;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetHealthAnalysisHierarchyVerticalDetails([FromBody] object str)
        {
            // The body arrives as an untyped object, so it is reparsed into a dynamic JObject to
            // read each id by name.
            dynamic json = JObject.Parse(str.ToString());
            DataSet dtr = null;
            // The user id comes from the session, not the request body.
            dtr = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyVerticalGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, json.ExaminationMainTypeId.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, json.SectorId.Value.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, json.SetupGroupId.Value.ToString()), clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, json.TargetGroupId.Value.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // Only the table at index one is returned, so the procedure must yield at least two
            // tables.
            return new JsonResult(clConnObj.DataTableToJSON(dtr.Tables[1]));
        }
    }
}
