/*
 * Lists vendor categories for the index page. The constructor resolves the connection string,
 * screen title, navigation id and create permission. GET and POST both run the same search through
 * the shared CommonVendorCategoryMaster helper, with the optional Code and Title filters in
 * wildcard mode.
 */
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Common;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework;
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.VendorCategoryMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]

        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }


        public List<Vendor> vendorCategoryDetails { get; set; }
        /// <summary>
        /// As on the other pages, an exception while reading hdnNavId skips GetPermission, leaving
        /// AllowCreate false.
        /// </summary>
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.VendorCategoryMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        CommonVendorCategoryMaster _Common => new CommonVendorCategoryMaster(strConnectionString);
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.VendorCategoryMaster, PermissionType.Create);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// GET and POST share SearchData; on GET the bound filters are not populated by default, so
        /// the first load lists everything matching empty filters.
        /// </summary>
        public async Task OnGet()
        {
            await SearchData();
        }
        public async Task OnPost()
        {
            await SearchData();
        }

        public async Task SearchData()
        {

            try
            {
                Vendor VendorCategory = new Vendor();
                VendorCategory.Id = 0;
                // Null filters become empty strings, and Id 0 with IsWildCardSearch true asks the
                // Get procedure for a filtered list rather than one record.
                VendorCategory.Code = Code ?? "";
                VendorCategory.Title = Title ?? "";
                VendorCategory.IsWildCardSearch = true;
                // On a helper failure this receives the helper's empty list; if SearchData itself
                // throws first, vendorCategoryDetails keeps its previous value, which may be null.
                vendorCategoryDetails = await _Common.GetVendorMasterList(VendorCategory);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

    }
}
