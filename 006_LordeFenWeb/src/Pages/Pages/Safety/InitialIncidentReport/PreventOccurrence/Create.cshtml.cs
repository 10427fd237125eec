/*
 * Serves the Razor page for recording preventive measures on an incident, with JSON handlers for a
 * picklist and a save. The constructor stores the connection options and then fixes AllowCreate
 * once per request from the session's access type for discipline D8. OnGet requires an active
 * incident log session, otherwise redirecting to the incident log index, and loads the incident
 * number for the session's incident and organisation. The handlers log any exception and answer
 * with an empty JSON string instead of throwing. The save handler also returns that empty string
 * when the session is inactive or creation is not allowed.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.PreventOccurrence
{
    public class CreateModel : PageModel
    {
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Expression-bodied, so each access builds a new data-access object from the current
        /// connection options; it works only after the constructor has assigned
        /// strConnectionString.
        /// </summary>
        private InitialIncidentLogDB InitialIncidentLog => new(strConnectionString);
        private CommonPreventOccurrence _CommonPreventOccurrence => new(strConnectionString);
        private PreventOccurrenceDB _PreventOccurrenceDB => new(strConnectionString);

        public IOptions<LordeFen.Core.ConnectionStrings> strConnectionString { get; }
        [BindProperty]
        public int IncidentId { get; set; }
        [BindProperty]
        public int HiddenId { get; set; }
        [BindProperty]
        public int PreventiveMeasuresId { get; set; }
        [BindProperty]
        public string IncidentNo { get; set; }
        [BindProperty]
        public string FeasibleHorizontalDeployment { get; set; }

        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            ScreenName = "Prevent Occurrence";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
            // Must come after the assignment above, because GetPermission reaches the database
            // through InitialIncidentLog, which reads strConnectionString.
            GetPermission();
        }

        private void GetPermission()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(Disciplines.D8, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
        }
        public async Task<IActionResult> OnGet()
        {
            try
            {
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return (RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index"));
                }
                else
                {
                    IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                    // Load Incident No
                    if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                    {
                        CommonIncidentTeamFormation CommonIncidentTeamFormation = new CommonIncidentTeamFormation(strConnectionString);
                        int? OrgId = SecuritySession.UserProfile.OrgId;
                        IncidentNo = await CommonIncidentTeamFormation.LoadIncidentNo(IncidentId, OrgId);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The page is still returned below, so the user sees this message along with
                // whatever fields loaded before the failure.
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        // Load Pre Doc Standard List
        public async Task<IActionResult> OnPostLoadPreDocStandard()
        {
            try
            {
                int? OrgId = SecuritySession.UserProfile.OrgId;
                List<SelectListItem> items = await _PreventOccurrenceDB.LoadPreDocStandard(OrgId);
                return new JsonResult(items);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client gets the same empty string for an error as for an empty result shape
                // mismatch, so it cannot tell a failure apart from other empty answers here.
                return new JsonResult("");
            }
        }
        // Save Details
        public async Task<IActionResult> OnPostSaveDetails([FromBody] object formData)
        {
            try
            {
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive() || !AllowCreate)
                {
                    return new JsonResult("");
                }
                // This local HiddenId is separate from the bound property of the same name, which
                // stays unchanged by the save.
                int HiddenId = await _CommonPreventOccurrence.SaveDetails(formData);
                if (HiddenId > 0)
                {
                    TempData["Message"] = "Created Successfully";
                }
                // The id is encoded whatever its value, so a result of 0 still yields an encoded
                // value, just without the success message set above.
                return new JsonResult(new { HiddenId = LordeFen.Core.Common.Common.Encode(HiddenId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
