/*
 * Razor Pages model for editing one periodic examination setup. The constructor resolves the
 * connection string, screen title, Update and Delete permissions and drop-down lists on every
 * request. OnGet decodes the setup id, loads the record into the bound properties and stores its
 * freeze data in ExaminationSession. The post handlers save, delete, freeze or unfreeze that
 * setup, put a status text in TempData and mostly redirect back to this page, so OnGet runs again
 * and reloads the record and its freeze state. Freeze relies on the session list that the last
 * OnGet stored.
 */
using Serilog;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.ComponentModel.DataAnnotations;
using static System.Net.Mime.MediaTypeNames;

namespace LordeFen.Web.Pages.Pages.Examination.PeriodicSetup
{
    /// <summary>
    /// Page model whose bound properties carry the setup between the form and the Setup entity used
    /// by ExaminationSetupDB.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Reassigned in the constructor from configuration. Every data-access helper below is
        /// built from this value, so it must be set before any of them is used.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Title resolved for the periodic setup screen id in the constructor.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission on each request, because a new page model is built per request.
        /// OnPost refuses to save when it is false.
        /// </summary>
        public bool AllowEdit { get; set; }
        /// <summary>
        /// OnPostDelete refuses to delete when this is false.
        /// </summary>
        public bool AllowDelete { get; set; }
        [Required]
        [BindProperty]
        public string Name { get; set; }
        [Required]
        [BindProperty]
        public string RoundNumber { get; set; }
        [Required]
        [BindProperty]
        public int SetupGroupId { get; set; }
        [BindProperty]
        public int Year { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> ddlSetupGroup { get; set; }
        /// <summary>
        /// Age bounds are strings so OnPost can reject blank entries before converting them. They
        /// are only validated and saved from user input when the
        /// Examination.IsAreaCriteriaGroupwise setting is false.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; }
        [BindProperty]
        public string AgeTo { get; set; }
        [Required]
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime FromDate { get; set; }
        [Required]
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime ToDate { get; set; }
        [BindProperty]
        public int ProcessTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlProcessType { get; set; }
        [BindProperty]
        public string Remarks { get; set; }
        [Required]
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public bool IsAreaCriteriaGroupwise { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool IsPublish { get; set; }
        [BindProperty]
        public bool IsTargetGroupRestrictToUpdateInHR { get; set; }
        /// <summary>
        /// True once OnGet finds saved freeze data for this setup.
        /// </summary>
        [BindProperty]
        public bool IsUnfreeze { get; set; }

        /// <summary>
        /// Builds a new helper on every access. Each drop-down rebind therefore creates its own
        /// instance with the current connection string.
        /// </summary>
        public PeriodicSetupCommon _common
        {
            get
            {
                return new PeriodicSetupCommon(strConnectionString);
            }
        }

        /// <summary>
        /// Also creates a new data-access object on every access instead of caching one.
        /// </summary>
        public ExaminationSetupDB DataAccessObject
        {
            get { return new ExaminationSetupDB(strConnectionString); }
        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run first, because SetScreenTitle and the drop-down helpers below use
                // strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, strConnectionString);
                GetPermission();
                ddlSetupGroup = _common.BindSetupGroupDropDownList();
                ddlProcessType = _common.BindProcessTypeDropDownList();
            }
            catch (Exception ex)
            {
                // A failure here is only logged. The page is still built, possibly without a
                // title, permissions or drop-down lists.
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                // A throw here is logged and leaves both flags false, so updating and deleting
                // stay blocked.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.PeriodicSetup, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.PeriodicSetup, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// setupId arrives encoded. It is decoded and used only when it converts to a positive
        /// integer, so a missing or bad id leaves every field at its default.
        /// </summary>
        public async Task OnGet(string setupId)
        {
            try
            {
                // The flag is set to true when the configuration value is false. It is left false
                // otherwise.
                if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                {
                    IsAreaCriteriaGroupwise = true;
                }
                setupId = LordeFen.Core.Common.Common.Decode(setupId);
                if (LordeFen.Core.Common.Common.CheckNullInt(setupId) > 0)
                {
                    Setup setup = new Setup();
                    setup.Id = LordeFen.Core.Common.Common.CheckNullInt(setupId);
                    // MainTypeId 1 and the user's org and store location narrow the lookup. OnPost
                    // writes the same values back.
                    setup.MainTypeId = 1;
                    setup.OrgId = SecuritySession.UserProfile.OrgId;
                    setup.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                    // Only the first row is used. With an empty list the fields keep their
                    // defaults, but the freeze lookup below still runs.
                    List<Setup> resExamDetail = await DataAccessObject.GetSetupList(setup, true);

                    if (resExamDetail.Count >= 1)
                    {
                        Id = LordeFen.Core.Common.Common.CheckNullInt(resExamDetail[0].Id);
                        Name = resExamDetail[0].Title;
                        Remarks = resExamDetail[0].Remark;
                        RoundNumber = resExamDetail[0].RoundNumber.ToString();
                        SetupGroupId = resExamDetail[0].SetupGroupId;
                        ProcessTypeId = LordeFen.Core.Common.Common.CheckNullInt(resExamDetail[0].ProcessTypeId);
                        IsObsolete = resExamDetail[0].IsObsolete;
                        IsPublish = resExamDetail[0].IsPublish;
                        IsTargetGroupRestrictToUpdateInHR = resExamDetail[0].IsTargetGroupRestrictInHR;
                        FromDate = resExamDetail[0].FromDate;
                        Year = resExamDetail[0].Year;
                        ToDate = resExamDetail[0].ToDate;
                        AgeFrom = resExamDetail[0].AgeFrom.ToString();
                        AgeTo = resExamDetail[0].AgeTo.ToString();
                    }
                    // Stored in the session so that a later OnPostFreeze can see whether this
                    // setup is already frozen. The value is replaced each time this page loads.
                    ExaminationSession.FreezeDataList = await DataAccessObject.GetPeriodicFreezeData(LordeFen.Core.Common.Common.CheckNullInt(setupId));
                    if (ExaminationSession.FreezeDataList != null)
                    {
                        IsUnfreeze = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Checks permission before decoding. On refusal the redirect passes setupId exactly as
        /// received, which is still encoded.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string setupId)
        {
            IAppCache cache = new CachingService();
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return RedirectToPage("./Update", "", new { setupId });
            }
            try
            {
                setupId = LordeFen.Core.Common.Common.Decode(setupId);
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                int result = 0;
                // The result code selects the message: -101 means other records reference it, 0 is
                // a failure, and 1 is success. Any other value sets no message and falls through
                // to the redirect at the end.
                result = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, LordeFen.Core.Common.Common.CheckNullInt(setupId), "sExamination.tSetupMaster");
                switch (result)
                {
                    case -101:
                        {
                            TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                            break;
                        }
                    case 0:
                        {
                            TempData["ErrorMessage"] = "Error on Deletion";
                            break;
                        }
                    case 1:
                        {
                            // Success clears the three org-scoped cache entries so their lists no
                            // longer contain the deleted setup. Then the action is audited and the
                            // user is sent to the Create page.
                            cache.Remove(SecuritySession.UserProfile.OrgId + "_RoundDropDownListNg");
                            cache.Remove(SecuritySession.UserProfile.OrgId + "_CashedSetupMasterList");
                            cache.Remove(SecuritySession.UserProfile.OrgId + "_CashedSetupMasterDs");
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, "Delete", 0, "setupId -" + setupId, 3, 2023, false, false);
                            TempData["Message"] = "Record Deleted";
                            return RedirectToPage("./Create");
                        }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            ddlSetupGroup = _common.BindSetupGroupDropDownList();
            ddlProcessType = _common.BindProcessTypeDropDownList();
            // setupId was decoded above, so it is encoded again to build a link the Update page
            // can decode.
            return RedirectToPage("./Update", "", new { setupId = LordeFen.Core.Common.Common.Encode(setupId) });
        }
        /// <summary>
        /// Order of checks: edit permission, model validation, then the age and date rules, then
        /// the save. Permission and model failures redirect and lose the posted values. The age and
        /// date failures return Page() and keep them.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                // Id comes from the posted form and is encoded to round-trip through OnGet.
                return RedirectToPage("./Update", "", new { setupId = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlSetupGroup = _common.BindSetupGroupDropDownList();
                ddlProcessType = _common.BindProcessTypeDropDownList();
                return RedirectToPage("./Update", "", new { setupId = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
            }
            try
            {
                if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                {
                    // CheckNullString turns null into an empty string, so both a missing value and
                    // a blank value trigger this message.
                    if (LordeFen.Core.Common.Common.CheckNullString(AgeFrom) == "")
                    {
                        TempData["ErrorMessage"] = "Enter AgeFrom";
                        ddlSetupGroup = _common.BindSetupGroupDropDownList();
                        ddlProcessType = _common.BindProcessTypeDropDownList();
                        return Page();
                    }
                    if (LordeFen.Core.Common.Common.CheckNullString(AgeTo) == "")
                    {
                        TempData["ErrorMessage"] = "Enter AgeTo";
                        ddlSetupGroup = _common.BindSetupGroupDropDownList();
                        ddlProcessType = _common.BindProcessTypeDropDownList();
                        return Page();
                    }
                    // Compared as integers after conversion. For example, AgeFrom "40" and AgeTo
                    // "18" give 40 > 18, so the form is rejected.
                    if (LordeFen.Core.Common.Common.CheckNullInt(AgeFrom) > LordeFen.Core.Common.Common.CheckNullInt(AgeTo))
                    {
                        TempData["ErrorMessage"] = "Enter Valid Age";
                        ddlSetupGroup = _common.BindSetupGroupDropDownList();
                        ddlProcessType = _common.BindProcessTypeDropDownList();
                        return Page();
                    }
                }
                // Equal dates pass, so a one-day range is accepted.
                if (FromDate > ToDate)
                {
                    TempData["ErrorMessage"] = "Please enter a valid date range";
                    ddlSetupGroup = _common.BindSetupGroupDropDownList();
                    ddlProcessType = _common.BindProcessTypeDropDownList();
                    return Page();
                }
                Setup updateSetup = new Setup();
                if (ModelState.IsValid)
                {
                    // Name cannot be null here, because [Required] has already passed ModelState.
                    // Remarks is optional and stored as an empty string when missing.
                    updateSetup.Title = Name.ToString().Trim();
                    updateSetup.Remark = Remarks != null ? Remarks.ToString().Trim() : "";
                    updateSetup.RoundNumber = LordeFen.Core.Common.Common.CheckNullInt(RoundNumber);
                    updateSetup.ProcessTypeId = LordeFen.Core.Common.Common.CheckNullInt(ProcessTypeId);
                    updateSetup.IsObsolete = IsObsolete;
                    updateSetup.IsPublish = IsPublish;
                    updateSetup.IsTargetGroupRestrictInHR = IsTargetGroupRestrictToUpdateInHR;
                    updateSetup.FromDate = Convert.ToDateTime(FromDate);
                    updateSetup.ToDate = Convert.ToDateTime(ToDate);
                    updateSetup.Year = Convert.ToInt32(Year);
                    updateSetup.OrgId = SecuritySession.UserProfile.OrgId;
                    updateSetup.SetupGroupId = LordeFen.Core.Common.Common.CheckNullInt(SetupGroupId);
                    // The same setting as the validation above picks the source of the age range.
                    // When it is false the user's ages are used. Otherwise the fixed 0 to 100
                    // range is used.
                    if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                    {
                        updateSetup.AgeFrom = LordeFen.Core.Common.Common.CheckNullInt(AgeFrom);
                        updateSetup.AgeTo = LordeFen.Core.Common.Common.CheckNullInt(AgeTo);
                        updateSetup.GradeFrom = 0;
                        updateSetup.GradeTo = 10;
                    }
                    else
                    {
                        updateSetup.AgeFrom = 0;
                        updateSetup.AgeTo = 100;
                        updateSetup.GradeFrom = 0;
                        updateSetup.GradeTo = 10;
                    }
                    // Grade bounds end at 0 to 10 whichever branch ran.
                    updateSetup.GradeFrom = 0;
                    updateSetup.GradeTo = 10;
                    updateSetup.SubTypeId = 1;
                    updateSetup.GenderId = 0;
                    updateSetup.ParticipantTypeID = 1;
                    updateSetup.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    updateSetup.MainTypeId = 1;
                    // Empty group and criteria lists go to UpdateSetup together with the setup
                    // row.
                    List<Setup> group = new List<Setup>();
                    List<Setup> CriteriaList = new List<Setup>();
                    updateSetup.Id = Id;
                    long result = 0;
                    result = await DataAccessObject.UpdateSetup(updateSetup, group, CriteriaList);
                    // Only results above 1 count as success, and the result becomes Id. For
                    // example, 57 stores Id 57 before redirecting to Create. A result of exactly 1
                    // falls to the generic error branch.
                    if (result > 1)
                    {
                        // remove caching
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_RoundDropDownListNg");
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_CashedSetupMasterList");
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_CashedSetupMasterDs");
                        Id = LordeFen.Core.Common.Common.CheckNullInt(result);
                        TempData["Message"] = "Updated Successfully";
                        // The audit entry is written only when the session id is present. The
                        // redirect happens either way.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, "Update", 0, "Name-" + Name, 3, 2023, false, false);
                        }
                        return RedirectToPage("./Create");
                    }
                    else if (result == -100)
                    {
                        TempData["ErrorMessage"] = "Invalid Date";
                    }
                    else if (result == -103)
                    {
                        TempData["ErrorMessage"] = "Name already exists";
                    }
                    else if (result == -102)
                    {
                        TempData["ErrorMessage"] = "Round number already exists";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error on updation";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On updation";
            }
            ddlSetupGroup = _common.BindSetupGroupDropDownList();
            ddlProcessType = _common.BindProcessTypeDropDownList();
            // Failed saves end here, redirecting to Update with the posted Id. OnGet then reloads
            // the stored values, so the user's unsaved edits are not shown again.
            return RedirectToPage("./Update", "", new { setupId = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }
        /// <summary>
        /// Freezing is attempted only when the session list from the last OnGet is null and the
        /// decoded id is positive. A non-null list means the setup already has freeze data.
        /// </summary>
        public async Task<IActionResult> OnPostFreeze(string setupId)
        {
            try
            {
                setupId = LordeFen.Core.Common.Common.Decode(setupId);
                List<Setup> resExamDetails = new List<Setup>();
                long result = 0;
                if (ExaminationSession.FreezeDataList == null)
                {
                    if (LordeFen.Core.Common.Common.CheckNullInt(setupId) > 0)
                    {
                        // Any positive result counts as success. Zero or a negative result reports
                        // an error.
                        result = await DataAccessObject.CreatePeriodicFreeze(LordeFen.Core.Common.Common.CheckNullInt(setupId), SecuritySession.UserProfile.OrgId);

                        if (result > 0)
                        {
                            TempData["Message"] = "Data Freezed";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error on Freeze";
                        }
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Data is Already Freezed";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            ddlSetupGroup = _common.BindSetupGroupDropDownList();
            ddlProcessType = _common.BindProcessTypeDropDownList();
            // The redirect runs OnGet again, which refreshes ExaminationSession.FreezeDataList and
            // IsUnfreeze for this setup.
            return RedirectToPage("./Update", "", new { setupId = LordeFen.Core.Common.Common.Encode(setupId) });
        }
        /// <summary>
        /// Unlike freezing, this handler does not read the session list. It calls PeriodicUnFreeze
        /// directly for any positive decoded id.
        /// </summary>
        public async Task<IActionResult> OnPostUnFreeze(string setupId)
        {
            try
            {
                setupId = LordeFen.Core.Common.Common.Decode(setupId);
                long result = 0;
                if (LordeFen.Core.Common.Common.CheckNullInt(setupId) > 0)
                {
                    result = await DataAccessObject.PeriodicUnFreeze(LordeFen.Core.Common.Common.CheckNullInt(setupId));
                    // Only 1 and 0 set a message. Any other result redirects with no status text.
                    if (result == 1)
                    {
                        TempData["Message"] = "Data UnFreezed";
                    }
                    else if (result == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Unfreezed";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            ddlSetupGroup = _common.BindSetupGroupDropDownList();
            ddlProcessType = _common.BindProcessTypeDropDownList();
            // The redirect makes OnGet reload the freeze data, so the session list shows the new
            // state on the next freeze attempt.
            return RedirectToPage("./Update", "", new { setupId = LordeFen.Core.Common.Common.Encode(setupId) });
        }
    }
}
