/*
 * Answers a page's POST by reading three ids from a JSON body, adding the signed-in user's
 * organisation and user ids from the session, running a stored procedure, and returning its second
 * result set as JSON.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostMainTypeId([FromBody] object str)
        {
            // A missing ExaminationMainTypeId, SetupGroupId or TargetGroupId makes the later
            // .Value access throw.
            dynamic jHierarchy = JObject.Parse(str.ToString());
            // Organisation and user ids come from the session, not the request body.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyOrgGetOne]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jHierarchy.ExaminationMainTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jHierarchy.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jHierarchy.TargetGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
            );
            // The procedure must return at least two result sets; the first is ignored.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[1]));
        }
    }
}
