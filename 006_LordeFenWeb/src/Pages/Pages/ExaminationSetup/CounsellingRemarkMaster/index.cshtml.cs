/*
 * Serves the counselling remark list page. Full page loads and form posts both search from page
 * one using the Code and Title filters. They copy the returned grid and paging text into page
 * properties. A separate GET handler returns the same search result as JSON for any requested
 * page. All searches funnel through GetSearchCounsellingRemark into the shared SearchData, and the
 * connection settings come from configuration in the constructor.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using System;
using System.Threading.Tasks;

using static LordeFen.Web.Pages.Pages.ExaminationSetup.CounsellingRemarkMaster.CommonCounsellingRemarkMaster;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CounsellingRemarkMaster
{
    public class IndexModel : MasterPageModel
    {
        #region [:- Page Property -:]
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int PageIndex { get; set; }
        public string Paging { get; set; }
        /// <summary>
        /// Holds the grid text produced by the search procedure for the page to render.
        /// </summary>
        [BindProperty]
        public string CounsellingData { get; set; }


        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region    Constructor
        public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // If this conversion throws, the title and permission steps are skipped and
                // AllowCreate stays false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.CounsellingRemarkMaster, strConnectionString);
                GetPermission();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.CounsellingRemarkMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }


        #endregion
        #region    <<Data Init>>
        public CommonCounsellingRemarkMaster _Common
        {
            get { return new CommonCounsellingRemarkMaster(strConnectionString); }
        }

        #endregion

        /// <summary>
        /// Bound properties are not filled on GET by default, so Code and Title are null here and
        /// the first load searches with empty filters.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                PageIndex = 1;

                string code = Code == null ? "" : Code.ToString();
                string title = Title == null ? "" : Title.ToString();

                CounsellingRemarkMasterList details = await GetSearchCounsellingRemark(code, title, PageIndex);
                // SearchData returns null on a failed or empty search, so this line throws; the
                // catch then logs it and sets the error message for the page.
                Paging = details.Paging;
                CounsellingData = details.Grid;


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }

        /// <summary>
        /// Passes the filters straight through; a null from SearchData is returned as is.
        /// </summary>
        private async Task<CounsellingRemarkMasterList> GetSearchCounsellingRemark(string code, string title, int PageIndex)
        {
            CounsellingRemarkMasterList details;


            var Search = await _Common.SearchData(PageIndex, code, title);

            details = Search;

            return details;
        }

        /// <summary>
        /// Runs the same search as OnGet, but with the posted Code and Title, and always restarts
        /// at page one.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                PageIndex = 1;

                string code = Code == null ? "" : Code.ToString();
                string title = Title == null ? "" : Title.ToString();

                var details = await GetSearchCounsellingRemark(code, title, PageIndex);
                Paging = details.Paging;
                CounsellingData = details.Grid;


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }

        #region [SearchSpecification]
        /// <summary>
        /// Used for paging and filtering without a full page reload; null filters become empty
        /// strings before the search.
        /// </summary>
        public async Task<IActionResult> OnGetSearchSpecificationValue(int pageIndex, string code, string title)
        {
            var details = new CounsellingRemarkMasterList();
            try
            {
                code = code == null ? "" : code.ToString();
                title = title == null ? "" : title.ToString();

                 details = await GetSearchCounsellingRemark(code, title, pageIndex);



            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Returns an empty object when the call throws, but null when SearchData found no row
            // or failed inside.
            return new JsonResult(details);
        }
        #endregion

    }
}
