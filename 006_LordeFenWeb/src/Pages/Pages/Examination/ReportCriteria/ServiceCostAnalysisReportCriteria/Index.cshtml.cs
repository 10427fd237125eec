/*
 * Backs a report-criteria page for service cost and service item consumption reports. OnGet fills
 * the report, view-mode, service and examination-type dropdowns and sets both dates to today. When
 * the examination type changes, a JSON post handler returns the matching setup-master list.
 * OnGetProcessRequest turns the chosen criteria into a ReportDetail: GetReportDetail picks the
 * stored procedure, GetParameters builds its parameters, and stringbuilder fills the two shared
 * header builders that GetParameters then reads. The filled detail goes to
 * CommonFunction.GetReportDetail, an audit entry is written, and the result is returned as JSON.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ServiceCostAnalysisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        /// <summary>
        /// Assigned in the constructor from configuration, not from the injected options, and
        /// passed to every data-access helper the page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Each read builds a new clConn, so the two calls inside LoadDropDownServiceMaster use
        /// separate connection objects.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        [BindProperty] public int Report { set; get; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty]
        public int Service { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlService { get; set; }

        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { set; get; }

        [BindProperty]
        public bool IsObsolete { set; get; }
        /// <summary>
        /// hdnNavId is read from the request query string in the constructor and has no public
        /// setter.
        /// </summary>
        public List<SelectListItem> ddlFilter { get; set; }
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Like clConnObj, this builds a new SecurityDB on every access, and holds no state between
        /// calls.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }
        /// <summary>
        /// Needs both strConnectionString and Configuration, so it only works once the constructor
        /// has assigned them.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<DiagnosisResources> _localizer { get; set; }
        public IConfiguration Configuration { get; }
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();
        /// <summary>
        /// Any exception is logged and swallowed, so a failure part way through leaves the later
        /// members unset.
        /// </summary>
        public IndexModel(IStringLocalizer<DiagnosisResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // This must run first, because SetScreenTitle, commonFunction and BindDropDownList
                // all use the connection string.
                strConnectionString = getconnectionstring(configuration);
                // Assigned before the next lines because commonFunction reads Configuration when
                // it builds its CommonFunction.
                Configuration = configuration;
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ServiceCostAnalysis, strConnectionString);
                // Blocks on the async result inside the constructor.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // If this conversion throws, the catch skips the env and _localizer assignments,
                // which leaves them null.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                env = hostingEnvironment;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A new CommonController is created on each access and gets env, which stays null if the
        /// constructor failed before assigning it.
        /// </summary>
        public CommonController _commonController => new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
        /// <summary>
        /// Turns the user's report list for category 27 into unselected dropdown items, with the
        /// name as text and the id as value. On any exception it logs the error and returns an
        /// empty list instead.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            var lstResult = new List<SelectListItem>();
            var lst = new List<ReportDetail>();
            try
            {
                lst = SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 27);

                var lstReportDetail = lst.ConvertAll(a =>
                {
                    return new SelectListItem() { Text = a.Name.ToString(), Value = a.Id.ToString(), Selected = false };
                });

                return lstReportDetail;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return lstResult;
        }
        /// <summary>
        /// The view modes come from static helper data, with no database call.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }
        /// <summary>
        /// The steps run in order inside one try, so an exception in an earlier dropdown load skips
        /// the later ones and leaves FromDate and ToDate unset.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                this.ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlReport = LoadReportDropDown();
                this.ddlService = await LoadDropDownServiceMaster();
                // Asks for the main examination types restricted to the comma-separated id list
                // given here.
                this.ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "1,2,3,4,5,6,7,9");
                FromDate = DateTime.Now;
                ToDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<List<SelectListItem>> LoadDropDownServiceMaster()
        {
            var dd = spSetupMasters;

            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                dd,
                System.Data.CommandType.Text,
                new[]{
                     clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1,  false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4,  SecuritySession.UserProfile.OrgId.ToString())
                });


            return list.ToList();
        }
        /// <summary>
        /// Called with a JSON body that holds ExaminationType. It returns an empty JSON string when
        /// the type is zero or negative, when the type is 1 or 6, or on error; otherwise it returns
        /// the setup-master list for that main type.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlExaminationType([FromBody] object Obj)
        {
            // Parsing happens before the try, so a malformed body throws out of the handler
            // instead of returning the empty result.
            dynamic ObjectData = JObject.Parse(Obj.ToString());
            try
            {
                if (ObjectData.ExaminationType > 0)
                {
                    // The filter takes the organisation and store location from the session, and
                    // only MainTypeId comes from the request.
                    var SetupMasterClass = new SetupMaster
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                    };
                    SetupMasterClass.MainTypeId = Convert.ToInt32(ObjectData.ExaminationType.ToString());
                    var commonDAClient = new CommonMasterDDL(strConnectionString);
                    var commonMasterList = await commonDAClient.GetSetupMasterList(SetupMasterClass);
                    var ddlService = commonMasterList;
                    // The list has already been loaded at this point, but for types 1 and 6 it is
                    // dropped and an empty string is returned.
                    if (ObjectData.ExaminationType == 1 || ObjectData.ExaminationType == 6)
                    {
                        return new JsonResult("");
                    }

                    return new JsonResult(ddlService);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Get result till get output
        /// </summary>
        /// <param name="Report"></param>
        /// <param name="ViewMode"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Service"></param>
        /// <param name="ExaminationType"></param>
        /// <param name="Round"></param>
        /// <param name="IsObsolete"></param>
        /// <returns></returns>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode, string FromDate, string ToDate, int Service, int ExaminationType, int Round, bool IsObsolete)
        {
            // GetReportDetail fills the detail, ViewMode is added afterwards, and the shared
            // CommonFunction renders the result. The audit log entry is written only after the
            // report call returns.
            var reportDetail = new ReportDetail();
            GetReportDetail(reportDetail, Report, FromDate, ToDate, Service, ExaminationType, Round, IsObsolete);
            reportDetail.ViewMode = ViewMode;
            var Result = await commonFunction.GetReportDetail(reportDetail, Report);
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ServiceCostAnalysis
              , "View Report", 0, "View Report", 3, 2023, false);
            return new JsonResult(Result);
        }

        /// <summary>
        /// Get Report Detail Object
        /// </summary>
        /// <param name="reportDetailData"></param>
        /// <param name="Report"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="Service"></param>
        /// <param name="ExaminationType"></param>
        /// <param name="Round"></param>
        /// <param name="IsObsolete"></param>
        private void GetReportDetail(ReportDetail reportDetailData, int Report, string FromDate,
            string ToDate, int Service, int ExaminationType, int Round, bool IsObsolete)
        {
            reportDetailData.Id = Report;
            // The list starts fresh, so each call ends up with at most one stored procedure.
            reportDetailData.SProc = new();

            if (Report == (int)ServiceCostAnalysis.Report.ServiceCost)
            {
                var reportSProc = new Core.Framework.BaseFrameworkBE.ReportSProc();
                reportDetailData.DataSetName = "ServiceCost";
                reportSProc.Name = "[sExamination].[pRptServiceCost]";
                reportSProc.TableName = "pRptServiceCost";
                reportSProc.Parameters = GetParameters(Report, FromDate, ToDate, Service, ExaminationType, Round, IsObsolete);
                reportDetailData.SProc.Add(reportSProc);

                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.ServiceCost);
                reportDetailData.ReportType = ReportType.A4;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == (int)ServiceCostAnalysis.Report.SeviceItemConsumption || Report == (int)ServiceCostAnalysis.Report.ItemWiseConsumption)
            {
                var reportSProc = new Core.Framework.BaseFrameworkBE.ReportSProc();
                reportSProc.Name = "[sExamination].[pRptServiceItemWiseConsumption]";
                reportSProc.TableName = "pRptServiceItemWiseConsumption";
                reportSProc.Parameters = GetParameters(Report, FromDate, ToDate, Service, ExaminationType, Round, IsObsolete);
                reportDetailData.SProc.Add(reportSProc);

                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.ServiceItemWiseConsumption);
            }
            // These page layout and session values are set for every report id, including ids that
            // matched neither branch.
            reportDetailData.ReportType = ReportType.A4;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
        }

        /// <summary>
        /// The parameters are built in this order: examination type, round, service, store
        /// location, zero flag, optional dates, optional report id, then the two header strings.
        /// Examination type, round and service values of zero or below are sent as 0.
        /// </summary>
        private List<ReportParameter> GetParameters(int Report, string FromDate, string ToDate, int Service, int ExaminationType, int Round, bool IsObsolete)
        {
            List<ReportParameter> parameters = new();
            ReportParameter rptParameter = null;

            rptParameter = new ReportParameter();
            rptParameter.Name = "@rExaminationTypeId";
            if (ExaminationType > 0)
            {
                rptParameter.Value = ExaminationType;
            }
            else
            {
                rptParameter.Value = 0;
            }
            rptParameter.Type = System.Data.DbType.String;
            parameters.Add(rptParameter);

            rptParameter = new ReportParameter();
            rptParameter.Name = "@rRoundId";
            if (Round > 0)
            {
                rptParameter.Value = Round;
            }
            else
            {
                rptParameter.Value = 0;
            }
            rptParameter.Type = System.Data.DbType.String;
            parameters.Add(rptParameter);

            rptParameter = new ReportParameter();
            rptParameter.Name = "@rServiceId";
            if (Service > 0)
            {
                rptParameter.Value = Service;
            }
            else
            {
                rptParameter.Value = 0;
            }
            rptParameter.Type = System.Data.DbType.String;
            parameters.Add(rptParameter);

            rptParameter = new ReportParameter();
            rptParameter.Name = "@rStoreLocationId";
            rptParameter.Value = SecuritySession.UserProfile.StoreLocationId;
            rptParameter.Type = System.Data.DbType.String;
            parameters.Add(rptParameter);

            rptParameter = new ReportParameter();
            rptParameter.Name = "@rIsIncludedZero";
            // The @rIsIncludedZero value comes from the IsObsolete checkbox.
            rptParameter.Value = IsObsolete;
            rptParameter.Type = System.Data.DbType.String;
            parameters.Add(rptParameter);

            // Convert.ToDateTime parses the text using the current culture, and the result is
            // re-emitted as yyyy/MM/dd. An empty value leaves the parameter out entirely, and text
            // that cannot be parsed throws.
            if (!string.IsNullOrEmpty(FromDate))
            {
                rptParameter = new ReportParameter();
                rptParameter.Name = "@rFromDate";
                rptParameter.Value = (Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd"));
                rptParameter.Type = System.Data.DbType.Date;
                parameters.Add(rptParameter);
            }

            if (!string.IsNullOrEmpty(ToDate))
            {
                rptParameter = new ReportParameter();
                rptParameter.Name = "@rToDate";
                rptParameter.Value = (Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd"));
                rptParameter.Type = System.Data.DbType.Date;
                parameters.Add(rptParameter);
            }

            // The two consumption reports share one procedure, so the report id is what tells it
            // which layout of data to return.
            if (Report == (int)ServiceCostAnalysis.Report.SeviceItemConsumption || Report == (int)ServiceCostAnalysis.Report.ItemWiseConsumption)
            {
                rptParameter = new ReportParameter();
                rptParameter.Name = "@rReportId";
                rptParameter.Value = Report;
                rptParameter.Type = System.Data.DbType.String;
                parameters.Add(rptParameter);
            }
            // The return value is not used here. The call matters for its side effect of appending
            // to builder1 and builder2, which must happen before the next two parameters read
            // them.
            var stringBuilderReturnValue = stringbuilder(FromDate, ToDate);
            rptParameter = new ReportParameter();
            rptParameter.Name = "@rBuilder1";
            rptParameter.Value = builder1.ToString();
            rptParameter.Type = System.Data.DbType.String;
            parameters.Add(rptParameter);

            rptParameter = new ReportParameter();
            rptParameter.Name = "@rBuilder2";
            rptParameter.Value = builder2.ToString();
            rptParameter.Type = System.Data.DbType.String;
            parameters.Add(rptParameter);


            return parameters;
        }
        /// <summary>
        /// Each non-empty filter increments j, so odd positions go to builder1 and even positions
        /// to builder2, splitting the header into two columns. For example, with both dates set,
        /// examination type 3, round 0 and service 5, From Date goes to builder1, To Date to
        /// builder2, Examination Type to builder1 and Service to builder2. The dates come from the
        /// arguments, but examination type, round and service are read from the page's bound
        /// properties.
        /// </summary>
        private StringBuilder stringbuilder(string FromDate,
            string ToDate)
        {
            int j = 0;
            if (!string.IsNullOrEmpty(FromDate))
            {
                j++;
                if (j % 2 != 0)
                {
                    // The date is shown exactly as the caller sent it, not in the yyyy/MM/dd form
                    // used for the parameter.
                    builder1.Append("<b>From Date : </b>" + (FromDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + (FromDate) + "<br>");
                }
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                j++;
                if (j % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + (ToDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + (ToDate) + "<br>");
                }
            }
            // Prints the numeric id, not a display name.
            if ((ExaminationType) > 0)
            {
                j++;
                if (j % 2 != 0)
                {
                    builder1.Append("<b>Examination Type : </b>" + (ExaminationType) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Examination Type : </b>" + (ExaminationType) + "<br>");
                }
            }            
            if ((Round) > 0)
            {
                j++;
                if (j % 2 != 0)
                {
                    builder1.Append("<b>Round : </b>" + (Round) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Round : </b>" + (Round) + "<br>");
                }
            }
            if ((Service) > 0)
            {
                j++;
                if (j % 2 != 0)
                {
                    builder1.Append("<b>Service : </b>" + (Service) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Service : </b>" + (Service) + "<br>");
                }
            }
            // Only builder1 is returned. Callers read both builders directly from the fields.
            return builder1;
        }
        /// <summary>
        /// These enum values are compared against the incoming Report id in GetReportDetail and
        /// GetParameters.
        /// </summary>
        private static class ServiceCostAnalysis
        {
            public enum Report
            {
                ServiceCost = 10110,
                SeviceItemConsumption = 10111,
                ItemWiseConsumption = 10112
            }
        }
    }
}
