/*
 * Razor page model for the MIS examination report screen. On GET it parses the ColumnIds query
 * value and checks that the user is authorized. The refType query value then picks one of four
 * report requests to the ws_ExaminationReports procedure: dashboard chart, table, PDF listing or
 * Excel listing. Each request returns a DataSet that is kept in HealthIndexResult and wrapped as
 * JSON on a local ComplexObject. Afterwards it reads and clears the paging values in TempData,
 * loads the health index report and hands the page query value to RedirectPage. Any exception
 * sends the user to the error log page.
 */
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework;
using LordeFen.Web;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class MisExaminationReport : MasterPageModel
    {
        /// <summary>
        /// Stored from the injected host environment.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Resolved once in the constructor from the MISExaminationDashboard screen id.
        /// </summary>
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// The constructor assigns this from getconnectionstring(configuration), not from the
        /// injected options that go to the base class. Every clConn built by clConnObj uses this
        /// value.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Overwritten by whichever refType branch runs. When refType matches none of the four
        /// values, it is not set by OnGet.
        /// </summary>
        public DataSet HealthIndexResult { get; set; }
        /// <summary>
        /// Reset to a new, empty DataSet on each authorized GET, before the report is loaded.
        /// </summary>
        public DataSet DiagnosisResult { get; set; }

        /// <summary>
        /// Recreated as a new GetPhotoList on each authorized GET.
        /// </summary>
        public GetPhotoList BindPhotoList { get; set; }

        /// <summary>
        /// Holds the integer ids parsed from the ColumnIds query value. The refType branches loop
        /// over this list while sending the raw query string to the procedure.
        /// </summary>
        public List<int> ColumnIds { get; set; } = new List<int>();
        public string RoundGroupName { get; set; }
        public string SubLocationName { get; set; }
        /// <summary>
        /// Runs per request. The base class receives the accessor and the injected connection
        /// options, and this class then keeps its own configuration-derived connection options.
        /// </summary>
        public MisExaminationReport(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Environment = _environment;
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.Examination.MISExaminationDashboard, _strConnectionString);
            Configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
        }

        /// <summary>
        /// Builds a new clConn on every read, so each command object created in OnGet gets its own
        /// connection wrapper.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn((strConnectionString)); }
        }

        /// <summary>
        /// Only one refType branch can run per request, because each branch compares refType with a
        /// different literal. Every branch also needs a non-empty ColumnIds value.
        /// </summary>
        public async Task<IActionResult> OnGet()
        {
            // Local holder for the JSON results (param4 for the chart, param for the other
            // branches) and for the access-denied message. It is discarded when the method ends.
            ComplexObject clconnObj = new ComplexObject();
            try
            {
                // Parsed before the authorization check, so ColumnIds is filled even when access
                // is then denied.
                ColumnIds = ParseColumnIds(HttpContext.Request.Query["ColumnIds"]);
                // All five conditions must hold, checked left to right. ConnectSession is only
                // reached, with the report API route, after the session and both authorization
                // flags pass.
                if (UserSession != null && APISession != null && IsTramsactionAuthorized && IsAuthorizedToViewNavigation && ConnectSession(ApiRouteConstants.GetDSReportFromAPI))
                {
                    clconnObj = new ComplexObject();                    
                    // Chart branch: asks the procedure for Index_DashboardChart data and stores
                    // the JSON in param4, not param.
                    if (Request.Query["ColumnIds"].ToString() != "" && Request.Query["refType"] == "IndexPage") //  DB Value query["ColumnIds"]
                    {
                        DataSet ds;
                        // A missing Year converts to 0. A non-numeric Year throws a
                        // FormatException, which the catch below turns into a redirect.
                        int timeIpSetting = Convert.ToInt32(Request.Query["Year"]);

                        string health = string.Empty, columnIds = string.Empty, ExportToPDF = string.Empty, ExportToExcel = string.Empty;
                        // Both dates default to the current time and are replaced only when a
                        // custom range is supplied.
                        DateTime startDate = DateTime.Now, endDate = DateTime.Now;
                        // The query dates are used only when Year is 1 and both dates are given.
                        // For example, Year=1&StartDate=2020-01-01&EndDate=2020-03-31 sends that
                        // range, while Year=2 sends DateTime.Now for both. An unparseable date
                        // throws and leads to the error page.
                        if (Request.Query["StartDate"] != "" && Request.Query["EndDate"] != "" && timeIpSetting == 1)
                        {
                            startDate = Convert.ToDateTime(Request.Query["StartDate"]);
                            endDate = Convert.ToDateTime(Request.Query["EndDate"]);
                        }
                        if (Request.Query["health"].ToString() != "")
                            health = Request.Query["health"];
                        if (Request.Query["ColumnIds"].ToString() != "")
                            columnIds = Request.Query["ColumnIds"];
                        if (Request.Query["PDF"] != "")
                            ExportToPDF = Request.Query["PDF"];
                        if (Request.Query["Exce"] != "")
                            ExportToExcel = Request.Query["Exce"];


                        for (int i = 0; i < ColumnIds.Count; i++)
                        {
                            if (1 == 1)
                            {
                                // Only CompanyID, ColumnIds, RoundGroupIds, Year, the dates,
                                // request, page and the optional strings come from the request or
                                // session. Client, provider, week, locations, phases and worker
                                // categories are sent as zero.
                                MisExaminationDashboardCommands Filters = new MisExaminationDashboardCommands(clConnObj)
                                {
                                    CallStoreProcedure = @"ws_ExaminationReports",
                                    CompanyID = Convert.ToInt32(UserSession.CompanyID),
                                    ActionPage = "Index_DashboardChart",
                                    ColumnIds = Request.Query["ColumnIds"],
                                    ClientId = 0,
                                    TotalClients = 0,
                                    ProviderId = 0,
                                    LocationIds = "0",
                                    RoundGroupIds = Request.Query["RoundGroupIds"],
                                    ProjectPhases = "0",
                                    ExternalWorkerCategoryIds = "0",
                                    Year = Convert.ToInt32(Request.Query["Year"]),
                                    Week = 0,
                                    StartDate = startDate,
                                    EndDate = endDate,
                                    RepCode = Request.Query["request"],
                                    ParamName = Request.Query["request"],
                                    ReportName = Request.Query["page"],
                                    AssessmentHiFormName = "",
                                    REPsp = "",
                                    ExportToPDF = health,
                                    ExportToExcel = ExportToExcel,
                                    PageName = "",
                                    searchTerm = ""
                                };
                                // Runs the procedure with the Index_DashboardChart action and
                                // keeps the resulting DataSet in the page property for rendering.
                                ds = Filters.GetMisExamReportGraphData();
                                HealthIndexResult = ds;
                                // The DataSet is wrapped in a JsonResult and passed through Json
                                // before being stored on the local holder.
                                JsonResult ResultData = new JsonResult(ds);
                                clconnObj.param4 = Json(ResultData);
                            }
                        }
                    }
                    // Table branch: same inputs as the chart branch, but with the Index_Dashboard
                    // action, and the JSON goes into param.
                    if (Request.Query["ColumnIds"].ToString() != "" && Request.Query["refType"] == "Table") //  DB Value query["ColumnIds"]
                    {
                        int timeIpSetting = Convert.ToInt32(Request.Query["Year"]);

                        string health = string.Empty, columnIds = string.Empty, ExportToPDF = string.Empty, ExportToExcel = string.Empty;
                        DateTime startDate = DateTime.Now, endDate = DateTime.Now;
                        // Same date rule as the chart branch: a custom range applies only when
                        // Year is 1 and both dates are present.
                        if (Request.Query["StartDate"] != "" && Request.Query["EndDate"] != "" && timeIpSetting == 1)
                        {
                            startDate = Convert.ToDateTime(Request.Query["StartDate"]);
                            endDate = Convert.ToDateTime(Request.Query["EndDate"]);
                        }
                        if (Request.Query["health"].ToString() != "")
                            health = Request.Query["health"];
                        if (Request.Query["ColumnIds"].ToString() != "")
                            columnIds = Request.Query["ColumnIds"];
                        if (Request.Query["PDF"] != "")
                            ExportToPDF = Request.Query["PDF"];
                        if (Request.Query["Exce"] != "")
                            ExportToExcel = Request.Query["Exce"];


                        for (int i = 0; i < ColumnIds.Count; i++)
                        {
                            if (1 == 1)
                            {
                                // Same filter set as the chart request. Only ActionPage differs.
                                MisExaminationDashboardCommands Filters = new MisExaminationDashboardCommands(clConnObj)
                                {
                                    CallStoreProcedure = @"ws_ExaminationReports",
                                    CompanyID = Convert.ToInt32(UserSession.CompanyID),
                                    ActionPage = "Index_Dashboard",
                                    ColumnIds = Request.Query["ColumnIds"],
                                    ClientId = 0,
                                    TotalClients = 0,
                                    ProviderId = 0,
                                    LocationIds = "0",
                                    RoundGroupIds = Request.Query["RoundGroupIds"],
                                    ProjectPhases = "0",
                                    ExternalWorkerCategoryIds = "0",
                                    Year = Convert.ToInt32(Request.Query["Year"]),
                                    Week = 0,
                                    StartDate = startDate,
                                    EndDate = endDate,
                                    RepCode = Request.Query["request"],
                                    ParamName = Request.Query["request"],
                                    ReportName = Request.Query["page"],
                                    AssessmentHiFormName = "",
                                    REPsp = "",
                                    ExportToPDF = health,
                                    ExportToExcel = ExportToExcel,
                                    PageName = "",
                                    searchTerm = ""
                                };
                                // The table data replaces HealthIndexResult and is also wrapped as
                                // JSON in param.
                                HealthIndexResult = Filters.GetMisExamReportGraphData();
                                JsonResult ResultData = new JsonResult(HealthIndexResult);
                                clconnObj.param = Json(ResultData);
                            }
                        }
                    }

                    // PDF export branch: same filters, sent with the PDF_Listing action.
                    if (Request.Query["ColumnIds"].ToString() != "" && Request.Query["refType"] == "ExportPDF") //  DB Value query["ColumnIds"]
                    {
                        int timeIpSetting = Convert.ToInt32(Request.Query["Year"]);

                        string health = string.Empty, columnIds = string.Empty, ExportToPDF = string.Empty, ExportToExcel = string.Empty;
                        DateTime startDate = DateTime.Now, endDate = DateTime.Now;
                        // Same custom-range rule as the other branches.
                        if (Request.Query["StartDate"] != "" && Request.Query["EndDate"] != "" && timeIpSetting == 1)
                        {
                            startDate = Convert.ToDateTime(Request.Query["StartDate"]);
                            endDate = Convert.ToDateTime(Request.Query["EndDate"]);
                        }
                        if (Request.Query["health"].ToString() != "")
                            health = Request.Query["health"];
                        if (Request.Query["ColumnIds"].ToString() != "")
                            columnIds = Request.Query["ColumnIds"];
                        if (Request.Query["PDF"] != "")
                            ExportToPDF = Request.Query["PDF"];
                        if (Request.Query["Exce"] != "")
                            ExportToExcel = Request.Query["Exce"];


                        for (int i = 0; i < ColumnIds.Count; i++)
                        {
                            if (1 == 1)
                            {
                                // Only ActionPage differs from the table request.
                                MisExaminationDashboardCommands Filters = new MisExaminationDashboardCommands(clConnObj)
                                {
                                    CallStoreProcedure = @"ws_ExaminationReports",
                                    CompanyID = Convert.ToInt32(UserSession.CompanyID),
                                    ActionPage = "PDF_Listing",
                                    ColumnIds = Request.Query["ColumnIds"],
                                    ClientId = 0,
                                    TotalClients = 0,
                                    ProviderId = 0,
                                    LocationIds = "0",
                                    RoundGroupIds = Request.Query["RoundGroupIds"],
                                    ProjectPhases = "0",
                                    ExternalWorkerCategoryIds = "0",
                                    Year = Convert.ToInt32(Request.Query["Year"]),
                                    Week = 0,
                                    StartDate = startDate,
                                    EndDate = endDate,
                                    RepCode = Request.Query["request"],
                                    ParamName = Request.Query["request"],
                                    ReportName = Request.Query["page"],
                                    AssessmentHiFormName = "",
                                    REPsp = "",
                                    ExportToPDF = health,
                                    ExportToExcel = ExportToExcel,
                                    PageName = "",
                                    searchTerm = ""
                                };
                                // The listing for PDF export is kept in HealthIndexResult and in
                                // param.
                                HealthIndexResult = Filters.GetMisExamReportGraphData();

                                JsonResult ResultData = new JsonResult(HealthIndexResult);
                                clconnObj.param = Json(ResultData);
                            }
                        }
                    }
                    // Excel export branch: same filters, sent with the EXCEL_Listing action.
                    if (Request.Query["ColumnIds"].ToString() != "" && Request.Query["refType"] == "ExportExcel") //  DB Value query["ColumnIds"]
                    {
                        int timeIpSetting = Convert.ToInt32(Request.Query["Year"]);

                        string health = string.Empty, columnIds = string.Empty, ExportToPDF = string.Empty, ExportToExcel = string.Empty;
                        DateTime startDate = DateTime.Now, endDate = DateTime.Now;
                        // Same custom-range rule as the other branches.
                        if (Request.Query["StartDate"] != "" && Request.Query["EndDate"] != "" && timeIpSetting == 1)
                        {
                            startDate = Convert.ToDateTime(Request.Query["StartDate"]);
                            endDate = Convert.ToDateTime(Request.Query["EndDate"]);
                        }
                        if (Request.Query["health"].ToString() != "")
                            health = Request.Query["health"];
                        if (Request.Query["ColumnIds"].ToString() != "")
                            columnIds = Request.Query["ColumnIds"];
                        if (Request.Query["PDF"] != "")
                            ExportToPDF = Request.Query["PDF"];
                        if (Request.Query["Exce"] != "")
                            ExportToExcel = Request.Query["Exce"];

                        for (int i = 0; i < ColumnIds.Count; i++)
                        {
                            if (1 == 1)
                            {
                                // Only ActionPage differs from the PDF request.
                                MisExaminationDashboardCommands Filters = new MisExaminationDashboardCommands(clConnObj)
                                {
                                    CallStoreProcedure = @"ws_ExaminationReports",
                                    CompanyID = Convert.ToInt32(UserSession.CompanyID),
                                    ActionPage = "EXCEL_Listing",
                                    ColumnIds = Request.Query["ColumnIds"],
                                    ClientId = 0,
                                    TotalClients = 0,
                                    ProviderId = 0,
                                    LocationIds = "0",
                                    RoundGroupIds = Request.Query["RoundGroupIds"],
                                    ProjectPhases = "0",
                                    ExternalWorkerCategoryIds = "0",
                                    Year = Convert.ToInt32(Request.Query["Year"]),
                                    Week = 0,
                                    StartDate = startDate,
                                    EndDate = endDate,
                                    RepCode = Request.Query["request"],
                                    ParamName = Request.Query["request"],
                                    ReportName = Request.Query["page"],
                                    AssessmentHiFormName = "",
                                    REPsp = "",
                                    ExportToPDF = health,
                                    ExportToExcel = ExportToExcel,
                                    PageName = "",
                                    searchTerm = ""
                                };
                                // The listing for Excel export is kept in HealthIndexResult and in
                                // param.
                                HealthIndexResult = Filters.GetMisExamReportGraphData();
                                JsonResult ResultData = new JsonResult(HealthIndexResult);
                                clconnObj.param = Json(ResultData);
                            }
                        }
                    }

                    // These locals start as placeholder objects and stay that way unless TempData
                    // holds the saved paging values.
                    object Type = new object();
                    object LocationIdsQuery = new object();
                    object ProjectPhasesQuery = new object();
                    object ExternalWorkerCategoryIdsQuery = new object();
                    object RoundGroupIdsQuery = new object();
                    int PageNo = 0;
                    // The check needs Param1 to Param3 and ParamPageNo to be present. Param4 and
                    // Param5 are read without a check and may be null.
                    if (TempData["Param1"] != null && TempData["Param2"] != null && TempData["Param3"] != null && TempData["ParamPageNo"] != null)
                    {
                        Type = TempData["Param1"];
                        LocationIdsQuery = TempData["Param2"];
                        ProjectPhasesQuery = TempData["Param3"];
                        ExternalWorkerCategoryIdsQuery = TempData["Param4"];
                        RoundGroupIdsQuery = TempData["Param5"];

                        // Convert.ToInt32 on the stored page number. A value that cannot convert
                        // throws and leads to the error page.
                        PageNo = Convert.ToInt32(TempData["ParamPageNo"]);
                        // Each key is set to null after it is read, so the same values are not
                        // picked up again on a later request.
                        TempData["Param1"] = null;
                        TempData["Param2"] = null;
                        TempData["Param3"] = null;
                        TempData["Param4"] = null;
                        TempData["Param5"] = null;
                        TempData["ParamPageNo"] = null;
                    }
                    DiagnosisResult = new DataSet();
                    // Null when the page key is absent from the query.
                    string managePage = Request.Query["page"];
                    BindPhotoList = new GetPhotoList();
                        // Skipped only when page is PDFReport and request is empty. For example,
                        // page=PDFReport&request= skips the call, page=PDFReport&request=X calls
                        // it, and a missing page calls it.
                        if (managePage != "PDFReport" || Request.Query["request"] != "")
                            LoadHealthIndexReport(Request.Query["request"], 0);

                        // The value returned by RedirectPage is not used. The method goes on to
                        // return Page().
                        if (managePage != "")
                            RedirectPage(managePage);

                    return Page();

                }
                else
                {
                    // On failed authorization the message is stored on the local holder, and the
                    // page is still rendered without report data.
                    clconnObj.ErrorMessage = AccessDenied();
                }        
                return Page();
            }
            catch (Exception e)
            {
                // Catches every exception from the branches above, including conversion errors
                // from bad Year, date or page-number values, and sends the user to the error log
                // page.
                return RedirectToPage("/Account/ErrorLogs");
            }
            finally
            {
                // Clears the local reference whether the method returns normally or through the
                // catch.
                clconnObj = null;
            }
        }

        /// <summary>
        /// Splits on commas, trims each part and keeps only the parts that parse as int. For
        /// example, "3, x,7," gives [3, 7]. Null or empty input gives an empty list, and no
        /// exception is thrown for bad parts.
        /// </summary>
        private List<int> ParseColumnIds(string columnIdsStr)
        {
            var ids = new List<int>();
            if (!string.IsNullOrEmpty(columnIdsStr))
            {
                var parts = columnIdsStr.Split(',');
                foreach (var part in parts)
                {
                    if (int.TryParse(part.Trim(), out int id))
                    {
                        ids.Add(id);
                    }
                }
            }
            return ids;
        }
    }
}
