/*
 * Razor page handlers for editing pantry master records. The constructor picks the connection
 * string, reads hdnNavId from the query string, sets the screen title and loads the edit and
 * delete flags before any handler runs. OnGet looks up the record's CanteenId. The AJAX post
 * handlers parse a JSON body, pass PentryId to stored procedures through a clConn built per call,
 * and return the first result table as a JSON array. Delete and insert check the permission flags
 * first and return Forbid when they are unset.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Canteen.PentryMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Page queries use the connection string read from configuration, while the base class
            // and the screen title use the injected options.
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.PentryMaster, _strConnectionString);
            GetPermissions();
        }
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public int hiddenID { get; set; }

        /// <summary>
        /// Each read builds a new clConn, so handlers copy it into a local and make every call in
        /// one request on the same instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public CommonPentryMaster _common
        {
            get
            {
                return new CommonPentryMaster(strConnectionString);
            }
        }
        /// <summary>
        /// Only the edit and delete flags are filled from task permissions; the insert and delete
        /// handlers rely on them.
        /// </summary>
        private void GetPermissions()
        {
            // Retrieve scrpermissions
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Master.PentryMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Master.PentryMaster, PermissionType.Delete);
        }
        public async Task OnGet(int id)
        {
            clConn clConnectionObj = clConnObj;
            SqlParameter[] sqlParameters = {
            clConnectionObj.GetSqlParam("@rPentryId",SqlDbType.Int,id.ToString()),
            };
            var ObjDs = await clConnectionObj.getDataSetAsync("[sCanteen].[pPentryMasterGetById]", CommandType.StoredProcedure, sqlParameters);
            // Reads the first row of the first table, so an id with no matching row throws here
            // instead of leaving hiddenID at zero.
            hiddenID = Convert.ToInt32(ObjDs.Tables[0].Rows[0]["CanteenId"]);
        }
        public JsonResult OnPostGetOrgId()
        {
            try
            {
                return new JsonResult(_common.GetOrgId());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                // A failure is logged and answered with an empty JSON string, not an error status,
                // so the client must treat an empty result as failure.
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostGetPentryMasterById([FromBody] Object Obj)
        {
            // The bound body is turned back into text and parsed so that PentryId can be read
            // dynamically; a body without PentryId fails when the parameter is built.
            dynamic DynamicData = JObject.Parse(Obj.ToString());
            clConn clConnectionObj = clConnObj;
            SqlParameter[] sqlParameters = {
            clConnectionObj.GetSqlParam("@rPentryId",SqlDbType.Int,DynamicData.PentryId.ToString())
        };
            DataSet res = await clConnectionObj.getDataSetAsync("[sCanteen].[pPentryMasterGetById]", CommandType.StoredProcedure, sqlParameters);
            return new JsonResult(clConnectionObj.DataTableToJSONArray(res.Tables[0], false));
        }


        public async Task<IActionResult> OnPostDeletePentryById([FromBody] Object Obj)
        {
            if (!AllowDelete)
                return Forbid();
            var _cache = new CachingService();
            dynamic DynamicData = JObject.Parse(Obj.ToString());
            clConn clConnectionObj = clConnObj;
            SqlParameter[] sqlParameters = {
            clConnectionObj.GetSqlParam("@rPentryId",SqlDbType.Int,DynamicData.PentryId.ToString())
        };
            // After the procedure runs, an audit entry records the user, the session, the task and
            // the deleted id, and the first result table is returned.
            DataSet res = await clConnectionObj.getDataSetAsync("[sCanteen].[pPentryMasterById]", CommandType.StoredProcedure, sqlParameters);
            // Audit Activity log insert
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.Master.PentryMaster), "Delete", Convert.ToInt32(DynamicData.PentryId), "Id-" + Convert.ToInt32(DynamicData.PentryId));

            // Evicts the LoadPantryDropDown cache key after the delete.
            _cache.Remove("LoadPantryDropDown");
            return new JsonResult(clConnectionObj.DataTableToJSONArray(res.Tables[0], false));
        }

        public async Task<IActionResult> OnPostInsertPentryData([FromBody] Object Obj)
        {
            // Insert is gated by the update permission, because no create flag is set.
            if (!AllowEdit)
                return Forbid();
            try
            {
                return await _common.InsertPentryData(Obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
    }
}
