/*
 * Handles a page POST that looks up department-group health analysis data for the requested
 * filters and the signed-in user, and returns it as JSON.
 */
namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll;

public partial class IndexModel : MasterPageModel
{
    public async global::System.Threading.Tasks.Task<global::Microsoft.AspNetCore.Mvc.JsonResult> OnPostDepartmentGroupAsync([global::Microsoft.AspNetCore.Mvc.FromBody] object str)
    {
        // The body is re-read through its string form as a JSON object, so it must carry
        // ExaminationMainTypeId, SectorId, SetupGroupId and TargetGroupId.
        dynamic oJson = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
        // Each filter value is passed as text for an Int parameter; the user id comes from the
        // session, not the request.
        global::System.Data.DataSet rsRsp = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyDepartmentGroupGet]", global::System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", global::System.Data.SqlDbType.Int, oJson.ExaminationMainTypeId.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", global::System.Data.SqlDbType.Int, oJson.SectorId.Value.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", global::System.Data.SqlDbType.Int, oJson.SetupGroupId.Value.ToString()), clConnObj.GetSqlParam("@rTargetGroupId", global::System.Data.SqlDbType.Int, oJson.TargetGroupId.Value.ToString()), clConnObj.GetSqlParam("@rUserId", global::System.Data.SqlDbType.BigInt, global::LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
        // Only the procedure's second result set is returned.
        return new global::Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSON(rsRsp.Tables[1]));
    }
}
