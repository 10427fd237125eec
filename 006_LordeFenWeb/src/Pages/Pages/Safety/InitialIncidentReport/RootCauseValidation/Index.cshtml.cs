/*
 * Shows the root cause validation for the incident in the incident-log session; the page model has
 * no POST handler. The constructor sets AllowCreate from the D5 create permission and turns it off
 * when a validation already exists for the incident. GET loads, in order, the incident's IIR
 * number, its validation record, the valid root cause rows and the question-and-answer list. The
 * last two calls are keyed by the Id of the record returned by the second.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Administration;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.RootCauseValidation
{
    public class IndexModel : PageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public int IncidentId { get; set; }
        public string IncidentIIRNo { get; set; }
        public LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE.RootCauseValidation RootCauseValidation { get; set; }
        public List<RootCauseValidationResult> RootCauseValidationResults { get; set; }
        public List<RootCauseValidationQA> RootCauseQAList { get; set; }
        

        public IndexModel(
           IOptions<ConnectionStrings> _strConnectionString,
           IHttpContextAccessor httpContextAccessor,
           IConfiguration configuration
           )
        {
            strConnectionString = _strConnectionString;
            ScreenName = "Root Cause Validation";
            // This runs at construction, so the permission and existence check use the incident id
            // held in the session at that moment.
            SetPermissions();
        }
        /// <summary>
        /// Each access creates a fresh data-access object from the injected connection strings.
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
            int? OrgId = SecuritySession.UserProfile.OrgId;
            int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(Disciplines.D5, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
            // The check is scoped to the session user's organisation and store location as well as
            // the incident id.
            var response = rootCauseValidation.CheckIfValidationExists(InitialIncidentLogSession.IncidentLog_Id, OrgId, StoreLocationId);
            // A true Result means the incident already has a validation, so creating another is
            // disabled even when the user holds the permission.
            if(response.Result == true)
            {
                AllowCreate = false;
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
                // These defaults let the page render with an empty root cause and no rows when the
                // session has no incident id or a later load throws.
                RootCauseValidation = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE.RootCauseValidation();
                RootCauseValidation.RootCause = string.Empty;
                RootCauseValidationResults = new List<RootCauseValidationResult>();
                // The incident id always comes from the session; the page takes none from the
                // request.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    IncidentIIRNo = await rootCauseValidation.GetIncidentIIRNo(IncidentId, OrgId, StoreLocationId);
                    // The Id of the loaded record selects which result rows and QA entries belong
                    // to it in the next two calls.
                    RootCauseValidation = await rootCauseValidation.GetRootCauseValidation(IncidentId, OrgId, StoreLocationId);
                    RootCauseValidationResults = await rootCauseValidation.GetValidRootCausesList(IncidentId, RootCauseValidation.Id, OrgId, StoreLocationId);
                    // RootCauseQAList is assigned only here, so it stays null when the incident id
                    // is not positive or an earlier call throws.
                    RootCauseQAList = await rootCauseValidation.GetRootCausesQAList(IncidentId, 0,RootCauseValidation.Id, OrgId, StoreLocationId);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the page renders with whatever had been loaded before the
                // failure.
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
    }

}
