/*
 * Backs the sub-type list page, which searches by title and main type. A GET and a POST both run
 * the same search: the GET shows the initial list with empty filters, and the POST uses the bound
 * filter values. Each search also reloads the main-type dropdown and writes a Search audit entry.
 * Errors are logged, and the page renders with whatever was loaded before the failure.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.ExaminationSubTypeMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        public string ScreenName { set; get; }

        public bool AllowEdit { set; get; }
        [BindProperty]
        public string Title { set; get; }
        [BindProperty]
        public int MainTypeId { set; get; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public List<SelectListItem> ddlMainType { get; set; }

        public List<SubTypeMaster> ExaminationSubTypeMasterList { get; set; }
        public IConfiguration Configuration { get; }

        public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString,
     IConfiguration configuration, IWebHostEnvironment _env)
     : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Uses the connection string read from configuration. The data layer, helper and
                // controller are all built from it.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.ExaminationSubTypeMaster, strConnectionString);
                // Keeps the navigation id from the query string for links rendered by the page.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // Configuration and env are still unset when this helper is built, and
                // GetPermission does not need them.
                Tuple<bool, bool, bool> RowValues = _Common.GetPermission();
                // This page takes the Edit flag (Item2), as the Create page does.
                AllowEdit = RowValues.Item2;
                Configuration = configuration;
                env = _env;
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        public ExaminationSetupDB ExaminationSubTypeMasterDB => new ExaminationSetupDB(strConnectionString);
        public CommonExaminationSubTypeMaster _Common
        {
            get
            {
                return new CommonExaminationSubTypeMaster(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }
        /// <summary>
        /// On a first load Title is null and MainTypeId is 0, so the search runs with an empty
        /// title and a zero main type.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await OnSearchClick();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Uses the same search as GET, with the posted Title and MainTypeId as filters.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await OnSearchClick();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }

        /// <summary>
        /// The steps run in order. If the list query throws, the dropdown and audit steps are
        /// skipped, the list stays null, and the error is logged.
        /// </summary>
        private async Task OnSearchClick()
        {
            try
            {
                SubTypeMaster ObjExaminationMainTypeMasterBE = new SubTypeMaster();
                // A null title becomes an empty string, so the filter sent to the data layer
                // always carries a string.
                ObjExaminationMainTypeMasterBE.Title = Title ?? "";
                ObjExaminationMainTypeMasterBE.MainTypeId = MainTypeId;
                ObjExaminationMainTypeMasterBE.OrgId = 0;
                ExaminationSubTypeMasterList = await ExaminationSubTypeMasterDB.GetSubTypeList(ObjExaminationMainTypeMasterBE, true);
                // Passes "0" as the id list, unlike the fixed list the create helper passes for
                // its dropdown.
                ddlMainType = await _commonController.ExaminationMainTypeMasterGet(false, "0");
                // Every search, including the initial GET, writes an audit entry with no record
                // id.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), Convert.ToInt32(TaskId.ExaminationSetup.ExaminationSubTypeMaster), TaskActionType.Search.ToString(),
                    0, "", 0, 2023);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
    }
}
