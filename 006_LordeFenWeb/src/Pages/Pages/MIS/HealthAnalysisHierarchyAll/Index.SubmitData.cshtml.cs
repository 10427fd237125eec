/*
 * Handles a posted JSON filter by running a stored procedure with four of its values plus the
 * signed-in user's id, and returns one result table as JSON. The parsed body feeds the parameters
 * directly, and the session supplies the user scope.
 */
using Dapper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Data.Common;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSubmitData([FromBody] object str)
        {


            // Each of the four properties read below must be present in the body, because a
            // missing one comes back as null and reading its Value then throws.
            dynamic jsonObject = JObject.Parse(str.ToString());

            // VerticalId is sent as the organisation parameter, and the user id comes from the
            // session rather than from the request body.
            DataSet resultFetch = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyDepartmentGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jsonObject.ExaminationMainTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, jsonObject.VerticalId.Value.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonObject.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jsonObject.TargetGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));

            // Only the second table of the result set is returned, and any first table is
            // discarded.
            return new JsonResult(clConnObj.DataTableToJSON(resultFetch.Tables[1]));
        }
    }
}
