/*
 * Razor page model for viewing, editing and deleting one corrective-action validation record that
 * belongs to the incident held in session. The constructor sets edit and delete permission flags
 * before any handler runs. OnGet decodes the route id and redirects to the incident log when no
 * incident session is active. It then loads the incident number, fetches the record, copies it
 * into the bound properties and fills the status and employee dropdowns. OnPost saves edits and
 * OnPostDelete removes the record. When neither reaches its success or error branch, each
 * redirects back to this page with the id re-encoded.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.CorrectiveActionValidation
{
    public class UpdateModel : PageModel
    {
        /// <summary>
        /// Shared by every database helper below, each of which is built from it on access.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int CorrectiveActionValidationId { get; set; }
        [BindProperty]
        public int IncidentId { get; set; }
        [BindProperty]
        public string IncidentNo { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public string VerificationDate { get; set; }
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeName { get; set; }
        [BindProperty]
        public List<Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation> CorrectiveActionValidationList { get; set; }
        /// <summary>
        /// Expression-bodied, so each access creates a new InitialIncidentLogDB rather than reusing
        /// one.
        /// </summary>
        private InitialIncidentLogDB InitialIncidentLog => new InitialIncidentLogDB(strConnectionString);

        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            try
            {
                strConnectionString = _strConnectionString;
                Configuration = configuration;
                ScreenName = "Implement Corrective Action";
                // Runs in the constructor so the flags exist before any handler. If it throws, the
                // error is only logged and both flags stay false, so both post handlers skip their
                // work and just redirect.
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            // Both flags are read for discipline D7 against the access type stored in the incident
            // log session, one for Update and one for Delete.
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D7, Core.Framework.BaseFrameworkBE.PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D7, Core.Framework.BaseFrameworkBE.PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }

        private CommonUtilityDB commonUtilityDB => new CommonUtilityDB(strConnectionString);

        private CorrectiveActionValidationDB DBObj => new CorrectiveActionValidationDB(strConnectionString);
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The id arrives encoded and is decoded before any numeric check. This pairs with
                // the Encode calls in the post handlers' redirects.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (InitialIncidentLog.CheckIfIncidentLogSessionActive() == false)
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // The incident comes from session, not from the route, so the record is always
                // looked up within the active incident.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                CommonIncidentTeamFormation objCommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                int? OrgId = SecuritySession.UserProfile.OrgId;
                IncidentNo = await objCommonIncidentTeamFormation.LoadIncidentNo(Convert.ToInt32(IncidentId), OrgId);
                // Both ids must be positive. Otherwise the page renders with no record data and
                // empty dropdowns.
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation _CorrectiveValidationEntity = new Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation();
                    _CorrectiveValidationEntity.Id = Convert.ToInt32(Id);
                    _CorrectiveValidationEntity.IncidentId = IncidentId;
                    // BindProperty does not bind on GET by default, so these properties still hold
                    // their defaults here. The entity therefore gets an empty remark, zero ids and
                    // DateTime.MinValue dates.
                    _CorrectiveValidationEntity.Remarks = Remark ?? "";
                    _CorrectiveValidationEntity.EmployeeId = EmployeeId > 0 ? EmployeeId : 0;
                    _CorrectiveValidationEntity.FromDate = FromDate == null ? DateTime.MinValue : Convert.ToDateTime(FromDate);
                    _CorrectiveValidationEntity.ToDate = ToDate == null ? DateTime.MinValue : Convert.ToDateTime(ToDate);
                    _CorrectiveValidationEntity.StatusId = StatusId > 0 ? StatusId : 0;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    CorrectiveActionValidationList = await DBObj.GetCorrectiveActionValidationData(_CorrectiveValidationEntity, OrgId, StoreLocationId);
                    // If several rows come back, the last one's values win. If none come back, the
                    // properties keep their defaults.
                    foreach (var item in CorrectiveActionValidationList)
                    {
                        CorrectiveActionValidationId = Convert.ToInt32(item.Id);
                        EmployeeId = item.EmployeeId;
                        StatusId = item.StatusId;
                        // Written day-first as dd/MM/yyyy, or left null when the record has no
                        // verified date.
                        VerificationDate = item.VarifiedDate.HasValue ? item.VarifiedDate.Value.ToString("dd/MM/yyyy") : null;
                        Remark = item.Remarks;
                    }
                    ddlStatus = await DBObj.LoadDropDownsStatus();
                    ddlEmployeeName = await DBObj.LoadDropDownsEmployee(OrgId);
                }
                return Page();
            }
            catch (Exception ex)
            {
                // Any failure, including an undecodable id or an unconvertible value, sends the
                // user to Index with a not-found message.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }

        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Short-circuit order means ValidateforSave, and its error message, only runs when
                // edit permission is granted.
                if (AllowEdit && ValidateforSave())
                {
                    int retval = 0;
                    Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation CorrectiveValidationEntity = new Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation();
                    CorrectiveValidationEntity.Id = CorrectiveActionValidationId;
                    CorrectiveValidationEntity.Remarks = Remark ?? "";
                    CorrectiveValidationEntity.EmployeeId = EmployeeId;
                    // An empty date leaves VarifiedDate unset instead of failing conversion.
                    if (!string.IsNullOrEmpty(VerificationDate))
                    {
                        CorrectiveValidationEntity.VarifiedDate = Convert.ToDateTime(VerificationDate);
                    }
                    CorrectiveValidationEntity.StatusId = StatusId;
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    var result = await DBObj.InsertOrUpdateCorrectiveActionValidation(CorrectiveValidationEntity, OrgId, UserId, StoreLocationId);
                    retval = result;
                    // Only a positive result with an existing id counts as success and goes to
                    // Create. A result of -1 re-renders this page, so the dropdowns must be
                    // reloaded first. Any other code falls through to the final redirect.
                    if (retval > 0 && CorrectiveValidationEntity.Id > 0)
                    {

                        TempData["Message"] = "Updated Successfully";
                        return RedirectToPage("./Create");
                    }
                    else if (retval == -1 && CorrectiveValidationEntity.Id > 0)
                    {
                        TempData["ErrorMessage"] = "Error in Updation";
                        ddlStatus = await DBObj.LoadDropDownsStatus();
                        ddlEmployeeName = await DBObj.LoadDropDownsEmployee(OrgId);
                        return Page();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached on missing permission, failed validation, an unmatched return code or an
            // exception. The id is re-encoded so OnGet's Decode can read it back.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CorrectiveActionValidationId.ToString()) });
        }
        /// <summary>
        /// An employee is the only required field. The message goes to TempData so it survives the
        /// redirect that follows a failed check.
        /// </summary>
        private bool ValidateforSave()
        {
            if (EmployeeId <= 0)
            {
                TempData["ErrorMessage"] = "Please Select Verified Employee";
                return false;
            }
            return true;
        }
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                // Delete needs both the permission flag and a positive bound id. With an id of 0
                // nothing is attempted.
                if (AllowDelete && Convert.ToInt32(CorrectiveActionValidationId) > 0)
                {
                    int _retVal = 0;

                    // Deletion goes through the shared utility helper, which takes the org id, the
                    // record id and the name of the table to delete from.
                    var result = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, CorrectiveActionValidationId, "sSafety.tIncidentVerificationTeam");
                    _retVal = result;
                    // A result of 1 is success and leaves for Create, 0 is a general failure and
                    // -101 means other records refer to this one. Any other code sets no message
                    // and falls through to the redirect.
                    if (_retVal == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                        return RedirectToPage("./Create");
                    }
                    else if (_retVal == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (_retVal == -101)
                    {
                        TempData["ErrorMessage"] = "Referred Record Can Not be Deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            ddlStatus = await DBObj.LoadDropDownsStatus();
            int? OrgId = SecuritySession.UserProfile.OrgId;
            ddlEmployeeName = await DBObj.LoadDropDownsEmployee(OrgId);
            // Every path except a successful delete returns here, with the id encoded the same way
            // as in OnPost.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CorrectiveActionValidationId.ToString()) });
        }
    }
}
