/*
 * Serves a Razor page where the user picks a claim analysis report, a date range and an optional
 * policy number, and then requests the report through a handler that returns JSON. OnGet fills the
 * report and view-mode dropdowns and sets both dates to the current time. OnGetProcessRequest
 * fills a ReportDetail through GetReportDetail, which names the stored procedure and attaches the
 * parameters from GetParameters. It then passes that detail to CommonFunction.GetReportDetail and
 * writes an audit entry before returning the result string. The screen title and print permission
 * are resolved once, in the constructor.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Support.Claim.ClaimAnalysisReportCriteria
{
    /// <summary>
    /// Page model for the claim analysis criteria screen; the injected accessor and connection
    /// options are handed to MasterPageModel through the base constructor.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Service Proxy

        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), so the injected options
        /// reach only the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Builds a new SecurityDB on every access from the current connection options.
        /// </summary>
        private SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        /// <summary>
        /// Builds a new CommonFunction on every access; it reads both strConnectionString and
        /// Configuration, which are set only in the constructor.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }

        #endregion

        #region "Properties"

        public string ScreenName { get; set; }
        /// <summary>
        /// True only when the user holds Print permission on the claim analysis task; it stays
        /// false if the constructor fails before GetPermission runs.
        /// </summary>
        public bool AllowPrint { get; set; }
        public readonly IConfiguration Configuration;

        #endregion

        #region Bind Properties

        /// <summary>
        /// Shown and edited as dd/MM/yyyy; OnGet sets it to the current date and time.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public string ReportId { get; set; }

        [BindProperty]
        public string PolicyNumber { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        
        [BindProperty]
        public int Id { get; set; }
        
        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Order matters: the connection options must be set before SetScreenTitle uses them. Any
        /// exception is logged and swallowed, so a failing title lookup leaves Configuration null
        /// and skips GetPermission.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.Other.ClaimAnalysis, strConnectionString);
                Configuration = configuration;
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// A failed permission lookup is logged and leaves AllowPrint unchanged.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowPrint = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.ClaimAnalysis, PermissionType.Print);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        #endregion

        #region "Methods"

        /// <summary>
        /// Both dates start at now, so the first range covers a single day.
        /// </summary>
        public void OnGet()
        {
            ddlReport = LoadReportDropDown();
            ddlReportViewMode = LoadReportViewModeDropDownList();
            FromDate = DateTime.Now;
            ToDate = DateTime.Now;
        }

        /// <summary>
        /// View mode choices come from StaticDataHelper rather than from SecurityDB.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper objStaticDataHelper = new StaticDataHelper();
            return objStaticDataHelper.FillReportViewModeDropDownList();
        }

        #region "Report"

        /// <summary>
        /// Razor Pages routes GET requests with handler=ProcessRequest here. The view mode comes
        /// from the user setting sCommon.IsShowReportInPDF: "true" in any letter case selects PDF,
        /// while "false" or null selects Screen. Any other text makes Convert.ToBoolean throw
        /// before the report is requested.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(String FromDate, String ToDate, String PolicyNumber, int ReportId, string ViewMode)
        {
            ReportDetail _reportDetailData = new ReportDetail();
            GetReportDetail(FromDate, ToDate, PolicyNumber, ReportId, _reportDetailData);
            bool temp = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if(temp == true)
            {
                _reportDetailData.ViewMode = "PDF";
            }
            else
            {
                _reportDetailData.ViewMode = "Screen";
            }
            
            // The audit entry is written only after the report call returns, so a failing report
            // leaves no audit record.
            string Result = await commonFunction.GetReportDetail(_reportDetailData, ReportId);
            // Records the view under the signed-in user's organisation, user and session ids.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, 
                                                     SecuritySession.UserProfile.UserId,
                                                     SecuritySession.UserProfile.SessionId, 
                                                     9070, 
                                                     "View Report", 
                                                     0,
                                                     "View Report",
                                                     3, 
                                                     2023, 
                                                     false, 
                                                     false, 
                                                     null);

            return new JsonResult(Result);
        }

        /// <summary>
        /// Fills the caller's ReportDetail in place and swallows errors. For example, a bad date
        /// makes GetParameters throw at the sProc.Parameters step, so SProc stays an empty list,
        /// DataSetName is set and DataSetType is not, and the caller still sends that object on.
        /// </summary>
        private void GetReportDetail(String FromDate, String ToDate, String PolicyNumber, int ReportId, ReportDetail reportDetailData)
        {
            try
            {
                reportDetailData.Id = Int32.Parse(ReportId.ToString());
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // The report runs one stored procedure; TableName repeats its name without the
                // schema and brackets.
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();
                reportDetailData.DataSetName = "ClaimAnalysis";
                sProc.Name = "[sSupport].[pRptClaimAnalysis]";
                sProc.TableName = "pRptClaimAnalysis";
                sProc.Parameters = GetParameters(FromDate, ToDate, PolicyNumber, ReportId);
                reportDetailData.SProc.Add(sProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Support.ClaimAnalysis);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public List<ReportParameter> GetParameters(String FromDate , String ToDate, String PolicyNumber, int ReportId)
        {
            List<ReportParameter> parameters = new List<ReportParameter>();
            try
            {
                ReportParameter parameter = null;

                #region Common parameter

                parameter = new ReportParameter();
                parameter.Name = "@rOrgId";
                // OrgId goes as Int32, while UserId below goes as Int64.
                parameter.Value = SecuritySession.UserProfile.OrgId;
                parameter.Type = System.Data.DbType.Int32;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rCreatedUserId";
                parameter.Value = SecuritySession.UserProfile.UserId;
                parameter.Type = System.Data.DbType.Int64;
                parameters.Add(parameter);
                #endregion

                if (!string.IsNullOrEmpty(FromDate))
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rFromDate";
                    // Dates are parsed with the current culture and re-sent as yyyy/MM/dd text.
                    // Unparseable text throws FormatException, which the catch below logs and
                    // rethrows, so no partial list is returned.
                    parameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                    parameter.Type = System.Data.DbType.Date;
                    parameters.Add(parameter);
                }

                if (!string.IsNullOrEmpty(ToDate))
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rToDate";
                    // Converted the same way as @rFromDate; both reach the procedure typed as
                    // DbType.Date.
                    parameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                    parameter.Type = System.Data.DbType.Date;
                    parameters.Add(parameter);
                }

                if (!string.IsNullOrEmpty(PolicyNumber))
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rPolicyNumber";
                    // Sent as entered: whitespace-only text is not empty, so it still adds the
                    // parameter.
                    parameter.Value = PolicyNumber;
                    parameter.Type = System.Data.DbType.String;
                    parameters.Add(parameter);
                }

                return parameters;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return parameters;
        }

        #endregion

        #region "Dropdown"

        /// <summary>
        /// Asks SecurityDB for the current user's report entries, passing the fixed value 24. On
        /// any failure it logs the error and returns an empty list, so the dropdown renders empty
        /// and the page still loads.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> ddlreportdata = new List<SelectListItem>();
            List<ReportDetail> _reportDetailId = new List<ReportDetail>();
            try
            {
                _reportDetailId = SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 24);
                // Each entry's Name becomes the option text and its Id the option value. A null
                // Name throws here, and the catch below turns that into an empty list.
                List<SelectListItem> selectlist = _reportDetailId.ConvertAll(a =>
                {
                    return new SelectListItem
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

            return ddlreportdata;
        }

        #endregion

        #endregion
    }
}
