/*
 * Serves the page that adds a new question main group for the signed-in user's organisation. The
 * constructor reads the navigation id from the query string and works out the Create permission
 * before any handler runs, so OnPost can refuse early. OnGet and a failed validation both fill the
 * questionnaire dropdown from QuestionMainGroupMasterCommon. A valid post builds a
 * QuestionMainGroupMaster from the bound fields and the session, and passes it to
 * CreateOrUpdateMainGroup. The resulting message is put in TempData before redirecting back to
 * this page. A separate GET handler lets the page ask whether a code is already used.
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
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Web.Pages.Pages;

namespace LordeFen.Web.Pages.Pages.BI.QuestionMainGroupMaster
{
    using QuestionMainGroupMaster = LordeFen.Core.Framework.BIBE.QuestionMainGroupMaster;

    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options. It is shared by every helper the properties below create.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// IsObsolete has no BindProperty here, so a create request always carries false.
        /// </summary>
        public bool IsObsolete { get; set; }

        /// <summary>
        /// This property and the two after it build a new object on every access, so nothing is
        /// kept between calls.
        /// </summary>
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
        /// Filled once in the constructor from the "hdnNavId" query value and passed back in every
        /// redirect, so the page keeps its navigation context.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int Questionnaire { get; set; }
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public List<SelectListItem> _Questionnaire { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlQuestionnaire { get; set; }
        [BindProperty]
        public List<QuestionMainGroupMaster> _QuestionMainGroupMasterList { get; set; }

        /// <summary>
        /// Any exception here is only logged, and the page is still built with whatever was set
        /// before the failure.
        /// </summary>
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BIScreenId.QuestionmainGroupMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // Called last, so if an earlier step throws, AllowCreate keeps its default false
                // and OnPost denies the request.
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Only the Create permission is looked up; AllowEdit and AllowDelete stay false on this
        /// page.
        /// </summary>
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
        /// Only fills the dropdown; a failure is logged and leaves _Questionnaire null.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                _Questionnaire = await _common.BindDropdownListQuestionMainGroup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // The permission check comes before validation, so an unauthorised post never reaches
            // the database.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return RedirectToPage("./Create", "", new
                {
                    hdnNavId = hdnNavId
                });
            }
            // Returns the page itself rather than redirecting, so the entered values stay. The
            // dropdown must be reloaded because list data is not posted back.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please fill all required field";
                _Questionnaire = await _common.BindDropdownListQuestionMainGroup();
                return Page();
            }
            try
            {
                QuestionMainGroupMaster QuestionMainGroupMasterDetail = new QuestionMainGroupMaster();
                if (!string.IsNullOrEmpty(Id.ToString()))
                {
                    QuestionMainGroupMasterDetail.Id = Id;
                }
                QuestionMainGroupMasterDetail.Code = Code;
                QuestionMainGroupMasterDetail.Title = Name;
                QuestionMainGroupMasterDetail.QuestionnaireId = Questionnaire;
                QuestionMainGroupMasterDetail.IsObsolete = IsObsolete;
                // The creating user and the organisation come from the session, not from the form.
                QuestionMainGroupMasterDetail.CreatedUserId = SecuritySession.UserProfile.UserId;
                QuestionMainGroupMasterDetail.OrgId = SecuritySession.UserProfile.OrgId;
                IDictionary<string, string> keyValuePairs = null;
                // Returns "Id" = "1" with a success text or "Id" = "2" with an error text under
                // "Tempvalue". These map to TempData "Message" and "ErrorMessage".
                keyValuePairs = await _common.CreateOrUpdateMainGroup(QuestionMainGroupMasterDetail);
                if (keyValuePairs != null)
                {
                    if (keyValuePairs["Id"].ToString() == "1")
                    {
                        TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                    }

                    if (keyValuePairs["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // The message is carried in TempData across the redirect, and the form starts empty
            // again.
            _Questionnaire = await _common.BindDropdownListQuestionMainGroup();
            return RedirectToPage("./Create", "", new
            {
                hdnNavId = hdnNavId

            });
        }

        /// <summary>
        /// AJAX duplicate check. It loads every group of the organisation without wildcard
        /// matching, then compares codes case-insensitively against the trimmed input. For example,
        /// " ab1 " matches a stored "AB1" and returns that row's Id.
        /// </summary>
        public async Task<IActionResult> OnGetQuestionMainGroupNameCheckinList(string Code)
        {
            try
            {
                QuestionDB auQUDB = new QuestionDB(strConnectionString);
                QuestionMainGroupMaster QuestionMainGroupMasterList = new QuestionMainGroupMaster();

                // OrgId is parsed as a short, so a value outside -32768..32767 throws and the
                // handler answers "0".
                QuestionMainGroupMasterList.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                _QuestionMainGroupMasterList = await _QuestionDB.GetQuestionMainGroupMasterList(QuestionMainGroupMasterList, false);
                QuestionMainGroupMasterList = _QuestionMainGroupMasterList.Where(e => e.Code.ToUpper() == Code.Trim().ToUpper()).FirstOrDefault();

                if (QuestionMainGroupMasterList == null)
                {
                    // "No match" is the string "0", while a match returns the numeric Id. A null
                    // Code or any other exception also ends in the string "0".
                    return new JsonResult(("0"));
                }
                return new JsonResult((QuestionMainGroupMasterList.Id));
            }
            catch { return new JsonResult(("0")); }

        }

    }
}
