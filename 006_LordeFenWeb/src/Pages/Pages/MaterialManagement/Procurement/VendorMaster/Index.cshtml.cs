/*
 * Razor page model that lists vendors. GET and POST both call SearchData, which builds a wildcard
 * search from the bound Code, Title and CategoryId filters plus the user's location. It loads the
 * results through CommonVendorMaster and then reloads the category drop-down. The constructor
 * resolves the connection settings, the screen title, hdnNavId and the create permission in the
 * same order as the Create page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.MaterialManagement;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.VendorMaster
{
    public class IndexModel : MasterPageModel
    {
        #region Constructor
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.VendorMaster, strConnectionString);
                // A missing hdnNavId becomes 0. A non-numeric value throws, and the exception is
                // caught, which skips GetPermission.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.VendorMaster, PermissionType.Create);
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion
        #region Protected Property
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int CategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCategory { get; set; }
        [BindProperty]
        public List<Vendor> vendorDetails { get; set; }
        /// <summary>
        /// Both this property and _Common construct a new CommonVendorMaster on each reference.
        /// SearchData uses _Common for the search and commonVendor for the drop-down list.
        /// </summary>
        public CommonVendorMaster commonVendor => new CommonVendorMaster(strConnectionString);
        CommonVendorMaster _Common => new CommonVendorMaster(strConnectionString);
        #endregion

        #region Public Funcation
        /// <summary>
        /// Onget
        /// </summary>
        /// <returns></returns>
        public async Task OnGet()
        {
            await SearchData();
        }

        /// <summary>
        /// Post
        /// </summary>
        /// <returns></returns>
        public async Task OnPost()
        {
            await SearchData();
        }
        #endregion
        #region Private Function
        /// <summary>
        /// Search Data
        /// </summary>
        /// <returns></returns>
        
        public async Task SearchData()
        {
            try
            {
                Vendor vendorEntities = new Vendor();
                vendorEntities.Id =0;
                vendorEntities.Code = Code ?? "";
                vendorEntities.Title = Title ?? "";
                // Negative category ids are sent as 0, which GetVendorMasterList turns into an
                // empty category parameter.
                vendorEntities.VendorCategoryId = CategoryId > 0 ? CategoryId : 0;
                vendorEntities.LocationId = SecuritySession.UserProfile.LocationId;
                vendorEntities.IsWildCardSearch = true;
                vendorDetails = await _Common.GetVendorMasterList(vendorEntities);
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
           
            // Runs outside the try block, so the drop-down list is loaded even when the search
            // fails.
            ddlCategory = await commonVendor.DropDownList();
        }
        #endregion
    }
}
