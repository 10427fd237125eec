/*
 * Builds the criteria page for the other-stock consumption and first-aid issue reports, and turns
 * the chosen filters into a report request. OnGet fills the report, view-mode, tag, main group,
 * sub group and disease lists from database queries scoped to the session user's organisation and
 * location, then defaults both dates to today. The browser then calls JSON handlers to refresh the
 * sub group and first-aid detail lists, resolve item and employee codes, and finally run
 * OnGetProcessRequest. OnGetProcessRequest passes its arguments to GetReportDetail, which picks
 * the stored procedure and dataset for the report id and gets its parameter list from
 * GetParameters. GetParameters calls stringbuilder to fill the shared builder1 and builder2 fields
 * with an HTML filter summary before it reads them. The finished ReportDetail goes to
 * CommonFunction.GetReportDetail, and an audit entry is written afterwards.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterMaster;
using Sapphire.Beltavan.Report;
using Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Net;
using System.Text;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.OtherStockConsumptionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Every database helper in this class is built from this value. The constructor sets it
        /// from getconnectionstring(configuration), not from the injected options, which are only
        /// handed to the base class and SetScreenTitle.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        #region Properties
        public string ScreenName { get; set; }
        /// <summary>
        /// GetReportDetail and GetParameters branch on these ids. The Report value a request sends
        /// must equal one of them, or no stored procedure is configured and no employee or disease
        /// parameters are added.
        /// </summary>
        static class StockConsumptionReportCriteria
        {
            public enum Report
            {
                OtherStockIssueSummary = 10210,
                FirtsAidIssue_List = 10203,
                FirstAidIssueListSummary = 10077,
                FirstAidIsssueListDetail = 10205,
            }
        }
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();

        /// <summary>
        /// BindProperty binds from posted form fields only, not on GET by default. The GET handlers
        /// here take their inputs as method parameters, so these properties mainly carry the lists
        /// and defaults that OnGet renders.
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
        public int MainGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainGroup { get; set; }
        [BindProperty]
        public int SubGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubGroup { get; set; }
        [BindProperty]
        public string? ItemCode { get; set; }
        [BindProperty]
        public string? ItemName { get; set; }
        /// <summary>
        /// ApplyFormatInEditMode makes the date input show day/month/year too, not only read-only
        /// displays.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public string TagBox { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTagBox { get; set; }

        // First Aid
        [BindProperty]
        public int FirstAid { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFirstAid { get; set; }

        
        [BindProperty]
        public int Detail { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDetail { get; set; }

        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public string hdnDependentNameText { get; set; }
        /// <summary>
        /// Type, TypeName, ddlType and EmployeeId are bound, but GetParameters adds no parameter
        /// built from Type or TypeName.
        /// </summary>
        [BindProperty]
        public int Type { get; set; }
        [BindProperty]
        public string TypeName { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlType { get; set; }
        [BindProperty]
        public int Disease { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDisease { get; set; }


        /// <summary>
        /// Each read creates a new StockTransferRequestDB on the current connection string.
        /// OnGetItemCode uses it for a single item lookup.
        /// </summary>
        public StockTransferRequestDB stockTransferRequestDB
        {
            get { return new StockTransferRequestDB(this.strConnectionString); }
        }
        public IConfiguration Configuration { get; }
        #endregion

        #region Constructor
        /// <summary>
        /// Any exception in the constructor is logged and swallowed, so the page can still be
        /// created with ScreenName or Configuration left null.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                // The screen title is looked up through the injected connection options rather
                // than the configuration-derived field set one line above.
                this.ScreenName = SetScreenTitle((int)MaterialManagementScreenId.Procurement.OtherStockConsumptionReport, _strConnectionString);
                this.Configuration = configuration;
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

        }
        #endregion

        /// <summary>
        /// Each read returns a fresh clConn, so two uses of clConnObj in the same method run on
        /// different instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(this.strConnectionString); }
        }
        /// <summary>
        /// A new CommonFunction is built on every access from the connection string and
        /// Configuration. OnGetProcessRequest uses it to produce the report.
        /// </summary>
        private CommonFunction commonFunction { get { return new CommonFunction(this.strConnectionString, this.Configuration); } }
        /// <summary>
        /// Runs [sSecurity].[pReportGet] for the given user and report group. Each row becomes a
        /// SelectListItem through the column map. On any failure the error is logged and an empty
        /// list comes back.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> ddlReport = new List<SelectListItem>();

            Dictionary<string, string> columnMap = new Dictionary<string, string>();
            try
            {
                // Maps result columns onto SelectListItem properties. ReportId becomes the option
                // value that later arrives as the Report argument; ReportTitle becomes the visible
                // text.
                columnMap.Add("ReportId", "Value");
                columnMap.Add("ReportTitle", "Text");

                clConnObj.customMapper<SelectListItem>(columnMap);

                ddlReport = (await clConnObj.ExecuteSQLAsync<SelectListItem>
                    ("[sSecurity].[pReportGet]", CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]
                    { clConnObj.GetSqlParam("@rUserId",SqlDbType.Int,UserId.ToString()),
                      clConnObj.GetSqlParam("@rReportGroupId",SqlDbType.Int,ReportGroupId.ToString())
                    })).ToList();

            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return ddlReport;
        }
        /// <summary>
        /// Static options with no database call. The chosen value is copied into
        /// ReportDetail.ViewMode by OnGetProcessRequest.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper objStaticDataHelper = new StaticDataHelper();
            return objStaticDataHelper.FillReportViewModeDropDownList();

        }
        /// <summary>
        /// Loads tags that are not obsolete for the user's organisation and location, using the
        /// size-taking GetSqlParam overload. There is no catch here, so a failure propagates to
        /// OnGet.
        /// </summary>
        public async Task<List<SelectListItem>> LoadTagBoxData()
        {
            string sqlQuery = HRM_QRY_1011;
            var ddlTagBox = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                               new Microsoft.Data.SqlClient.SqlParameter[] {
                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1,false.ToString()) ,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4,SecuritySession.UserProfile.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4,SecuritySession.UserProfile.LocationId.ToString())
                               })).ToList();
            return ddlTagBox;
        }
        /// <summary>
        /// Loads main groups that are not obsolete for the organisation. A failure propagates to
        /// OnGet's catch, so the loads after it in OnGet are skipped.
        /// </summary>
        public async Task<List<SelectListItem>> LoadMainGroupDropDown()
        {
            string sqlQuery = PRC_QRY_13777;
            var ddlMainGroup = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                                           new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString())
                                            })).ToList();
            return ddlMainGroup;
        }
        /// <summary>
        /// Loads every sub group of the organisation, unfiltered by main group.
        /// OnPostChangeMainGroupDropDown later replaces the list with the sub groups of the chosen
        /// main group.
        /// </summary>
        public async Task<List<SelectListItem>> LoadSubGroupDropDown()
        {
            string sqlQuery = PRC_QRY_13776;
            var ddlSubGroup = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                                           new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString())
                                            })).ToList();
            return ddlSubGroup;
        }
        public async Task<List<SelectListItem>> LoadDiseaseDropDown()
        {
            string qry = HSS_QRY_3016;
            var disease = (await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, CommandType.Text,
            new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString())
                                            })).ToList();
            return disease;
        }
        /// <summary>
        /// Loads the lists in a fixed order inside one try block. If one load throws, the later
        /// lists and both default dates are left unset and the page renders with what was filled so
        /// far.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Fills the report list with the reports returned for the session user and report
                // group 34.
                this.ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId, 34);

                this.ddlReportViewMode = LoadReportViewModeDropDownList();

                this.ddlTagBox = await LoadTagBoxData();

                this.ddlMainGroup = await LoadMainGroupDropDown();

                this.ddlSubGroup = await LoadSubGroupDropDown();

                this.ddlDisease = await LoadDiseaseDropDown();

                await OnGetEmployeeDetails(EmployeeCode: Core.Common.Common.CheckNullString(this.EmployeeCode));

                // The dates are set last, so they stay null if any earlier load throws.
                this.FromDate = DateTime.Today;
                this.ToDate = DateTime.Today;
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

        }

        /// <summary>
        /// AJAX handler for employee lookup. A null code becomes an empty string, which sends
        /// GetEmployeeDetail down its empty branch and returns EmployeeId 0 with an empty code.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            EmployeeSearch employeeSearchData = await GetEmployeeDetail(EmployeeCode: EmployeeCode ?? "");

            return new JsonResult(employeeSearchData);

        }
        /// <summary>
        /// Searches by the given code within the session organisation and location, and copies
        /// code, name, id and participant source type from the first match. If nothing matches, the
        /// code is cleared so the caller can tell the lookup failed, and the name stays unset. If
        /// the search throws, the error is logged and the partly filled object is returned.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> lstemployeesearch = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (EmployeeCode != string.Empty)
                {
                    EmployeeSearchDB employeeSearchDB = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;

                    lstemployeesearch = await employeeSearchDB.GetEmployeeDetails(EmployeeSearchData);
                    if (lstemployeesearch != null && lstemployeesearch.Count > 0)
                    {
                        // Only the first row is used when several employees match.
                        EmployeeSearchData.EmployeeCode = lstemployeesearch[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = lstemployeesearch[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = lstemployeesearch[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = lstemployeesearch[0].ParticipantSourceTypeId;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
                else
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }


            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

            return EmployeeSearchData;
        }

        /// <summary>
        /// Does the same lookup through CommonCsrBenefiterMaster, mapping Code, Title, Id and
        /// ParticipantSourceType onto an EmployeeSearch. Unlike GetEmployeeDetail, a miss keeps the
        /// typed code instead of clearing it.
        /// </summary>
        public async Task<EmployeeSearch> GetOtherTypeDetails(string EmployeeCode)
        {
            EmployeeSearch employeeSearchData = new EmployeeSearch();
            List<EmployeeDetails> lstemployeesearch = new List<EmployeeDetails>();
            EmployeeDetails EmployeeSearchData = new EmployeeDetails();
            try
            {
                if (EmployeeCode != string.Empty)
                {
                    CommonCsrBenefiterMaster objemployeedetailsdata = new CommonCsrBenefiterMaster(strConnectionString);
                    IncidentListing incidentListing = new IncidentListing();
                    // Writes the shared FrontofficeSession.EmployeeId from a freshly created
                    // IncidentListing, then reuses that value as the search Id.
                    FrontofficeSession.EmployeeId = long.Parse(incidentListing.EmployeeId.ToString());
                    EmployeeSearchData.Id = FrontofficeSession.EmployeeId;
                    EmployeeSearchData.Code = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.LocationId = SecuritySession.UserProfile.LocationId;

                    lstemployeesearch = await objemployeedetailsdata.GetAvailableEmployeeDetail(EmployeeSearchData);
                    if (lstemployeesearch != null && lstemployeesearch.Count > 0)
                    {
                        employeeSearchData.EmployeeCode = lstemployeesearch[0].Code;
                        employeeSearchData.EmployeeName = lstemployeesearch[0].Title;
                        employeeSearchData.EmployeeId = lstemployeesearch[0].Id;
                        employeeSearchData.ParticipantSourceTypeId = lstemployeesearch[0].ParticipantSourceType;

                    }
                    else
                    {
                        employeeSearchData.EmployeeCode = EmployeeCode;
                    }
                }
                else
                {
                    employeeSearchData.EmployeeId = 0;
                    employeeSearchData.EmployeeCode = "";
                }


            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

            return employeeSearchData;
        }
        /// <summary>
        /// Entry point for running a report. It builds the ReportDetail, adds the view mode, has
        /// CommonFunction produce the result string, and writes an audit entry. This handler has no
        /// catch, so an unparsable date or FirstAid value throws out of it before the audit call.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode, int MainGroup, int SubGroup, int Type, int Disease,
            string? FromDate, string? ToDate, string? TagBox, string? ItemName, string? ItemCode, string FirstAid, string? ddlDetail,
            string FirstAidName, string DetailName, long hdnReferenceEmployeeId, string MainGroupName, string SubGroupName, string TypeName, string DiseaseName)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, Report, ViewMode, MainGroup, SubGroup, Type, Disease, FromDate, ToDate, TagBox, ItemName,
                ItemCode, FirstAid, ddlDetail, FirstAidName, DetailName, hdnReferenceEmployeeId, MainGroupName, SubGroupName, TypeName, DiseaseName);

            // Set here because GetReportDetail leaves ViewMode untouched.
            reportDetailData.ViewMode = ViewMode;

            // If this call throws, the audit entry below is never written.
            string Result = await commonFunction.GetReportDetail(reportDetailData, Report);

            // The activity is logged against this screen's id only after a report result has been
            // returned.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.Procurement.OtherStockConsumptionReport,
                                              "View Report", 0, "View Report", 3, 2023, false, false);

            return new JsonResult(Result);

        }

        /// <summary>
        /// Fills the report id and store location, then adds exactly one stored-procedure entry for
        /// each of the four known report ids. Each known branch sets procedure name, table name,
        /// parameters, dataset type, RDLC type, portrait orientation and the printing user. An
        /// unknown id leaves SProc empty and DataSetType unset.
        /// </summary>
        public void GetReportDetail(ReportDetail reportDetailData, int Report, string ViewMode, int MainGroup, int SubGroup, int Type, int Disease,
           string? FromDate, string? ToDate, string? TagBox, string? ItemName, string? ItemCode, string FirstAid, string? ddlDetail,
            string FirstAidName, string DetailName, long hdnReferenceEmployeeId, string MainGroupName, string SubGroupName, string TypeName, string DiseaseName)
        {
            /// Report Id
            reportDetailData.Id = Report;

            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            // Starts empty. Each matching branch below adds one entry.
            reportDetailData.SProc = new List<ReportSProc>();

            ReportSProc reportSProcData = new ReportSProc();
            // For example, Report 10205 matches FirstAidIsssueListDetail and runs
            // [sProcurement].[pRptOtherStockFirstAidIssueList] into the
            // OtherStockFirstAidIssueList dataset. Convert.ToInt32 turns a null FirstAid into 0
            // and throws FormatException on non-numeric text.
            if (Report == (int)StockConsumptionReportCriteria.Report.FirstAidIsssueListDetail)
            {
                reportDetailData.DataSetName = "OtherStockFirstAidIssueList";
                reportSProcData.Name = "[sProcurement].[pRptOtherStockFirstAidIssueList]";
                reportSProcData.TableName = "pRptOtherStockFirstAidIssueList";
                reportSProcData.Parameters = GetParameters(Report, ViewMode, MainGroup, SubGroup, Type, Disease, FromDate, ToDate, TagBox, ItemName, ItemCode, Convert.ToInt32(FirstAid), ddlDetail, FirstAidName, DetailName, hdnReferenceEmployeeId, MainGroupName, SubGroupName, TypeName, DiseaseName);
                reportDetailData.SProc.Add(reportSProcData);
                reportDetailData.DataSetType = typeof(OtherStockFirstAidIssueList);
                reportDetailData.ReportType = ReportType.RDLC;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == (int)StockConsumptionReportCriteria.Report.OtherStockIssueSummary)
            {
                reportDetailData.DataSetName = "OtherStockIssueSummary";
                reportSProcData.Name = "[sProcurement].[prptOtherStockIssueCountGet]";
                reportSProcData.TableName = "prptOtherStockIssueCountGet";
                reportSProcData.Parameters = GetParameters(Report, ViewMode, MainGroup, SubGroup, Type, Disease, FromDate, ToDate, TagBox, ItemName, ItemCode, Convert.ToInt32(FirstAid), ddlDetail, FirstAidName, DetailName, hdnReferenceEmployeeId, MainGroupName, SubGroupName, TypeName, DiseaseName);
                reportDetailData.SProc.Add(reportSProcData);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.OtherStockIssueSummary);
                reportDetailData.ReportType = ReportType.RDLC;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == (int)StockConsumptionReportCriteria.Report.FirstAidIssueListSummary)
            {
                reportSProcData.Name = "[sProcurement].[pRptFirstAidIssueList]";
                reportSProcData.TableName = "pRptFirstAidIssueList";
                reportSProcData.Parameters = GetParameters(Report, ViewMode, MainGroup, SubGroup, Type, Disease, FromDate, ToDate, TagBox, ItemName, ItemCode, Convert.ToInt32(FirstAid), ddlDetail, FirstAidName, DetailName, hdnReferenceEmployeeId, MainGroupName, SubGroupName, TypeName, DiseaseName);
                reportDetailData.SProc.Add(reportSProcData);
                reportDetailData.DataSetType = typeof(LordeFen.Report.ReportDatasets.MaterialManagement.ProcurementManagement.FirstAidIssueList);
                reportDetailData.ReportType = ReportType.RDLC;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }


            else if (Report == (int)StockConsumptionReportCriteria.Report.FirtsAidIssue_List)
            {
                reportDetailData.DataSetName = "FirstAidIssue_List";
                reportSProcData.Name = "[sProcurement].[prptOtherStockIssueGet]";
                reportSProcData.TableName = "prptOtherStockIssueGet";
                reportSProcData.Parameters = GetParameters(Report, ViewMode, MainGroup, SubGroup, Type, Disease, FromDate, ToDate, TagBox, ItemName, ItemCode, Convert.ToInt32(FirstAid), ddlDetail, FirstAidName, DetailName, hdnReferenceEmployeeId, MainGroupName, SubGroupName, TypeName, DiseaseName);
                reportDetailData.SProc.Add(reportSProcData);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.FirstAidIssue_List);
                reportDetailData.ReportType = ReportType.RDLC;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
        }
        private List<LordeFen.Core.Framework.BaseFrameworkBE.ReportParameter> GetParameters(int Report, string ViewMode, int MainGroup, int SubGroup, int Type, int Disease,
           string? FromDate, string? ToDate, string? TagBox, string? ItemName, string? ItemCode, int FirstAid, string? ddlDetail,
            string FirstAidName, string DetailName, long hdnReferenceEmployeeId, string MainGroupName, string SubGroupName, string TypeName, string DiseaseName)
        {
            List<ReportParameter> lstReportParameters = new List<ReportParameter>();

            //Report Id
            ReportParameter reportParameterData = null;
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rReportId";
            reportParameterData.Value = Report;
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);

            // Parses with the server's current culture and resends the date as year/month/day. An
            // unparsable string throws FormatException, and nothing between here and
            // OnGetProcessRequest catches it.
            if (!string.IsNullOrEmpty(FromDate) && FromDate != "")
            {
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rFromDate";
                reportParameterData.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                reportParameterData.Type = DbType.Date;
                lstReportParameters.Add(reportParameterData);
            }

            if (!string.IsNullOrEmpty(ToDate) && ToDate != "")
            {
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rToDate";
                reportParameterData.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                reportParameterData.Type = DbType.Date;
                lstReportParameters.Add(reportParameterData);
            }

            // Item Name
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rItemName";
            // A null item name is sent as an empty string; an empty string from the client passes
            // through unchanged.
            if (ItemName == null)
            {
                reportParameterData.Value = "";
            }
            else
            {
                reportParameterData.Value = ItemName;
            }
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);

            //Item Code
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rItemCode";
            // Same rule as the item name: null becomes an empty string.
            if (ItemCode == null)
            {
                reportParameterData.Value = "";
            }
            else
            {
                reportParameterData.Value = ItemCode;
            }
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);

            //Main Group 
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rMainGroupId";
            // Zero or negative group ids are sent as 0, so an unselected value such as -1 becomes
            // 0.
            if (MainGroup <= 0)
            {
                reportParameterData.Value = 0;
            }
            else
            {
                reportParameterData.Value = MainGroup;
            }
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);

            //Sub Group
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rSubGroupId";
            // Same rule as the main group: any value of 0 or less is sent as 0.
            if (SubGroup <= 0)
            {
                reportParameterData.Value = 0;
            }
            else
            {
                reportParameterData.Value = SubGroup;
            }
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);

            // OrgId
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rOrgId";
            // The organisation, location and store location below come from the session profile,
            // not from request arguments.
            reportParameterData.Value = SecuritySession.UserProfile.OrgId;
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);

            // LocationId
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rLocationId";
            reportParameterData.Value = SecuritySession.UserProfile.LocationId;
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);
            reportParameterData = new ReportParameter();

            // Store LocationId
            reportParameterData.Name = "@rStoreLocationId";
            reportParameterData.Value = SecuritySession.UserProfile.StoreLocationId;
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);

            // Must run before the two @rBuilder parameters below, because it fills the builder1
            // and builder2 fields those parameters read. Its return value is held in builder but
            // not read again.
            StringBuilder builder = stringbuilder(ItemCode, ItemName, FromDate, ToDate, MainGroupName, SubGroupName);

            //  @rBuilder1
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rBuilder1";
            reportParameterData.Value = builder1.ToString();
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);
            //  @rBuilder2
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rBuilder2";
            reportParameterData.Value = builder2.ToString();
            reportParameterData.Type = DbType.String;
            lstReportParameters.Add(reportParameterData);

            //User Id
            reportParameterData = new ReportParameter();
            reportParameterData.Name = "@rUserId";
            // The user id is sent as Int64, unlike most parameters here, which are typed as
            // String.
            reportParameterData.Value = SecuritySession.UserProfile.UserId;
            reportParameterData.Type = DbType.Int64;
            lstReportParameters.Add(reportParameterData);

            //First Aid
            if (FirstAid > 0)
            {
                // Maps the form choice to a stored id: 1 gives 120, 2 gives 121, 3 gives 122. A
                // value of 4 or more matches none of these, so no @rFirstAidId parameter is added
                // at all.
                if (FirstAid == 1)
                {
                    reportParameterData = new ReportParameter();
                    // First Aid
                    reportParameterData.Name = "@rFirstAidId";
                    reportParameterData.Value = 120; // Reccuring
                    reportParameterData.Type = DbType.String;
                    lstReportParameters.Add(reportParameterData);
                }
                else if (FirstAid == 2)
                {
                    reportParameterData = new ReportParameter();
                    // First Aid
                    reportParameterData.Name = "@rFirstAidId";
                    reportParameterData.Value = 121;// Event
                    reportParameterData.Type = DbType.String;
                    lstReportParameters.Add(reportParameterData);
                }
                else if (FirstAid == 3)
                {
                    reportParameterData = new ReportParameter();
                    // First Aid
                    reportParameterData.Name = "@rFirstAidId";
                    reportParameterData.Value = 122;// Ad Hoc
                    reportParameterData.Type = DbType.String;
                    lstReportParameters.Add(reportParameterData);
                }
            }
            else
            {
                // Zero or a negative choice sends 0 as the first-aid id.
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rFirstAidId";
                reportParameterData.Value = 0;
                reportParameterData.Type = DbType.String;
                lstReportParameters.Add(reportParameterData);

            }
            //Detail First Aid
            if (ddlDetail != null)
            {
                // The detail selection is forwarded as the raw string from the client. Only null
                // is replaced by 0; an empty string is sent as an empty string.
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rDetailFirstAidId";
                reportParameterData.Value = ddlDetail;
                reportParameterData.Type = DbType.String;
                lstReportParameters.Add(reportParameterData);
            }
            else
            {
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rDetailFirstAidId";
                reportParameterData.Value = 0;
                reportParameterData.Type = DbType.String;
                lstReportParameters.Add(reportParameterData);
            }

            // Employee Reference Number
            if (Report == (int)StockConsumptionReportCriteria.Report.FirstAidIsssueListDetail || Report == (int)StockConsumptionReportCriteria.Report.FirtsAidIssue_List || Report == (int)StockConsumptionReportCriteria.Report.OtherStockIssueSummary)
            {
                // Only the three reports named in the condition receive employee and disease
                // filters.
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rEmployeeId";
                if (!string.IsNullOrEmpty(hdnReferenceEmployeeId.ToString()))
                {
                    reportParameterData.Value = hdnReferenceEmployeeId;
                }
                else
                {
                    reportParameterData.Value = 0;
                }
                reportParameterData.Type = DbType.Int64;
                lstReportParameters.Add(reportParameterData);

                //Disease
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rDiseaseId";
                // A disease id of 0 or less is sent as 0.
                if (Disease <= 0)
                {
                    reportParameterData.Value = 0;
                }
                else
                {
                    reportParameterData.Value = Disease;
                }
                reportParameterData.Type = DbType.Int32;
                lstReportParameters.Add(reportParameterData);
            }

            //  @rTagIds
            if (!string.IsNullOrEmpty(TagBox))
            {
                // A null or empty tag box is sent as an empty string, so @rTagIds is always
                // present.
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rTagIds";
                reportParameterData.Value = TagBox;
                reportParameterData.Type = DbType.String;
                lstReportParameters.Add(reportParameterData);
            }
            else
            {
                reportParameterData = new ReportParameter();
                reportParameterData.Name = "@rTagIds";
                reportParameterData.Value = "";
                reportParameterData.Type = DbType.String;
                lstReportParameters.Add(reportParameterData);
            }


            return lstReportParameters;
        }

        /// <summary>
        /// Numbers each present filter with cnt and sends odd numbers to builder1 and even numbers
        /// to builder2, spreading the summary over two columns. For example, with the main group
        /// left at "--Select--" and the sub group and both dates filled, the sub group line (cnt 1)
        /// and To Date line (cnt 3) go to builder1, and the From Date line (cnt 2) goes to
        /// builder2. Values are HTML-encoded before the markup is added, so a name containing &lt;
        /// or &amp; shows as text.
        /// </summary>
        private StringBuilder stringbuilder(string ItemCode, string ItemName, string? FromDate, string? ToDate,
            string MainGroupName, string SubGroupName)
        {
            int cnt = 0;

            // Group names are skipped only when null or the "--Select--" placeholder; any other
            // string, even an empty one, adds a line.
            if (MainGroupName != null && MainGroupName != "--Select--")

            {
                cnt = cnt + 1;

                if (cnt % 2 != 0)
                { builder1.Append("<b>Main Group : </b>" + WebUtility.HtmlEncode(MainGroupName) + "<br>"); }
                else
                { builder2.Append("<b>Main Group : </b>" + WebUtility.HtmlEncode(MainGroupName) + "<br>"); }

            }

            if (SubGroupName != null && SubGroupName != "--Select--")

            {
                cnt = cnt + 1;

                if (cnt % 2 != 0)
                { builder1.Append("<b>Sub Group : </b>" + WebUtility.HtmlEncode(SubGroupName) + "<br>"); }
                else
                { builder2.Append("<b>Sub Group : </b>" + WebUtility.HtmlEncode(SubGroupName) + "<br>"); }

            }
            // The dates appear exactly as the client sent them, unlike the reformatted @rFromDate
            // and @rToDate parameters.
            if (!string.IsNullOrEmpty(FromDate))
            {
                cnt = cnt + 1;
                if (cnt % 2 != 0)
                { builder1.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>"); }
                else
                { builder2.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>"); }
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                cnt = cnt + 1;
                if (cnt % 2 != 0)
                { builder1.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>"); }
                else
                { builder2.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>"); }
            }
            if (!string.IsNullOrEmpty(ItemCode))
            {
                cnt = cnt + 1;
                if (cnt % 2 != 0)
                { builder1.Append("<b>Item Code : </b>" + WebUtility.HtmlEncode(ItemCode) + "<br>"); }
                else
                { builder2.Append("<b>Item Code : </b>" + WebUtility.HtmlEncode(ItemCode) + "<br>"); }

            }
            if (!string.IsNullOrEmpty(ItemName))
            {
                cnt = cnt + 1;
                if (cnt % 2 != 0)
                { builder1.Append("<b>Item Name : </b>" + WebUtility.HtmlEncode(ItemName) + "<br>"); }
                else
                { builder2.Append("<b>Item Name : </b>" + WebUtility.HtmlEncode(ItemName) + "<br>"); }
            }

            // Only builder1 is returned. Callers read builder2 through the field.
            return builder1;
        }

        /// <summary>
        /// Returns the first-aid detail list for the FirstAid value in the JSON body: 1, 2 and 3
        /// each run their own query, and a missing or other value returns an empty-string JSON.
        /// Parsing happens before the try, so a malformed body throws out of the handler instead of
        /// being logged.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFirstAidDropDown([FromBody] object Obj)
        {
            dynamic array = JObject.Parse(Obj.ToString());
            try
            {
                //1 Reccuring from drop down
                if (array.FirstAid == "1") //Reccuring
                {
                    // Only the recurring query also filters by organisation. The event and ad hoc
                    // queries below filter by store location and user only.
                    string sqlQuery = PRC_QRY_13774;

                    var ddlDetail = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                               new Microsoft.Data.SqlClient.SqlParameter[] {
                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()) ,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId.ToString()),
                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString())
                               })).ToList();
                    return new JsonResult(ddlDetail);
                }
                //2 Event from drop down
                else if (array.FirstAid == "2") //Event
                {

                    string sqlQuery = PRC_QRY_13775;

                    var ddlDetail = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                               new Microsoft.Data.SqlClient.SqlParameter[] {
                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()) ,
                                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId.ToString()),
                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString())
                               })).ToList();
                    return new JsonResult(ddlDetail);
                }
                //3 Adhoc from drop down
                else if (array.FirstAid == "3") //Adhoc
                {
                    // The ad hoc list is loaded from SP_MM_Procurement_32358, still run as
                    // CommandType.Text.
                    string sqlQuery = SP_MM_Procurement_32358;

                    var ddlDetail = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                               new Microsoft.Data.SqlClient.SqlParameter[] {
                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()) ,
                                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId.ToString()),
                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString())
                               })).ToList();
                    return new JsonResult(ddlDetail);
                }
                //4 All from drop down
                else
                {
                    // The client receives an empty string rather than an empty array here and on
                    // error, so it must handle both shapes.
                    return new JsonResult("");
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); return new JsonResult(""); }
        }

        /// <summary>
        /// Reloads the sub group list for the main group id in the JSON body. An id of 0 or less
        /// returns an empty-string JSON, as does any error inside the try. The body is parsed
        /// before the try, so malformed JSON throws out of the handler.
        /// </summary>
        public async Task<JsonResult> OnPostChangeMainGroupDropDown([FromBody] object Obj)
        {
            dynamic array = JObject.Parse(Obj.ToString());
            try
            {

                if (array.MainGroup > 0)
                {
                    string sqlQuery = PRC_QRY_13773;

                    var ddlSubGroup = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                                   new Microsoft.Data.SqlClient.SqlParameter[] {
                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()) ,
                                    clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.BigInt,array.MainGroup.ToString()) ,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString())
                               })).ToList();

                    return new JsonResult(ddlSubGroup);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); return new JsonResult(""); }
        }

        /// <summary>
        /// Resolves an item by code or title within the session organisation, store location and
        /// location. It returns Id, ItemCode and ItemTitle on a match, and 0 when both inputs are
        /// null, nothing matches, or the lookup throws.
        /// </summary>
        public async Task<IActionResult> OnGetItemCode(string ItemCode, string ItemTitle)
        {
            try
            {
                // Only when both are null does it return early. If one is given, the other is
                // replaced by an empty string; for example, code "A1" with no title searches with
                // title "".
                if (ItemCode == null && ItemTitle == null) return new JsonResult(0);
                StockTransferRequestDetail stockitemdata = new StockTransferRequestDetail();
                stockitemdata = await stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode ?? "", ItemTitle ?? "", SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                if (stockitemdata != null)
                {
                    return new JsonResult(new { Id = stockitemdata.Id, ItemCode = stockitemdata.ItemCode, ItemTitle = stockitemdata.ItemTitle });
                }
                else
                {
                    return new JsonResult(0);
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); return new JsonResult(0); }
        }
    }
}
