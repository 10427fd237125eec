#region MethodDescription
/***************************************************************************************************************
 * Scren Name       : Maintenance Schedule
 * Purpose          : To Get Maintenance Schedule
 * Create Date      : 31-07-2024
 **************************************************************************************************************/
#endregion

#region NameSpaces
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using System.Data;

#endregion

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaintenanceSchedule
{
    /// <summary>
    /// Loads the three dropdowns of the maintenance schedule page. Helper objects are created anew
    /// on every property read from the constructor's connection options and configuration. Unlike
    /// the category loader of the issue/return screen, none of these methods catch exceptions, so
    /// failures reach the page handler.
    /// </summary>
    public class CommonAssetMaintananceSchedule
    {
        #region GlobalDeclarations

        readonly private IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        readonly private IConfiguration configuration;
        #endregion

        #region Constructor
        public CommonAssetMaintananceSchedule(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }
        #endregion

        #region Variable declaration
        /// <summary>
        /// Returns a new clConn on every read; LoadCategory reads it three times and so works with
        /// three separate instances.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        CommonFunction _CommonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, configuration);
            }
        }

        #endregion
        /// <summary>
        /// Returns the shared asset-location dropdown items as they are.
        /// </summary>
        public async Task<List<SelectListItem>> LoadLocation()
        {
            List<SelectListItem> _LocList = await _CommonFunction.LoadAssetLocationDropDown();
            return _LocList;
        }
        /// <summary>
        /// Statuses come from the shared status dropdown for the AssetMaintenanceStatus category.
        /// </summary>
        public async Task<List<SelectListItem>> LoadStatus()
        {
            var results = await _CommonFunction.LoadStatusDropDown((int)DropDownCategory.AssetMaintenanceStatus);
            return results;
        }
        /// <summary>
        /// Calls pGetAllAssetCategory for the session organisation with the obsolete flag false. An
        /// empty result gives an empty list, and a query error propagates to the caller's catch.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCategory()
        {
            bool rIsObsolete = false;
            #region Load and List of AssetCategory
            string sqlCmd = "[pGetAllAssetCategory]";

            SqlParameter[] sqlParameter = new SqlParameter[] {

                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, rIsObsolete.ToString())
                };
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCmd, CommandType.StoredProcedure, sqlParameter);
            IEnumerable<SelectListItem> Result = result;
            #endregion
            // Copies the rows into a new List, because the result is exposed as
            // List<SelectListItem>.
            return Result.ToList();
        }
    }

    /// <summary>
    /// Searches the asset list by category, status, location, model, description, critical flag and
    /// a date range, shows the matches in a grid, and produces a report from the same filters.
    /// OnGet and OnPost bind the grid through SearchGridViewDataBind, while OnGetAssetDetails and
    /// OnGetProcessRequest answer AJAX calls with JSON.
    /// </summary>
    public class IndexModel : MasterPageModel
    {

        #region GlobalDeclaration
        readonly private IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        public string ScreenName { get; set; }
        /// <summary>
        /// Print right, checked alongside create, update and delete in GetPermission.
        /// </summary>
        public bool AllowPrint { get; set; }
        #endregion

        #region Properties
        [BindProperty]
        public int Id { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = @"{0:dd/MM/yyyy}")]
        [BindProperty]
        public DateTime? FromDate { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = @"{0:dd/MM/yyyy}")]
        [BindProperty]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int AssetCategoryId { get; set; }
        [BindProperty]
        public int LocationId { get; set; }

        /// <summary>
        /// Status filter; any value of zero or below is sent as 0 to both the grid query and the
        /// report.
        /// </summary>
        [BindProperty]
        public short StatusId { get; set; }
        [BindProperty]
        public Decimal StatusName { get; set; }
        [BindProperty]
        public string LocationName { get; set; }
        [BindProperty]
        public string AssetCategoryName { get; set; }
        [BindProperty]
        public string AssetName { get; set; }
        [BindProperty]
        public string AssetTag { get; set; }
        [BindProperty]
        public string ModelNo { get; set; }

        [BindProperty]
        public int ModelId { get; set; }
        [BindProperty]
        public int AssetTagId { get; set; }

        [BindProperty]
        public List<SelectListItem> _LocationList { get; set; }
        [BindProperty]
        public List<SelectListItem> _StatusList { get; set; }
        [BindProperty]
        public List<SelectListItem> _AssetCategoryList { get; set; }

        [BindProperty]
        public bool IsCritical { get; set; }
        [BindProperty]
        public string AssetDescription { get; set; }
        [BindProperty]
        public string Code { get; set; }
        /// <summary>
        /// Grid rows from the last search; left unassigned when the search stops early for a
        /// missing date.
        /// </summary>
        [BindProperty]
        public List<AssetListing> _AssetCheckList { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// As on the issue/return page, the connection field comes from
        /// getconnectionstring(configuration), while the injected options go to the base class. The
        /// title is looked up for the AssetMaintenance screen id.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetMaintenance, strConnectionString);
            Configuration = configuration;
            GetPermission();
        }
        #endregion

        #region Variable declaration
        /// <summary>
        /// commonFunction and CommonObj build new instances on every read, so nothing is cached
        /// between the several dropdown and report calls in one request.
        /// </summary>
        CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        CommonAssetMaintananceSchedule CommonObj
        {
            get
            {
                return new CommonAssetMaintananceSchedule(strConnectionString, Configuration);
            }
        }

        #endregion

        #region Dbobject
        /// <summary>
        /// Both data-access properties create a new object on each access, bound to the connection
        /// field.
        /// </summary>
        public AssetListingDB AssetListingDBObject
        {
            get
            {
                AssetListingDB AssetListingDBObject = new AssetListingDB(strConnectionString);
                return AssetListingDBObject;
            }
        }
        public AssetMasterDB AssessMasterDBObject
        {
            get
            {
                AssetMasterDB AssessMasterDBObject = new AssetMasterDB(strConnectionString);
                return AssessMasterDBObject;
            }
        }

        #endregion

        /// <summary>
        /// Reads create, update, delete and print rights for the maintenance schedule task; the
        /// constructor calls it once.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaintananceSchedule, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaintananceSchedule, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaintananceSchedule, PermissionType.Delete);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaintananceSchedule, PermissionType.Print);
        }

        /// <summary>
        /// On Get Method
        /// </summary>
        public async Task OnGet()
        {
            // Both date filters start at the current date and time, so the first search has dates
            // and runs instead of stopping at the missing-date check. SearchGridViewDataBind also
            // refills the dropdowns, so on this path they are loaded twice. Errors go to
            // TempData["Message"], not the "ErrorMessage" key the search uses for missing dates.
            try
            {
                FromDate = DateTime.Now;
                ToDate = DateTime.Now;
                await LoadAsseCheck();
                await SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Runs the search on the posted filters before refilling the dropdowns. The page is
        /// returned even after a caught error; if the search throws, the later LoadAsseCheck is
        /// skipped and the lists stay unset.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
                await LoadAsseCheck();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }

        #region AjaxMethods

        /// <summary>
        /// Looks up an asset by code in the session organisation and store location, passing an
        /// empty string as the second filter, and returns whatever FetchData gives as JSON. Nothing
        /// is caught here.
        /// </summary>
        public async Task<JsonResult> OnGetAssetDetails(string AssetCodeCode)
        {
            return new JsonResult(await AssessMasterDBObject.FetchData(SecuritySession.UserProfile.OrgId, AssetCodeCode, "", SecuritySession.UserProfile.StoreLocationId));
        }
        #endregion

        #region Method

        /// <summary>
        /// Fills the location, status and category dropdowns in that order, each through a fresh
        /// CommonAssetMaintananceSchedule.
        /// </summary>
        private async Task LoadAsseCheck()
        {
            _LocationList = await CommonObj.LoadLocation();
            _StatusList = await CommonObj.LoadStatus();
            _AssetCategoryList = await CommonObj.LoadCategory();
        }
        /// <summary>
        /// Copies the bound filters into an AssetListing, queries the grid and writes a Search
        /// audit entry. Ids of zero or below become 0, and a null ModelNo or AssetName becomes an
        /// empty string. A missing FromDate or ToDate stops the method with a TempData error before
        /// the query, so neither the grid nor the audit log changes.
        /// </summary>
        private async Task SearchGridViewDataBind()
        {
            AssetListing _AssetListing = new AssetListing();
            if (AssetCategoryId > 0)
            {
                _AssetListing.CategoryId = AssetCategoryId;
            }
            else
            {
                _AssetListing.CategoryId = 0;
            }
            // FromDate is checked before ToDate, so when both are missing only the FromDate
            // message is set.
            if (FromDate == null)
            {
                TempData["ErrorMessage"] = "Please Enter FromDate";
                return;
            }
            // FromDate fills NextMaintenenceDate and ToDate fills LastMaintenenceDate; each value
            // is turned into a string and parsed back with the current culture.
            _AssetListing.NextMaintenenceDate = DateTime.Parse(FromDate.ToString());
            if (ToDate == null)
            {
                TempData["ErrorMessage"] = "Please Enter ToDate";
                return;
            }
            _AssetListing.LastMaintenenceDate = DateTime.Parse(ToDate.ToString());
            if (StatusId > 0)
            {
                _AssetListing.StatusId = StatusId;
            }
            else
            {
                _AssetListing.StatusId = 0;
            }
            // Writing "" back to the property also changes ModelNo for the rest of the request,
            // including any report parameters built afterwards.
            if (ModelNo == null)
            {
                ModelNo = "";
            }
            _AssetListing.ModelNo = ModelNo;
            if (LocationId > 0)
            {
                _AssetListing.LocationId = LocationId;
            }
            else
            {
                _AssetListing.LocationId = 0;
            }
            if (IsCritical)
            {
                _AssetListing.IsCritical = true;
            }
            else
            {
                _AssetListing.IsCritical = false;
            }
            // Group1 is always 2 and Code is always empty on this screen. AssetTag takes
            // AssetTagId rather than the AssetTag text, and AssetDescription takes AssetName.
            _AssetListing.Group1 = 2;
            _AssetListing.Code = "";
            _AssetListing.AssetTag = AssetTagId;
            _AssetListing.AssetDescription = AssetName ?? "";
            _AssetListing.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // The grid is queried for the session organisation. LoadAsseCheck then refills the
            // dropdowns, so they are present whichever handler called this method.
            _AssetCheckList = await AssetListingDBObject.GetAssetListData(SecuritySession.UserProfile.OrgId, _AssetListing);
            await LoadAsseCheck();

            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetMaintenance, "Search",
                    0, "", 3, 2023);

        }
        #endregion
        #region Ajax Method

        /// <summary>
        /// Builds the report request from the date strings in the query and chooses PDF or
        /// on-screen output from the user setting sCommon.IsShowReportInPDF. It then returns the
        /// string from CommonFunction.GetReportDetail for the given ReportId as JSON, after a View
        /// Report audit entry. Nothing is caught here, so any failure ends the request with an
        /// error.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ReportId)
        {
            string Result = string.Empty;
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, FromDate, ToDate);

            // A null setting counts as false, which means screen output; text other than True or
            // False makes Convert.ToBoolean throw.
            bool ShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            reportDetailData.ViewMode = ShowReportInPDF ? "PDF" : "Screen";
            Result = await commonFunction.GetReportDetail(reportDetailData, ReportId);
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetMaintenance, "View Report",
                    0, "View Report", 3, 2023);
            return new JsonResult(Result);
        }
        #endregion


        #region Report Link
        //To Get Report Details 
        private void GetReportDetail(ReportDetail reportDetailData, string FromDate, string ToDate)
        {
            // Fills reportDetailData in place with a fixed definition: report id 163, the
            // AssetMaintanance typed dataset and portrait layout. It adds one stored procedure,
            // pRptAssetMasterListGet, whose rows go to the table of the same name, plus the
            // printing user, organisation and store location.
            try
            {

                reportDetailData.Id = 163;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc ReportSProc = new ReportSProc();
                reportDetailData.DataSetName = "AssetMaintanance";
                ReportSProc.Name = "[sAssetManagement].[pRptAssetMasterListGet]";
                ReportSProc.TableName = "pRptAssetMasterListGet";
                // The parameters combine the date strings passed in with the page's current filter
                // properties.
                ReportSProc.Parameters = GetParameters(FromDate, ToDate);
                reportDetailData.SProc.Add(ReportSProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.AssetManagement.AssetMaintanance);
                reportDetailData.ReportType = ReportType.Report;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex)
            {
                // Any exception is logged and rethrown, so the caller does not carry on with a
                // partly filled ReportDetail.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        //To Get Parameters 
        private List<ReportParameter> GetParameters(string FromDate, string ToDate)
        {
            // Returns the procedure parameters in a fixed order: organisation, store location,
            // from and to dates, category, status, model, tag, critical flag, description,
            // manufacturer, asset tag, location and code. The single ReportParameter variable is
            // pointed at a new instance before each entry, so every list item is a separate
            // object.
            List<ReportParameter> ReportParameters = new List<ReportParameter>();
            ReportParameter ReportParameter = null;
            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rOrgId";
            ReportParameter.Value = SecuritySession.UserProfile.OrgId.ToString();
            ReportParameter.Type = DbType.Int32;
            ReportParameters.Add(ReportParameter);


            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rStoreLocationId";
            ReportParameter.Value = SecuritySession.UserProfile.StoreLocationId.ToString();
            ReportParameter.Type = DbType.Int32;
            ReportParameters.Add(ReportParameter);


            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rFromDate";
            // Non-empty date text is parsed with Convert.ToDateTime under the current culture and
            // rewritten as year/month/day joined by slashes. Empty or null text is sent as an
            // empty string still typed as Date, and text that cannot be parsed throws.
            if (!string.IsNullOrEmpty(FromDate))
            {
                ReportParameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
            }
            else
            {
                ReportParameter.Value = "";

            }
            ReportParameter.Type = DbType.Date;
            ReportParameters.Add(ReportParameter);

            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rToDate";
            if (!string.IsNullOrEmpty(ToDate))
            {
                ReportParameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
            }
            else
            {
                ReportParameter.Value = "";
            }
            ReportParameter.Type = DbType.Date;
            ReportParameters.Add(ReportParameter);

            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rCategoryId";
            // Category, status and location follow the grid search's rule: any value of zero or
            // below, such as -1, is sent as 0.
            if (AssetCategoryId > 0)
            {
                ReportParameter.Value = AssetCategoryId;
            }
            else
            {
                ReportParameter.Value = 0;
            }
            ReportParameter.Type = DbType.Int32;
            ReportParameters.Add(ReportParameter);

            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rStatusId";
            if (StatusId > 0)
            {
                ReportParameter.Value = StatusId;
            }
            else
            {
                ReportParameter.Value = 0;
            }
            ReportParameter.Type = DbType.Int32;
            ReportParameters.Add(ReportParameter);

            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rModelNo";
            // ModelNo is passed on unchanged, including a null value, because the else branch only
            // runs when it is already empty.
            if (ModelNo != "")
            {
                ReportParameter.Value = ModelNo;
            }
            else
            {
                ReportParameter.Value = "";
            }
            ReportParameter.Type = DbType.String;
            ReportParameters.Add(ReportParameter);
            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rTag";
            // @rTag is always 2 on this screen.
            ReportParameter.Value = 2;
           
            ReportParameters.Add(ReportParameter);

            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rIsCritical";
            if (IsCritical)
            {
                ReportParameter.Value = true;
            }
            else
            {
                ReportParameter.Value = false;
            }
            ReportParameter.Type = DbType.Boolean;
            ReportParameters.Add(ReportParameter);

            // AssetName goes in without the empty-string substitution the grid search applies, so
            // it can be null here. Manufacturer, asset tag and code are fixed at empty, 0 and
            // empty.
            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rAssetDescription";
            ReportParameter.Value = AssetName;
            ReportParameter.Type = DbType.String;
            ReportParameters.Add(ReportParameter);
            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rManufacturer";
            ReportParameter.Value = string.Empty;
            ReportParameter.Type = DbType.String;
            ReportParameters.Add(ReportParameter);

            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rAssetTag";
            ReportParameter.Value = 0;
            ReportParameter.Type = DbType.Int32;
            ReportParameters.Add(ReportParameter);
            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rLocationId";
            if (LocationId > 0)
            {
                ReportParameter.Value = LocationId;
            }
            else
            {
                ReportParameter.Value = 0;
            }
            ReportParameter.Type = DbType.Int32;
            ReportParameters.Add(ReportParameter);
            ReportParameter = new ReportParameter();
            ReportParameter.Name = "@rCode";
            ReportParameter.Value = "";
            ReportParameter.Type = DbType.String;
            ReportParameters.Add(ReportParameter);
            return ReportParameters;
        }
        #endregion


        /// <summary>
        /// A plain holder for location, status and category ids and names, all typed as strings.
        /// </summary>
        public class GetSelectList
        {
            public string LocationId { get; set; }
            public string LocationName { get; set; }
            public string StatusId { get; set; }
            public string StatusName { get; set; }
            public string AssetCategoryId { get; set; }
            public string AssetCategoryName { get; set; }
        }
    }


}
