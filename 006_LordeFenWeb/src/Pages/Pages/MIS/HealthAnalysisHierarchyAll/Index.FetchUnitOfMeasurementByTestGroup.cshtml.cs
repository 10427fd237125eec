/*
 * Handles a page POST that reads examination main type, setup group and target group ids from a
 * JSON body, runs a sector lookup procedure scoped to the signed-in user's organisation, and
 * returns one result table as JSON.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Localization;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    #region Index
    public partial class IndexModel : MasterPageModel
    {
        #region FetchUnitOfMeasurementByTestGroup
        public async Task<JsonResult> OnPostFetchUnitOfMeasurementByTestGroupAsync([FromBody] object str)
        {
            // Each of the three ids must be present in the body, because reading .Value on a
            // missing key fails before the procedure runs.
            dynamic jSonData = JObject.Parse(str.ToString());

            // Organisation and user ids come from the session rather than the request body.
            DataSet RtnSet = await clConnObj.getDataSetAsync(
                "[sExamination].[pHealthAnalysisHierarchySectorGet]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jSonData.ExaminationMainTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jSonData.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jSonData.TargetGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
           
            // Only the second result set is returned. If the procedure yields fewer than two
            // tables, this index throws.
            return new JsonResult(clConnObj.DataTableToJSON(RtnSet.Tables[1]));
        }
        #endregion
    }
    #endregion

}
