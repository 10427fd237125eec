/*
 * Handles a Razor Pages POST that reads examination main type, sector, setup group and target
 * group ids from a JSON body and passes them, with the session user's id, to a stored procedure
 * through the page's clConnObj helper; the second result set is returned to the caller as JSON.
 */
using System;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.HttpResults;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetDataGridPageWise([FromBody] object str)
        {
            // Dynamic access means each id must exist in the body, or the .Value call below fails
            // at runtime.
            dynamic jsonObject = JObject.Parse(str.ToString());

            // The user id comes from the session, not the request body.
            DataSet dsData = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisHierarchyLocationMainSubGroupGet]", CommandType.StoredProcedure,
                                                                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jsonObject.ExaminationMainTypeId.Value.ToString()),
                                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, jsonObject.SectorId.Value.ToString()),
                                                                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonObject.SetupGroupId.Value.ToString()),
                                                                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jsonObject.TargetGroupId.Value.ToString()),
                                                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

            // Only the second result set is sent back; the first table is ignored.
            return new JsonResult(clConnObj.DataTableToJSON(dsData.Tables[1]));
        }
    }
    }
