/*
 * Builds the criteria form for a case report page. On GET it sets the date range to the current
 * moment and fills each drop-down the page binds to. Report names come from the security service
 * for the signed-in user, and view modes come from a static helper. Several master lists come from
 * SQL statements run through clConn, filtered by the session's organisation and location, and the
 * employee-related lists come from CommonFunction. Each helper property builds a fresh object from
 * the connection settings resolved in the constructor, so those settings must be set before any
 * loader runs.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        private List<dynamic> Result;
        private List<dynamic> filteredResult;
        /// <summary>
        /// Assigned once in the constructor from getconnectionstring(configuration), not from the
        /// injected options passed to the base class; every helper property below builds its object
        /// from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Returns a new clConn on every access, so a single loader that calls ExecuteSQLAsync and
        /// several GetSqlParam calls through this property works with several separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Also rebuilt on each access, and it needs both strConnectionString and Configuration,
        /// which the constructor sets in that order.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }

        public string ScreenName { get; set; }
        /// <summary>
        /// Holds the chosen report id; the options' values are the ReportDetail.Id strings built in
        /// LoadReportDropDown.
        /// </summary>
        [BindProperty] public int Report { get; set; }
        [BindProperty] public List<SelectListItem> ddlReport { get; set; }
        /// <summary>
        /// Multi-select array whose options come from LoaddropdownVisitor, unlike the single
        /// VisitPurpose value further down.
        /// </summary>
        [BindProperty] public int[] VisitPurposeID { get; set; }
        [BindProperty] public List<SelectListItem> ddlVisitPurposeID { get; set; }
        /// <summary>
        /// Multi-select array of tag ids, with options supplied by LoaddropdownTag.
        /// </summary>
        [BindProperty] public int[] Tag { get; set; }
        [BindProperty] public List<SelectListItem> ddlTag { get; set; }
        [BindProperty] public int ParticipantType { get; set; }
        [BindProperty] public List<SelectListItem> ddlParticipantType { get; set; }
        [BindProperty] public int OtherType { get; set; }
        [BindProperty] public List<SelectListItem> ddlOtherType { get; set; }
        [BindProperty] public int OtherSubGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlOtherSubGroup { get; set; }

        [BindProperty] public int ViewMode { get; set; }
        [BindProperty] public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty] public int ExaminationType { get; set; }
        [BindProperty] public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty] public int EmployeeType { get; set; }

        [BindProperty] public List<SelectListItem> ddlEmployeeType { get; set; }

        /// <summary>
        /// Single selection, with options loaded by LoaddropdownVisitPurpose from the case report
        /// visit purpose statement.
        /// </summary>
        [BindProperty] public int VisitPurpose { get; set; }
        [BindProperty] public List<SelectListItem> ddlVisitPurpose { get; set; }

        [BindProperty] public int Business { get; set; }
        [BindProperty] public List<SelectListItem> ddlBusiness { get; set; }

        [BindProperty] public int Vertical { get; set; }
        [BindProperty] public List<SelectListItem> ddlVertical { get; set; }

        [BindProperty] public int CompanyGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlCompanyGroup { get; set; }

        [BindProperty] public int Company { get; set; }
        [BindProperty] public List<SelectListItem> ddlCompany { get; set; }

        [BindProperty] public int EmployeeGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlEmployeeGroup { get; set; }




        [BindProperty] public int Contractor { get; set; }
        [BindProperty] public List<SelectListItem> ddlContractor { get; set; }


        [BindProperty]
        public int EmployeeTypeGroup { get; set; }

        [BindProperty] public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }


        [BindProperty] public int EmployeeSubType { get; set; }
        [BindProperty] public List<SelectListItem> ddlEmployeeSubType { get; set; }

        [BindProperty] public int Function { get; set; }
        [BindProperty] public List<SelectListItem> ddlFunction { get; set; }

        [BindProperty] public int DepartmentGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlDepartmentGroup { get; set; }

        [BindProperty] public int Department { get; set; }
        [BindProperty] public List<SelectListItem> ddlDepartment { get; set; }

        [BindProperty] public int Grade { get; set; }
        [BindProperty] public List<SelectListItem> ddlGrade { get; set; }

        [BindProperty] public int Designation { get; set; }
        [BindProperty] public int Filter { get; set; }
        [BindProperty] public List<SelectListItem> ddlDesignation { get; set; }

        [BindProperty] public int JobTitle { get; set; }
        [BindProperty] public List<SelectListItem> ddlJobTitle { get; set; }

        /// <summary>
        /// Nullable so an empty posted field binds as null rather than failing; shown and edited as
        /// day/month/year, and OnGet fills it with the current moment.
        /// </summary>
        [BindProperty] [DataType(DataType.DateTime)] [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")] public DateTime? FromDate { get; set; }
        [BindProperty] [DataType(DataType.DateTime)] [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")] public DateTime? ToDate { get; set; }

        [BindProperty] public int hdnDepartment { get; set; }
        [BindProperty] public int hdnParticipantSourceTypeId { get; set; }

        [BindProperty] public string hdnReferenceEmployeeId { get; set; }

        [BindProperty] public string ? EmployeeCode { get; set; }
        [BindProperty] public string? EmpCodeLike { get; set; }
        [BindProperty] public string ? AgeFrom { get; set; }
        [BindProperty] public string ? AgeTo { get; set; }
        /// <summary>
        /// Both start at 0 explicitly, the same value an unbound int would have.
        /// </summary>
        [BindProperty] public int Gender { get; set; } = 0;
        [BindProperty] public int Status { get; set; } = 0;

        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }

        [BindProperty]
        public int FurtherAction { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFurtherAction { get; set; }

        [BindProperty]
        public int LegalPoint { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlLegalPoint { get; set; }

        private readonly string ObsoletedId = "";
        private readonly string ExcludingIds = "";
        private readonly IAppCache cache = new CachingService();
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();


        [BindProperty] public List<SelectListItem> FilterID { get; set; }

        #region Drug cost and detail options
        [BindProperty] public bool WithDrugCost { get; set; }
        [BindProperty] public bool WithDetail { get; set; }
        #endregion

        #region Item filter
        [BindProperty] public string ItemCode { get; set; }
        [BindProperty] public string ItemName { get; set; }
        public string MandatoryTextSpan { get; set; }

        #endregion
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Configuration is assigned before strConnectionString, and strConnectionString before
        /// SetScreenTitle, because the title lookup and the CommonFunction helper depend on them.
        /// Any exception is logged and swallowed, so the page is still constructed, keeping only
        /// the fields set before the failure.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Configuration = configuration;
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.CaseReport, strConnectionString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Maps each ReportDetail to an unselected item, with Name as the text and Id as the value.
        /// Any exception, including a null list reaching ConvertAll, is logged and the empty list
        /// created at the top is returned instead, so the page still renders.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> lstStatusDetails = new List<SelectListItem>();
            List<ReportDetail> objReport = new List<ReportDetail>();

            try
            {
                // Passes the signed-in user's id and the fixed value 10 to the security service.
                objReport = SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 10);
                List<SelectListItem> rptName = objReport.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false
                    };
                });
                return rptName;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return lstStatusDetails;
        }

        /// <summary>
        /// Built in memory by StaticDataHelper with no database call and no error handling.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper StaticDataObj = new StaticDataHelper();
            List<SelectListItem> ViewMode = StaticDataObj.FillReportViewModeDropDownList();
            return ViewMode;
        }

		/// <summary>
		/// Runs the further-action statement as plain text, excluding obsolete rows
		/// (false.ToString() yields "False") and filtering by the session's organisation and
		/// location. There is no try/catch here, so a database error propagates to OnGet, unlike in
		/// LoadReportDropDown.
		/// </summary>
		public async Task<List<SelectListItem>> Loaddropdownfurtheraction()
		{
			var sql = SQLStatement.ddlFurtherActionmastercombobox;
            IEnumerable<SelectListItem> ddlfurtheraction = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[]{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString())
            });
			return ddlfurtheraction.ToList();
		}

		#region ddlAssessment
		/// <summary>
		/// Runs the assessment type statement, and OnGet stores its result in ddlVisitPurposeID. It
		/// uses the same three parameters as the other SQL loaders.
		/// </summary>
		public async Task<List<SelectListItem>> LoaddropdownVisitor()
		{
			var sql = SQLStatement.ddlassessmentTypemastercombobox;
            IEnumerable<SelectListItem> ddlassessmentType = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[]{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
								clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString())
            });
			return ddlassessmentType.ToList();
		}
		#endregion

		/// <summary>
		/// Same parameter pattern as the other loaders: not obsolete, plus the session's
		/// organisation and location.
		/// </summary>
		public async Task<List<SelectListItem>> LoaddropdownTag()
		{
			var sql = SQLStatement.ddlTagmastercombobox;
            IEnumerable<SelectListItem> ddlTag = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[]{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
								clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString())
            });
			return ddlTag.ToList();
		}

		#region ddlVisitPurpose
		/// <summary>
		/// Runs the case-report-specific visit purpose statement with the not-obsolete,
		/// organisation and location filters.
		/// </summary>
		public async Task<List<SelectListItem>> LoaddropdownVisitPurpose()
		{
			var sql = SQLStatement.ddlCaseReportVisitPurpose;
            IEnumerable<SelectListItem> ddlvisitpurpose = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[]{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
								clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString())
            });
			return ddlvisitpurpose.ToList();
		}
		#endregion
		
		#region ddlOtherSubGroup
		/// <summary>
		/// Binds the same three filters as the other loaders in a different order; with
		/// CommandType.Text, SqlClient matches parameters by name, not by position.
		/// </summary>
		public async Task<List<SelectListItem>> LoadOtherSubGroup()
		{
			var sql = SQLStatement.ddlOtherSubGroup;
            IEnumerable<SelectListItem> ddlvisitpurpose = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[]{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0, false.ToString()),
								clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
								clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
            });
			return ddlvisitpurpose.ToList();
		}
		#endregion

		#region ddlLegalPointmastercombobox
		/// <summary>
		/// Passes only the obsolete flag and the organisation, with no location parameter, so the
		/// rows can differ from the other lists only by organisation.
		/// </summary>
		public async Task<List<SelectListItem>> LoaddropdownLegalPoint()
		{
			var sql = SQLStatement.ddlLegalPointmastercombobox;
            IEnumerable<SelectListItem> ddllegalpoint = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[]{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
								clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
            });
			return ddllegalpoint.ToList();
		}
		#endregion

		/// <summary>
		/// Fills the form for a first visit. Each loader is awaited in turn, so they run one after
		/// another rather than in parallel. An exception from any SQL-backed loader ends the
		/// handler, leaving the later lists unassigned.
		/// </summary>
		public async Task OnGet()
        {
			// DateTime.Now is the server's local time, including the time of day, so both ends of
			// the default range are the same instant.
			FromDate = DateTime.Now;
            ToDate = DateTime.Now;
			// Never throws, because LoadReportDropDown catches its own errors and returns an empty
			// list instead.
			ddlReport = LoadReportDropDown();
			ddlTag = await LoaddropdownTag();
			ddlReportViewMode = LoadReportViewModeDropDownList();
            // Receives the assessment type list, while ddlVisitPurpose on the next line receives
            // the case report visit purposes.
            ddlVisitPurposeID = await LoaddropdownVisitor();
            ddlVisitPurpose = await LoaddropdownVisitPurpose();
			// Each commonFunction access here creates a new CommonFunction from the current
			// connection settings and Configuration.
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
			ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
			ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
            // Further action, other sub-group and legal point come last and use this class's own
            // SQL loaders rather than CommonFunction.
            ddlFurtherAction = await Loaddropdownfurtheraction();
            ddlOtherSubGroup = await LoadOtherSubGroup();
			ddlLegalPoint = await LoaddropdownLegalPoint();
		}
    }
}
