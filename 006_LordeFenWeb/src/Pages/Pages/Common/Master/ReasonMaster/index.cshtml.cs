/*
 * Page model for listing and searching reasons. GET and POST both run GetAvailableReason and then
 * refresh the cached category list. GetAvailableReason builds a Reason filter from the search
 * fields and the session organisation, and fills reasonList through CommonReasonMaster.GetReason.
 * Errors are logged and the page is still rendered.
 */
using LordeFen.Core;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Log = Serilog.Log;

namespace LordeFen.Web.Pages.Pages.Common.Master.ReasonMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        CommonReasonMaster CommonReasonMasterObj => new CommonReasonMaster(strConnectionString);
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        public string Message { get; private set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string SearchName { get; set; }

        [BindProperty]
        public string SearchRemark { get; set; }

        [BindProperty]
        public int SearchCategoryId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCategory { get; set; }
        
        [BindProperty]
        public List<Reason> reasonList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
       : base(httpContextAccessor, _strConnectionString)
        {
            IAppCache cache = new CachingService();
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.CommonMaster.ReasonMaster, strConnectionString);
            // The navigation id is read from the query string so that links and redirects can
            // carry it on.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
            this.ddlCategory = cache.GetOrAdd("FillCategoryDropDown", () => CommonReasonMasterObj.FillCategoryDropDown());
        }

        /// <summary>
        /// Only the create permission is checked on this page.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ReasonMaster, PermissionType.NEW);
        }

        /// <summary>
        /// On GET the BindProperty search fields are not bound, so the search runs with a null name
        /// and remark and category 0.
        /// </summary>
        public async Task<IActionResult> OnGet()
        {
            IAppCache cache = new CachingService();
            try
            {
                await GetAvailableReason();
                this.ddlCategory = cache.GetOrAdd("FillCategoryDropDown", () => CommonReasonMasterObj.FillCategoryDropDown());
            }
            catch (Exception Ex)
            {
                // After a failure reasonList keeps its earlier value, which on a fresh request is
                // null.
                Log.Error(Ex, Ex.Message);//Handle if any error has created
            }
            return Page();
        }

        /// <summary>
        /// A posted search form binds SearchName, SearchRemark and SearchCategoryId before the same
        /// query runs.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            try
            {
                await GetAvailableReason();
                this.ddlCategory = cache.GetOrAdd("FillCategoryDropDown", () => CommonReasonMasterObj.FillCategoryDropDown());
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);//Handle if any error has created
            }
            return Page();
        }

     
        private async Task GetAvailableReason()
        {
            Reason reason = new Reason();
            ReasonMasterDB ReasonMasterDBObj = new ReasonMasterDB(strConnectionString);
            reason.Name = SearchName;
            reason.Remark = SearchRemark;

            // Any category id of zero or below is sent as 0. For example, -1 becomes 0.
            if (SearchCategoryId > 0)
            {
                reason.CategoryId = SearchCategoryId;
            }
            else
            {
                reason.CategoryId = 0;
            }
            // Results are limited to the signed-in user's organisation.
            reason.OrgId = SecuritySession.UserProfile.OrgId;
            this.reasonList =await CommonReasonMasterObj.GetReason(reason);
        }
    }
}
