/*
 * Lists questionnaire master records for the signed-in user's organisation, filtered by the search
 * form's code, name, functionality and purpose. OnGet and OnPost run the same sequence. Each
 * builds a filter from the bound fields, loads matches through QuestionDB with wildcard search on,
 * then reloads both dropdowns through QuestionnairesMasterCommon. On GET the bound properties are
 * not filled from the request, so only the organisation filter is set; a POST reuses the submitted
 * values.
 */
using LazyCache;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BIBE;
using Serilog;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.DatabaseBE;
using System.Collections.Generic;
using SelectListItem = Microsoft.AspNetCore.Mvc.Rendering.SelectListItem;

namespace LordeFen.Web.Pages.Pages.BI.QuestionnairesMaster
{
    using QuestionnairesMaster = LordeFen.Core.Framework.BIBE.QuestionnairesMaster;

    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public string Code { get; set; }
        [BindProperty] public string Name { get; set; }
        [BindProperty] public int Functionality { get; set; }
        [BindProperty] public int QuestionnairesPurpose { get; set; }
        [BindProperty] public List<SelectListItem> ddlFunctionality { get; set; }
        [BindProperty] public List<SelectListItem> ddlQuestionnairesPurpose { get; set; }
        [BindProperty] public List<LordeFen.Core.Framework.BIBE.QuestionnairesMaster> _QuestionnairesMastersList { get; set; }

        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public QuestionnairesMasterCommon _common
        {
            get { return new QuestionnairesMasterCommon(strConnectionString); }
        }
        public QuestionDB _QuestionDB
        {
            get { return new QuestionDB(strConnectionString); }
        }

        /// <summary>
        /// If any setup step throws, the error is logged and the remaining steps are skipped, so
        /// ScreenName, hdnNavId or AllowCreate may keep their defaults.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BIScreenId.QuestionnairesMaster, strConnectionString);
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
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionnairesMaster, PermissionType.Create);
            }
             catch (Exception ex)
            {
                Log.Error(ex, ex.Message);                
            }
        }
        public async Task OnGet()
        {
            try
            {               
                // The list is loaded before the dropdowns. A failure in any of the three calls is
                // logged and skips the calls after it, so the page can render without dropdowns.
                await GetAvailableAmbulanceDetails();
                ddlFunctionality = await _common.BindDropDownListFunctionality();
                ddlQuestionnairesPurpose = await _common.BindDropDownListQuestionnairePurpose();

            }
             catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                
            }
        }
        /// <summary>
        /// Search submit: reruns the filter with the posted fields and returns the page even after
        /// a logged error.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailableAmbulanceDetails();

                ddlFunctionality = await _common.BindDropDownListFunctionality();
                ddlQuestionnairesPurpose = await _common.BindDropDownListQuestionnairePurpose();

            }
             catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                
            }
            return Page();
        }
        /// <summary>
        /// IsWildCardSearch is passed straight through to the data layer; this page always sends
        /// true.
        /// </summary>
        private async Task<List<LordeFen.Core.Framework.BIBE.QuestionnairesMaster>> LoadData(QuestionnairesMaster QuestionnairesMasterListData, bool IsWildCardSearch)
        {
            List<QuestionnairesMaster> custdetails = await _QuestionDB.GetQuestionnairesMasterList(QuestionnairesMasterListData, IsWildCardSearch);
            return custdetails;
        }

        /// <summary>
        /// Builds the search filter, setting each field only when it was supplied (non-empty text,
        /// or an id above zero), so a dropdown value of 0 means no filter on it. Example: Name
        /// "Safety" with both dropdowns at 0 sets only Title and OrgId.
        /// </summary>
        private async Task GetAvailableAmbulanceDetails()
        {

            QuestionnairesMaster QuestionnairesMasterListData = new QuestionnairesMaster();
            if (!string.IsNullOrEmpty(Code))
            {
                QuestionnairesMasterListData.Code = Code.ToString();
            }
            if (!string.IsNullOrEmpty(Name))
            {
                QuestionnairesMasterListData.Title = Name.ToString();
            }

            if (Functionality > 0)
            {
                QuestionnairesMasterListData.FunctionalityId = Functionality;
            }
            if (QuestionnairesPurpose > 0)
            {
                QuestionnairesMasterListData.QuestionnairePurposeId = QuestionnairesPurpose;
            }
            
            // OrgId always comes from the session, never from the form.
            QuestionnairesMasterListData.OrgId = SecuritySession.UserProfile.OrgId;
            _QuestionnairesMastersList = await LoadData(QuestionnairesMasterListData, true);
        }

    }
}
