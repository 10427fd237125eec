/*
 * Razor page model for the asset adjustment report criteria screen. OnGet fills the category,
 * location, reason and view-mode dropdowns and defaults both dates to the current moment. The page
 * then calls OnGetProcessRequest with the chosen criteria. That handler builds a ReportDetail,
 * with the report id, stored procedure, dataset and parameters chosen by ReportNameID, and passes
 * it to CommonFunction.GetReportDetail. It writes an audit entry and returns the result as JSON.
 * The parameter builders read Location and Reason from the page properties, so the handler must
 * set or bind those before building the report.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement;
using Serilog;
using Serilog.Events;
using LordeFen.Infrastructure.Helper;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.ReportCriteria.AssetAdjustmentCriteria
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }


        #region ddlAssetAdjustmentData
        [BindProperty]
        public int ReportNameID { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportName { get; set; }
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// SupportsGet lets this bind from the query string on GET requests; OnGetProcessRequest
        /// has no Reason argument, so the reason filter reaches the report only through this
        /// property.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int Reason { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReason { get; set; }
        [BindProperty]
        public int Category { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCategory { get; set; }
        [BindProperty]
        public int Location { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocation { get; set; }
        #endregion

        #region ConstructoreData
        public IConfiguration Configuration { get; }
        #endregion
        /// <summary>
        /// Each access creates a fresh clConn, CommonFunction, SecurityDB or
        /// AssetAdjustmentCriteria from the current connection strings; none of them is cached
        /// between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        public AssetAdjustmentCriteria _Common
        {
            get
            {
                return new AssetAdjustmentCriteria(strConnectionString, Configuration);
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The injected connection strings are replaced by the value read from
                // configuration, and that value is what every helper property above uses.
                strConnectionString = getconnectionstring(configuration);
                // Any exception here is logged and swallowed, so the page can still be constructed
                // with ScreenName and Configuration unset; helpers built later would then get a
                // null configuration.
                ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetAdjustmentCriteria, strConnectionString);
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Exceptions from any dropdown load are logged only, so the page still renders and the
        /// lists after the failing call stay null.
        /// </summary>
        public async Task OnGet()
        {

            try
            {

                ddlCategory = await _Common.BindDropdownlistCategory();
                ddlLocation = await _Common.BindDropdownlistLocation();
                ddlReason = await _Common.LoadReasonDropDownList();
                // Both dates start at the current date and time, so the initial range covers a
                // single day.
                FromDate = DateTime.Now;
                ToDate = DateTime.Now;
                ddlReportViewMode = LoadReportViewModeDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticData = new StaticDataHelper();
            return staticData.FillReportViewModeDropDownList();
        }
        /// <summary>
        /// The GET handler behind the report button; dates arrive as strings and are parsed only in
        /// GetAssetMissingRetrieveParameters, and only when ReportNameID takes the date-based path.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ReportNameID, string ViewMode, int ReportId, int Location, int Category)
        {
            // The parameter builders read this.Location rather than an argument, so the handler's
            // Location has to be copied into the property before either builder runs.
            this.Location = Location;
            ReportDetail objReportDetail = new ReportDetail();
            // ReportNameID 2 selects the asset master list, which takes no date range; every other
            // value goes to GetReportRetrieveDetail, which fills the detail only for 1. For any
            // other id, only ViewMode gets set on the detail.
            if (ReportNameID == 2)
            {
                GetReport(objReportDetail, ReportNameID, Category);
            }
            else
            {
                GetReportRetrieveDetail(objReportDetail, FromDate, ToDate, ReportNameID, Category);
            }
            objReportDetail.ViewMode = ViewMode;
            // ReportId is passed separately from the detail's own Id and goes straight to
            // GetReportDetail along with the populated ReportDetail.
            var Result = await commonFunction.GetReportDetail(objReportDetail, ReportId);

            // The audit entry is written after the report result is obtained, using the session
            // user's org, user and session ids and this screen's id.
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetAdjustmentCriteria, "View Report", 0, "View Report", 3, 2023, false, false, null);

            return new JsonResult(Result);
        }
        /// <summary>
        /// Fills reportDetailData in place with one stored procedure definition; exceptions are
        /// logged and leave the detail partly filled.
        /// </summary>
        private void GetReport(ReportDetail reportDetailData, int ReportNameID, int Category)
        {
            try
            {

                if (ReportNameID == 2)
                {
                    reportDetailData.Id = 10228;// ReportId
                    reportDetailData.SProc = new List<ReportSProc>();
                    var sProc = new ReportSProc();
                    // DataSetName and TableName have to match the dataset defined in the report
                    // and the procedure's result table, or the report gets no rows to bind.
                    reportDetailData.DataSetName = "AssetMasterDetail"; // Report Defined Data Set name
                    sProc.Name = "sAssetManagement.pAssetMasterListDataGetForReport";
                    sProc.TableName = "pAssetMasterListDataGetForReport"; // Stored Procedure Result Table
                    // This builder always sends OrgId, StoreLocationId, LocationId and CategoryId,
                    // substituting 0 where no location or category was chosen.
                    sProc.Parameters = GetAssetMissingRetrieveParametersData(ReportNameID, Category);
                    reportDetailData.SProc.Add(sProc);
                    reportDetailData.DataSetType = typeof(Report.Datasets.FinancialManagement.AssetManagement.AssetMasterDetail);
                    reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PDF;
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
                    reportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Same pattern as GetReport, but for the missing-asset report, which adds reason and date
        /// filters through GetAssetMissingRetrieveParameters.
        /// </summary>
        private void GetReportRetrieveDetail(ReportDetail reportDetailData, string FromDate, string ToDate, int ReportNameID, int Category)
        {
            try
            {

                if (ReportNameID == 1)
                {
                    reportDetailData.Id = 166;// ReportId
                    reportDetailData.SProc = new List<ReportSProc>();
                    var sProc = new ReportSProc();
                    reportDetailData.DataSetName = "AssetLost"; // Report Defined Data Set name
                    sProc.Name = "sAssetManagement.pRptAssetMissingListGet";
                    sProc.TableName = "pRptAssetMissingListGet"; // Stored Procedure Result Table
                    sProc.Parameters = GetAssetMissingRetrieveParameters(FromDate, ToDate, ReportNameID, Category);
                    reportDetailData.SProc.Add(sProc);
                    reportDetailData.DataSetType = typeof(Report.Datasets.FinancialManagement.AssetManagement.AssetLost);
                    reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PDF;
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
                    reportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Parameter list for the asset master report; ReportNameID is accepted but not used in
        /// building it.
        /// </summary>
        private List<ReportParameter> GetAssetMissingRetrieveParametersData(int ReportNameID, int Category)
        {
            List<ReportParameter> listReportPara = new List<ReportParameter>();
            ReportParameter reportPara = null;

            reportPara = new ReportParameter();
            reportPara.Name = "@rOrgId";
            reportPara.Value = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
            reportPara.Type = DbType.Int32;
            listReportPara.Add(reportPara);

            reportPara = new ReportParameter();
            reportPara.Name = "@rStoreLocationId";
            reportPara.Value = SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString();
            reportPara.Type = DbType.Int32;
            listReportPara.Add(reportPara);

            reportPara = new ReportParameter();
            reportPara.Name = "@rLocationId";
            // Location comes from the page property set by the handler; a value of 0 or less is
            // sent as 0, for example -1 becomes 0.
            if (Location > 0)
            {
                reportPara.Value = Location;
            }
            else { reportPara.Value = 0; }
            listReportPara.Add(reportPara);

            // CategoryId is always included, with any value of 0 or less sent as 0, unlike the
            // missing-asset builder, which leaves the parameter out.
            if (Category > 0)
            {
                reportPara = new ReportParameter();
                reportPara.Name = "@rCategoryId";
                reportPara.Value = Category;
                reportPara.Type = DbType.Int32;
                listReportPara.Add(reportPara);
            }
            else
            {
                reportPara = new ReportParameter();
                reportPara.Name = "@rCategoryId";
                reportPara.Value = 0;
                reportPara.Type = DbType.Int32;
                listReportPara.Add(reportPara);
            }


            return listReportPara;

        }
        /// <summary>
        /// Parameter list for the missing-asset report; OrgId, StoreLocationId and LocationId are
        /// always present, and the other filters are added only when they have a value.
        /// </summary>
        private List<ReportParameter> GetAssetMissingRetrieveParameters(string FromDate, string ToDate, int ReportNameID, int Category)
        {
            List<ReportParameter> listReportPara = new List<ReportParameter>();
            ReportParameter reportPara = null;

            reportPara = new ReportParameter();
            reportPara.Name = "@rOrgId";
            reportPara.Value = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
            reportPara.Type = DbType.Int32;
            listReportPara.Add(reportPara);

            reportPara = new ReportParameter();
            reportPara.Name = "@rStoreLocationId";
            reportPara.Value = SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString();
            reportPara.Type = DbType.Int32;
            listReportPara.Add(reportPara);

            reportPara = new ReportParameter();
            reportPara.Name = "@rLocationId";
            if (Location > 0)
            {
                reportPara.Value = Location;
            }
            else { reportPara.Value = 0; }
            reportPara.Type = DbType.Int32;
            listReportPara.Add(reportPara);

            // Category and Reason are left out entirely when 0 or negative, so the procedure
            // receives no @rCategoryId or @rReasonId for "all".
            if (Category > 0)
            {
                reportPara = new ReportParameter();
                reportPara.Name = "@rCategoryId";
                reportPara.Value = Category;
                reportPara.Type = DbType.Int32;
                listReportPara.Add(reportPara);
            }
            if (Reason > 0)
            {
                reportPara = new ReportParameter();
                reportPara.Name = "@rReasonId";
                reportPara.Value = Reason;
                reportPara.Type = DbType.Int32;
                listReportPara.Add(reportPara);
            }
            // The date strings are parsed with Convert.ToDateTime under the server's current
            // culture and re-sent as yyyy/MM/dd text; a null string skips the parameter.
            if (FromDate != null)
            {
                reportPara = new ReportParameter();
                reportPara.Name = "@rFromDate";
                reportPara.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                reportPara.Type = DbType.DateTime;
                listReportPara.Add(reportPara);
            }
            if (ToDate != null)
            {
                reportPara = new ReportParameter();
                reportPara.Name = "@rToDate";
                reportPara.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                reportPara.Type = DbType.DateTime;
                listReportPara.Add(reportPara);
            }


            return listReportPara;

        }
    }
}
