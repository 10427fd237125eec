/*
 * Serves the page for adding a root cause investigation to the incident held in the incident log
 * session. The constructor computes the create permission once. OnGet sends the user back to the
 * incident log list when no incident session is active, and otherwise may load the incident
 * number. OnPostSaveDetails receives a JSON body and hands it unchanged to
 * CommonRootCauseInvestigation, which builds the response. It answers with 403 when the create
 * permission is missing.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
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
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.RootCauseInvestigation
{
    public class CreateModel : PageModel
    {
        public string ScreenName { get; set; }

        public IConfiguration Configuration { get; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        public IOptions<ConnectionStrings> strConnectionString { get; }
        [BindProperty]
        public int HdnId { get; set; }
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
        [BindProperty]
        public string OrderIndex { get; set; } = null;

        /// <summary>
        /// Expression-bodied, so each access builds a new helper over the injected connection
        /// strings and nothing is cached between calls.
        /// </summary>
        private CommonRootCauseInvestigation _CommonRootCauseInvestigation => new CommonRootCauseInvestigation(strConnectionString);

        private InitialIncidentLogDB InitialIncidentLog => new InitialIncidentLogDB(strConnectionString);

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Root Cause Investigation";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
            // Permissions are computed here in the constructor, so AllowCreate reflects the
            // session access type at the moment the page model is created for the request, and
            // OnPostSaveDetails uses that value without recomputing it.
            GetPermission();
        }

        private void GetPermission()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D4, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }

                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                // The incident number is loaded only when CheckNullInt gives a value above zero
                // for the route Id. Otherwise IncidentNo stays null while the page still renders.
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0)
                {
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    CommonIncidentTeamFormation CommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await CommonIncidentTeamFormation.LoadIncidentNo(IncidentId, OrgId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        public async Task<IActionResult> OnPostSaveDetails([FromBody] object formData)
        {
            try
            {
                if (!AllowCreate)
                {
                    return new StatusCodeResult(StatusCodes.Status403Forbidden);
                }
                // The body is passed through as a plain object, and its parsing and saving happen
                // inside CommonRootCauseInvestigation.OnPostSaveDetails.
                var result = await _CommonRootCauseInvestigation.OnPostSaveDetails(formData);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure is logged and answered with an empty JSON string, so the client
                // receives a normal success status rather than an error code.
                return new JsonResult("");
            }
        }
    }
}
