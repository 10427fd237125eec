/*
 * Serves a Razor Pages screen where a user picks one of several location-wise employee reports,
 * narrows it by organisational criteria, and gets the report output back as JSON. OnGet fills the
 * criteria option lists from shared helpers and from a per-organisation cache. The OnPost handlers
 * pass cascading dropdown changes to CommonFunction. OnGetProcessRequest drives the main path:
 * GetReportDetail picks a stored procedure, table and dataset type by report id, and GetParameters
 * turns the criteria into named procedure parameters. stringbuilder splits a readable criteria
 * summary across two builders, which become two of those parameters; GetParameters must copy its
 * arguments onto the page properties before calling it, because the summary reads those
 * properties.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Report;
using LordeFen.Report.Datasets.HumanResourceManagement;
using LordeFen.Report.Datasets.HumanResourceManagement.EmployeeManagement;
using LordeFen.Report.ReportDatasets.HumanResourceManagement.EmployeeManagement;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Net;
using System.Text;
using LordeFen.Core.Application.SearchBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using LazyCache;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ReportCriteria.CommonReportCriteriaLocationWise
{
    /// <summary>
    /// Page model that holds the bound criteria values and their option lists. Criterion ids are
    /// ints, and GetParameters sends any value of zero or less as 0. String criteria may be null.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
       
        /// <summary>
        /// Holds the connection strings that the constructor reads through getconnectionstring, not
        /// the injected options. Every helper built by the properties below is given this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Title text, resolved once in the constructor from the location-wise employee list screen
        /// id.
        /// </summary>
        public string? ScreenName { get; set; }

        /// <summary>
        /// Bound date criterion shown as dd/MM/yyyy. OnGetProcessRequest receives the dates again
        /// as plain strings.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Selected report id. GetReportDetail and GetParameters compare it with the
        /// HRCommonReportCriteria.Report values and with a few literal ids.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        /// <summary>
        /// Report options, filled by LoadReportDropDown with the reports returned for the current
        /// user.
        /// </summary>
        [BindProperty]
        public List<SelectListItem>? ddlReport { get; set; }

        /// <summary>
        /// Chosen view mode. The report request takes its own string ViewMode argument and copies
        /// that onto ReportDetail.
        /// </summary>
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlReportViewMode { get; set; }

        /// <summary>
        /// Generic filter id whose meaning depends on the report. GetParameters sends it as a blood
        /// group, colour vision, marital status, process type or relationship id, or does not send
        /// it at all.
        /// </summary>
        [BindProperty]
        public int Filter { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlFilter { get; set; }

        [BindProperty]
        public int EmployeeTypeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlEmployeeTypeGroup { get; set; }
        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlEmployeeType { get; set; }

        [BindProperty]
        public int EmployeeSubType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlEmployeeSubType { get; set; }

        [BindProperty]
        public int Function { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlFunction { get; set; }

        [BindProperty]
        public int DepartmentGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDepartmentGroup { get; set; }
        [BindProperty]
        public int Department { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDepartment { get; set; }

        [BindProperty]
        public int Grade { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlGrade { get; set; }

        [BindProperty]
        public int Designation { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDesignation { get; set; }

        [BindProperty]
        public int JobTitle { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlJobTitle { get; set; }

        [BindProperty]
        public int Company { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCompany { get; set; }

        [BindProperty]
        public int EmployeeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlEmployeeGroup { get; set; }

        [BindProperty]
        public int Contractor { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlContractor { get; set; }

        /// <summary>
        /// Free-text employee code. stringbuilder HTML-encodes it before putting it into the
        /// criteria summary.
        /// </summary>
        [BindProperty]
        public string? EmployeeCode { get; set; }

        [BindProperty]
        public string? AgeFrom { get; set; }

        [BindProperty]
        public string? AgeTo { get; set; }

        [BindProperty]
        public int Gender { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlGender { get; set; }
        [BindProperty]
        public int Status { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlStatus { get; set; }
        [BindProperty]
        public int Location { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlLocation { get; set; }

        public int TrainingType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlTrainingType { get; set; }
        [BindProperty]
        public int hdnDepartment { get; set; }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

        [BindProperty]
        public string? hdnReferenceEmployeeId { get; set; }

        /// <summary>
        /// Assigned at the end of the constructor and handed to each CommonFunction instance.
        /// </summary>
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each read creates a new clConn over the connection strings. In
        /// GetTrainingTypeDropDownList, the parameter array and the query delegate therefore use
        /// separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }
        /// <summary>
        /// Each read builds a fresh CommonFunction, so OnGet creates one per option list it loads.
        /// Nothing is kept between calls.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(this.strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// Each access builds a new SecurityDB, which is used to read the reports the current user
        /// may choose.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(this.strConnectionString);
            }
        }

        /// <summary>
        /// The base class receives the injected options, but this class keeps the strings from
        /// getconnectionstring(configuration). Any failure is logged and swallowed, so the page
        /// object is still built. Configuration is assigned last and stays unset if either earlier
        /// step throws; ScreenName stays unset if the title lookup fails.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeListReportLocationWise, strConnectionString);
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Maps each ReportDetail returned for the current user and a fixed numeric argument to an
        /// option. The option text is the name, the value is the id, and none is preselected. On an
        /// exception it logs and returns the empty local list, so the page still renders, with no
        /// report choices.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> ddlReport = new List<SelectListItem>();
            List<ReportDetail> lstReports = new List<ReportDetail>();

            try
            {
                lstReports = this.SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 38);
                var selectlist = lstReports.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false
                    };
                });
                return selectlist;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ddlReport;
        }

        /// <summary>
        /// Report ids that the page branches on. Each member is cast to int and compared with the
        /// posted Report, so a member only has an effect when the posted id equals its value.
        /// </summary>
        private static class HRCommonReportCriteria
        {
            public enum Report
            {
                BloodGroupList = 10238,
                BloodGroupSummary = 10082,
                BloodGroupChart = 10083,
                GenderWiseList = 10085,
                GenderWiseSummary = 10086,
                ProcessWiseList = 10088,
                ProcessWiseSummary = 10089,
                MaritalStatusList = 10091,
                MaritalStatusSummary = 10092,
                EmployeeDependantList = 10094,
                ColorVision = 20469,
                FirstAidTraining = 10239,
                FireTraining = 10096,
                DisabilityReport = 10098,
                BloodGroupAgeGroupWise = 10084,
                GenderAgeGroupWise = 10087,
                ProcessAgeGroupWise = 10090,
                MaritalStatusAgeGroupWise = 10093,
                EmployeeList = 10097,
                FirstAidTrainingwithdueday = 20482,
                TrainingReport = 20639,
                TrainingWithDueDay = 20640,
            }
        }
        /// <summary>
        /// Fills every criteria option list before the page renders. Each helper call is awaited in
        /// turn, so the lists load one after another. The location list is narrowed by the
        /// session's user id, organisation id and location id.
        /// </summary>
        public async Task OnGet()
        {
            ddlReportViewMode = LoadReportViewModeDropDownList();

            this.ddlReport = LoadReportDropDown();

            this.ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();

            this.ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();

            this.ddlFunction = await commonFunction.LoadDropDownsFunction();

            this.ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();

            this.ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();

            this.ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();

            this.ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();

            this.ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();

            this.ddlContractor = await commonFunction.LoadDropDownsContractor();

            this.ddlGender = await commonFunction.LoadDropDownsGenderMaster();

            this.ddlStatus = await commonFunction.LoadDropDownsStatusMaster();

            this.ddlLocation = await commonFunction.LoadDropDownsLocationMasterForReport(SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.LocationId);

            this.ddlGrade = await commonFunction.LoadDropDownsGradeMaster();

            this.ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();

            this.ddlTrainingType = await GetTrainingTypeDropDownList();

        }

        /// <summary>
        /// These options come from StaticDataHelper rather than from a database query.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// Returns training type options cached per organisation; for org id 7 the key is
        /// 7_GetTrainingTypeDropDownList. A hit from GetAsync is returned directly. On a miss,
        /// GetOrAddAsync runs the delegate, which queries the types for the organisation, and
        /// stores the resulting list under the same key.
        /// </summary>
        public async Task<List<SelectListItem>> GetTrainingTypeDropDownList()
        {
            IAppCache cache = new CachingService();
            string sqlQuery = DropDownMasterQueryHelper.FillTrainingTypeDropDownList;
            string cacheKey = $"{SecuritySession.UserProfile.OrgId}_GetTrainingTypeDropDownList";

            List<SelectListItem> cachedDropDown = await cache.GetAsync<List<SelectListItem>>(cacheKey);
            if (cachedDropDown != null)
            {
                return cachedDropDown;
            }
            else
            {
                // The parameters are built once, outside the delegate, and the delegate closes
                // over this array. The query receives IsObsolete set to false and the session's
                // organisation id.
                SqlParameter[] sqlParams = {
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, Convert.ToBoolean(false).ToString()),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, Convert.ToString(SecuritySession.UserProfile.OrgId))
                                           };

                var GetTrainingTypeDropDownListDelegate = new Func<Task<List<SelectListItem>>>(async () =>
                {
                    var dataGetTrainingTypeDropDownList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text, sqlParams);
                    // ToList materialises the rows into a list before the cache stores them.
                    return dataGetTrainingTypeDropDownList.ToList();
                });

                // GetOrAddAsync runs the delegate only if the key is still absent. If another
                // request added a value in the meantime, that value is returned instead.
                List<SelectListItem> response = await cache.GetOrAddAsync(cacheKey, GetTrainingTypeDropDownListDelegate);
                return response;
            }
        }


        /// <summary>
        /// Receives the raw JSON body as an object, hands it to CommonFunction.ChangeddlReport and
        /// returns that result. On an exception it logs and returns a JSON empty string, so the
        /// browser call still gets a response.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlReportType([FromBody] object Obj)
        {
            try
            {
                IActionResult result = await commonFunction.ChangeddlReport(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Unlike the sibling handlers, a failure here is not answered with JSON. Control leaves
        /// the catch, reloads the employee type group options and returns the whole page.
        /// </summary>
        public async Task<IActionResult> OnPostChangeEmployeeTypeGroup([FromBody] object Obj)
        {
            try
            {
                IActionResult result = await commonFunction.ChangeEmployeeTypeGroup(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            this.ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
            return Page();
        }
        /// <summary>
        /// Forwards a function change to CommonFunction.ChangeFunction; on an exception it logs and
        /// answers with a JSON empty string.
        /// </summary>
        public async Task<IActionResult> OnPostChangeFunction([FromBody] object Obj)
        {
            try
            {
                IActionResult result = await commonFunction.ChangeFunction(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Forwards a department change to CommonFunction.ChangeddlDepartment, using the same
        /// log-and-empty-JSON fallback.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlDepartment([FromBody] object Obj)
        {
            try
            {
                IActionResult result = await commonFunction.ChangeddlDepartment(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Forwards an employee sub type change to CommonFunction.ChangeEmployeeSubType, using the
        /// same fallback.
        /// </summary>
        public async Task<IActionResult> OnPostChangeEmployeeSubType([FromBody] object Obj)
        {
            try
            {
                IActionResult result = await commonFunction.ChangeEmployeeSubType(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// AJAX lookup by employee code. A null code becomes an empty string, so GetEmployeeDetail
        /// takes its empty branch and returns id 0 with a blank code.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            EmployeeSearch EmployeeCodeDetails = await this.GetEmployeeDetail(EmployeeCode ?? string.Empty);
            return new JsonResult(EmployeeCodeDetails);
        }
        /// <summary>
        /// Looks up the code within the session's organisation and location and returns one
        /// EmployeeSearch. If rows match, only the first row's code, name, id and participant
        /// source type are copied. If none match, the code is blanked and the id keeps
        /// EmployeeSearch's default. An exception is logged and the partly filled object is
        /// returned.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> lstEmployee = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                // The comparison is with string.Empty, so only an exactly empty code
                // short-circuits; a whitespace code still goes to the database.
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                    return EmployeeSearchData;
                }
                else
                {
                    EmployeeSearchDB obj = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    lstEmployee = await obj.GetEmployeeDetails(EmployeeSearchData);
                    // A null result and an empty list are handled the same way: both blank the
                    // code.
                    if (lstEmployee != null && lstEmployee.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = lstEmployee[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = lstEmployee[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = lstEmployee[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = lstEmployee[0].ParticipantSourceTypeId;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return EmployeeSearchData;
        }



		/// <summary>
		/// Main report request, bound from the query string. It fills a ReportDetail, sets the view
		/// mode, asks CommonFunction.GetReportDetail for the output string and returns that string
		/// as JSON. The audit entry is written only after the string has come back, using the
		/// session's organisation, user and session ids.
		/// </summary>
		public async Task<JsonResult> OnGetProcessRequest(int Report, string EmployeeCode, int EmployeeType, int Function, int Department, int DepartmentGroup, int Company, int Contractor, int Grade, int JobTitle, int Designation, int Gender, int Status, string AgeFrom, string AgeTo, int Filter, int EmployeeSubType, bool isDetail, string ViewMode, string FromDate, string ToDate, int Location, int EmployeeTypeGroup, int EmployeeGroup, int TrainingType)
		{

			ReportDetail reportDetailData = new ReportDetail();
			GetReportDetail(reportDetailData, Report, EmployeeCode, EmployeeType, Function, Department, DepartmentGroup, Company, Contractor, Grade, JobTitle, Designation, Gender, Status, AgeFrom, AgeTo, Filter, EmployeeSubType, isDetail, FromDate, ToDate, Location, EmployeeTypeGroup, EmployeeGroup, TrainingType);
			// ViewMode is set here rather than in GetReportDetail, because that method does not
			// take it.
			reportDetailData.ViewMode = ViewMode;
			string Result = await commonFunction.GetReportDetail(reportDetailData, Report);

            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 524, "View Report", 0, "View Report", 3, 2023);

            return new JsonResult(Result);

		}
		/// <summary>
		/// Fills reportDetailData in place: the report id, a zero store location, one stored
		/// procedure entry with its parameters, the dataset type, the View report type and the
		/// current user as printer. Exceptions are logged and swallowed, so the caller may go on
		/// with a partly filled object.
		/// </summary>
		public void GetReportDetail(ReportDetail reportDetailData, int Report,string EmployeeCode, int EmployeeType, int Function, int Department, int DepartmentGroup, int Company, int Contractor, int Grade, int JobTitle, int Designation, int Gender, int Status, string AgeFrom, string AgeTo, int Filter, int EmployeeSubType, bool isDetail, string FromDate, string ToDate, int Location, int EmployeeTypeGroup, int EmployeeGroup, int TrainingType)
        {
			try
			{
				reportDetailData.Id = Report;
				reportDetailData.StoreLocationId = 0;
				reportDetailData.SProc = new List<ReportSProc>();

				// The first chain picks the procedure name, table name and, for all but the
				// dependant list, a DataSetName. Any id not matched here falls to the shared
				// location-wise procedure; this includes the blood group, gender, process and
				// marital status reports.
				ReportSProc sproc = new ReportSProc();
                if(Report == (int)HRCommonReportCriteria.Report.EmployeeDependantList)
                {
                    sproc.Name = "[sHrm].[pRptEmployeeDependantList]";
                    sproc.TableName = "pRptEmployeeDependantList";
                }
                else if (Report == (int)HRCommonReportCriteria.Report.ColorVision)
                {
                    reportDetailData.DataSetName = "ColorVisionDetail";
                    sproc.Name = "[sHrm].[pRptEmployeeColorVisionLocationWise]";
                    sproc.TableName = "pRptEmployeeColorVisionLocationWise";
                }
                else if (Report == 20479)
                {
                    reportDetailData.DataSetName = "EmployeeLocationwise";
                    sproc.Name = "[sHrm].[pRptEmployeeLocationwise]";
                    sproc.TableName = "pRptEmployeeLocationwise";
                }
                else if (Report == (int)HRCommonReportCriteria.Report.FirstAidTrainingwithdueday)
                {
                    reportDetailData.DataSetName = "FirstAidTrainingWithDueDay";
                    sproc.Name = "sHrm.pRptFirstAidTrainningdue";
                    sproc.TableName = "pRptFirstAidTrainningdue";
                }
                else if (Report == (int)HRCommonReportCriteria.Report.TrainingReport)
                {
                    reportDetailData.DataSetName = "EmployeeTrainingType";
                    sproc.Name = "[sHrm].[pRptEmployeeTrainingType]";
                    sproc.TableName = "pRptEmployeeTrainingType";
                }
                else if (Report == (int)HRCommonReportCriteria.Report.TrainingWithDueDay)
                {
                    reportDetailData.DataSetName = "EmployeeTrainningWithDue";
                    sproc.Name = "[sHrm].[pRptEmployeeTrainningWithDue]";
                    sproc.TableName = "pRptEmployeeTrainningWithDue";
                }
                else
                {
                    reportDetailData.DataSetName = "EmployeeCommanDetailLocation";
                    sproc.Name = "[sHrm].[pRptEmployeeCommonDetailLocationWise]";
                    sproc.TableName = "pRptEmployeeCommonDetailLocationWise";
                }
				
				// The parameters are built before the entry is added. If GetParameters throws,
				// control jumps to the catch below and SProc stays empty.
				sproc.Parameters = GetParameters(Report,EmployeeCode,  EmployeeType, Function, Department, DepartmentGroup, Company, Contractor, Grade, JobTitle, Designation, Gender, Status, AgeFrom, AgeTo, Filter, EmployeeSubType, isDetail, FromDate, ToDate, Location, EmployeeTypeGroup, EmployeeGroup, TrainingType);
				reportDetailData.SProc.Add(sproc);


				// This chain selects the dataset type. It tests the same ids as the chain above,
				// so the dataset type always matches the chosen procedure; adding a report means
				// touching both chains.
				if (Report == (int)HRCommonReportCriteria.Report.EmployeeDependantList)
				{
					reportDetailData.DataSetType = typeof(EmployeeDependantList);
				}
				else if (Report == (int)HRCommonReportCriteria.Report.ColorVision)
				{
					reportDetailData.DataSetType = typeof(ColorVisionDetail);
					reportDetailData.ReportOrientation = ReportOrientation.Portrait;
				}
                else if (Report == 20479)
                {
                    reportDetailData.DataSetType = typeof(EmployeeLocationwise);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (Report == (int)HRCommonReportCriteria.Report.FirstAidTrainingwithdueday)
                {
                    reportDetailData.DataSetType = typeof(LordeFen.Report.ReportDatasets.HumanResourceManagement.EmployeeManagement.FirstAidTrainingWithDueDay);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (Report == (int)HRCommonReportCriteria.Report.TrainingReport)
                {
                    reportDetailData.DataSetType = typeof(EmployeeTrainingType);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (Report == (int)HRCommonReportCriteria.Report.TrainingWithDueDay)
                {
                    reportDetailData.DataSetType = typeof(EmployeeTrainningWithDue);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else
                {
                    reportDetailData.DataSetType = typeof(EmployeeCommanDetailLocation);
                }
                // Every request from this page is built as a View report.
                reportDetailData.ReportType = ReportType.View;
				reportDetailData.ReportOrientation = ReportOrientation.Landscape;
				reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
			}
			catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
			}
		}

		public List<ReportParameter> GetParameters(int Report, string EmployeeCode, int EmployeeType, int Function, int Department, int DepartmentGroup, int Company, int Contractor, int Grade, int JobTitle, int Designation, int Gender, int Status, string AgeFrom, string AgeTo, int Filter, int EmployeeSubType, bool isDetail, string FromDate, string ToDate, int Location, int EmployeeTypeGroup, int EmployeeGroup, int TrainingType)
		{
			List<ReportParameter> parameters = new List<ReportParameter>();
			ReportParameter param = null;

			// @rReportId carries the posted report id to every procedure, including the shared one
			// that serves several reports.
			param = new ReportParameter();
			param.Name = "@rReportId";
			param.Value = Report;
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rEmployeeCode";
			// A null code is sent as an empty string, never as null.
			if (EmployeeCode == null)
			{
				param.Value = "";
			}
			else
			{
				param.Value = EmployeeCode;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			// The organisation comes from the session, not from the request.
			param = new ReportParameter();
			param.Name = "@rOrgId";
			param.Value = SecuritySession.UserProfile.OrgId;
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rLocationId";
			if (Location <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = Location;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rEmployeeTypeId";
			if (EmployeeType <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = EmployeeType;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rFunctionId";
			if (Function <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = Function;
			}
			parameters.Add(param);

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
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rDepartmentGroupId";
			if (DepartmentGroup <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = DepartmentGroup;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rCompanyId";
			if (Company <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = Company;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rContractorId";
			if (Contractor <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = Contractor;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rGradeId";
			if (Grade <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = Grade;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rJobTitleId";
			if (JobTitle <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = JobTitle;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rDesignationId";
			if (Designation <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = Designation;
			}
			param.Type = DbType.String;
			parameters.Add(param);


			param = new ReportParameter();
			param.Name = "@rGenderId";
			if (Gender <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = Gender;
			}
			param.Type = DbType.String;
			parameters.Add(param);


			// @rEmployeeId is always 0. This method identifies an employee only through
			// @rEmployeeCode.
			param = new ReportParameter();
			param.Value = 0;
			param.Name = "@rEmployeeId";
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rStatusId";
			if (Status <= 0)
			{
				param.Value = 0;
			}
			else
			{
				param.Value = Status;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rAgeFrom";
			if (AgeFrom == null)
			{
				param.Value = "";
			}
			else
			{
				param.Value = AgeFrom;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rAgeTo";
			if (AgeTo == null)
			{
				param.Value = "";
			}
			else
			{
				param.Value = AgeTo;
			}
			param.Type = DbType.String;
			parameters.Add(param);

			// @rIsDetail depends on the report id alone. It is 1 for the list-type ids tested
			// here, including the literal 10081, and 0 for every other id; for example,
			// GenderWiseSummary (10086) gets 0.
			param = new ReportParameter();
			param.Name = "@rIsDetail";
			if (Report == 10081 ||
				Report == (int)HRCommonReportCriteria.Report.GenderWiseList ||
				Report == (int)HRCommonReportCriteria.Report.ProcessWiseList ||
				Report == (int)HRCommonReportCriteria.Report.MaritalStatusList ||
				Report == (int)HRCommonReportCriteria.Report.FirstAidTraining ||
				Report == (int)HRCommonReportCriteria.Report.FireTraining || Report == (int)HRCommonReportCriteria.Report.DisabilityReport || Report == (int)HRCommonReportCriteria.Report.EmployeeList)
			{
				param.Value = 1;
			}
			else
			{
				param.Value = 0;
			}
			param.Type = DbType.String;
			parameters.Add(param);


			// At most one of the next five blocks runs, because their id sets do not overlap, and
			// each sends Filter under a different name. For example, MaritalStatusSummary (10092)
			// with Filter 4 adds only @rMaritalStatusId = 4. A report outside all five sets, such
			// as GenderWiseList, sends no filter parameter.
			if (Report == (int)HRCommonReportCriteria.Report.BloodGroupList || Report == (int)HRCommonReportCriteria.Report.BloodGroupSummary || Report == (int)HRCommonReportCriteria.Report.BloodGroupAgeGroupWise)
			{
				param = new ReportParameter();
				param.Name = "@rBloodGroupId";
				if (Filter <= 0)
				{
					param.Value = 0;
				}
				else
				{
					param.Value = Filter;
				}
				param.Type = DbType.String;
				parameters.Add(param);
			}

			if (Report == (int)HRCommonReportCriteria.Report.ColorVision)
			{
				param = new ReportParameter();
				param.Name = "@rColorVisionId";
				if (Filter <= 0)
				{
					param.Value = 0;
				}
				else
				{
					param.Value = Filter;
				}
				param.Type = DbType.String;
				parameters.Add(param);
			}

			if (Report == (int)HRCommonReportCriteria.Report.MaritalStatusList ||
				Report == (int)HRCommonReportCriteria.Report.MaritalStatusSummary || Report == (int)HRCommonReportCriteria.Report.MaritalStatusAgeGroupWise)
			{
				param = new ReportParameter();
				param.Name = "@rMaritalStatusId";
				if ( Filter <= 0)
				{
					param.Value = 0;
				}
				else
				{
					param.Value = Filter;
				}
				param.Type = DbType.String;
				parameters.Add(param);
			}

			if (Report == (int)HRCommonReportCriteria.Report.ProcessWiseList ||
				Report == (int)HRCommonReportCriteria.Report.ProcessWiseSummary ||
				Report == (int)HRCommonReportCriteria.Report.ProcessAgeGroupWise)
			{
				param = new ReportParameter();
				param.Name = "@rProcessTypeId";
				if (Filter <= 0)
				{
					param.Value = 0;
				}
				else
				{
					param.Value = Filter;
				}
				param.Type = DbType.String;
				parameters.Add(param);
			}

			if (Report == (int)HRCommonReportCriteria.Report.EmployeeDependantList)
			{
				param = new ReportParameter();
				param.Name = "@rRelationshipId";
				if ( Filter <= 0)
				{
					param.Value = 0;
				}
				else
				{
					param.Value = Filter;
				}
				param.Type = DbType.String;
				parameters.Add(param);
			}

			// These three are typed Int32. A positive value passes through and anything else
			// becomes 0.
			param = new ReportParameter();
			param.Name = "@rEmployeeTypeGroupId";
			if (EmployeeTypeGroup > 0)
			{
				param.Value = EmployeeTypeGroup;
			}
			else
			{
				param.Value = 0;
			}
			param.Type = DbType.Int32;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rEmployeeSubTypeId";
			if (EmployeeSubType > 0)
			{
				param.Value = EmployeeSubType;
			}
			else
			{
				param.Value = 0;
			}
			param.Type = DbType.Int32;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rEmployeeGroupId";
			if (EmployeeGroup > 0)
			{
				param.Value = EmployeeGroup;
			}
			else
			{
				param.Value = 0;
			}
			param.Type = DbType.Int32;
			parameters.Add(param);

			// Copies the arguments onto the page properties, because stringbuilder reads the
			// properties rather than these arguments. This must happen before the call, or the
			// summary would reflect the bound or default values. Location, EmployeeTypeGroup,
			// EmployeeSubType, EmployeeGroup and TrainingType are not copied, and none of them
			// appears in the summary.
			this.Report = Report; this.Filter = Filter; this.Function = Function; this.DepartmentGroup = DepartmentGroup; this.Department = Department;
			this.Grade = Grade; this.Designation = Designation; this.JobTitle = JobTitle; this.EmployeeType = EmployeeType; this.Company = Company;
			this.Contractor = Contractor; this.Gender = Gender; this.Status = Status; this.EmployeeCode = EmployeeCode; this.AgeFrom = AgeFrom; this.AgeTo = AgeTo;
			// Fills the builder1 and builder2 fields that the next two parameters read.
			StringBuilder builder = stringbuilder(FromDate, ToDate);

			// @rBuilder1 carries the odd-numbered summary lines and @rBuilder2 the even-numbered
			// ones.
			param = new ReportParameter();
			param.Name = "@rBuilder1";
			param.Value = builder1.ToString();
			param.Type = DbType.String;
			parameters.Add(param);

			param = new ReportParameter();
			param.Name = "@rBuilder2";
			param.Value = builder2.ToString();
			param.Type = DbType.String;
			parameters.Add(param);

			// The user id comes from the session and is typed Int64.
			param = new ReportParameter();
			param.Name = "@rUserId";
			param.Value = SecuritySession.UserProfile.UserId;
			param.Type = DbType.Int64;
			parameters.Add(param);
			
			// Dates are sent only for the four training reports. A null string is sent as null.
			// Otherwise the string is parsed with Convert.ToDateTime under the current culture and
			// reformatted as yyyy/MM/dd. A string that does not parse throws, and
			// GetReportDetail's catch logs it.
			if (Report == (int)HRCommonReportCriteria.Report.FirstAidTraining || Report == (int)HRCommonReportCriteria.Report.FirstAidTrainingwithdueday
				|| Report == (int)HRCommonReportCriteria.Report.TrainingReport || Report == (int)HRCommonReportCriteria.Report.TrainingWithDueDay)
			{
				param = new ReportParameter();
				param.Name = "@rFromDate";
				param.Value = (FromDate == null ? null : Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd"));
				param.Type = DbType.DateTime;
				parameters.Add(param);

				param = new ReportParameter();
				param.Name = "@rToDate";
				param.Value = (ToDate == null ? null : Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd"));
				param.Type = DbType.DateTime;
				parameters.Add(param);

            }
            // @rTrainingType is added only for the two general training reports, not for the first
            // aid ones.
            if (Report == (int)HRCommonReportCriteria.Report.TrainingReport || Report == (int)HRCommonReportCriteria.Report.TrainingWithDueDay)
            {
                param = new ReportParameter();
                param.Name = "@rTrainingType";
                if (TrainingType > 0)
                {
                    param.Value = TrainingType;
                }
                else
                {
                    param.Value = 0;
                }
                param.Type = DbType.Int32;
                parameters.Add(param);
            }
            return parameters;
        }


        /// <summary>
        /// Summary buffers kept on the page model instance. stringbuilder appends to them, so text
        /// from an earlier call on the same instance would stay in front of any new lines.
        /// </summary>
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();

        public StringBuilder stringbuilder(string FromDate, string ToDate)
        {
            int cnt = 0;
            
            // Filter is listed first, as a raw id, under a single label, whichever procedure
            // parameter name GetParameters gave it.
            if (Filter > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Filter : </b>" + Filter + "<br>");
                }
                else
                {
                    builder2.Append("<b>Filter : </b>" + Filter + "<br>");
                }
            }
            if (Function > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Function : </b>" + Function + "<br>");
                }
                else
                {
                    builder2.Append("<b>Function : </b>" + Function + "<br>");
                }
            }
            if (DepartmentGroup > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Department Group : </b>" + DepartmentGroup + "<br>");
                }
                else
                {
                    builder2.Append("<b>Department Group : </b>" + DepartmentGroup + "<br>");
                }
            }
            if (Department > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Department : </b>" + Department + "<br>");
                }
                else
                {
                    builder2.Append("<b>Department : </b>" + Department + "<br>");
                }
            }
            if (Grade > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Grade : </b>" + Grade + "<br>");
                }
                else
                {
                    builder2.Append("<b>Grade : </b>" + Grade + "<br>");
                }
            }
            if (Designation > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Designation : </b>" + Designation + "<br>");
                }
                else
                {
                    builder2.Append("<b>Designation : </b>" + Designation + "<br>");
                }
            }
            if (JobTitle > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Job Title : </b>" + JobTitle + "<br>");
                }
                else
                {
                    builder2.Append("<b>Job Title : </b>" + JobTitle + "<br>");
                }
            }
            if (EmployeeType > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Employee Type : </b>" + EmployeeType + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Type : </b>" + EmployeeType + "<br>");
                }
            }
            if (Company > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Company : </b>" + Company + "<br>");
                }
                else
                {
                    builder2.Append("<b>Company : </b>" + Company + "<br>");
                }
            }
            if (Contractor > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Contractor : </b>" + Contractor + "<br>");
                }
                else
                {
                    builder2.Append("<b>Contractor : </b>" + Contractor + "<br>");
                }
            }
            if (Gender > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Gender : </b>" + Gender + "<br>");
                }
                else
                {
                    builder2.Append("<b>Gender : </b>" + Gender + "<br>");
                }
            }
            if (Status > 0)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Status : </b>" + Status + "<br>");
                }
                else
                {
                    builder2.Append("<b>Status : </b>" + Status + "<br>");
                }
            }
            // Only null is tested, so an empty code still adds an Employee Code line with no
            // value; the age lines below follow the same rule.
            if (EmployeeCode != null)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Employee Code : </b>" + WebUtility.HtmlEncode(EmployeeCode) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Code : </b>" + WebUtility.HtmlEncode(EmployeeCode) + "<br>");
                }
            }
            if (AgeFrom != null)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Age From : </b>" + WebUtility.HtmlEncode(AgeFrom) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age From : </b>" + WebUtility.HtmlEncode(AgeFrom) + "<br>");
                }
            }
            if (AgeTo != null)
            {
                cnt++;
                if (cnt % 2 != 0)
                {
                    builder1.Append("<b>Age To : </b>" + WebUtility.HtmlEncode(AgeTo) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age To : </b>" + WebUtility.HtmlEncode(AgeTo) + "<br>");
                }
            }

            // Date lines enter the summary only for the two first aid reports, judged by
            // this.Report, which GetParameters has just set. The other two training reports
            // receive date parameters but no date lines.
            if (this.Report == (int)HRCommonReportCriteria.Report.FirstAidTraining || this.Report == (int)HRCommonReportCriteria.Report.FirstAidTrainingwithdueday)
            {
                if (!string.IsNullOrEmpty(FromDate))
                {
                    cnt++;
                    if (cnt % 2 != 0)
                    {
                        builder1.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                    }
                }
                if (!string.IsNullOrEmpty(ToDate))
                {
                    cnt++;
                    if (cnt % 2 != 0)
                    {
                        builder1.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                    }
                }
            }
            // Only builder1 is returned; the even-numbered lines are read from the builder2 field.
            return builder1;
        }

    }
}
