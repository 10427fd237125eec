/*
 * Serves a Razor page for viewing, updating and deleting one canteen record. The constructor reads
 * the connection string from configuration and hdnNavId from the query string, loads the screen
 * title and sets the permission flags before any handler runs. OnGet loads the record by id to
 * fill hiddenID, and the JSON handlers return the organisation id, fetch the record, save data
 * through CommonCanteenMaster or delete it. Every database call builds a fresh clConn or
 * CommonCanteenMaster from the same connection string. When a data handler fails, it logs the
 * exception and replies with an empty JSON string.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LazyCache;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenMaster
{
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        private readonly IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public int? hdnNavId { get; set; }

        [BindProperty]
        public int hiddenID { get; set; }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle((int)CanteenScreenId.Master.CanteenMaster, strConnectionString);
            GetPermissions();
        }
        /// <summary>
        /// A new clConn is built on every access, so a statement that uses clConnObj twice creates
        /// two instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public CommonCanteenMaster _common
        {
            get
            {
                return new CommonCanteenMaster(strConnectionString);
            }
        }

        /// <summary>
        /// Runs in the constructor, so the flags are set per request before a handler checks them.
        /// </summary>
        private void GetPermissions()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Master.CanteenMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Master.CanteenMaster, PermissionType.Delete);
        }
        public async Task OnGet(int id)
        {

            DataSet _ds;
            _ds = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenMasterGetById]", CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, id.ToString()));
            // Reads the first row of the first result table. An id with no matching row makes
            // Rows[0] throw, and OnGet has no catch.
            hiddenID = Convert.ToInt32(_ds.Tables[0].Rows[0]["CanteenId"]);
        }

        public JsonResult OnGetOrgId()
        {
            // Falls back to the string "0" when the session holds no user profile.
            string orgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                orgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(orgId);
        }
        public async Task<IActionResult> OnPostDeleteCanteenById([FromBody] object Obj)
        {
            // The permission check comes before the body is parsed, so a forbidden caller never
            // reaches the database.
            if (!AllowDelete)
                return Forbid();
            IAppCache _cache = new CachingService();
            try
            {

                // The body must be a JSON object with a CanteenId property. If it is missing or
                // not numeric, the conversion throws and the catch returns an empty result.
                dynamic _json = JObject.Parse(Obj.ToString());
                DataSet _ds;
                _ds = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenDeleteById]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, (_json.CanteenId).ToString()));
                // The audit entry is written only after the delete procedure returns, with a
                // description such as "Id-12" for CanteenId 12.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)TaskId.Master.CanteenMaster, "Delete", Convert.ToInt32(_json.CanteenId), "Id-" + Convert.ToInt32(_json.CanteenId));
                // Removes the LoadCanteenDropDown entry from the cache after a delete.
                _cache.Remove("LoadCanteenDropDown");
                return new JsonResult(clConnObj.DataTableToJSONArray(_ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostDataById([FromBody] object obj)
        {
            try
            {
                // This handler reads an Id property, not CanteenId as the delete handler does.
                dynamic _json = JObject.Parse(obj.ToString());
                DataSet _ds;
                _ds = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenMasterGetById]", CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, (_json.Id).ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(_ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }

        }

        public async Task<IActionResult> OnPostInsertCanteenData([FromBody] object Obj)
        {
            // Saving is gated by AllowEdit.
            if (!AllowEdit)
                return Forbid();
            try
            {
                return await _common.OnPostInsertCanteenData(Obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

    }
}
