/*
 * Backs the department list page. It builds a search filter from the bound code, description and
 * department-group fields plus the user's organization, and loads the matching departments into
 * _OrganizationDepartmentDataList. OnGet runs the search with the filter fields unset. OnPost runs
 * it with whatever the search form posted and rebinds the department-group dropdown. The
 * constructor resolves the connection string, screen title, write permission, dropdown and
 * navigation id, so they are ready before either handler.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.OrganizationDepartmentMaster
{
    [Microsoft.AspNetCore.Authorization.AllowAnonymous]
    public class IndexModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }

        public IStringLocalizer<SharedResources> _localizer { get; set; }
        public bool AllowCreate { get; set; }
        public string Message { get; private set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]

        public string SearchCodeDescription { get; set; }
        [BindProperty]
        public string SearchDescriptionValue { get; set; }
        [BindProperty]
        public int SearchDepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        /// <summary>
        /// Rows found by the last search; it stays null if the search threw, because the handlers
        /// catch and only log.
        /// </summary>
        public List<LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster> _OrganizationDepartmentDataList { get; set; }

        /// <summary>
        /// Expression-bodied, so each access creates a new clConn for the current connection
        /// string.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        public CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);

        public IndexModel(IStringLocalizer<SharedResources> localizer,
            IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.OrganizationDepartmentMaster, strConnectionString);
            GetPermission();
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }

        /// <summary>
        /// Shows the initial list; any failure is logged and the page renders without rows.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                string temp = _localizer["Test"];
                await GetAvailableReason();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.OrganizationDepartmentMaster, PermissionType.Write);
        }

        /// <summary>
        /// Re-runs the search with the posted filter values and rebinds the dropdown so the form
        /// keeps its options after the post.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailableReason();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            ddlDepatmentGroup = await commonFunction.BindDropDownList();
            return Page();
        }
        /// <summary>
        /// Runs the department search and stores the result; both OnGet and OnPost depend on it to
        /// fill the list.
        /// </summary>
        private async Task GetAvailableReason()
        {
            OrganizationDepartmentMasterDB objOrganizationDepartmentMasterDB = new OrganizationDepartmentMasterDB(strConnectionString);
            LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster OrganizationDepartmentMasterInfo = new LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster();
            OrganizationDepartmentMasterInfo.Code = SearchCodeDescription;
            OrganizationDepartmentMasterInfo.Title = SearchDescriptionValue;
            OrganizationDepartmentMasterInfo.OrgId = SecuritySession.UserProfile.OrgId;
            // A group id of 0 or less is sent as 0, so an unselected dropdown is passed as 0
            // rather than a negative value.
            if (SearchDepartmentId > 0)
                OrganizationDepartmentMasterInfo.DepartmentGroupId = SearchDepartmentId;
            else
                OrganizationDepartmentMasterInfo.DepartmentGroupId = 0;
            // The search is always sent as a wildcard search, so the code and description values
            // are passed as patterns rather than exact keys.
            OrganizationDepartmentMasterInfo.IsWildCardSearch = true;
            _OrganizationDepartmentDataList = await objOrganizationDepartmentMasterDB.GetOrganizationDepartmentInfo(OrganizationDepartmentMasterInfo);
        }

    }
}
