/*
 * Serves the diagnosis tracker display screen as a Razor page model whose post handlers answer
 * client calls with JSON. It reports the user's create, edit, delete and print rights, loads the
 * display parameters for the session's organisation, and takes update and save requests for them.
 * The constructor resolves connection settings from configuration. Each handler builds fresh
 * data-access and JSON helper objects from those settings, so nothing is kept between requests.
 * The load, update and save handlers catch and log their own exceptions.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTrackerDisplay
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The field takes its settings from configuration rather than the injected options,
            // and it must be set before the next line, which reads it to look up the screen title.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MISScreenId.MIS.DiagnosisTrackerDisplay, strConnectionString);
        }

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Each access creates a new instance, so two uses in one handler work on separate objects.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public TestParameterDB obj { get { return new TestParameterDB(strConnectionString); } }
        /// <summary>
        /// Builds a one-row table of four boolean flags, each read from the security helper for
        /// this screen's task, and serializes it. The client reads the flags by these column names.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            DataTable dt = new DataTable();
            DataColumn createPermission = new DataColumn("CreatePermission", typeof(System.Boolean));
            createPermission.DefaultValue = false;
            DataColumn editPermission = new DataColumn("EditPermission", typeof(System.Boolean));
            editPermission.DefaultValue = false;
            DataColumn deletePermission = new DataColumn("DeletePermission", typeof(System.Boolean));
            deletePermission.DefaultValue = false;
            DataColumn printPermission = new DataColumn("PrintPermission", typeof(System.Boolean));
            printPermission.DefaultValue = false;

            dt.Columns.Add(createPermission);
            dt.Columns.Add(editPermission);
            dt.Columns.Add(deletePermission);
            dt.Columns.Add(printPermission);

            DataRow dr = dt.NewRow();
            bool blnCreatePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.DiagnosisTrackerDisplay, PermissionType.Create);
            bool blnEditPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.DiagnosisTrackerDisplay, PermissionType.Update);
            bool blnDeletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.DiagnosisTrackerDisplay, PermissionType.Delete);
            bool blnPrintPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.DiagnosisTrackerDisplay, PermissionType.Print);
            dr["CreatePermission"] = blnCreatePermission;
            dr["EditPermission"] = blnEditPermission;
            dr["DeletePermission"] = blnDeletePermission;
            dr["PrintPermission"] = blnPrintPermission;
            dt.Rows.Add(dr);


            return new JsonResult(clConnObj.DataTableToJSON(dt));
        }
   
        public JsonResult OnPostBindParametersToDisplay()
        {
            DataSet ds;
            try
            {

                // Parameters are scoped to the organisation of the signed-in session, and only the
                // first table of the returned set is sent.
                ds = obj.BindDiagnosisParametersToDisplay(SecuritySession.UserProfile.OrgId);
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));

            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A failure here is answered with an empty JSON string and the default success
                // status.
                return new JsonResult("");
            }
        }
        /// <summary>
        /// The handler returns no body, and exceptions are logged rather than passed to the client.
        /// </summary>
        public async Task OnPostUpdateParameters([FromBody] dynamic str)
        {
            try
            {
                var json = JObject.Parse(str.ToString());
                // The call receives only the organisation id from the session and no values from
                // the request body.
                await obj.UpdateDiagnosisParametersToDisplay(SecuritySession.UserProfile.OrgId);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary> 
        // method to Save record
        // </summary>
        public async Task<JsonResult> OnPostSaveParameters([FromBody] dynamic str)
        {
            try
            {
                // Parsing runs before the audit and the save, so a body that is not valid JSON
                // throws here and neither the audit entry nor the save happens.
                var json = JObject.Parse(str.ToString());
                // The audit entry is written only when the session has a session id; the save
                // below runs either way.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,SecuritySession.UserProfile.UserId,SecuritySession.UserProfile.SessionId,Convert.ToInt32(MISScreenId.MIS.DiagnosisTrackerDisplay), "Save",0,"",Convert.ToInt32(FormMode.Edit),2023);
                }
                // The raw body text is handed on rather than the parsed object. Because the audit
                // is awaited first, an audit entry is already recorded if this save throws.
                obj.SaveDiagnosisParametersToDisplay(SecuritySession.UserProfile.OrgId, str.ToString());
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A failure is logged and answered with a server error status, so the client can
                // tell it apart from a success.
                return new JsonResult("") { StatusCode = 500 };
            }
        }

    }
}
