/*
 * Answers a POST from the health analysis hierarchy page by turning its JSON filter into stored
 * procedure parameters and returning one result set as JSON. The handler parses the body, adds the
 * signed-in user's id from the session, runs the procedure through the shared connection helper,
 * and serializes the second returned table.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Quartz;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Microsoft.CSharp.RuntimeBinder;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
         

        #region Methods...

        #region RenderHealthAnalysisHierarchyAll...

        /// <summary>
        /// Razor Pages serves this POST handler as "RenderHealthAnalysisHierarchyAll", without the
        /// Async suffix. The str argument holds the JSON filter.
        /// </summary>
        public async Task<JsonResult> OnPostRenderHealthAnalysisHierarchyAllAsync([FromBody] object str)
        {
            // Accessed dynamically, so a filter property missing from the body makes its later
            // .Value call fail at runtime.
            dynamic temp = JObject.Parse(str.ToString());

            // Each value is passed as text and typed by SqlDbType; the user id comes from the
            // session, not the request body.
            DataSet objDs = await clConnObj.getDataSetAsync(
                                                               "[sExamination].[pHealthAnalysisHierarchyCompanyGet]",
                                                               CommandType.StoredProcedure,
                                                               clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, temp.ExaminationMainTypeId.Value.ToString()),
                                                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, temp.VerticalId.Value.ToString()),
                                                               clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, temp.SetupGroupId.Value.ToString()),
                                                               clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, temp.TargetGroupId.Value.ToString()),
                                                               clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // Only the second result set is returned, so fewer than two tables makes this index
            // throw.
            return new JsonResult(clConnObj.DataTableToJSON(objDs.Tables[1]));
        }
        #endregion RenderHealthAnalysisHierarchyAll
        #endregion Methods
    }
}
