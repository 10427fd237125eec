/*
 * Page model that lists asset-incharge records filtered by source type, incharge user, asset code
 * and asset name, and supplies role and incharge-user dropdown data. GET and POST both go through
 * SearchGridViewDataBind, which reloads the role list and then the grid. Failures there are logged
 * and shown through a TempData message. A separate handler returns incharge users for a role and
 * source type as JSON. Every data call builds a fresh CommonAssetIncharge from the connection
 * settings set in the constructor.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure;
using LordeFen.Portal;
using LordeFen.Core.Framework;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetIncharge
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration) in the constructor; the injected options are
        /// passed only to the base class.
        /// </summary>
        IOptions<ConnectionStrings> strConnectionString;

        public bool AllowCreate { get; set; }
        public string ScreenName { get; set; }

        #region PROPERTIES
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
        #endregion

        /// <summary>
        /// Each read creates a new instance, so one SearchGridViewDataBind call constructs two.
        /// </summary>
        CommonAssetIncharge CommonAssetInchargeObject
        {
            get
            {
                return new CommonAssetIncharge(strConnectionString);
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle and any use of CommonAssetInchargeObject, since both
            // read this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.FinancialManagementScreenId.AssetManagement.AssetIncharge, strConnectionString);
            GetPermission();
        }
        private void GetPermission()
        {
            // Evaluated once, when the page model is constructed.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.AssetManagement.AssetIncharge, BaseFrameworkBE.PermissionType.Create);
        }
        public async Task OnGet()
        {
            try
            {
                await SearchGridViewDataBind();
            }
            catch (Exception ex) { Serilog.Log.Error(ex.ToString()); TempData["Message"] = "Error on loading data"; }
        }

        /// <summary>
        /// The filter values arrive through the BindProperty members before the grid is rebuilt;
        /// the page is returned even when loading fails.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
            }
            catch (Exception ex) { Serilog.Log.Error(ex.ToString()); TempData["Message"] = "Error on loading data"; }

            return Page();
        }
        private async Task SearchGridViewDataBind()
        {
            await LoadAssetAgent();

            // Empty text boxes bind as null, so both filters are passed on as empty strings
            // instead.
            AssetCode = AssetCode ?? "";
            AssetName = AssetName ?? "";
            var _CommonAssetInchargeLst = CommonAssetInchargeObject.AssetInchargeGet(SourceTypeId, InchargeUserId, AssetCode, AssetName).Result;
            // On a null result the list keeps its prior value, which on a new request is null.
            if (_CommonAssetInchargeLst != null)
            {
                _CommonAssetInchargeList = _CommonAssetInchargeLst;
            }
        }

        private async Task LoadAssetAgent()
        {
            RoleList = await CommonAssetInchargeObject.LoadRole();
        }

        /// <summary>
        /// Reached with handler=InchargeUser; its parameters come from the request and hide the
        /// bound properties of the same names, and the list is returned as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetInchargeUser(int RoleId, int SourceTypeId)
        {
            InchargeUserList = await CommonAssetInchargeObject.LoadInchargeUser(RoleId, SourceTypeId);
            return new JsonResult(InchargeUserList);
        }

        public class GetSelectList
        {
            public string? SourceTypeId { get; set; }
            public string? SourceTypeName { get; set; }
            public string? RoleId { get; set; }
            public string? RoleName { get; set; }
            public string? InchargeUserId { get; set; }
            public string? InchargeUserName { get; set; }
        }
    }
}
