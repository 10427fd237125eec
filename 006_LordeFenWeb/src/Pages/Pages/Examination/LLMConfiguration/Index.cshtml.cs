/*
 * Lists all LLM configuration records. The constructor sets the screen title, navigation id and
 * the create, edit and delete permission flags on every request. OnGet then loads the list through
 * a fresh LLMConfigurationDB.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.LLMConfiguration
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public readonly IOptions<AppSettings> appSettings;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string ModelProvider { get; set; }
        [BindProperty]
        public string ModelProviderType { get; set; }
        [BindProperty]
        public string ModelName { get; set; }
        [BindProperty]
        public string APIKey { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Null until OnGet loads it, and still null if loading fails.
        /// </summary>
        public List<LLMConfig> LLMConfigurationDataList { get; set; }
        public LLMConfigurationDB DBObject
        {
            get
            {
                return new LLMConfigurationDB(strConnectionString);
            }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _app) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception is only logged and the remaining steps are skipped. A failure before
            // GetPermission, such as converting hdnNavId, leaves all three permission flags false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Examination.LLMConfiguration, strConnectionString);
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

        /// <summary>
        /// The three flags are exposed as properties and recomputed on every request from the
        /// user's task permissions.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.LLMConfiguration, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.LLMConfiguration, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.LLMConfiguration, PermissionType.Delete);
        }

        public async Task OnGet()
        {
            try
            {
                // GetLLMConfigurationGetList catches its own exceptions. A failing database call
                // therefore leaves LLMConfigurationDataList null without reaching this catch or
                // setting "Error on Loading".
                await GetLLMConfigurationGetList();
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }
        }

        private async Task GetLLMConfigurationGetList()
        {
            try
            {
                // Reading DBObject creates a new data object just for this query.
                LLMConfigurationDataList = await DBObject.LLMConfigurationGetList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    }
}
