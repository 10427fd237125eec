/*
 * Razor page model for viewing, editing and deleting one corrective action under the incident kept
 * in session. The constructor reads edit and delete rights from the session access type, and both
 * post handlers check those flags before touching data. OnGet decodes the route id, fetches the
 * record and copies its fields into the bound properties the form posts back. OnPost rebuilds an
 * entity from those properties and saves it, and OnPostDelete removes the row by id through the
 * shared utility. Success redirects to Create; other outcomes return to Update with the encoded
 * id.
 */
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentCorrectiveAction
{
    public class UpdateModel : PageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int hdnDependentNameText { get; set; }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

        [BindProperty]
        public int IncidentCorrectiveId { get; set; }

        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public string EmployeeName { get; set; }

        [BindProperty]
        public string CorrectionAction { get; set; }

        [BindProperty]
        public string TargetDate { get; set; }

        [BindProperty]
        public string FromDate { get; set; }

        [BindProperty]
        public string ToDate { get; set; }

        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction> IncidentActionsList { get; set; }

        /// <summary>
        /// Each access builds a new InitialIncidentLogDB from the stored connection options, so
        /// GetPermission creates two instances.
        /// </summary>
        private InitialIncidentLogDB InitialIncidentLog
        {
            get
            {
                return new InitialIncidentLogDB(strConnectionString);
            }
        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            try
            {
                strConnectionString = _strConnectionString;
                Configuration = configuration;
                ScreenName = "Implement Corrective Action";
                // If this throws, the catch only logs, AllowEdit and AllowDelete keep their
                // default false, and both post handlers skip their save or delete and just
                // redirect.
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D6, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D6, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }


        private CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }

        /// <summary>
        /// A new IncidentCorrectiveActionDB is built on every access, so each call in the handlers
        /// uses its own instance.
        /// </summary>
        private IncidentCorrectiveActionDB DBObj
        {
            get
            {
                return new IncidentCorrectiveActionDB(strConnectionString);
            }
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The id arrives encoded in the route, matching the Encode call in the post
                // handlers' redirects, and must be decoded before the numeric check.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // Without an active incident session there is no parent incident to scope the
                // record, so the user is sent back to the incident log list.
                if (InitialIncidentLog.CheckIfIncidentLogSessionActive() == false)
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }

                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                // Both ids must be positive; otherwise nothing is loaded and the page renders with
                // empty fields and no status list.
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    int? LocationId = SecuritySession.UserProfile.StoreLocationId;

                    // The lookup filter is filled from the bound properties, which on a plain GET
                    // hold their defaults, so null strings become empty strings, null dates become
                    // DateTime.MinValue and non-positive numbers become zero.
                    var objIncidentCorrective = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction();
                    objIncidentCorrective.Id = Convert.ToInt32(Id);
                    objIncidentCorrective.IncidentId = IncidentId;
                    objIncidentCorrective.CorrectionAction = CorrectionAction ?? "";
                    objIncidentCorrective.EmployeeId = EmployeeId > 0 ? EmployeeId : 0;
                    objIncidentCorrective.EmployeeName = EmployeeName ?? "";
                    objIncidentCorrective.FromDate = FromDate == null ? DateTime.MinValue : Convert.ToDateTime(FromDate);
                    objIncidentCorrective.ToDate = ToDate == null ? DateTime.MinValue : Convert.ToDateTime(ToDate);
                    objIncidentCorrective.StatusId = StatusId > 0 ? StatusId : 0;

                    IncidentActionsList = await DBObj.GetIncidentCorrectiveActionData(objIncidentCorrective, OrgId, LocationId, UserId);

                    // Fields are overwritten on each pass, so if the query returns several rows
                    // the form shows the last one; an empty result leaves the fields unset.
                    foreach (var item in IncidentActionsList)
                    {
                        IncidentCorrectiveId = Convert.ToInt32(item.Id);
                        CorrectionAction = item.CorrectionAction;
                        EmployeeName = item.EmployeeName;
                        EmployeeId = item.EmployeeId;
                        // Formatted day first with slashes so OnPost can read it back with the
                        // same exact pattern.
                        TargetDate = item.TargetDate.HasValue ? item.TargetDate.Value.ToString("dd/MM/yyyy") : null;
                        StatusId = item.StatusId;

                    }
                    ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any failure while loading, including a bad decoded id in Convert.ToInt32, is
                // shown as a missing record on the Index page.
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // AllowEdit is set in the constructor on every request, so a POST is checked
                // against current rights, not against what the GET showed.
                if (AllowEdit && ValidateforSave())
                {
                    int Result = 0;
                    var IncidentcorrectiveEntity = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction();
                    IncidentcorrectiveEntity.Id = IncidentCorrectiveId;
                    IncidentcorrectiveEntity.CorrectionAction = CorrectionAction;
                    IncidentcorrectiveEntity.EmployeeId = EmployeeId;
                    if (!string.IsNullOrEmpty(TargetDate))
                    {
                        // Tries the dd/MM/yyyy pattern written by OnGet first; if that fails it
                        // falls back to Convert.ToDateTime, which follows the current culture and
                        // throws on text it cannot read, sending control to the catch.
                        IncidentcorrectiveEntity.TargetDate = DateTime.TryParseExact(TargetDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedTargetDate) ? parsedTargetDate : Convert.ToDateTime(TargetDate);
                    }
                    IncidentcorrectiveEntity.StatusId = StatusId;

                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    int? LocationId = SecuritySession.UserProfile.StoreLocationId;
                    Result = await DBObj.InsertOrUpdateIncidentCorrectiveAction(IncidentcorrectiveEntity, OrgId, LocationId, UserId);

                    // A positive result with an existing id counts as a successful update; -1
                    // re-renders the form with an error and a reloaded status list.
                    if (Result > 0 && IncidentcorrectiveEntity.Id > 0)
                    {
                        TempData["Message"] = "Updated Successfully";
                        return RedirectToPage("./Create");
                    }
                    // Other results, or an id of zero, fall through to the redirect below with no
                    // message.
                    if (Result == -1 && IncidentcorrectiveEntity.Id > 0)
                    {
                        TempData["ErrorMessage"] = "Error in Updation";
                        ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);
                        return Page();
                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after a failed validation, an exception or an unmatched result; the id is
            // encoded so that OnGet's Decode restores it, for example IncidentCorrectiveId 0
            // becomes Encode("0").
            return RedirectToPage("./Update", new { ID = LordeFen.Core.Common.Common.Encode(IncidentCorrectiveId.ToString()) });
        }
        /// <summary>
        /// Only the corrective action text is required; the message is put in TempData so it
        /// survives the redirect that follows a false return.
        /// </summary>
        bool ValidateforSave()
        {
            if (string.IsNullOrEmpty(CorrectionAction))
            {
                TempData["ErrorMessage"] = "Please Add Incident Action";
                return false;
            }

            return true;
        }
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                if (AllowDelete && Convert.ToInt32(IncidentCorrectiveId) > 0)
                {
                    int Result = 0;
                    // Deletes by organisation, id and table name through the shared utility, whose
                    // integer result picks the message below.
                    Result = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, IncidentCorrectiveId, "sSafety.tIncidentCorrectiveAction");
                    // 1 means deleted, 0 a failed delete and -101 a row still referenced
                    // elsewhere; any other value leaves no message and just redirects.
                    if (Result == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                        return RedirectToPage("./Create");
                    }
                    else if (Result == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (Result == -101)
                    {
                        TempData["ErrorMessage"] = "Referred Record Can Not be Deleted";
                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            int? OrgId = SecuritySession.UserProfile.OrgId;
            // The status list is reloaded here, but the redirect that follows starts a new
            // request, and OnGet loads the list again.
            ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);
            return RedirectToPage("./Update", new { ID = LordeFen.Core.Common.Common.Encode(IncidentCorrectiveId.ToString()) });

        }
    }
}
