/*
 * Returns health-analysis dashboard data as JSON: a POSTed filter supplies four ids and an
 * employee total, which go with the signed-in user's id to a stored procedure, and one result set
 * is sent back.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{

    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostJsonGetDashboard([FromBody] dynamic str)
        {
            // The body is re-parsed as a JObject so each field is read through .Value; all five
            // fields must be present.
            dynamic? oDataObj = JObject.Parse(str.ToString());

            // The user id comes from the session, not the request body.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyEmployeeGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, oDataObj.ExaminationMainTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, oDataObj.VerticalId.Value.ToString()),
                clConnObj.GetSqlParam("@rTotalEmployee", System.Data.SqlDbType.Int, oDataObj.TotalEmployee.Value.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, oDataObj.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, oDataObj.TargetGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())

                );

            // Only the second result set is serialized, so the procedure must return at least two
            // tables.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[1]));
        }
    }
}
