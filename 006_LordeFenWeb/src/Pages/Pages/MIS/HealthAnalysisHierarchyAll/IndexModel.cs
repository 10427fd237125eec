/*
 * Answers a page POST by sending four ids from the JSON body plus the session user's id to a
 * stored procedure and returning one result table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostBuildHierarchyAsync([FromBody] object str)
        {
            // The body binds as an untyped object, so its text is reparsed into a dynamic JObject;
            // the four properties read below must exist in it.
            dynamic data = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());

            // Each value goes through its string form into a typed SQL parameter.
            var ds = (DataSet)await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyStoreLocationGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, data.ExaminationMainTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, data.VerticalId.Value.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, data.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, data.TargetGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));

            // Only the second result set is returned; any other tables are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[1]));


        }
    }

}
