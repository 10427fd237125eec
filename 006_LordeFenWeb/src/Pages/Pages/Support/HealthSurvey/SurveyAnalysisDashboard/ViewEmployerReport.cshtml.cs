/*
 * Backs a report page that takes an encoded id from the request, decodes it to a long, and loads
 * the employer report DataSet into Result for the page to render. The constructor sets the
 * connection settings, screen title and create/edit permissions the same way as the dashboard
 * page.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Helper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyAnalysisDashboard
{
    public class ViewEmployerReport : MasterPageModel
    {
        private readonly IWebHostEnvironment Environment;
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public IOptions<ConnectionStrings> strConnectionString { get; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }

        public DataSet Result { get; set; }

        

        public GetPhotoList BindPhotoList { get; set; }
      
        /// <summary>
        /// Holds a file name, a photo and a size, all as strings; the page exposes one instance
        /// through BindPhotoList.
        /// </summary>
        public class GetPhotoList
        {
            public string FileName { get; set; }
            public string photo { get; set; }
            public string size { get; set; }
        }

        /// <summary>
        /// Each access creates a new helper from strConnectionString, so it works only after the
        /// constructor has set that property.
        /// </summary>
        private SurveyAnalysisDashboardDB _surveyAnalysisDashboardDB
        {
            get { return new SurveyAnalysisDashboardDB(strConnectionString); }
        }

        private SurveyTemplateMasterDB SurveyTemplateMasterDBObj
        {
            get { return new SurveyTemplateMasterDB(strConnectionString); }
        }
        /// <summary>
        /// The hosting environment is kept so the page can reach WebRootPath. The connection
        /// options built from configuration replace the injected ones before any helper is used.
        /// </summary>
        public ViewEmployerReport(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Environment = _environment;
            ScreenName = SetScreenTitle((int)SupportScreenId.HealthSurvey.SurveyAnalysisDashboard, _strConnectionString);
            Configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            var _screenPermission = GetPermission();
            AllowCreate = _screenPermission.Item1;
            AllowEdit = _screenPermission.Item2;
        }

        public async Task OnGet(string Id)
        {
            GetPhotoList getPhotoList = new GetPhotoList();

            string Path = this.Environment.WebRootPath;

            // Id is expected in the form produced by the dashboard's OnGetEncodeData. There is no
            // try block here, so a decoding or conversion failure propagates out of the handler.
            Result = await SurveyTemplateMasterDBObj.EmployerViewReport(Convert.ToInt64(LordeFen.Core.Common.Common.Decode(Id)));
        }
        /// <summary>
        /// These are the same three checks as on the dashboard page, so both pages grant the same
        /// create, update and reopen rights.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            var _AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.SurveyAnalysisDashboard, PermissionType.Create);
            var _AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.SurveyAnalysisDashboard, PermissionType.Update);
            var _AllowReopen = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.SurveyAnalysisDashboard, PermissionType.Reopen);
            return new Tuple<bool, bool, bool>(_AllowCreate, _AllowEdit, _AllowReopen);
        }
    }
}
