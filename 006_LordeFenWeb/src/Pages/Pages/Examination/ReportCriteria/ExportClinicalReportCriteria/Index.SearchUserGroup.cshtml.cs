/*
 * Returns job-group dropdown items as JSON for an AJAX GET, picking one of two SQL commands
 * depending on whether the request carries a positive employee type group. Both commands filter on
 * non-obsolete rows and the current user's organisation id from the session. Results map to
 * SelectListItem, and a failed query is logged and answered with an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc.Rendering;

using Microsoft.AspNetCore.Server.IIS;
using Newtonsoft.Json;
using Microsoft.Azure.Storage.Blob;
using SkiaSharp;
using Microsoft.AspNetCore.WebUtilities;
using System.Reflection.Metadata;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.DependencyInjection;
using System.Text.Json;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using Microsoft.IdentityModel.Tokens;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetSearchUserGroupAsync(object Obj)
        {


            object ReportsFile;

            // Parsing happens outside the try block, so malformed JSON in Obj is not caught here.
            dynamic jArray = JObject.Parse(Obj.ToString());

            try
            {

                // A value of zero or less falls through to the unfiltered job-group query in the
                // else branch.
                if (jArray.EmployeeTypeGroup > 0)
                {
                    string StoredProcedure = Constants.SQLString.ddl_UserJobGroupByEmpTypeGrp;
                    var clConn = this.clConnObj;
                    string sSQL = StoredProcedure;
                    // The constant's text is run as a plain command, with its named parameters
                    // bound from arParms.
                    CommandType iCommandType = CommandType.Text;
                    SqlParameter[] arParms = [
                        clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, jArray.EmployeeTypeGroup.ToString()),
                    ];

                    // Each returned row becomes a SelectListItem for the dropdown.
                    ReportsFile = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, iCommandType, arParms);
                }
                else
                {
                    // This branch binds only the obsolete flag and organisation id, with no
                    // employee type group.
                    string StoredProcedure = JobGroupConstants.ddl_UserJobGroup; ;
                    var clConn = this.clConnObj;
                    string sSQL = StoredProcedure;
                    CommandType iCommandType = CommandType.Text;
                    SqlParameter[] arParms = [
                        clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    ];

                    ReportsFile = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, iCommandType, arParms);
                }


                return new JsonResult(ReportsFile);
            }
            catch (Exception ex)
            {


                Serilog.Log.Error(ex, ex.Message);
                // On failure the client receives a JSON empty string instead of an array, so
                // callers must accept both shapes.
                return new JsonResult("");
            }

        }

    }
}
