/*
 * Reads four ids from the posted JSON, passes them with the signed-in user's id to a stored
 * procedure, and returns the procedure's second result table as JSON.
 */
using Dapper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnPostEmployeeHealthIndexJoinDataGet([FromBody] object str)
        {
            // Any of the four properties read below that is missing from the body leaves null, so
            // reading .Value on it fails at runtime.
            dynamic Added = JObject.Parse(str.ToString());

            // The posted VerticalId is sent as @rOrgId, and the user id comes from the session
            // rather than the request.
            DataSet dsResult = await this.clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyEmployeeHealthIndexGet]", System.Data.CommandType.StoredProcedure,
                      this.clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, Added.ExaminationMainTypeId.Value.ToString()),
                      this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, Added.VerticalId.Value.ToString()),
                      this.clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, Added.SetupGroupId.Value.ToString()),
                      this.clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, Added.TargetGroupId.Value.ToString()),
                      this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                      );


            // Only the second result set is returned; fewer than two tables throws here.
            return new JsonResult(this.clConnObj.DataTableToJSON(dsResult.Tables[1]));
        }

    }
}
