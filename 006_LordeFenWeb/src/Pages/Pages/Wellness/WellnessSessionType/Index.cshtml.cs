/*
 * Lists the organisation's wellness session types, optionally filtered by code and title. The
 * constructor resolves the connection string, the screen title and hdnNavId, and sets the create
 * and edit permission flags for the view. GET and POST both load the list through
 * ListWellnessSessionType, which also writes a Search audit entry. GET then adds a View entry.
 * Errors are logged, and where they reach a handler they are reported through TempData.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Wellness.WellnessSessionType
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from configuration in the constructor and used for every data-access object on
        /// this page.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration configuration;
        public readonly IOptions<AppSettings> appSettings;
        public string ScreenName { get; set; }


        public bool AllowEdit { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Read from the query string in the constructor rather than from a posted form.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Bound from the posted search form; both filters are null on a plain GET.
        /// </summary>
        [BindProperty]
        public string? SearchCode { get; set; }
        [BindProperty]
        public string? SearchTitle { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Filled by ListWellnessSessionType and left null when the listing throws.
        /// </summary>
        public List<Core.Business.WellnessBE.ProgramBE.WellnessSessionType> WellnessSessionType { get; set; }

        public IndexModel(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _app) :base(httpContextAccessor, strConnectionString)
        
        {
            // GetPermission has no try block of its own, so its exceptions land here and both
            // permission flags stay false. A non-numeric hdnNavId also throws, which skips
            // GetPermission with the same result. A missing hdnNavId gives 0.
            try
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType, _strConnectionString);
                this.configuration = configuration;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                appSettings = _app;
                GetPermission();
            }
            catch (Exception ex)
            {
                 Log.Error(ex, ex.Message);
            }

        }
        public WellnessSessionTypeDA _wellnessSessionTypeDA
        {
            get
            {
                return new WellnessSessionTypeDA(_strConnectionString);
            }
        }
        /// <summary>
        /// A GET writes two audit entries: Search from the listing call, then View.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Exceptions inside the listing are logged there and never reach this catch, so
                // the error message appears only when the View audit call fails.
                await ListWellnessSessionType();
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                          SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                          (int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType,
                          AuditActions.View.ToString(), 0, "", (int)Core.Framework.BaseFrameworkBE.ProductType.Wellness, (int)Core.Framework.BaseFrameworkBE.ProductActivityType.Program);

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                 Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Reruns the listing using the search fields bound from the posted form.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await ListWellnessSessionType();

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                 Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Wellness.SessionType, Core.Framework.BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Wellness.SessionType, Core.Framework.BaseFrameworkBE.PermissionType.Update);

        }

        private async Task ListWellnessSessionType()
        {
            try
            {
                // The organisation id is narrowed to short for the data-access call, so only
                // values inside the short range pass unchanged.
                short OrgId = (short)SecuritySession.UserProfile.OrgId;

                WellnessSessionType = await _wellnessSessionTypeDA.ListWellnessSessionType(OrgId, 2, SearchCode, SearchTitle);
                // Written after each successful listing, whether it was reached from GET or POST;
                // a failed listing skips it.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                          SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                          (int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType,
                          AuditActions.Search.ToString(), 0, "", (int)Core.Framework.BaseFrameworkBE.ProductType.Wellness, (int)Core.Framework.BaseFrameworkBE.ProductActivityType.Program);

            }
            catch (Exception ex)
            {
                 Log.Error(ex, ex.Message);
            }
        }
        
    }
}
