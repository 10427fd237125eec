/*
 * Drives a Razor page for recording asset adjustments: the user filters audited assets, picks a
 * new status and reason for each one, then saves the batch or prints a report. The constructor
 * resolves the connection string, the screen title and the four permission flags. OnGet fills the
 * dropdowns and either starts a blank form or loads an existing adjustment by its number. OnPost
 * runs the filtered search that fills the grid, and OnPostSaveRecord validates and saves rows
 * posted as JSON. OnGetAssetDetails and OnGetProcessRequest answer AJAX calls with asset data and
 * a rendered report.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAdjustment
{
    /// <summary>
    /// The bound properties below hold both the search filters and the header of a loaded
    /// adjustment. A Razor page model is created for each request, so they hold only what that
    /// request binds or loads.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring rather than taken straight from the
        /// injected options. Every DB and helper object that the properties below create shares it.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// These start from SecurityHelper in GetPermission. OnGet and SearchGridViewDataBind then
        /// override AllowCreate and AllowPrint depending on whether an existing record is being
        /// shown.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowPrint { get; set; }
        public string ScreenName { get; set; }
        
        public readonly IConfiguration Configuration;


        [BindProperty]
        public int Id { get; set; }

        /// <summary>
        /// Shown as dd/MM/yyyy in edit mode. OnGet sets both ends of the range to today's date
        /// without a time part, and the search in OnPost passes them to the list query.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime ToDate { get; set; }

        [BindProperty]
        public int AssetCategoryId { get; set; }
        
        [BindProperty]
        public int LocationId { get; set; }

        [BindProperty]
        public string Number { get; set; }

        [BindProperty]
        public int AssetAdjustmentId { get; set; }

        [BindProperty]
        public string AssetAutitNumber { get; set; }
                
        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public int ReasonId { get; set; }

        [BindProperty]
        public string AuditNumber { get; set; }

        [BindProperty]
        public string LocationName { get; set; }

        [BindProperty]
        public string AssetCategoryName { get; set; }

        [BindProperty]
        public string AssetName { get; set; }

        [BindProperty]
        public string AssetTag { get; set; }

        [BindProperty]
        public int AssetTagId { get; set; }          

        [BindProperty]
        public bool? AssetCheck { get; set; }

        //Dropdown binding

        [BindProperty]
        public List<SelectListItem> _LocationList { get; set; }

        [BindProperty]
        public List<SelectListItem> _AssetCategoryList { get; set; }

        [BindProperty]
        public List<SelectListItem> _AssetCheckList { get; set; }
        [BindProperty]
        public List<SelectListItem> _StatusList { get; set; }
        [BindProperty]
        public List<SelectListItem> _ReasonList { get; set; }
        /// <summary>
        /// Grid rows, filled either by the search in OnPost or, for an existing adjustment number,
        /// by getControlsValue.
        /// </summary>
        [BindProperty]
        public List<AssetAdjustmentDetail> _AssetAdjustmentList { get; set; }

        /// <summary>
        /// String-typed id and name pairs for the location, asset category, reason and status
        /// lists.
        /// </summary>
        public class GetSelectList
        {
            public string LocationId { get; set; }
            public string LocationName { get; set; }
            public string AssetCategoryId { get; set; }
            public string AssetCategoryName { get; set; }
            public string ReasonId { get; set; }
            public string ReasonName { get; set; }
            public string StatusId { get; set; }
            public string StatusName { get; set; }

        }


        /// <summary>
        /// Order matters here. strConnectionString must be set before SetScreenTitle uses it.
        /// Configuration must also be set before any CommonAssetAdjustment or CommonFunction is
        /// built, because both take it as an argument.
        /// </summary>
        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetAdjustment, strConnectionString);
            Configuration = configuration;
            GetPermission();
        }
        /// <summary>
        /// Builds a new helper on each access, so LoadAsseCheck creates four of them, one for each
        /// list it loads.
        /// </summary>
        private CommonAssetAdjustment CommonObj
        {
            get
            {
                return new CommonAssetAdjustment(strConnectionString, Configuration);
            }
        }
        // instantiate database object by passing the connection string
        public AssetListingDB AssetListingDBObject
        {
            get
            {
                return new AssetListingDB(strConnectionString);
            }
        }
        public AssetMasterDB AssetMasterDBObject
        {
            get
            {
                return new AssetMasterDB(strConnectionString);
            }
        }
        public AssetAdjustmentDB AssetAdjustmentDBObject
        {
            get
            {
                return new AssetAdjustmentDB(strConnectionString);
            }
        }
                
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// Reads the create, update, delete and print rights for the asset adjustment task from
        /// SecurityHelper.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAdjustment, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAdjustment, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAdjustment, PermissionType.Delete);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAdjustment, PermissionType.Print);
        }

        /// <summary>
        /// The id route value is an adjustment number. When id is null the page starts a new entry:
        /// AllowCreate is checked against the permission again and AllowPrint stays false. Any
        /// other value loads that adjustment, sets AllowCreate to false and sets AllowPrint to
        /// true.
        /// </summary>
        public async Task OnGet(string id)
        {
            try
            {               
                await LoadAsseCheck();
                //Bind
                FromDate = DateTime.Now.Date;
                ToDate = DateTime.Now.Date;
                AllowPrint = false;
                //Control Values
                if (id != null)
                {
                    await getControlsValue(id);
                    AllowCreate = false;
                    AllowPrint = true;
                }
                else
                {
                    AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAdjustment, PermissionType.Create);
                }
               
            }
            catch (Exception ex)
            {
                // Log
                Serilog.Log.Error(ex.ToString());
                // The error is logged and reported through TempData. The page still renders with
                // whatever was loaded before the failure.
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Search post. It reads the bound filters, fills the grid, and fills the dropdown lists
        /// again before the page is shown once more.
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
                // Log
                Serilog.Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }

        /// <summary>
        /// Saves a batch posted as a JSON body holding a DataList array. The body object is turned
        /// back into text and parsed into a dynamic tree, so every field access below is resolved
        /// at run time.
        /// </summary>
        public async Task<ActionResult> OnPostSaveRecord([FromBody] Object DataList)
        {
            AssetAdjustmentDetail _AssetAdjustment = new AssetAdjustmentDetail();
            LordeFen.Core.Business.FinancialManagementBE.AssetAdjustment _AssetAdjustmentDetails = new LordeFen.Core.Business.FinancialManagementBE.AssetAdjustment();
            _AssetAdjustmentDetails.AssetAdjustmentDetailList = new List<AssetAdjustmentDetail>();
            string ResultCode = "";
            try
            {
                dynamic responseJson = JsonConvert.DeserializeObject(DataList.ToString());

                if (ModelState.IsValid)
                {
                    _AssetAdjustmentDetails.Id = Id;
                    _AssetAdjustmentDetails.CreatedUserId = SecuritySession.UserProfile.UserId;
                    _AssetAdjustmentDetails.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    
                    // Rows with an empty OldStatus, or with no StatusId above zero, are skipped,
                    // so only rows where a new status was picked become detail lines. The checks
                    // inside return on the first bad row, before the save call, and send the
                    // message back as the JSON result.
                    foreach (var data in responseJson.DataList)
                    {
                       

                        if (data.OldStatus != "" && data.StatusId > 0)
                        {
                            _AssetAdjustment = new AssetAdjustmentDetail();

                            _AssetAdjustment.OldStatus = data.OldStatus;
                            // Rejects a row whose new StatusId is the one the code pairs with its
                            // current status name. For example, OldStatus Spare with StatusId 121
                            // is rejected, and the pairs run from Spare with 121 to Removed with
                            // 125.
                            if (data.OldStatus == "Spare" && data.StatusId == 121)
                            {
                                return new JsonResult("Old and New Status are Same");
                            }
                            if (data.OldStatus == "Deployed" && data.StatusId == 122)
                            {
                                return new JsonResult("Old and New Status are Same");
                            }
                            if (data.OldStatus == "Maintenance" && data.StatusId == 123)
                            {
                                return new JsonResult("Old and New Status are Same");
                            }
                            if (data.OldStatus == "Retired" && data.StatusId == 124)
                            {
                                return new JsonResult("Old and New Status are Same");
                            }
                            if (data.OldStatus == "Removed" && data.StatusId == 125)
                            {
                                return new JsonResult("Old and New Status are Same");
                            }

                            if (data.StatusId <= 0)
                            {

                                return new JsonResult("Select New Status For " + @data.AssetName);
                            }


                            // A row with a chosen status also needs a reason. The message names
                            // the asset so the user can find the row.
                            if (data.ReasonId <= 0)
                            {
                                return new JsonResult("Select New Reason For " + @data.AssetName);
                            }
                            _AssetAdjustment.StatusId = data.StatusId;
                            _AssetAdjustment.ReasonId = data.ReasonId;
                            _AssetAdjustment.AssetAuditDetailId = data.AssetAuditDetailId;
                            _AssetAdjustmentDetails.AssetAdjustmentDetailList.Add(_AssetAdjustment);

                        }
                    }

                    // One call saves the header together with all the collected lines. The code it
                    // returns becomes the JSON response, and that code stays empty if ModelState
                    // is invalid or the call throws.
                    ResultCode = await AssetAdjustmentDBObject.SaveAssetAdjustmentData(SecuritySession.UserProfile.OrgId, _AssetAdjustmentDetails);

                }

            }
            catch (Exception ex)
            {
                // Log
                Serilog.Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error On Creation";

            }
            TempData["Message"] = "Asset Adjustment Successfully Created";
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                (int)FinancialManagementScreenId.AssetManagement.AssetAdjustment, "Create", 0, "", (int)DbAuditServiceType.FinancialManagementService, (int)ServiceAuditEvents.webAudit, false, false, null);

            return new JsonResult(ResultCode);
        }


        /// <summary>
        /// Loads an adjustment by its number. The location, category, asset code, asset name and
        /// audit number come from the first row into the bound header fields, while the whole list
        /// feeds the grid. Number is set even when no rows come back, and the other fields then
        /// keep their defaults.
        /// </summary>
        public async Task getControlsValue(string _AssetAdjustmentNo)
        {
           
            AssetAdjustmentDetail _AssetAdjustment = new AssetAdjustmentDetail();

            List<AssetAdjustmentDetail> AssetAdjustmentList = await AssetAdjustmentDBObject.GetAssetAdjustmentDataByNumber
                 (SecuritySession.UserProfile.OrgId, _AssetAdjustmentNo);

            Number = _AssetAdjustmentNo;
            if (AssetAdjustmentList != null && AssetAdjustmentList.Count > 0)
            {
                Id = AssetAdjustmentList[0].Id;
                LocationId = AssetAdjustmentList[0].LocationId;
                AssetCategoryId = AssetAdjustmentList[0].CategoryId;
                AssetTag = AssetAdjustmentList[0].AssetCode;
                AssetName = AssetAdjustmentList[0].AssetName;
                AuditNumber = AssetAdjustmentList[0].AuditNumber;

                _AssetAdjustment.AssetCode = AssetTag ?? "";
                _AssetAdjustment.AssetName = AssetName ?? "";
                _AssetAdjustment.AuditNumber = AuditNumber;
                _AssetAdjustmentList = AssetAdjustmentList;
            }
        }

        /// <summary>
        /// AJAX lookup by asset code, limited to the session's organisation and store location. The
        /// empty second argument is passed through unchanged to FetchData.
        /// </summary>
        public async Task<JsonResult> OnGetAssetDetails(string AssetCodeCode)
        {
            Core.Business.FinancialManagementBE.AssetMaster AssetObj = await AssetMasterDBObject.FetchData(SecuritySession.UserProfile.OrgId, AssetCodeCode, "",SecuritySession.UserProfile.StoreLocationId);
            return new JsonResult(AssetObj);
        }



        /// <summary>
        /// Fills the four dropdown lists. It is called from OnGet, from OnPost and from
        /// SearchGridViewDataBind.
        /// </summary>
        private async Task LoadAsseCheck()
        {
            _LocationList = await CommonObj.LoadLocation();
            _AssetCategoryList = await CommonObj.LoadCategory();
            _StatusList = await CommonObj.LoadStatus();
            _ReasonList = await CommonObj.LoadRason();
        }
        /// <summary>
        /// Null tag and name filters become empty strings before the query, so an empty text box is
        /// sent as an empty string. The query is limited to the session's organisation and store
        /// location, and it uses the bound date range, location and category.
        /// </summary>
        private async Task SearchGridViewDataBind()
        {
            AllowPrint = false;
            AssetAdjustmentDetail _Audit = new AssetAdjustmentDetail();
            AssetTag = AssetTag ?? "";
            AssetName = AssetName ?? "";


            List<AssetAdjustmentDetail> AssetAdjustmentList = await AssetAdjustmentDBObject.GetAssetAdjustmentListData
                (SecuritySession.UserProfile.OrgId, 
                SecuritySession.UserProfile.StoreLocationId,FromDate, ToDate,
                LocationId, AssetCategoryId, AssetTag, AssetName);
            _AssetAdjustmentList = AssetAdjustmentList;
            await LoadAsseCheck();

        }

        /// <summary>
        /// Builds the report request and picks PDF or on-screen output from the
        /// sCommon.IsShowReportInPDF user setting. It then asks CommonFunction for the result and
        /// logs a View Report audit entry before returning the result as JSON. FromDate, ToDate and
        /// Number here are handler parameters, and they hide the bound properties of the same
        /// names.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ReportId,string Number)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, FromDate, ToDate, Number);
            bool isPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (isPDF)
            {
                reportDetailData.ViewMode = "PDF";
            }
            else
            {
                reportDetailData.ViewMode = "Screen";
            }
            string Result = await commonFunction.GetReportDetail(reportDetailData, ReportId);
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                (int)FinancialManagementScreenId.AssetManagement.AssetAdjustment, "View Report", 0, "View Report", (int)DbAuditServiceType.FinancialManagementService, (int)ServiceAuditEvents.webAudit, false, false, null);
            return new JsonResult(Result);
        }

        /// <summary>
        /// Describes a single stored procedure that feeds the AssetAdjustment dataset, stamped with
        /// the user, organisation and store location. Errors are only logged, so the caller carries
        /// on with whatever fields were set before the failure.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, string FromDate, string ToDate, string Number)
        {
            try
            {
                reportDetailData.Id = 167;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc reportSProc = new ReportSProc();
                reportDetailData.DataSetName = "AssetAdjustment";
                reportSProc.Name = "[sAssetManagement].[pRptAssetAdjustmentGet]";
                reportSProc.TableName = "pRptAssetAdjustmentGet";
                reportSProc.Parameters = GetParameters(Number,FromDate,ToDate);
                reportDetailData.SProc.Add(reportSProc);

                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.AssetManagement.AssetAdjustment);
                reportDetailData.ReportType = ReportType.Landscape;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Parameters are added in this order: organisation, store location and adjustment number,
        /// then the dates.
        /// </summary>
        private List<ReportParameter> GetParameters(string Number, string FromDate, string ToDate)
        {
            List<ReportParameter> reportParameters = new List<ReportParameter>();
            ReportParameter reportParameterItem = null;
            reportParameterItem = new ReportParameter();
            reportParameterItem.Name = "@rOrgId";
            reportParameterItem.Value = SecuritySession.UserProfile.OrgId.ToString();
            reportParameterItem.Type = System.Data.DbType.Int32;
            reportParameters.Add(reportParameterItem);

            reportParameterItem = new ReportParameter();
            reportParameterItem.Name = "@rStoreLocationId";
            reportParameterItem.Value = SecuritySession.UserProfile.StoreLocationId.ToString();
            reportParameterItem.Type = System.Data.DbType.Int32;
            reportParameters.Add(reportParameterItem);

            reportParameterItem = new ReportParameter();
            reportParameterItem.Name = "@rNumber";
            reportParameterItem.Value = (Number.Length > 0) ? Number : string.Empty;
            reportParameterItem.Type = System.Data.DbType.String;
            reportParameters.Add(reportParameterItem);

            // A date parameter is added only when its text is non-empty, so an empty FromDate
            // leaves @rFromDate out entirely. Convert.ToDateTime parses the text using the current
            // culture, and the value is then rewritten as yyyy/MM/dd for the procedure.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            {
                reportParameterItem = new ReportParameter();
                reportParameterItem.Name = "@rFromDate";
                reportParameterItem.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                reportParameterItem.Type = System.Data.DbType.Date;
                reportParameters.Add(reportParameterItem);
            }
            if (!string.IsNullOrEmpty(ToDate.ToString()))
            {
                reportParameterItem = new ReportParameter();
                reportParameterItem.Name = "@rToDate";
                reportParameterItem.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                reportParameterItem.Type = System.Data.DbType.Date;
                reportParameters.Add(reportParameterItem);
            }

            return reportParameters;
        }
    }

}
