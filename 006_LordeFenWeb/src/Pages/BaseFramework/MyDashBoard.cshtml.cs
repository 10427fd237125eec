/*
 * Builds a per-user dashboard page: on GET it reads which dashlets the user has chosen, loads data
 * for each one and stores a DataSet or list with a row-count label, then fills the near-expiry
 * month picker, the user's alert subscriptions and the OPD feedback set. The bound DashletList and
 * AlertList go to the view and come back on post, where the checked rows are written as XML
 * attribute rows and sent to update stored procedures. Other handlers remove one dashlet, return
 * near-expiry rows as JSON, or redirect back with a button id. Data-access objects are built fresh
 * on every property read from the connection string resolved in the constructor, and most failures
 * are logged through Serilog rather than thrown.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Text;

using Framework = LordeFen.Core.Framework;
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using FrontOfficeBE = LordeFen.Core.Business.FrontOfficeBE;
using SupportBE = LordeFen.Core.Business.Support;
using SupportMyDashboardBE = LordeFen.Core.Business.Support.MyDashboardBE;

using LordeFen.Core;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.Support;
using LordeFen.Infrastructure.Business.Support.MyDashboardDA;
using LordeFen.Web.Pages.Pages;
using LordeFen.Core.Business.Support.MyDashboardBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FrontOfficeBE;
using System.Data;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.BaseFramework
{
    /// <summary>
    /// The framework will not demand an authenticated user for this page, yet the constructor and
    /// every loader read the current profile from SecuritySession.UserProfile.
    /// </summary>
    [AllowAnonymous]
    public class MyDashBoardModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value returned by getconnectionstring(configuration), not the injected
        /// options, which only go to the base class and SetScreenTitle; every data-access object
        /// below is built from this field.
        /// </summary>
        readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed on to MyDashboardDB and StockAlertDA when they are created.
        /// </summary>
        readonly IOptions<AppSettings> AppSetting;

        public readonly IHttpContextAccessor _context;
        public readonly IConfiguration _Configuration;
        public string ScreenName { get; set; }
        /// <summary>
        /// Of the three permission flags, only AllowCreate is set (in GetPermission); AllowEdit and
        /// AllowDelete stay at their default false.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Set to true by DashletDataBind when the user has dashlet 1, which also loads the
        /// appointment list; the other Is* flags below follow the same pattern for their own
        /// dashlet ids.
        /// </summary>
        [BindProperty]
        public bool IsCircular { get; set; }
        [BindProperty]
        public bool IsOPDTotalList { get; set; }
        /// <summary>
        /// Filled from the optional btn query value on GET (null gives 0), posted back by the view,
        /// and sent again as btn by OnPostAR and OnPostMD so the value survives the redirect.
        /// </summary>
        [BindProperty]
        public int btnId { get; set; }
        [BindProperty]
        public bool IsExpiredMedicine { get; set; }
        [BindProperty]
        public bool IsReorderStock { get; set; }
        /// <summary>
        /// True only when the user profile has a positive UserSourceId; set in the constructor.
        /// </summary>
        [BindProperty]
        public bool IsSaveAlertRecipient { get; set; }
        [BindProperty]
        public bool IsSafetyStock { get; set; }
        [BindProperty]
        public bool IsFixedAsset { get; set; }

        /// <summary>
        /// Holds only appointments that are not obsolete and have ExaminationId 0, filtered in
        /// SearchAppointmentList.
        /// </summary>
        [BindProperty]
        public List<AppointmentScheduling> AppointmentList { get; set; }

        /// <summary>
        /// Number of months for the near-expiry search, 1 to 6 from NearExpiryList;
        /// SearchNearExpiry treats 0 as 1.
        /// </summary>
        [BindProperty]
        public int NearExpiryId { get; set; }
        /// <summary>
        /// Six options with values "1" to "6" and text such as "3- Month", built by
        /// NearExpiryListing.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> NearExpiryList { get; set; }
        /// <summary>
        /// Filled on GET from sSecurity.pUserDashletGet and posted back with IsCheck set per row,
        /// which OnPostSaveDashlet reads to build its XML.
        /// </summary>
        [BindProperty]
        public List<SupportMyDashboardBE.MyDashboard.GetDashletlist> DashletList { get; set; }
        /// <summary>
        /// Filled on GET by AlertDataBind and posted back with the checked rows and their SMS,
        /// email and recurrence choices for OnPostSaveAlert.
        /// </summary>
        [BindProperty]
        public List<SupportMyDashboardBE.MyDashboard.GetAlertlist> AlertList { get; set; }

        [BindProperty]
        public DataSet ExpiredMedicines { get; set; }

        /// <summary>
        /// Each *InnerHtml label starts null and gets " (n)" appended when the first table of its
        /// result has n &gt; 0 rows; concatenating onto null yields just the suffix, so 5 rows
        /// gives " (5)". With no rows the label stays null.
        /// </summary>
        [BindProperty]
        public string AppointmentInnerHtml { get; set; }

        [BindProperty]
        public DataSet dsUserFav { get; set; }
        [BindProperty]
        public string FavScreenInnerHtml { get; set; }

        [BindProperty]
        public DataSet AssetMaintenance { get; set; }
        [BindProperty]
        public string AssetMaintenanceInnerHtml { get; set; }

        [BindProperty]
        public bool IsAssetMaintenance { get; set; }

        [BindProperty]
        public DataSet AssetRenewds { get; set; }
        [BindProperty]
        public string AssetRenewInnerHtml { get; set; }

        [BindProperty]
        public bool IsAssetRenew { get; set; }

        [BindProperty]
        public DataSet Siknessds { get; set; }

        [BindProperty]
        public string SiknessInnerHtml { get; set; }

        [BindProperty]
        public bool IsSickness { get; set; }

        [BindProperty]
        public DataSet APCds { get; set; }

        [BindProperty]
        public string APCInnerHtml { get; set; }

        [BindProperty]
        public bool IsAPC { get; set; }

        [BindProperty]
        public DataSet ILds { get; set; }
        /// <summary>
        /// Filled by GetOPDList only when the user has dashlet 23.
        /// </summary>
        [BindProperty]
        public DataSet OPDds { get; set; }
        [BindProperty]
        public string ILInnerHtml { get; set; }

        [BindProperty]
        public bool IsIL { get; set; }

        [BindProperty]
        public DataSet TCds { get; set; }

        [BindProperty]
        public string TCInnerHtml { get; set; }

        [BindProperty]
        public bool IsTC { get; set; }
        [BindProperty]
        public DataSet NearExpiryds { get; set; }
        [BindProperty]
        public string NearExpiryInnerHtml { get; set; }
        [BindProperty]
        public bool IsNearExpiry { get; set; }
        [BindProperty]
        public DataSet PMEDueds { get; set; }
        [BindProperty]
        public string PMEDueInnerHtml { get; set; }
        [BindProperty]
        public bool IsPMEDue { get; set; }
        [BindProperty]
        public DataSet EmployeeTrainingds { get; set; }
        [BindProperty]
        public string EmployeeTrainingInnerHtml { get; set; }
        [BindProperty]
        public bool IsEmployeeTraining { get; set; }
        [BindProperty]
        public string FixedAssetInnerHtml { get; set; }
        [BindProperty]
        public DataSet Reorderds { get; set; }
        [BindProperty]
        public DataSet FixedAssetds { get; set; }
        [BindProperty]
        public DataSet StockStatusds { get; set; }
        [BindProperty]
        public string ReorderStockInnerHtml { get; set; }
        [BindProperty]
        public string ExpiredMedicineInnerHtml { get; set; }
        [BindProperty]
        public string BelowSafetyStockInnerHtml { get; set; }
        /// <summary>
        /// Not bound from the request; reloaded on every GET by OPDFeedbackDetailBind and stays
        /// null if that call fails.
        /// </summary>
        public DataSet _OPDFeedback { get; set; }


        /// <summary>
        /// Sets connection, configuration and screen title, decides whether the user can save alert
        /// recipients and reads the create permission; any exception is logged and swallowed, so
        /// the page can still be built with some members unset.
        /// </summary>
        public MyDashBoardModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _AppSetting)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                _Configuration = configuration;
                ScreenName = SetScreenTitle(BaseFrameworkBE.BaseframeworkScreenId.Security.MyDashBoard, _strConnectionString);
                AppSetting = _AppSetting;
                _context = httpContextAccessor;
                // A positive UserSourceId marks a user linked to a source record;
                // SearchAppointmentList uses the same test to choose the doctor filter.
                if (SecuritySession.UserProfile.UserSourceId > 0)
                {
                    IsSaveAlertRecipient = true;
                }
                else
                {
                    IsSaveAlertRecipient = false;
                }
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A new clConn is created on every read, so one stored-procedure call here builds one
        /// instance for the call and one for each GetSqlParam argument.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Like the properties below, builds a new helper object on each access from the stored
        /// connection string and configuration.
        /// </summary>
        public LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, _Configuration, _context);
            }
        }
        public AppointmentSchedulingDB ASDBObject
        {
            get
            {
                return new AppointmentSchedulingDB(strConnectionString);
            }
        }
        /// <summary>
        /// MyDashboardDB also needs configuration and app settings; it is used by GetOPDList.
        /// </summary>
        public MyDashboardDB MyDashboardDBObject
        {
            get
            {
                return new MyDashboardDB(strConnectionString, _Configuration, AppSetting);
            }
        }
        /// <summary>
        /// StockAlertDA serves most of the stock, asset, training and health dashlets below.
        /// </summary>
        public StockAlertDA SADBObject
        {
            get
            {
                return new StockAlertDA(strConnectionString, AppSetting);
            }
        }
        #region Methods
        /// <summary>
        /// Reads only the create permission for the dashboard task; the result is kept in
        /// AllowCreate.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Security.MyDashBoard, BaseFrameworkBE.PermissionType.Create);
        }
        /// <summary>
        /// The order matters: DashletDataBind runs before the month picker is built and reads
        /// NearExpiryId while it is still 0 on GET, which SearchNearExpiry turns into 1.
        /// AlertDataBind has no catch of its own, so a failure there ends the GET with an
        /// exception, while dashlet and feedback failures are only logged.
        /// </summary>
        public async Task OnGet(int? btn)
        {
            // A null btn gives 0; otherwise the value is formatted and parsed back, giving the
            // same integer, for example 4 becomes 4.
            btnId = btn.HasValue ? int.Parse(btn.ToString()) : 0;

            await DashletDataBind();
            NearExpiryListing();
            await AlertDataBind();
            await OPDFeedbackDetailBind();

        }
        /// <summary>
        /// Builds the 1 to 6 month options fresh on each GET; nothing here sets the selected item.
        /// </summary>
        private void NearExpiryListing()
        {
            var nearexpirylist = new List<SelectListItem>();

            for (int i = 1; i <= 6; i++)
            {
                nearexpirylist.Add(new SelectListItem { Text = i.ToString() + "- Month", Value = i.ToString() });

            }
            this.NearExpiryList = nearexpirylist;
        }
        /// <summary>
        /// Redirects to the GET handler with the posted btnId as the btn query value, for example
        /// btnId 3 gives ./MyDashboard?btn=3; OnPostMD below does the same without awaiting
        /// anything.
        /// </summary>
        public async Task<ActionResult> OnPostAR()
        {
            return RedirectToPage("./MyDashboard", "", new { btn = btnId });
        }
        public ActionResult OnPostMD()
        {
            return RedirectToPage("./MyDashboard", "", new { btn = btnId });
        }
        /// <summary>
        /// Loads the alert events for the current organisation and recipient, using the user's
        /// source type and the user id as the recipient source, then writes an audit activity
        /// record for the dashboard screen on every load.
        /// </summary>
        private async Task AlertDataBind()
        {
            IEnumerable<SupportMyDashboardBE.MyDashboard.GetAlertlist> _ILListquery = await clConnObj.ExecuteSQLAsync<SupportMyDashboardBE.MyDashboard.GetAlertlist>
            ("sAlert.pAlertRecipientGet", CommandType.StoredProcedure,
             clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
             clConnObj.GetSqlParam("@rRecipientSourceTypeId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceTypeId.ToString()),
             clConnObj.GetSqlParam("@rRecipientSourceId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
             );

            var _getALertlist = _ILListquery.ToList();
            this.AlertList = _getALertlist;

            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)Framework.BaseFrameworkBE.BaseframeworkScreenId.Security.MyDashBoard, "Alert Recipient", 0, "", 3, 2023);
        }
        /// <summary>
        /// Asks for OPD totals over the whole span from 1 January 1900 up to the current moment,
        /// for the user's organisation, user id and location.
        /// </summary>
        public async Task GetOPDList()
        {
            DateTime FromDate; DateTime ToDate;
            // "01/01/1900" reads as 1 January 1900 whether the current culture puts day or month
            // first.
            FromDate = Convert.ToDateTime("01/01/1900");
            ToDate = DateTime.Now;

            this.OPDds = await this.MyDashboardDBObject.GetOPDTotallist(FromDate, ToDate, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.LocationId);

        }
        /// <summary>
        /// Reads the user's dashlets, keeps the full list for the view, then for each row switches
        /// on UserDashletId as text and awaits the matching loader one after another. Ids without a
        /// case stay in DashletList but load nothing. An exception in any loader leaves the loop at
        /// that point, so later dashlets are not loaded; the catch only logs it.
        /// </summary>
        private async Task DashletDataBind()
        {
            try
            {
                var _MdListquery = await clConnObj.ExecuteSQLAsync<SupportMyDashboardBE.MyDashboard.GetDashletlist>("sSecurity.pUserDashletGet", CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                 );

                var _LCresult = _MdListquery.ToList();
                this.DashletList = _LCresult;

                DateTime DayThis = DateTime.Now;
                int Day = DayThis.Day;
                DayThis = DateTime.Now;
                int Month = DayThis.Month;
                for (int i = 0; i < _LCresult.Count; i++)
                {
                    switch (_LCresult[i].UserDashletId.ToString())
                    {

                        case "1":
                            this.IsCircular = true;
                            await SearchAppointmentList();

                            break;
                        case "8":
                            this.IsExpiredMedicine = true;
                            await SearchExpiredMedicine();

                            break;
                        case "9":
                            this.IsReorderStock = true;
                            await SearchReorderStock();

                            break;
                        case "10":
                            this.IsSafetyStock = true;
                            await SearchStockStatus();

                            break;
                        case "13":
                            this.IsFixedAsset = true;
                            await SearchFixedAssetCheckDue();

                            break;

                        case "14":
                            this.IsAssetMaintenance = true;
                            await SearchFixedAssetMaintenanceDue();

                            break;
                        case "15":
                            this.IsAssetRenew = true;
                            await SearchAssetRenewDue();

                            break;
                        case "16":
                            this.IsEmployeeTraining = true;
                            await SearchEmployeeTraning();

                            break;
                        case "17":
                            this.IsNearExpiry = true;
                            // On GET NearExpiryId has not been bound yet, so this passes 0 and the
                            // search uses a one-month window.
                            await SearchNearExpiry(this.NearExpiryId);

                            break;
                        case "18":
                            this.IsSickness = true;
                            await SearchSiknesscount();

                            break;
                        case "20":
                            this.IsAPC = true;
                            await SearchActivityPlannerCalender();

                            break;
                        case "21":
                            this.IsTC = true;
                            await SearchStockTransferDetail();

                            break;
                        case "22":
                            this.IsIL = true;
                            await Injurylist();

                            break;
                        case "12":
                            this.IsPMEDue = true;
                            await SearchPMEDueEmployee();
                            break;

                        // Dashlet 23 loads OPD totals through MyDashboardDB rather than
                        // StockAlertDA.
                        case "23":
                            this.IsOPDTotalList = true;
                            await GetOPDList();
                            break;

                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Writes the checked dashlets as one XML document and replaces the user's selection
        /// through sSecurity.pUserDashletUpdate. For user 42 with dashlets 8 and 13 checked the
        /// body is &lt;Table&gt; followed by &lt;RoleDashlet UserId = '42' DashletId = '8' /&gt;
        /// and &lt;RoleDashlet UserId = '42' DashletId = '13' /&gt;, then &lt;/Table&gt;; with
        /// nothing checked only the empty Table element is sent. The procedure must return "1",
        /// otherwise an error message is put in TempData; the redirect happens in every case.
        /// </summary>
        public async Task<ActionResult> OnPostSaveDashlet()
        {

            try
            {

                string ImpReqXMl = string.Empty;
                StringBuilder xmlString = new StringBuilder();

                xmlString.Append("<Table>\r\n");
                var AlertRecordIds = new List<int>();


                for (int i = 0; i < DashletList.Count; i++)
                {
                    if (DashletList[i].IsCheck)
                    {
                        string _nodeName = "RoleDashlet";
                        xmlString.Append("<" + _nodeName + " ");
                        xmlString.Append("UserId = '" + SecuritySession.UserProfile.UserId.ToString() + "' ");

                        // The id is parsed to an integer and formatted again; text that is not an
                        // integer throws here, the catch below logs it and nothing is saved.
                        xmlString.Append("DashletId = '" + int.Parse(DashletList[i].RoleDashletId.ToString()).ToString() + "' ");

                        xmlString.Append("/>\r\n");

                    }
                }

                xmlString.Append("</Table>");
                ImpReqXMl = xmlString.ToString();

                string _Result= await clConnObj.ExecuteSQLScalarAsync("sSecurity.pUserDashletUpdate", CommandType.StoredProcedure,
             clConnObj.GetSqlParam("@rRoleDashletImpXml", SqlDbType.NVarChar, ImpReqXMl),
             clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString())
             );

                if (_Result !="1")
                {
                    TempData["ErrorMessaage"] = "Error in Saving Data";

                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./MyDashBoard");
        }
        /// <summary>
        /// Writes each checked alert as an AlertRecipient row and sends the set to
        /// sAlert.pAlertRecipientUpdate for the current organisation and recipient. Booleans are
        /// written through ToString, so they appear as 'True' or 'False'. The dashlet and mobile
        /// channels are always False, FrequencyId is always 0 and RecureOn is always empty. The
        /// procedure must return "1" or an error message goes to TempData; the page redirects
        /// either way.
        /// </summary>
        public async Task<ActionResult> OnPostSaveAlert()
        {

            try
            {

                string ImpReqXMl = string.Empty;
                StringBuilder xmlString = new StringBuilder();

                xmlString.Append("<Table>\r\n");
                var AlertRecordIds = new List<int>();


                for (int i = 0; i < AlertList.Count; i++)
                {
                    if (AlertList[i].IsCheck)
                    {
                        string _nodeName = "AlertRecipient";
                        xmlString.Append("<" + _nodeName + " ");
                        // EventId and the weekly and monthly recurrence texts go through
                        // SecurityElement.Escape so quotes, ampersands and angle brackets cannot
                        // end the quoted attribute early.
                        xmlString.Append("EventId = '" + System.Security.SecurityElement.Escape(AlertList[i].EventId.ToString()) + "' ");
                        xmlString.Append("IsSMS = '" + AlertList[i].IsSMS.ToString() + "' ");
                        xmlString.Append("IsEmail = '" + AlertList[i].IsEmail.ToString() + "' ");
                        xmlString.Append("IsDashlet = '" + false.ToString() + "' ");
                        xmlString.Append("IsMobile = '" + false.ToString() + "' ");
                        xmlString.Append("FrequencyId = '" + 0.ToString() + "' ");
                        xmlString.Append("RecureOn = '' ");
                        xmlString.Append("IsDaily = '" + AlertList[i].IsDaily.ToString() + "' ");
                        xmlString.Append("IsWeekly = '" + AlertList[i].IsWeekly.ToString() + "' ");
                        xmlString.Append("IsMonthly = '" + AlertList[i].IsMonthly.ToString() + "' ");
                        xmlString.Append("RecureOnWeek = '" + System.Security.SecurityElement.Escape(AlertList[i].WeeklyRecurOn.ToString()) + "' ");
                        xmlString.Append("RecureOnMonth = '" + System.Security.SecurityElement.Escape(AlertList[i].MonthlyRecureOn.ToString()) + "' ");
                        xmlString.Append("/>\r\n");

                    }
                }

                xmlString.Append("</Table>");
                ImpReqXMl = xmlString.ToString();

                // The organisation and source type go out as Int here, while AlertDataBind sends
                // them as BigInt.
                string _Result = await clConnObj.ExecuteSQLScalarAsync("sAlert.pAlertRecipientUpdate", CommandType.StoredProcedure,
             clConnObj.GetSqlParam("@rAlertRecipientImpXml", SqlDbType.NVarChar, ImpReqXMl),
             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
             clConnObj.GetSqlParam("@rRecipientSourceTypeId", SqlDbType.Int, SecuritySession.UserProfile.UserSourceTypeId.ToString()),
             clConnObj.GetSqlParam("@rRecipientSourceId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
             );

                if (_Result != "1")
                {
                    TempData["ErrorMessaage"] = "Error in Saving Data";

                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./MyDashBoard");

        }

        /// <summary>
        /// Like the other count-style loaders, stores the DataSet and appends the first table's row
        /// count to the label only when the set exists, has at least one table and that table has
        /// rows.
        /// </summary>
        public async Task SearchFixedAssetCheckDue()
        {
            FixedAssetds = await SADBObject.GetFixedAssetCheckDueList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

            if (FixedAssetds != null && FixedAssetds.Tables.Count > 0)
            {

                if (FixedAssetds.Tables[0].Rows.Count > 0)
                {
                    this.FixedAssetInnerHtml = FixedAssetInnerHtml + " (" + FixedAssetds.Tables[0].Rows.Count.ToString() + ")";
                }
            }
        }
        public async Task SearchFixedAssetMaintenanceDue()
        {
            AssetMaintenance = await SADBObject.GetFixedAssetMaintenanceDueList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

            if (AssetMaintenance != null && AssetMaintenance.Tables.Count > 0)
            {

                if (AssetMaintenance.Tables[0].Rows.Count > 0)
                {
                    this.AssetMaintenanceInnerHtml = AssetMaintenanceInnerHtml + " (" + AssetMaintenance.Tables[0].Rows.Count.ToString() + ")";
                }
            }
        }
        public async Task SearchAssetRenewDue()
        {
            AssetRenewds = await SADBObject.GetAssetRenewDueList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

            if (AssetRenewds != null && AssetRenewds.Tables.Count > 0)
            {

                if (AssetRenewds.Tables[0].Rows.Count > 0)
                {
                    this.AssetRenewInnerHtml = AssetRenewInnerHtml + " (" + AssetRenewds.Tables[0].Rows.Count.ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Filtered by organisation only, and sets no count label.
        /// </summary>
        public async Task SearchPMEDueEmployee()
        {
            PMEDueds = await SADBObject.GetPMEDueEmployeeList(SecuritySession.UserProfile.OrgId);
        }
        /// <summary>
        /// The due-date alert and renewal periods come from two user configuration values parsed as
        /// integers; a missing or non-numeric value throws, which during GET stops the dashlet loop
        /// in DashletDataBind.
        /// </summary>
        public async Task SearchEmployeeTraning()
        {
            EmployeeTrainingds = await SADBObject.GetFirstAidTranning(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                int.Parse(ConfigurationHelper.GetUserConfigurationValue("FirstAid.SetDueDateAlert")),
                int.Parse(ConfigurationHelper.GetUserConfigurationValue("FirstAid.SetTrainingRenewal")));

            if (EmployeeTrainingds != null && EmployeeTrainingds.Tables.Count > 0)
            {

                if (EmployeeTrainingds.Tables[0].Rows.Count > 0)
                {
                    this.EmployeeTrainingInnerHtml = EmployeeTrainingInnerHtml + " (" + EmployeeTrainingds.Tables[0].Rows.Count.ToString() + ")";
                }
            }

        }
        /// <summary>
        /// Normalises 0 to 1 and stores it back in NearExpiryId before querying, so callers can
        /// read the month count actually used. The label is replaced, not appended, and has no
        /// leading space, for example "(7)".
        /// </summary>
        public async Task SearchNearExpiry(int NEId)
        {
            this.NearExpiryId = NEId == 0 ? 1 : NEId;
            var results = await SADBObject.GetnexarExpiry(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, Convert.ToInt32(NearExpiryId.ToString()));
            this.NearExpiryds = results;

            if (NearExpiryds != null && NearExpiryds.Tables.Count > 0)
            {

                if (NearExpiryds.Tables[0].Rows.Count > 0)
                {
                    this.NearExpiryInnerHtml = "(" + NearExpiryds.Tables[0].Rows.Count.ToString() + ")";
                }
            }

        }
        /// <summary>
        /// Expects a JSON body with a NearExpiry member, for example {"NearExpiry": 3}, runs the
        /// near-expiry search for that many months and returns the first result table as a JSON
        /// array. There is no catch here, so a malformed body or an empty result set surfaces as an
        /// error response.
        /// </summary>
        public async Task<JsonResult> OnPostNearExpiryList([FromBody] object _str)
        {
            DataSet dataSet = new DataSet();
            dynamic stuff = JObject.Parse(_str.ToString());
            await SearchNearExpiry(int.Parse(stuff.NearExpiry.Value.ToString()));
            await SearchNearExpiry(((this.NearExpiryId)));

            JsonResult result = new JsonResult(clConnObj.DataTableToJSONArray(this.NearExpiryds.Tables[0], false));
            return result;

        }

        #region Siknesscount
        /// <summary>
        /// The third argument is passed as a fixed 0.
        /// </summary>
        public async Task SearchSiknesscount()
        {
            Siknessds = await SADBObject.GetSiknessInjaryCount(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, 0);
            if (Siknessds != null && Siknessds.Tables.Count > 0)
            {

                if (Siknessds.Tables[0].Rows.Count > 0)
                {
                    this.SiknessInnerHtml = SiknessInnerHtml + " (" + Siknessds.Tables[0].Rows.Count.ToString() + ")";
                }
            }

        }
        #endregion
       /// <summary>
       /// Uses the user's store location rather than organisation or user id, and checks only that
       /// the DataSet is not null before reading its first table.
       /// </summary>
       public async Task SearchActivityPlannerCalender()
        {
            APCds = await clConnObj.getDataSetAsync("[sSupport].[pActivityPlannerGetDashlet]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            if (APCds != null)
            {
                if (APCds.Tables[0].Rows.Count > 0)
                {
                    this.APCInnerHtml = APCInnerHtml + " (" + APCds.Tables[0].Rows.Count.ToString() + ")";
                }

            }

        }
        /// <summary>
        /// Sends today's date, formatted as yyyy-MM-dd, in a parameter typed DateTime, together
        /// with the user's store location.
        /// </summary>
        public async Task SearchStockTransferDetail() {

            TCds = await clConnObj.getDataSetAsync("[sSupport].[pStockTransferGetDashlet]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DateTime.Now.ToString("yyyy-MM-dd")));

            if (TCds != null)
            {
                if (TCds.Tables[0].Rows.Count > 0)
                {
                    this.TCInnerHtml = TCInnerHtml + " (" + TCds.Tables[0].Rows.Count.ToString() + ")";
                }

            }

        }
        /// <summary>
        /// Filters injuries by organisation and user id and labels the dashlet with the row count
        /// of the first table.
        /// </summary>
        public async Task Injurylist()
        {
            ILds = await clConnObj.getDataSetAsync("[sIncident].[pInjuryListDashletGet]", CommandType.StoredProcedure, 
                    clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

            if (ILds != null)
            {
                if (ILds.Tables[0].Rows.Count > 0)
                {
                    this.ILInnerHtml = ILInnerHtml + " (" + ILds.Tables[0].Rows.Count.ToString() + ")";
                }

            }
        }
        /// <summary>
        /// Builds the search for today's appointments: organisation, empty code and name, the
        /// user's store location and the current time. A user with a positive UserSourceId is used
        /// as the doctor; otherwise the doctor id is -1. The employee store location is set only
        /// when the Hrm.IsFilterEmployeeSubLocationWise setting parses as true.
        /// </summary>
        private async Task SearchAppointmentList()
        {
            List<FrontOfficeBE.AppointmentScheduling> _Result;

            FrontOfficeBE.AppointmentScheduling Objref = new FrontOfficeBE.AppointmentScheduling();
            Objref.OrgId = SecuritySession.UserProfile.OrgId;
            Objref.Code = string.Empty;
            Objref.EmployeeName = string.Empty;
            if (SecuritySession.UserProfile.UserSourceId > 0)
            {
                Objref.DoctorEmployeeId = SecuritySession.UserProfile.UserSourceId;
            }
            else
            {
                Objref.DoctorEmployeeId = -1;
            }

            Objref.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            Objref.AppointmentDate = System.DateTime.Now;

            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
            {
                Objref.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }

            _Result = await ASDBObject.GetTodayAppointmentDetails(Objref);

            if (_Result != null)
            {
                // The list keeps only non-obsolete rows with ExaminationId 0, but the label counts
                // every returned row: 5 results with 2 obsolete give a 3-item list and the label "
                // (5)".
                this.AppointmentList = _Result.FindAll(item => item.IsObsolete == false && item.ExaminationId == 0);
                if (_Result.Count > 0)
                {
                    this.AppointmentInnerHtml = AppointmentInnerHtml + " (" + _Result.Count.ToString() + ")";
                }
            }


        }
        /// <summary>
        /// Loads expired stock for the organisation and user and labels it with the row count of
        /// the first table.
        /// </summary>
        private async Task SearchExpiredMedicine()
        {
            ExpiredMedicines = await SADBObject.GetExpiredMedicineList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

            if (ExpiredMedicines != null && ExpiredMedicines.Tables.Count > 0)
            {

                if (ExpiredMedicines.Tables[0].Rows.Count > 0)
                {
                    this.ExpiredMedicineInnerHtml = ExpiredMedicineInnerHtml + " (" + ExpiredMedicines.Tables[0].Rows.Count.ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Loads items at their reorder level through GetRecordStockList and labels the dashlet
        /// with the row count.
        /// </summary>
        public async Task SearchReorderStock()
        {
            Reorderds = await SADBObject.GetRecordStockList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

            if (Reorderds != null && Reorderds.Tables.Count > 0)
            {

                if (Reorderds.Tables[0].Rows.Count > 0)
                {
                    this.ReorderStockInnerHtml = ReorderStockInnerHtml + " (" + Reorderds.Tables[0].Rows.Count.ToString() + ")";
                }
            }
        }
        /// <summary>
        /// The result of the safety-stock query is counted into BelowSafetyStockInnerHtml, not a
        /// label named after StockStatusds.
        /// </summary>
        public async Task SearchStockStatus()
        {
            StockStatusds = await SADBObject.GetSeftyStockList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

            if (StockStatusds != null && StockStatusds.Tables.Count > 0)
            {

                if (StockStatusds.Tables[0].Rows.Count > 0)
                {
                    this.BelowSafetyStockInnerHtml = BelowSafetyStockInnerHtml + " (" + StockStatusds.Tables[0].Rows.Count.ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Deletes the row linking the current user to the posted dashlet id with a parameterised
        /// statement that ends with SELECT 1. The returned value is not checked, so deleting a pair
        /// that does not exist still just redirects; only an exception sets the TempData error
        /// message.
        /// </summary>
        public async Task<ActionResult> OnPostRemove(int id)
        {
            try
            {
                string SSql = "delete from sSecurity.tUserDashlet " +
                             "where UserId = @rUserId " +
                             "AND DashletId=@rDashletId" +
                             " SELECT 1";

              string  Res = await clConnObj.ExecuteSQLScalarAsync(SSql, CommandType.Text, clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rDashletId", SqlDbType.Int, id.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./MyDashBoard");
        }
        #region pOPDFeedbackDetailBind
        /// <summary>
        /// Loads OPD feedback surveys for the organisation, sent as SmallInt, and for the user's
        /// UserSourceId as the doctor id, which is 0 for a user with no source record; errors are
        /// logged and _OPDFeedback keeps its previous value.
        /// </summary>
        public async Task OPDFeedbackDetailBind()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pAssignSurveyMasterOPDFeedbackGet]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()));
                    _OPDFeedback = ds;
                   
              
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion OPDFeedbackDetailBind

        #endregion
    }
}
