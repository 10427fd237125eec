/*
 * Backs the page for editing one pantry inspection record. GET loads the record by id and keeps
 * its pantry id. The POST handlers answer JSON requests: org id, dropdowns, item list and insert
 * go to a shared helper, while fetch-by-id and delete call stored procedures directly. Permissions
 * are set once per page instance in the constructor and gate delete and insert. Handlers that
 * catch errors log them and return an empty JSON string, so the client still gets a JSON response.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Canteen.PantryInspectionList
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration) in the constructor, not from the injected
        /// options, which go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        [BindProperty]
        public int PentryID { get; private set; }
        private readonly IConfiguration configuration;

        /// <summary>
        /// Each read builds a new clConn, so two uses in one handler work on separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// A new helper on each access, built from this page's connection settings and
        /// configuration.
        /// </summary>
        public CommonPantryInspectionList _common
        {
            get { return new CommonPantryInspectionList(strConnectionString, configuration); }
        }

        /// <summary>
        /// The connection string must be assigned before SetScreenTitle, which reads it.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            ScreenName = SetScreenTitle(BaseFrameworkBE.CanteenScreenId.Master.PantryInspectionList, strConnectionString);
            GetPermissions();

        }
        private void GetPermissions()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Master.PantryInspectionList, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Master.PantryInspectionList, PermissionType.Delete);
        }

        /// <summary>
        /// Expects the procedure to return at least one row in its first table; the id is passed as
        /// a string, for example 5 becomes "5".
        /// </summary>
        public async Task OnGet(int Id)
        {
            DataSet dsResult = await clConnObj.getDataSetAsync("[sCanteen].[pPentryInspectionGetById]", System.Data.CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rPantryInspectionId", SqlDbType.Int, Id.ToString()) });
            DataSet dsData = dsResult;
            // Only the pantry id column is kept; the rest of the record is fetched later through
            // OnPostPentryInspectionGetById.
            PentryID = Convert.ToInt32(dsData.Tables[0].Rows[0]["PentryId"]);
        }

        public JsonResult OnPostGetOrgId()
        {
            try
            {
                return _common.OnPostGetOrgId();
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp.Message, exp);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostLoadDropDowns()
        {
            try
            {
                return await _common.LoadDropDowns();
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp.Message, exp);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostPantryItemListGet([FromBody] object Obj)
        {
            try
            {
                return await _common.OnPostPantryItemListGet(Obj);
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp.Message, exp);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostPentryInspectionGetById([FromBody] object Obj)
        {
            try
            {
                // The body is read as dynamic JSON, so a missing PantryInspectionId throws at
                // ToString and ends in the catch with an empty result.
                dynamic CompleteRootObj = JObject.Parse(Obj.ToString());
                DataSet dsResult = await clConnObj.getDataSetAsync("[sCanteen].[pPentryInspectionGetById]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rPantryInspectionId", SqlDbType.Int, CompleteRootObj.PantryInspectionId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(dsResult.Tables[0], false));

            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp.Message, exp);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostDeletePantryInspectionById([FromBody] object Obj)
        {
            // Checked outside the try, so a user without delete permission gets a Forbid result
            // rather than empty JSON.
            if (!AllowDelete)
                return Forbid();
            try
            {
                dynamic CompleteRootObj = JObject.Parse(Obj.ToString());
                // The body property here is PentryId, mapped to @rPentryId, unlike the
                // PantryInspectionId key used by the fetch handler.
                DataSet dsResult = await clConnObj.getDataSetAsync("[sCanteen].[pPentryInspectionDelById]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rPentryId", SqlDbType.Int, CompleteRootObj.PentryId.ToString()));
                // Runs only after the delete procedure returns; if this call throws, the delete
                // has already happened and the client receives an empty string.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Master.PantryInspectionList, "Delete", 0L, "", 3, 2023, false, false);
                // Returns the first table produced by the delete procedure as a JSON array.
                return new JsonResult(clConnObj.DataTableToJSONArray(dsResult.Tables[0], false));
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp.Message, exp);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostInsertPantryInspection([FromBody] object Obj)
        {
            // Insert is gated by the Update permission held in AllowEdit.
            if (!AllowEdit)
                return Forbid();
            // No try/catch here, so exceptions from the helper propagate instead of becoming empty
            // JSON.
            return await _common.OnPostInsertPantryInspection(Obj);
        }
    }
}
