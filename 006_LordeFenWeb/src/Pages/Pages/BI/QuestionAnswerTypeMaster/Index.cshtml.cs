/*
 * Lists the question answer types of the user's organisation and filters them. GET and POST run
 * the same two steps: GetQuestionAnswerTypeMasterSearch queries with the bound Code, Title and
 * QuestionAnswerGroup values, and then the answer-group drop-down is reloaded from
 * QuestionAnswerTypeMasterCommon. On a GET the filter properties still hold their empty defaults,
 * so the search runs with blank code and title and no group. On a POST, model binding fills them
 * from the form first. Only the create permission is read, so AllowEdit and AllowDelete stay false
 * on this page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BI.QuestionAnswerTypeMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Overwritten in the constructor; _Common and _QuestionDB each wrap whatever this field
        /// holds when they are read, and build a new object on every read.
        /// </summary>
        public Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnnectionString = default!;
        public string ScreenName { get; set; } = string.Empty;
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string Code { get; set; } = string.Empty;
        [BindProperty]
        public string Title { get; set; } = string.Empty;
        [BindProperty]
        public int QuestionAnswerGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> _QuestionAnswerGroup { get; set; } = default!;
        public List<Core.Framework.BIBE.QuestionAnswerTypeMaster> _QuestionAnswerTypeMasterslist { get; set; } = default!;
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnnectionString);

            }
        }
        public QuestionAnswerTypeMasterCommon _Common
        {
            get
            {
                return new QuestionAnswerTypeMasterCommon(strConnnectionString);
            }
        }
        public QuestionDB _QuestionDB
        {
            get
            {
                return new QuestionDB(strConnnectionString);
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnnectionString,
        Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        : base(httpContextAccessor, _strConnnectionString)
        {
            // If any step throws, the rest are skipped and the error is logged, so ScreenName
            // stays empty and AllowCreate false.
            try
            {
                strConnnectionString = getconnectionstring(configuration);
                hdnNavId = System.Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(BIScreenId.QuestionAnswerTypeMaster, strConnnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
        }
        /// <summary>
        /// Only the create right is queried here; the edit and delete flags keep their false
        /// defaults.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionAnswerTypeMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet()
        {
            try
            {
                await GetQuestionAnswerTypeMasterSearch();
                _QuestionAnswerGroup = await _Common.BindDropDownListQuestionAnswerGroup();
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The page is returned even after an error, and in that case the list and the drop-down
        /// may still be null.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetQuestionAnswerTypeMasterSearch();
                _QuestionAnswerGroup = await _Common.BindDropDownListQuestionAnswerGroup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();
        }
        /// <summary>
        /// The search object combines the bound filters, the wildcard flag and the user's OrgId.
        /// QuestionAnswerGroupId is set only for a group above 0, so 0 (nothing chosen) leaves that
        /// property at its default. If the query throws, _QuestionAnswerTypeMasterslist keeps its
        /// previous value.
        /// </summary>
        public async Task GetQuestionAnswerTypeMasterSearch()
        {
            try
            {
                LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster _QuestionAnswerTypeMasterData = new LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster();
                _QuestionAnswerTypeMasterData.Code = this.Code;
                _QuestionAnswerTypeMasterData.Title = this.Title;
                _QuestionAnswerTypeMasterData.IsWildCardSearch = true;
                _QuestionAnswerTypeMasterData.OrgId = SecuritySession.UserProfile.OrgId;
                if (this.QuestionAnswerGroup > 0)
                {
                    _QuestionAnswerTypeMasterData.QuestionAnswerGroupId = this.QuestionAnswerGroup;
                }
                _QuestionAnswerTypeMasterslist = await _QuestionDB.GetQuestionAnswerTypeMaster(_QuestionAnswerTypeMasterData);

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
        }
    }
}
