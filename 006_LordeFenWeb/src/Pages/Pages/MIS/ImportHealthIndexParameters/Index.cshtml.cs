/*
 * Serves the JSON endpoints of the health index parameter import screen. The constructor resolves
 * the connection string, the screen title and two permission flags (read, and update/delete) for
 * this screen's task. The client calls OnPostLoadPermissions for the create, edit, delete and
 * print flags, OnPostBindHealthIndexParameters for the list, and OnPostGetParameterDetails for one
 * entry. Both save handlers return 1 on success and 0 when AllowUpdate is false or an exception is
 * caught. Every database call runs for the session's organisation, and the index save also passes
 * the session's user.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static LordeFen.Infrastructure.Helper.AuditHelper;
using static LordeFen.Infrastructure.Helper.SecurityHelper;

namespace LordeFen.Web.Pages.Pages.MIS.ImportHealthIndexParameters
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration), not from the injected options that are
        /// passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _ContextAccessor;
        public string? ScreenName { get; set; }
        public bool AllowUpdate { get; set; }
        public bool AllowRead { get; set; }
        /// <summary>
        /// Each read builds a new clConn, so no connection object is shared between handlers.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Each read builds a new TestParameterDB, so every handler works with its own instance.
        /// </summary>
        private TestParameterDB _TestParameterDB
        {
            get { return new TestParameterDB(strConnectionString); }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            _ContextAccessor = httpContextAccessor;
            ScreenName = SetScreenTitle((int)MISScreenId.MIS.ImportHealthIndexParameter, strConnectionString);
            // Permissions are read once per page-model instance; both save handlers check
            // AllowUpdate, which comes from the combined UpdateDelete permission.
            GetPermission();
        }
        private void GetPermission()
        {
            AllowRead = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.MIS.ImportHealthIndexParameter, PermissionType.Read);
            AllowUpdate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.MIS.ImportHealthIndexParameter, PermissionType.UpdateDelete);
        }
        public void OnGet()
        {
        }
        /// <summary>
        /// Returns a single-row table with four boolean columns that default to false. Unlike
        /// AllowUpdate, it asks separately for Create, Update, Delete and Print permissions.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            DataTable dtPermisions = new DataTable();
            DataColumn createcolumn = new DataColumn("CreatePermission", typeof(bool));
            createcolumn.DefaultValue = false;
            DataColumn editcolumn = new DataColumn("EditPermission", typeof(bool));
            editcolumn.DefaultValue = false;
            DataColumn deletecolumn = new DataColumn("DeletePermission", typeof(bool));
            deletecolumn.DefaultValue = false;
            DataColumn printcolumn = new DataColumn("PrintPermission", typeof(bool));
            printcolumn.DefaultValue = false;

            dtPermisions.Columns.Add(createcolumn);
            dtPermisions.Columns.Add(editcolumn);
            dtPermisions.Columns.Add(deletecolumn);
            dtPermisions.Columns.Add(printcolumn);
            DataRow drPermissions = dtPermisions.NewRow();
            var isCreateAllowed = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.MIS.ImportHealthIndexParameter, PermissionType.Create);
            var isEditAllowed = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.MIS.ImportHealthIndexParameter, PermissionType.Update);
            var isDeleteAllowed = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.MIS.ImportHealthIndexParameter, PermissionType.Delete);
            var isPrintAllowed = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.MIS.ImportHealthIndexParameter, PermissionType.Print);
            drPermissions["CreatePermission"] = isCreateAllowed;
            drPermissions["EditPermission"] = isEditAllowed;
            drPermissions["DeletePermission"] = isDeleteAllowed;
            drPermissions["PrintPermission"] = isPrintAllowed;
            dtPermisions.Rows.Add(drPermissions);
            return new JsonResult(clConnObj.DataTableToJSON(dtPermisions));
        }
        public async Task<JsonResult> OnPostBindHealthIndexParameters()
        {
            DataSet ds = new DataSet();
            try
            {
                // The list is scoped to the session's organisation and user; an exception is only
                // logged.
                ds = await _TestParameterDB.BindHealthIndexParameters(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId);
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        public async Task<JsonResult> OnPostGetParameterDetails([FromBody] dynamic str)
        {
            DataSet ds = new DataSet();
            try
            {
                // Expects a JSON body with a "tid" property holding numeric text; text that is not
                // a number makes int.Parse throw, and the exception is logged.
                dynamic json = JObject.Parse(str.ToString());
                int tid = int.Parse(json.tid.Value);
                // Details are looked up by tid within the session's organisation only.
                ds = await _TestParameterDB.GetParameterDetails(SessionHelper.SecuritySession.UserProfile.OrgId, tid);
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        /// <summary>
        /// The client gets 1 after the save and audit steps finish, and 0 on a denied permission or
        /// any caught exception.
        /// </summary>
        public async Task<JsonResult> OnPostSaveHealthIndexParametersN([FromBody] dynamic str)
        {
            int status = 0;
            // Saving is blocked here on the server, whatever the client shows.
            if (!AllowUpdate)
                return new JsonResult(status);
            try
            {
                dynamic json = JObject.Parse(str.ToString());
                // The request key must match "IndexParaemters" exactly as spelled here, and its
                // value is sent on as a single string.
                string Indexcode = json.IndexParaemters.Value;
                await _TestParameterDB.SaveHealthIndexParametersN(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, Indexcode);
                // An audit entry is written only when the session has an id. The save has already
                // run by then, so if the audit call throws, the client gets 0 even though the data
                // was saved.
                if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId))
                {
                    await CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.TaskId.MIS.ImportHealthIndexParameter, "Save", 0, "", 3, 2023, false, false, null);
                }
                // Set only after both awaited calls finish without throwing.
                status = 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(status);
        }
        /// <summary>
        /// Follows the same permission check and status codes as the index save, but writes no
        /// audit entry.
        /// </summary>
        public async Task<JsonResult> OnPostSaveParameterDetailN([FromBody] dynamic str)
        {
            int status = 0;
            if (!AllowUpdate)
                return new JsonResult(status);
            try
            {
                dynamic json = JObject.Parse(str.ToString());
                // "IndexParameterId" must be numeric text; for example "12" becomes 12, while
                // "abc" throws and the handler returns 0.
                int Indexcode = int.Parse(json.IndexParameterId.Value);
                // Parameters is passed on unchanged as one string.
                string Parameters = json.Parameters.Value;
                await _TestParameterDB.SaveParameterDetailN(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, Indexcode, Parameters);
                status = 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(status);
        }
    }
}
