/*
 * Lists list value types for the session user's organisation, filtered by code and name. The
 * constructor sets the connection options, the screen title and hdnNavId, and works out whether
 * the user may create types. GET and POST run the same search and store the result in
 * ListValueTypeMaster for the view; POST then renders the page again.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ListValueTypeMaster
{
    using LordeFen.Core.Business.RevenueCycleManagementBE;

    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? SearchCode { get; set; }

        [BindProperty]
        public string? SearchName { get; set; }

        [BindProperty]
        public List<ListValueTypeMaster>? ListValueTypeMaster { get; set; }
        /// <summary>
        /// SetPermission runs here, so AllowCreate is already set before any handler or the view
        /// reads it.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Diagnostic.ListValueTypeMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            SetPermission();
        }

        public CommonListViewTypeMaster CommonListViewType
        {
            get
            {
                return new CommonListViewTypeMaster(strConnectionString);
            }
        }

        /// <summary>
        /// Only the Create permission for this task is checked; no edit or delete flag is set here.
        /// </summary>
        public void SetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.OrderEntry.ListValueTypeMaster, PermissionType.Create);
        }

        /// <summary>
        /// Bound properties are not filled on GET by default, so SearchCode and SearchName are null
        /// and the list loads with empty filters.
        /// </summary>
        public void OnGet()
        {
            try
            {
                string searchCode = SearchCode ?? "";
                string searchName = SearchName ?? "";
                ListValueTypeMaster = CommonListViewType.GetListValueTypeMasterList(searchCode, searchName);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Reads the posted filters, searches again and returns Page() so the same view shows the
        /// results. The search method already returns an empty list when its data call fails, so
        /// this catch only sees errors raised outside that call.
        /// </summary>
        public IActionResult OnPost()
        {
            try
            {
                string searchCode = SearchCode ?? "";
                string searchName = SearchName ?? "";
                ListValueTypeMaster = CommonListViewType.GetListValueTypeMasterList(searchCode, searchName);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
    }
}
