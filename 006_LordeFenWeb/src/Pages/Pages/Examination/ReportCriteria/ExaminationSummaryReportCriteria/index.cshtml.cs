/*
 * Backs the criteria page for the examination summary report and turns the chosen company,
 * department, date range and IsObsolete switch into a report request. The constructor resolves the
 * connection string and screen title, and OnGet fills the company and department lists from SQL
 * text looked up through mr. The ProcessRequest GET handler builds a ReportDetail through
 * GetReportDetail and GetParameters, passes it to CommonFunction.GetReportDetail, writes an audit
 * entry and returns the result as JSON. GetParameters also calls stringbuilder, which writes an
 * HTML criteria caption into the instance fields builder1 and builder2.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;
using LordeFen.Report.Datasets;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.Web.Pages;
using LordeFen.Web.Resources.Resourcefiles;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationSummaryReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration) rather than from the
        /// injected options, which go only to the base class; every helper property below builds
        /// its object from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        [BindProperty]
        public int Company { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }

        [BindProperty]
        public int Department { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }

        /// <summary>
        /// DisplayFormat only governs how the value is rendered in edit fields (day/month/year);
        /// the report handler receives its dates as separate string arguments.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Filled once in the constructor from CommonFunction.BindDropDownList, apart from
        /// ddlDepartment, which OnGet loads.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configurations { get; }

        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }


        /// <summary>
        /// Each access builds a new CommonFunction from the current Configuration, so reading it
        /// before Configuration is assigned passes null.
        /// </summary>
        public CommonFunction commonFunctions
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Returns a fresh clConn on every access, so each loader below creates one per SQL
        /// parameter plus one for the execution.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }

        /// <summary>
        /// Caption buffers filled by stringbuilder; they live as long as the page instance, and a
        /// second call on the same instance appends to the earlier text instead of replacing it.
        /// </summary>
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();

        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        /// <summary>
        /// Errors anywhere in this setup are logged and swallowed, so the model is still created
        /// but later assignments, such as _localizer, may be left unset.
        /// </summary>
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ExaminationSummaryReport, strConnectionString);
                Configuration = configuration;
                // Configuration must already be set here, since commonFunctions passes it to
                // CommonFunction; BindDropDownList is waited on synchronously through Result.
                ddlDepatmentGroup = commonFunctions.BindDropDownList().Result;
                // A missing hdnNavId query value gives 0, because Convert.ToInt32 of a null string
                // returns 0; a non-numeric value throws and skips the remaining lines.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


        }


        /// <summary>
        /// Loading the drop down company
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> LoadDropDownCompany()
        {
            // mr.Get supplies the SQL text by key; it runs as CommandType.Text with IsObsolete
            // fixed to false and the org and location ids taken from the signed-in user's session
            // profile, and each row maps straight to a SelectListItem.
            var query = mr.Get("CompanyMaster_Select");

            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                             clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));
            return result.ToList();
        }


        /// <summary>
        /// Loading the drop down Department
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> LoadDropDownDepartment()
        {
            // Same pattern as the company loader, with a different SQL key and the same three
            // parameters.
            var query = mr.Get("CompanyDepartmentMaster_Select");

            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                              clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));
            return result.ToList();
        }


        /// <summary>
        /// Departments load before companies; if a query fails, the exception is logged and the
        /// failing list and any not yet loaded stay null for the view.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlDepartment = await LoadDropDownDepartment();
                ddlCompany = await LoadDropDownCompany();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Reached as the ProcessRequest handler on a GET request, with its criteria taken from the
        /// query string as arguments. The ViewMode argument is not read, because the mode comes
        /// from configuration below.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, int Company, int Department, string FromDate, string ToDate, string ViewMode, bool IsObsolete)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, Report, Company, Department, FromDate, ToDate, IsObsolete);

            // Convert.ToBoolean gives false for a missing setting, which yields Screen mode, and
            // throws on text other than true or false, which this handler does not catch.
            bool isreportinpdf = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (isreportinpdf == true)
            { reportDetailData.ViewMode = "PDF"; }
            else
            { reportDetailData.ViewMode = "Screen"; }
            // The filled ReportDetail and the report number go to CommonFunction, and its result
            // is what the client receives as JSON.
            var Result = await this.commonFunction.GetReportDetail(reportDetailData, Report);

            // The audit entry is written only after the report call completes, tagged with the
            // session's org, user and session ids and this screen's id.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ExaminationSummaryReport, "View Report", 0, "View Report", 3, 2023, false, false);
            return new JsonResult(Result);
        }

        /// <summary>
        /// Fills the caller's ReportDetail in place with a single stored-procedure definition.
        /// IsObsolete false selects the summary report and true the date-wise one; the branches
        /// differ only in report id, dataset name, procedure, table name and dataset type. Errors
        /// are logged and swallowed, leaving the object partly filled.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int Report, int Company, int Department, string FromDate, string ToDate, bool IsObsolete)
        {
            try
            {
                if (IsObsolete == false)
                {
                    reportDetailData.Id = (int)ReportId.Examination_SummaryReport;
                    reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    reportDetailData.SProc = new List<ReportSProc>();
                    ReportSProc sProc = new ReportSProc();
                    reportDetailData.DataSetName = "ExaminationSummary";
                    sProc.Name = "[sExamination].[pRptExamination_Summary]";
                    sProc.TableName = "pRptExamination_Summary";
                    // GetParameters returns null when it fails, in which case this procedure entry
                    // carries no parameter list.
                    sProc.Parameters = GetParameters(Report, Company, Department, FromDate, ToDate, IsObsolete);
                    reportDetailData.SProc.Add(sProc);
                    reportDetailData.DataSetType = typeof(ExaminationSummary);
                    reportDetailData.ReportType = ReportType.Examination;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                }

                else
                {
                    reportDetailData.Id = (int)ReportId.Examination_SummaryReportIsObsolete;
                    reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    reportDetailData.SProc = new List<ReportSProc>();
                    ReportSProc sProc = new ReportSProc();
                    reportDetailData.DataSetName = "ExaminationSummary_DateWise";
                    sProc.Name = "[sExamination].[pRptExamination_Summary_Datewise]";
                    sProc.TableName = "pRptExamination_Summary_Datewise";
                    sProc.Parameters = GetParameters(Report, Company, Department, FromDate, ToDate, IsObsolete);
                    reportDetailData.SProc.Add(sProc);
                    reportDetailData.DataSetType = typeof(ExaminationSummary_DateWise);
                    reportDetailData.ReportType = ReportType.Examination;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds the procedure arguments in a fixed order: store location, department, company,
        /// the optional from and to dates, org id and the criteria caption. A failure is logged and
        /// yields null rather than a partial list.
        /// </summary>
        private List<ReportParameter> GetParameters(int Report, int Company, int Department, string FromDate, string ToDate, bool IsObsolete)
        {
            try
            {
                List<ReportParameter> lstparameter = new List<ReportParameter>();
                ReportParameter paramter = null;
                paramter = new ReportParameter();
                paramter.Name = "@rStoreLocationId";
                paramter.Value = SecuritySession.UserProfile.StoreLocationId;
                paramter.Type = DbType.String;
                lstparameter.Add(paramter);

                paramter = new ReportParameter();
                paramter.Name = "@rDepartmentId";
                // Any non-positive id is sent as 0, so -3 becomes 0 while 7 stays 7; company
                // follows the same rule.
                if (Department <= 0)
                {
                    paramter.Value = 0;
                }
                else
                {
                    paramter.Value = Department;
                }
                paramter.Type = DbType.String;
                lstparameter.Add(paramter);

                paramter = new ReportParameter();
                paramter.Name = "@rCompanyId";
                if (Company <= 0)
                {
                    paramter.Value = 0;
                }
                else
                {
                    paramter.Value = Company;
                }
                paramter.Type = DbType.String;
                lstparameter.Add(paramter);

                // Each date is added only when its string is not null. An empty string passes the
                // check but makes Convert.ToDateTime throw, which the catch turns into a null
                // list. Parsing uses the current culture, and the value is re-sent as yyyy/MM/dd
                // text.
                if (FromDate != null)
                {
                    paramter = new ReportParameter();
                    paramter.Name = "@rFromDate";
                    paramter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                    paramter.Type = DbType.DateTime;
                    lstparameter.Add(paramter);
                }
                if (ToDate != null)
                {
                    paramter = new ReportParameter();
                    paramter.Name = "@rToDate";
                    paramter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                    paramter.Type = DbType.DateTime;
                    lstparameter.Add(paramter);
                }

                paramter = new ReportParameter();
                paramter.Name = "@rOrgId";
                paramter.Value = SecuritySession.UserProfile.OrgId;
                paramter.Type = DbType.String;
                lstparameter.Add(paramter);

                // stringbuilder reads the page's bound properties Company, Department, FromDate
                // and ToDate, not the arguments passed to this method, and only builder1 is sent
                // as @rBuilder1.
                stringbuilder();
                paramter = new ReportParameter();
                paramter.Name = "@rBuilder1";
                paramter.Value = builder1.ToString();
                paramter.Type = DbType.String;
                lstparameter.Add(paramter);

                return lstparameter;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Alternates each present criterion between builder1 and builder2 by a running count: odd
        /// counts go to builder1 and even counts to builder2. With Department 4, Company 0, a
        /// FromDate and no ToDate, Department gets count 1 and goes to builder1, and From Date gets
        /// count 2 and goes to builder2. Raw ids are written, not names.
        /// </summary>
        private StringBuilder stringbuilder()
        {
            int builderCounter = 0;
            if (Department > 0)
            {
                builderCounter = builderCounter + 1;
                if (builderCounter % 2 != 0)
                {
                    builder1.Append("<b>Department Group : </b>" + Department.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Department Group : </b>" + Department.ToString() + "<br>");
                }
            }
            if (Company > 0)
            {
                builderCounter = builderCounter + 1;
                if (builderCounter % 2 != 0)
                {
                    builder1.Append("<b>Company : </b>" + Company.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Company : </b>" + Company.ToString() + "<br>");
                }
            }
            // ToString of a null DateTime? is an empty string, so an unset date is skipped; a set
            // date is written in the default DateTime format, not the DisplayFormat declared
            // above.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            {
                builderCounter = builderCounter + 1;
                if (builderCounter % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + FromDate.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + FromDate.ToString() + "<br>");
                }
            }

            if (!string.IsNullOrEmpty(ToDate.ToString()))
            {
                builderCounter = builderCounter + 1;
                if (builderCounter % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + ToDate.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + ToDate.ToString() + "<br>");
                }
            }

            // Returns builder1, but GetParameters ignores the return value and reads the field
            // directly.
            return builder1;
        }


    }
}
