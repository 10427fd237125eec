/*
 * Backs the page for forming an incident's team. On load it takes the current incident from
 * InitialIncidentLogSession, fills the incident number, report type, code, name and team-member
 * defaults, and gates the page on the create permission for discipline D1. Two GET handlers return
 * JSON for client-side lookups: an employee by code, and an incident's team leader. A POST handler
 * passes the raw JSON body to CommonIncidentTeamFormation for saving. The incident id and access
 * type travel between pages through session state. OnGet writes the access type back there, so the
 * later permission checks and the save reply use it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation
{
    /// <summary>
    /// Derives from PageModel directly, unlike the index page, so none of MasterPageModel's
    /// construction applies here.
    /// </summary>
    public class CreateModel : PageModel
    {
        public readonly IConfiguration Configuration;
        public readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        public bool AllowEdit
        {
            get;
            set;
        }
        public bool AllowDelete
        {
            get;
            set;
        }
        public bool AllowCreate
        {
            get;
            set;
        }

        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public int hdnAccessTypeId { get; private set; }

        [BindProperty]
        public string IncidentNo { get; set; }

        [BindProperty]
        public string ReportTypeId { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string name { get; set; }

        [BindProperty]
        public string ExpertDetail { get; set; }

        /// <summary>
        /// The CFT leader, team members and reviewers each carry the same set of employee code, id,
        /// department, company, location and name fields, bound from the form. Of these, OnGet
        /// fills only the team-member department id, employee id and department name.
        /// </summary>
        [BindProperty]
        public string CFTLeaderEmployeeCode { get; set; }
        [BindProperty]
        public long CFTLeaderEmployeeId { get; set; }
        [BindProperty]
        public int CFTLeaderDepartmentId { get; set; }
        [BindProperty]
        public string CFTLeaderDepartmentName { get; set; }

        [BindProperty]
        public int CFTLeaderCompanyId { get; set; }

        [BindProperty]
        public int CFTLeaderLocationId { get; set; }

        [BindProperty]
        public string CFTLeaderEmployeeName { get; set; }

        [BindProperty]
        public string TeamMembersEmployeeCode { get; set; }
        [BindProperty]
        public long TeamMembersEmployeeId { get; set; }
        [BindProperty]
        public int TeamMembersDepartmentId { get; set; }
        [BindProperty]
        public string TeamMembersDepartmentName { get; set; }

        [BindProperty]
        public int TeamMembersCompanyId { get; set; }

        [BindProperty]
        public int TeamMembersLocationId { get; set; }

        [BindProperty]
        public string TeamMembersEmployeeName { get; set; }

        [BindProperty]
        public string ReviewersEmployeeCode { get; set; }
        [BindProperty]
        public long ReviewersEmployeeId { get; set; }
        [BindProperty]
        public int ReviewersDepartmentId { get; set; }
        [BindProperty]
        public string ReviewersDepartmentName { get; set; }

        [BindProperty]
        public int ReviewersCompanyId { get; set; }

        [BindProperty]
        public int ReviewersLocationId { get; set; }

        [BindProperty]
        public string ReviewersEmployeeName { get; set; }

        [BindProperty]
        public string EscalationPointEmployeeId { get; set; }

        [BindProperty]
        public string EscalationPointEmployeeName { get; set; }

        [BindProperty]
        public string EscalationPointEmployeeCode { get; set; }

        /// <summary>
        /// Each access builds a new data-access object over the injected connection strings, so no
        /// instance is shared between calls; the two getters below work the same way.
        /// </summary>
        private InitialIncidentTeamFormationDB _InitialIncidentTeamFormationDB
        {
            get { return new InitialIncidentTeamFormationDB(strConnectionString); }
        }

        private CommonIncidentTeamFormation _CommonIncidentTeamFormation
        {
            get { return new CommonIncidentTeamFormation(strConnectionString); }
        }

        private InitialIncidentLogDB InitialIncidentLog
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor
        httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Incident Team Formation";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Reads the access type from session at call time, so any update to the session access
        /// type must happen before this call for the check to see it.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D1, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
        }

        public async Task<IActionResult> OnGet(string id, string accesstype)
        {
            try
            {
                // Both query values arrive encoded and are decoded before any check.
                id = LordeFen.Core.Common.Common.Decode(id);
                accesstype = LordeFen.Core.Common.Common.Decode(accesstype);
                // The user is sent back to the incident log list only when both decoded values are
                // empty and no incident log session is active. An empty id with an active session
                // goes on.
                if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(accesstype) && (!InitialIncidentLog.CheckIfIncidentLogSessionActive()))
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // A missing or zero access type falls back to the session value. For example, an
                // empty accesstype with session access type 2 becomes "2".
                if (LordeFen.Core.Common.Common.CheckNullInt(accesstype) == 0)
                {
                    accesstype = InitialIncidentLogSession.IncidentLog_AccessType.ToString();
                }
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? IncidentLog_AccessType = InitialIncidentLogSession.IncidentLog_AccessType;
                int? EmployeeJobTitleId = SecuritySession.UserProfile.EmployeeJobTitleId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // The incident comes from session, not from the id parameter, which only takes
                // part in the redirect check above. The index page stores this id when it loads an
                // incident.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    IncidentNo = await _CommonIncidentTeamFormation.LoadIncidentNo(IncidentId, OrgId);
                    ReportTypeId = await _CommonIncidentTeamFormation.LoadReportTypeId(IncidentId, OrgId);
                    Code = await _CommonIncidentTeamFormation.LoadReportcode(IncidentId, OrgId);
                    name = await _CommonIncidentTeamFormation.LoadReportname(IncidentId, OrgId);
                    // int.Parse and long.Parse throw on a null or non-numeric result. That sends
                    // control to the catch block and leaves the remaining team-member fields
                    // unset.
                    TeamMembersDepartmentId = int.Parse(await _CommonIncidentTeamFormation.LoadReportnameId(IncidentId, OrgId));
                    TeamMembersEmployeeId = long.Parse(await _CommonIncidentTeamFormation.LoadTeamMembersEmployeeId(IncidentId, OrgId));
                    TeamMembersDepartmentName = await _CommonIncidentTeamFormation.LoadTeamMembersDepartmentName(IncidentId, OrgId);
                }

                ViewData["ReportTypeId"] = ReportTypeId;
                ViewData["Code"] = Code;
                ViewData["name"] = name;
                // Convert.ToInt32 throws a FormatException on non-numeric text, which the catch
                // also handles. A positive value is written back to session, so GetPermission and
                // the save reply use it.
                hdnAccessTypeId = Convert.ToInt32(accesstype);

                if (hdnAccessTypeId > 0)
                {
                    InitialIncidentLogSession.IncidentLog_AccessType = hdnAccessTypeId;
                }

                // IncidentLog_AccessType here is the session value read before that write-back.
                // The permissions load is awaited before GetPermission runs, and a user without
                // create permission is redirected to the list.
                await InitialIncidentLog.GetInitialIncidentSafetyPermissions(UserId, IncidentLog_AccessType, EmployeeJobTitleId, OrgId, StoreLocationId);
                GetPermission();
                if (AllowCreate == false)
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and shown through TempData. The permission
                // check is repeated, so a user without create rights is still redirected; anyone
                // else gets the page with whatever fields were loaded before the failure.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                GetPermission();
                if (AllowCreate == false)
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
            }

            return Page();
        }

        /// <summary>
        /// GET handler addressed as handler=EmployeeByCode, returning the lookup result as JSON.
        /// Inside this method the Code parameter hides the bound Code property.
        /// </summary>
        public async Task<IActionResult> OnGetEmployeeByCode(string Code)
        {
            var result = await _CommonIncidentTeamFormation.EmployeeByCode(Code);
            return new JsonResult(result);
        }

        /// <summary>
        /// Razor Pages strips only the OnGet prefix, so this handler's name is GetTeamLeaderDetail.
        /// It returns the given incident's team leader as JSON.
        /// </summary>
        public async Task<IActionResult> OnGetGetTeamLeaderDetail(int IncidentId)
        {
            EmployeeDetails obj = await _InitialIncidentTeamFormationDB.GetTeamLeaderDetail(IncidentId);
            return new JsonResult(obj);
        }


        /// <summary>
        /// Takes the request body as an untyped object and hands it unchanged to
        /// CommonIncidentTeamFormation for saving.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDetails([FromBody] object formData)
        {
            try
            {
                // The check relies only on the access type already in session. Without create
                // permission the client gets an empty JSON string, the same reply as after an
                // exception.
                GetPermission();
                if (!AllowCreate)
                {
                    return new JsonResult("");
                }
                long OutInitialLogId = await _CommonIncidentTeamFormation.OnPostSaveDetails(formData);
                // On success the reply carries the session incident id and access type, each
                // passed through Common.Encode, which is the encoded form the OnGet handlers
                // decode.
                return new JsonResult(new { Id = LordeFen.Core.Common.Common.Encode(InitialIncidentLogSession.IncidentLog_Id.ToString()), accessType = LordeFen.Core.Common.Common.Encode(InitialIncidentLogSession.IncidentLog_AccessType.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
    }
}
