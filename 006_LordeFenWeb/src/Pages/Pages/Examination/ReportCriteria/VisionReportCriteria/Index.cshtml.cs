/*
 * Code-behind for the vision report criteria page. OnGet fills the filter dropdowns from the
 * database through CommonFunction, CommonController and a static helper. The page then calls
 * OnGetProcessRequest with every criterion as a query value. That handler has GetReportDetail pick
 * the stored procedure and dataset type for the chosen report id, asks CommonFunction to produce
 * the report, writes an audit entry and returns the result as a JSON string. No database
 * connection or helper object is kept between calls: the clConnObj, commonFunction and
 * _commonController properties build a new instance every time they are read.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options, which go only to the base constructor. Every clConn, CommonFunction
        /// and CommonController built here uses this value.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public IStringLocalizer<LordeFen.Web.Resources.Resourcefiles.ExamReportCriteria> _localizer { get; set; }
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Set in the constructor by SetScreenTitle for the VisionReport screen id.
        /// </summary>
        public string ScreenName { get; set; }

        #region BindProps
        /// <summary>
        /// The int properties and their matching ddl lists pair a selected value with its options;
        /// on a post, model binding fills both.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        [BindProperty]
        public int Filter { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlResult { get; set; }

        [BindProperty]
        public int Business { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }

        [BindProperty]
        public int Vertical { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }

        [BindProperty]
        public int CompanyGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }

        [BindProperty]
        public int Company { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }

        [BindProperty]
        public int EmployeeGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeGroup { get; set; }

        [BindProperty]
        public int Contractor { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlContractor { get; set; }

        [BindProperty]
        public int EmployeeTypeGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }

        [BindProperty]
        public int EmployeeType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }

        [BindProperty]
        public int EmployeeSubType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubType { get; set; }

        [BindProperty]
        public int Function { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFunction { get; set; }

        [BindProperty]
        public int DepartmentGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }

        [BindProperty]
        public int Department { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }


        [BindProperty]
        public int Grade { get; set; }


        [BindProperty]
        public List<SelectListItem> ddlGrade { get; set; }

        [BindProperty]
        public int Designation { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }

        [BindProperty]
        public int JobTitle { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlJobTitle { get; set; }

        /// <summary>
        /// Bound like the other criteria but not read by the shown handlers.
        /// </summary>
        [BindProperty]
        public int hdnDepartment { get; set; }

        #region DP
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }

        #endregion

        [BindProperty]
        public string EmployeeCode { get; set; }

        /// <summary>
        /// The age bounds are kept as strings and passed through unparsed to GetParameters, so no
        /// numeric check happens in this class.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; }

        [BindProperty]
        public string AgeTo { get; set; }

        [BindProperty]
        public int Gender { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }


        [BindProperty]
        public int Status { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }


        [BindProperty]
        public int MedicalAgency { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMedicalAgency { get; set; }


        /// <summary>
        /// The dd/MM/yyyy format only shapes how the date is shown and edited. OnGetProcessRequest
        /// takes FromDate and ToDate as plain strings instead.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]

        public DateTime? FromDate { get; set; }


        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]

        public DateTime? ToDate { get; set; }


        [BindProperty]
        public int TargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }

        /// <summary>
        /// Read from the hdnNavId query value in the constructor; the private setter means only
        /// this class can change it.
        /// </summary>
        public int? hdnNavId { get; private set; }

        #endregion

        #region CommonData
        /// <summary>
        /// A new clConn is built from strConnectionString on every read, so two uses of this
        /// property never share an object or any settings made on one of them.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Set in the constructor before anything reads commonFunction, because that getter passes
        /// Configuration on to CommonFunction.
        /// </summary>
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Filled once in the constructor from CommonFunction.BindDropDownList, waited on
        /// synchronously through Result.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        #endregion

        #region Functions

        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();

        /// <summary>
        /// Like clConnObj, each read builds a fresh CommonFunction, so OnGet creates a separate one
        /// for each dropdown it loads.
        /// </summary>
        private LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, Configuration); ;
            }
        }

        /// <summary>
        /// The order of the steps matters. strConnectionString must be set before SetScreenTitle
        /// and commonFunction use it, and Configuration before commonFunction is read. Any
        /// exception is logged and swallowed, so every assignment after the failing line is
        /// skipped. For example, if reading hdnNavId throws, env and _localizer stay null.
        /// </summary>
        public IndexModel(IStringLocalizer<LordeFen.Web.Resources.Resourcefiles.ExamReportCriteria> localizer, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.VisionReport, strConnectionString);
                Configuration = configuration;
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // The query value is converted with Convert.ToInt32. A failure here throws into
                // the catch below, so env and _localizer are not set.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                env = _env;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds a new CommonController from this page's connection string, context accessor,
        /// configuration and environment on each read. It depends on env, which the constructor
        /// sets last.
        /// </summary>
        public LordeFen.Web.Controllers.CommonController _commonController
        {
            get
            {
                return new LordeFen.Web.Controllers.CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }

        /// <summary>
        /// Wraps StaticDataHelper.FillReportViewModeDropDownList. The list is static data and needs
        /// no database call.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper obj = new StaticDataHelper();
            List<SelectListItem> items = new List<SelectListItem>();

            items = obj.FillReportViewModeDropDownList();
            return items;
        }

        /// <summary>
        /// Calls the [sSecurity].[pReportGet] procedure with the user id and report group id, both
        /// sent as Int parameters from their string form. The keyValues map pairs the ReportId and
        /// ReportTitle columns with the Value and Text properties of SelectListItem. On any failure
        /// the error is logged and the empty list created at the start is returned, so callers
        /// never get null.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> items = new List<SelectListItem>();
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            try
            {
                keyValues.Add("ReportId", "Value");
                keyValues.Add("ReportTitle", "Text");
                // customMapper is called on the instance this property read creates; the
                // ExecuteSQLAsync call below reads clConnObj again and gets a separate instance.
                clConnObj.customMapper<SelectListItem>(keyValues);

                items = (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", CommandType.StoredProcedure, new SqlParameter[]{clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                                                                                                                                                                        clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString()) })).ToList();
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return items;
        }

        #endregion

        #region Events
        /// <summary>
        /// Loads every dropdown one after another. If one call throws, the error is logged and
        /// every list after it stays null for this request.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Report group 7 is passed as given. The list depends on the signed-in user id
                // from the security session.
                ddlReport = await GetReportDropDownData(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 7);


                // The false flag and the "7,8" id list are handed to CommonController unchanged to
                // choose which examination main types appear.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");


                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlFunction = await commonFunction.LoadDropDownsFunction();
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
                ddlContractor = await commonFunction.LoadDropDownsContractor();
                ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                ddlTargetGroup = await commonFunction.LoadDropDownsTargetGroupMaster();
                ddlMedicalAgency = await commonFunction.LoadDropDownsMedicalAgencyMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Handles the criteria request and binds each criterion from the query by parameter name.
        /// These parameters hide the bound properties of the same names, so the properties are not
        /// read here. There is no try/catch, so an exception from report generation or auditing
        /// passes to the framework, and in that case no audit entry is written.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode, int ExaminationType, int Round, int Filter,
                                                            int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup, int Contractor,
                                                              int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function,
                                                              int DepartmentGroup, int Department, int Grade, int Designation, int JobTitle,
                                                               string EmployeeCode, string AgeFrom, string AgeTo, int Gender,
                                                               int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup)
        {

            // Filled in place by GetReportDetail, which returns nothing.
            LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData = new LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail();
            GetReportDetail(reportDetailData, Report, ViewMode, ExaminationType, Round, Filter, Business, Vertical,
                                CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup,
                                Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency,
                                FromDate, ToDate, TargetGroup);
            // GetReportDetail uses ViewMode only to build parameters and never stores it on the
            // detail object, so it is set here before the report is produced.
            reportDetailData.ViewMode = ViewMode;


            // CommonFunction produces the report from the prepared detail and the report id. Its
            // string result is what the client receives.
            string Result = await commonFunction.GetReportDetail(reportDetailData, Report);
            // Logs a "View Report" action with the org, user and session from the security session
            // and the VisionReport screen id. The remaining numeric and flag arguments are passed
            // as literals. The log is written only after the report call has returned.
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId,
                                            SessionHelper.SecuritySession.UserProfile.UserId,
                                            SessionHelper.SecuritySession.UserProfile.SessionId,
                                            (int)ClinicalInformationScreenId.Examination.VisionReport, "View Report",
                                            0L, "View Report",
                                            3,
                                            2023, false, false, null);

            // The report string is wrapped as a JSON string value.
            return new JsonResult(Result);
        }

        /// <summary>
        /// Turns a report id into the procedure, table and dataset settings that CommonFunction
        /// needs. Id and StoreLocationId are always set, and SProc always starts as a new empty
        /// list. For a report id matching no case, SProc stays empty and DataSetName, DataSetType,
        /// ReportType, ReportOrientation and PrintedBy are left at whatever the new object holds.
        /// </summary>
        private void GetReportDetail(LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData, int Report, string ViewMode, int ExaminationType, int Round, int Filter,
                                     int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup, int Contractor,
                                     int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function, int DepartmentGroup,
                                     int Department, int Grade, int Designation, int JobTitle, string EmployeeCode, string AgeFrom, string AgeTo, int Gender,
                                     int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup)
        {
            reportDetailData.Id = Report;
            // The store location comes from the session profile, not from the request.
            reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;

            reportDetailData.SProc = new List<LordeFen.Core.Framework.BaseFrameworkBE.ReportSProc>();

            switch (Report)
            {

                // Ids 10043, 10045 and 10046 share one setup. For example, Report 10045 gives
                // DataSetName "TestExamination" and one SProc named
                // [sExamination].[pRptTestReport] with TableName pRptTestReport. The id itself
                // still reaches GetParameters, so those three reports differ only in the
                // parameters and the id.
                case 10043:
                case 10045:
                case 10046:
                    {
                        LordeFen.Core.Framework.BaseFrameworkBE.ReportSProc reportSProc1 = new LordeFen.Core.Framework.BaseFrameworkBE.ReportSProc();
                        reportDetailData.DataSetName = "TestExamination";

                        reportSProc1.Name = "[sExamination].[pRptTestReport]";
                        // TableName repeats the procedure name without its schema; the same
                        // pattern holds in the 10044 case.
                        reportSProc1.TableName = "pRptTestReport";
                        // GetParameters receives the whole criteria set, including the report id
                        // and view mode, to build this procedure's parameter list.
                        reportSProc1.Parameters = GetParameters((int)Report, ViewMode, ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor,
                                                                EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup,
                                                                Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency,
                                                                FromDate, ToDate, TargetGroup);
                        reportDetailData.SProc.Add(reportSProc1);

                        // The typed dataset set here must match the "TestExamination" DataSetName
                        // above; the two are set together in each case.
                        reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.TestExamination);

                        reportDetailData.ReportType = 0;
                        reportDetailData.ReportOrientation = 0;
                        // PrintedBy is the session user id, not a request value.
                        reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;

                        break;
                    }
                    // Only id 10044 uses the acuity procedure
                    // [sExamination].[pRptTestReportAcuity] and the TestReportAcuity dataset. It
                    // passes the same parameter list as the other three ids.
                    case 10044:
                    {
                        LordeFen.Core.Framework.BaseFrameworkBE.ReportSProc reportSProc2 = new LordeFen.Core.Framework.BaseFrameworkBE.ReportSProc();
                        reportDetailData.DataSetName = "TestReportAcuity";

                        reportSProc2.Name = "[sExamination].[pRptTestReportAcuity]";
                        reportSProc2.TableName = "pRptTestReportAcuity";
                        reportSProc2.Parameters = GetParameters((int)Report, ViewMode, ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor,
                                                                EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup,
                                                                Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency,
                                                                FromDate, ToDate, TargetGroup);
                        reportDetailData.SProc.Add(reportSProc2);

                        // The typed dataset must match the "TestReportAcuity" DataSetName set
                        // earlier in this case.
                        reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.TestReportAcuity);

                        // ReportType and ReportOrientation are both 0 here, the same values as the
                        // first case.
                        reportDetailData.ReportType = 0;
                        reportDetailData.ReportOrientation = 0;
                        reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;

                        break;
                    }
            }
        }

        #endregion
    }
}
