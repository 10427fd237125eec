/*
 * Lets a user record a corrective action against the incident held in the incident-log session.
 * The constructor works out the create permission once per page instance. OnGet checks the
 * session, takes the incident id from it and fills the status dropdown. OnPost checks the session
 * and permission again, makes sure an action text was entered, builds a corrective-action entity
 * from the bound fields and hands it to the database helper. Both data helpers are rebuilt from
 * the injected connection strings on every property read, so they keep no state between calls.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Framework;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentCorrectiveAction
{
    public class CreateModel : PageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public int hdnDependentNameText { get; set; }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public string EmployeeName { get; set; }

        [BindProperty]
        public string CorrectionAction { get; set; }

        [BindProperty]
        public string TargetDate { get; set; }

        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }


        public InitialIncidentLogDB InitialIncidentLog
        {
            get
            {
                return new InitialIncidentLogDB(strConnectionString);
            }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            try
            {
                strConnectionString = _strConnectionString;
                Configuration = configuration;
                ScreenName = "Implement Corrective Action";
                // Runs during construction, so AllowCreate is set before any handler runs; if the
                // lookup throws, the catch logs it and AllowCreate stays false, which makes OnPost
                // redirect.
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public void GetPermission()
        {
            // Create permission is checked for discipline D6, using the access type stored in the
            // incident-log session.
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D6, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
        }

        private IncidentCorrectiveActionDB DBObj
        {
            get
            {
                return new IncidentCorrectiveActionDB(strConnectionString);
            }
        }

        public async Task<IActionResult> OnGet()
        {
            try
            {
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // The incident id comes from the session, not from the request.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                int OrgId = SecuritySession.UserProfile.OrgId;

                // The status options load only when the session incident id is above zero;
                // otherwise ddlStatus stays null.
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        public async Task<ActionResult> OnPost()
        {
            // Read before the try so the dropdown reload at the end of the handler can still use
            // it.
            int? OrgId = SecuritySession.UserProfile.OrgId;
            try
            {
                // AllowCreate is checked again on post, so a posted form without create permission
                // goes back to the incident log.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive() || !AllowCreate)
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // Any posted IncidentId is replaced, so the saved action is tied to the incident
                // in the session.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                if (ValidateforSave())
                {
                    int result = 0;
                    LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction IncidentEntities = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.IncidentCorrectiveAction();

                    IncidentEntities.IncidentId = IncidentId;
                    IncidentEntities.CorrectionAction = CorrectionAction ?? "";
                    IncidentEntities.EmployeeId = EmployeeId;
                    // An empty date leaves TargetDate at its default; unparsable text makes
                    // Convert.ToDateTime throw, which the catch logs before the form is shown
                    // again.
                    if (!string.IsNullOrEmpty(TargetDate))
                    {
                        IncidentEntities.TargetDate = Convert.ToDateTime(TargetDate);
                    }                    
                    IncidentEntities.StatusId = StatusId;
                    long? ModifiedBy = SecuritySession.UserProfile.UserId;
                    int? ModifiedLocation = SecuritySession.UserProfile.StoreLocationId;

                    result = await DBObj.InsertOrUpdateIncidentCorrectiveAction(IncidentEntities, OrgId, ModifiedLocation, ModifiedBy);

                    // A positive result redirects to a fresh Create page with the message carried
                    // in TempData, and -1 shows an error. Any other result falls through to the
                    // reload below with no message.
                    if (result > 0 && IncidentEntities.Id == 0)
                    {
                        TempData["Message"] = "Created Successfully";
                       
                        return RedirectToPage("./Create");
                    }
                    else if (result == -1 && IncidentEntities.Id == 0)
                    {
                        TempData["ErrorMessage"] = "Error in Creation";
                        ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);
                        return Page();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Reached after a failed validation, an unhandled result or a logged exception; the
            // options are reloaded so the form shown again still has its status choices.
            ddlStatus = await DBObj.LoadDropDownsStatus(OrgId);
            return Page();
        }

        /// <summary>
        /// Only the action text is checked. Whitespace passes, because IsNullOrEmpty treats it as
        /// present. The error message goes into TempData for the page that is shown again.
        /// </summary>
        private bool ValidateforSave()
        {
            if (string.IsNullOrEmpty(CorrectionAction))
            {
                TempData["ErrorMessage"] = "Please Add Incident Action";
                return false;
            }
            return true;
        }
    }
}
