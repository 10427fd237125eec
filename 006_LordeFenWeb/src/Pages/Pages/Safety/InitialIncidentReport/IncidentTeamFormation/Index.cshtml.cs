/*
 * Lists the team-formation records of one incident. OnGet resolves the incident id and access type
 * from the encoded query string, falling back to InitialIncidentLogSession when they are absent.
 * It then loads the incident number and the records, and stores the id and any positive access
 * type back in session. After that, permissions are loaded and AllowCreate is set from the
 * discipline D1 create permission. OnPost reloads the list for the incident id posted back from
 * the form, and failures on either path are logged and reported through TempData while the page
 * still renders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Web.Pages;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation
{
    public class IndexModel : MasterPageModel
    {
        public readonly IConfiguration Configuration;
        public readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Stays null when the incident id resolves to zero or when loading fails before the query
        /// returns.
        /// </summary>
        public List<InitialIncidentTeamFormation> InitialIncidentTeamFormationList { get; set; }

        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public string IncidentNo { get; set; }

        [BindProperty]
        public List<SelectListItem> IncidentList { get; set; }

        [BindProperty]
        public int hdnAccessTypeId { get; set; }

        /// <summary>
        /// Each getter builds a new data-access object from the connection strings on every access.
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

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor
        httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = "Incident Team Formation";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
        }

        private void GetPermission()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D1, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
        }

        public async Task<IActionResult> OnGet(string id, string accesstype)
        {
            try
            {
                id = LordeFen.Core.Common.Common.Decode(id);
                accesstype = LordeFen.Core.Common.Common.Decode(accesstype);
                if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(accesstype) && (!InitialIncidentLog.CheckIfIncidentLogSessionActive()))
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // Unlike on the create page, the id parameter is used here. A missing or zero id
                // falls back to the session incident; for example, an empty id with session
                // incident 15 becomes "15".
                if (LordeFen.Core.Common.Common.CheckNullInt(id) == 0)
                {
                    id = InitialIncidentLogSession.IncidentLog_Id.ToString();
                }

                if (LordeFen.Core.Common.Common.CheckNullInt(accesstype) == 0)
                {
                    accesstype = InitialIncidentLogSession.IncidentLog_AccessType.ToString();
                }
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? IncidentLog_AccessType = InitialIncidentLogSession.IncidentLog_AccessType;
                int? EmployeeJobTitleId = SecuritySession.UserProfile.EmployeeJobTitleId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // Only a positive id loads data. With id 0, IncidentNo and the list stay unset.
                if (LordeFen.Core.Common.Common.CheckNullInt(id) > 0)
                {
                    IncidentId = Convert.ToInt32(id);
                    IncidentNo = await _CommonIncidentTeamFormation.LoadIncidentNo(IncidentId, OrgId);

                    InitialIncidentTeamFormation ov_InitialIncidentTeamFormation = new InitialIncidentTeamFormation();
                    ov_InitialIncidentTeamFormation.IncidentId = IncidentId;
                    // The object passed as a filter has only IncidentId set before the query.
                    InitialIncidentTeamFormationList = await _InitialIncidentTeamFormationDB.GetInitialIncidentTeamFormation(ov_InitialIncidentTeamFormation);
                    // The create page reads its incident from this session value, so opening it
                    // after this page works on the same incident.
                    InitialIncidentLogSession.IncidentLog_Id = IncidentId;
                }

                // A non-numeric access type throws here and is handled by the catch. A positive
                // one replaces the session value.
                hdnAccessTypeId = Convert.ToInt32(accesstype);

                if (hdnAccessTypeId > 0)
                {
                    InitialIncidentLogSession.IncidentLog_AccessType = hdnAccessTypeId;
                }

                // The permissions load uses the access type read from session before that
                // replacement, while GetPermission reads the updated value. Here, lacking create
                // permission causes no redirect; the result is only kept in AllowCreate.
                await InitialIncidentLog.GetInitialIncidentSafetyPermissions(UserId, IncidentLog_AccessType, EmployeeJobTitleId, OrgId, StoreLocationId);
                GetPermission();
            }
            catch (Exception ex)
            {
                // Errors are logged and reported through TempData, and the page is still returned.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            return Page();
        }

        /// <summary>
        /// Returning Task instead of an action result makes Razor Pages render the page after this
        /// handler. The list is rebuilt from the IncidentId bound from the posted form, with no
        /// session or permission lookups.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                InitialIncidentTeamFormation ov_InitialIncidentTeamFormation = new InitialIncidentTeamFormation();
                ov_InitialIncidentTeamFormation.IncidentId = IncidentId;
                InitialIncidentTeamFormationList = await _InitialIncidentTeamFormationDB.GetInitialIncidentTeamFormation(ov_InitialIncidentTeamFormation);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
    }
}
