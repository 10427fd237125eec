/*
 * Runs a Razor page for asset audits. It can load an existing audit by number, search assets by
 * location, category, status, code and name into a grid, save a checked audit posted as JSON, and
 * build the audit report. The constructor sets the connection strings, the screen title and the
 * user's create, update, delete and print rights for each page instance, and the handlers read and
 * override those flags. Both GET and the search POST fill the location, status and category
 * dropdowns through LoadAsseCheck. The grid list is filled either by getControlsValue or by
 * SearchGridViewDataBind.
 */
#region Assets

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Threading.Tasks;

#endregion Assets

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAudit
{
    /// <summary>
    /// Create class
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Filled in the constructor from configuration through getconnectionstring; the injected
        /// options go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;

        // Create new user rights
        public bool AllowCreate { get; set; }

        // Allow Edit user rights

        public bool AllowEdit { get; set; }

        // Allow Delete user rights

        public bool AllowDelete { get; set; }

        /// <summary>
        /// Set once in the constructor from the screen id and the connection strings.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Starts as the print right, but OnGet and SearchGridViewDataBind reset it, so it is true
        /// only when an existing audit was loaded by number.
        /// </summary>
        public bool AllowPrint { get; set; }

        /// <summary>
        /// Bound from the posted form; OnPostSaveRecord copies it onto the saved audit header.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public int AssetCategoryId { get; set; }

        [BindProperty]
        public int LocationId { get; set; }

        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public Int16 Number { get; set; }

        [BindProperty]
        public int AssetAuditId { get; set; }

        /// <summary>
        /// Bound but not read by any handler shown here.
        /// </summary>
        [BindProperty]
        public string AssetAutitNumber { get; set; }

        [BindProperty]
        public String AuditedBy { get; set; }

        [BindProperty]
        public String LocationName { get; set; }

        [BindProperty]
        public String AssetCategoryName { get; set; }

        [BindProperty]
        public String AssetStatusName { get; set; }

        [BindProperty]
        public String AssetName { get; set; }

        [BindProperty]
        public String AssetTag { get; set; }

        [BindProperty]
        public int AssetTagId { get; set; }

        /// <summary>
        /// Nullable so a form post can leave it unset.
        /// </summary>
        [BindProperty]
        public Boolean? AssetCheck { get; set; }

        [BindProperty]
        public List<SelectListItem> _LocationList { get; set; }

        [BindProperty]
        public List<SelectListItem> _StatusList { get; set; }

        [BindProperty]
        public List<SelectListItem> _AssetCategoryList { get; set; }

        [BindProperty]
        public List<SelectListItem> _AssetCheckList { get; set; }

        /// <summary>
        /// Grid rows, filled either from a stored audit in getControlsValue or from the search in
        /// SearchGridViewDataBind.
        /// </summary>
        [BindProperty]
        public List<AssetAuditDetail> _AssetAuditList { get; set; }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle and before any DB helper property is used, because
            // they all read this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetAudit, strConnectionString);
            Configuration = configuration;
            // Runs last so the four permission flags are ready before any handler runs.
            GetPermission();
        }

        /// <summary>
        /// Expression-bodied, so every access builds a new helper around the current connection
        /// strings and configuration.
        /// </summary>
        private CommonAssetAudit CommonObj => new CommonAssetAudit(strConnectionString, Configuration);

        /// <summary>
        /// Builds a new data-access object on each access, as the other helper properties here do.
        /// </summary>
        public AssetAuditDB AssetAuditDBObject => new AssetAuditDB(strConnectionString);
        public AssetMasterDB AssetMasterDBObject => new AssetMasterDB(strConnectionString);

        private Common.CommonFunction commonFunction => new Common.CommonFunction(strConnectionString, Configuration);

        private void GetPermission()
        {
            // Each flag is the result of a separate permission check for the asset audit task, one
            // for each permission type.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAudit, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAudit, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAudit, PermissionType.Delete);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAudit, PermissionType.Print);
        }

        /// <summary>
        /// The id is an audit number, not a numeric key. With a number the page shows that audit in
        /// read-only mode; without one it opens a blank audit.
        /// </summary>
        public async Task OnGet(string id)
        {
            try
            {
                // Dropdowns are loaded first, so they are filled even when the audit lookup finds
                // nothing.
                await LoadAsseCheck();
                AllowPrint = false;
                if (id != null)
                {
                    await getControlsValue(id);
                    // An audit that already exists cannot be created again from this view, but it
                    // can be printed.
                    AllowCreate = false;
                    AllowPrint = true;
                }
                else
                {
                    // Checks the create right again, giving the same result the constructor
                    // already set.
                    AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAudit, PermissionType.Create);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and shown as a message; the page still renders with whatever
                // state was set before the error.
                Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Search handler: it binds the filter properties from the form, fills the grid, and then
        /// renders the page again.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
                // Loads the dropdowns again because SearchGridViewDataBind returns early, without
                // loading them, when no location is selected.
                await LoadAsseCheck();
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                // Uses the "Message" key, not "ErrorMessage" as the other handlers do.
                TempData["Message"] = "Error on loading data";
            }

            return Page();
        }

        /// <summary>
        /// AJAX save. The body is JSON with LocationId, AuditedBy and a DataList array of rows; the
        /// result is the code returned by the save call, or an empty string if nothing was saved.
        /// </summary>
        public async Task<ActionResult> OnPostSaveRecord([FromBody] object DataList, string LocationId, string AuditedBy)
        {
            AssetAuditDetail _AssetAuditStock = new AssetAuditDetail();
            LordeFen.Core.Business.FinancialManagementBE.AssetAudit _AssetAudit = new LordeFen.Core.Business.FinancialManagementBE.AssetAudit();

            _AssetAudit.AssetAuditDetailList = new List<AssetAuditDetail>();
            string ResultCode = "";

            // Without the create right, nothing is saved or logged, and the result is an empty
            // string.
            if (!AllowCreate)
            {
                return new JsonResult(ResultCode);
            }

            try
            {
                // Parsed as a dynamic object, so missing or misnamed JSON fields fail at run time
                // inside the try block, not at compile time.
                dynamic dataSource = JsonConvert.DeserializeObject(DataList.ToString());
                var locationId = dataSource.LocationId.Value;
                var auditedby = dataSource.AuditedBy.Value;

                // When model validation fails, nothing is saved, but the activity log below is
                // still written and an empty code is returned.
                if (ModelState.IsValid)
                {
                    #region Audit

                    _AssetAudit.Id = Id;
                    _AssetAudit.LocationId = Convert.ToInt32(locationId);
                    // The owner fields come from the session, not from the posted JSON.
                    _AssetAudit.CreatedUserId = SecuritySession.UserProfile.UserId;
                    _AssetAudit.OrgId = SecuritySession.UserProfile.OrgId;

                    _AssetAudit.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // A null auditor becomes an empty string before saving.
                    _AssetAudit.AuditedBy = auditedby ?? "";

                    foreach (var item in dataSource.DataList)
                    {
                        _AssetAuditStock = new AssetAuditDetail();
                        _AssetAuditStock.AssetCode = item.AssetCode;
                        _AssetAuditStock.AssetName = item.AssetName;
                        _AssetAuditStock.AssetId = item.AssetId;

                        // The row status is kept as posted; after the loop the header status takes
                        // the status of the last row.
                        _AssetAuditStock.StatusId = item.StatusId;

                        // The category comes from the bound page property, not from the row, and
                        // values of zero or less become 0.
                        if (AssetCategoryId > 0)
                        {
                            _AssetAuditStock.AssetCategoryId = AssetCategoryId;
                        }
                        else
                        {
                            _AssetAuditStock.AssetCategoryId = 0;
                        }

                        // Only the exact strings "true" and "false" set the flag; any other value
                        // leaves the detail's default.
                        if (item.AssetCheck == "true")
                        {
                            _AssetAuditStock.AssetCheck = true;
                        }
                        else if (item.AssetCheck == "false")
                        {
                            _AssetAuditStock.AssetCheck = false;
                        }

                        //Audit Detail Add to Audit List

                        _AssetAudit.AssetAuditDetailList.Add(_AssetAuditStock);
                        // Each pass overwrites StatusId, so with rows of status 2, 2 and 5 the
                        // header gets 5. With an empty DataList the bound value is kept.
                        StatusId = _AssetAuditStock.StatusId;
                    }

                    if (_AssetAudit != null)
                    {
                        _AssetAudit.StatusId = StatusId;
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "No data are Selected";
                        return Page();
                    }

                    // The save receives the header and all its detail rows in one call, and its
                    // return value is passed back to the caller.
                    ResultCode = await AssetAuditDBObject.SaveAssetAuditData(_AssetAudit);

                    #endregion Audit
                }
            }
            catch (Exception ex)
            {
                // The error is logged and stored in TempData, but the JSON response still carries
                // the last ResultCode value.
                Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error On Creation";
            }

            //To Track the Data Changed
            await AuditHelper.CreateAuditActivityLog(
                        SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId,
                        (int)FinancialManagementScreenId.AssetManagement.AssetAudit,
                        "Create",
                        0,
                        "",
                        (int)PayrollModuleId.FinancialManagement,
                        (int)ScreenCategoryId.Task,
                        false,
                        false);

            // The activity log above is written whether the save succeeded or failed, but not when
            // the create check returned early.
            return new JsonResult(ResultCode);
        }

        /// <summary>
        /// Fills the header properties and the grid from a stored audit. The lookup is limited to
        /// the user's store location.
        /// </summary>
        public async Task getControlsValue(string _AssetAuditNo)
        {
            AssetAuditDetail _AssetAudit = new AssetAuditDetail();

            var value = await AssetAuditDBObject.GetAssetAuditDataByNumber(_AssetAuditNo, SecuritySession.UserProfile.StoreLocationId);

            // The header fields come from the first row; every returned row goes into the grid.
            if (value != null && value.Count > 0)
            {
                Id = value[0].Id;
                LocationId = value[0].LocationId;
                AssetCategoryId = value[0].AssetCategoryId;
                StatusId = value[0].StatusId;
                AssetTag = value[0].AssetCode;
                AssetName = value[0].AssetName;
                AuditedBy = value[0].Auditedby;
                AssetAuditId = value[0].AssetAuditId;
                _AssetAudit.OrgId = SecuritySession.UserProfile.OrgId;
                _AssetAudit.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                #region SearchGridFill Query

                _AssetAudit.AssetCategoryId = AssetCategoryId;
                _AssetAudit.StatusId = StatusId;
                _AssetAudit.AssetCode = AssetTag ?? "";
                _AssetAudit.AssetName = AssetName ?? "";

                // Datalist insert
                _AssetAuditList = value;

                #endregion SearchGridFill Query
            }
            else
            {
                // If no rows match the number, the properties keep their defaults and only an
                // error message is set.
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Looks up an asset by its code for the user's organization and store location, with the
        /// second filter left empty, and returns the result to the client as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetAssetDetails(string AssetCodeCode)
        {
            var assetResult = await AssetMasterDBObject.FetchData(SecuritySession.UserProfile.OrgId, AssetCodeCode, "", SecuritySession.UserProfile.StoreLocationId);

            return new JsonResult(assetResult);
        }

        /// <summary>
        /// Replaces the three dropdown lists. The asset check list is not filled here.
        /// </summary>
        private async Task LoadAsseCheck()
        {
            #region Asset List

            _LocationList = await CommonObj.LoadLocation(); // Load location details
            _StatusList = await CommonObj.LoadStatus(); // Load Status details
            _AssetCategoryList = await CommonObj.LoadCategory(); // Load Category details

            #endregion Asset List
        }

        /// <summary>
        /// Runs the asset search from the bound filter properties. A location is required; the
        /// other filters use 0 or an empty string to mean no filter.
        /// </summary>
        private async Task SearchGridViewDataBind()
        {
            AssetAuditDetail _AssetAudit = new AssetAuditDetail();

            // A search result is never printable, so print is turned off before the location
            // check.
            AllowPrint = false;

            // Without a location the grid stays unchanged and only a message is set.
            if (LocationId == 0)
            {
                TempData["ErrorMessage"] = "Select Location";
                return;
            }

            #region SearchGridFill Query

            // To Execute The GET Query

            if (LocationId > 0)
            {
                // Any positive location passes through; this branch always runs because zero
                // already returned.
                _AssetAudit.LocationId = LocationId;
            }
            else
            {
                _AssetAudit.LocationId = 0;
            }
            _AssetAudit.OrgId = SecuritySession.UserProfile.OrgId;
            _AssetAudit.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            // Values of zero or less become 0, so a bound category of -1 is sent as 0.
            if (AssetCategoryId > 0)
            {
                _AssetAudit.AssetCategoryId = AssetCategoryId;
            }
            else
            {
                _AssetAudit.AssetCategoryId = 0;
            }
            if (StatusId > 0)
            {
                _AssetAudit.StatusId = StatusId;
            }
            else
            {
                _AssetAudit.StatusId = 0;
            }

            // Null tag and name become empty strings, so the lookup gets no null text filters.
            _AssetAudit.AssetCode = AssetTag ?? "";
            _AssetAudit.AssetName = AssetName ?? "";

            // Datalist insert
            _AssetAuditList = await AssetAuditDBObject.GetAssetAuditListData(_AssetAudit, LocationId);

            #endregion SearchGridFill Query

            await LoadAsseCheck();
        }

        /// <summary>
        /// Builds the report request for one audit, chooses PDF or screen output from a user
        /// setting, asks the common helper for the report, logs the view, and returns the helper's
        /// string as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int ReportId, int AssetAuditId)
        {
            var reportData = new ReportDetail();

            // Errors inside GetReportDetail are only logged, so a partly filled request can still
            // be sent on.
            GetReportDetail(reportData, AssetAuditId);

            // The report is shown as PDF when the setting converts to true, and on screen
            // otherwise.
            bool value = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (value)
            {
                reportData.ViewMode = "PDF";
            }
            else
            {
                reportData.ViewMode = "Screen";
            }

            string Result = await commonFunction.GetReportDetail(reportData, ReportId);

            // To Audit the report View
            await AuditHelper.CreateAuditActivityLog(
                                SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                (int)FinancialManagementScreenId.AssetManagement.AssetAudit,
                                "View Report",
                                0,
                                "View Report",
                                (int)PayrollModuleId.FinancialManagement,
                                (int)ScreenCategoryId.Task,
                                false,
                                false);

            return new JsonResult(Result);
        }

        /// <summary>
        /// Fills the request with a single stored procedure, its dataset type, RDLC format,
        /// portrait layout and the session's printer and owner ids.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int AssetAuditId)
        {
            try
            {
                reportDetailData.Id = (int)LordeFen.Core.Framework.FinancialManagement.ReportId.AssetAudit;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc reportSProc = new ReportSProc();

                reportDetailData.DataSetName = "AssetAudit";
                reportSProc.Name = "sAssetManagement.pRptAssetAuditListGet";
                // The table name must match the name the report's dataset expects for this
                // procedure.
                reportSProc.TableName = "pRptAssetAuditListGet"; ;
                reportSProc.Parameters = GetParameters(AssetAuditId);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.AssetManagement.AssetAudit);
                reportDetailData.ReportType = ReportType.RDLC;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds the three Int32 parameters the report procedure takes: organization, store
        /// location and audit id, all except the audit id taken from the session.
        /// </summary>
        private List<ReportParameter> GetParameters(int AssetAuditId)
        {
            List<ReportParameter> reportParameter = new List<ReportParameter>();
            ReportParameter param = null;

            param = new ReportParameter();
            param.Name = "@rOrgId";
            param.Value = SecuritySession.UserProfile.OrgId;
            param.Type = DbType.Int32;
            reportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rStoreLocationId";
            param.Value = SecuritySession.UserProfile.StoreLocationId;
            param.Type = DbType.Int32;
            reportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rAssetAuditId";
            // Ids of zero or less are sent as 0, so -5 becomes 0.
            param.Value = AssetAuditId > 0 ? AssetAuditId : 0;
            param.Type = DbType.Int32;
            reportParameter.Add(param);

            return reportParameter;
        }

        /// <summary>
        /// Holds dropdown ids and names, all as strings.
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
