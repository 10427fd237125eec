/*
 * Builds a Razor Pages screen where a user picks an HR report and filter values, then returns that
 * report as PDF output. OnGet fills the report list, the view-mode list and every filter
 * drop-down, and caches the training-type list per organisation. The client-side POST handlers
 * send cascading drop-down changes to CommonFunction, and OnGetEmployeeDetails resolves a typed
 * employee code. OnGetProcessRequest passes the request through GetReportDetail and GetParameters
 * to pick a stored procedure, dataset type and parameter list, asks CommonFunction to render the
 * report, and writes an audit entry. Organisation, location, store location and user ids come from
 * SecuritySession rather than from the request.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ReportCriteria.CommonReportCriteria
{
    /// <summary>
    /// Page model for the common employee report criteria screen. Each selectable filter pairs an
    /// int or string property holding the chosen value with a SelectListItem list that fills its
    /// drop-down.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the raw SQL text used by this page.
        /// </summary>
        class SqlQueries
        {
            public static readonly string TrainingTypeList = @"select OD.Id, (
                  CASE 
                      WHEN OD.TrainingCategoryId > 0 THEN TR.Description 
                      ELSE OD.Description 
                  END
              ) AS Name
               from OtherDatas OD (nolock) 
				left join ReferenceTypeSetups TR (nolock) on TR.Id = OD.TrainingCategoryId
			   WHERE OD.OrgId=@rOrgId and OD.ReferenceTypeId = 982  and OD.IsObsolete=0 
				   and OD.IsEmployeeMedical=1 and OD.IsContractorMedical=0 and OD.IsEmployeeTraining= 1";
        }
        /// <summary>
        /// Connection settings handed to clConn, CommonFunction, SecurityDB and EmployeeSearchDB.
        /// The constructor replaces the injected value with the result of getconnectionstring.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Title shown on the screen, set once in the constructor from the employee list report
        /// screen id.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Id of the selected report. The same ids are matched against
        /// HRCommonReportCriteria.Report and the literals 10204 and 20462 when a report is built.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlReport { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty(SupportsGet = true)]
        public int Filter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }

        [Required]
        [BindProperty(SupportsGet = true)]
        public int EmployeeTypeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlEmployeeTypeGroup { get; set; }
        [BindProperty(SupportsGet = true)]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlEmployeeType { get; set; }
        /// <summary>
        /// Has no SupportsGet, so a GET request does not bind it. OnGetProcessRequest therefore
        /// receives the sub-type as its own argument.
        /// </summary>
        [BindProperty]
        public int EmployeeSubType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlEmployeeSubType { get; set; }
        [BindProperty(SupportsGet = true)]
        public int Function { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlFunction { get; set; }
        [BindProperty(SupportsGet = true)]
        public int DepartmentGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDepartmentGroup { get; set; }
        [BindProperty(SupportsGet = true)]
        public int Department { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDepartment { get; set; }
        [BindProperty(SupportsGet = true)]
        public int Grade { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlGrade { get; set; }
        [BindProperty(SupportsGet = true)]
        public int Designation { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDesignation { get; set; }
        [BindProperty(SupportsGet = true)]
        public int JobTitle { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlJobTitle { get; set; }


        [BindProperty(SupportsGet = true)]
        public int Company { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCompany { get; set; }
        [BindProperty(SupportsGet = true)]
        public int EmployeeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlEmployeeGroup { get; set; }
        [BindProperty(SupportsGet = true)]
        public int Contractor { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlContractor { get; set; }
        /// <summary>
        /// The criteria summary reads this bound property. Any non-null value is listed, including
        /// an empty string.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public string? EmployeeCode { get; set; }

        /// <summary>
        /// The age range is kept as raw strings and passed through unchanged, so any text the
        /// client sends reaches the report parameters.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public string? AgeFrom { get; set; }
        [BindProperty(SupportsGet = true)]
        public string? AgeTo { get; set; }
        [BindProperty(SupportsGet = true)]
        public int Gender { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlGender { get; set; }
        [BindProperty(SupportsGet = true)]
        public int Status { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlStatus { get; set; }
        [BindProperty]
        public int TrainingType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlTrainingType { get; set; }

        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }  
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }    
        /// <summary>
        /// Report ids that this page handles specially. Each enum value equals the Id that the
        /// report drop-down posts back.
        /// </summary>
        private static class HRCommonReportCriteria
        {
            public enum Report
            {
                BloodGroupList = 10081,
                BloodGroupSummary = 10082,
                BloodGroupChart = 10083,
                GenderWiseList = 10085,
                GenderWiseSummary = 10086,
                ProcessWiseList = 10088,
                ProcessWiseSummary = 10089,
                MaritalStatusList = 10091,
                MaritalStatusSummary = 10092,
                EmployeeDependantList = 10094,
                FirstAidTraining = 10095,
                FireTraining = 10096,
                DisabilityReport = 10098,

                BloodGroupAgeGroupWise = 10084,
                GenderAgeGroupWise = 10087,
                ProcessAgeGroupWise = 10090,
                MaritalStatusAgeGroupWise = 10093,
                EmployeeList = 10097,
                

                TrainingReportLocationWise = 20641,
            }
        }
        /// <summary>
        /// Application configuration, passed to CommonFunction together with the connection
        /// settings.
        /// </summary>
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each read of this property creates a new clConn from the current connection settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Builds a new CommonFunction on every use. All drop-down loads and report rendering go
        /// through it.
        /// </summary>
        CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        /// <summary>
        /// Each read creates a new SecurityDB, which is used to load the reports this user may run.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get
            {
                SecurityDB securityDBAccess = new SecurityDB(strConnectionString);
                return securityDBAccess;
            }
        }
        /// <summary>
        /// The injected connection options go to the base page, while this class keeps the value
        /// from getconnectionstring. Any exception is logged and swallowed, so the page can still
        /// be built with ScreenName or Configuration left unset.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run before SetScreenTitle, which receives this value.
                strConnectionString = getconnectionstring(configuration);
                this.ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeListReport, strConnectionString);
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Loads the reports available to the current user and turns each one into a drop-down
        /// item, with the report Id as the value and its Name as the text. On any failure the error
        /// is logged and an empty list is returned, so the page still renders with no reports to
        /// choose from.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            var ddl = new List<SelectListItem>();
            var reportDetailCollection = new List<ReportDetail>();
            try
            {
                // The constant 22 is passed unchanged to the security lookup along with the user
                // id.
                reportDetailCollection = SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 22);
                // A null Name would throw here, which sends control to the catch block and yields
                // the empty list.
                var ddldata = reportDetailCollection.ConvertAll(a => { return new SelectListItem() { Text = a.Name.ToString(), Value = a.Id.ToString(), Selected = false }; });
                return ddldata;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ddl;
        }
        /// <summary>
        /// Fills every drop-down the criteria form needs. The loads run one after another, and one
        /// try block covers them all, so a failure leaves that list and every later list unset,
        /// while the error is only logged.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // The view-mode options come from static data, not the database.
                ddlReportViewMode = LoadReportViewModeDropDownList();

                this.ddlReport = LoadReportDropDown();
                this.ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
                this.ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                this.ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                this.ddlFunction = await commonFunction.LoadDropDownsFunction();
                this.ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
                this.ddlGrade=await commonFunction.LoadDropDownsGradeMaster();
                this.ddlDesignation =await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                this.ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                this.ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                this.ddlContractor = await commonFunction.LoadDropDownsContractor();
                this.ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                this.ddlStatus = await commonFunction.LoadDropDownsStatusMaster();
                // The training-type list is the only one here served from the per-organisation
                // cache.
                this.ddlTrainingType =await GetTrainingTypeDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns the fixed view-mode choices from StaticDataHelper.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper StaticDataHelper = new StaticDataHelper();

            return StaticDataHelper.FillReportViewModeDropDownList();

        }

        /// <summary>
        /// Returns the training-type drop-down for the caller's organisation, keeping it under an
        /// organisation-specific cache key. The list is queried from the database only when no
        /// cached value exists. GetOrAddAsync stores the query result under the same key, so later
        /// calls that find the value return early.
        /// </summary>
        public async Task<List<SelectListItem>> GetTrainingTypeDropDownList()
        {
           IAppCache cache = new CachingService();
            var query = SqlQueries.TrainingTypeList;
            // Keying on OrgId keeps each organisation's list separate. For example, org 12 uses
            // the key "12_GetTrainingTypeDropDownList".
            string cacheKey = $"{SecuritySession.UserProfile.OrgId}_GetTrainingTypeDropDownList";
            List<SelectListItem> ddlReportType = await cache.GetAsync<List<SelectListItem>>(cacheKey);
            // A cached list, even an empty one, is returned without touching the database.
            if (ddlReportType != null)
            {
                return ddlReportType;
            }

            // Parameters for the training query. @rOrgId fills the placeholder in the SQL text.
            var sqlParams = new[]
            {
                   clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,4, SecuritySession.UserProfile.OrgId.ToString()),
                };

            // Runs the query and stores the result under the cache key in one call. The rows are
            // mapped straight onto SelectListItem.
            ddlReportType = await cache.GetOrAddAsync(cacheKey, async () =>
             {
                 var ddlReportType = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, sqlParams);
                 return ddlReportType.ToList();
             });
            return ddlReportType;
        }
       
       
        /// <summary>
        /// AJAX handler that passes the posted JSON body to CommonFunction and returns its result.
        /// On any exception it logs the error and returns an empty JSON string, so the client gets
        /// a valid response.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlReportType([FromBody] object Obj)
        {
            try
            {
                var result = await commonFunction.ChangeddlReportType(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Same pass-through as the other change handlers. When CommonFunction throws, however,
        /// this one reloads the employee type group list and returns the full page instead of JSON.
        /// </summary>
        public async Task<IActionResult> OnPostChangeEmployeeTypeGroup([FromBody] object Obj)
        {
            try
            {
                var result = await commonFunction.ChangeEmployeeTypeGroup(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            
            // Runs only after the catch block, because a successful call has already returned.
            this.ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
          

            return Page();
        }

        /// <summary>
        /// Forwards a function change to CommonFunction. On error it returns an empty JSON string.
        /// </summary>
        public async Task<IActionResult> OnPostChangeFunction([FromBody] object Obj)
        {
            try
            {
                var result = await commonFunction.ChangeFunction(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

        /// <summary>
        /// Forwards a department change to CommonFunction. On error it returns an empty JSON
        /// string.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlDepartment([FromBody] object Obj)
        {
            try
            {
                var result = await commonFunction.ChangeddlDepartment(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Forwards an employee sub-type change to CommonFunction. On error it returns an empty
        /// JSON string.
        /// </summary>
        public async Task<IActionResult> OnPostChangeEmployeeSubType([FromBody] object Obj)
        {
            try
            {
                var result = await commonFunction.ChangeEmployeeSubType(Obj);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        
        /// <summary>
        /// AJAX lookup for a typed employee code. It returns the resolved code, name, id and
        /// participant source type as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(String EmployeeCode) //JsonResult will return data in JSON format
        {

            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            // A missing code is turned into an empty string, which GetEmployeeDetail treats as "no
            // employee".
            EmployeeSearch result = await GetEmployeeDetail(EmployeeCode ?? string.Empty);
            {
                 EmployeeSearchData =result;
            }
            return new JsonResult(EmployeeSearchData);
        }

        /// <summary>
        /// Resolves an employee code within the caller's organisation and location. An empty code
        /// gives EmployeeId 0 and an empty code. A match copies code, name, id and participant
        /// source type from the first row. No match leaves the code empty. On an exception the
        /// error is logged and the partly filled object is returned.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> EmployeeSearchlist = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                // Only an exact empty string takes this path, so a code made of spaces still goes
                // to the database lookup.
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB EmployeeSearchDB = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    EmployeeSearchlist = await EmployeeSearchDB.GetEmployeeDetails(EmployeeSearchData);
                    // When several rows match, only the first one is used.
                    if (EmployeeSearchlist != null && EmployeeSearchlist.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeSearchlist[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = EmployeeSearchlist[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeSearchlist[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeSearchlist[0].ParticipantSourceTypeId;
                    }
                    else
                        EmployeeSearchData.EmployeeCode = "";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
            
        }

        /// <summary>
        /// Builds and renders the selected report from the query-string criteria and returns the
        /// result string as JSON. The order of calls matters: GetReportDetail fills the request,
        /// then ViewMode is set, then CommonFunction renders the report, then an audit entry is
        /// written.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report
            ,string EmployeeCode
            , int EmployeeType, int Function, int Department, int DepartmentGroup, int Company,
            int Contractor, int Grade, int JobTitle, int Designation, int Gender,
            int Status, string AgeFrom, string AgeTo, int Filter
            ,int EmployeeSubType
            , bool isDetail
            , string ViewMode,int TrainingType)
        {
            ReportDetail reportDetailData = new ReportDetail();
            // Fills reportDetailData in place. Because errors inside it are logged and swallowed,
            // rendering still runs on a partly filled request.
            GetReportDetail(reportDetailData, Report, EmployeeCode,  EmployeeType, Function, Department, DepartmentGroup, Company, Contractor, Grade, JobTitle, Designation, Gender, Status, AgeFrom, AgeTo, Filter, EmployeeSubType, isDetail, TrainingType);
            // Set after GetReportDetail, which does not touch ViewMode.
            reportDetailData.ViewMode = ViewMode;
            // The report id is passed again alongside the filled request.
            string Result = await commonFunction.GetReportDetail(reportDetailData, Report);
            // Records a "View Report" activity under the employee list report screen id. The fixed
            // trailing values are passed as they are.
            await AuditHelper.CreateAuditActivityLog(
                              SecuritySession.UserProfile.OrgId,
                              SecuritySession.UserProfile.UserId,
                              SecuritySession.UserProfile.SessionId,
                              (int)HRScreenId.EmployeeManagement.EmployeeListReport,
                              "View Report",
                              0,
                              "View Report",
                              3,
                              2023
                              );
          return new JsonResult(Result);
        }

        /// <summary>
        /// Fills reportDetailData for the chosen report. The first branch chain picks the stored
        /// procedure, its table name and usually the dataset name. The second chain picks the
        /// dataset type. Any report id not matched explicitly uses the common employee detail
        /// procedure and dataset. Exceptions are logged and swallowed.
        /// </summary>
        public void GetReportDetail(ReportDetail reportDetailData, int Report
            , string EmployeeCode
            , int EmployeeType, int Function, int Department, int DepartmentGroup, int Company,
            int Contractor, int Grade, int JobTitle, int Designation, int Gender,
            int Status, string AgeFrom, string AgeTo, int Filter
            , int EmployeeSubType
            , bool isDetail ,int TrainingType)
        {
            try
            {
                // Identifies the report and the caller's store location for the renderer.
                reportDetailData.Id = Report;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Exactly one procedure is added per request.
                reportDetailData.SProc = new List<ReportSProc>();
                var SProc = new ReportSProc();
                // The branches must stay in step with the second chain below. For example, report
                // 20462 gets the color vision procedure here and the ColorVisionDetail dataset
                // type there.
                if (Report == (int)HRCommonReportCriteria.Report.EmployeeDependantList)
                {
                    reportDetailData.DataSetName = "EmployeeDependantList";
                    SProc.Name = "[sHrm].[pRptEmployeeDependantList]";
                    SProc.TableName = "pRptEmployeeDependantList";
                }
                else if (Report == 10204)
                {
                    SProc.Name = "[sHrm].[pRptEmployeeLocationwise]";
                    SProc.TableName = "pRptEmployeeLocationwise";
                }
                else if (Report == 20462)
                {
                    reportDetailData.DataSetName = "ColorVisionDetail";
                    SProc.Name = "[sHrm].[pRptEmployeeColorVision]";
                    SProc.TableName = "pRptEmployeeColorVision";
                }
                else if (Report == (int)HRCommonReportCriteria.Report.TrainingReportLocationWise)
                {
                    reportDetailData.DataSetName = "TrainingReportLocationWise";
                    SProc.Name = "[sHrm].[pRptTrainingReportEmployee]";
                    SProc.TableName = "pRptTrainingReportEmployee";
                }
                else
                {
                    reportDetailData.DataSetName = "EmployeeCommonDetail";
                    SProc.Name = "[sHrm].[pRptEmployeeCommonDetail]";
                    SProc.TableName = "pRptEmployeeCommonDetail";

                }

                // The parameter list depends on the report id, so it is built per request.
                SProc.Parameters = GetParameters(Report, EmployeeCode, EmployeeType, Function, Department, DepartmentGroup, Company,
                                                 Contractor, Grade, JobTitle, Designation, Gender, Status, AgeFrom, AgeTo, Filter,
                                                 EmployeeSubType,TrainingType);

                // Added only after its name, table name and parameters are all set.
                reportDetailData.SProc.Add(SProc);
                // Report 10204 sets its dataset name only in this second chain, because the first
                // chain leaves it unset.
                if (Report == (int)HRCommonReportCriteria.Report.EmployeeDependantList)
                {
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.HumanResourceManagement.EmployeeDependantList);
                }
                else if (Report == 10204)
                {
                    reportDetailData.DataSetName = "EmployeeLocationwise";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.HumanResourceManagement.EmployeeManagement.EmployeeLocationwise);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (Report == 20462)
                {
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.HumanResourceManagement.ColorVisionDetail);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (Report == (int)HRCommonReportCriteria.Report.TrainingReportLocationWise)
                {
                    reportDetailData.DataSetType = typeof(LordeFen.Report.ReportDatasets.HumanResourceManagement.EmployeeManagement.TrainingReportLocationWise);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else
                {
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.HumanResourceManagement.EmployeeCommonDetail);

                }
                // Every report from this page is rendered as PDF.
                reportDetailData.ReportType = ReportType.Pdf;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                // Records the current user as the person who printed the report.
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Builds the stored-procedure parameters in a fixed order. A shared block is always added;
        /// report-specific entries follow; then the group ids and two HTML summary columns. Ids of
        /// zero or below are sent as 0. Null strings are sent as empty. Most values, numeric ones
        /// included, are typed DbType.String. EmployeeTypeGroup, EmployeeGroup and the summary text
        /// come from the page's bound properties, not from the method arguments.
        /// </summary>
        public List<ReportParameter> GetParameters(int Report
            , string EmployeeCode
            , int EmployeeType, int Function, int Department, int DepartmentGroup, int Company,
            int Contractor, int Grade, int JobTitle, int Designation, int Gender,
            int Status, string AgeFrom, string AgeTo, int Filter
            , int EmployeeSubType
            , int TrainingType)
        {
            List<ReportParameter> Params = new List<ReportParameter>();
            ReportParameter rp = null;

            // Each parameter uses a fresh ReportParameter instance, because the list keeps
            // references to the objects it holds.
            rp = new ReportParameter();
            rp.Name = "@rReportId";
            rp.Value = Report;
            rp.Type = DbType.String;
            Params.Add(rp);

            // A null code is sent as an empty string. For example, null gives "" and "E001" passes
            // through unchanged.
            rp = new ReportParameter();
            rp.Name = "@rEmployeeCode";
            if (EmployeeCode == null)
                rp.Value = "";
            else
                rp.Value = EmployeeCode;
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rOrgId";
            rp.Value = SecuritySession.UserProfile.OrgId;
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rLocationId";
            rp.Value = SecuritySession.UserProfile.LocationId;
            rp.Type = DbType.String;
            Params.Add(rp);

            // Negative or zero ids all become 0. For example, EmployeeType -1 or 0 sends 0, and 5
            // sends 5.
            rp = new ReportParameter();
            rp.Name = "@rEmployeeTypeId";
            if (EmployeeType > 0)
            {
                rp.Value = EmployeeType;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);


            rp = new ReportParameter();
            rp.Name = "@rFunctionId";
            if (Function > 0)
            {
                rp.Value = Function;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rDepartmentId";
            if (Department > 0)
            {
                rp.Value = Department;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rDepartmentGroupId";
            if (DepartmentGroup > 0)
            {
                rp.Value = DepartmentGroup;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rCompanyId";
            if (Company > 0)
            {
                rp.Value = Company;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rContractorId";
            if (Contractor > 0)
            {
                rp.Value = Contractor;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rGradeId";
            if (Grade > 0)
            {
                rp.Value = Grade;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rJobTitleId";
            if (JobTitle > 0)
            {
                rp.Value = JobTitle;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);


            rp = new ReportParameter();
            rp.Name = "@rDesignationId";
            if (Designation > 0)
            {
                rp.Value = Designation;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rGenderId";
            if (Gender > 0)
            {
                rp.Value = Gender;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);

            // No employee id is taken from the request, so this parameter is always 0.
            rp = new ReportParameter();
            rp.Value = 0;
            rp.Name = "@rEmployeeId";
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rStatusId";
            if (Status > 0)
            {
                rp.Value = Status;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.String;
            Params.Add(rp);


            // Age bounds are passed through as text. A null bound becomes an empty string.
            rp = new ReportParameter();
            rp.Name = "@rAgeFrom";
            if (AgeFrom == null)
                rp.Value = "";
            else
                rp.Value = AgeFrom;
            rp.Type = DbType.String;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rAgeTo";
            if (AgeTo == null)
                rp.Value = "";
            else
                rp.Value = AgeTo;
            rp.Type = DbType.String;
            Params.Add(rp);

            // Marks whether the chosen report is a detail list. For example, 10081
            // (BloodGroupList) sends 1 and 10082 (BloodGroupSummary) sends 0.
            rp = new ReportParameter();
            rp.Name = "@rIsDetail";
            // Only these eight list-style reports send 1. Every other id, including the dependant
            // list and training reports, sends 0.
            if (Report == (int)HRCommonReportCriteria.Report.BloodGroupList ||
                Report == (int)HRCommonReportCriteria.Report.GenderWiseList ||
                Report == (int)HRCommonReportCriteria.Report.ProcessWiseList ||
                Report == (int)HRCommonReportCriteria.Report.MaritalStatusList ||
                Report == (int)HRCommonReportCriteria.Report.EmployeeList ||
                Report == (int)HRCommonReportCriteria.Report.FirstAidTraining ||
                Report == (int)HRCommonReportCriteria.Report.FireTraining ||
                Report == (int)HRCommonReportCriteria.Report.DisabilityReport)
                rp.Value = 1;
            else
                rp.Value = 0;
            rp.Type = DbType.String;
            Params.Add(rp);


            // The blood group reports read Filter as a blood group id. The marital status, process
            // and dependant blocks below reuse the same Filter value under their own parameter
            // names, and each block is added only for its own reports.
            if (Report == (int)HRCommonReportCriteria.Report.BloodGroupList ||
                Report == (int)HRCommonReportCriteria.Report.BloodGroupSummary ||
                Report == (int)HRCommonReportCriteria.Report.BloodGroupAgeGroupWise)

            {
                rp = new ReportParameter();
                rp.Name = "@rBloodGroupId";
                if (Filter > 0)
                {
                    rp.Value = Filter;
                }
                else
                {
                    rp.Value = 0;
                }
                rp.Type = DbType.String;
                Params.Add(rp);
            }

            if (Report == (int)HRCommonReportCriteria.Report.MaritalStatusList ||
                Report == (int)HRCommonReportCriteria.Report.MaritalStatusSummary ||
                Report == (int)HRCommonReportCriteria.Report.MaritalStatusAgeGroupWise)

            {
                rp = new ReportParameter();
                rp.Name = "@rMaritalStatusId";
                if (Filter > 0)
                {
                    rp.Value = Filter;
                }
                else
                {
                    rp.Value = 0;
                }
                rp.Type = DbType.String;
                Params.Add(rp);
            }

            if (Report == (int)HRCommonReportCriteria.Report.ProcessWiseList ||
                Report == (int)HRCommonReportCriteria.Report.ProcessWiseSummary ||
                Report == (int)HRCommonReportCriteria.Report.ProcessAgeGroupWise)
            {
                rp = new ReportParameter();
                rp.Name = "@rProcessTypeId";
                if (Filter > 0)
                {
                    rp.Value = Filter;
                }
                else
                {
                    rp.Value = 0;
                }
                rp.Type = DbType.String;
                Params.Add(rp);
            }
            // Only the location-wise training report receives a training type, typed as Int32.
            if (Report == (int)HRCommonReportCriteria.Report.TrainingReportLocationWise)
            {
                rp = new ReportParameter();
                rp.Name = "@rTrainingType";
                if (TrainingType > 0)
                {
                    rp.Value = TrainingType;
                }
                else
                {
                    rp.Value = 0;
                }
                rp.Type = DbType.Int32;
                Params.Add(rp);
            }
            // For the dependant list, Filter is read as a relationship id.
            if (Report == (int)HRCommonReportCriteria.Report.EmployeeDependantList)
            {
                rp = new ReportParameter();
                rp.Name = "@rRelationshipId";
                if (Filter > 0)
                {
                    rp.Value = Filter;
                }
                else
                {
                    rp.Value = 0;
                }
                rp.Type = DbType.String;
                Params.Add(rp);
            }
            // Only the dependant list and report 10204 receive the current user id, typed as
            // Int64.
            if (Report == (int)HRCommonReportCriteria.Report.EmployeeDependantList ||
                Report == 10204)
            {
                rp = new ReportParameter();
                rp.Name = "@rUserId";
                rp.Value = SecuritySession.UserProfile.UserId;
                rp.Type = DbType.Int64;
                Params.Add(rp);
            }

            // These three group ids are always added, after any report-specific parameters, and
            // are typed Int32.
            rp = new ReportParameter();
            rp.Name = "@rEmployeeTypeGroupId";
            if (EmployeeTypeGroup > 0)
            {
                rp.Value = EmployeeTypeGroup;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.Int32;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rEmployeeSubTypeId";
            if (EmployeeSubType > 0)
            {
                rp.Value = EmployeeSubType;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.Int32;
            Params.Add(rp);

            rp = new ReportParameter();
            rp.Name = "@rEmployeeGroupId";
            if (EmployeeGroup > 0)
            {
                rp.Value = EmployeeGroup;
            }
            else
            {
                rp.Value = 0;
            }
            rp.Type = DbType.Int32;
            Params.Add(rp);

            // Called for its side effect of appending the criteria summary to builder1 and
            // builder2. The StringBuilder it returns is not used afterwards.
            StringBuilder stroDept = stringbuilder();
            rp = new ReportParameter();
            rp.Name = "@rBuilder1";
            // The two columns of summary text are sent as HTML fragments.
            rp.Value = builder1.ToString();
            rp.Type = DbType.String;
            Params.Add(rp);   
            rp = new ReportParameter();
            rp.Name = "@rBuilder2";
            rp.Value = builder2.ToString();
            rp.Type = DbType.String;
            Params.Add(rp);           

            return Params;

        }
        /// <summary>
        /// Holds the odd-numbered criteria lines of the summary. It is a field, so text appended in
        /// earlier calls on the same instance stays in it.
        /// </summary>
        private readonly StringBuilder builder1 = new StringBuilder();

        /// <summary>
        /// Holds the even-numbered criteria lines of the summary.
        /// </summary>
        private readonly StringBuilder builder2 = new StringBuilder();
        /// <summary>
        /// Writes one HTML line for each criterion that has a value, in a fixed order. The lines
        /// alternate between builder1 and builder2, making two columns. The values are the raw ids
        /// and strings from the page's bound properties, not display names. Example: with Filter 5,
        /// DepartmentGroup 2 and Department 7 set, Filter is item 1 and goes to builder1,
        /// DepartmentGroup is item 2 and goes to builder2, and Department is item 3 and goes to
        /// builder1.
        /// </summary>
        private StringBuilder stringbuilder()
        {
            int count = 0;
           

            // Numeric criteria appear only when greater than zero, and each one increments count
            // before the odd/even check.
            if (Filter > 0)
            {
                count = count+ 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Filter : </b>" + Filter.ToString() + "<br>");
                else
                    builder2.Append("<b>Filter : </b>" + Filter.ToString() + "<br>");

            }
           
            if (Function > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Function : </b>" + Function.ToString() + "<br>");

                else
                    builder2.Append("<b>Function : </b>" + Function.ToString() + "<br>");

            }
           
            if (DepartmentGroup > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Department Group : </b>" + DepartmentGroup.ToString() + "<br>");

                else
                    builder2.Append("<b>Department Group : </b>" + DepartmentGroup.ToString() + "<br>");

            }
           
            if (Department > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Department : </b>" + Department.ToString() + "<br>");

                else
                    builder2.Append("<b>Department : </b>" + Department.ToString() + "<br>");

            }
           
            if (Grade > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Grade : </b>" + Grade.ToString() + "<br>");

                else
                    builder2.Append("<b>Grade : </b>" + Grade.ToString() + "<br>");

            }
           
            if (Designation > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Designation : </b>" + Designation.ToString() + "<br>");

                else
                    builder2.Append("<b>Designation : </b>" + Designation.ToString() + "<br>");

            }
           
            if (JobTitle > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Job Title : </b>" + JobTitle.ToString() + "<br>");

                else
                    builder2.Append("<b>Job Title : </b>" + JobTitle.ToString() + "<br>");

            }
           
            if (EmployeeType > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Employee Type : </b>" + EmployeeType.ToString() + "<br>");

                else
                    builder2.Append("<b>Employee Type : </b>" + EmployeeType.ToString() + "<br>");

            }
           
            if (Company > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Company : </b>" + Company.ToString() + "<br>");

                else
                    builder2.Append("<b>Company : </b>" + Company.ToString() + "<br>");

            }
           
            if (Contractor > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Contractor : </b>" + Contractor.ToString() + "<br>");

                else
                    builder2.Append("<b>Contractor : </b>" + Contractor.ToString() + "<br>");

            }
          
            if (Gender > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Gender : </b>" + Gender.ToString() + "<br>");

                else
                    builder2.Append("<b>Gender : </b>" + Gender.ToString() + "<br>");

            }
           
            if (Status > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Status : </b>" + Status.ToString() + "<br>");

                else
                    builder2.Append("<b>Status : </b>" + Status.ToString() + "<br>");

            }
           
            // String criteria are included whenever they are not null. An empty string still takes
            // a slot and shifts the columns of the lines after it.
            if (EmployeeCode != null)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Employee Code : </b>" + EmployeeCode + "<br>");

                else
                    builder2.Append("<b>Employee Code : </b>" + EmployeeCode + "<br>");

            }
           
            if (AgeFrom != null)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Age From : </b>" + AgeFrom + "<br>");

                else
                    builder2.Append("<b>Age From : </b>" + AgeFrom + "<br>");

            }
           
            if (AgeTo != null)
            {
                count = count + 1;
                if (count % 2 != 0)
                    builder1.Append("<b>Age To : </b>" + AgeTo + "<br>");

                else
                    builder2.Append("<b>Age To : </b>" + AgeTo + "<br>");

            }

            // Returns builder1, although builder2 is also filled and read directly by
            // GetParameters.
            return builder1;
        }
    }
}
