/*
 * Backs a report-criteria page: the constructor resolves the connection string and screen title,
 * OnGet fills the report, view-mode, target-group, employee, gender and examination drop-downs,
 * and two JSON POST handlers return the participant-type list and the report result. Database and
 * service objects are built fresh from the resolved connection string on each property read, so
 * none is kept between calls. Two lookup lists are cached per organisation, one in a cache owned
 * by the page instance and one in the injected cache. The constructor, OnGet and both handlers
 * catch exceptions, log them through Serilog and go on, returning an empty list or an empty-string
 * JSON result where a value is due.
 */
using ClosedXML;
using ClosedXML.Excel;
using Dapper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.CodeAnalysis;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Service;
using LordeFen.Web;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Org.BouncyCastle.Ocsp;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CSRReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor before the services below are used, because CommonFunction is
        /// built from this value and strConnectionString.
        /// </summary>
        readonly IConfiguration Configuration;
        readonly IOptions<ConnectionStrings> strConnectionString;
        private IOptions<AppSettings> _AppSetting;

        /// <summary>
        /// Created with each page instance and used only by LoadDropParticipantTypeDropDowns, whose
        /// key is prefixed with the organisation id so organisations do not share an entry.
        /// </summary>
        private readonly LazyCache.IAppCache cache = new LazyCache.CachingService();
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();

        /// <summary>
        /// Injected cache used for the examination list; it is assigned last in the constructor, so
        /// an earlier exception there leaves it unassigned.
        /// </summary>
        private readonly ICache _Cache;

        public string ScreenName { get; set; }

        [BindProperty]
        public int ParticipantType { get; set; }
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string Examination { get; set; }
        [BindProperty]
        public string AgeFrom { get; set; }
        [BindProperty]
        public string AgeTo { get; set; }
        [BindProperty]
        public string EmployeeTypeGroup { get; set; }
        [BindProperty]
        public string Report { get; set; }
        [BindProperty]
        public int Gender { get; set; }
        [BindProperty]
        public int Setup { get; set; }
        [BindProperty]
        public int OtherType { get; set; }
        [BindProperty]
        public string ViewMode { get; set; }
        [BindProperty]
        public string EmployeeGroup { get; set; }
        [BindProperty]
        public string TargetGroup { get; set; }
        [BindProperty]
        public int UserId { get; set; }
        [BindProperty]
        public int ReportId { get; set; }
        [BindProperty]
        public string EmployeeSubType { get; set; }
        [BindProperty]
        public string EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeGroup { get; set; }
        public int Doctor { get; set; }


        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }


        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExamination { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlOtherType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDoctor { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }
        [BindProperty]
        public List<SelectListItem> Examiantion { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParticipantType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }
        public List<SelectListItem> ddlFilter { get; set; }
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }

        /// <summary>
        /// Steps run in order inside one try block; if any step throws, the error is logged, the
        /// page is still created, and the fields assigned after that step keep their defaults.
        /// </summary>
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration, ICache cache) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection options from the base constructor are replaced by the value built
                // from configuration, and every service property below reads this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.CSRList, strConnectionString);
                Configuration = configuration;

                // The asynchronous department list is waited on synchronously here, because a
                // constructor cannot await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // An absent hdnNavId query value converts to 0, while a non-numeric value throws
                // and sends control to the catch, skipping the localizer and cache assignments.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
                _Cache = cache;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each read builds a new clConn, so one method that uses clConnObj three times works with
        /// three separate instances over the same connection string.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }
        private ExaminationService ExaminationServiceClient
        {
            get { return new ExaminationService(strConnectionString); }
        }
        public ExaminationDB DataAccessObjectExam
        {
            get { return new ExaminationDB(strConnectionString, _AppSetting); }
        }

        /// <summary>
        /// Returns the reports available to the signed-in user as drop-down items, or an empty list
        /// if the lookup or conversion throws.
        /// </summary>
        public List<SelectListItem> GetReportDropDownData()
        {
            List<SelectListItem> lstDropDown = new List<SelectListItem>();
            List<ReportDetail> reportdetail = new List<ReportDetail>();
            try
            {
                // The user id comes from the session profile, and the second argument, 11, is
                // passed as is.
                reportdetail = SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 11);
                // Each report's Name becomes the item text and its Id the value; no item starts
                // selected.
                var lstDevice = reportdetail.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false
                    };
                });
                return lstDevice;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return lstDropDown;
        }

        /// <summary>
        /// The lists are loaded one after another, so a failure stops the rest: any list after the
        /// failing call stays null and the error is only logged.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlReport = GetReportDropDownData();
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlTargetGroup = await commonFunction.LoadDropDownsTargetGroupMaster();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
                ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                ddlExamination = await LoadExaminationDropDowns();
                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
        }

        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper objdropdown = new StaticDataHelper();
            return objdropdown.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// The factory runs only when the key is missing; for organisation 5 the key is
        /// "5_LoadDropParticipantTypeDropDowns", and later calls for that organisation reuse the
        /// stored list without querying.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropParticipantTypeDropDowns()
        {
            var SQL = SQLConstants.SELECT_PARTICIPANT_TYPE;

            IEnumerable<SelectListItem> dtResult;
            var myList = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropParticipantTypeDropDowns", () => clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text
               , new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, (false).ToString())
               ,clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()) }));
            dtResult = myList;
            return dtResult.ToList<SelectListItem>();
        }

        /// <summary>
        /// The cached result is copied into a new list on return, so a caller that changes the
        /// returned list does not change the cached one.
        /// </summary>
        public async Task<List<SelectListItem>> LoadExaminationDropDowns()
        {
            var SQL = SQLConstants.SELECT_EXAMINATION;
            IEnumerable<SelectListItem> dtResult;
            // This list goes through the injected cache, not the page's own cache field. The key
            // is built from the organisation id and the store location id, as the query is given
            // both.
            var myList = await _Cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadExaminationDropDowns", () => clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text
                , new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, (false).ToString())
                    ,clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
                ,clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()) }));
            dtResult = myList;
            return dtResult.ToList<SelectListItem>();
        }

        /// <summary>
        /// The request body is read as loose JSON, so ParticipantType is a dynamic token rather
        /// than a typed field, and the local string of the same name is never read.
        /// </summary>
        public async Task<JsonResult> OnPostPaticipantTypeDropDownListChanged([FromBody] Object Obj)
        {
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                string ParticipantType = string.Empty;
                // Only a value that passes both checks, greater than zero and equal to "1009",
                // gets the list; any other value, including a missing or zero one, returns an
                // empty-string JSON result.
                if (data.ParticipantType > 0)
                {
                    if (data.ParticipantType == "1009")
                    {
                        // Runs the same query as LoadDropParticipantTypeDropDowns but straight
                        // against the database, with no cache, so each call reads current rows.
                        var SQL = SQLConstants.SELECT_PARTICIPANT_TYPE;
                        IEnumerable<SelectListItem> dtResult;
                        var myList = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text
                            , new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (false).ToString())
                                ,clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                        dtResult = myList;
                        return new JsonResult(dtResult);
                    }
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Takes the form values as JSON, builds a ReportDetail, asks CommonFunction for the report
        /// and returns its result; any exception gives an empty-string JSON result instead.
        /// </summary>
        public async Task<JsonResult> OnPostProcessRequest([FromBody] Object fromdata)
        {
            try
            {
                dynamic data = JsonConvert.DeserializeObject(fromdata.ToString());
                ReportDetail reportdetail = new ReportDetail();
                // reportdetail is filled from the parsed data first, and ViewMode is set
                // afterwards, so the body's ViewMode is what reaches the report call.
                GetReportDetail(reportdetail, data);
                reportdetail.ViewMode = data.ViewMode;
                // ReportId here is the page's bound property, not a value read from the parsed
                // body.
                var Result = await commonFunction.GetReportDetail(reportdetail, ReportId);
                // The audit entry is written only after the report call succeeds; if the audit
                // call throws, the caller gets an empty-string result even though the report was
                // produced.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 1087, "View Report", 0, "View Report", 3, 2023, false, false, null);
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
    }
}
