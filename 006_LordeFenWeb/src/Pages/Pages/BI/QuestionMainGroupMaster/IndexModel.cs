/*
 * Lists question main groups for the signed-in user's organisation, with optional filters on code,
 * name and questionnaire. OnGet and OnPost both run GetAvailableAmbulanceDetails, which turns the
 * bound filter fields into a search object and loads rows through LoadData with wildcard search
 * on. Both then refill the questionnaire dropdown from QuestionMainGroupMasterCommon. The
 * constructor reads the navigation id and the Create permission before either handler runs. Errors
 * are logged, and the page still renders with whatever data loaded.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using static LordeFen.Core.Framework.UtilityBE.CommonUtility;
using LordeFen.Web.Pages.Pages;

namespace LordeFen.Web.Pages.Pages.BI.QuestionMainGroupMaster
{
    using QuestionMainGroupMaster = LordeFen.Core.Framework.BIBE.QuestionMainGroupMaster;

    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Taken from configuration in the constructor and used by every helper built by the
        /// properties below.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Read from the "hdnNavId" query value in the constructor. The setter is private.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Code, Name and Questionnaire act as search filters. They are bound on post, so a plain
        /// GET searches with all three empty.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int Questionnaire { get; set; }
        [BindProperty]
        public List<SelectListItem> _Questionnaire { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlQuestionnaire { get; set; }
        [BindProperty]
        public List<QuestionMainGroupMaster> _QuestionMainGroupMasterList { get; set; }

        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public QuestionMainGroupMasterCommon _common
        {
            get
            {
                return new QuestionMainGroupMasterCommon(strConnectionString);
            }
        }

        public QuestionDB _QuestionDB
        {
            get
            {
                return new QuestionDB(strConnectionString);
            }
        }

        /// <summary>
        /// A failure at any step is logged and the remaining steps are skipped. If GetPermission is
        /// not reached, AllowCreate stays false.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(BIScreenId.QuestionmainGroupMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionmainGroupMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// The list is loaded before the dropdown. An exception in the dropdown step is logged, and
        /// the list loaded before it remains.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAvailableAmbulanceDetails();
                _Questionnaire = await _common.BindDropdownListQuestionMainGroup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// The filter posted from the form is applied to the same search, and the page is
        /// re-rendered rather than redirected, so the filter values stay visible.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailableAmbulanceDetails();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            _Questionnaire = await _common.BindDropdownListQuestionMainGroup();

            return Page();
        }

        /// <summary>
        /// Passes the filter object and the wildcard flag straight to QuestionDB and returns its
        /// list unchanged.
        /// </summary>
        private async Task<List<QuestionMainGroupMaster>> LoadData(QuestionMainGroupMaster QuestionSubGroupMasterListData, bool IsWildCardSearch)
        {
            var students = await _QuestionDB.GetQuestionMainGroupMasterList(QuestionSubGroupMasterListData, IsWildCardSearch);
            return students;
        }
        /// <summary>
        /// Builds the filter so that empty values mean "no filter". Code and Name are set only when
        /// non-empty, and Questionnaire only when above 0. For example, Questionnaire = 0 with Name
        /// = "Safety" filters on title alone.
        /// </summary>
        public async Task GetAvailableAmbulanceDetails()
        {
            try
            {
                QuestionMainGroupMaster QuestionSubGroupMasterListData = new QuestionMainGroupMaster();
                if (!string.IsNullOrEmpty(Code)) { QuestionSubGroupMasterListData.Code = Code; }
                if (!string.IsNullOrEmpty(Name)) { QuestionSubGroupMasterListData.Title = Name; }
                if (Questionnaire > 0) { QuestionSubGroupMasterListData.QuestionnaireId = Questionnaire; }
                // The organisation is always set, so results are limited to the user's
                // organisation.
                QuestionSubGroupMasterListData.OrgId = SecuritySession.UserProfile.OrgId;
                // Wildcard search is on here, unlike the exact lookups on the Create and Update
                // pages. On failure the list keeps its previous value, which is null on a fresh
                // request.
                _QuestionMainGroupMasterList = await LoadData(QuestionSubGroupMasterListData, true);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}
