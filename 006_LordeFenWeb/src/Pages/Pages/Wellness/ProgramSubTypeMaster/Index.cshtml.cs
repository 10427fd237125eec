/*
 * Razor Pages model for the program sub type list, with a search by code, title and program type.
 * The constructor loads the screen title, hdnNavId and the Create and Update permissions. OnGet
 * and OnPost both run ListProgramSubTypeMaster with the current search fields and then refill the
 * program type filter. On GET these fields are unset, so the search runs with type 0 and null
 * text. Each successful search writes a Search audit entry, and OnGet then adds a View entry.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Wellness.ProgramSubTypeMaster
{
    public class IndexModel : MasterPageModel
    {

        //common
        #region Common
        private readonly IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        private readonly IConfiguration configuration;
        public readonly IOptions<Core.AppSettings> appSettings;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowCreate { get; set; }
        #endregion

        /// <summary>
        /// Read from the query string in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        //BindProperty
        [BindProperty]
        public string SearchCode { get; set; }
        [BindProperty]
        public string SearchTitle { get; set; }
        /// <summary>
        /// Holds 0 when no type is chosen, and is passed straight to the list query together with
        /// the two text filters.
        /// </summary>
        [BindProperty]
        public int SearchProgramTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> searchProgramTypeList { get; set; } = new List<SelectListItem>();

        //filter
        [BindProperty]
        public bool IsObsolete { get; set; }




        //object
        public List<Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster> ProgramSubTypeMasters { get; set; }


        /// <summary>
        /// Errors are logged and swallowed, so a failure leaves ScreenName or the permissions at
        /// their defaults.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor, IOptions<Core.AppSettings> _app) : base(httpContextAccessor, strConnectionString)
        {
            try
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, _strConnectionString);
                this.configuration = configuration;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                appSettings = _app;
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        //DA

        #region DataObject

        public LordeFen.Infrastructure.Business.Wellness.ProgramSubTypeMasterDA _programSubTypeMasterDA { get { return new LordeFen.Infrastructure.Business.Wellness.ProgramSubTypeMasterDA(_strConnectionString); } }

        public LordeFen.Infrastructure.Business.Wellness.ProgramTypeMasterDA _programTypeMasterDA { get { return new LordeFen.Infrastructure.Business.Wellness.ProgramTypeMasterDA(_strConnectionString); } }
        #endregion
        public async Task OnGet()
        {
            try
            {

                // ListProgramSubTypeMaster and BindProgramTypeList log their own exceptions, so
                // this catch mostly sees failures of the View audit call or the session profile.
                await ListProgramSubTypeMaster();
                await BindProgramTypeList();
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, AuditActions.View.ToString(), 0, "");
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Posting the search form re-runs the query with the bound Search fields and rebuilds the
        /// filter list, since neither is kept between requests.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await ListProgramSubTypeMaster();
                await BindProgramTypeList();
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            // This method has no try of its own, so an exception from the first check reaches the
            // constructor's catch and leaves AllowEdit false as well.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.ProgramSubTypeMaster, BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.ProgramSubTypeMaster, BaseFrameworkBE.PermissionType.Update);
        }

        private async Task ListProgramSubTypeMaster()
        {
            try
            {
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                // Filters by the session's organisation and the three search fields; the fixed 2
                // is passed on unchanged.
                ProgramSubTypeMasters = await _programSubTypeMasterDA.ListProgramSubTypeMaster(SearchProgramTypeId, orgId, 2, SearchCode, SearchTitle);

                // The Search audit entry is written only when the query returns, since a throw
                // skips to the catch.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, AuditActions.Search.ToString(), 0, "");

            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }


        //Dropdownlist
        #region DropDown

        public async Task BindProgramTypeList()
        {
            try
            {
                List<Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster> result = new List<Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster>();

                short orgId = (short)SecuritySession.UserProfile.OrgId;
                // Uses the same program type query as the edit pages, but awaited, because this
                // method is only called from async handlers.
                result = await _programTypeMasterDA.ListProgramTypeMaster(orgId, (int)Wellness.ProgramTypeIdentity.Program, "", "");

                searchProgramTypeList = result.Select(x => new SelectListItem
                {
                    Value = x.Id.ToString(),
                    Text = x.Title,
                }).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

    }
}
