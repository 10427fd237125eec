/*
 * Serves the corrective-action page for the incident whose id is kept in the incident-log session,
 * with handlers to list, create, edit and delete its actions. The constructor reads Create, Update
 * and Delete rights for discipline D6 into the Allow flags, and the post handlers check those
 * flags. OnGet redirects to the incident log when no incident session is active; otherwise
 * OnSearchClick loads the action list and the status dropdown. The AJAX handlers take a raw JSON
 * body, read it as a dynamic object and answer with JsonResult, setting TempData messages on
 * success or refusal. Each database helper property builds a new instance from the injected
 * connection strings every time it is read.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Server.IIS;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Quartz.Impl.Triggers;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentCorrectiveAction
{
    public class IndexModel : PageModel
    {
        /// <summary>
        /// Passed to every database helper the properties below construct; the constructor stores
        /// it as given.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public readonly Microsoft.Extensions.Configuration.IConfiguration Configuration;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set once in the constructor by GetPermission and read by the create, update and delete
        /// handlers.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int hdnDependentNameText { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public int IncidentId { get; set; } = 0;
        [BindProperty]
        public int IncidentCorrectiveId { get; set; } = 0;
      [BindProperty]
        public string CorrectionAction { get; set; }
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
        [BindProperty]
        public string TargetDate { get; set; }
        [BindProperty]
        public int StatusId { get; set; }

        //GET DATA FROM DB
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        public List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction> IncidentActionsList { get; set; }

        /// <summary>
        /// Exceptions are logged and swallowed, so any Allow flag not yet assigned when
        /// GetPermission fails keeps its default of false and the matching action is refused.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings>? _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            try
            {
                strConnectionString=_strConnectionString;
                Configuration=configuration;
                ScreenName="Implement Corrective Action";
                GetPermission();
            }
            catch(Exception ex)
            {
                Log.Error(ex,ex.Message);
            }
        }
        /// <summary>
        /// A new InitialIncidentLogDB is made on every read, so GetPermission creates three
        /// instances.
        /// </summary>
        public InitialIncidentLogDB InitialIncidentLog
        {
            get
            {
                return new InitialIncidentLogDB(strConnectionString);
            }
        }
        public void GetPermission()
        {
            // Each right is looked up for discipline D6 with the access type stored in the
            // incident-log session.
            AllowCreate=InitialIncidentLog.GetDesciplinePermission(Disciplines.D6, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowEdit=InitialIncidentLog.GetDesciplinePermission(Disciplines.D6, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete=InitialIncidentLog.GetDesciplinePermission(Disciplines.D6, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }
        private IncidentCorrectiveActionDB DBObj
        {
            get
            {
                return new IncidentCorrectiveActionDB(strConnectionString);
            }
        }
        private   CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }
        public async Task< IActionResult> OnGet()
        {
            try
            {
                // Without an active incident session there is no incident to show, so the user is
                // sent back to the incident log list.
                if(!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                IncidentId= InitialIncidentLogSession.IncidentLog_Id;
                // The list loads only for a positive id; with id 0 the page renders with an empty
                // list and no dropdown.
                if(LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    await OnSearchClick(IncidentId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Builds a filter entity from the bound search fields. On a plain GET these are not bound,
        /// so the strings are null and become empty and the numbers stay 0, leaving only the
        /// incident id as a real filter.
        /// </summary>
        public async Task OnSearchClick(int IncidentId)
        {
            try
            {
                LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction IncidentEntities = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction();
                IncidentEntities.IncidentId = IncidentId;

                IncidentEntities.CorrectionAction = CorrectionAction ?? "";
                IncidentEntities.EmployeeId = (EmployeeId > 0) ? EmployeeId : 0;
                string fullName = EmployeeName ?? ""; ;
                // Only the first space-separated word is sent as the name filter; "First Last"
                // gives "First", and an empty name gives one empty element, so index 0 always
                // exists.
                string[] nameParts = (fullName).Split(new[] { ' ' });
                string firstName = nameParts[0];
                IncidentEntities.EmployeeName = firstName;
                // An unparsable date string throws, the catch logs it, and IncidentActionsList is
                // left unset.
                IncidentEntities.FromDate = (FromDate == null) ? DateTime.MinValue : Convert.ToDateTime(FromDate);
                IncidentEntities.ToDate = (ToDate == null) ? DateTime.MinValue : Convert.ToDateTime(ToDate);
                IncidentEntities.StatusId = (StatusId > 0) ? StatusId : 0;
                // Organisation, user and store location come from the logged-in profile; a missing
                // profile throws and lands in the catch.
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? LocationId = SecuritySession.UserProfile.StoreLocationId;
                IncidentActionsList = await DBObj.GetIncidentCorrectiveActionData(IncidentEntities, OrgId, LocationId, UserId);
                ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);
              
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns the organisation id as a string, or "0" when no profile is in session.
        /// </summary>
        public JsonResult OnGetOrgId()
        {
            string orgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                orgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(orgId);
        }
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            try
            {
                // This lookup passes LocationId, while the other handlers pass StoreLocationId.
                JsonResult result = await DBObj.GetEmployeeDetails(EmployeeCode, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.LocationId);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client gets an empty string; the error text waits in TempData for the next
                // page render.
                TempData["ErrorMessage"] = "Error on loading page";
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostCreateOrUpdateData([FromBody] object Obj)
        {
            // The body is parsed before the try block, so an exception thrown while parsing is not
            // caught in this method.
            dynamic Data = JsonConvert.DeserializeObject(Obj.ToString());
            try
            {
                int? val=0;
                LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction IncidentEntities = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction();
                IncidentCorrectiveId = Convert.ToInt32(Data.Id);
                // An Id of 0 means create and a positive Id means update. For example, Id 0
                // without create rights, or Id 7 without edit rights, returns 0 and writes
                // nothing; so does an inactive incident session.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive() || (IncidentCorrectiveId == 0 && !AllowCreate) || (IncidentCorrectiveId > 0 && !AllowEdit))
                {
                    return new JsonResult(val);
                }
                IncidentEntities.Id = IncidentCorrectiveId;
                // The incident id comes from the session, not from the request body.
                IncidentEntities.IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                IncidentEntities.CorrectionAction = Data.CorrectionAction ?? "";
                IncidentEntities.EmployeeId = Convert.ToInt64(Data.EmployeeId);
                // An empty or missing target date is stored as null instead of being parsed.
                IncidentEntities.TargetDate = (Data.TargetDate == "" || Data.TargetDate == null) ? null : Convert.ToDateTime(Data.TargetDate);
                IncidentEntities.StatusId = Convert.ToInt32(Data.StatusId);
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? LocationId = SecuritySession.UserProfile.StoreLocationId;
                int? output = await DBObj.InsertOrUpdateIncidentCorrectiveAction(IncidentEntities, OrgId, LocationId, UserId);
                val = output;
                // The message follows the requested Id: output 12 with Id 0 gives "Created
                // Successfully", and output 12 with Id 7 gives "Updated Successfully"; output 0 or
                // null sets no message.
                if (val > 0 && IncidentEntities.Id == 0)
                {
                    TempData["Message"] = "Created Successfully";
                }
                else if (val > 0 && IncidentEntities.Id > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                }
                // The client receives the value returned by
                // InsertOrUpdateIncidentCorrectiveAction.
                return new JsonResult(val);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // An empty string instead of a number tells the client the save failed with an
                // error.
                return new JsonResult("");
            }

        }
        //GET DATA BY ID WHICH IS USED FOR FOR EDIT 
        public async Task<JsonResult> OnPostDataById([FromBody] object obj)
        {
            // Reads the record id from the JSON body; the other filter fields are taken from the
            // bound properties, the same way OnSearchClick does it.
            dynamic data = JsonConvert.DeserializeObject(obj.ToString());
            try
            {
                LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction IncidentEntities = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction();
                IncidentEntities.Id = Convert.ToInt32(data.Id);
                IncidentEntities.IncidentId = IncidentId;

                IncidentEntities.CorrectionAction = CorrectionAction ?? "";
                IncidentEntities.EmployeeId = (EmployeeId > 0) ? EmployeeId : 0;
                string fullName = EmployeeName ?? ""; ;
                string[] nameParts = (fullName).Split(new[] { ' ' });
                string firstName = nameParts[0];
                IncidentEntities.EmployeeName = firstName;
                IncidentEntities.FromDate = (FromDate == null) ? DateTime.MinValue : Convert.ToDateTime(FromDate);
                IncidentEntities.ToDate = (ToDate == null) ? DateTime.MinValue : Convert.ToDateTime(ToDate);
                IncidentEntities.StatusId = (StatusId > 0) ? StatusId : 0;
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? LocationId = SecuritySession.UserProfile.StoreLocationId;
                // Uses the same list query as the search, with the record id added to the filter.
                IncidentActionsList = await DBObj.GetIncidentCorrectiveActionData(IncidentEntities, OrgId, LocationId, UserId);
                ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);

                // The client gets the whole list returned by the query, not just one record.
                return new JsonResult(IncidentActionsList);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        //DELETE DATA BY ID
        public async Task<IActionResult> OnPostDeleteIncidentCorrectiveAction([FromBody] object Obj)
        {
            dynamic deleteid = JsonConvert.DeserializeObject(Obj.ToString());
            try
            {
                int val = 0;
                // Deletion runs only with delete rights and a positive id; in any other case the
                // handler returns 0 with no message set.
                if (AllowDelete && deleteid.Id > 0)
                {
                    // Deletes by id from the named table within the user's organisation. A result
                    // of 1 means deleted and -101 means other records still refer to this one.
                    val = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt64(deleteid.Id), "Safety.tIncidentCorrectiveAction");
                    if (val == 1)
                    {
                        TempData["Message"] = "Deleted Successfully";
                    }
                    else if (val == -101)
                    {
                        TempData["ErrorMessage"] = "Referred Record Can Not be Deleted";
                    }
                }
                // The status dropdown is reloaded whether or not a delete took place.
                int? OrgId = SecuritySession.UserProfile.OrgId;
                ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);
                // Returns the delete result: 1, -101, another value from DeleteRecord, or 0 when
                // the delete was not attempted.
                return new JsonResult(val);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

    }
}
