/*
 * Lists assets through AssetListingDB for the user's store location, filtered by a date range and
 * an optional critical flag, and builds a report request over the same kind of data. The
 * constructor sets the connection settings, screen title, create permission, Configuration and
 * default dates, and commonFunction needs Configuration from that step. GET and POST run the same
 * listing query; the POST uses the posted dates and flag. OnGetProcessRequest fills a ReportDetail
 * with one stored procedure and its parameter list, passes it to CommonFunction.GetReportDetail,
 * writes an audit entry and returns the resulting string as JSON.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Report.Datasets.FinancialManagement.AssetManagement;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using System.Data;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.AssetMaintananceAlerts
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Assigned after the query string, title and permission steps, so an exception earlier in
        /// the constructor leaves it null, and commonFunction is then built with a null
        /// configuration.
        /// </summary>
        public readonly IConfiguration Configuration;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Read from the query string in the constructor; the private setter means only this class
        /// assigns it.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public bool IsCritical { get; set; }

        /// <summary>
        /// Replaced only when the listing returns a non-null list; otherwise it keeps its earlier
        /// value, including any posted one.
        /// </summary>
        [BindProperty]
        public List<AssetListing> _listAssetMaintananceAlertsObj { get; set; }

        /// <summary>
        /// Creates a new CommonFunction on every read from the stored connection settings and
        /// Configuration.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, this.Configuration);
            }
        }

        #region Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                // A value Convert.ToInt32 cannot parse throws here, and the catch below then skips
                // the title, permission, Configuration and default dates.
                this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetMaintananceAlert, strConnectionString);

                GetPermission();
                Configuration = configuration;
                // Midnight today; OnGet runs its query with these before overwriting them.
                this.FromDate = DateTime.Today;
                this.ToDate = DateTime.Today;
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }
        #endregion

        #region GetPermission
        /// <summary>
        /// Only AllowCreate is assigned; AllowEdit and AllowDelete are never set in this class and
        /// stay false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaintananceAlert, PermissionType.Create);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }
        #endregion
        public async Task OnGet()
        {
            try
            {
                // The query uses the constructor's midnight dates, and the properties are then set
                // to the current time for display.
                await GetAssetMaintananceAlertsData();
                this.FromDate = DateTime.Now;
                this.ToDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";
            }
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Uses the posted FromDate, ToDate and IsCritical, then redisplays the page with
                // the result.
                await GetAssetMaintananceAlertsData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";
            }
            return Page();
        }

        private async Task GetAssetMaintananceAlertsData()
        {
            try
            {
                // Filter object with zero or empty status, description, code and category, Group1
                // set to 2, and the store location taken from the session.
                AssetListing _assetObj = new AssetListing();
                _assetObj.StatusId = 0;
                _assetObj.AssetDescription = string.Empty;
                _assetObj.Code = string.Empty;
                _assetObj.CategoryId = 0;
                _assetObj.Group1 = 2;
                _assetObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // FromDate travels in NextMaintenenceDate and ToDate in LastMaintenenceDate; each
                // is set only when CheckNullString of the date is not empty, so a missing date
                // leaves that field at its default.
                if (LordeFen.Core.Common.Common.CheckNullString(this.FromDate) != "")
                {
                    _assetObj.NextMaintenenceDate = Convert.ToDateTime(this.FromDate);
                }
                if (LordeFen.Core.Common.Common.CheckNullString(this.ToDate) != "")
                {
                    _assetObj.LastMaintenenceDate = Convert.ToDateTime(this.ToDate);
                }
                _assetObj.IsCritical = this.IsCritical;
                AssetListingDB _assetObjDB = new AssetListingDB(strConnectionString);
                // The org id from the session is passed separately from the filter object.
                List<AssetListing> _listAssetObj = await _assetObjDB.GetAssetListData(SecuritySession.UserProfile.OrgId, _assetObj);
                if (_listAssetObj != null)
                {
                    this._listAssetMaintananceAlertsObj = _listAssetObj;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }

        /// <summary>
        /// Redirects to a plain GET of the page, which reloads with the default dates; the catch
        /// path does the same after logging.
        /// </summary>
        public IActionResult OnPostViewReport()
        {
            try
            {
                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }

        #region OnGetProcessRequest - Report
        /// <summary>
        /// GET handler that takes the dates as strings and a report id; the strings feed the
        /// procedure parameters, while IsCritical comes from the bound property.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ReportId)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, FromDate, ToDate);
            // The user configuration flag chooses PDF or Screen as the view mode, while
            // GetReportDetail sets ReportType to PDF either way.
            bool IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (IsShowReportInPDF)
            {
                reportDetailData.ViewMode = "PDF";
            }
            else
            {
                reportDetailData.ViewMode = "Screen";
            }

            // GetReportDetail catches its own errors, so this call may receive a partly filled
            // ReportDetail.
            string Result = await commonFunction.GetReportDetail(reportDetailData, ReportId);

            // The audit entry is written after the report call whatever string that call returned.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetMaintananceAlert, "View Report", 0, "View Report");

            return new JsonResult(Result);
        }

        /// <summary>
        /// Adds one stored procedure entry; DataSetName and DataSetType both come from
        /// AssetMaintanance, so they name the same type.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, string FromDate, string ToDate)
        {
            try
            {
                reportDetailData.Id = (int)AuditReportScreenId.AssetMaintanance;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc _reportSPRoc = new ReportSProc();

                reportDetailData.DataSetName = nameof(AssetMaintanance);
                _reportSPRoc.Name = "[sAssetManagement].[pRptAssetMasterListGet]";
                // TableName is the procedure name without its schema or brackets.
                _reportSPRoc.TableName = "pRptAssetMasterListGet";
                _reportSPRoc.Parameters = GetParameters(FromDate, ToDate);
                reportDetailData.SProc.Add(_reportSPRoc);
                reportDetailData.DataSetType = typeof(AssetMaintanance);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = BaseFrameworkBE.ReportOrientation.Landscape;

                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId; ;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds the procedure's parameter list: org and store location from the session, the two
        /// dates, the critical flag, and fixed zero or empty values for the other filters.
        /// </summary>
        private List<ReportParameter> GetParameters(string FromDate, string ToDate)
        {
            List<ReportParameter> _reportParams = new List<ReportParameter>();

            ReportParameter _reportParam = null;

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rOrgId";
            _reportParam.Value = SecuritySession.UserProfile.OrgId.ToString();
            _reportParam.Type = DbType.Int32;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rStoreLocationId";
            _reportParam.Value = SecuritySession.UserProfile.StoreLocationId.ToString();
            _reportParam.Type = DbType.Int32;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rFromDate";
            // An empty string leaves Value unset; null is not equal to "", so it goes to
            // Convert.ToDateTime, which returns DateTime.MinValue for a null string. Text that
            // does not parse throws, and GetReportDetail's catch then leaves SProc empty.
            if (FromDate != "")
            {
                // Formatted with the yyyy/MM/dd pattern, while the Type below declares the
                // parameter as a date.
                _reportParam.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
            }
            _reportParam.Type = DbType.Date;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rToDate";
            if (ToDate != "")
            {
                _reportParam.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
            }
            _reportParam.Type = DbType.Date;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rCategoryId";
            _reportParam.Value = 0;
            _reportParam.Type = DbType.Int32;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rStatusId";
            _reportParam.Value = 0;
            _reportParam.Type = DbType.Int32;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rModelNo";
            _reportParam.Value = "";
            _reportParam.Type = DbType.String;
            _reportParams.Add(_reportParam);

            // The only parameter here with no Type set, so it keeps whatever default
            // ReportParameter gives.
            _reportParam = new ReportParameter();
            _reportParam.Name = "@rTag";
            _reportParam.Value = 2;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rIsCritical";
            // Copies the bound IsCritical flag into the parameter.
            if (IsCritical)
            {
                _reportParam.Value = true;
            }
            else
            {
                _reportParam.Value = false;
            }
            _reportParam.Type = DbType.Boolean;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rCode";
            _reportParam.Value = string.Empty;
            _reportParam.Type = DbType.String;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rAssetDescription";
            _reportParam.Value = string.Empty;
            _reportParam.Type = DbType.String;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rManufacturer";
            _reportParam.Value = string.Empty;
            _reportParam.Type = DbType.String;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rAssetTag";
            _reportParam.Value = 0;
            _reportParam.Type = DbType.Int32;
            _reportParams.Add(_reportParam);

            _reportParam = new ReportParameter();
            _reportParam.Name = "@rLocationId";
            _reportParam.Value = 0;
            _reportParam.Type = DbType.Int32;
            _reportParams.Add(_reportParam);

            return _reportParams;
        }
        #endregion
    }

}
