/*
 * Backs the store location search page. On both GET and POST it builds a StoreLocation filter from
 * the bound Code, Name, IsObsolete and LocationId fields plus the session's organisation. It
 * fetches the matching rows into _StoreLocationList for the grid and fills _LocationList for the
 * location dropdown. The constructor sets the connection settings, screen title, navigation id and
 * create/update/delete permission flags before any handler runs. An exception during loading is
 * logged and turned into a generic TempData message, and the page still renders with whatever was
 * loaded.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Configuration = Microsoft.Extensions.Configuration.IConfiguration;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Azure.Storage;
using System.Runtime.Intrinsics.X86;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StoreLocationMaster
{
    public class IndexModel : MasterPageModel
    {
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public string LocationName { get; set; }
        [BindProperty]
        public List<SelectListItem>? _LocationList { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int LocationId { get; set; }

        [BindProperty]
        public List<StoreLocation> _StoreLocationList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Configuration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Connection settings are read from configuration through getconnectionstring. The
            // injected options are only handed to the base class, and everything below uses this
            // value.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MaterialManagementScreenId.InventoryPlanning.StoreLocationMaster, strConnectionString);
            // A missing hdnNavId query value gives Convert.ToInt32(null), which is 0. A
            // non-numeric value throws FormatException here, in the constructor and outside the
            // handlers' try blocks.
            hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        /// <summary>
        /// Both properties create a fresh CommonStoreLocationMaster on each access. It holds only
        /// connection settings, so no state carries between calls.
        /// </summary>
        private CommonStoreLocationMaster CommonObj { get { return new CommonStoreLocationMaster(strConnectionString); } }
        public CommonStoreLocationMaster StoreLocationMasterDBObject { get { return new CommonStoreLocationMaster(strConnectionString); } }
        /// <summary>
        /// Each flag checks the StoreLocationMaster task under InventoryManagement for one
        /// permission type. The page model is built per request, so the flags are evaluated once
        /// per request.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.StoreLocationMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.StoreLocationMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.StoreLocationMaster, PermissionType.Delete);

        }

        public async Task OnGet()
        {
            try
            {
                await SearchGridViewDataBind();
                await LoadLocationMainGroup();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }
        /// <summary>
        /// POST runs the same load as GET, so submitting the search form re-queries with the newly
        /// bound filter values and re-renders the page.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
                await LoadLocationMainGroup();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }

            return Page();
        }
        private async Task LoadLocationMainGroup()
        {
            _LocationList = await CommonObj.LoadLocationMaster();
        }
        private async Task SearchGridViewDataBind()
        {
            StoreLocationMasterDB objStoreLocationMasterDB = new StoreLocationMasterDB(strConnectionString);
            StoreLocation objStoreLocation = new StoreLocation();
            // On a plain GET nothing is bound, so Code and Name are null here. They are normalised
            // to empty strings before being put into the filter.
            if (Code == null)
            {
                Code = "";
            }
            if (Name == null)
            {
                Name = "";
            }
            objStoreLocation.Code = Code;
            objStoreLocation.Title = Name;
            objStoreLocation.IsObsolete = IsObsolete;
            // OrgId is parsed through short.Parse before widening to int, so it must fit in a
            // short (at most 32767). A larger value throws OverflowException, which the calling
            // handler catches.
            objStoreLocation.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            // Any LocationId of zero or below, such as the default 0 on first load, is sent as 0.
            if (LocationId > 0)
            {
                objStoreLocation.LocationId = LocationId;
            }
            else
            {
                objStoreLocation.LocationId = 0;
            }
            List<StoreLocation> _StoreLocationData = await objStoreLocationMasterDB.GetStoreLocationList(objStoreLocation, true);
            _StoreLocationList = _StoreLocationData;
            // The dropdown is loaded here as well as by the handlers, so each GET or POST fills it
            // twice.
            await LoadLocationMainGroup();
        }
        public class GetSelectList
        {
            public string? LocationId { get; set; }
            public string? LocationName { get; set; }
        }
    }
}
