/*
 * Serves a Razor page that records containment actions against the incident held in the
 * incident-log session. The constructor stores the connection strings and then derives AllowCreate
 * from the D3 discipline create permission, which the save handler checks. The GET handler
 * resolves the incident number and the status dropdown, and a separate GET handler returns
 * employee details as JSON for the form. The save handler validates the bound fields and packs
 * them into a ContainmentAction with one ContainmentActionDetail. It then persists the action,
 * writes an audit entry and redirects back to this page.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.ContainmentAction
{
    public class CreateModel : PageModel
    {
        public string ScreenName { get; set; } = null!;
        public IConfiguration Configuration { get; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public IOptions<ConnectionStrings> strConnectionString { get; }

        /// <summary>
        /// Id of the record being edited. Zero leaves the saved entity's Id at zero, and the save
        /// handler then audits the record as a new one.
        /// </summary>
        [BindProperty]
        public int HdnId { get; set; }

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
        public string LocationName { get; set; } = null!;

        [BindProperty]
        public long ResponsibleEmployeeId { get; set; }

        [BindProperty]
        [Required]
        public string ResponsibleEmployeeCode { get; set; }

        [BindProperty]
        public string ResponsibleEmployeeName { get; set; }

        /// <summary>
        /// Stays at DateTime.MinValue when no date is posted, and saving swaps that value for 1
        /// January 1900.
        /// </summary>
        [BindProperty]
        public DateTime TargetDate { get; set; }

        [BindProperty]
        public string Implementation { get; set; }

        [BindProperty]
        [Required]
        public int StatusId { get; set; }

        /// <summary>
        /// After a failed validation the save handler reloads this through GetStatusList before it
        /// re-renders the form.
        /// </summary>
        [BindProperty]
        public List<SelectListItem>? StatusList { get; set; }

        [BindProperty]
        public Core.Business.Safety.InitialIncidentReportBE.ContainmentAction ContainmentAction { get; set; }

        /// <summary>
        /// Expression-bodied, so each access builds a new ContainmentActionDB from the stored
        /// connection strings; InitialIncidentLog below works the same way.
        /// </summary>
        private LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA.ContainmentActionDB _ContainmentActionDB => new ContainmentActionDB(strConnectionString);
        private LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA.InitialIncidentLogDB InitialIncidentLog => new(strConnectionString);
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Containment Action";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
            // Must run after strConnectionString is assigned, because InitialIncidentLog builds
            // its DB object from it. AllowCreate is then fixed for this page instance.
            GetPermission();
        }

        private void GetPermission()
        {
            // Reads only the create permission for discipline D3, using the access type stored in
            // the incident-log session.
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D3, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
        }

        public async Task<IActionResult> OnGet()
        {
            try
            {
                // Without an active incident-log session there is no incident to attach actions
                // to, so the user goes back to the incident log list.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");

                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                // The incident number and status list load only for a positive incident id;
                // otherwise the page renders with both empty.
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    var commonITF = new IncidentTeamFormation.CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await commonITF.LoadIncidentNo(IncidentId, OrgId);
                    StatusList = await GetStatusList();
                }
            }
            catch (Exception Ex)
            {
                // Failures are logged and reported through TempData, but the page is still
                // returned so the message can be shown.
                Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        /// <summary>
        /// Named handler reached with handler=EmployeeDetails. It returns the DB layer's JSON for
        /// the given code, or an empty JSON string if the call throws.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            try
            {
                return await _ContainmentActionDB.GetEmployeeDetails(EmployeeCode);
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Falls back to the empty list created here when the lookup throws, so a failed lookup
        /// gives an empty dropdown instead of an exception.
        /// </summary>
        public async Task<List<SelectListItem>> GetStatusList()
        {
            List<SelectListItem> StatusList = new();
            try
            {
                return await _ContainmentActionDB.GetStatusList();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
            }
            return StatusList;
        }
        public async Task<IActionResult> OnPostSaveDetails()
        {
            try
            {
                // Checks the session and AllowCreate again on post, because the form can be
                // submitted without first going through OnGet.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive() || !AllowCreate)
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");

                // The incident id comes from the session, not from the posted IncidentId field.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                var Id = 0;
                if (Validate())
                {
                    Core.Business.Safety.InitialIncidentReportBE.ContainmentAction _ContainmentAction = new();
                    ContainmentActionDetail _ContainmentActionDetail = new();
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

                    _ContainmentActionDetail.LocationName = LocationName;
                    _ContainmentActionDetail.Implementation = Implementation;
                    _ContainmentActionDetail.ResponsibleEmployeeId = ResponsibleEmployeeId;
                    _ContainmentActionDetail.StatusId = StatusId;
                    // An unposted date binds as DateTime.MinValue and is stored as 1 January 1900;
                    // any other value passes through unchanged.
                    _ContainmentActionDetail.TargetDate = TargetDate == DateTime.MinValue ? Convert.ToDateTime("01/01/1900") : Convert.ToDateTime(TargetDate);
                    if (_ContainmentAction.ContainmentActionDetailList == null)
                    {
                        _ContainmentAction.ContainmentActionDetailList = new();
                    }
                    // Each save attaches exactly one detail row.
                    _ContainmentAction.ContainmentActionDetailList.Add(_ContainmentActionDetail);

                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                    // The returned Id appears only in the audit text for new records.
                    Id = await _ContainmentActionDB.ContainmentActionAdd(_ContainmentAction, OrgId, UserId, StoreLocationId);

                    // Audit logging and the success message both need a session id. Without one
                    // the record is still saved, but no message is set.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        if (_ContainmentAction.Id == 0)
                        {
                            // Example: a new record that gets Id 12 for incident 5 logs "Id-12
                            // IncidentId-5" with the label "Save".
                            await AuditHelper.CreateAuditActivityLog(
                                SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId.ToString(), (int)AuditEnums.AuditActions.Add_ContainmentAction_Record_as_Save, "Save", 0, "Id-" + Id.ToString() + " IncidentId-" + _ContainmentAction.IncidentId.ToString(), (int)AuditEnums.AuditModuleType.HSEQ,
                                (int)Core.Enums.MasterPage.HSEQMasterPage);
                            TempData["Message"] = "Saved Successfully";
                        }
                        else
                        {
                            // Edits log the same audit action, with the label "Update" and the
                            // existing Id taken from HdnId.
                            await AuditHelper.CreateAuditActivityLog(
                                SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId.ToString(), (int)AuditEnums.AuditActions.Add_ContainmentAction_Record_as_Save, "Update", 0, "Id-" + _ContainmentAction.Id.ToString() + " IncidentId-" + _ContainmentAction.IncidentId.ToString(), (int)AuditEnums.AuditModuleType.HSEQ,
                                (int)Core.Enums.MasterPage.HSEQMasterPage);
                            TempData["Message"] = "Updated Successfully";
                        }
                    }
                }
                else
                {
                    // On a validation failure the form is re-rendered in place, so the dropdown
                    // has to be reloaded. The error message from Validate is already in TempData.
                    StatusList = await GetStatusList();
                    return Page();
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error On Saving Data";
            }
            // Both success and caught errors end in a redirect to a new GET, which reloads the
            // page and shows the TempData message.
            return RedirectToPage("./Create");
        }
        /// <summary>
        /// Runs the checks in order and stops at the first failure, so each post sets at most one
        /// error message. ResponsibleEmployeeCode is only checked for presence; the id that gets
        /// saved comes from ResponsibleEmployeeId.
        /// </summary>
        private bool Validate()
        {
            if (ActionDescription == "" || ActionDescription == null)
            {
                TempData["ErrorMessage"] = "Please enter action description";
                return false;
            }
            else if (string.IsNullOrEmpty(ResponsibleEmployeeCode))
            {
                TempData["ErrorMessage"] = "Select responsible employee";
                return false;
            }
            else if (StatusId <= 0)
            {
                TempData["ErrorMessage"] = "Please Select Status";
                return false;
            }
            return true;
        }
    }
}
