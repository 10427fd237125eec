/*
 * Lists the root cause investigations of the current incident and handles their save and delete
 * posts. OnGet can first fill the edit fields from an encoded record id through GetRecordDetail.
 * It then resolves the access type, loads the incident number and the investigation list for the
 * incident id held in the session, and finally computes the create, edit and delete flags. The
 * constructor does not compute permissions, so both post handlers call GetPermission themselves
 * before checking the flags. Every handler ends on the page or a redirect to Index, with outcome
 * text carried in TempData.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Serilog;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.RootCauseInvestigation
{
    public class IndexModel : PageModel
    {
        public string ScreenName { get; set; }

        [BindProperty]
        public int HdnId { get; set; }
        /// <summary>
        /// Access type resolved in OnGet. It is the decoded query value, or the incident log
        /// session value when CheckNullInt of the query value gives zero.
        /// </summary>
        [BindProperty]
        public int hdnAccessType { get; private set; }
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
        /// Nullable so that a stored order index of zero can be shown as an empty field, as
        /// GetRecordDetail does.
        /// </summary>
        [BindProperty]
        public int? OrderIndex { get; set; } = null;

        public IConfiguration Configuration { get; }

        public IOptions<ConnectionStrings> strConnectionString { get; }

        public List<Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation> RootCauseInvestigationsList { get; set; }

        /// <summary>
        /// Expression-bodied members: every use constructs a fresh helper from strConnectionString,
        /// so no state is kept between calls within a request.
        /// </summary>
        private RootCauseInvestigationDB _RootCauseInvestigationDB => new(strConnectionString);
        private InitialIncidentLogDB InitialIncidentLog => new InitialIncidentLogDB(strConnectionString);
        public CommonUtilityDB commonUtilityDB => new CommonUtilityDB(strConnectionString);

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Root Cause Investigation";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Reads the create, update and delete discipline permissions for the session access type.
        /// The flags start false on every new page model because the constructor never sets them,
        /// so this must run in OnGet and again at the start of each post handler.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D4, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D4, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D4, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }
        public async Task<IActionResult> OnGet(string id, string accesstype, string IncidentIdr)
        {
            try
            {
                // When IncidentIdr is supplied, the record named by id is loaded into the bound
                // fields first, so the page opens with that record ready to edit.
                if (IncidentIdr != null)
                {
                    await GetRecordDetail(id, IncidentIdr);
                }
                // The active-session check applies only when both id and accesstype are empty; a
                // link carrying either one skips the redirect to the incident log list.
                if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(accesstype))
                {
                    if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                    {
                        return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                    }
                }
                // Example: with no accesstype, CheckNullInt gives 0 and the session access type is
                // used as text; otherwise the value is decoded. Convert.ToInt32 throws on
                // non-numeric text, which ends in the catch block with the load error message.
                if (LordeFen.Core.Common.Common.CheckNullInt(accesstype) == 0)
                {
                    accesstype = InitialIncidentLogSession.IncidentLog_AccessType.ToString();
                }
                else
                {
                    accesstype = LordeFen.Core.Common.Common.Decode(accesstype);
                }
                hdnAccessType = Convert.ToInt32(accesstype);

                // IncidentId is taken from the session here, replacing any value GetRecordDetail
                // set from IncidentIdr, so the list below belongs to the session incident.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? IncidentLog_AccessType = InitialIncidentLogSession.IncidentLog_AccessType;
                int? EmployeeJobTitleId = SecuritySession.UserProfile.EmployeeJobTitleId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    CommonIncidentTeamFormation CommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await CommonIncidentTeamFormation.LoadIncidentNo(IncidentId, OrgId);
                    Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation RootCauseInvestigation = new()
                    {
                        IncidentId = IncidentId
                    };
                    RootCauseInvestigationsList = await _RootCauseInvestigationDB.RootCauseInvestigationGet(RootCauseInvestigation, OrgId);
                }
                // Awaited before GetPermission, so the discipline checks run only after the user's
                // safety permissions for this incident context have been requested.
                await InitialIncidentLog.GetInitialIncidentSafetyPermissions(UserId, IncidentLog_AccessType, EmployeeJobTitleId, OrgId, StoreLocationId);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        /// <summary>
        /// Both ids must decode to positive numbers before anything is read; otherwise the bound
        /// fields keep their defaults. Errors are logged and reported through TempData without
        /// stopping OnGet.
        /// </summary>
        private async Task<IActionResult> GetRecordDetail(string Id, string IncidentIdr)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                IncidentIdr = LordeFen.Core.Common.Common.Decode(IncidentIdr);
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentIdr) > 0)
                {
                    HdnId = Convert.ToInt32(Id);
                    IncidentId = Convert.ToInt32(IncidentIdr);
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
                        // A stored order index of 0 is shown as an empty field. For example, 0
                        // becomes null while 3 stays 3.
                        OrderIndex = RootCauseInvestigation.OrderIndex == 0 ? null : RootCauseInvestigation.OrderIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        public async Task<IActionResult> OnPostSaveDetails()
        {
            try
            {
                GetPermission();
                // An HdnId of 0 means a new record and needs AllowCreate; any other value is an
                // edit and needs AllowEdit. Example: HdnId 12 with AllowEdit false redirects with
                // the permission message and saves nothing.
                if ((HdnId == 0 && !AllowCreate) || (HdnId != 0 && !AllowEdit))
                {
                    TempData["ErrorMessage"] = "You do not have permission to perform this action";
                    return RedirectToPage("./Index");
                }
                if (ValidateforSave())
                {
                    Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation RootCauseInvestigation = new Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation();
                    // The data layer takes a list, so the single record is wrapped in a one-item
                    // list.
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
                    // The created user and time are set on every save, whether HdnId is zero or
                    // not.
                    RootCauseInvestigation.CreatedUserId = SecuritySession.UserProfile.UserId;
                    RootCauseInvestigation.CreatedDateTime = DateTime.Now;
                    RootCauseInvestigations.Add(RootCauseInvestigation);
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    // For an insert, responce is written into the audit text as the record id.
                    var responce = await _RootCauseInvestigationDB.RootCauseInvestigationAdd(RootCauseInvestigations, OrgId, UserId);
                    // The success message and audit entry are written only when the user profile
                    // has a session id. Without one, the save still happens but nothing is
                    // reported.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        // Id still holds the posted HdnId, so 0 marks an insert logged as Save and
                        // any other value an update logged as Update.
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
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            // Redirecting after the post keeps a browser refresh from repeating the save, and
            // TempData carries the message across the redirect.
            return RedirectToPage("./Index");
        }
        private bool ValidateforSave()
        {
            return true;
        }

        public async Task<IActionResult> OnPostDelete(string Id, string IncidentIdr)
        {
            try
            {
                GetPermission();
                // Delete needs AllowDelete for any record. The ids arrive encoded and are decoded
                // before being checked.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to perform this action";
                    return RedirectToPage("./Index");
                }
                Id = LordeFen.Core.Common.Common.Decode(Id);
                IncidentIdr = LordeFen.Core.Common.Common.Decode(IncidentIdr);
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentIdr) > 0)
                {
                    HdnId = Convert.ToInt32(Id);
                    IncidentId = Convert.ToInt32(IncidentIdr);
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    // Only the decoded record id and the org id reach the delete call. The decoded
                    // incident id serves the positive check and the audit text.
                    var result = await _RootCauseInvestigationDB.RootCauseInvestigationDelete(HdnId, OrgId);
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        // Result codes: 1 means deleted, which is audited and shown as success; 0
                        // means the delete failed; -101 means the record is referenced elsewhere.
                        // Any other value leaves no message.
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
                // Failures are only logged here, so the user gets the redirect without an error
                // message.
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }
    }
}
