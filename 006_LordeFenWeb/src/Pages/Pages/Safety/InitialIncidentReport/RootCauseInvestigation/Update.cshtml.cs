/*
 * Edits one root cause investigation of the incident held in the incident log session. The
 * constructor computes the edit and delete flags, and OnGet decodes the record id and fills the
 * bound fields from the stored record. OnPostSaveDetails writes the bound fields back when editing
 * is allowed and a probable cause is given. It then redirects to this page with the ids encoded
 * again so the record reloads. OnPostDelete removes the record and sends the user to the Create
 * page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.RootCauseInvestigation
{
    public class UpdateModel : PageModel
    {
        public string ScreenName { get; set; }

        public IConfiguration Configuration { get; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        public IOptions<ConnectionStrings> strConnectionString { get; }
        [BindProperty]
        public int HdnId { get; set; }
        [BindProperty]
        public int IncidentId { get; set; }
        [BindProperty]
        public string IncidentNo { get; set; } = null;
        [BindProperty]
        public string ProbableCause { get; set; } = null;
        [BindProperty]
        public string HowOccurred { get; set; } = null;
        [BindProperty]
        public string HowNotIdentified { get; set; } = null;
        /// <summary>
        /// Nullable so a stored order index of 0 can be shown as an empty field.
        /// </summary>
        [BindProperty]
        public int? OrderIndex { get; set; } = null;

        /// <summary>
        /// Each access creates a new helper from the injected connection strings.
        /// </summary>
        private RootCauseInvestigationDB _RootCauseInvestigationDB => new(strConnectionString);
        private InitialIncidentLogDB InitialIncidentLog => new InitialIncidentLogDB(strConnectionString);
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Root Cause Investigation";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
            GetPermission();
        }

        /// <summary>
        /// Called only from the constructor, so AllowEdit and AllowDelete are fixed for the request
        /// from the session access type at construction. The post handlers use these values as they
        /// are.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D4, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D4, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }
        public async Task<IActionResult> OnGet(string Id, string IncidentIdr)
        {
            try
            {
                // The record id arrives encoded and is decoded before the session check. The
                // incident id comes from the session, not the query.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                // Nothing is loaded unless both the decoded record id and the session incident id
                // are above zero; otherwise the page renders with empty fields.
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    // HdnId keeps the decoded id, so the form posts it back to OnPostSaveDetails
                    // as the record to update.
                    HdnId = Convert.ToInt32(Id);
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    CommonIncidentTeamFormation CommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await CommonIncidentTeamFormation.LoadIncidentNo(Convert.ToInt32(IncidentId), OrgId);
                    Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation RootCauseInvestigation = new()
                    {
                        Id = Convert.ToInt32(Id),
                        IncidentId = Convert.ToInt32(IncidentId)
                    };
                    RootCauseInvestigation = await _RootCauseInvestigationDB.RootCauseInvestigationDetailGet(RootCauseInvestigation, OrgId);
                    if (RootCauseInvestigation != null)
                    {
                        ProbableCause = RootCauseInvestigation.ProbableCause;
                        HowOccurred = RootCauseInvestigation.HowOccurred;
                        HowNotIdentified = RootCauseInvestigation.HowNotIdentified;
                        // Example: a stored order index of 0 becomes null and 5 stays 5.
                        OrderIndex = RootCauseInvestigation.OrderIndex == 0 ? null : RootCauseInvestigation.OrderIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                // Load errors are logged and shown through TempData while the page still renders.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        public async Task<IActionResult> OnPostSaveDetails()
        {
            try
            {
                // Both conditions must hold. Without AllowEdit nothing is saved and no message is
                // set, while a failed ValidateforSave leaves its own message in TempData. Either
                // way the handler falls through to the redirect below.
                if (AllowEdit && ValidateforSave())
                {
                    Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation RootCauseInvestigation = new Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation();
                    List<Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation> RootCauseInvestigations = new List<Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation>();
                    if (!string.IsNullOrEmpty(HdnId.ToString()))
                    {
                        RootCauseInvestigation.Id = HdnId;
                    }
                    RootCauseInvestigation.IncidentId = IncidentId;
                    RootCauseInvestigation.ProbableCause = ProbableCause;
                    RootCauseInvestigation.HowOccurred = HowOccurred;
                    RootCauseInvestigation.HowNotIdentified = HowNotIdentified;
                    RootCauseInvestigation.OrderIndex = OrderIndex;
                    RootCauseInvestigation.OrgId = SecuritySession.UserProfile.OrgId;
                    RootCauseInvestigation.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    RootCauseInvestigation.IsObsolete = false;
                    RootCauseInvestigation.CreatedUserId = SecuritySession.UserProfile.UserId;
                    RootCauseInvestigation.CreatedDateTime = DateTime.Now;
                    // Wrapped in a one-item list because RootCauseInvestigationAdd takes a list.
                    RootCauseInvestigations.Add(RootCauseInvestigation);
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    // When Id is 0, the returned responce is logged as the new record id.
                    var responce = await _RootCauseInvestigationDB.RootCauseInvestigationAdd(RootCauseInvestigations, OrgId, UserId);
                    // The message and audit entry need a session id in the user profile. Without
                    // one the save still runs but nothing is reported.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        if (RootCauseInvestigation.Id == 0)
                        {
                            TempData["Message"] = "Save Successfully";
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                            (int)ResourceNames.Safety_RootCauseInvestigation,
                            "Save", 0, "Id-" + responce + " IncidentId-" + RootCauseInvestigation.IncidentId.ToString(), (int)ActivityLogActivityTypes.Safety_InitialIncidentReportOthers, (int)ScreenSections.Safety_InitialIncidentReport_OtherMain, false, false);
                        }
                        else
                        {
                            TempData["Message"] = "Updated Successfully";
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                            (int)ResourceNames.Safety_RootCauseInvestigation,
                            "Update", 0, "Id-" + RootCauseInvestigation.Id.ToString() + " IncidentId-" + RootCauseInvestigation.IncidentId.ToString(), (int)ActivityLogActivityTypes.Safety_InitialIncidentReportOthers, (int)ScreenSections.Safety_InitialIncidentReport_OtherMain, false, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            // Redirects to this page with HdnId and IncidentId encoded again, so OnGet decodes the
            // id and reloads the record just saved. Redirecting also stops a refresh from
            // repeating the post.
            return RedirectToPage("Update", new { Id = LordeFen.Core.Common.Common.Encode(HdnId.ToString()), IncidentIdr = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()) });
        }
        /// <summary>
        /// Only ProbableCause is required; a null or empty value stops the save with a prompt in
        /// TempData.
        /// </summary>
        private bool ValidateforSave()
        {
            if (string.IsNullOrEmpty(ProbableCause))
            {
                TempData["ErrorMessage"] = "Please enter probable cause";
                return false;
            }
            return true;
        }

        public async Task<IActionResult> OnPostDelete(string Id, string IncidentIdr)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                IncidentIdr = LordeFen.Core.Common.Common.Decode(IncidentIdr);
                // Permission and both decoded ids are checked together. If any check fails, the
                // handler redirects to Create without a message.
                if (AllowDelete && LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentIdr) > 0)
                {
                    HdnId = Convert.ToInt32(Id);
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    // The delete uses only the record id and org id. The IncidentId and IncidentNo
                    // in the audit text are whatever the form posted.
                    var result = await _RootCauseInvestigationDB.RootCauseInvestigationDelete(HdnId, OrgId);
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        // Result codes: 1 means deleted and audited, 0 means the delete failed,
                        // and -101 means the record is still referenced. Any other value leaves no
                        // message.
                        if (result == 1)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                            (int)ResourceNames.Safety_RootCauseInvestigation,
                            "Delete", 0, "Id-" + Id + ", IncidentId-" + IncidentId.ToString() + ", IncidentNo-" + IncidentNo, (int)ActivityLogActivityTypes.Safety_InitialIncidentReportOthers, (int)ScreenSections.Safety_InitialIncidentReport_OtherMain, false, false);
                            TempData["Message"] = "Deleted Successfully";
                        }
                        else if (result == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Deletion";
                        }
                        else if (result == -101)
                        {
                            TempData["ErrorMessage"] = "Record referred can not be deleted";
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the user is redirected with no error message.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Every outcome, including a refused or failed delete, lands on the Create page.
            return RedirectToPage("./Create");
        }
    }
}
