/*
 * Razor Pages page model that lists, loads, saves and deletes the containment actions of the
 * incident held in the incident-log session, each action carrying one detail record. OnGet reads
 * the incident id from InitialIncidentLogSession and loads every action followed by its detail;
 * when IncidentIdr is supplied, GetRecordDetail first fills the bound fields for editing one
 * action. The save and delete handlers reload the safety permissions, then call GetPermission to
 * set the Allow flags, and refuse the action when the matching flag is false. Database helpers are
 * created fresh on each property access from the injected connection strings.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.ContainmentAction
{
    public class IndexModel : PageModel
    {
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Connection-string options passed to every ContainmentActionDB, InitialIncidentLogDB and
        /// CommonIncidentTeamFormation built by this page.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }

        /// <summary>
        /// Id of the containment action being edited. On save, 0 selects the Create permission
        /// check and the "Save" audit entry; any other value selects Update.
        /// </summary>
        [BindProperty]
        public int HdnId { get; set; }

        /// <summary>
        /// Set in OnGet from the decoded accesstype query value, or from the session access type
        /// when none is given.
        /// </summary>
        [BindProperty]
        public int hdnAccessType { get; set; }

        /// <summary>
        /// Id of the detail row loaded by GetRecordDetail, sent back as the detail Id on save.
        /// </summary>
        [BindProperty]
        public int HdnDetailId { get; set; }

        /// <summary>
        /// GetRecordDetail sets this from the decoded query value, but OnGet then overwrites it
        /// with the session incident id.
        /// </summary>
        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public string IncidentNo { get; set; }

        /// <summary>
        /// Required here, and Validate checks it again with its own message.
        /// </summary>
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
        /// Shown as dd/MM/yyyy. The stored value 1900-01-01 is shown as an empty string, and a null
        /// value is saved as 1900-01-01.
        /// </summary>
        [BindProperty]
        public string TargetDate { get; set; }

        [BindProperty]
        public string Implementation { get; set; }


        /// <summary>
        /// An int always binds a value, so Validate rejects zero or negative ids.
        /// </summary>
        [BindProperty]
        [Required]
        public int StatusId { get; set; }

        /// <summary>
        /// Reloaded through GetStatusList each time the page renders.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> StatusList { get; set; }

        [BindProperty]
        public Core.Business.Safety.InitialIncidentReportBE.ContainmentAction ContainmentAction
        { get; set; }

        /// <summary>
        /// Set only when the session incident id is positive; otherwise it stays null.
        /// </summary>
        public List<Core.Business.Safety.InitialIncidentReportBE.ContainmentAction> ContainmentActionList
        { get; set; }

        /// <summary>
        /// Built in the same order as ContainmentActionList, so entry i is the detail of action i.
        /// </summary>
        public List<ContainmentActionDetail> ContainmentActionDetailList
        { get; set; }

        /// <summary>
        /// Each access builds a new ContainmentActionDB, so no instance is shared between calls.
        /// </summary>
        private ContainmentActionDB _containmentActionDB
        {
            get { return new ContainmentActionDB(strConnectionString); }
        }


        /// <summary>
        /// Also rebuilt on each access. GetInitialIncidentSafetyPermissions and
        /// GetDesciplinePermission are therefore called on separate instances.
        /// </summary>
        private InitialIncidentLogDB InitialIncidentLog
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Containment Action";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Reads the D3 discipline permission for Create, Update and Delete under the session
        /// access type. Every caller first awaits GetInitialIncidentSafetyPermissions, and that
        /// order is kept here.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(
           Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums.Disciplines.D3,
           Core.Framework.BaseFrameworkBE.PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);

            AllowEdit = InitialIncidentLog.GetDesciplinePermission(
                 Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums.Disciplines.D3,
                 Core.Framework.BaseFrameworkBE.PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);

            AllowDelete = InitialIncidentLog.GetDesciplinePermission(
                 Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums.Disciplines.D3,
                 Core.Framework.BaseFrameworkBE.PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);

        }

        /// <summary>
        /// id and IncidentIdr arrive encoded and are decoded by GetRecordDetail. accesstype is
        /// optional.
        /// </summary>
        public async Task<IActionResult> OnGet(string id, string accesstype, string IncidentIdr)
        {
            try
            {
                // Loads one action into the bound fields for editing. Its returned page is
                // discarded; only the fields it sets are used.
                if (IncidentIdr != null) { await GetRecordDetail(id, IncidentIdr); }
               // With no id, no accesstype and no active incident-log session, there is no
               // incident to show, so the user is sent back to the incident log list.
               if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(accesstype) && (!InitialIncidentLog.CheckIfIncidentLogSessionActive()))
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // When accesstype reads as 0 through CheckNullInt, the session access type is
                // used; otherwise the decoded value is parsed.
                if (LordeFen.Core.Common.Common.CheckNullInt(accesstype) == 0)
                {
                    accesstype = InitialIncidentLogSession.IncidentLog_AccessType.ToString();
                }
                else
                {
                    accesstype = LordeFen.Core.Common.Common.Decode(accesstype);
                }
                hdnAccessType = Convert.ToInt32(accesstype);
                // Replaces any incident id set by GetRecordDetail, so the list always follows the
                // session incident.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                var OrgId = SecuritySession.UserProfile.OrgId;
                var UserId = SecuritySession.UserProfile.UserId;
                var IncidentLog_AccessType = InitialIncidentLogSession.IncidentLog_AccessType;
                var EmployeeJobTitleId = SecuritySession.UserProfile.EmployeeJobTitleId;
                var StoreLocationId = SecuritySession.UserProfile.StoreLocationId;


                // Lists are loaded only for a positive incident id, which leaves both lists null
                // for 0.
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    CommonIncidentTeamFormation _CommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await _CommonIncidentTeamFormation.LoadIncidentNo(IncidentId, OrgId);

                    Core.Business.Safety.InitialIncidentReportBE.ContainmentAction containmentActionObj = new Core.Business.Safety.InitialIncidentReportBE.ContainmentAction()
                    {
                        IncidentId = IncidentId
                    };


                    // Only IncidentId is set on the filter object, so all actions of the incident
                    // are returned.
                    ContainmentActionList = await _containmentActionDB.ContainmentActionGet(containmentActionObj, OrgId);

                    List<ContainmentActionDetail> containmentActionDetails = new List<ContainmentActionDetail>();
                    // One detail query per action, awaited in turn, so the detail list keeps the
                    // action order.
                    foreach (var containmentActionList in ContainmentActionList)
                    {
                        containmentActionDetails.Add(await _containmentActionDB.ContainmentActionDetailGet(containmentActionList, OrgId));
                    }
                    ContainmentActionDetailList = containmentActionDetails;
                }
                // Refreshes the safety permissions before GetPermission reads them for the current
                // user, job title, organisation and store location.
                await InitialIncidentLog.GetInitialIncidentSafetyPermissions(UserId, IncidentLog_AccessType,
                    EmployeeJobTitleId, OrgId, StoreLocationId);
                GetPermission();
                StatusList = await GetStatusList();
            }
            catch (Exception ex)
            {
                // The error is logged and the page is still rendered with a message. The lists and
                // permission flags may be left unset.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        /// <summary>
        /// JSON handler that returns employee data for an employee code. On failure it returns a
        /// JSON empty string and stores an error message in TempData.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            JsonResult EmployeedetailsJson;
            try
            {
                EmployeedetailsJson = await _containmentActionDB.GetEmployeeDetails(EmployeeCode);
                return EmployeedetailsJson;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
                return new JsonResult("");
            }

        }

        /// <summary>
        /// Decodes both ids and fills the edit fields only when both are positive through
        /// CheckNullInt; otherwise the fields keep their defaults.
        /// </summary>
        public async Task<IActionResult> GetRecordDetail(string Id, string IncidentIdr)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                IncidentIdr = LordeFen.Core.Common.Common.Decode(IncidentIdr);
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentIdr) > 0)
                {
                    HdnId = Convert.ToInt32(Id);
                    IncidentId = Convert.ToInt32(IncidentIdr);
                    StatusList = await GetStatusList();
                    CommonIncidentTeamFormation CommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await CommonIncidentTeamFormation.LoadIncidentNo(Convert.ToInt32(IncidentId), SecuritySession.UserProfile.OrgId);

                    Core.Business.Safety.InitialIncidentReportBE.ContainmentAction containmentActionObj = new Core.Business.Safety.InitialIncidentReportBE.ContainmentAction
                    {
                        Id = Convert.ToInt32(Id),
                        IncidentId = Convert.ToInt32(IncidentId)
                    };

                    var OrgId = SecuritySession.UserProfile.OrgId;
                    // Queries by both Id and IncidentId and then picks the entry whose Id equals
                    // HdnId, so an empty or non-matching result leaves the fields unset.
                    List <Core.Business.Safety.InitialIncidentReportBE.ContainmentAction> containmentAction = await _containmentActionDB.ContainmentActionGet(containmentActionObj, SecuritySession.UserProfile.OrgId);

                    Core.Business.Safety.InitialIncidentReportBE.ContainmentAction SelectContainmentAction = containmentAction.FirstOrDefault(x => x.Id == HdnId);

                    if (SelectContainmentAction != null )
                    {

                        ContainmentActionDetail containmentDetail = await _containmentActionDB.ContainmentActionDetailGet(SelectContainmentAction, OrgId);

                        ActionDescription = SelectContainmentAction.ActionDescription;
                        HdnDetailId = containmentDetail.Id;
                        LocationName = containmentDetail.LocationName;
                        Implementation = containmentDetail.Implementation;
                        ResponsibleEmployeeId = containmentDetail.ResponsibleEmployeeId;
                        ResponsibleEmployeeCode = containmentDetail.ResponsibleEmployeeCode;
                        ResponsibleEmployeeName = containmentDetail.ResponsibleEmployeeName;
                        StatusId = containmentDetail.StatusId;
                        // Formats the date as dd/MM/yyyy and maps the 1900-01-01 placeholder to an
                        // empty string, the reverse of what save stores for a null date.
                        TargetDate = containmentDetail.TargetDate.ToString("dd/MM/yyyy") == "01/01/1900" ? "" : containmentDetail.TargetDate.ToString("dd/MM/yyyy");
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Runs after the try block so the status dropdown is filled even when loading failed.
            StatusList = await GetStatusList();
            return Page();
        }

        /// <summary>
        /// Returns an empty list instead of throwing when the status query fails, and records an
        /// error message.
        /// </summary>
        public async Task<List<SelectListItem>> GetStatusList()
        {
            List<SelectListItem> productList = new List<SelectListItem>();
            try
            {
                productList = await _containmentActionDB.GetStatusList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
                return new List<SelectListItem>();
            }
            return productList;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one error message is set at a
        /// time.
        /// </summary>
        private bool Validate()
        {
            if (ActionDescription == "" || ActionDescription == null)
            {
                TempData["ErrorMessage"] = "Please enter What";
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


        /// <summary>
        /// Permissions are recomputed from the session on each post rather than trusted from the
        /// earlier GET.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDetails()
        {
            try
            {
                Int32 Result = 0;
                await InitialIncidentLog.GetInitialIncidentSafetyPermissions(SecuritySession.UserProfile.UserId, InitialIncidentLogSession.IncidentLog_AccessType,
                    SecuritySession.UserProfile.EmployeeJobTitleId, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);
                GetPermission();
                // A new record (HdnId 0) needs Create; an existing one needs Edit.
                if ((HdnId == 0 && !AllowCreate) || (HdnId != 0 && !AllowEdit))
                {
                    TempData["ErrorMessage"] = "You do not have permission to perform this action";
                    return RedirectToPage("./Index");
                }
                if (Validate())
                {
                    // When Validate passes but the model state is invalid, nothing is saved and
                    // control falls through to the final redirect with no message.
                    if (ModelState.IsValid)
                    {
                        Core.Business.Safety.InitialIncidentReportBE.ContainmentAction ContainmentActionObj = new Core.Business.Safety.InitialIncidentReportBE.ContainmentAction();
                        ContainmentActionDetail containmentActionDetail = new ContainmentActionDetail();
                        // An int's string form is never empty, so Id always takes HdnId, and 0
                        // means insert.
                        if (!string.IsNullOrEmpty(HdnId.ToString())) { ContainmentActionObj.Id = HdnId; }
                        ContainmentActionObj.IncidentId = IncidentId;
                        ContainmentActionObj.ActionDescription = ActionDescription;
                        ContainmentActionObj.OrgId = SecuritySession.UserProfile.OrgId;
                        ContainmentActionObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        ContainmentActionObj.IsObsolete = false;
                        ContainmentActionObj.CreatedUserId = SecuritySession.UserProfile.UserId;
                        ContainmentActionObj.CreatedDateTime = DateTime.Now;
                        containmentActionDetail.Id = HdnDetailId;
                        containmentActionDetail.LocationName = LocationName;
                        containmentActionDetail.Implementation = Implementation;
                        containmentActionDetail.ResponsibleEmployeeId = ResponsibleEmployeeId;
                        containmentActionDetail.StatusId = StatusId;
                        // A null date is stored as 1900-01-01, the value GetRecordDetail later
                        // shows as empty.
                        containmentActionDetail.TargetDate = TargetDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(TargetDate);
                        // Creates the detail list if the new entity did not, so the single detail
                        // can be added.
                        if (ContainmentActionObj.ContainmentActionDetailList == null) { ContainmentActionObj.ContainmentActionDetailList = new List<ContainmentActionDetail>(); }

                        ContainmentActionObj.ContainmentActionDetailList.Add(containmentActionDetail);


                        var OrgId = SecuritySession.UserProfile.OrgId;
                        var UserId = SecuritySession.UserProfile.UserId;
                        var StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                        // A single call saves the action together with its one detail. Result is
                        // used as the new record id in the Save audit text.
                        Result = await _containmentActionDB.ContainmentActionAdd(ContainmentActionObj, OrgId, UserId, StoreLocationId);
                        // The audit entry and the success message are written only when the
                        // session has an id. Without one, the save still happens and the final
                        // redirect runs with no message.
                        if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId))
                        {
                            if (ContainmentActionObj.Id == 0)
                            {
                                // The audit text combines the returned id and the incident id; for
                                // example, Result 15 and IncidentId 7 give "Id-15 IncidentId-7".
                                await AuditHelper.CreateAuditActivityLog(OrgId, UserId, SecuritySession.UserProfile.SessionId.ToString(), 20297, "Save", 0, "Id-" + Result.ToString() + " " + "IncidentId-" + ContainmentActionObj.IncidentId.ToString());
                                TempData["Message"] = "Saved Successfully";
                                return RedirectToPage("./Index");
                            }
                            else
                            {
                                await AuditHelper.CreateAuditActivityLog(OrgId, UserId, SecuritySession.UserProfile.SessionId.ToString(), 20297, "Update", 0, "Id-" + ContainmentActionObj.Id.ToString() + " " + "IncidentId-" + ContainmentActionObj.IncidentId.ToString());
                                TempData["Message"] = "Updated Successfully";
                                return RedirectToPage("./Index");
                            }
                        }

                    }
                }
                else
                {
                    // A validation failure re-renders the page with the posted values still bound
                    // and the status list reloaded.
                    StatusList = await GetStatusList();
                    return Page();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Saving Data";
            }
            // Reached after an exception, after an invalid model state, or when the session id is
            // empty.
            return RedirectToPage("./Index");
        }

       

        /// <summary>
        /// The Delete permission is checked before the ids are decoded.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id, string IncidentIdr)
        {
            try
            {
                await InitialIncidentLog.GetInitialIncidentSafetyPermissions(SecuritySession.UserProfile.UserId, InitialIncidentLogSession.IncidentLog_AccessType,
                    SecuritySession.UserProfile.EmployeeJobTitleId, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);
                GetPermission();
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to perform this action";
                    return RedirectToPage("./Index");
                }
                Id = LordeFen.Core.Common.Common.Decode(Id);
                IncidentIdr = LordeFen.Core.Common.Common.Decode(IncidentIdr);
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentIdr) > 0)
                {

                    // Id comes from the decoded query value, while IncidentId comes from the bound
                    // property; the decoded IncidentIdr is only tested to be positive.
                    Core.Business.Safety.InitialIncidentReportBE.ContainmentAction containmentActionObj = new Core.Business.Safety.InitialIncidentReportBE.ContainmentAction
                    {
                        Id = Convert.ToInt32(Id),
                        IncidentId = Convert.ToInt32(IncidentId)
                    };
                    long Result = await _containmentActionDB.ContainmentActionDelete(containmentActionObj, SecuritySession.UserProfile.OrgId);

                    if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId))
                    {
                        // Result 1 means deleted, 0 means failed, and -101 means the record is
                        // referenced elsewhere. Any other value sets no message.
                        if (Result == 1)
                        {
                            // IncidentNo is only the bound value here, since this handler does not
                            // load it.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20297, "Delete", 0, "Id-" + Id + ", IncidentId-" + IncidentId.ToString() + ", IncidentNo-" + IncidentNo);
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
                // The error is logged, but no message is set for the user before the redirect.
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }

    }
}
