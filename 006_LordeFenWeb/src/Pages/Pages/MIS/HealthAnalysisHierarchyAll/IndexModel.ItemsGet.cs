/*
 * Serves a POST that reads examination main type, setup group and target group ids from a JSON
 * body, adds the signed-in user's organisation and user ids, runs a stored procedure and returns
 * one result table as JSON.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{


    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostItemsGet([FromBody] object str)
        {
            // The body is read as a dynamic JObject, so if one of the three properties is missing,
            // the .Value access fails at run time instead of sending a default.
            dynamic jsonObj = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            DataSet ds = await this.clConnObj.getDataSetAsync(@"[sExamination].[pHealthAnalysisHierarchyLocationMainGroupGet]"
                , CommandType.StoredProcedure
                , this.clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jsonObj.ExaminationMainTypeId.Value.ToString())
                , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                , this.clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonObj.SetupGroupId.Value.ToString())
                , this.clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jsonObj.TargetGroupId.Value.ToString())
                , this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
            );
            // Only the second result set (index 1) is serialised; any other tables the procedure
            // returns are not sent to the client.
            return new JsonResult((object?)this.clConnObj.DataTableToJSON(ds.Tables[1]));
        }
    }
}
