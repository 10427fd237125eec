/*
 * Handles the form that creates a root cause validation for the incident held in the incident-log
 * session. GET loads the candidate result rows for that incident. POST checks the create
 * permission and requires at least one row marked as a result, each with a How Checked value. It
 * then saves the header record, stamps the new id onto every result row, saves those rows and
 * redirects to the Update page with the encoded id. Each failure path sets
 * TempData["ErrorMessage"] and ends at the performLoad label, which reloads the rows and redirects
 * back to Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.RootCauseValidation
{
    public class CreateModel : PageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        public CreateModel(
            IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration
            )
        {
            strConnectionString = _strConnectionString;
            ScreenName = "Root Cause Validation";
            // SetPermissions runs in the constructor, so AllowCreate reflects the session's access
            // type before any handler executes.
            SetPermissions();
        }

        /// <summary>
        /// Each access builds a new InitialIncidentLogDB from the injected connection strings;
        /// nothing is cached between calls.
        /// </summary>
        public InitialIncidentLogDB InitialIncidentLog
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }

        public RootCauseValidationDB rootCauseValidation
        {
            get { return new RootCauseValidationDB(strConnectionString); }
        }

        public void SetPermissions()
        {
            // This is the create permission for discipline D5 under the access type stored in the
            // incident-log session; OnPost refuses to save when it is false.
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(Disciplines.D5, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
        }

        /// <summary>
        /// These bound properties are filled from the posted form on POST.
        /// </summary>
        [BindProperty]
        public int IncidentId { get; set; }
        [BindProperty]
        public LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE.RootCauseValidation RootCauseValidation { get; set; }
        [BindProperty]
        public List<RootCauseValidationResult> RootCauseValidationResults { get; set; }
        

        public async Task<IActionResult> OnGet()
        {
            try
            {
                // Without an active incident-log session there is no incident to attach the
                // validation to, so the user is sent back to the incident log list.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // The rows returned here are the ones the form later posts back as
                    // RootCauseValidationResults.
                    RootCauseValidationResults = await rootCauseValidation.GetRootCauseValidationResultList(IncidentId, 0, OrgId, StoreLocationId);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the page still renders, with the result list possibly
                // unset.
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            int? OrgId = SecuritySession.UserProfile.OrgId;
            long? UserId = SecuritySession.UserProfile.UserId;
            int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // IncidentId is taken from the session, replacing whatever value the form bound.
            IncidentId = InitialIncidentLogSession.IncidentLog_Id;
            try
            {
                if (!AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to perform this action";
                    goto performLoad;
                }
                // Only rows whose Result is true count as selected; for example, three posted rows
                // with one ticked give a count of 1 and pass this check.
                var nullHowCheckcedDetails = RootCauseValidationResults.AsEnumerable().Where(e => e.Result == true).ToList();
                if (nullHowCheckcedDetails.Count < 1 )
                {
                    TempData["ErrorMessage"] = "Select atleast one Causes";
                    goto performLoad;
                }
                // Among the selected rows, a null or empty HowChecked fails validation, while
                // whitespace-only text passes.
                var howCheckedFieldValidation = nullHowCheckcedDetails.AsEnumerable().Where(e => e.HowChecked == "" || e.HowChecked == null).ToList();
                if (howCheckedFieldValidation.Count > 0)
                {
                    TempData["ErrorMessage"] = "Enter value for How Checked";
                    goto performLoad;
                }
                // A zero or null incident id skips saving entirely and falls through to the reload
                // and redirect.
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    RootCauseValidation.IncidentId = IncidentId;
                    var response = await rootCauseValidation.AddUpdateRootCauseValidation(RootCauseValidation, OrgId, StoreLocationId, UserId);
                    if (response != null)
                    {
                        // A positive Id in the response is the new validation's key; zero or
                        // negative means the header save did not succeed.
                        if (Convert.ToInt32(response["Id"].ToString()) > 0)
                        {
                            int rootValidationId = Convert.ToInt32(response["Id"].ToString());
                            TempData["Message"] = response["TempData"].ToString();

                            //save activity log for root cause validation
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId, 20561, "Save", 0, $"Root Cause Validation- {rootValidationId}",
                            3, 2023, false);
                            //results with root cause validation id
                            RootCauseValidationResults.ForEach(w => w.RootCauseValidationId = rootValidationId);

                            // response is reassigned here, so the Id check after this block reads
                            // the result-save response rather than the header response.
                            response = await rootCauseValidation.AddUpdateRootCauseValidationResult(RootCauseValidationResults, OrgId, StoreLocationId, UserId);
                            // A negative Id from the result save leaves the user on the Create
                            // flow with an error; otherwise the user moves on to Update for the
                            // saved record.
                            if (Convert.ToInt32(response["Id"].ToString()) < 0)
                            {
                                TempData["ErrorMessage"] = "Error saving Root Cause Validation Result";
                            }
                            else
                            {
                                return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(rootValidationId.ToString()) });
                            }
                        }
                        // When the header save returns a negative Id, its TempData text becomes
                        // the error message. This check also runs after a failed result save,
                        // replacing the message set above.
                        if (Convert.ToInt32(response["Id"].ToString()) < 0)
                        {
                            TempData["ErrorMessage"] = response["TempData"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and control continues to performLoad, so the user is
                // still redirected.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Every validation failure, caught exception and unsuccessful save ends here. The list
            // is reloaded and the browser is redirected to a fresh GET of Create, with TempData
            // carrying any message across the redirect.
            performLoad:
            RootCauseValidationResults = await rootCauseValidation.GetRootCauseValidationResultList(IncidentId, 0, OrgId, StoreLocationId);
            return RedirectToPage("./Create");
        }
    }
}
