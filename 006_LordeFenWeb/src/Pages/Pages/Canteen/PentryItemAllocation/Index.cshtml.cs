/*
 * Serves the JSON endpoints of the pantry item allocation screen. The constructor resolves the
 * connection string first, then the screen title and the create permission. The OrgId handler
 * reads the session profile, and the three data handlers call stored procedures and return the
 * first result table as a JSON array. Every handler catches exceptions, logs them and returns an
 * empty JSON string. Only the insert handler also writes an audit entry after its procedure
 * succeeds.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Canteen.PantryInspectionDetail;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Canteen.PentryItemAllocation
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor; the injected options are only handed to the
        /// base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        private readonly IConfiguration configuration;
        /// <summary>
        /// Builds a new clConn on every read, so one handler call can create several instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public CommonPantryInspectionDetail commonPantryInspectionDetail
        {
            get
            {
                return new CommonPantryInspectionDetail(strConnectionString, configuration);
            }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before the title lookup, which uses this connection string.
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            ScreenName = SetScreenTitle((int)CanteenScreenId.Master.PentryItemAllocation, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Only the create flag is computed, so AllowEdit and AllowDelete stay false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)CanteenScreenId.Master.PentryItemAllocation, PermissionType.Create);
        }
        public void OnGet()
        {
        }
        public JsonResult OnPostGetOrgId()
        {
            try
            {
                // Returns "0" when the session has no user profile.
                string OrgId = "0";
                if (SecuritySession.UserProfile != null)
                    OrgId = SecuritySession.UserProfile.OrgId.ToString();
                return new JsonResult(OrgId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                // The client sees an empty string rather than an error status on failure.
                return new JsonResult(string.Empty);
            }
        }

        public async Task<IActionResult> OnPostLoadDropDowns()
        {
            try
            {
                DataSet ds = await commonPantryInspectionDetail.LoadDropDowns();
                // Only the first table is serialized; if the DataSet has no tables, the exception
                // is caught and an empty string is returned.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult(string.Empty);
            }
        }
        public async Task<IActionResult> OnPostCanteenEmployeeBind([FromBody] object Obj)
        {
            try
            {
                // The body is reparsed as JSON text; if PentryId is missing, reading it throws and
                // the handler returns an empty string.
                dynamic ef = JObject.Parse(Obj.ToString());
                DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pPentryItemBind]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rPentryId", SqlDbType.Int, ef.PentryId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult(string.Empty);
            }
        }
        public async Task<IActionResult> OnPostInsertCanteenEmployee([FromBody] object Obj)
        {
            try
            {
                dynamic ef = JObject.Parse(Obj.ToString());
                // PentryItemId is sent as VarChar and PentryId as Int, both from their string
                // forms.
                DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pPentryAllocatedItemAdd]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rPentryItemId", SqlDbType.VarChar, ef.PentryItemId.ToString()), clConnObj.GetSqlParam("@rPentryId", SqlDbType.Int, ef.PentryId.ToString()));
                // Runs only after the procedure has succeeded, so a failure here returns an empty
                // string even though the allocation was already saved.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CanteenScreenId.Master.PentryItemAllocation, "Save", 0, "", 3, 2023);
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult(string.Empty);
            }
        }
    }
}
