/*
 * Handles a page POST whose JSON body carries examination main type, setup group and target group
 * ids, runs a stored procedure with them plus the session user's organisation and user ids, and
 * returns one result table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDetails1Async([FromBody] object str)
        {
            // The body arrives as an object and is parsed from its string form, so its property
            // names must match those read below.
            dynamic item = Newtonsoft.Json.Linq.JObject.Parse(str.ToString()); //Converting string to dynamic object 

            // Organisation and user ids are taken from the session, not from the request body.
            DataSet response = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyOrgGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, item.ExaminationMainTypeId.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, item.SetupGroupId.Value.ToString()), clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, item.TargetGroupId.Value.ToString()), clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
            // Only the second result set is returned, so the procedure must yield at least two
            // tables or this index throws.
            return new JsonResult(clConnObj.DataTableToJSON(response.Tables[1]));
        }
    }
}
