/*
 * Runs a health-analysis hierarchy stored procedure for the ids posted by the client and returns
 * one of its result tables as JSON. The main type, setup group and target group ids come from the
 * request body, while the organisation and user ids come from the session.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostHealthAnalysisHierarchyTableRetrieveAsync([FromBody] object str)
        {
            // ExaminationMainTypeId, SetupGroupId and TargetGroupId must all be present in the
            // body, or the later .Value access fails at runtime.
            dynamic _obj = JObject.Parse(str.ToString());
            DataSet _dataSet = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyFunctionGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, _obj.ExaminationMainTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, _obj.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, _obj.TargetGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                );

            // Only the second result set is returned, so the procedure must produce at least two
            // tables; the first is ignored.
            return new JsonResult(clConnObj.DataTableToJSON(_dataSet.Tables[1]));
        }
    }
}
