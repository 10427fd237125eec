/*
 * Serves an import-test screen through AJAX POST handlers that return JSON. Each handler reads the
 * signed-in user's organization from the session and calls a data-access object built from the
 * connection string resolved in the constructor. Query results come back as DataTables, which
 * clConn turns into JSON. The read handlers catch and log exceptions, while the two save handlers
 * have no try block and write an audit entry only when the session has an id.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ImportTest
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor, not from the injected options; those options
        /// go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        [BindProperty]
        public int SubLocation { get; set; }

        [BindProperty]
        public List<SelectListItem> _SubLocation { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            // Must run after the connection string is assigned, because the title lookup reads it.
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportTest, strConnectionString);
        }

        /// <summary>
        /// Expression-bodied properties build a new instance on every access, so no helper or
        /// service object is shared between handlers or calls.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        private TestMasterDB TestMasterService => new TestMasterDB(strConnectionString);
        private TestParameterDB TestParameterService => new TestParameterDB(strConnectionString);

        public JsonResult OnPostGetSession()
        {
            // The client always gets a string: the org id, or "0" when there is no user profile.
            if (SecuritySession.UserProfile != null)
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            return new JsonResult("0");
        }

        public JsonResult OnPostLoadPermissions()
        {
            // Every column defaults to false, so a flag that is never assigned reads as denied.
            var dtPermissions = new System.Data.DataTable();
            System.Data.DataColumn dcCreate = new System.Data.DataColumn("CreatePermission", typeof(System.Boolean));
            dcCreate.DefaultValue = false;
            System.Data.DataColumn dcEdit = new System.Data.DataColumn("EditPermission", typeof(System.Boolean));
            dcEdit.DefaultValue = false;
            System.Data.DataColumn dcDelete = new System.Data.DataColumn("DeletePermission", typeof(System.Boolean));
            dcDelete.DefaultValue = false;
            System.Data.DataColumn dcPrint = new System.Data.DataColumn("PrintPermission", typeof(System.Boolean));
            dcPrint.DefaultValue = false;
            System.Data.DataColumn dcExecute = new System.Data.DataColumn("ExecutePermission", typeof(System.Boolean));
            dcExecute.DefaultValue = false;

            dtPermissions.Columns.Add(dcCreate);
            dtPermissions.Columns.Add(dcEdit);
            dtPermissions.Columns.Add(dcDelete);
            dtPermissions.Columns.Add(dcPrint);
            dtPermissions.Columns.Add(dcExecute);

            var drPermissions = dtPermissions.NewRow();
            // All five checks use the same screen id as the title. The "EditPermission" column is
            // filled from the Update permission type.
            var Create = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportTest, BaseFrameworkBE.PermissionType.Create);
            var Edit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportTest, BaseFrameworkBE.PermissionType.Update);
            var Delete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportTest, BaseFrameworkBE.PermissionType.Delete);
            var Print = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportTest, BaseFrameworkBE.PermissionType.Print);
            var Execute = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportTest, BaseFrameworkBE.PermissionType.Execute);

            drPermissions["CreatePermission"] = Create;
            drPermissions["EditPermission"] = Edit;
            drPermissions["DeletePermission"] = Delete;
            drPermissions["PrintPermission"] = Print;
            drPermissions["ExecutePermission"] = Execute;
            // The single row is the whole result, so the client reads one object holding five
            // booleans.
            dtPermissions.Rows.Add(drPermissions);

            return new JsonResult(clConnObj.DataTableToJSON(dtPermissions));
        }

        public JsonResult OnPostBindTestGrid()
        {
            var ds = new DataSet();
            try
            {
                // Tests are scoped to the current user's organization.
                ds = TestMasterService.BindTestGrid(SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex) { Log.Error(ex.ToString()); }
            var result = clConnObj.DataTableToJSONArray(ds.Tables[0], false);
            return new JsonResult(result);
        }

        public async Task<JsonResult> OnPostCheckAboutTests([FromBody] object str)
        {
            int result = 0;
            // The body is parsed outside the try block, so malformed JSON or a missing property
            // throws instead of returning 0.
            dynamic dataObject = JObject.Parse(str.ToString());
            try
            {
                // Expects an "id" property. If the lookup throws, result stays 0 and the client
                // receives "0".
                result = await TestParameterService.CheckAboutTests(Convert.ToInt32(dataObject.id.Value.ToString()), SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex) { Log.Error(ex.ToString()); }

            return new JsonResult(result.ToString());
        }

        public JsonResult OnPostSelectTestParameters([FromBody] object str)
        {
            var result = new DataSet();
            // Expects a "tid" property, parsed as an integer.
            dynamic dataObject = JObject.Parse(str.ToString());
            try
            {
                // Parameters are fetched for the chosen test within the user's organization.
                result = TestParameterService.BindParameterGrid(int.Parse(dataObject.tid.Value.ToString()), LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex) { Log.Error(ex.ToString()); }
            return new JsonResult(clConnObj.DataTableToJSONArray(result.Tables[0], false));
        }

        public async Task<JsonResult> OnPostSaveParametersN([FromBody] object str)
        {
            dynamic dataObject = JObject.Parse(str.ToString());
            // "tid" is parsed to an integer, while "pid" is passed on as a raw string. An
            // exception here skips the audit entry and reaches the caller.
            await TestParameterService.SaveTestParametersN(int.Parse(dataObject.tid.Value.ToString()), dataObject.pid.Value.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);

            // The audit entry is written only after the save completes and only when the session
            // id is non-empty.
            if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
            {
                // These are the same audit arguments used in OnPostSaveTestsN, so both saves are
                // logged as "Save" actions on this screen.
                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportTest, "Save", 0, "", 3, 2023, false, false);
            }
            return new JsonResult("");
        }

        public async Task<JsonResult> OnPostSaveTestsN([FromBody] object str)
        {
            dynamic dataObject = JObject.Parse(str.ToString());
            // Unlike OnPostSaveParametersN, "tid" is passed to the service as a string with no
            // integer parse.
            await TestParameterService.SaveTestsN(dataObject.tid.Value.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);

            if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportTest, "Save", 0, "", 3, 2023, false, false);
            }
            // An empty JSON string signals success. Failures surface as exceptions because this
            // handler has no try block.
            return new JsonResult("");
        }
    }
}
