/*
 * Lists item sub groups with an optional filter. OnGet and OnPost both call
 * GetAvailableEmployeeDetails, which copies the bound Code, Title and ItemMainGroupId into an
 * ItemSubGroup with Id 0. It passes that object to ItemSubGroupMasterCommon.GetItemSubGroup and
 * stores the rows in itemSubGroupsList for the view. On a first GET the filter fields are unset,
 * so the search goes out with an empty code, an empty title and no main group. The constructor
 * also reads the screen title, the navigation id and the create permission.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using static LordeFen.Core.Common.Common;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.ItemSubGroupMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Rows shown by the view. GetItemSubGroup returns an empty list instead of null when its
        /// own query fails.
        /// </summary>
        public List<ItemSubGroup> itemSubGroupsList;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        // Injected dependencies
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        // Bind properties to added fields
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int ItemMainGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlItemMainGroup { get; set; }
        [BindProperty]
        public string IsObsolete { get; set; }
        [BindProperty]
        public ItemSubGroup itemSubGroupEntities { get; set; }

        // Access to common methods
        public ItemSubGroupMasterCommon _Common
        {
            // Each access builds a new helper, so the two helper calls in one request use separate
            // instances.
            get { return new ItemSubGroupMasterCommon(strConnectionString); }
        }

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The helpers use the options read from configuration here, not the injected ones
                // handed to the base constructor.
                this.strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((Int32)BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.ItemSubGroupMaster, strConnectionString);
                // A missing hdnNavId converts to 0; a non-numeric value throws and skips
                // GetPermission below.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                // This lookup sets only AllowCreate, which the view can read for this screen's
                // task.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((Int32)BaseFrameworkBE.TaskId.InventoryManagement.ItemSubGroupMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // Method to handle GET request to the page
        public async Task OnGet()
        {
            try
            {
                // The main group options are loaded before the search so the filter select can be
                // rendered.
                this.ddlItemMainGroup = await _Common.LoadGenderDropDownList();
                await this.GetAvailableEmployeeDetails();
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // Method to handle POST request to the page
        public async Task OnPost()
        {
            try
            {
                // Model binding has already filled Code, Title and ItemMainGroupId from the posted
                // filter, so the search uses those values.
                await this.GetAvailableEmployeeDetails();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        
        // Method to fetch available item sub group details
        private async Task<IActionResult> GetAvailableEmployeeDetails()
        {
            ItemSubGroup itemSubGroup = new ItemSubGroup();
            try
            {
                // Id 0 asks for a list, not for one record. Null Code or Title become empty
                // strings in the helper, and a main group of 0 is sent as an empty value.
                itemSubGroup.Id = 0;
                itemSubGroup.Code = this.Code;
                itemSubGroup.Name = this.Title;
                itemSubGroup.ItemMainGroupId = this.ItemMainGroupId;
                itemSubGroupsList = await _Common.GetItemSubGroup(itemSubGroup);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The dropdown is reloaded after the search on both GET and POST, so the filter select
            // keeps its options after a post.
            ddlItemMainGroup = await _Common.LoadGenderDropDownList();
            // OnGet and OnPost ignore this result and render the page themselves.
            return Page();
        }
    }
}
