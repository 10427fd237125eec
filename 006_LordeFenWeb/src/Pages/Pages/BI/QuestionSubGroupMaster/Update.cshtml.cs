/*
 * Page model for editing one question sub-group. OnGet loads the record by Id into the bound
 * fields and fills the main-group dropdown. OnPost rebuilds the record from those fields and
 * refuses to mark it obsolete while it is referenced. It then saves through
 * QuestionSubGroupMasterCommon and redirects with a TempData message. OnPostDelete removes the row
 * through a generic table delete. A JSON handler reports whether a code is already used. The
 * constructor reads hdnNavId, resolves the connection options, sets the screen title and sets the
 * permission flags.
 */
#region NameSpaces
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;
#endregion

namespace LordeFen.Web.Pages.Pages.BI.QuestionSubGroupMaster
{
    using QuestionSubGroupMaster = LordeFen.Core.Framework.BIBE.QuestionSubGroupMaster;

    /// <summary>
    /// The constructor uses the HTTP context accessor held by MasterPageModel, so it can read the
    /// query string before any property binding happens.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        #region Common
        public readonly int? StatichdnNavId;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Each read builds a new QuestionSubGroupMasterCommon from the current connection options
        /// and configuration, so configuration must be set before handlers run.
        /// </summary>
        public QuestionSubGroupMasterCommon common
        {
            get
            {
                return new QuestionSubGroupMasterCommon(strConnectionString, configuration);
            }
        }

        public QuestionDB? _QuestionDB
        {
            get
            {
                return new QuestionDB(strConnectionString);
            }
        }
        #endregion

        #region Properties
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowDelete { get; set; }

