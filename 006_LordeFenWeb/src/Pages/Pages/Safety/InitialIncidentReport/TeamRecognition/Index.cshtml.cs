/*
 * Razor Pages model that shows, saves and deletes the team recognition and lessons learnt text for
 * the incident held in the incident-log session. The constructor reads the create, edit and delete
 * flags for discipline D9 from the session access type. OnGet loads the incident number and any
 * stored record, then narrows those flags depending on whether a record exists. OnPostSaveDetails
 * checks the flag that matches an insert or an update, validates the input, writes through
 * TeamRecognitionAdd and records an audit entry. OnPostDelete removes the row by its decoded id;
 * every handler ends by redirecting to this page with the encoded incident id, except failed
 * validation, which re-renders.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.UtilityBE;
using Serilog;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.TeamRecognition
{
    public class IndexModel : PageModel
    {
       public string ScreenName { get; set; }

        public IConfiguration Configuration { get; }

        public bool AllowCreate { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Connection string options handed to every data-access object that the helper properties
        /// below create.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }
        public TeamRecognitions TeamRecognition { get; set; }

        /// <summary>
        /// Set to "Saved", "Updated" or "Deleted" after a successful operation.
        /// </summary>
        [BindProperty]
        public string CheckForSaved { get; set; }
        /// <summary>
        /// Set to "Hide" whenever OnGet finds a stored record.
        /// </summary>
        [BindProperty]
        public string HideNShow { get; set; }
        /// <summary>
        /// Id of the stored record, posted back from the page; 0 means no record yet, so the save
        /// handler treats any nonzero value as an update.
        /// </summary>
        [BindProperty]
        public int HiddenId { get; set; }

        /// <summary>
        /// Filled from the session in OnGet and posted back, so the post handlers rely on the form
        /// value rather than the session.
        /// </summary>
        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public int hdnAccessTypeId { get; set; }
        [BindProperty]
        public string IncidentNo { get; set; }

        /// <summary>
        /// Required for model binding; Validate below repeats the empty check and sets the error
        /// message shown to the user.
        /// </summary>
        [BindProperty]

        [Required]
        public string TeamRecognitions { get; set; }

        [BindProperty]

        public string LessonsLearnt { get; set; }

        /// <summary>
        /// Builds a new data-access object on every access instead of caching one.
        /// </summary>
        private TeamRecognitionDB _TeamRecognitionDB
        {
            get { return new TeamRecognitionDB(strConnectionString); }
        }
        //For getting permission according to logged-in user
        private InitialIncidentLogDB InitialIncidentLog
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }
        /// <summary>
        /// Also builds a fresh instance per access; used only by the delete handler.
        /// </summary>
        public CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }

        /// <summary>
        /// GetPermission runs here, so the three flags are set before any handler executes; on
        /// posts they are recomputed from the session because they are not bound.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Team Recognition";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
            GetPermission();
        }

        //Get permission according to logged-in user
        private void GetPermission()
        {
            // All three calls use the same discipline and session access type and differ only in
            // the permission type.
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(Disciplines.D9, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(Disciplines.D9, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(Disciplines.D9, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // Without an active incident-log session there is no incident to work on, so the
                // user is sent back to the incident log list.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }

                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                // When the session holds no incident id, nothing is loaded and the flags keep the
                // values set in the constructor.
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    CommonIncidentTeamFormation CommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await CommonIncidentTeamFormation.LoadIncidentNo(IncidentId, SecuritySession.UserProfile.OrgId);

                    TeamRecognitions TeamRecognitionObj = new TeamRecognitions();
                    TeamRecognitionObj.IncidentId = IncidentId;
                    // The lookup takes an object carrying only IncidentId and returns the stored
                    // record for that incident, or null.
                    TeamRecognitionObj = await _TeamRecognitionDB.TeamRecognitionGet(TeamRecognitionObj, SecuritySession.UserProfile.OrgId);

                    if (TeamRecognitionObj != null)
                    {
                        HiddenId = TeamRecognitionObj.Id;
                        HideNShow = "Hide";

                        // One record per incident: once one exists (e.g. Id 7), create is turned
                        // off and only edit or delete stay possible.
                        if (TeamRecognitionObj.Id > 0)
                        {
                            AllowCreate = false;
                        }

                        // A returned object with Id 0 means nothing is stored yet, so there is
                        // nothing to edit or delete.
                        if (TeamRecognitionObj.Id == 0)
                        {
                             AllowEdit = false;
                            AllowDelete = false;
                        }

                        LessonsLearnt = TeamRecognitionObj.LessonsLearnt;
                        TeamRecognitions = TeamRecognitionObj.TeamRecognition;
                    }
                    else
                    {
                        // No record at all is handled the same as Id 0.
                        AllowEdit = false;
                        AllowDelete = false;
                    }
                }

            }
            catch (Exception ex)
            {
                // Load errors are logged and reported through TempData, but the page still renders
                // with whatever was set before the failure.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        public async Task<IActionResult> OnPostSaveDetails()
        {
            int result = 0;
            try
            {
                // The flag checked depends on the operation: HiddenId 7 needs AllowEdit, while
                // HiddenId 0 needs AllowCreate.
                if (HiddenId != 0 ? !AllowEdit : !AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to save this record";
                    return RedirectToPage("./Index", new { Id = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()) });
                }

                if (Validate())
                {
                    TeamRecognitions TeamRecognitionsObj = new TeamRecognitions();

                    // Leaving Id at 0 makes TeamRecognitionAdd insert; a nonzero Id makes it
                    // update that row.
                    if (HiddenId != 0)
                    {
                        TeamRecognitionsObj.Id = HiddenId;
                    }

                    TeamRecognitionsObj.IncidentId = IncidentId;
                    TeamRecognitionsObj.TeamRecognition = TeamRecognitions;
                    TeamRecognitionsObj.LessonsLearnt = LessonsLearnt;

                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                    // A result above 0 counts as success; on insert the audit entry below logs
                    // this result as the record id.
                    result = await _TeamRecognitionDB.TeamRecognitionAdd(TeamRecognitionsObj, OrgId, StoreLocationId, UserId);

                    // The audit entry and the success message are written only when the user
                    // profile has a session id.
                    if (result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        // Id is still 0 here only for an insert, which selects the "Save" audit
                        // action instead of "Update".
                        if (TeamRecognitionsObj.Id == 0)
                        {

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId?.ToString(), (int)AuditLogConstants.Enums.Screens.TeamRecognition, "Save", 0, "Id-" + result.ToString() + " IncidentId-" + TeamRecognitionsObj.IncidentId.ToString(), (int)AuditLogConstants.Enums.AuditActivityType.IncidentLog, (int)AuditLogConstants.Enums.Modules.Safety, false, false);


                            TempData["Message"] = "Saved Successfully";
                            CheckForSaved = "Saved";

                        }
                        else
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId?.ToString(), (int)AuditLogConstants.Enums.Screens.TeamRecognition, "Update", 0, "Id-" + TeamRecognitionsObj.Id.ToString() + " IncidentId-" + TeamRecognitionsObj.IncidentId.ToString(), (int)AuditLogConstants.Enums.AuditActivityType.IncidentLog, (int)AuditLogConstants.Enums.Modules.Safety, false, false);

                            TempData["Message"] = "Updated Successfully";
                            CheckForSaved = "Updated";
                        }
                    }
                }
                else
                {
                    // On failed validation the incident number is read again before the page is
                    // rendered with the posted values.
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    CommonIncidentTeamFormation CommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await CommonIncidentTeamFormation.LoadIncidentNo(IncidentId, OrgId);
                    return Page();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Success and exceptions both land here; the incident id is encoded before it goes
            // into the route value.
            return RedirectToPage("./Index", new { Id = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()) });
        }

        private bool Validate()
        {
            // Only null or empty text fails; whitespace-only text passes.
            if (TeamRecognitions == "" || TeamRecognitions == null)
            {
                TempData["ErrorMessage"] = "Please enter Team Recognition";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Id arrives encoded and is decoded below before use.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                // AllowDelete comes from the constructor's session lookup, not from the OnGet
                // narrowing.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                    return RedirectToPage("./Index", new { Id = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()) });
                }

                // If the decoded value is not a positive number, nothing is deleted and the
                // handler redirects without a message.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0)
                {
                    // The generic delete takes the org id, the row id and the fully qualified
                    // table name.
                    long DeleteResult = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt64(Id), "sSafety.tIncidentTeamRecognition");

                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        // Result 1 means deleted, 0 shows a generic error, -101 shows the "record
                        // referred" message; any other value sets no message.
                        if (DeleteResult == 1)
                        {
                            // This audit text also includes IncidentNo, which comes only from the
                            // posted form value.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId?.ToString(), (int)AuditLogConstants.Enums.Screens.TeamRecognition, "Delete", 0, "Id-" + Id + ", IncidentId-" + IncidentId.ToString() + ", IncidentNo-" + IncidentNo, (int)AuditLogConstants.Enums.AuditActivityType.IncidentLog, (int)AuditLogConstants.Enums.Modules.Safety, false, false);

                            TempData["Message"] = "Deleted Successfully";
                            CheckForSaved = "Deleted";
                        }
                        else if (DeleteResult == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Deletion";
                        }
                        else if (DeleteResult == -101)
                        {
                            TempData["ErrorMessage"] = "Record referred can not be deleted";
                        }

                    }


                }
            }
            catch (Exception dEx)
            {
                // Delete exceptions are only logged; unlike save, no error message is placed in
                // TempData.
                Log.Error(dEx, dEx.Message);
            }
            return RedirectToPage("./Index", new { Id = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()) });
        }

    }
}
