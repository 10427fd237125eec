/*
 * Answers a page POST with employee type group rows for the signed-in user's organisation, read
 * through a stored procedure and returned as JSON. The request body's EmployeeTypeGroup value
 * picks either a single-group lookup or the full unfiltered set, and both calls pass the session's
 * OrgId and an IsObsolete value of "False".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The body is taken as an untyped object and re-parsed from its string form, so any JSON
        /// shape is accepted and its fields are read dynamically.
        /// </summary>
        public async Task<JsonResult> OnPostLoadEmployeeTypeGroup([FromBody] object Obj)
        {
            try
            {
                dynamic d = JObject.Parse(Obj.ToString());
                // A group id of 5 runs the by-id procedure, while 0 or a negative value falls
                // through to load every group for the organisation.
                if (d.EmployeeTypeGroup > 0)
                {            
                    string mQuery = mrc.GetEmployeeTypeGroupById_Get.s;
                    object data = await clConnObj.ExecuteSQLAsync<SelectListItem>(mQuery, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, false.ToString()),
                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                       clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, d.EmployeeTypeGroup.ToString()));

                    return new JsonResult(data);
                }
                else
                {
                    string mQuery = mrc.DLLEmployeeTypeGroup_Get.s;
                    var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(mQuery, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())); 
                    return new JsonResult(data);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any failure is logged and answered with an empty JSON string rather than an
                // error status, so the caller must treat "" as no data.
                return new JsonResult("");
            }
        }
    }

}
