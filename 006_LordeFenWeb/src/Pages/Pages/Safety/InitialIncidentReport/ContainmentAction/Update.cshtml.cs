/*
 * Razor page model for viewing, editing and deleting one containment action of the incident held
 * in the session. Each action has one detail row, which holds location, implementation,
 * responsible employee, status and target date. OnGet loads the action and its detail into bound
 * properties, and OnPostSaveDetails reads them back to write both through a single
 * ContainmentActionAdd call. The constructor fetches edit and delete permissions before any
 * handler runs, and the save and delete handlers refuse to act without them. Audit entries and the
 * success message are written only when the user profile has a session id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

using ContainmentActionDetail = LordeFen.Core.Business.Safety.InitialIncidentReportBE.ContainmentActionDetail;
using InitialIncidentLogEnums = LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.ContainmentAction
{
    using ContainmentAction = LordeFen.Core.Business.Safety.InitialIncidentReportBE.ContainmentAction;

    /// <summary>
    /// The session incident id, not a value posted by the form, decides which incident every
    /// handler works on.
    /// </summary>
    public class UpdateModel : PageModel
    {
        public string       ScreenName  { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Set once in the constructor from the incident log permissions for discipline D3;
        /// OnPostSaveDetails checks it before writing.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public IOptions<ConnectionStrings> strConnectionString { get; }
        /// <summary>
        /// HdnId carries the action id through the form; 0 means there is no existing action.
        /// </summary>
        [BindProperty]
        public int HdnId { get; set; }
        /// <summary>
        /// Filled from the stored detail on load and refreshed from the store again on save.
        /// </summary>
        [BindProperty]
        public int HdnDetailId { get; set; }
        [BindProperty]
        public int IncidentId { get; set; }
        [BindProperty]
        public string IncidentNo { get; set; }
        [BindProperty]
        [Required]
        public string ActionDescription { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public string LocationName { get; set; }
        [BindProperty]
        public long ResponsibleEmployeeId { get; set; }
        [BindProperty]
        [Required]
        public string ResponsibleEmployeeCode { get; set; }
        [BindProperty]
        public string ResponsibleEmployeeName { get; set; }
        /// <summary>
        /// Held as text: an empty string here stands for the stored 1900-01-01 placeholder.
        /// </summary>
        [BindProperty]
        public string TargetDate { get; set; }
        [BindProperty]
        public string Implementation { get; set; }
        [BindProperty]
        [Required]
        public int StatusId { get; set; }
        [BindProperty]
        public List<SelectListItem> StatusList { get; set; }
        [BindProperty]
        public ContainmentAction ContainmentAction { get; set; }
        /// <summary>
        /// A new data-access object is built on every read of this property, so calls share no
        /// state.
        /// </summary>
        private ContainmentActionDB _ContainmentActionDB { get => new ContainmentActionDB(strConnectionString); }
        private InitialIncidentLogDB InitialIncidentLog { get => new InitialIncidentLogDB(strConnectionString); }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Containment Action";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
            GetPermission();
        }
        /// <summary>
        /// Both flags come from the discipline D3 permission check against the access type stored
        /// in the incident log session; AllowCreate is left unset here.
        /// </summary>
        public void GetPermission()
        {
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D3, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D3, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }
        /// <summary>
        /// Only Id is used here; IncidentIdr is accepted but not read, and the incident comes from
        /// the session.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id, string IncidentIdr)
        {
            try
            {
                // The id arrives encoded in the query string and must be decoded before the
                // numeric check.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // Without an active incident log session there is no incident to attach to, so the
                // user is sent back to the log list.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index", new { });
                }

                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                
                // Nothing is loaded unless both ids are positive; the page then renders with empty
                // fields and no status options.
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    HdnId = Convert.ToInt32(Id);
                    StatusList = await GetStatusList();

                    var IncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                    var OrgId = (int?)SecuritySession.UserProfile.OrgId;
                    IncidentNo = await IncidentTeamFormation.LoadIncidentNo(Convert.ToInt32(IncidentId), OrgId);

                    var ContainmentActionItem = new ContainmentAction();
                    ContainmentActionItem.Id = Convert.ToInt32(Id);
                    ContainmentActionItem.IncidentId = Convert.ToInt32(IncidentId);
                    
                    // The lookup returns a list, so the requested action is picked out by id and
                    // may be absent, leaving the fields blank.
                    var ContainmentAction = await _ContainmentActionDB.ContainmentActionGet(ContainmentActionItem, OrgId);
                    var SelectContainmentAction = ContainmentAction.FirstOrDefault(x => x.Id == HdnId);

                    if (SelectContainmentAction != null)
                    {
                        // Only the first detail of the action is shown; its Id is kept in
                        // HdnDetailId.
                        var GetContainmentActionDetail = await _ContainmentActionDB.ContainmentActionDetailGet(SelectContainmentAction, OrgId);
                        ActionDescription = SelectContainmentAction.ActionDescription;

                        HdnDetailId = GetContainmentActionDetail.Id;
                        LocationName = GetContainmentActionDetail.LocationName;
                        Implementation = GetContainmentActionDetail.Implementation;
                        ResponsibleEmployeeId = GetContainmentActionDetail.ResponsibleEmployeeId;
                        ResponsibleEmployeeCode = GetContainmentActionDetail.ResponsibleEmployeeCode;
                        ResponsibleEmployeeName = GetContainmentActionDetail.ResponsibleEmployeeName;
                        StatusId = GetContainmentActionDetail.StatusId;
                        // The store uses 1900-01-01 as the no-date value. For example, a stored
                        // 1900-01-01 shows as an empty box, while 2024-03-05 shows as
                        // "05/03/2024".
                        TargetDate = GetContainmentActionDetail.TargetDate.ToString("dd/MM/yyyy") == "01/01/1900" ? "" : GetContainmentActionDetail.TargetDate.ToString("dd/MM/yyyy");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure still renders the page with whatever fields were set before the
                // exception, plus an error message.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        
        /// <summary>
        /// Named page handler returning the employee lookup as JSON; on failure it returns an empty
        /// JSON string instead of an error status.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            try
            {
                var Result = await _ContainmentActionDB.GetEmployeeDetails(EmployeeCode);
                return Result;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Swallows errors and returns an empty list, so callers always get a non-null list to bind
        /// to the status dropdown.
        /// </summary>
        public async Task<List<SelectListItem>> GetStatusList()
        {
            var StatusList = new List<SelectListItem>();
            try
            {
                StatusList = await _ContainmentActionDB.GetStatusList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
            }
            return StatusList;
        }
        /// <summary>
        /// Saves both a new action and an edit of an existing one: HdnId 0 inserts, a positive
        /// HdnId updates that action.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDetails()
        {
            try
            {
                int Result = 0;
                // The incident is taken from the session, so a posted IncidentId has no effect on
                // where the action is saved.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                // Validate runs only when AllowEdit is true, so a user without rights gets the
                // page back with no validation message.
                if (AllowEdit && Validate())
                {
                    // If Validate passes but ModelState fails, nothing is saved and the handler
                    // falls through to the redirect with no message.
                    if (ModelState.IsValid)
                    {
                        var OrgId = (int?)SecuritySession.UserProfile.OrgId;
                        if (HdnId > 0)
                        {
                            var ExistingItem = new ContainmentAction();
                            ExistingItem.Id = HdnId;
                            ExistingItem.IncidentId = IncidentId;
                            // For an update, the action is re-read by id and session incident. An
                            // id that does not belong to this incident and organisation stops the
                            // save.
                            var ExistingList = await _ContainmentActionDB.ContainmentActionGet(ExistingItem, OrgId);
                            var Existing = ExistingList?.FirstOrDefault(x => x.Id == HdnId);
                            if (Existing == null)
                            {
                                TempData["ErrorMessage"] = "Error On Saving Data";
                                return RedirectToPage("./Update", new
                                {
                                    Id = LordeFen.Core.Common.Common.Encode(HdnId.ToString()),
                                    IncidentIdr = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()),
                                });
                            }
                            // The detail id comes from the store, not from the posted hidden
                            // field, so the update targets the detail that belongs to this action.
                            var ExistingDetail = await _ContainmentActionDB.ContainmentActionDetailGet(Existing, OrgId);
                            HdnDetailId = ExistingDetail.Id;
                        }
                        else
                        {
                            // A new action gets a new detail, so the detail id is reset to 0.
                            HdnDetailId = 0;
                        }

                        ContainmentAction _ContainmentAction = new ContainmentAction();
                        ContainmentActionDetail _ContainmentActionDetail = new ContainmentActionDetail();

                        // An int's string form is never empty, so HdnId is always copied and 0
                        // reaches the store as a new action.
                        if (!string.IsNullOrEmpty(HdnId.ToString()))
                        {
                            _ContainmentAction.Id = HdnId;
                        }
                        _ContainmentAction.IncidentId = IncidentId;
                        _ContainmentAction.ActionDescription = ActionDescription;
                        _ContainmentAction.OrgId = SecuritySession.UserProfile.OrgId;
                        _ContainmentAction.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        _ContainmentAction.IsObsolete = false;
                        _ContainmentAction.CreatedUserId = SecuritySession.UserProfile.UserId;
                        _ContainmentAction.CreatedDateTime = DateTime.Now;

                        _ContainmentActionDetail.Id = HdnDetailId;
                        _ContainmentActionDetail.LocationName = LocationName;
                        _ContainmentActionDetail.Implementation = Implementation;
                        _ContainmentActionDetail.ResponsibleEmployeeId = ResponsibleEmployeeId;
                        _ContainmentActionDetail.StatusId = StatusId;
                        // Default model binding turns an empty text box into null, which maps back
                        // to the 1900-01-01 placeholder; any other text is parsed with
                        // Convert.ToDateTime.
                        _ContainmentActionDetail.TargetDate = TargetDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(TargetDate);

                        if (_ContainmentAction.ContainmentActionDetailList == null)
                        {
                            _ContainmentAction.ContainmentActionDetailList = new List<ContainmentActionDetail>();
                        }
                        _ContainmentAction.ContainmentActionDetailList.Add(_ContainmentActionDetail);
                        var UserId = (long?)SecuritySession.UserProfile.UserId;
                        var StoreLocationId = (int?)SecuritySession.UserProfile.StoreLocationId;

                        // One call writes the action with its single-item detail list; the
                        // returned int is used as the new id in the insert audit entry.
                        var ContainmentAction = await _ContainmentActionDB.ContainmentActionAdd(_ContainmentAction,
                        OrgId, UserId, StoreLocationId);
                        Result = ContainmentAction;

                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            // Id still holds HdnId here, so 0 picks the insert audit entry and any
                            // other value picks the update entry.
                            if (_ContainmentAction.Id == 0)
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                                    20297, "Save", 0, "Id-" + Result.ToString() + " IncidentId-" + _ContainmentAction.IncidentId.ToString(), 3, 2023, false, false);
                                TempData["Message"] = "Saved Successfully";
                            }
                            else
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                                    20297, "Update", 0, "Id-" + _ContainmentAction.Id.ToString() + " IncidentId-" + _ContainmentAction.IncidentId.ToString(), 3, 2023, false, false);
                                TempData["Message"] = "Updated Successfully";
                            }
                        }
                    }
                }
                else
                {
                    // The dropdown options are reloaded so the re-rendered form shows statuses
                    // alongside the messages Validate put in TempData.
                    StatusList = await GetStatusList();
                    return Page();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Saving Data";
            }
            // Success and exceptions both end here, reloading the page for the same action through
            // encoded ids. After a new insert HdnId is still 0, so OnGet loads nothing.
            return RedirectToPage("./Update", new
            {
                Id = LordeFen.Core.Common.Common.Encode(HdnId.ToString()),
                IncidentIdr = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()),
            });
        }
        /// <summary>
        /// Both ids arrive encoded. IncidentIdr must decode to a positive number, but the item to
        /// delete uses the session incident id.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id, string IncidentIdr)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                IncidentIdr = LordeFen.Core.Common.Common.Decode(IncidentIdr);
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                if (AllowDelete && LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentIdr) > 0)
                {
                    var OrgId = (int?)SecuritySession.UserProfile.OrgId;
                    var ContainmentActionItem = new ContainmentAction();
                    ContainmentActionItem.Id = Convert.ToInt32(Id);
                    ContainmentActionItem.IncidentId = Convert.ToInt32(IncidentId);
                    
                    // The return code drives the message: 1 deleted, 0 failed, -101 the record is
                    // referenced elsewhere. Any other value sets no message.
                    var ContainmentAction = await _ContainmentActionDB.ContainmentActionDelete(ContainmentActionItem, OrgId);
                    long Result;
                    Result = ContainmentAction;
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        if (Result == 1)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                                20297, "Delete", 0, "Id-" + Id + ", IncidentId-" + IncidentId.ToString() + ", IncidentNo-" + IncidentNo, 3, 2023, false, false);
                            TempData["Message"] = "Deleted Successfully";
                        }
                        else if (Result == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Deletion";
                        }
                        else if (Result == -101)
                        {
                            TempData["ErrorMessage"] = "Record referred can not be deleted";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, with no message to the user, and the redirect below
                // still happens.
                Log.Error(ex, ex.Message);
            }
            // After a delete, whatever the outcome, the user goes to the Create page, since the
            // action may no longer exist.
            return RedirectToPage("./Create");
        }
        /// <summary>
        /// Checks in a fixed order and stops at the first failure, so only one message is set per
        /// post. A StatusId of 0 is the int default when no status was chosen, which the last check
        /// rejects.
        /// </summary>
        private bool Validate()
        {
            if (ActionDescription == "" || ActionDescription == null)
            {
                TempData["ErrorMessage"] = "Please enter action description";
                return false;
            }
            if (string.IsNullOrEmpty(ResponsibleEmployeeCode))
            {
                TempData["ErrorMessage"] = "Select responsible employee";
                return false;
            }
            if (StatusId <= 0)
            {
                TempData["ErrorMessage"] = "Please Select Status";
                return false;
            }
            return true;
        }
    }
}
