/*
 * Serves the question list page with a search filter. The constructor resolves the connection
 * settings, screen title, navigation id and create permission. OnGet and OnPost both run
 * GetAvailableAmbulanceDetails, which turns the bound MainGroup, QuestionSubGroup and Name into a
 * wildcard query for the session organisation and stores the matches in _QuestionMasterslist. The
 * group lists are filled into both the underscore-prefixed and the ddl-prefixed properties.
 * OnGetQuestionSubGroup returns one main group's sub-groups as JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.BI.QuestionMaster
{
    [AllowAnonymous]
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Built by getconnectionstring from configuration; the injected options are handed only to
        /// the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        [BindProperty]
        public int? hdnNavId { get; set; }
        public readonly int? StatichdnNavId;
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int MainGroup { get; set; }
        [BindProperty]
        public int QuestionSubGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> _QuestionSubGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> _QuestionMainGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlQuestionMainGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlQuestionSubGroup { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Framework.BIBE.QuestionMaster> _QuestionMasterslist { get; set; }
        /// <summary>
        /// Each access creates a new instance, so these objects hold no state across calls.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj => new LordeFen.Core.Common.clConn(strConnectionString);
        public QuestionMasterCommon _common => new QuestionMasterCommon(strConnectionString, configuration);
        public QuestionDB _QuestionDB => new QuestionDB(strConnectionString);
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BIScreenId.QuestionMaster, strConnectionString);
            // A non-numeric hdnNavId throws out of the constructor; an absent one gives 0 and
            // leaves hdnNavId null.
            StatichdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            if (StatichdnNavId > 0)
            {
                hdnNavId = StatichdnNavId;
            }
            // Set before GetPermission; _common reads it later, when the handlers run.
            this.configuration = configuration;
            GetPermission();
        }
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionMaster, PermissionType.Create);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// On a plain GET the bound properties are not filled, so the search object carries only
        /// the organisation and a zero sub-group id.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAvailableAmbulanceDetails();
                ddlQuestionMainGroup = await _common.BindDropDownListQuestionMainGroup();
                ddlQuestionSubGroup = await _common.BindDropDownListQuestionSubGroup();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// The posted filter values are bound before this runs, and Page() renders them together
        /// with the new results.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailableAmbulanceDetails();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            // These calls sit outside the try, so a failure here propagates instead of being
            // logged.
            ddlQuestionMainGroup = await _common.BindDropDownListQuestionMainGroup();
            ddlQuestionSubGroup = await _common.BindDropDownListQuestionSubGroup();
            return Page();
        }
        private async Task<List<LordeFen.Core.Framework.BIBE.QuestionMaster>> LoadData(LordeFen.Core.Framework.BIBE.QuestionMaster QuestionMasterListData, bool IsWildCardSearch)
        {
            List<LordeFen.Core.Framework.BIBE.QuestionMaster> QuestionMasterCollection = await _QuestionDB.GetQuestionMasterList(QuestionMasterListData, IsWildCardSearch);
            return QuestionMasterCollection;
        }
        public async Task<JsonResult> OnGetQuestionSubGroup(int MainGroupId)
        {
            _QuestionSubGroup = await _common.LoadQuestionMastergroupId(MainGroupId);
            return new JsonResult(_QuestionSubGroup);
        }
        private async Task LoadQuestionGroup()
        {
            _QuestionMainGroup = await _common.BindDropDownListQuestionMainGroup();
            _QuestionSubGroup = await _common.BindDropDownListQuestionSubGroup();
        }
        /// <summary>
        /// Sets MainGroupId only above 0 and Name only when non-empty, but always sets
        /// QuestionSubGroupId, using 0 when none is chosen. For example, MainGroup 4,
        /// QuestionSubGroup 0 and Name "brake" search group 4, sub-group 0 and "brake" in wildcard
        /// mode.
        /// </summary>
        public async Task GetAvailableAmbulanceDetails()
        {
            try
            {
                LordeFen.Core.Framework.BIBE.QuestionMaster _QuestionMasterListData = new LordeFen.Core.Framework.BIBE.QuestionMaster();
                if (MainGroup > 0)
                {
                    _QuestionMasterListData.MainGroupId = MainGroup;
                }
                if (QuestionSubGroup > 0)
                {
                    _QuestionMasterListData.QuestionSubGroupId = QuestionSubGroup;
                }
                else
                {
                    _QuestionMasterListData.QuestionSubGroupId = 0;
                }
                if (!string.IsNullOrEmpty(Name))
                {
                    _QuestionMasterListData.Name = Name.ToString();
                }
                // The organisation always comes from the session, not from the form.
                _QuestionMasterListData.OrgId = SecuritySession.UserProfile.OrgId;
                _QuestionMasterslist = await LoadData(_QuestionMasterListData, true);
                // Fills only the underscore-prefixed group lists; the callers fill the
                // ddl-prefixed ones.
                await LoadQuestionGroup();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
    }
}
