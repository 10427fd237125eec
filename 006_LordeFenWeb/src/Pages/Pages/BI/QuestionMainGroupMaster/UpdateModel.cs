/*
 * Serves the edit page for one question main group, and also handles its deletion and the
 * duplicate-code check. The constructor sets the navigation id and the Create, Update and Delete
 * permissions, which the post handlers check before they touch data. OnGet loads the row by Id
 * into the bound fields and fills the dropdown. OnPost refuses to mark a referenced row obsolete,
 * then saves through CreateOrUpdateMainGroup. OnPostDelete deletes through CommonUtilityDB and
 * maps its return codes to TempData messages. Every handler ends in a redirect except OnGet.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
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
using LordeFen.Web.Pages.Pages;

namespace LordeFen.Web.Pages.Pages.BI.QuestionMainGroupMaster
{
    using QuestionMainGroupMaster = LordeFen.Core.Framework.BIBE.QuestionMainGroupMaster;

    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Unlike the Create page, IsObsolete is bound here, so the edit form can deactivate a
        /// group.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }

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
        /// Used only to remove the "LoadQuestionMainGroupDropDowns" entry after a successful
        /// delete.
        /// </summary>
        private readonly IAppCache cache = new CachingService();

        /// <summary>
        /// hdnNavId is read before the connection string is set. A failure in any later step is
        /// logged, and any permission not yet set stays false.
        /// </summary>
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BIScreenId.QuestionmainGroupMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// All three permissions are read together. If one lookup throws, the later ones are not
        /// read and stay false.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionmainGroupMaster, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionmainGroupMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionmainGroupMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Same duplicate-code check as on the Create page. It loads every group of the
        /// organisation, compares codes case-insensitively after trimming the input, and returns
        /// the match's Id or the string "0".
        /// </summary>
        public async Task<IActionResult> OnGetQuestionMainGroupNameCheckinList(string Code)
        {
            try
            {
                QuestionDB auQUDB = new QuestionDB(strConnectionString);
                QuestionMainGroupMaster QuestionMainGroupMasterList = new QuestionMainGroupMaster();

                // OrgId must fit in a short; otherwise the parse throws and the handler answers
                // "0".
                QuestionMainGroupMasterList.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                _QuestionMainGroupMasterList = await _QuestionDB.GetQuestionMainGroupMasterList(QuestionMainGroupMasterList, false);
                QuestionMainGroupMasterList = _QuestionMainGroupMasterList.Where(e => e.Code.ToUpper() == Code.Trim().ToUpper()).FirstOrDefault();

                if (QuestionMainGroupMasterList == null)
                {
                    return new JsonResult(("0"));
                }
                return new JsonResult((QuestionMainGroupMasterList.Id));
            }
            catch { return new JsonResult(("0")); }

        }

        /// <summary>
        /// An Id of 0 or less leaves the form and the dropdown empty.
        /// </summary>
        public async Task OnGet(int Id)
        {
            try
            {
                if (Id > 0)
                {
                    List<QuestionMainGroupMaster> studentList;
                    QuestionMainGroupMaster QuestionMainGroupMasterList = new QuestionMainGroupMaster();
                    QuestionMainGroupMasterList.Id = Id;
                    // Code is passed along with the Id. On a plain GET it holds whatever was
                    // bound, normally nothing.
                    QuestionMainGroupMasterList.Code = Code;
                    QuestionMainGroupMasterList.OrgId = SecuritySession.UserProfile.OrgId;
                    var students = await _QuestionDB.GetQuestionMainGroupMasterList(QuestionMainGroupMasterList, false);
                    studentList = students;
                    // If no row matches, the next line throws on null. The exception is logged,
                    // and the form stays empty with no dropdown.
                    QuestionMainGroupMasterList = studentList.FirstOrDefault();
                    Code = QuestionMainGroupMasterList.Code;
                    Name = QuestionMainGroupMasterList.Title;
                    IsObsolete = QuestionMainGroupMasterList.IsObsolete;
                    Questionnaire = QuestionMainGroupMasterList.QuestionnaireId;

                    // The dropdown is filled only after a row has loaded.
                    _Questionnaire = await _common.BindDropdownListQuestionMainGroup();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Id and hdnNavId come as handler parameters, so they are used here in place of the bound
        /// properties of the same names.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int Id, int hdnNavId)
        {
            try
            {
                CommonUtilityDB auCUDB = new CommonUtilityDB(strConnectionString);
                int returnId = 0;
                // Without Delete permission nothing is deleted and no message is set. The request
                // falls through to the redirect back to this page.
                if (AllowDelete)
                {
                    // Deletes by organisation, row Id and table name. The integer result decides
                    // the message.
                    returnId = await auCUDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sBi.tQuestionMainGroupMaster");
                    if (returnId != -101) //// You Don't Delete It.This Code Used By The Other Transaction
                    {
                        switch (returnId)
                        {
                            // A result of 0 sets an error message and then falls through to the
                            // redirect back to Update.
                            case 0:
                                TempData["ErrorMessage"] = "Error on loading data";
                                break;
                            // A result of 1 means the row was deleted. It is audited as "Delete",
                            // the cache key is cleared, and the user goes to the Create page
                            // because the row no longer exists.
                            case 1:
                                await AuditHelper.CreateAuditActivityLog(
                             SecuritySession.UserProfile.OrgId,
                             SecuritySession.UserProfile.UserId,
                             SecuritySession.UserProfile.SessionId,
                                 (int)BIScreenId.QuestionmainGroupMaster,
                                 "Delete",
                             0,
                             "",
                             3,
                             2023,
                             false,
                             false, null);

                                cache.Remove("LoadQuestionMainGroupDropDowns");
                                TempData["Message"] = "Record Deleted";
                                return RedirectToPage("./Create", "", new
                                {
                                    hdnNavId = hdnNavId
                                });
                        }
                    }
                    else
                    {
                        // A result of -101 means the row is still referenced elsewhere and cannot
                        // be deleted.
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached for every outcome except a successful delete. Any other return code leaves
            // no message.
            _Questionnaire = await _common.BindDropdownListQuestionMainGroup();

            return RedirectToPage("./Update", "", new
            {
                Id = Id,
                hdnNavId = hdnNavId
            });

        }

        /// <summary>
        /// The edit permission is checked first. Without it, the user is sent back to the same
        /// record with a denial message.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return RedirectToPage("./Update", "", new
                {
                    Id = Id,
                    hdnNavId = hdnNavId
                });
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
                QuestionMainGroupMasterDetail.CreatedUserId = SecuritySession.UserProfile.UserId;
                QuestionMainGroupMasterDetail.OrgId = SecuritySession.UserProfile.OrgId;
                bool IsReferenced = false;
                // A row is checked for references only when it is being marked obsolete. If other
                // data still refers to it, the save is refused and the user goes back to the edit
                // page.
                if (IsObsolete == true)
                {
                    IsReferenced = await IsReferedInTransaction(Convert.ToInt32(Id));
                    if (IsReferenced == true)
                    {
                        TempData["ErrorMessage"] = "Referred record can not be InActive";
                        return RedirectToPage("./Update", "", new
                        {
                            Id = Id,
                            hdnNavId = hdnNavId
                        });
                    }
                }

                IDictionary<string, string> keyValuePairs = null;

                // Because Id is above 0 for an existing row, this takes the update branch of
                // CreateOrUpdateMainGroup. The "1"/"2" result becomes a TempData message.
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
            _Questionnaire = await _common.BindDropdownListQuestionMainGroup();
            // After saving, or after a logged exception, the user is sent to the Create page and
            // not back to this record.
            return RedirectToPage("./Create", "", new
            {
                hdnNavId = hdnNavId
            });
        }

        /// <summary>
        /// Asks CommonUtilityDB whether the given row of the main group table is used by other
        /// records. True means at least one reference was found.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB auCUDB = new CommonUtilityDB(strConnectionString);
            CommonUtility objCommonUtility = new CommonUtility();

            bool IsReferenced = false;
            objCommonUtility.TableEnumValue = TableEnum.sBi_tQuestionMainGroupMaster;
            // Only the yes/no result is needed here, so screen names of referring data are not
            // requested.
            objCommonUtility.IsScreenNameReturn = false;
            objCommonUtility.TableRowId = Convert.ToInt32(tableRowId);
            IsReferenced = await auCUDB.CheckForReferalIntigrity(objCommonUtility);
            return IsReferenced;
        }
    }
}
