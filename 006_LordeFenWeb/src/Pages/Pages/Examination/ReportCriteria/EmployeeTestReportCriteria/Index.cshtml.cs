/*
 * Serves the criteria page for an employee test report. On GET it fills the examination type,
 * doctor, status, test and department dropdowns from the database, scoped to the organisation and
 * store location held in the user's session. Two JSON handlers support the form: one returns the
 * setup list for a chosen examination type, and another resolves an employee code to that
 * employee's id, name and participant source type. When a report is requested, the criteria are
 * turned into a ReportDetail describing one stored procedure and its parameters, handed to
 * CommonFunction, and the view is written to the audit log. The connection, CommonFunction and
 * controller helpers are rebuilt on every property access from the connection string the
 * constructor sets, so that assignment must happen before any of them is used.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.EmployeeTestReportCriteria
{
    /// <summary>
    /// Each filter has a value property, and each dropdown filter also has a
    /// List&lt;SelectListItem&gt; of choices; both are marked for binding on post.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, and every database helper below is built from this field.
        /// </summary>
        readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }
        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        [BindProperty]
        public int Department { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public int Doctor { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDoctor { get; set; }
        [BindProperty]
        public int ExaminationStatus { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationStatus { get; set; }
        [BindProperty]
        public int Test { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTest { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        public List<SelectListItem> ddlFilter { get; set; }
        /// <summary>
        /// Read from the hdnNavId query value during construction. A missing key yields a null
        /// string, which Convert.ToInt32 turns into 0 rather than null.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IStringLocalizer<DiagnosisResources> _localizer { get; set; }

        public IConfiguration Configuration { get; }
        /// <summary>
        /// Returns a new clConn on every access, so each dropdown query below works with its own
        /// instance built from strConnectionString.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }
        public SecurityDB SecurityServiceClient
        {
            get { return new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(strConnectionString); }
        }
       
        /// <summary>
        /// Built on every access from both strConnectionString and Configuration, so both must
        /// already be assigned when it is first read.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        /// <summary>
        /// Order matters: strConnectionString and Configuration are assigned before commonFunction
        /// is first read, because that property builds CommonFunction from both. Any exception is
        /// logged and swallowed, so fields assigned after the failing step, such as _localizer and
        /// env, stay unset while the page model is still created.
        /// </summary>
        public IndexModel(IStringLocalizer<DiagnosisResources> localizer, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment hostingEnvironment, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = this.getconnectionstring(configuration);
                Configuration = configuration;
                this.ScreenName = this.SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.TestReport, strConnectionString);
                // Blocks on Result to fill the department group list synchronously, because a
                // constructor cannot await.
                this.ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // Query returns StringValues, which converts to string here. An absent value gives
                // null and so 0, while non-numeric text throws and is caught by the handler below
                // before _localizer and env are assigned.
                this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                _localizer = localizer;
                env = hostingEnvironment;
            }
            catch (Exception ee)
            {
                Log.Error(ee, ee.Message);
            }
        }
        /// <summary>
        /// Builds a new CommonController on each access and passes env, which is only set if the
        /// constructor reached its last assignment.
        /// </summary>
        public LordeFen.Web.Controllers.CommonController _commonController
        {
            get
            {
                return new LordeFen.Web.Controllers.CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }
        /// <summary>
        /// Fills the five dropdowns one after another, each awaited before the next. If one throws,
        /// the error is logged and the lists after it stay null while the handler still completes.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                
                this.ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0");
                this.ddlDoctor = await loadDropdownDoctorMaster();
                this.ddlExaminationStatus = await loadDropdownStatusMaster();
                this.ddlTest = await loadDropdownTestMaster();
                this.ddlDepartment = await DepartmentDropdown();
            }
            catch (Exception ee)
            {
                Log.Error(ee, ee.Message);
            }
        }
        /// <summary>
        /// Runs a fixed SQL text from QueryHelper with three parameters: IsObsolete false (bit,
        /// size 1), plus the session's OrgId and StoreLocationId (int, size 4). Each row maps to a
        /// SelectListItem for the doctor list. No exception is caught here, so failures reach
        /// OnGet's catch.
        /// </summary>
        public async Task<List<SelectListItem>> loadDropdownDoctorMaster()
        {
            string cmdText = LordeFen.Core.Common.QueryHelper.ExaminationEmployeeTestReportCriteria.aujt.s;
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(cmdText, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()));
            return list.ToList();
        }
        /// <summary>
        /// Same query pattern and parameters as the doctor loader, using a different QueryHelper
        /// text to produce the test list.
        /// </summary>
        public async Task<List<SelectListItem>> loadDropdownTestMaster()
        {
            string cmdText = LordeFen.Core.Common.QueryHelper.ExaminationEmployeeTestReportCriteria.aqop.s;
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(cmdText, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()));
            return list.ToList();
        }
        /// <summary>
        /// Same query pattern and parameters again, producing the examination status list.
        /// </summary>
        public async Task<List<SelectListItem>> loadDropdownStatusMaster()
        {
            string cmdText = LordeFen.Core.Common.QueryHelper.ExaminationEmployeeTestReportCriteria.aqok.s;
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(cmdText, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()));
            return list.ToList();
        }

        /// <summary>
        /// Takes a JSON body with an ExaminationType field and returns the setup list for that main
        /// type. The accepted values are exactly 1 through 9, so 3 loads setups for MainTypeId 3.
        /// Both 0 and 10 fall through to an empty-string JSON result, the same result returned on
        /// any exception.
        /// </summary>
        public async Task<JsonResult> OnPostRoundChange([FromBody] Object obj)
        {
            try
            {
                // Parsing into a dynamic JObject lets the field be compared with ints below, with
                // the comparisons resolved at run time.
                dynamic data = JObject.Parse(obj.ToString());
                if (data.ExaminationType > 0 && (data.ExaminationType == 2 || data.ExaminationType == 6 || data.ExaminationType == 1 || data.ExaminationType == 5 || data.ExaminationType == 7 || data.ExaminationType == 3 || data.ExaminationType == 4 || data.ExaminationType == 5 || data.ExaminationType == 8 || data.ExaminationType == 9))
                {
                    // OrgId and StoreLocationId come from the session. The JSON value is turned
                    // into text first and then parsed as an int to get MainTypeId.
                    SetupMaster data1 = new SetupMaster()
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                        MainTypeId = Convert.ToInt32(Convert.ToString(data.ExaminationType))
                    };

                    var list = await new CommonMasterDDL(strConnectionString).GetSetupMasterList(data1);
                    return new JsonResult(list);
                }
            }
            catch (Exception ee)
            {
                Log.Error(ee, ee.Message);
                return new JsonResult("");
            }
            return new JsonResult("");
        }
        /// <summary>
        /// Unlike the other loaders, this one passes only IsObsolete and OrgId and uses the
        /// GetSqlParam overload without a size; no store location is sent. On failure it logs and
        /// returns null, so ddlDepartment ends up null rather than empty.
        /// </summary>
        public async Task<List<SelectListItem>> DepartmentDropdown()
        {
            try
            {
                string cmdText = LordeFen.Core.Common.QueryHelper.ExaminationEmployeeTestReportCriteria.aunp.s;
                var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(cmdText, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                return list.ToList();
            }
            catch (Exception ee)
            {
                Log.Error(ee, ee.Message);
                return null;
            }
        }
        /// <summary>
        /// Builds the report request from the query-string criteria, sets the view mode from the
        /// user configuration value sCommon.IsShowReportInPDF, and returns whatever
        /// CommonFunction.GetReportDetail produces as JSON. Nothing here catches exceptions, so
        /// date parsing or report errors propagate and the audit entry is not written.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode, string FromDate, string ToDate, int ExaminationType, int Round, int Department, string EmployeeName, int Doctor, int ExaminationStatus, string EmployeeCode, int Test)
        {
            var reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, Report, FromDate, ToDate, ExaminationType, Round, Department, EmployeeName, Doctor, ExaminationStatus, EmployeeCode, Test);
            // A configured true selects PDF and false selects Screen.
            var pdf = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (pdf)
            {
                reportDetailData.ViewMode = "PDF";
            }
            else
            {
                reportDetailData.ViewMode = "Screen";
            }
            var Result = await commonFunction.GetReportDetail(reportDetailData, Report);

            // Runs only after the report call has returned, recording a "View Report" activity for
            // the session's org, user and session against the test report screen id.
            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.TestReport, "View Report", 0, "View Report", 3, 2023, false, false, null);

            return new JsonResult(Result);
        }
        /// <summary>
        /// Fills the caller's ReportDetail in place. It sets a fixed report Id, the session store
        /// location and user, the EmployeeTest dataset name and type, and a single stored procedure
        /// entry whose TableName is the procedure name without its schema and brackets. ReportType
        /// is always PDF here, and the PDF-or-Screen choice is carried separately in ViewMode,
        /// which the caller sets after this returns.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int Report, string FromDate, string ToDate, int ExaminationType, int Round, int Department, string EmployeeName, int Doctor, int ExaminationStatus, string EmployeeCode, int Test)
        {
            reportDetailData.Id = 10208;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            var proc = new ReportSProc();
            reportDetailData.DataSetName = "EmployeeTest";
            proc.Name = "[sExamination].[pRptGetEmployeeTestParameters]";
            proc.TableName = "pRptGetEmployeeTestParameters";
            proc.Parameters = GetParameters(Report, FromDate, ToDate, ExaminationType, Round, Department, EmployeeName, Doctor, ExaminationStatus, EmployeeCode, Test);


            reportDetailData.SProc.Add(proc);


            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.EmployeeTest);

            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        private List<ReportParameter> GetParameters(int Report, string FromDate, string ToDate, int ExaminationType, int Round, int Department, string EmployeeName, int Doctor, int ExaminationStatus, string EmployeeCode, int Test)
        {
            var reportParam = new List<ReportParameter>();
            ReportParameter param = null;

            param = new ReportParameter();
            param.Name = "@rStoreLocationId";
            param.Value = SecuritySession.UserProfile.StoreLocationId;
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rParticipantCode";
            if (EmployeeCode == null)
            {
                param.Value = "";
            }
            else
            {
                param.Value = EmployeeCode;
            }
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rName";
            if (EmployeeName == null)
            {
                param.Value = "";
            }
            else
            {
                param.Value = EmployeeName;
            }
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rMainTypeId";
            if (ExaminationType <= 0)
            {
                param.Value = "";
            }
            else
            {
                param.Value = ExaminationType;
            }
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rSetupId";
            // This holds for every non-negative Round, so 0 and 5 are passed through as numbers
            // and only a negative value such as -1 becomes "".
            if (Round >= 0 || Round == 0)
            {
                param.Value = Round;
            }
            else
            {
                param.Value = "";
            }
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rDepartmentId";
            if (Department <= 0)
            {
                param.Value = 0;
            }
            else
            {
                param.Value = Department;
            }
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rStatusId";
            if (ExaminationStatus <= 0)
            {
                param.Value = 0;
            }
            else
            {
                param.Value = ExaminationStatus;
            }
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            // Each date parameter is added only when its text is supplied. The text is parsed with
            // Convert.ToDateTime under the current culture and rewritten as four-digit year, month
            // and day separated by slashes, so the procedure receives one layout. Text that does
            // not parse throws here.
            if (FromDate != null)
            {
                param = new ReportParameter();
                param.Name = "@rFromDate";
                param.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                param.Type = System.Data.DbType.DateTime;
                reportParam.Add(param);
            }
            if (ToDate != null)
            {
                param = new ReportParameter();
                param.Name = "@rToDate";
                param.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                param.Type = System.Data.DbType.DateTime;
                reportParam.Add(param);
            }
            // Org and location always come from the session, never from the request, so every
            // report stays within the signed-in user's organisation and location.
            param = new ReportParameter();
            param.Name = "@rOrgId";
            param.Value = SecuritySession.UserProfile.OrgId;
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rLocationId";
            param.Value = SecuritySession.UserProfile.LocationId;
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            // Sent as the constant 1 on every call; the page offers no way to change it.
            param = new ReportParameter();
            param.Name = "@rTestStatusId";
            param.Value = 1;
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);


            param = new ReportParameter();
            param.Name = "@rDoctorEmployeeId";
            if (Doctor <= 0)
            {
                param.Value = 0;
            }
            else
            {
                param.Value = Doctor;
            }
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rTestId";
            if (Test <= 0)
            {
                param.Value = 0;
            }
            else
            {
                param.Value = Test;
            }
            param.Type = System.Data.DbType.String;
            reportParam.Add(param);

            return reportParam;
        }
        /// <summary>
        /// A null code is turned into an empty string so that GetEmployeeDetail's single empty
        /// check covers both cases. The JSON result is always a non-null EmployeeSearch object.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            var EmployeeSearchResult = await GetEmployeeDetail(EmployeeCode ?? string.Empty);
            return new JsonResult(EmployeeSearchResult);
        }
        /// <summary>
        /// An empty code returns EmployeeId 0 and a blank code without touching the database.
        /// Otherwise the lookup searches by code within the session org and location. If an
        /// exception occurs, it is logged and the object is returned as filled so far.
        /// </summary>
        public async Task<Core.Application.SearchBE.EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> EmployeeSearchList = new List<EmployeeSearch>();
            var EmployeeSearchData = new Core.Application.SearchBE.EmployeeSearch();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB HRLocationDB = new EmployeeSearchDB(strConnectionString);

                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;

                    EmployeeSearchList = await HRLocationDB.GetEmployeeDetails(EmployeeSearchData);
                    if (EmployeeSearchList != null && EmployeeSearchList.Count > 0)
                    {
                        // Only the first returned row is copied, and any further matches for the
                        // same code are ignored.
                        EmployeeSearchData.EmployeeCode = EmployeeSearchList[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = EmployeeSearchList[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeSearchList[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeSearchList[0].ParticipantSourceTypeId;
                    }
                    else
                    {
                        // With no match, the code is blanked while OrgId and EmployeeLocationId
                        // stay set and EmployeeId keeps its default.
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
            }
            catch (Exception ee)
            {
                Log.Error(ee, ee.Message);
            }
            return EmployeeSearchData;
        }
    }
}
