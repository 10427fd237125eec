/*
 * Answers a page POST by sending four ids from the JSON body, plus the signed-in user's id, to a
 * stored procedure and returning one of its result sets as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostEmployeeByDepartment([FromBody] object str)
    {
        // The body must carry ExaminationMainTypeId, VerticalId, SetupGroupId and TargetGroupId,
        // each read through .Value.
        dynamic jObject = JObject.Parse(str.ToString());

        // VerticalId fills the organisation parameter; the user id comes from the session, not the
        // request.
        DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyEmployeeGetByDepartment]", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jObject.ExaminationMainTypeId.Value.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, jObject.VerticalId.Value.ToString()),
            clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jObject.SetupGroupId.Value.ToString()),
            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jObject.TargetGroupId.Value.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

        // Only the second result set is returned; the first is ignored.
        return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[1]));
    }
}
