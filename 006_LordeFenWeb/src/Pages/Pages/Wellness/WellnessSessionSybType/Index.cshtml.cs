/*
 * Lists WellnessSessionSybType records for the signed-in user's organisation, with optional
 * filters by session type, code and title. The constructor sets the connection, screen title,
 * navigation id and the edit and create rights. OnGet loads the list with the default filter
 * values, and OnPost reloads it with the posted filters; both also fill the session-type filter
 * dropdown. Each load writes a Search audit entry, and a GET also writes a View entry.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Wellness.WellnessSessionSybType
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration configuration;
        public readonly IOptions<AppSettings> appSettings;
        public string ScreenName { get; set; }

        /// <summary>
        /// No handler in this class checks these flags; they are public for the page to read.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowCreate { get; set; }


        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// SearchCode, SearchTitle and SearchSessionTypeId are bound only on POST, because
        /// BindProperty does not bind GET requests by default. On a GET they stay null, null and 0.
        /// </summary>
        [BindProperty]
        public string SearchCode { get; set; }

        [BindProperty]
        public string SearchTitle { get; set; }

        [BindProperty]
        public int SearchSessionTypeId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public List<SelectListItem> searchSessionTypeList { get; set; } = new List<SelectListItem>();

        /// <summary>
        /// Stays null if the list query throws, because ListWellnessSessionSybType catches and logs
        /// its own errors.
        /// </summary>
        public List<LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionSybType> WellnessSessionSybTypes { get; set; }

        public IndexModel(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor
            , IOptions<AppSettings> _app) : base(httpContextAccessor, strConnectionString)
        {
            try
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.WellnessScreenId.Program.SessionSybType, _strConnectionString);
                this.configuration = configuration;
                // If reading hdnNavId throws, appSettings and both permissions are left unset and
                // the exception is only logged.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                appSettings = _app;
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each access builds a fresh data-access object from _strConnectionString.
        /// </summary>
        public WellnessSessionSybTypeDA _wellnessSessionSybTypeDA => new WellnessSessionSybTypeDA(_strConnectionString);
        public WellnessSessionTypeDA _wellnessSessionTypeDA => new WellnessSessionTypeDA(_strConnectionString);
        public async Task OnGet()
        {
            try
            {
                // Both helpers catch their own exceptions, so this catch only sees failures from
                // the View audit call below.
                await ListWellnessSessionSybType();
                await BindSessionTypeList();
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                   (int)BaseFrameworkBE.WellnessScreenId.Program.SessionSybType, "View", 0, "", (int)BaseFrameworkBE.Category.Wellness, (int)BaseFrameworkBE.EmployerCodingConfigurationCategory.Wellness);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        public async Task OnPost()
        {
            try
            {
                // Reruns the same loads with the posted filters. No View entry is written here,
                // only the Search entry inside ListWellnessSessionSybType.
                await ListWellnessSessionSybType();
                await BindSessionTypeList();
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            // The Update right gives AllowEdit and the Create right gives AllowCreate; both are
            // read once per request.
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.SessionSybType,
                           BaseFrameworkBE.PermissionType.Update);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.SessionSybType,
                          BaseFrameworkBE.PermissionType.Create);

        }

        private async Task ListWellnessSessionSybType()
        {
            try
            {
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                // The filters are passed straight through, with 2 as the third argument. The list
                // is assigned before the audit call, so a failed audit still leaves results to
                // show.
                WellnessSessionSybTypes = await _wellnessSessionSybTypeDA.ListWellnessSessionSybType(SearchSessionTypeId, orgId,2, SearchCode, SearchTitle);
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                   (int)BaseFrameworkBE.WellnessScreenId.Program.SessionSybType, "Search", 0, "", (int)BaseFrameworkBE.Category.Wellness, (int)BaseFrameworkBE.EmployerCodingConfigurationCategory.Wellness);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private async Task BindSessionTypeList()
        {
            try
            {
                List<LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionType> sessionType = new List<LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionType>();
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                // The same session-type query as the Create page, awaited here rather than blocked
                // on, because it runs from the handlers and not from the constructor.
                sessionType = await _wellnessSessionTypeDA.ListWellnessSessionType(orgId, 1, "", "");
                searchSessionTypeList = sessionType.Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Title }).ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

    }
}
