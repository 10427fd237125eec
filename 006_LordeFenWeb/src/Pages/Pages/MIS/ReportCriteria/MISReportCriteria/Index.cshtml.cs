/*
 * Serves a Razor page where a user picks an MIS report, a date range and filters, then fetches the
 * report as JSON. OnGet fills the report, view-mode, target-group and contractor drop-downs and
 * sets both dates to now. When the report choice changes, OnPostChangeddlReportType returns store
 * locations as filter options for report 10099. OnGetProcessRequest builds a ReportDetail through
 * GetReportDetail and GetParameters, passes it to CommonFunction.GetReportDetail, writes an audit
 * entry and returns the result string. GetParameters calls stringbuilder to fill the two builder
 * fields with header text before it reads them into the last two parameters.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Net;
using System.Text;

namespace LordeFen.Web.Pages.Pages.MIS.ReportCriteria.MISReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        #region #Properties

        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options. clConnObj, commonFunction and SecurityServiceClient all build their connections
        /// from this value.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Read only by LoadContractorDropDown, which stores the contractor list in it per
        /// organisation and location.
        /// </summary>
        private readonly LordeFen.Core.Framework.BaseFrameworkBE.ICache Cache;
        public string ScreenName { get; set; }

        [BindProperty]
        public int Report { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public int PaticipantType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        /// <summary>
        /// The display format shows this value as day/month/year. OnGet sets it to the current date
        /// and time.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlTargetGroup { get; set; }

        [BindProperty]
        public int TargetGroup { get; set; }

        [BindProperty]
        public int Filter { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }

        /// <summary>
        /// Several of these bound ids are read by GetParameters. On the GET handler they keep their
        /// default 0, because [BindProperty] binds only on non-GET requests unless SupportsGet is
        /// set.
        /// </summary>
        [BindProperty]
        public int EmployeeTypeGroup { get; set; }

        [BindProperty]
        public int EmployeeType { get; set; }

        [BindProperty]
        public int EmployeeSubType { get; set; }

        [BindProperty]
        public int Function { get; set; }

        [BindProperty]
        public int DepartmentGroup { get; set; }

        [BindProperty]
        public int Department { get; set; }

        [BindProperty]
        public int Grade { get; set; }

        [BindProperty]
        public int Designation { get; set; }

        [BindProperty]
        public int JobTitle { get; set; }

        [BindProperty]
        public int Company { get; set; }

        [BindProperty]
        public int EmployeeGroup { get; set; }

        [BindProperty]
        public int Contractor { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }

        [BindProperty]
        public string AgeFrom { get; set; }

        [BindProperty]
        public string AgeTo { get; set; }

        [BindProperty]
        public int Gender { get; set; }

        [BindProperty]
        public int Status { get; set; }

        [BindProperty]
        public int CaseCause { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlContractor { get; set; }


        public IConfiguration Configuration { get; }

        /// <summary>
        /// Each access creates a new clConn, so every query in this page uses its own instance
        /// built from strConnectionString.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString);  }
        }

        /// <summary>
        /// A new CommonFunction is created on each access. OnGetProcessRequest uses it to turn the
        /// ReportDetail into the result string.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        /// <summary>
        /// A new SecurityDB is created on each access. LoadReportDropDown uses it to read the
        /// reports the user may see.
        /// </summary>
        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB SecurityServiceClient
        {
            get { return new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(this.strConnectionString); }
        }

        private readonly StringBuilder builder1 = new StringBuilder();

        private readonly StringBuilder builder2 = new StringBuilder();

        /// <summary>
        /// Report ids that the handlers compare with the selected report value.
        /// </summary>
        private static class MISReportCriteria
        {
            public enum Report
            {
                MISReport = 10099,
                ExamiantionAnalysis = 10100,
                /// <summary>
                /// Has no explicit value, so it takes the previous value plus one, 10101. Only
                /// MISReport and OpdAnalysis are checked by the handlers.
                /// </summary>
                WellEmployee,
                OpdAnalysis = 10102
            }
        }

        #endregion

        #region #Constructor

        /// <summary>
        /// Any exception is logged and swallowed, so the page model is still created. If an early
        /// step throws, the later steps are skipped; for example, a failure in SetScreenTitle
        /// leaves Configuration and Cache null.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, LordeFen.Core.Framework.BaseFrameworkBE.ICache cache)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = this.getconnectionstring(configuration);
                this.ScreenName = this.SetScreenTitle(MISScreenId.Report.MISReport, this.strConnectionString);
                this.Configuration = configuration;
                this.Cache = cache;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// On failure the error is logged and an empty list is returned, so the page still renders
        /// without reports.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            var Result = new List<SelectListItem>();
            List<ReportDetail> lstReports = new List<ReportDetail>();
            try
            {
                // Reads the reports in the MIS report group that the signed-in user is allowed to
                // see. Each one becomes an unselected item with its Id as the value.
                lstReports = SecurityServiceClient.GetReportDropDownData(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, (int)LordeFen.Core.Framework.DatabaseBE.ReportGroup.MISReport);
                List<SelectListItem> lstselectitem = lstReports.ConvertAll(p => new SelectListItem()
                {
                    Text = p.Name.ToString(),
                    Value = p.Id.ToString(),
                    Selected = false
                });
                return lstselectitem;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        private async Task<List<SelectListItem>> LoadTargetGroupDropDown()
        {
            List<SelectListItem> _selectListItems = new List<SelectListItem>();
            try
            {
                // The union adds a row with value 0 and text 'Select' as a placeholder beside the
                // organisation's non-deleted target groups.
                string queryString = @"Select 0 As Value, 'Select' As Text Union Select Id As Value, [Name] As Text From [sConfig].[ConfigureTargetGroup] Where IsDeleted = 0 and _OrgId = @rOrgId";
                IEnumerable<SelectListItem> lstselectitem = await clConnObj.ExecuteSQLAsync<SelectListItem>(queryString, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                );
                // This cast needs the returned sequence to be a List. Otherwise the exception is
                // logged and the empty list made at the start is returned.
                _selectListItems = (List<SelectListItem>)lstselectitem;
                return _selectListItems;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _selectListItems;
        }

        /// <summary>
        /// Gets the fixed view-mode choices from StaticDataHelper and does no database work.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            List<SelectListItem> ddlReportViewMode = staticDataHelper.FillReportViewModeDropDownList();
            return ddlReportViewMode;
        }

        /// <summary>
        /// Fills the four drop-down lists and the default dates in order. Any exception is logged,
        /// so a failure leaves the later lists null.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                this.ddlReportViewMode = this.LoadReportViewModeDropDownList();
                this.ddlReport = LoadReportDropDown();
                this.ddlTargetGroup = await LoadTargetGroupDropDown();
                this.ddlContractor = await this.LoadContractorDropDown();
                this.FromDate = DateTime.Now;
                this.ToDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Called with a JSON body that has a Report field, when the report drop-down changes. It
        /// returns the filter choices for that report.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlReportType([FromBody] Object Obj)
        {
            // The parsed object is dynamic, so data.Report is compared at run time against the
            // integer enum values.
            dynamic data = JObject.Parse(Obj.ToString());
            try
            {
                if (data.Report > 0)
                {
                    // The OPD analysis report (10102) has no extra filter, so it gets an empty
                    // JSON string.
                    if (data.Report == (int)MISReportCriteria.Report.OpdAnalysis)
                    {
                        return new JsonResult("");
                    }
                    if (data.Report == (int)MISReportCriteria.Report.MISReport)
                    {
                        // The filter choices are the store locations of the user's location, plus
                        // a 'Select' row with value 0. The chosen id comes back as Filter and
                        // becomes @rStoreLocationId.
                        string queryString = @"Select 0 as Value, 'Select' as Text Union Select Id as Value, Name as Text from [sConfig].[StoreLocation] where IsObsolete = 0 and LocationId = @rLocationId";
                        IEnumerable<SelectListItem> lstddlFilter = await clConnObj.ExecuteSQLAsync<SelectListItem>(queryString, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));
                        return new JsonResult(lstddlFilter);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached for zero or negative ids, for report ids other than the two handled, and
            // after a logged exception.
            return new JsonResult("");
        }

        /// <summary>
        /// A GET handler that takes the criteria as query values. It builds the report request, has
        /// CommonFunction produce the result, then records an audit entry. The audit call runs only
        /// after the result has been produced.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode, string FromDate, string ToDate, int Filter,
     int TargetGroup, int Contractor, string ContractorName)
        {
            ReportDetail reportDetailData = new ReportDetail();
            // Fills reportDetailData in place. For a report id other than 10099 or 10102, it sets
            // only Id, StoreLocationId and an empty SProc list.
            GetReportDetail(reportDetailData, Report, FromDate, ToDate, Filter, TargetGroup, Contractor, ContractorName);
            reportDetailData.ViewMode = ViewMode;
            // The report id is passed again alongside the filled ReportDetail. The returned string
            // is sent back as the JSON result.
            string Result = await commonFunction.GetReportDetail(reportDetailData, Report);
            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                524, "View Report", 0, "View Report", 3, 2023);
            return new JsonResult(Result);
        }

        /// <summary>
        /// Chooses the stored procedure, dataset name and dataset type for the report. Both handled
        /// reports are PDF, portrait, and printed by the current user. Exceptions are logged and
        /// leave the object partly filled.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int Report, string FromDate, string ToDate, int Filter, int TargetGroupId, int ContractorId, string ContractorName)
        {
            try
            {
                reportDetailData.Id = Report;
                reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                ReportSProc sproc = new ReportSProc();
                reportDetailData.SProc = new List<ReportSProc>();
                // Report 10099 runs [sExamination].[pRptSummary] into the SummaryReport dataset.
                if (Report == (int)MISReportCriteria.Report.MISReport)
                {
                    reportDetailData.DataSetName = "SummaryReport";
                    sproc.Name = @"[sExamination].[pRptSummary]";
                    sproc.TableName = @"pRptSummary";
                    sproc.Parameters = GetParameters(Report, FromDate, ToDate, Filter, TargetGroupId, ContractorId, ContractorName);
                    reportDetailData.SProc.Add(sproc);
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MIS.SummaryReport);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                }
                else if (Report == (int)MISReportCriteria.Report.OpdAnalysis)
                {
                    reportDetailData.DataSetName = "OpdAnalysis";
                    sproc.Name = @"[sExamination].[pRptOPDAnalysis]";
                    sproc.TableName = @"pRptOPDAnalysis";
                    sproc.Parameters = GetParameters(Report, FromDate, ToDate, Filter, TargetGroupId, ContractorId, ContractorName);
                    reportDetailData.SProc.Add(sproc);
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MIS.OpdAnalysis);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds the stored-procedure parameters in a fixed order: ids first, then the optional
        /// dates, then organisation, location and the two header texts. The date parameters are
        /// left out when their argument is null.
        /// </summary>
        private List<ReportParameter> GetParameters(int Report, string FromDate, string ToDate, int Filter, int TargetGroupId = 0, int ContractorId = 0, string ContractorName = "")
        {
            List<ReportParameter> paramList = new List<ReportParameter>();
            ReportParameter param = null;
            param = new ReportParameter();
            param.Name = "@rReportId";
            param.Value = Report;
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rStoreLocationId";
            // Only the summary report takes its store location from the Filter argument. For
            // example, Filter 5 gives 5 and Filter -1 gives 0, while report 10102 always uses the
            // session's StoreLocationId.
            if (Report == (int)MISReportCriteria.Report.MISReport)
            {
                if (Filter > 0)
                {
                    param.Value = Filter;
                }
                else
                {
                    param.Value = 0;
                }
            }
            else
            {
                param.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rEmployeeCode";
            param.Value = "";
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rParticipantTypeId";
            // Zero or negative maps to 0; any positive value is passed through.
            if (this.PaticipantType <= 0)
            {
                param.Value = 0;
            }
            else
            {
                param.Value = this.PaticipantType;
            }
            param.Type = DbType.String;
            paramList.Add(param);
            param = new ReportParameter();

            // This block and the similar ones below it set 0 when the bound id is zero or
            // negative.
            param.Name = "@rCaseCauseId";
            if (this.CaseCause <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rFunctionId";
            if (this.Function <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rDepartmentGroupId";
            if (this.DepartmentGroup <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rDepartmentId";
            if (this.Department <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rGradeId";
            if (this.Grade <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rDesignationId";
            if (this.Designation <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rJobTitleId";
            if (this.JobTitle <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rEmployeeTypeId";
            if (this.EmployeeType <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rCompanyId";
            if (this.Company <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);


            // Contractor and target group come from the handler arguments as strings, not from the
            // bound properties.
            param = new ReportParameter();
            param.Name = "@rContractorId";
            param.Value = ContractorId.ToString();
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rGenderId";
            if (this.Gender <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rStatusId";
            if (this.Status <= 0)
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rAgeFrom";
            param.Value = "";
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rAgeTo";
            param.Value = "";
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rTargetGroupId";
            param.Value = TargetGroupId.ToString();
            param.Type = DbType.String;
            paramList.Add(param);

            // The null checks decide whether each date is sent. For example, FromDate "05/03/2024"
            // is parsed with the current culture and written in year, month, day order.
            if (FromDate != null)
            {
                param = new ReportParameter();
                param.Name = "@rFromDate";
                param.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                param.Type = DbType.DateTime;
                paramList.Add(param);
            }

            if (ToDate != null)
            {
                param = new ReportParameter();
                param.Name = "@rToDate";
                param.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                param.Type = DbType.DateTime;
                paramList.Add(param);
            }

            param = new ReportParameter();
            param.Name = "@rOrgId";
            param.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rLocationId";
            param.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;
            param.Type = DbType.String;
            paramList.Add(param);

            // Called for its side effect of filling builder1 and builder2. The two reads below
            // depend on it running first.
            StringBuilder filters = stringbuilder(FromDate, ToDate, ContractorName);

            param = new ReportParameter();
            param.Name = "@rBuilder1";
            param.Value = builder1.ToString();
            param.Type = DbType.String;
            paramList.Add(param);

            param = new ReportParameter();
            param.Name = "@rBuilder2";
            param.Value = builder2.ToString();
            param.Type = DbType.String;
            paramList.Add(param);


            return paramList;
        }

        /// <summary>
        /// Splits the active filters between the two builders in turn as HTML lines. For example,
        /// with Filter set, both dates given and no contractor: Filter goes to builder1, From Date
        /// to builder2 and To Date to builder1.
        /// </summary>
        private StringBuilder stringbuilder(string FromDate, string ToDate, string ContractorName)
        {
            int loopCount = 0;
            if (this.Filter > 0)
            {
                loopCount += 1;
                // An odd count sends the line to builder1 and an even count to builder2, so the
                // two columns stay balanced.
                if (loopCount % 2 != 0)
                {
                    builder1.Append("<b>Filter : </b>" + this.Filter + "<br>");
                }
                else
                {
                    builder2.Append("<b>Filter : </b>" + this.Filter + "<br>");
                }
            }
            if(!string.IsNullOrEmpty(FromDate))
            {
                loopCount += 1;
                if (loopCount % 2 != 0)
                {
                    // The date and contractor texts come from request values, so they are
                    // HTML-encoded before being placed in the markup.
                    builder1.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                }
            }

            if (!string.IsNullOrEmpty(ToDate))
            {
                loopCount += 1;
                if (loopCount % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                }
            }
            if (!string.IsNullOrEmpty(ContractorName))
            {
                loopCount += 1;
                if (loopCount % 2 != 0)
                {
                    builder1.Append("<b>Contractor : </b>" + WebUtility.HtmlEncode(ContractorName) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Contractor : </b>" + WebUtility.HtmlEncode(ContractorName) + "<br>");
                }
            }
            // Returns builder1 itself, so the caller gets the same instance that the field holds.
            return builder1;
        }

        /// <summary>
        /// The list starts with value 0 for 'EHS In-House', followed by the contractors of the
        /// user's organisation and location that are not obsolete.
        /// </summary>
        private async Task<List<SelectListItem>> LoadContractorDropDown()
        {
            string queryString = @"SELECT 0 as Value, 'EHS In-House' as Text Union Select Id as Value, ContractorName as Text From [sConfig].[Contractor] where _OrgId = @rOrgId and IsObsolete = @rIsObsolete and LocationId = @rLocationId";
            // Results are cached under a key built from the organisation and location ids. Later loads for
            // the same organisation and location reuse the cached list instead of querying again. Value 0 is
            // the "EHS In-House" entry, not a "none selected" placeholder.
            var SelectListItem = await Cache.GetOrAddAsync($"{LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()}_{LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()}_LoadContractorDropDown", () =>
                clConnObj.ExecuteSQLAsync<SelectListItem>(queryString, CommandType.Text,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()))
            );
            // The cached sequence is copied into a new list, so the caller gets its own list each
            // time.
            return SelectListItem.ToList();
        }
    }
}
