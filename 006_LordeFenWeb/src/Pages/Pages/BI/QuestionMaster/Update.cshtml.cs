/*
 * Backs a Razor page that loads one question master record for editing, saves changes, marks it
 * obsolete or deletes it, and serves sub-group options as JSON. The constructor reads the
 * navigation id from the query string, resolves the connection string and screen title, and sets
 * the edit and delete flags that the post handlers check before doing anything. OnGet decodes the
 * record id, fills the bound fields from the first matching row and loads the dropdowns. OnPost
 * and OnPostDelete write through the helper classes and always end in a redirect, passing feedback
 * text through TempData and hdnNavId along to keep navigation context.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Core.Framework.BIBE;
using System.Linq.Expressions;
using Microsoft.Extensions.Configuration;
using System.Security.Cryptography;
using SkiaSharp;
using Microsoft.Extensions.FileSystemGlobbing;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.BI.QuestionMaster
{
    public class UpdateModel : MasterPageModel
    {
        #region Declaration
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;

        public bool AllowCreate { get; set; } = false;

        /// <summary>
        /// Set only from the query string in the constructor; it is copied into the bound hdnNavId
        /// when positive so that redirects can carry it.
        /// </summary>
        public readonly int? StatichdnNavId;
        public clConn clConnObj
        {
            // Each read builds a new clConn over the current connection options.
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;


        [BindProperty]
        public int? hdnNavId { get; set; }

        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int HiddenId { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public int MainGroup { get; set; }
        [BindProperty]
        public int QuestionSubGroup { get; set; }

        [BindProperty]
        public int QuestionAnswerType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlQuestionMainGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlQuestionSubGroup { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; } = false;
        [Required]
        [BindProperty]
        public List<SelectListItem> _QuestionSubGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> _QuestionMainGroup { get; set; }
        [BindProperty]

        public List<SelectListItem> ddlQuestionAnswerType { get; set; }
        [BindProperty]
        public List<Core.Framework.BIBE.QuestionMaster> _QuestionMasterslist { get; set; }

        /// <summary>
        /// Each access builds a new helper, so the configuration and connection string must already
        /// be set when a handler uses it.
        /// </summary>
        public QuestionMasterCommon _common => new QuestionMasterCommon(strConnectionString, configuration);
        public QuestionDB _QuestionDB => new QuestionDB(strConnectionString);
        private readonly IConfiguration configuration;
        #endregion

        public UpdateModel
            (
                IOptions<Core.ConnectionStrings> _strConnectionString,
                IHttpContextAccessor httpContextAccessor,
                IConfiguration configuration
            )
             : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception in this block skips the remaining steps, leaving the connection string
            // unset and all permission flags false, so both post handlers then return Forbid.
            try
            {
                StatichdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                if (StatichdnNavId > 0)
                {
                    hdnNavId = StatichdnNavId;
                }
                // The connection string comes from configuration, not from the injected options
                // passed to the base class.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BIScreenId.QuestionMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Assigned outside the try so that _common can still get a configuration even when the
            // block above fails.
            this.configuration = configuration;
        }

        public void GetPermission()
        {
            try
            {
                // Only edit and delete rights are read; AllowCreate keeps its default of false.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionMaster, PermissionType.Delete);               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // Id arrives encoded and is decoded before parsing; a value that decodes to zero
                // or less skips loading and returns the page with empty fields and no dropdowns.
                HiddenId = Convert.ToInt32(Core.Common.Common.Decode(Id));
                if (HiddenId > 0)
                {
                    var _QuestionDBs = new QuestionDB(strConnectionString);
                    var _QuestionMasterM = new Core.Framework.BIBE.QuestionMaster();
                    _QuestionMasterM.Id = HiddenId;
                    _QuestionMasterM.Name = Name;
                    _QuestionMasterM.OrgId = short.Parse(SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                    // If no row matches, FirstOrDefault yields null, the next line throws, and the
                    // catch sends the user to Index with "Record Not Found".
                    var _QuestionMaster = (await _QuestionDBs.GetQuestionMasterList(_QuestionMasterM, false)).FirstOrDefault();
                    // HiddenId is read back from the stored row so the later post writes to the
                    // row that was actually loaded.
                    Name = _QuestionMaster.Name; IsObsolete = _QuestionMaster.IsObsolete; HiddenId = _QuestionMaster.Id;
                    MainGroup = _QuestionMaster.MainGroupId;
                    QuestionSubGroup = _QuestionMaster.QuestionSubGroupId;
                    QuestionAnswerType = _QuestionMaster.QuestionAnswerTypeId;
                    await LoadQuestionGroup(0);
                    ddlQuestionAnswerType = await _common.BindDropDownListQuestionAnswerType();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", "", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        public async Task<IActionResult> OnPostDelete(string Id, int hdnNavId)
        {
            // Uses the flag computed in the constructor for this request.
            if (!AllowDelete) return Forbid();
            try
            {
                // Id is overwritten with its decoded form, so the redirect at the end re-encodes
                // the plain id.
                Id = Core.Common.Common.Decode(Id);
                CommonUtilityDB _commonUtilityDB = new CommonUtilityDB(strConnectionString); int ret = 0;

                // The return code picks the outcome: a successful delete logs an audit entry and
                // leaves for Create, a load error or a referenced record sets a message and falls
                // through to the redirect back to Update, and any other code sets no message at
                // all.
                ret = await _commonUtilityDB.DeleteRecord(SessionHelper.SecuritySession.UserProfile.OrgId, Int32.Parse(Id), "sBi.tQuestionMaster");
                switch (ret)
                {
                    case (int)CommonValue.RecordDelete:
                        // Records the delete against the current user's organisation, user and
                        // session with the question master screen and activity ids.
                        await AuditHelper.CreateAuditActivityLog(
                            SessionHelper.SecuritySession.UserProfile.OrgId,
                            SessionHelper.SecuritySession.UserProfile.UserId,
                            SessionHelper.SecuritySession.UserProfile.SessionId,
                            (int)BIScreenId.QuestionMaster,
                            "Delete",
                            0,
                            "",
                            (int)AuditOperationTypeEnum.DELETE,
                            (int)BIActivity.QuestionMasterRecordDeleted
                        );
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", "", new { hdnNavId = hdnNavId });
                    case (int)CommonValue.RecordOnLoadError:
                        TempData["Message"] = "Error on loading data";
                        break;
                    case (int)CommonValue.RecordUsedDeleteMsg:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Runs for every outcome except a successful delete, including after an exception.
            await LoadQuestionGroup(0);
            ddlQuestionAnswerType = await _common.BindDropDownListQuestionAnswerType();
            return RedirectToPage("./Update", "", new { Id = Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Razor Pages routes requests with handler=QuestionSubGroup here; the page script can call
        /// it when the main group changes to get that group's sub groups as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetQuestionSubGroup(int MainGroupId)
        {
            _QuestionSubGroup = await _common.LoadQuestionMastergroupId(MainGroupId);
            return new JsonResult(_QuestionSubGroup);
        }

        public async Task<IActionResult> OnPost()
        {
            // Without update rights nothing is read or saved.
            if (!AllowEdit) return Forbid();
            try
            {
                // The entity is built only from posted fields plus the session user and
                // organisation; Remark is not copied in.
                Core.Framework.BIBE.QuestionMaster _QuestionMaster = new Core.Framework.BIBE.QuestionMaster();
                _QuestionMaster.Id = HiddenId;
                _QuestionMaster.Name = Name;
                _QuestionMaster.QuestionAnswerTypeId = QuestionAnswerType;
                _QuestionMaster.QuestionSubGroupId = QuestionSubGroup;
                _QuestionMaster.IsObsolete = IsObsolete;
                _QuestionMaster.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
                _QuestionMaster.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                var IsreferedinResult = false;

                #region Referral Intigrity
                // A record may be marked obsolete only if no transaction refers to it; otherwise
                // the user goes back to the edit page with an error and nothing is saved.
                if (IsObsolete)
                {
                    IsreferedinResult = await IsReferedInTransaction(HiddenId);
                    if (IsreferedinResult == true)
                    {
                        TempData["ErrorMessage"] = "Referred record can not be InActive";
                        return RedirectToPage("./Update", "", new { Id = Core.Common.Common.Encode(HiddenId.ToString()), hdnNavId = hdnNavId });
                    }
                }
                #endregion

                IDictionary<string, string> results = null;
                // The helper returns a dictionary whose "Id" entry chooses the TempData slot: "1"
                // puts "Tempvalue" into Message, "2" puts it into ErrorMessage, and any other
                // value shows nothing.
                results = await _common.CreateOrUpdateCountry(_QuestionMaster);

                if (results != null)
                {
                    if (results["Id"].ToString() == "1")
                    {
                        TempData["Message"] = results["Tempvalue"].ToString();
                    }

                    if (results["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = results["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
                // The redirect to Create happens whatever the outcome, including after a caught
                // exception, which is only logged and shows the user no message.
                return RedirectToPage("./Create", "", new { hdnNavId = hdnNavId });

        }

        /// <summary>
        /// Returns the result of the referral integrity check for one question master row; OnPost
        /// treats true as meaning the row is referenced elsewhere.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB _commonUtilityDB = new CommonUtilityDB(strConnectionString);
            // IsScreenNameReturn is false, so only the yes-or-no answer is asked for, not the
            // referring screen names.
            CommonUtility _commonUtilityBE = new CommonUtility
            {
                TableEnumValue = TableEnum.QuestionMaster,
                IsScreenNameReturn = false,
                TableRowId = Convert.ToInt32(tableRowId),
            };
            bool result = await _commonUtilityDB.CheckForReferalIntigrity(_commonUtilityBE);
            return result;
        }
        
        /// <summary>
        /// Fills both group dropdowns; the sub group list is loaded without any main group filter,
        /// and narrowing by main group is left to the JSON handler.
        /// </summary>
        private async Task LoadQuestionGroup(int includeId)
        {
            _QuestionMainGroup = await _common.BindDropDownListQuestionMainGroup();
            _QuestionSubGroup = await _common.BindDropDownListQuestionSubGroup();
        }
        /// <summary>
        /// Blanks Remark and reloads the group dropdowns so the form can be shown again empty.
        /// </summary>
        private async Task ClearUI()
        {
            Remark = "";
            await LoadQuestionGroup(0);
        }
    }
}
