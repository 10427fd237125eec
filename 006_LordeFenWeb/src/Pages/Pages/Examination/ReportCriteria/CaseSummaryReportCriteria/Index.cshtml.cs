/*
 * Razor Page model behind a report criteria form. On GET it fills the filter dropdowns from the
 * database and sets both dates to today. On the Export post it copies the bound filter values into
 * an ExaminationBE criteria object and runs the stored procedure
 * sExamination.pRptDepartementwiseOPDSummary, then returns the first result table as an .xls
 * download. The ChangeXxx post handlers serve cascading dropdowns: each reads one parent id from a
 * JSON body and returns the matching child list as JSON. Organisation, location, store location
 * and user ids always come from SecuritySession.UserProfile, never from the form. Most failures
 * are logged through Serilog and turned into an empty result or an error message instead of an
 * exception.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using ExaminationBE = LordeFen.Core.Business.ClinicalInformationBE.Examination;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseSummaryReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection options used by every data helper on this page. The constructor assigns it
        /// from configuration through getconnectionstring, not from the injected options parameter.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region [Dropdowns declaration]
        /// <summary>
        /// Each filter is a pair: an int holding the posted selected id, and a SelectListItem list
        /// that OnGet fills. An unbound int stays 0, and OnPostExport sends 0 for any value that is
        /// not above 0, so 0 acts as "no filter".
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public int ParticipantType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParticipantType { get; set; }
        [BindProperty]
        public int VisitPurpose { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVisitPurpose { get; set; }
        [BindProperty]
        public int OtherType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlOtherType { get; set; }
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
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        /// <summary>
        /// Passed to the procedure as a VarChar; a null value becomes an empty string in
        /// OnPostExport.
        /// </summary>
        [BindProperty]
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Kept as a string and converted with Convert.ToInt32 in OnPostExport. Null converts to 0,
        /// but non-numeric text such as "abc" throws FormatException, which the outer catch there
        /// turns into the "Error on loading data" message.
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
        /// <summary>
        /// Nullable so an empty date field can bind. OnGet sets it to today, and OnPostExport
        /// replaces null or DateTime.MinValue with 1900-01-01 for FromDate and 2050-01-01 for
        /// ToDate.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Page title looked up once in the constructor from the Examination CaseSummeryReport
        /// screen id.
        /// </summary>
        public string ScreenName { get; set; }
        private static ExaminationBE ExaminationSearchObject = new ExaminationBE();
        #endregion

        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each read builds a new clConn from strConnectionString, so every call through this
        /// property works on a fresh instance.
        /// </summary>
        public clConn clConnObj { get => new clConn(strConnectionString); }
        /// <summary>
        /// Also built fresh on every read, from the connection options and Configuration, and used
        /// for the shared master-data dropdowns in OnGet.
        /// </summary>
        private CommonFunction commonFunction
        {
            get => new CommonFunction(strConnectionString, Configuration);
        }
        #region [Corresponding Data Access Objects ]
        /// <summary>
        /// Builds a new ExaminationDB from the connection and app settings options on each read.
        /// </summary>
        public ExaminationDB DataAccessObjectExam { get => new ExaminationDB(strConnectionString, _AppSetting); }
        #endregion

        private readonly IOptions<AppSettings> _AppSetting;
        /// <summary>
        /// The injected connection options go only to the base class. strConnectionString is then
        /// re-read from configuration before the screen title lookup, which depends on it. If
        /// either step throws, the error is logged and the page model is still created.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
           : base(httpContextAccessor, _strConnectionString)
        {
            try
            {                
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.Examination.CaseSummeryReport, strConnectionString);               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #region [GetReportDropDownData]
        /// <summary>
        /// Calls sSecurity.pReportGet with the user id and a report group of 32. The customMapper
        /// step maps the ReportId and ReportTitle columns onto the Value and Text of each
        /// SelectListItem. Any failure is logged, and an empty list is returned instead of an
        /// exception.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> List = new List<SelectListItem>();
            try
            {
                #region [Dictionary for Mapping keys and values to Select List Item]
                Dictionary<string, string> mapping = new Dictionary<string, string>();
                mapping.Add("ReportId", "Value");
                mapping.Add("ReportTitle", "Text");
                clConnObj.customMapper<SelectListItem>(mapping);
                #endregion[Dictionary for Mapping keys and values to Select List Item]
                IEnumerable<SelectListItem> FetchedData = await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int,UserId.ToString()),
                    clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int,32.ToString()),
                });
                List = FetchedData.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return List;
        }
        #endregion

        #region [LoadVisitPurposeDropDown]
        /// <summary>
        /// Lists non-obsolete visit causes from sMasters.tCase for the session's organisation and
        /// location, sorted by Title. There is no try block, so an exception propagates to OnGet.
        /// </summary>
        public async Task<List<SelectListItem>> LoadVisitPurposeDropDown()
        {
            #region [SQL String]
            string SqlStr = @"SELECT [CauseId] as Value,[Title] as Text  
                                FROM [sMasters].[tCase] where IsObsolete=@rIsObsolete
                                AND OrgId=@rOrgId AND LocationId=@rLocationId order by Title";
            #endregion [SQL String]
            // Value and Text are produced by column aliases in the SQL, so no custom mapping is
            // needed. The bit parameter receives the text "False".
            IEnumerable<SelectListItem> FetchedData = await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlStr, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,1,false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,4,SecuritySession.UserProfile.LocationId.ToString()),
            });
            return FetchedData.ToList();
        }
        #endregion

        #region [LoadOtherTypeDropDown]
        /// <summary>
        /// Lists non-obsolete configuration main types sorted by Title, filtered by organisation
        /// only, not by location.
        /// </summary>
        public async Task<List<SelectListItem>> LoadOtherTypeDropDown()
        {
            #region [SQL String]
            string SqlStr = @"SELECT [MainTypeId] as Value,[Title] as Text 
                                FROM [sMasters].[tConfigurationMainType]  where IsObsolete=@rIsObsolete AND OrgId=@rOrgId 
                                order by Title";
            #endregion [SQL String]
            IEnumerable<SelectListItem> FetchedData = await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlStr, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,1,false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
            });
            return FetchedData.ToList();
        }
        #endregion

        #region [LoadStatusDropDown]
        /// <summary>
        /// Lists non-obsolete examination statuses for the session's organisation and location,
        /// sorted by Title. Exceptions propagate to the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadStatusDropDown()
        {
            #region [SQL String]
            string SqlStr = @"SELECT [StatusId] as Value,[Title] as Text  
                                FROM [sExamination].[tStatus] where IsObsolete=@rIsObsolete 
                                AND OrgId=@rOrgId AND LocationId=@rLocationId order by Title";
            #endregion [SQL String]
            IEnumerable<SelectListItem> FetchedData = await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlStr, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,1,false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,4,SecuritySession.UserProfile.LocationId.ToString()),
            });
            return FetchedData.ToList();
        }
        #endregion

        #region [On Get Event handling]
        /// <summary>
        /// Loads every dropdown in sequence inside one try block. If any loader throws, the
        /// remaining lists stay null and the dates are not set, and only the log records the error.
        /// ddlParticipantType and ddlDepartment are not assigned here; the department list is meant
        /// to be filled through OnPostChangeDepartmentGroupDropDown.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId, 32);
                ddlVisitPurpose = await LoadVisitPurposeDropDown();
                ddlOtherType = await LoadOtherTypeDropDown();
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
                ddlStatus = await LoadStatusDropDown();
                ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                // Both dates default to today at midnight, so an unchanged form asks for a single
                // day's data.
                FromDate = DateTime.Today;
                ToDate = DateTime.Today;
              
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion


        #region [OnPostExport]
        /// <summary>
        /// Export handler. It builds the criteria, fetches the data set, removes a helper column,
        /// and returns a file. When there are no rows or an error occurs, it redisplays the page
        /// with a TempData message.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                #region [Set Examination Object to pass for the criteria]
                // Every numeric filter is normalised so that a negative or zero id becomes 0. For
                // example, Grade = -1 is sent as GradeId 0, and Grade = 7 stays 7.
                ExaminationBE Object = new ExaminationBE();
                Object.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // ParticipantType is stored as a string on the criteria object. ParticipantType is
                // also never filled by OnGet, so unless the form posts a value it is sent as "0".
                Object.ParticipantType = ParticipantType > 0 ? ParticipantType.ToString() : 0.ToString();
                Object.CauseId = VisitPurpose > 0 ? VisitPurpose : 0;
                Object.LocationId = SecuritySession.UserProfile.LocationId;
                Object.FunctionId = Function > 0 ? Function : 0;
                Object.DepartmentGroupId = DepartmentGroup > 0 ? DepartmentGroup : 0;
                Object.DepartmentId = Department > 0 ? Department : 0;
                Object.GradeId = Grade > 0 ? Grade : 0;
                Object.DesignationId = Designation > 0 ? Designation : 0;
                Object.JobTitleId = JobTitle > 0 ? JobTitle : 0;
                Object.EmployeeTypeId = EmployeeType > 0 ? EmployeeType : 0;
                Object.CompanyId = Company > 0 ? Company : 0;
                Object.ContractorId = Contractor > 0 ? Contractor : 0;
                Object.GenderId = Gender > 0 ? Gender : 0;
                Object.StatusId = Status > 0 ? Status : 0;
                // Each value is converted twice. AgeFrom "25" gives 25, while "0", "-3" and null
                // all give 0.
                Object.AgeFrom = Convert.ToInt32(AgeFrom) > 0 ? Convert.ToInt32(AgeFrom) : 0;
                Object.AgeTo = Convert.ToInt32(AgeTo) > 0 ? Convert.ToInt32(AgeTo) : 0;
                // A missing or MinValue date widens the range. For example, an empty FromDate with
                // ToDate today searches from 1900-01-01 up to today.
                Object.FromDate = FromDate != null && FromDate != DateTime.MinValue ? FromDate.Value : Convert.ToDateTime("1900-01-01");
                Object.ToDate = ToDate != null && ToDate != DateTime.MinValue ? ToDate.Value : Convert.ToDateTime("2050-01-01");
                Object.EmployeeCode = EmployeeCode ?? "";
                Object.OrgId = SecuritySession.UserProfile.OrgId;
                Object.EmployeeTypeGroupId = EmployeeTypeGroup > 0 ? EmployeeTypeGroup : 0;
                Object.EmployeeSubTypeId = EmployeeSubType > 0 ? EmployeeSubType : 0;
                Object.EmployeeGroupId = EmployeeGroup > 0 ? EmployeeGroup : 0;
                Object.MainTypeId = OtherType > 0 ? OtherType : 0;
                #endregion [Set Examination Object to pass for the criteria]

                // Returns an empty DataSet with no tables if the procedure call fails, because
                // GetDepartementwiseOPDSummary swallows the exception.
                DataSet DataSetObject = await GetDepartementwiseOPDSummary(Object);
                #region [remove OrganizationDepartmentId]
                // The column is removed before export so it does not appear in the spreadsheet.
                // With an empty DataSet, Tables[0] throws, and the outer catch shows "Error on
                // loading data".
                DataSetObject.Tables[0].Columns.Remove("OrganizationDepartmentId");
                #endregion [remove OrganizationDepartmentId]
                // Only a first table with at least one row leads to a download; otherwise the user
                // sees "No Record Found".
                if (DataSetObject != null && DataSetObject.Tables.Count > 0 && DataSetObject.Tables[0].Rows.Count > 0)
                {
                    #region [Export load start]
                    try
                    {
                        #region [Check byte is 0]
                        // The shared exporter turns the DataSet into the bytes of the downloadable
                        // file.
                        byte[] _b = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(DataSetObject);
                        if (LordeFen.Core.Common.Common.CheckNullString(_b) == "" || _b.Length == 0)
                        {
                            // The file name appends the current time as
                            // day_month_year_hour_minute_second using the 12-hour hh format, for
                            // example "Departementwise OPD Summary05_03_2024_02_15_09.xls" with no
                            // AM or PM marker. The content type sent is "application/text".
                            return File(_b, "application/text", "Departementwise OPD Summary" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                        else
                            return File(_b, "application/text", "Departementwise OPD Summary" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        #endregion [Check byte is 0]
                    }
                    catch (Exception ex)
                    {
                        #region [Standard Error Logs]
                        Serilog.Log.Error(ex,ex.Message);
                        #endregion [Standard Error Logs]
                        // TempData carries the message into the redisplayed page, and it is also
                        // available to the next request if it is not read.
                        TempData["ErrorMessage"] = "Error on loading data";
                        return Page();
                    }
                    #endregion [Export load end]
                }
                else
                {
                    // Returned when the procedure ran but produced no rows for the chosen filters.
                    TempData["ErrorMessage"] = "No Record Found";
                    return Page();
                }
            }
            catch (Exception ex)
            {
                #region [Standard Error Logs]
                Serilog.Log.Error(ex,ex.Message);
                #endregion [Standard Error Logs]
                // This catch covers failures while building the criteria (such as a non-numeric
                // age) and a missing first table.
                TempData["ErrorMessage"] = "Error on loading data";
                return Page();
            }
        }
        #endregion

        #region [GetDepartementwiseOPDSummary]
        /// <summary>
        /// Runs the report procedure with every criteria field as a parameter and returns the
        /// resulting DataSet. If an error occurs, the DataSet is returned still empty, with no
        /// tables. Store location, location and organisation are read again from the session rather
        /// than from the passed object.
        /// </summary>
        public async Task<DataSet> GetDepartementwiseOPDSummary(ExaminationBE Object)
        {
            #region [variable declaration]
            DataSet DataSetObject = new DataSet();
            string spName = "sExamination.pRptDepartementwiseOPDSummary";
            #endregion

            try
            {
                #region [Dictionary for Mapping keys and values to Select List Item]
                Dictionary<string, string> mapping = new Dictionary<string, string>();
                // The mapping pairs the procedure's parameter names CaseCauseId and OtherTypeId
                // with the criteria properties CauseId and MainTypeId.
                mapping.Add("CaseCauseId", "CauseId");
                mapping.Add("OtherTypeId", "MainTypeId");
                clConnObj.customMapper<SelectListItem>(mapping);
                #endregion

                #region [SqlParam and Execute DataSet]
                // Every value is passed as text through GetSqlParam. Dates are formatted as
                // yyyy/MM/dd, so any time of day is dropped. For example, a ToDate of today at
                // 15:30 is sent as today's date alone.
                DataSetObject = await clConnObj.getDataSetAsync(spName, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int,Object.ParticipantType.ToString()),
                    clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int,Object.CauseId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int,Object.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int,Object.DepartmentGroupId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int,Object.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int,Object.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int,Object.DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int,Object.JobTitleId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int,Object.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int,Object.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int,Object.ContractorId.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int,Object.GenderId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int,Object.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int,Object.AgeFrom.ToString()),
                    clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int,Object.AgeTo.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,Object.FromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime,Object.ToDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar,Object.EmployeeCode.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int,Object.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int,Object.EmployeeSubTypeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int,Object.EmployeeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rOtherTypeId", SqlDbType.Int,Object.MainTypeId.ToString()),
                });
                // Depending on the result of CheckDsIsNull, an activity log entry is written with
                // the action "Export", the CaseSummeryReport screen id and the clinical
                // information module id.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(DataSetObject))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.Examination.CaseSummeryReport, "Export", 0, "", 3, (int)BaseFrameworkBE.ModuleId.ClincalInformation, false, false);
                }
                #endregion [SqlParam and Execute DataSet]
            }
            catch (Exception ex)
            {
                #region [Standard Error Logs]
                Serilog.Log.Error(ex,ex.Message);

                #endregion [Standard Error Logs]
            }
            return DataSetObject;
        }
        #endregion




        #region [OnPostChangedddlCompnayGroup]
        /// <summary>
        /// AJAX handler for the company dropdown. It expects a JSON body with a CompanyGroup id and
        /// returns companies in that group, with text in the form "CompanyCode-Title". The body is
        /// parsed before the try block, so malformed JSON is not caught by this handler's catch.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            dynamic ObjDetails = JObject.Parse(Obj.ToString());
            try
            {
                // The comparison goes through dynamic JToken binding. Only an id above 0 triggers
                // the query; otherwise an empty string is returned instead of a list.
                if (ObjDetails.CompanyGroup > 0)
                {
                    #region [SQL String]
                    string sqlStr = @"SELECT [CompanyId] as Value, CONCAT(CompanyCode,'-',Title) as Text
                                FROM [sMasters].[tOrganizationCompany] where IsObsolete=@rIsObsolete and CompanyGroupId=@rCompanyGroupId order by Title";
                    #endregion [SQL String]

                    // The query filters by company group and IsObsolete only; it adds no
                    // organisation or location filter.
                    var selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStr, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int,ObjDetails.CompanyGroup.ToString()),
                    });
                    return new JsonResult(selectList);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                #region [Standard Error Logs]
                Serilog.Log.Error(ex,ex.Message);

                #endregion [Standard Error Logs]
            }
            // Reached only after a caught exception, so the client receives an empty string both
            // for "no group selected" and for a failure.
            return new JsonResult("");
        }
        #endregion

        #region [OnPostChangeDepartmentGroupDropDown]
        /// <summary>
        /// AJAX handler returning the non-obsolete departments of the DepartmentGroup id in the
        /// JSON body, sorted by Title, with text in the form "OrganizationDepartmentCode-Title".
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] object Obj)
        {
            dynamic ObjDetails = JObject.Parse(Obj.ToString());
            try
            {
                #region [SelectListItem DropDown]
                // A DepartmentGroup id of 0 or less returns an empty string, so the department
                // list stays empty until a group is chosen.
                if (ObjDetails.DepartmentGroup > 0)
                {
                    #region [SQL String]
                    string sqlStr = "SELECT [DepartmentId] as Value, CONCAT(OrganizationDepartmentCode,'-',Title) as Text " +
                        "FROM [sMasters].[tOrganizationDepartment] where IsObsolete=@rIsObsolete and DepartmentGroupId=@rDepartmentGroupId order by Title";
                    #endregion [SQL String]
                    var selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStr, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int,ObjDetails.DepartmentGroup.ToString()),
                    });
                    return new JsonResult(selectList);
                }
                else
                {
                    return new JsonResult("");
                }
                #endregion [SelectListItem DropDown]

            }
            catch (Exception ex)
            {
                #region [Standard Error Logs]
                Serilog.Log.Error(ex,ex.Message);

                #endregion [Standard Error Logs]
            }
            return new JsonResult("");
        }
        #endregion

        #region [OnPostChangeFunctionDropDown]
        /// <summary>
        /// AJAX handler returning the department groups under the Function id in the JSON body,
        /// with text in the form "DepartmentGroupCode-Title".
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            dynamic ObjDetails = JObject.Parse(Obj.ToString());
            try
            {
                #region [SelectListItem DropDown]
                if (ObjDetails.Function > 0)
                {
                    #region [SQL String]
                    string sqlStr = "SELECT [DepartmentGroupId] as Value, CONCAT(DepartmentGroupCode,'-',Title) as Text " +
                        "FROM [sMasters].[tOrganizationDepartmentGroup] where IsObsolete=@rIsObsolete and FunctionId=@rFunctionId order by Title";
                    // The user configuration value sHrm.DepartmentGroupLocationWise selects a
                    // query that also filters by the session's LocationId. bool.Parse throws for
                    // any value other than "True" or "False" (case-insensitive), and the catch
                    // then returns an empty string.
                    bool departmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    if (departmentGroupLocationWise)
                        sqlStr = "SELECT [DepartmentGroupId] as Value, CONCAT(DepartmentGroupCode,'-',Title) as Text" +
                       " FROM [sMasters].[tOrganizationDepartmentGroup] where IsObsolete=@rIsObsolete and LocationId = @rLocationId" + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    #endregion [SQL String]
                    // The LocationId parameter is always supplied, whichever query was chosen, so
                    // one parameter array serves both.
                    var selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStr, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int,ObjDetails.Function.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()),
                    });
                    return new JsonResult(selectList);
                }
                else
                {
                    return new JsonResult("");
                }
                #endregion [SelectListItem DropDown]

            }
            catch (Exception ex)
            {
                #region [Standard Error Logs]
                Serilog.Log.Error(ex,
                    ex.Message);
                #endregion [Standard Error Logs]
            }
            return new JsonResult("");
        }
        #endregion


        #region [OnPostChangeEmployeeTypeGroupDropDown]
        /// <summary>
        /// AJAX handler for employee types. With an EmployeeTypeGroup id above 0 it returns only
        /// that group's types for the organisation. Otherwise it returns every non-obsolete type
        /// for the organisation instead of an empty result.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            dynamic ObjDetails = JObject.Parse(Obj.ToString());
            try
            {
                #region [SelectListItem DropDown]
                if (ObjDetails.EmployeeTypeGroup > 0)
                {
                    #region [SQL String]
                    string sqlStr = @"SELECT [EmployeeTypeId] as Value,[Title] as Text FROM [sMasters].[tEmployeeType]
                                where IsObsolete=@rIsObsolete and OrgId=@rOrgId and 
                            EmployeeTypeGroupId=@rEmployeeTypeGroupId order by Title";
                    #endregion [SQL String]

                    var selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStr, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int,ObjDetails.EmployeeTypeGroup.ToString()),
                    });
                    return new JsonResult(selectList);
                }
                else
                {
                    #region [SQL String]
                    // This fallback lets clearing the group selection restore the full employee
                    // type list.
                    string sqlStr = @"SELECT [EmployeeTypeId] as Value,[Title] as Text FROM [sMasters].[tEmployeeType]
                                where IsObsolete=@rIsObsolete and OrgId=@rOrgId order by Title";
                    #endregion [SQL String]

                    var selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStr, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    });
                    return new JsonResult(selectList);
                }
                #endregion [SelectListItem DropDown]

            }
            catch (Exception ex)
            {
                #region [Standard Error Logs]
                Serilog.Log.Error(ex,
                    ex.Message);
                #endregion [Standard Error Logs]
            }
            return new JsonResult("");
        }
        #endregion

        #region [OnPostChangeEmployeetypeDropDown]
        /// <summary>
        /// AJAX handler for employee subtypes. With an EmployeeType id above 0 it returns that
        /// type's subtypes for the organisation. Otherwise it returns every non-obsolete subtype
        /// for the organisation.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            dynamic ObjDetails = JObject.Parse(Obj.ToString());
            try
            {
                #region [SelectListItem DropDown]
                if (ObjDetails.EmployeeType > 0)
                {
                    #region [SQL String]
                    string sqlStr = "SELECT [EmployeeSubTypeId] as Value,[Title]  as Text FROM [sMasters].[tEmployeeSubType] " +
                        "where IsObsolete=@rIsObsolete and OrgId=@rOrgId and EmployeeTypeId=@rEmployeeTypeId Order by title";
                    #endregion [SQL String]

                    var selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStr, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int,ObjDetails.EmployeeType.ToString()),
                    });
                    return new JsonResult(selectList);
                }
                else
                {
                    #region [SQL String]
                    // This fallback gives the full subtype list when no employee type is chosen,
                    // matching the unfiltered ddlEmployeeSubType that OnGet loads.
                    string sqlStr = "SELECT [EmployeeSubTypeId] as Value,[Title]  as Text FROM [sMasters].[tEmployeeSubType] " +
                        "where IsObsolete=@rIsObsolete and OrgId=@rOrgId Order by title";
                    #endregion [SQL String]

                    var selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStr, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    });
                    return new JsonResult(selectList);
                }
                #endregion [SelectListItem DropDown]

            }
            catch (Exception ex)
            {
                #region [Standard Error Logs]
                Serilog.Log.Error(ex,
                    ex.Message);
                #endregion [Standard Error Logs]
            }
            // Reached only after a logged exception. The client gets an empty string here, but a
            // list when no type is selected.
            return new JsonResult("");
        }
        #endregion
    }
}
