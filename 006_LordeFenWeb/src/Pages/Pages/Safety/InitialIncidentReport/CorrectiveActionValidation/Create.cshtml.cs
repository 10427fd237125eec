/*
 * Razor page model for recording a corrective action validation against the incident held in
 * session. On GET it checks that the incident session is active, takes the incident id from
 * session, loads the incident number and, for a positive id, the status and employee dropdowns. On
 * POST it checks the session and the create permission set in the constructor again, requires a
 * chosen employee, builds the entity from the bound fields and saves it. A save reported as
 * created redirects back with a message; other outcomes reload the dropdowns and redraw the form.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using Serilog;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.CorrectiveActionValidation
{
    public class CreateModel : PageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;

        /// <summary>
        /// Each read builds a new InitialIncidentLogDB from the stored options, so successive calls
        /// share no instance.
        /// </summary>
        public InitialIncidentLogDB InitialIncidentLog
        {
            get
            {
                return new InitialIncidentLogDB(strConnectionString);
            }
        }

        /// <summary>
        /// Permission is worked out once per page model instance; if anything here throws, the
        /// error is only logged and AllowCreate keeps its default of false.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            try
            {
                strConnectionString = _strConnectionString;
                Configuration = configuration;
                ScreenName = "Corrective Action Validation";
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        public void GetPermission()
        {
            // Create rights for discipline D7 are judged against the incident log access type kept
            // in session.
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D7,
                                          PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
        }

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
        public int StatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeName { get; set; }

        /// <summary>
        /// Like InitialIncidentLog, every access creates a fresh CorrectiveActionValidationDB.
        /// </summary>
        private CorrectiveActionValidationDB DBObj
        {
            get { return new CorrectiveActionValidationDB(strConnectionString); }
        }

        public async Task<IActionResult> OnGet()
        {
            try
            {
                // Without an active incident session there is no incident to attach to, so the
                // user goes back to the incident log list.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                CommonIncidentTeamFormation commonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);

                int? OrgId = SecuritySession.UserProfile.OrgId;
                IncidentNo = await commonIncidentTeamFormation.LoadIncidentNo(IncidentId,OrgId);

                // For an id of zero or less, both dropdown lists stay null.
                if(LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {  
                    ddlStatus = await DBObj.LoadDropDownsStatus();
                    ddlEmployeeName = await DBObj.LoadDropDownsEmployee(OrgId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Errors are logged and the page still renders, possibly without the incident number
            // or dropdowns.
            return Page();
        }
        public async Task<ActionResult> OnPost()
        {
            // Read before the try block so the dropdown reload at the end of the method can use
            // it.
            int? OrgId = SecuritySession.UserProfile.OrgId;

            try
            {
                // AllowCreate is not bound from the form, so it reflects the constructor's
                // permission check.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive() || !AllowCreate)
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // Any posted IncidentId is replaced by the session value.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                if (ValidateforSave())
                {
                    int Result = 0;
                    LordeFen.Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation CorrectiveActionEntities = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation();
                    CorrectiveActionEntities.IncidentId = IncidentId;
                    // A null remark is stored as an empty string; an empty date leaves
                    // VarifiedDate unassigned.
                    CorrectiveActionEntities.Remarks = Remark ?? "";
                    CorrectiveActionEntities.EmployeeId = EmployeeId;
                    if (!string.IsNullOrEmpty(VerificationDate))
                    {
                        // Text that cannot be parsed as a date throws here, is caught below and
                        // leads to the form being redrawn.
                        CorrectiveActionEntities.VarifiedDate = Convert.ToDateTime(VerificationDate);
                    }
                    CorrectiveActionEntities.StatusId = StatusId;

                    long? UserId = SecuritySession.UserProfile.UserId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    Result = await DBObj.InsertOrUpdateCorrectiveActionValidation(CorrectiveActionEntities, OrgId, UserId, StoreLocationId);

                    // Id is not assigned in this method. A positive result shows a message and
                    // redirects to a fresh Create page; -1 shows an error and redraws the form.
                    // Any other result, such as 0, falls through to the shared reload below with
                    // no message.
                    if (Result > 0 && CorrectiveActionEntities.Id == 0)
                    {
                        TempData["Message"] = "Created Successfully";
                        return RedirectToPage("./Create");
                    }
                    else if(Result == -1 && CorrectiveActionEntities.Id == 0)
                    {
                        TempData["ErrorMessage"] = "Error in Creation";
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
            // Reached after failed validation, an exception or an unmatched save result; the
            // dropdowns are refilled so the redrawn form has its options.
            ddlStatus = await DBObj.LoadDropDownsStatus();
            ddlEmployeeName = await DBObj.LoadDropDownsEmployee(OrgId);
            return Page();
        }

        private bool ValidateforSave()
        {
            // EmployeeId is 0 when no employee was selected or the value could not be bound, so
            // this catches a missing choice.
            if (EmployeeId <= 0)
            {
                TempData["ErrorMessage"] = "Please Select Verified Employee";
                return false;
            }

            return true;
        }
    }
}
