/*
 * Handles a POST for the company-group health analysis hierarchy report. It reads filter ids from
 * a JSON body, passes them with the signed-in user's id to a stored procedure, and returns one
 * result set as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetHealthAnalysisHierarchyCompanyGroupReportAsync([FromBody] object str)
        {
            // The body is parsed dynamically, so a field missing from it fails at its .Value
            // access before any query runs.
            dynamic obj = JObject.Parse(str.ToString());

            var ds = clConnObj.getDataSetAsync(
                "[sExamination].[pHealthAnalysisHierarchyCompanyGroupGet]",
                CommandType.StoredProcedure,

                clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int,
                obj.ExaminationMainTypeId.Value.ToString()),

                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,
                obj.VerticalId.Value.ToString()),

                clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int,
                obj.SetupGroupId.Value.ToString()),

                 clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int,
                 obj.TargetGroupId.Value.ToString()),

                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt,
        SecuritySession.UserProfile.UserId.ToString()));

            DataSet result = await ds;
           
            // Only the second table is returned, so the procedure must yield at least two result
            // sets.
            return new JsonResult(clConnObj.DataTableToJSON(result.Tables[1]));
        }
    }
}
