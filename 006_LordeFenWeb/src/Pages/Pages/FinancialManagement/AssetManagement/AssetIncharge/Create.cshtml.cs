/*
 * Backs a page that assigns users as in charge of an asset and removes those assignments.
 * CommonAssetIncharge does the database work: role and candidate-user lookups, reading an asset's
 * current assignments through one stored procedure, adding an assignment through another, and
 * deleting with a direct SQL statement, mostly scoped by the org and store location from
 * SecuritySession. CreateModel builds a new CommonAssetIncharge on every property read and loads
 * the role list on each full-page request. When an asset id is given, it fills the grid from
 * existing assignments or falls back to the asset master record for the code and name. Posting
 * checks edit permission and input, saves, audits a result of 1 and rebinds the page, while AJAX
 * handlers return JSON for asset details, user lists, grid rows and deletion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using FinancialManagementScreenId = LordeFen.Core.Framework.BaseFrameworkBE.FinancialManagementScreenId;
using TaskId = LordeFen.Core.Framework.BaseFrameworkBE.TaskId;
using PermissionType = LordeFen.Core.Framework.BaseFrameworkBE.PermissionType;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetIncharge
{

    /// <summary>
    /// Keeps no state beyond the connection options, so an instance can be created per call as
    /// CreateModel does; each query builds its own connection helper through clConnObj.
    /// </summary>
    public class CommonAssetIncharge
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// _Get serves both AssetInchargeGet and AssetInchargeDataGet, which pass it different
        /// parameter sets: one searches by user, code, name and source type, the other by asset id.
        /// </summary>
        private const string _Get = "[sAssetManagement].[pAssetInchargeUserGet]";

        private const string _Create = "[sAssetManagement].[pAssetInchargeUserAdd]";

        public CommonAssetIncharge(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every read, so a single query touches several instances:
        /// LoadRole, for example, reads it three times, once for the call and once per parameter.
        /// </summary>
        clConn clConnObj
        {

            get { return new clConn(strConnectionString); }


        }
        /// <summary>
        /// Builds the role dropdown for the current user's org, with ObsoleteData fixed at false to
        /// pick rows by that IsObsolete value.
        /// </summary>
        public async Task<List<SelectListItem>> LoadRole()
        {
            bool ObsoleteData = false;

            // The Value and Text aliases let each row map onto a SelectListItem without any
            // conversion code.
            var commandText = $@"SELECT Id [Value], Title [Text] 
                                    FROM sAssetManagement.vAgentTypeLkUp
                                   WHERE OrgId = @rOrgId AND  IsObsolete = @rIsObsolete";

            var RoleList = await clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, ObsoleteData.ToString()));

            return RoleList.ToList();
        }

        /// <summary>
        /// Lists users who can be put in charge for the given role and source type, scoped to the
        /// session's org and store location, with the primary flag fixed at 1.
        /// </summary>
        public async Task<List<SelectListItem>> LoadInchargeUser(int RoleId, int SourceTypeId)
        {
            bool ObsoleteData = false;

            // "order by 1" sorts on the first selected column, Userid, so with desc the highest
            // user id is listed first.
            var commandText = $@"SELECT Userid as Value, UserName as Text FROM [sAssetManagement].[fnPickAssetInchargeUserLookup]
                                    (@rOrgId,@rStoreLocationId,@rId,@rId2,@rRoleId,@rSourceTypeId,@rIsPrimary,@rIsObsolete) order by 1 desc";

            var AssetType = await clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                             clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, "9999000000001"),
                             clConnObj.GetSqlParam("@rId2", SqlDbType.BigInt, "9999000000002"),
                             clConnObj.GetSqlParam("@rRoleId", SqlDbType.BigInt, RoleId.ToString()),
                             clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()),
                             clConnObj.GetSqlParam("@rIsPrimary", SqlDbType.SmallInt, "1"),
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, ObsoleteData.ToString()));

            return AssetType.ToList();
        }

        /// <summary>
        /// Searches assignments through _Get by user, asset code, asset name and source type. Any
        /// failure, including a ToString call on a null AssetName or AssetCode, is logged with
        /// Serilog and rethrown, so a caller never receives the initial empty list on failure.
        /// </summary>
        public async Task<List<AssetInchargeLst>> AssetInchargeGet(int SourceTypeId, long InchargeUserId, string AssetCode, string AssetName)
        {
            List<AssetInchargeLst> InchargeLst = new List<AssetInchargeLst>();
            try
            {
                var queryData = await clConnObj.ExecuteSQLAsync<AssetInchargeLst>(_Get, CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InchargeUserId.ToString()),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                     clConnObj.GetSqlParam("@rAssetName", SqlDbType.Int, AssetName.ToString()),
                                     clConnObj.GetSqlParam("@rAssetCode", SqlDbType.Int, AssetCode.ToString()),
                                     clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, SourceTypeId.ToString()),
                                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()));
                InchargeLst = queryData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return InchargeLst;
        }

        /// <summary>
        /// Reads the current assignments of one asset. It is the source for both the server-side
        /// grid in SearchGridViewDataBind and the JSON refresh in OnGetBindDependent. Errors are
        /// logged and rethrown.
        /// </summary>
        public async Task<List<AssetInchargeLst>> AssetInchargeDataGet(int AssetId)
        {
            List<AssetInchargeLst> InchargeLst = new List<AssetInchargeLst>();
            try
            {
                var queryData = await clConnObj.ExecuteSQLAsync<AssetInchargeLst>(_Get, CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, AssetId.ToString()),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                );
                InchargeLst = queryData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return InchargeLst;
        }

        /// <summary>
        /// Adds one user-to-asset assignment through the add procedure and returns its scalar
        /// result as an int; CreateModel.OnPost treats exactly 1 as success.
        /// </summary>
        public async Task<int> SaveAssetIncharge(long InchargeUserId, int AssetId)
        {
            int index = 0;
            try
            {
                var response = await clConnObj.ExecuteSQLScalarAsync(_Create, CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rInchargeUserId", SqlDbType.BigInt, InchargeUserId.ToString()),
                                     clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, AssetId.ToString())
                );

                // int.Parse throws if the scalar is not integer text; that lands in the catch
                // below and is rethrown after logging.
                index = int.Parse(response);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return index;
        }

        /// <summary>
        /// Removes the assignment row matching both the asset and the user, and returns the value
        /// from ExecuteDMLSQLAsync unchanged to OnPostDeleteRecord's JSON reply.
        /// </summary>
        public async Task<int> DeleteAssetIncharge(long InchargeUserId, int AssetId)
        {
            int index = 0;
            try
            {
                string commandText = $@"Delete from sAssetManagement.tAssetInchargeUser WHERE AssetId=@rAssetId AND InchargeUserId=@rUserId";
                var response = await clConnObj.ExecuteDMLSQLAsync(commandText, CommandType.Text,
                                    clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, AssetId.ToString()),
                                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InchargeUserId.ToString())
                );
                index = response;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return index;
        }

        /// <summary>
        /// One row of an asset's assignment list as returned by _Get; CreateModel keeps these in
        /// _CommonAssetInchargeList for the grid and returns them as JSON.
        /// </summary>
        public class AssetInchargeLst
        {
            [BindProperty]
            public string AssetName { get; set; }
            [BindProperty]
            public string AssetCode { get; set; }
            [BindProperty]
            public int SourceTypeId { get; set; }
            [BindProperty]
            public long InchargeUserId { get; set; }
            [BindProperty]
            public string InchargeUser { get; set; }
            [BindProperty]
            public int AssetId { get; set; }
            [BindProperty]
            public string AssetNumber { get; set; }
        }
    }


    /// <summary>
    /// Razor page model for the assignment screen. Full-page handlers refill RoleList and the grid,
    /// and the named handlers answer AJAX calls with JSON.
    /// </summary>
    public class CreateModel : MasterPageModel
    {

        /// <summary>
        /// Comes from getconnectionstring(configuration) in the constructor; the injected options
        /// go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;


        /// <summary>
        /// Set once per request in the constructor from the Update permission on the asset-incharge
        /// task; it gates both OnPost and OnPostDeleteRecord.
        /// </summary>
        public bool AllowEdit { get; set; }

        public string ScreenName { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public string AssetCode { get; set; }

        [BindProperty]
        public string AssetName { get; set; }
        [BindProperty]
        public string SourceTypeName { get; set; }
        [BindProperty]
        public int SourceTypeId { get; set; }
        [BindProperty]
        public string RoleName { get; set; }
        [BindProperty]
        public int RoleId { get; set; }
        [BindProperty]
        public string InchargeUserName { get; set; }
        [BindProperty]
        public long InchargeUserId { get; set; }
        [BindProperty]
        public int AssetId { get; set; }

        [BindProperty]
        public List<SelectListItem> _SourceTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem> RoleList { get; set; }
        [BindProperty]
        public List<SelectListItem> InchargeUserList { get; set; }

        [BindProperty]
        public List<CommonAssetIncharge.AssetInchargeLst> _CommonAssetInchargeList { get; set; }

        /// <summary>
        /// Creates a new helper on each read, built on the connection options resolved in the
        /// constructor.
        /// </summary>
        CommonAssetIncharge CommonAssetInchargeObject
        {

            get { return new CommonAssetIncharge(strConnectionString); }

        }
        /// <summary>
        /// strConnectionString must be assigned before SetScreenTitle, which receives it, and
        /// before any data-helper property is read.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetIncharge, strConnectionString);

            GetPermission();
        }

        public AssetMasterDB AssetMasterDBObject
        {

            get { return new AssetMasterDB(strConnectionString); }


        }

        public AssetMaintenanceDB AssetMaintenanceDBObject
        {

            get { return new AssetMaintenanceDB(strConnectionString); }


        }

        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetIncharge, PermissionType.Update);
        }

        /// <summary>
        /// Always loads roles. The grid and asset fields are bound only for a positive id, so id 0
        /// shows an empty form. Any error is logged and reported through TempData while the page
        /// still renders.
        /// </summary>
        public async Task OnGet(int id)
        {


            try
            {
                await LoadAssetAgent();

                if (id > 0)
                {
                    await SearchGridViewDataBind(id);
                    // Keeps the route id in the bound AssetId so a later post saves against this
                    // asset.
                    AssetId = id;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }

        }

        /// <summary>
        /// Flow: load roles, check permission, validate, save, audit on success, then rebind the
        /// user dropdown and grid. Exceptions are logged and shown as a TempData message rather
        /// than propagated.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {

                // Roles are loaded before the permission check so the page re-rendered on
                // rejection still has its role dropdown.
                await LoadAssetAgent();

                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to save";
                    return Page();
                }

                int response = 0;

                bool _resp = ValidateSave();

                if (_resp == false)
                {

                    // Refills the user dropdown for the posted role and source type so the form
                    // keeps its options after a validation message.
                    InchargeUserList = await CommonAssetInchargeObject.LoadInchargeUser( RoleId, SourceTypeId);
                    return Page();
                }

                // Create

                response = CommonAssetInchargeObject.SaveAssetIncharge(InchargeUserId, AssetId).Result;

                // Only a result of 1 writes the two audit entries, "Create" then "Save", and the
                // success message. Any other value skips them but still rebinds the page below.
                if (response == 1)
                {

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                      (int)FinancialManagementScreenId.AssetManagement.AssetIncharge, "Create", 0, "", 3, 2023, false, false, null);
                    TempData["Message"] = "Saved Successfully";

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                 (int)FinancialManagementScreenId.AssetManagement.AssetIncharge, "Save", 0, "", 3, 2023, false, false, null);
                }


                // Runs whether or not the save returned 1, so the dropdown and grid always reflect
                // the posted role, source type and asset.
                InchargeUserList = await CommonAssetInchargeObject.LoadInchargeUser( RoleId, SourceTypeId);

                await SearchGridViewDataBind(AssetId);
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error on loading data";
            }

            return Page();
        }
        /// <summary>
        /// Checks run in order and the first failure sets the TempData message and returns false.
        /// Only a null AssetCode fails the first check, and an InchargeUserId of 0 means no user
        /// was picked.
        /// </summary>
        private bool ValidateSave()
        {
            bool RetVal = true;

            if (this.AssetCode == null)
            {
                TempData["ErrorMessage"] = "Enter Asset code";
                return false;
            }

            if (InchargeUserId == 0)
            {
                TempData["ErrorMessage"] = "Select User";
                return false;
            }
            return RetVal;
        }
        /// <summary>
        /// AJAX delete. The request body is read as JSON with userid and assetid fields, so for a
        /// body with userid 15 and assetid 7 the row for user 15 on asset 7 is removed. Without
        /// edit permission it returns 0 and touches nothing.
        /// </summary>
        public async Task<ActionResult> OnPostDeleteRecord([FromBody] object DataList, string userid, string assetid)
        {


            int ResultCode = 0;

            if (!AllowEdit)
            {
                return new JsonResult(ResultCode);
            }

            dynamic data = JsonConvert.DeserializeObject(DataList.ToString());

            // Convert.ToInt64 and Convert.ToInt32 accept either JSON numbers or numeric strings
            // held in the token's Value.
            long _userid = Convert.ToInt64(data.userid.Value);
            int _assetid = Convert.ToInt32(data.assetid.Value);

            ResultCode = CommonAssetInchargeObject.DeleteAssetIncharge(_userid, _assetid).Result;


            await SearchGridViewDataBind(_assetid);

            return new JsonResult(ResultCode);
        }

        /// <summary>
        /// Returns the asset master record for a code within the user's org and store location; the
        /// query-string key must be AssetCodeCode to bind.
        /// </summary>
        public async Task<JsonResult> OnGetAssetDetails(string AssetCodeCode)
        {

            LordeFen.Core.Business.FinancialManagementBE.AssetMaster Asset = await AssetMasterDBObject.FetchData(SecuritySession.UserProfile.OrgId,
                                                                AssetCodeCode, "", SecuritySession.UserProfile.StoreLocationId);
            return new JsonResult(Asset);
        }


        /// <summary>
        /// Fills only RoleList; the user list depends on a chosen role and is loaded separately.
        /// </summary>
        private async Task LoadAssetAgent()
        {
               RoleList = await CommonAssetInchargeObject.LoadRole();
        }

        /// <summary>
        /// Called when the role or source type changes on the page, returning the candidate users
        /// for the new pair as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetInchargeUser(int RoleId, int sourcetypeId)
        {
            InchargeUserList = await CommonAssetInchargeObject.LoadInchargeUser( RoleId, sourcetypeId);
            return new JsonResult(InchargeUserList);
        }


        /// <summary>
        /// Holds ids and names as strings for the source type, role and in-charge user.
        /// </summary>
        public class GetSelectList
        {
            public string SourceTypeId { get; set; }
            public string SourceTypeName { get; set; }
            public string RoleId { get; set; }
            public string RoleName { get; set; }
            public string InchargeUserId { get; set; }
            public string InchargeUserName { get; set; }
        }

        /// <summary>
        /// The parameter shadows the bound AssetId property, so this method never changes that
        /// property. Roles are reloaded first so every caller gets a filled role dropdown.
        /// </summary>
        private async Task SearchGridViewDataBind(int AssetId)
        {

            await LoadAssetAgent();

            List<CommonAssetIncharge.AssetInchargeLst> AssignHierarchyLst1 = new List<CommonAssetIncharge.AssetInchargeLst>();
            {

                List<CommonAssetIncharge.AssetInchargeLst> AssignHierarchyLsts = await CommonAssetInchargeObject.AssetInchargeDataGet( AssetId);

                AssignHierarchyLst1 = AssignHierarchyLsts;




                // With assignments present, the code and name come from the first row, on the
                // basis that every row returned for one asset id carries that asset's values.
                if (AssignHierarchyLst1 != null && AssignHierarchyLst1.Count != 0)
                {
                    AssetCode = AssignHierarchyLst1[0].AssetCode;
                    AssetName = AssignHierarchyLst1[0].AssetName;

                    _CommonAssetInchargeList = AssignHierarchyLst1;
                }
                else
                {
                   
                        // With no assignments, the asset master is queried by id, org and store
                        // location so the form can still show the asset's code and name.
                        List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster> AssetData;
                        LordeFen.Core.Business.FinancialManagementBE.AssetMaster Asset = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
                        Asset.Id = AssetId;
                        Asset.OrgId = SecuritySession.UserProfile.OrgId;
                        Asset.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster> AssetDatas = await AssetMasterDBObject.Get(short.Parse(SecuritySession.UserProfile.OrgId.ToString()), Asset);

                        AssetData = AssetDatas;

                        if (AssetData != null)
                        {
                            // SingleOrDefault allows at most one row with this id and throws if
                            // there are more. Id is set only on this path.
                            Asset = AssetData.SingleOrDefault(x => x.Id == AssetId);
                            Id = AssetId;
                            AssetName = Asset.Title;
                            AssetCode = Asset.Code;
                        }
                    

                }
            }

        }

        /// <summary>
        /// JSON refresh of an asset's assignment grid, used by the page without a full reload.
        /// </summary>
        public async Task<ActionResult> OnGetBindDependent(int _AssetId)
        {

            _CommonAssetInchargeList = await CommonAssetInchargeObject.AssetInchargeDataGet(_AssetId);
            return new JsonResult(_CommonAssetInchargeList);
        }
    }
}
