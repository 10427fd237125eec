/*
 * Handles an AJAX POST that passes four filter ids from a JSON body, plus the signed-in user's id,
 * to a stored procedure, and returns one of its result tables as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using System;
using System.Data;
using System.Net.Http;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<ActionResult> OnPostGetHealthAnalysisHierarchy([FromBody] object str)
        {
            // The body is treated as a JSON object, and each of the four ids is read through
            // .Value, so every one of these properties has to be in the request.
            dynamic data = JObject.Parse(str.ToString());
            // VerticalId goes to the @rOrgId parameter. The user id comes from the session, not
            // from the request body.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyLocationGet]", CommandType.StoredProcedure
                                                                                , clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, (data.ExaminationMainTypeId.Value.ToString()))
                                                                                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (data.VerticalId.Value.ToString()))
                                                                                , clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, (data.SetupGroupId.Value.ToString()))
                                                                                , clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, (data.TargetGroupId.Value.ToString()))
                                                                                , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, (SessionHelper.SecuritySession.UserProfile.UserId).ToString()));
            // Only the second result set is returned and the first is dropped. If the procedure
            // returns fewer than two tables, indexing into Tables throws.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[1]));
        }
    }
}