        public bool AllowEdit { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                // Runs on every request to this page, including posts. The bound hdnNavId is
                // copied from the query only when the value is positive.
                StatichdnNavId = Convert.ToInt32(_httpContextAccessor!.HttpContext!.Request.Query["hdnNavId"]);
                if (StatichdnNavId > 0)
                {
                    hdnNavId = StatichdnNavId;
                }
                // The connection options used by all handlers come from getconnectionstring. The
                // injected options are only passed on to the base class.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BIScreenId.QuestionSubGroupMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                // Any failure above is logged and swallowed, so the page still builds, with an
                // empty title and default permission flags.
                Log.Error(ex, ex.Message);
            }
            // Set outside the try block, so configuration is available to common even when the
            // lookups above throw.
            this.configuration = configuration;
        }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        [Required]
        public string CodeUpdate { get; set; }
        [BindProperty]
        public string TitleUpdate { get; set; }

        [BindProperty]
        public int QuestionMainGroup { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlQuestionMainGroup { get; set; }

        [BindProperty]
        public List<QuestionSubGroupMaster>? _QuestionSubGroupMasterslist { get; set; }

        /// <summary>
        /// Sets the create, edit and delete flags for the sub-group task. If a check throws, the
        /// remaining flags keep their default of false.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionSubGroupMaster, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionSubGroupMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionSubGroupMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only a positive Id loads anything. Otherwise the bound fields and the dropdown stay
        /// unset.
        /// </summary>
        public async Task OnGet(int Id)
        {
            try
            {
                if (Id > 0)
                {
                    var questionSubGroupCode = new QuestionSubGroupMaster
                    {
                        Id = Id,
                        Code = CodeUpdate,
                        OrgId = SecuritySession.UserProfile.OrgId,
                    };
                    // Looks up the record by Id and the user's org through the general list query;
                    // the first row returned is used.
                    List<QuestionSubGroupMaster>? Questionsubgroup = await _QuestionDB.GetQuestionSubGroupMasterList(questionSubGroupCode, false);
                    questionSubGroupCode = Questionsubgroup?.FirstOrDefault();
                    CodeUpdate = questionSubGroupCode.Code;
                    TitleUpdate = questionSubGroupCode.Title;
                    IsObsolete = questionSubGroupCode.IsObsolete;
                    QuestionMainGroup = questionSubGroupCode.QuestionMainGroupId;
                    // The dropdown is filled only after the record's fields are copied, so a
                    // failed lookup leaves it empty.
                    ddlQuestionMainGroup = await common.BindDropDownListQuestionSubGroup();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns the Id of the sub-group whose code matches Code, ignoring case and spaces around
        /// the input. It returns the string "0" when nothing matches or when anything throws. For
        /// example, " ab1 " matches a stored "AB1" and returns that row's Id.
        /// </summary>
        public async Task<IActionResult> OnGetQuestionSubGroupNameCheckinList(string Code)
        {
            try
            {
                QuestionDB questionDB = new QuestionDB(strConnectionString);
                QuestionSubGroupMaster _QuestionSubGroupMasters = new QuestionSubGroupMaster();
                _QuestionSubGroupMasters.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
                // The list is kept in the bound list property as well as being searched here.
                _QuestionSubGroupMasterslist = await questionDB.GetQuestionSubGroupMasterList(_QuestionSubGroupMasters, false);
                _QuestionSubGroupMasters = _QuestionSubGroupMasterslist.Where(e => e.Code.ToUpper() == Code.Trim().ToUpper()).FirstOrDefault() ?? null;
                if (_QuestionSubGroupMasters is null)
                {
                    return new JsonResult("0");
                }
                else
                    return new JsonResult(_QuestionSubGroupMasters.Id);
            }
            catch
            {
                return new JsonResult("0");
            }
        }

        /// <summary>
        /// Deletes the row through a table-name based delete. A result of 1 logs a Delete audit and
        /// goes to Create with a success message. A result of 0 or -101 sets an error message, and
        /// any other value sets none. Every path other than 1 returns to Update for the same Id and
        /// nav id.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int Id, int hdnNavId)
        {
            try
            {
                var _objdb = new CommonUtilityDB(strConnectionString);
                var DResult = 0;
                DResult = await _objdb.DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sBi.tQuestionSubGroupMaster");
                switch (DResult)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;

                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BIScreenId.QuestionSubGroupMaster, "Delete", 0, "", 3, 2023, false, false);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", "", new { hdnNavId });
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                }
                ddlQuestionMainGroup = await common.BindDropDownListQuestionSubGroup();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ddlQuestionMainGroup = await common.BindDropDownListQuestionSubGroup();
            }
            return RedirectToPage("./Update", "", new { Id, hdnNavId });
        }
        /// <summary>
        /// Builds the record from the bound fields and stamps it with the current user and org. An
        /// Id "2" result redirects back to Update with the error. A successful save and an
        /// exception both end at Create.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                QuestionSubGroupMaster _QuestionSubGroupMasterDetail = new QuestionSubGroupMaster();
                if (!string.IsNullOrEmpty(Id.ToString()))
                {
                    _QuestionSubGroupMasterDetail.Id = Id;
                }
                _QuestionSubGroupMasterDetail.Code = CodeUpdate;
                _QuestionSubGroupMasterDetail.Title = TitleUpdate;
                _QuestionSubGroupMasterDetail.QuestionMainGroupId = QuestionMainGroup;
                _QuestionSubGroupMasterDetail.IsObsolete = IsObsolete;
                _QuestionSubGroupMasterDetail.CreatedUserId = SecuritySession.UserProfile.UserId;
                _QuestionSubGroupMasterDetail.OrgId = SecuritySession.UserProfile.OrgId;
                bool isreferred = false;
                // The reference check runs only when the record is being marked obsolete, so
                // active records save without that extra query.
                if (IsObsolete)
                {
                    isreferred = await IsReferedInTransaction(Convert.ToInt32(Id));
                    if (isreferred)
                    {
                        TempData["ErrorMessage"] = "Referred record can not be InActive";
                        return RedirectToPage("./Update", "", new { Id, hdnNavId });
                    }
                }
                IDictionary<string, string> ResultValue = null;
                ResultValue = await common.CreateOrUpdateSubGroup(_QuestionSubGroupMasterDetail);
                if (ResultValue != null)
                {
                    // On success the message is stored and control falls through to the redirect
                    // to Create.
                    if (ResultValue["Id"].ToString() == "1")
                    {
                        TempData["Message"] = ResultValue["Tempvalue"].ToString();
                    }
                    if (ResultValue["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = ResultValue["Tempvalue"].ToString();
                        return RedirectToPage("./Update", "", new { Id, hdnNavId });
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            ddlQuestionMainGroup = await common.BindDropDownListQuestionSubGroup();
            return RedirectToPage("./Create", "", new { hdnNavId });
        }

        /// <summary>
        /// Runs CheckForReferalIntigrity for this row of the sub-group table. OnPost treats true as
        /// referenced and then blocks inactivation.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            var _objdb = new CommonUtilityDB(strConnectionString);
            CommonUtility _common = new CommonUtility();
            _common.TableEnumValue = TableEnum.sBi_tQuestionSubGroupMaster;
            _common.IsScreenNameReturn = false;
            _common.TableRowId = Convert.ToInt32(tableRowId);
            var result = await _objdb.CheckForReferalIntigrity(_common);
            return result;
        }
        #endregion
    }
}
