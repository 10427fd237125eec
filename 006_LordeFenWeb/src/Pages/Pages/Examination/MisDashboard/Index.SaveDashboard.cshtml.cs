/*
 * Saves the signed-in user's dashboard layout JSON via a stored procedure keyed by organisation,
 * screen and user, then returns a JSON boolean for success.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.MisDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        public JsonResult OnPostSaveDashboard(string dashboardJson)
        {
            string spName;
            int nScreenID = 20389;
            try
            {
                spName = "[sCommon].[pManageDashletSettingAddUpdate]";
                // Each value goes to GetSqlParam as a string with its SQL type; a null
                // dashboardJson throws at ToString and ends in the catch.
                clConnObj.ExecuteNonQuerySQL(spName,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, nScreenID.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rDashboardJson", SqlDbType.NVarChar, dashboardJson.ToString())
                    );

                // Assigned only after the procedure call returns.
                DashboardJson = dashboardJson;
                return new JsonResult(true);
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the caller gets JSON false instead of an
                // error response.
                Log.Error(ex, ex.Message);
                return new JsonResult(false);
            }
        }
    }
}
