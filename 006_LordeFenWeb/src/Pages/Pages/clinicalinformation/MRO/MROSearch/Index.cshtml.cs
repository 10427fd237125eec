/*
 * Backs a Razor Page that searches examination records. It fills filter dropdowns, returns paged
 * search results as JSON, streams tab-separated .xls exports and supplies data for detail popups.
 * The constructor resolves the connection string first, because every helper and data-access
 * property reads it. OnGet fills the dropdowns and sets a default one-month date range.
 * Client-side calls then cascade the examination-type and round lists and fetch result pages
 * through OnGetMROPagingData, while the export handlers read the posted filter properties. State
 * shared across handlers is limited to the session's user profile (OrgId, UserId,
 * StoreLocationId), TempData messages and the examination popup session slot.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.ClinicalInformation.MRODA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.MROSearch
{
    /// <summary>
    /// Page model for the search screen. The inherited MasterPageModel supplies
    /// _httpContextAccessor, SetScreenTitle, getconnectionstring and TempData, and its base
    /// constructor receives the same connection-string options.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring rather than from the injected options,
        /// and read by every lazily built helper below, so it must be assigned before any of them
        /// is touched.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> _AppSetting;
        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Source-type filter posted by the form. BindProperty binds only on POST by default, so
        /// GET handlers such as OnGetMROPagingData take their filters as parameters instead.
        /// </summary>
        [BindProperty]
        public int SourceTypeSearchId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSourceTypeSearch { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty]
        public int SetupGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSetupGroup { get; set; }


        [BindProperty]
        public int SubLocationId { get; set; }

        [BindProperty]
        public int ReportId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubLocation { get; set; }
        [BindProperty]
        public int RoundId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public string EmployeeId { get; set; }
        [BindProperty]
        public string EmpCodeLike { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public long DoctorId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDoctor { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int TargetGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }
        [BindProperty]
        public int Id { get; set; }

        /// <summary>
        /// Row type for result lists. The paging handler builds its own local list and returns it
        /// under this name in the JSON payload rather than filling this property.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.ClinicalInformationBE.Examination> _MRODatads { get; set; }
        [BindProperty]
        public int CurrentPageIndex { get; set; }
        [BindProperty]
        public long EmpId { get; set; }
        [BindProperty]
        public int SourceTypeId { get; set; }

        [BindProperty]
        public int SetupId { get; set; }
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public int PageIndex { get; set; }
        /// <summary>
        /// Paging markup text taken from the second result table of the search dataset, returned
        /// alongside the rows.
        /// </summary>
        [BindProperty]
        public string Paging { get; set; }

        public string ChangesLogs { get; set; }
        public string UIDNumber { get; set; }
        /// <summary>
        /// True when the user configuration flag read in CheckConfiguration is set. The page uses
        /// it to show the UID number filter.
        /// </summary>
        public bool divUIDNumber { get; set; }
        /// <summary>
        /// Read from the hdnNavId query-string value. A missing value converts to 0, because
        /// Convert.ToInt32 of a null string returns 0.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<ClinicalResource> _localizer { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Set together with SourceTypeSearchId = 1 when the employee-code export is requested
        /// without a code.
        /// </summary>
        public bool IsSourceTypeDisabled { get; set; }
        /// <summary>
        /// Each of these expression-bodied properties builds a new instance on every access, so no
        /// connection or helper state carries over between two calls.
        /// </summary>
        CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        public CommonController _commonController => new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);
        public clConn clConnObj => new clConn(strConnectionString);
        public MROSearchDB DataAccessObject => new MROSearchDB(strConnectionString, _AppSetting);
        public ExaminationDB DataAccessObjectExam => new ExaminationDB(strConnectionString, _AppSetting);
        /// <summary>
        /// Any exception during setup is logged and swallowed, so the page still constructs. Fields
        /// assigned after the failing step then keep their defaults; for example, env and
        /// _configuration are set last.
        /// </summary>
        public IndexModel(IStringLocalizer<ClinicalResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _AppSetting, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come before SetScreenTitle and commonFunction, which both read
                // strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                this._AppSetting = _AppSetting;
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.MRO.MROSearch, strConnectionString);

                CheckConfiguration();
                _localizer = localizer;
                // Blocks on the task with .Result because constructors cannot await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this._configuration = configuration;
                this.env = _env;


            }
            catch (Exception ex)
            {
                // Logged only; the request continues with whatever state was set before the
                // failure.
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Maps the user configuration value to divUIDNumber. Convert.ToBoolean of a null string
        /// gives false, while any text other than "true"/"false" throws a FormatException, which
        /// the constructor's catch logs.
        /// </summary>
        public void CheckConfiguration()
        {
            string ClinicalConsultationBoxMerge = ConfigurationHelper.GetUserConfigurationValue("sExamination.IsMROMergeUIDNumberWise");
            if (Convert.ToBoolean(ClinicalConsultationBoxMerge))
            {
                this.divUIDNumber = true;
            }
            else
            {
                this.divUIDNumber = false;
            }
        }
        /// <summary>
        /// Initial page load: fills the dropdowns, then sets the default range from midnight a
        /// month before today up to the current time.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // SourceTypeSearchId, ExaminationTypeId, SubLocationId and SetupGroupId are still
                // 0 on a plain GET. The examination-type and round lists therefore come back null
                // here and are filled later by the cascading handlers.
                await LoadAllDropdown();
                // The dates are assigned after the dropdown load, so a dropdown failure (caught
                // inside LoadAllDropdown) does not stop the defaults from being set.
                FromDate = DateTime.Today.AddMonths(-1);
                ToDate = DateTime.Now;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }
        /// <summary>
        /// Re-runs the GET logic after a form post. Because the bound filter values are now
        /// populated, LoadAllDropdown can fill the examination-type and round lists for the posted
        /// selections.
        /// </summary>
        public async Task OnPostGetData()
        {

            await OnGet();

        }
        //along with pagination
       
        public async Task<IActionResult> OnGetMROPagingData(int pageIndex, int employeeId, string employeeName, string employeeCode,int sourceTypeSearchId, int targetGroupId, string empCodeLike,int departmentId, int companyId, int setupGroupId, string fromDate, string toDate, long doctorId, int examinationTypeId,int subLocationId,int setupId,string uid)
        {
            // Returns one page of search results as JSON with the rows, the paging markup and the
            // total count. Validation failures and errors return an empty-string JsonResult and
            // leave the message in TempData for the next page render.
            int TotalRecord = 0;

            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> EmployeeExaminationList = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            DataSet ds = new DataSet();
            try
            {
                // A chosen source type needs an examination type. For example, sourceTypeSearchId
                // 2 with examinationTypeId 0 is rejected here before any query runs.
                if (sourceTypeSearchId != 0 && examinationTypeId==0)
                {
                    TempData["ValidationMessage"] = "Please select a valid Examination Type";

                    return new JsonResult("");
                }
                // Examination type 1 searched without a code-like filter must carry a setup
                // (round) group; with a code-like value the group may stay 0.
                if (string.IsNullOrEmpty(empCodeLike) && examinationTypeId == 1 && setupGroupId == 0)
                {
                    TempData["ValidationMessage"] = "Please select a Round Group";

                    return new JsonResult("");
                }
                EmpId = SessionHelper.SecuritySession.UserProfile.UserSourceId;
                EmployeeName = LordeFen.Core.Common.Common.CheckNullString(employeeName);
                EmpId = LordeFen.Core.Common.Common.CheckNullInt(employeeId);

                // Collapses the four-way source selector into the participant source type sent to
                // the query: 1 or 2 give 1 (employee) and 3 gives 2 (family member). At 0,
                // SourceTypeId keeps its current value, which is 0 on a fresh GET.
                if (LordeFen.Core.Common.Common.CheckNullInt(sourceTypeSearchId) > 0)
                {
                    if (LordeFen.Core.Common.Common.CheckNullInt(sourceTypeSearchId) == 1 || LordeFen.Core.Common.Common.CheckNullInt(sourceTypeSearchId) == 2)
                    {
                        SourceTypeId = 1; // EMPLOYEE
                    }
                    else
                    {
                        SourceTypeId = 2; //FMLY MEMBER
                    }
                }
                // A target group of 0 or less is sent as -1. For example, targetGroupId 0 gives
                // TargetGroupId -1, while 4 stays 4. The export handler applies the same mapping.
                if (LordeFen.Core.Common.Common.CheckNullInt(targetGroupId) > 0)
                {
                    TargetGroupId = targetGroupId;
                }
                else
                {
                    TargetGroupId = -1;
                }

                // A code-like value takes priority. It resets the participant id to 0 and clears
                // the name, so only the code narrows the search; otherwise an exact employeeCode,
                // when given, is used.
                if (!string.IsNullOrEmpty(empCodeLike))
                {
                    EmployeeCode = LordeFen.Core.Common.Common.CheckNullString(empCodeLike);
                    EmpId = 0;
                    EmployeeName = "";
                }
                else if (!string.IsNullOrEmpty(employeeCode))
                {
                    EmployeeCode = LordeFen.Core.Common.Common.CheckNullString(employeeCode);
                }
                // Packs every filter into one Examination object, which is the only input the
                // search call takes besides the page index.
                LordeFen.Core.Business.ClinicalInformationBE.Examination examination = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
                examination.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;

                examination.ParticipantName = EmployeeName;
                examination.ParticipantCode = EmployeeCode;

                examination.DepartmentId = departmentId;
                examination.SetupGroupId = setupGroupId;
                examination.SetupId = setupId;
                examination.EmployeeCompanyId = companyId;
                // Only the empty string skips a date. Any other text must parse with
                // Convert.ToDateTime under the current culture; otherwise the catch below reports
                // a loading error.
                if (fromDate != "")
                {
                    examination.FromDate = Convert.ToDateTime(fromDate);
                }
                if (toDate != "")
                {
                    examination.ToDate = Convert.ToDateTime(toDate);
                }
                examination.DoctorEmployeeId = doctorId;
                examination.MainTypeId = examinationTypeId;

                examination.ParticipantSourceId = EmpId;
                examination.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                examination.sourceTypeId = SourceTypeId;
                examination.StoreLocationId = subLocationId;
                examination.UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                examination.TargetGroupId = TargetGroupId;
                examination.UIDNumber = uid;
                // The returned dataset is expected to have at least two tables: table 0 holds the
                // rows of the requested page and table 1 holds one row with TotalRec and Paging.
                ds = await DataAccessObject.GetEmployeeExaminationListDS(examination, pageIndex);

                // If table 1 or its first row is missing, this throws and the catch returns an
                // empty JSON result.
                TotalRecord = Convert.ToInt32(ds.Tables[1].Rows[0]["TotalRec"]);

                // Copies each row into an Examination. The SetupGroup column goes into Setup and
                // the Setup column into SourceType, so the client reads those two fields under
                // those names. Any DBNull in a date or numeric column throws on conversion and
                // aborts the whole page.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    LordeFen.Core.Business.ClinicalInformationBE.Examination emp = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
                    emp.StoreLocation = Convert.ToString(ds.Tables[0].Rows[i]["StoreLocation"]);
                    emp.ExaminationDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ExaminationDate"]);
                    emp.ParticipantCode = Convert.ToString(ds.Tables[0].Rows[i]["ParticipantCode"]);
                    emp.ParticipantName = Convert.ToString(ds.Tables[0].Rows[i]["ParticipantName"]);
                    emp.DoctorName = Convert.ToString(ds.Tables[0].Rows[i]["DoctorName"]);
                    emp.Setup = Convert.ToString(ds.Tables[0].Rows[i]["SetupGroup"]);
                    emp.SourceType = Convert.ToString(ds.Tables[0].Rows[i]["Setup"]);
                    emp.Department = Convert.ToString(ds.Tables[0].Rows[i]["Department"]);
                    emp.CompanyName = Convert.ToString(ds.Tables[0].Rows[i]["CompanyName"]);
                    emp.Id = Convert.ToInt64(ds.Tables[0].Rows[i]["Id"]);
                    emp.ParticipantSourceId = Convert.ToInt64(ds.Tables[0].Rows[i]["ParticipantSourceId"]);
                    emp.GenderId = Convert.ToInt32(ds.Tables[0].Rows[i]["GenderId"]);
                    emp.Age = Convert.ToInt32(ds.Tables[0].Rows[i]["Age"]);
                    emp.MainTypeId = Convert.ToInt32(ds.Tables[0].Rows[i]["MainTypeId"]);
                    emp.SetupId = Convert.ToInt32(ds.Tables[0].Rows[i]["SetupId"]);
                    emp.ParticipantSourceTypeId = Convert.ToInt32(ds.Tables[0].Rows[i]["ParticipantSourceTypeId"]);
                    emp.sourceTypeId = Convert.ToInt32(ds.Tables[0].Rows[i]["sourceTypeId"]);
                    EmployeeExaminationList.Add(emp);
                }
                // Read after the row loop, so paging text is returned only when every row
                // converted.
                Paging = ds.Tables[1].Rows[0]["Paging"].ToString();
                await LoadAllDropdown();
            }
            catch (Exception ex)
            {
                // All failures in this handler end here with the same generic TempData message and
                // an empty-string JSON body.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
                return new JsonResult("");
            }

            // The anonymous object serialises with these property names, which the client script
            // reads: _MRODatads, Paging and totalRecord.
            return new JsonResult(new
            {
                _MRODatads = EmployeeExaminationList,
                Paging = Paging,
                totalRecord = TotalRecord
            });
        }

        #region Load all dropdown
        /// <summary>
        /// Fills every filter list in sequence. Each Bind method returns null on its own failure,
        /// so one failing list leaves that property null without stopping the others.
        /// </summary>
        private async Task LoadAllDropdown()
        {
            try
            {
                ddlSetupGroup = await BindSetupGroupDropDownList();
                // Sub-locations come from CommonFunction.GetUserStoreLocation with the arguments
                // (0, 3), not from BindSubLoctionDropDownList.
                ddlSubLocation = await commonFunction.GetUserStoreLocation(0, 3);
                ddlDepartment = await BindDepartmentDropDownList();
                ddlCompany = await BindCompanyDropDownList();
                ddlDoctor = await BindDoctorDropDownList();
                ddlTargetGroup = await BindTargetGroupDropDownList();
                // These two lists depend on the current bound selections. They fill only when a
                // source type (1–3) and an examination type (>0) are set, as after a form post.
                ddlExaminationType = await LoadExaminationType(SourceTypeSearchId);
                ddlRound = await LoadRoundDropDownList(ExaminationTypeId, SubLocationId, SetupGroupId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        #endregion

        #region Doctor dropdown
        /// <summary>
        /// Doctor list filtered by the signed-in user's store location. The SQL text comes from
        /// mr.aujp.s and results map straight to SelectListItem; any failure returns null.
        /// </summary>
        public async Task<List<SelectListItem>> BindDoctorDropDownList()
        {
            try
            {
                string query = mr.aujp.s;
                IEnumerable<SelectListItem> qry = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()) });
                return qry.ToList();
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Setup group dropdown
        /// <summary>
        /// Setup (round) group list for the user's organisation; returns null on any failure.
        /// </summary>
        public async Task<List<SelectListItem>> BindSetupGroupDropDownList()
        {
            try
            {
                string query = mr.aulq.s;
                IEnumerable<SelectListItem> qry = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                return qry.ToList();
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Load Department Dropdown
        /// <summary>
        /// Department list for the user's organisation; returns null on any failure.
        /// </summary>
        public async Task<List<SelectListItem>> BindDepartmentDropDownList()
        {
            try
            {
                string query = mr.aull.s;
                IEnumerable<SelectListItem> qry = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                return qry.ToList();
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Load OrgCompany dropdown
        /// <summary>
        /// Company list for the user's organisation; returns null on any failure.
        /// </summary>
        public async Task<List<SelectListItem>> BindCompanyDropDownList()
        {
            try
            {
                string query = mr.aulv.s;
                IEnumerable<SelectListItem> qry = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                return qry.ToList();
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Sub Location dropdown
        /// <summary>
        /// Sub-location list filtered by both the user id and the organisation; returns null on any
        /// failure.
        /// </summary>
        public async Task<List<SelectListItem>> BindSubLoctionDropDownList()
        {
            try
            {
                string query = mr.avfz.s;
                IEnumerable<SelectListItem> qry = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                return qry.ToList();
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Target Dropdown
        /// <summary>
        /// Target group list for the organisation, with the obsolete flag fixed to false.
        /// </summary>
        public async Task<List<SelectListItem>> BindTargetGroupDropDownList()
        {
            try
            {
                bool IsObsolete = false;
                string query = mr.aulw.s;
                IEnumerable<SelectListItem> qry = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(IsObsolete)), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                return qry.ToList();
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Load Examination Types for SourceType
        /// <summary>
        /// AJAX endpoint for the cascading examination-type dropdown. It serialises whatever
        /// LoadExaminationType returns, including null.
        /// </summary>
        public async Task<JsonResult> OnGetExaminationType(int SourceTypeId)
        {
            ddlExaminationType = await LoadExaminationType(SourceTypeId);
            return new JsonResult(ddlExaminationType);
        }
        /// <summary>
        /// Chooses which examination main types to offer for a source type. Source type 1 passes
        /// "8", source type 2 passes "0,1,2,3,4,5,6,7,9" and source type 3 passes "0". Any other
        /// value, including 0, returns null, as does any failure.
        /// </summary>
        public async Task<List<SelectListItem>> LoadExaminationType(int SourceTypeId)
        {
            try
            {
                bool IsObsolete = false;
                if (LordeFen.Core.Common.Common.CheckNullInt(SourceTypeId) == 1)
                {
                    List<SelectListItem> ddllistS = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, "8");
                    return ddllistS;
                }
                else if (LordeFen.Core.Common.Common.CheckNullInt(SourceTypeId) == 2)
                {
                    List<SelectListItem> ddllistFam = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, "0,1,2,3,4,5,6,7,9");
                    return ddllistFam;
                }
                else if (LordeFen.Core.Common.Common.CheckNullInt(SourceTypeId) == 3)
                {
                    List<SelectListItem> ddllistVio = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, "0");
                    return ddllistVio;
                }
                return null;

            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Load Round Type
        /// <summary>
        /// AJAX endpoint for the round dropdown, driven by the selected examination type,
        /// sub-location and setup group.
        /// </summary>
        public async Task<JsonResult> OnGetRoundDropDown(int intExaminationTypeId, int tempintSubLocationId, int tempintSetupGroupId)
        {
            ddlRound = await LoadRoundDropDownList(intExaminationTypeId, tempintSubLocationId, tempintSetupGroupId);
            return new JsonResult(ddlRound);
        }
        /// <summary>
        /// Builds the round query from a base fragment plus one of two tails chosen by examination
        /// type. For a type of 0 or less it returns null without querying.
        /// </summary>
        public async Task<List<SelectListItem>> LoadRoundDropDownList(int intExaminationTypeId, int tempintSubLocationId, int tempintSetupGroupId)
        {
            try
            {
                int intSubloationId = 0;
                int intSetupGroupId = 0;
                // Only positive ids are forwarded; otherwise the parameter is sent as 0.
                if (LordeFen.Core.Common.Common.CheckNullInt(tempintSubLocationId) > 0)
                {
                    intSubloationId = LordeFen.Core.Common.Common.CheckNullInt(tempintSubLocationId);
                }
                if (LordeFen.Core.Common.Common.CheckNullInt(tempintSetupGroupId) > 0)
                {
                    intSetupGroupId = LordeFen.Core.Common.Common.CheckNullInt(tempintSetupGroupId);
                }
                string strQuery = mr.avfp.s;
                if (LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) > 0)
                {
                    // Types 1, 6 and 7 append the mr.avhz.s fragment and also send the store
                    // location. For example, type 6 with sub-location 12 queries with
                    // @rStoreLocationId = 12.
                    if (LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) == 1 || LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) == 6 || LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) == 7)
                    {
                        string _stat = mr.avhz.s;
                        strQuery = strQuery + _stat + "";
                        IEnumerable<SelectListItem> qry1 = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, Convert.ToString(intExaminationTypeId)), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, Convert.ToString(intSetupGroupId)), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, Convert.ToString(intSubloationId)) });
                        return qry1.ToList();
                    }
                    else if ((LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) != 1 || LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) != 6 || LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) != 7))
                    {
                        string str2 = mr.avhy.s;
                        strQuery = strQuery + str2 + "";
                        IEnumerable<SelectListItem> qry2 = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, Convert.ToString(intExaminationTypeId)), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, Convert.ToString(intSetupGroupId)) });
                        return qry2.ToList();
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Exports each matching employee's last examination to a downloadable sheet. An employee
        /// code is required; without one it redirects with a validation message.
        /// </summary>
        public async Task<IActionResult> OnPostViewExport()
        {
            IActionResult functionResponse;
            string TempEmpCodeLike = string.Empty;

            // EmpCodeLike wins over EmployeeCode, and its single quotes are doubled. For example,
            // O'Neil becomes O''Neil before being passed as @rEmployeeCode.
            if (EmpCodeLike != null && EmpCodeLike.Trim().Length > 0)
            {
                TempEmpCodeLike = EmpCodeLike.Replace("'", "''");
            }
            else if (!string.IsNullOrEmpty(EmployeeCode))
            {
                TempEmpCodeLike = EmployeeCode;
            }
            else
            {
                TempEmpCodeLike = string.Empty;
            }

            if (!string.IsNullOrEmpty(TempEmpCodeLike))
            {
                DataTable dtLastExamination = new DataTable();
                // Dates are sent as yyyy-MM-dd text, or null when unset. Unlike the paging search,
                // this export does not send doctor or name filters.
                DataSet dsLastExamination = await clConnObj.getDataSetAsync("[sMRO].[pEmployeeLastExaminationGet]", CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, TempEmpCodeLike),
                        clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationTypeId),
                        clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, RoundId),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, DepartmentId),
                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, CompanyId),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, FromDate.HasValue ? Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd") : null),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ToDate.HasValue ? Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd") : null),
                        clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, TargetGroupId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SubLocationId.ToString())
                    });

                // Fixes the export's ten column headers and their order; the row copy below must
                // supply values in the same order.
                DataTable dtExport = new DataTable();
                dtExport.Columns.Add("Sub Location");
                dtExport.Columns.Add("ExaminationDate");
                dtExport.Columns.Add("Employee Code");
                dtExport.Columns.Add("Employee Name");
                dtExport.Columns.Add("Doctor");
                dtExport.Columns.Add("Round Group");
                dtExport.Columns.Add("Round");
                dtExport.Columns.Add("Department");
                dtExport.Columns.Add("Company");
                dtExport.Columns.Add("Fit-Unfit Status");

                // When CheckDsIsNull does not pass, the user is redirected with "No Records
                // Found".
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsLastExamination))
                {
                    try
                    {
                        dtLastExamination = dsLastExamination.Tables[0];
                        DataSet dsExport = new DataSet();
                        // Maps the procedure's short column names (SubLoc, E_Code, D_Name and so
                        // on) onto the headers above, with the examination date reformatted as
                        // dd/MM/yyyy.
                        for (int i = 0; i <= dtLastExamination.Rows.Count - 1; i++)
                        {
                            dtExport.Rows.Add(new object[]
                            {
                                dtLastExamination.Rows[i]["SubLoc"],
                                Convert.ToDateTime(dtLastExamination.Rows[i]["ExamDate"]).ToString("dd/MM/yyyy"),
                                dtLastExamination.Rows[i]["E_Code"],
                                dtLastExamination.Rows[i]["E_Name"],
                                dtLastExamination.Rows[i]["Doctor"],
                                dtLastExamination.Rows[i]["RoundGroup"],
                                dtLastExamination.Rows[i]["Round"],
                                dtLastExamination.Rows[i]["D_Name"],
                                dtLastExamination.Rows[i]["ComName"],
                                dtLastExamination.Rows[i]["E_FitunFit"]
                            });
                        }
                        dsExport.Tables.Add(dtExport);
                        byte[] data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsExport);
                        // The file name carries a timestamp in dd_MM_yyyy_hh_mm_ss form, where hh
                        // is the 12-hour clock, so a morning and an evening export can share the
                        // same hour digits.
                        return File(data, "application/text", "EmployeeListLastExaminationWise-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            else
            {
                // Sets the source type to 1 and disables its selector before redirecting back to
                // the index page.
                TempData["ValidationMessage"] = "Please select employee code";
                SourceTypeSearchId = 1;
                IsSourceTypeDisabled = true;
                functionResponse = RedirectToPage("./Index");
            }

            return functionResponse;
        }
        /// <summary>
        /// Exports the full examination detail list for the posted filters as a tab-separated .xls,
        /// using this class's own GetByteData_FromDataSet_ForExport rather than
        /// ExportToExcelCommon.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                string TempEmpCodeLike = string.Empty;
                // The checks run in order. A code-like value or a source type is needed first. A
                // source type then needs an examination type. Examination type 1 without a code
                // needs a setup group. The first failing check redirects with its message.
                if (string.IsNullOrEmpty(EmpCodeLike) && SourceTypeSearchId == 0)
                {
                    TempData["ValidationMessage"] = "Please enter Code Like or select a Source Type";
                    return RedirectToPage("./Index");
                }
                if (SourceTypeSearchId != 0 && ExaminationTypeId == 0)
                {
                    TempData["ValidationMessage"] = "Please select a valid Examination Type";


                    return RedirectToPage("./Index");
                }
                if (string.IsNullOrEmpty(EmpCodeLike) && ExaminationTypeId == 1 && SetupGroupId == 0)
                {
                    TempData["ValidationMessage"] = "Please select a Round Group";

                    return RedirectToPage("./Index");
                }
                if (EmpCodeLike != null && EmpCodeLike.Trim().Length > 0)
                {
                    TempEmpCodeLike = EmpCodeLike.Replace("'", "''");
                }
                else if (!string.IsNullOrEmpty(EmployeeCode))
                {
                    TempEmpCodeLike = EmployeeCode;
                }
                else
                {
                    TempEmpCodeLike = string.Empty;
                }
                // Same mapping as in the paging search: a non-positive target group is sent as -1.
                int tempassignto = -1;
                if (LordeFen.Core.Common.Common.CheckNullInt(TargetGroupId) > 0)
                {
                    tempassignto = TargetGroupId;
                }
                else
                {
                    tempassignto = -1;
                }
                string procName_Search = "[sExamination].[pExaminationAllDetailListGet]";
                // Uses the long-running call with the configured LongCommandTimeOut. RoundId is
                // sent as @rSetupId, and @rLocationId is always 0.
                DataSet dsExportData_Search = await clConnObj.getLongDataSetAsync(procName_Search, CommandType.StoredProcedure, _AppSetting.Value.LongCommandTimeOut,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(SubLocationId)),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(ExaminationTypeId)),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(RoundId)),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(SetupGroupId)),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(DepartmentId)),
                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(CompanyId)),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 0),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, DoctorId.ToString()),
                        clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(EmployeeName)),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(TempEmpCodeLike)),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, LordeFen.Core.Common.Common.ConvertDateToString(FromDate)),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, LordeFen.Core.Common.Common.ConvertDateToString(ToDate)),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rTargetGroupid", SqlDbType.Int, tempassignto)
                    });

                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsExportData_Search))
                {

                    try
                    {
                        // Passes the whole result set; the converter reads only its first table.
                        byte[] data = GetByteData_FromDataSet_ForExport(dsExportData_Search);
                        return File(data, "application/text", "ExaminationDetailList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }
                    catch (Exception ex)
                    {

                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");

                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");

            }
        }
        /// <summary>
        /// Turns the first table of a DataSet into tab-separated UTF-16 text: a header line of
        /// column names, then one line per row with CRLF line endings. Any exception is logged and
        /// an empty byte array is returned instead.
        /// </summary>
        public static byte[] GetByteData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                string Temp = "";
                string str = "";
                byte[] _mydata = null;
                // Header line: column names joined by tabs, with a trailing tab.
                for (int lstCol = 0; lstCol < ds.Tables[0].Columns.Count; lstCol++)
                {
                    if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                        Temp = Temp.ToString() + Convert.ToString(ds.Tables[0].Columns[lstCol].ColumnName) + "\t";
                }
                str = str + Temp + "\r\n";
                // Leading characters that spreadsheet programs treat as formula or command starts.
                string[] spclCharArray = new string[]  {"=", "-", "@", "%", "|"};
                for (int lstRow = 0; lstRow < ds.Tables[0].Rows.Count; lstRow++)
                {
                    string str1 = "";
                    for (int lstCol = 0; lstCol < ds.Tables[0].Columns.Count; lstCol++)
                    {
                        if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                        {
                            string strName = ds.Tables[0].Columns[lstCol].ColumnName;
                            // Embedded line breaks become spaces, so each record stays on one
                            // output line.
                            string strValue = ds.Tables[0].Rows[lstRow][strName].ToString().Replace("\n", " ").Replace("\r", " ");
                            // Cleaned values are written back into the caller's DataSet, so the
                            // input is modified by this method.
                            if (ds.Tables[0].Rows[lstRow][strName] != DBNull.Value)
                                ds.Tables[0].Rows[lstRow][strName] = strValue;
                            // Numeric text is left alone, so values such as -5 or -3.2 keep their
                            // sign. Other text that starts with one of the special characters has
                            // every leading character from the set trimmed. For example,
                            // "=SUM(A1)" becomes "SUM(A1)" and "@-%x" becomes "x".
                            if (!string.IsNullOrEmpty(strValue) && !double.TryParse(strValue, out _))
                            {
                                string repValue = strValue.Substring(0, 1);
                                for (int i = 0; i < spclCharArray.Length; i++)
                                {
                                    if (repValue == spclCharArray[i])
                                    {
                                        string testValue = strValue;
                                        testValue = testValue.TrimStart(string.Concat(spclCharArray).ToCharArray());
                                        ds.Tables[0].Rows[lstRow][strName] = testValue;
                                    }
                                }
                            }
                            // Reads the possibly rewritten cell back by column index before
                            // appending it with a trailing tab.
                            str1 = str1.ToString() + Convert.ToString(ds.Tables[0].Rows[lstRow][lstCol].ToString().Replace("\r\n", "")) + "\t";
                        }
                    }
                    if (LordeFen.Core.Common.Common.CheckNullString(str1) != "")
                    {
                        str = str + str1 + "\r\n";
                    }
                }
                if (LordeFen.Core.Common.Common.CheckNullString(str) != "")
                {
                    // Encoding.Unicode produces UTF-16 little-endian bytes; spreadsheet programs
                    // must read the file as Unicode text.
                    _mydata = Encoding.Unicode.GetBytes(str);
                }
                return _mydata;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return Encoding.Unicode.GetBytes("");
            }
        }
        /// <summary>
        /// Loads one examination's details for the popup, stores them in the examination session
        /// and returns them as JSON. Non-numeric ids make the parse throw, and the catch returns a
        /// JSON null.
        /// </summary>
        public async Task<IActionResult> OnGetViewModelPopup(string Id,string MainTypeId)
        {
            try
            {
                LordeFen.Core.Business.ClinicalInformationBE.Examination popUpEmp = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
                popUpEmp.Id = long.Parse(Id);
                popUpEmp.MainTypeId = int.Parse(MainTypeId);
                // The fetched object replaces the one built from the parameters. If the fetch
                // returns null, setting CurrentId throws and the catch returns a JSON null.
                LordeFen.Core.Business.ClinicalInformationBE.Examination popUpExaEmp = await DataAccessObjectExam.GetExaminationDetaile(popUpEmp.Id, popUpEmp.MainTypeId);

                popUpEmp = popUpExaEmp;
                // Later requests can read this session slot, so it always reflects the last popup
                // opened.
                SessionHelper.ExaminationSession.PopupviewExaminationDetail = popUpEmp;
                SessionHelper.ExaminationSession.PopupviewExaminationDetail.CurrentId = popUpEmp.Id;
                return new JsonResult(popUpEmp);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }

        }
        /// <summary>
        /// Returns view data for one examination as JSON. The request body must be a JSON object
        /// with an ExaminationId property.
        /// </summary>
        public async Task<IActionResult> OnPostBindEmployeeViewLists([FromBody] object _object)
        {
            // Parsing happens before the try block, so a body that is not a JSON object throws out
            // of the handler instead of reaching the catch.
            dynamic _jObject = JObject.Parse(_object.ToString());
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeExaminationViewDatas]", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, _jObject.ExaminationId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the full popup data for one examination as JSON. It reads ExaminationId,
        /// EmployeeId, ParticipantSourceTypeId, Gender and Age from the posted JSON object.
        /// </summary>
        public async Task<IActionResult> OnPostBindExaminationPopup([FromBody] object _object)
        {
            dynamic _jObject = JObject.Parse(_object.ToString());
            try
            {
                // The source type is fixed at 1002 and the area at 0; the other values come from
                // the posted object and the session's organisation.
                DataSet ds = await clConnObj.getDataSetAsync("[sMRO].[pMROFullViewGet]", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, _jObject.ExaminationId.ToString()),
                            clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, _jObject.EmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, 1002.ToString()),
                            clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, _jObject.ParticipantSourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, 0.ToString()),
                            clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, _jObject.Gender.ToString()),
                            clConnObj.GetSqlParam("@rAge", SqlDbType.Int, _jObject.Age.ToString())
                            );
                // Only the first result table is converted to JSON text for the client.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
