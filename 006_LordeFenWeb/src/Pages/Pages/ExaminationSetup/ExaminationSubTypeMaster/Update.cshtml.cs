/*
 * Razor Page model for editing one examination sub-type record. It loads the record from an
 * encoded id, saves its title, obsolete flag and main type, deletes it, and answers two JSON
 * lookups by id or by title. The constructor resolves the connection string, screen title,
 * navigation id and edit/delete permissions. Every handler then reads or writes through helper
 * properties that build a new object on each access from that shared `strConnectionString`. Each
 * POST ends in a redirect, and `hdnNavId` is carried along so the navigation context survives the
 * round trip.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.ExaminationSubTypeMaster
{
    public class UpdateModel : MasterPageModel
    {

        public readonly IConfiguration Configuration;
        /// <summary>
        /// Assigned in the constructor from `getconnectionstring(configuration)`; the injected
        /// options object only goes to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int ExaminationSubTypeMasterId { get; set; }
        /// <summary>
        /// Decoded GET id; unlike `ExaminationSubTypeMasterId`, it is not bound, so it does not
        /// post back with the form.
        /// </summary>
        public int Id { get; set; }
        [BindProperty][Required] public string Title { get; set; }
        [BindProperty] public bool IsObsolete { get; set; }

        [BindProperty]
        [Required]
        public int MainTypeId { get; set; }
        /// <summary>
        /// Set to the same loaded main type as `MainTypeId` in `OnGet`, but bound and posted as its
        /// own field.
        /// </summary>
        [BindProperty]
        public int DisableMaintypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainType { set; get; }
        public List<SubTypeMaster> ExaminationSubTypeMasterList { get; set; }

        /// <summary>
        /// Result of the save helper; `OnPost` reads its "Id" key ("1" or "2") and its "TempData"
        /// message.
        /// </summary>
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        private readonly IWebHostEnvironment env;

        public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration,IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure here is only logged, so a throw before the last two assignments leaves
            // `Configuration` and `env` null.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.ExaminationSubTypeMaster, strConnectionString);
                // `Convert.ToInt32` turns a missing query value (null) into 0, while non-numeric
                // text throws into the catch below.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // Item2 gives edit rights and Item3 gives delete rights; Item1 is not read on this
                // page.
                Tuple<bool, bool, bool> Permission = _Common.GetPermission();
                AllowEdit = Permission.Item2;
                AllowDelete = Permission.Item3;
                Configuration = configuration;
                env = _env;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each access builds a new helper, so nothing is cached between calls within a request.
        /// </summary>
        public CommonExaminationSubTypeMaster _Common
        {
            get
            {
                return new CommonExaminationSubTypeMaster(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }
        public ExaminationSetupDB ExaminationSubTypeMasterDB
        {
            get
            {
                return new ExaminationSetupDB(strConnectionString);
            }
        }
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        public CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // A decode or parse failure jumps to the catch, which redirects to Index with
                // "Record Not Found"; an id of 0 or less renders an empty form without the
                // dropdown.
                this.Id = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(Id));
                if (this.Id > 0)
                {
                    SubTypeMaster _SubTypeMaster = new SubTypeMaster();
                    _SubTypeMaster.Id = this.Id;
                    // `BindProperty` binds only on POST by default, so `MainTypeId` is still 0
                    // here.
                    _SubTypeMaster.MainTypeId = MainTypeId;
                    ExaminationSubTypeMasterList = await ExaminationSubTypeMasterDB.GetSubTypeList(_SubTypeMaster, true);

                    // Every row overwrites the same fields, so the last row wins; an empty list
                    // leaves them at their defaults.
                    foreach (SubTypeMaster ExaminationSubTypeMaster in ExaminationSubTypeMasterList)
                    {
                        ExaminationSubTypeMasterId = ExaminationSubTypeMaster.Id;
                        Title = ExaminationSubTypeMaster.Title;
                        IsObsolete = ExaminationSubTypeMaster.IsObsolete;
                        MainTypeId = ExaminationSubTypeMaster.MainTypeId;
                        DisableMaintypeId = ExaminationSubTypeMaster.MainTypeId;
                    }
                    ddlMainType = await _Common.LoadMainTypeDropDopDown();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Fails when `Title` or `MainTypeId` is missing. The redirect reloads the record
                // from the database, so values typed into the form are lost.
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Fill All Required Fields";
                    return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(ExaminationSubTypeMasterId.ToString()), hdnNavId = hdnNavId });
                }

                #region Refered In Transaction

                Boolean refered = false;
                // The reference check runs only when marking the record obsolete; clearing the
                // flag skips it.
                if (IsObsolete == true)
                {
                    // The shown code checks whether `ExaminationSubTypeMasterId` is referenced in
                    // a `SubTypeMaster` transaction before it may be made obsolete.
                    refered = await commonFunction.IsReferedInTransaction(Convert.ToInt32(ExaminationSubTypeMasterId), TableEnum.SubTypeMaster, true);
                    if (refered == true)
                    {
                        TempData["ErrorMessage"] = "Referred Record Cannot Be InActive";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(ExaminationSubTypeMasterId.ToString()), hdnNavId = hdnNavId });
                    }
                }
                #endregion

                SubTypeMaster _SubTypeMaster = new SubTypeMaster();
                _SubTypeMaster.Id = ExaminationSubTypeMasterId;
                _SubTypeMaster.Title = Title;
                _SubTypeMaster.IsObsolete = IsObsolete;
                _SubTypeMaster.MainTypeId = MainTypeId;
                _SubTypeMaster.UpdatedUserId = SecuritySession.UserProfile.UserId;
                // Both user ids are set, so the same object works whether the helper inserts or
                // updates.
                _SubTypeMaster.CreatedUserId = SecuritySession.UserProfile.UserId;

                keyValuePairs = await _Common.InsertOrUpdateExaminationSubTypeMaster(_SubTypeMaster);

                // A missing "Id" key throws `KeyNotFoundException`, which is logged and falls to
                // the final redirect. "1" returns to Create. "2", or any other value, continues to
                // the audit log and back to Update.
                if (keyValuePairs["Id"] == "1")
                {
                    TempData["Message"] = keyValuePairs["TempData"];
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else if (keyValuePairs["Id"] == "2")
                {
                    TempData["ErrorMessage"] = keyValuePairs["TempData"];
                }

                // Reached only when the save result is not "1", because that branch returns first;
                // it logs record id 0 with an empty detail.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                         SecuritySession.UserProfile.UserId,
                                                         SecuritySession.UserProfile.SessionId,
                                                         (int)ClinicalInformationScreenId.ExaminationSetup.ExaminationSubTypeMaster,
                                                         "Update", 0, "",
                                                         (int)ProjectEnum.LordeFen,
                                                         (int)LordeFenNavigationEnum.LordeFen,
                                                         false, false);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Shared exit for validation-free failures, non-"1" results and caught exceptions,
            // reopening the same record.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(ExaminationSubTypeMasterId.ToString()), hdnNavId = hdnNavId });
        }


        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                // With no posted id (0), no delete is attempted and the page simply reloads.
                if (ExaminationSubTypeMasterId > 0)
                {
                    // The result code decides the message: above 0 means deleted, 0 means a failed
                    // delete, and -101 means the record is referenced. Any other value sets no
                    // message.
                    int output = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, ExaminationSubTypeMasterId, "sExamination.tSubTypeMaster");

                    if (output > 0)
                    {
                        // Audit is logged only after a successful delete, with the record id in
                        // the detail text, for example "Id- 12".
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                         SecuritySession.UserProfile.UserId,
                                                         SecuritySession.UserProfile.SessionId,
                                                         (int)ClinicalInformationScreenId.ExaminationSetup.ExaminationSubTypeMaster,
                                                         "Delete", ExaminationSubTypeMasterId, "Id- " + ExaminationSubTypeMasterId,
                                                         (int)ProjectEnum.LordeFen,
                                                         (int)LordeFenNavigationEnum.LordeFen,
                                                         false, false);

                        TempData["Message"] = "Deleted Successfully";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }

                    else if (output == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (output == -101)
                    {
                        TempData["ErrorMessage"] = "Referred Record Cannot Be Deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(ExaminationSubTypeMasterId.ToString()), hdnNavId = hdnNavId });
        }


        /// <summary>
        /// `ExaminationName` carries a numeric id here. `Convert.ToInt32` accepts surrounding
        /// spaces, such as " 7 ", while null or non-numeric input throws into the catch.
        /// </summary>
        public async Task<IActionResult> OnGetNameCheckinList(string ExaminationName)
        {
            try
            {
                SubTypeMaster _SubTypeMaster = new SubTypeMaster();
                _SubTypeMaster.Id = Convert.ToInt32(ExaminationName);
                _SubTypeMaster.Title = ""; 
                _SubTypeMaster.IsObsolete = true;
                var ExaminationSubTypeMasterList = await ExaminationSubTypeMasterDB.GetSubTypeList(_SubTypeMaster, true);
                // The fetched list is filtered again for an exact id match. If nothing matches,
                // the handler returns an empty string rather than an object.
                _SubTypeMaster = ExaminationSubTypeMasterList.FirstOrDefault(x => x.Id == Convert.ToInt32(ExaminationName.Trim()));
                if (_SubTypeMaster == null)
                {
                    return new JsonResult("");
                }
                // Returns the encoded id with the raw main type id so the caller can fill both
                // fields.
                return new JsonResult(new { Name = LordeFen.Core.Common.Common.Encode(_SubTypeMaster.Id.ToString()), MainTypeId = _SubTypeMaster.MainTypeId });
            }

            catch
            {
                // Errors produce the same empty result as "not found", so the client cannot tell
                // the two apart.
                return new JsonResult("");

            }
        }
        public async Task<JsonResult> OnGetNameCheckinEnttity(string ExaminationName)
        {
            try
            {
                SubTypeMaster _SubTypeMaster = new SubTypeMaster();
                // Id 0 with the title set makes this a lookup by name, not by record.
                _SubTypeMaster.Id = 0;
                _SubTypeMaster.Title = ExaminationName;
                _SubTypeMaster.IsObsolete = true;
                var ExaminationSubTypeMasterList = await ExaminationSubTypeMasterDB.GetSubTypeList(_SubTypeMaster, true);
                // The stored title must equal the trimmed, uppercased input exactly, because `==`
                // is case-sensitive. For example, input " abc " becomes "ABC", and a stored "Abc"
                // would not match.
                _SubTypeMaster = ExaminationSubTypeMasterList.FirstOrDefault(x => x.Title == ExaminationName.Trim().ToUpper());
                if (_SubTypeMaster == null)
                {
                    return new JsonResult("");
                }
                // Only the encoded id string is returned, without the main type.
                return new JsonResult(LordeFen.Core.Common.Common.Encode(_SubTypeMaster.Id.ToString()));
            }

            catch
            {
                // Null input throws at `Trim()` and also lands here, returning an empty string.
                return new JsonResult("");

            }
        }
    }
}
