/*
 * Razor page model for a screen that lists app-registered users, filtered by OS type, department,
 * location, status, business, code and a date range, and that acts on rows the user selects. OnGet
 * sets both dates to today and runs OnSearchData, which checks the range, queries through
 * CommonAppRegisteredUser and fills the dropdown lists. An AJAX handler returns paged, sorted grid
 * data built from a JSON filter string, and the export handler writes the rows of a separate
 * export query into an .xls download. The notification and token handlers both read the checked
 * rows from an XML string through ParseXmlToAppRegisteredUserList and keep only non-zero employee
 * ids. They then either create a circular and push a notification to those ids, or clear the ids'
 * device tokens.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Web.Pages.Pages.Common.Master;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Xml.Linq;
using Convert = System.Convert;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Web.Pages;

namespace LordeFen.Web.Pages.Pages.Components.Alert.AppRegisteredUser
{
    /// <summary>
    /// The base constructor receives the injected connection strings, but every query in this class
    /// uses strConnectionString, which the constructor builds from configuration.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Filled once in the constructor by SetScreenTitle, using the screen id for this alert
        /// page.
        /// </summary>
        public string ScreenName { get; set; }

        [BindProperty]
        public int AppRegisteredUserId { get; set; }
        [BindProperty]
        public string? Code { get; set; }
        [BindProperty]
        public string? OSType { get; set; }
        /// <summary>
        /// SearchData sends zero or negative ids as 0. For example, -3 becomes 0 and 5 stays 5.
        /// </summary>
        [BindProperty]
        public int OSTypeId { get; set; }
        /// <summary>
        /// DisplayFormat only controls how the date is shown and edited as dd/MM/yyyy; it does not
        /// change the stored DateTime.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public string? Department { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        [BindProperty]
        public string? Location { get; set; }

        /// <summary>
        /// Unlike its neighbours it has no [BindProperty], so posted form values never fill it, and
        /// SearchData sends 0 unless something else sets it.
        /// </summary>
        public int UserSourceTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlOSType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        /// <summary>
        /// This attribute applies to appRegisteredUserList across the blank line.
        /// </summary>
        [BindProperty]

        public List<CommonAppRegisteredUser.AppRegisteredUserEntities> appRegisteredUserList { get; set; }
        /// <summary>
        /// Nothing in this class assigns it; the export handler copies whatever it holds into
        /// CommonSession.
        /// </summary>
        public List<CommonMaster> CommonMasterListObject { get; set; }
        [BindProperty]
        public int BusinessId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }

        public List<CommonAppRegisteredUser.AppRegisteredUserEntities> _ListEmployeeSearch { get; set; }
        /// <summary>
        /// Shared request state. SearchData fills its filter fields before querying, and the export
        /// handler sets only OrgId on it.
        /// </summary>
        public CommonAppRegisteredUser.AppRegisteredUserEntities appRegisteredUserEntities = new CommonAppRegisteredUser.AppRegisteredUserEntities();
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> _AppSettings;

        /// <summary>
        /// Each read creates a new CommonAppRegisteredUser, so OnSearchData builds five separate
        /// instances while loading the results and the dropdowns.
        /// </summary>
        public CommonAppRegisteredUser commonAppRegisteredUser
        {
            get { return new CommonAppRegisteredUser(strConnectionString); }
        }

        private readonly IConfiguration _Configuration;
        /// <summary>
        /// strConnectionString must be assigned before SetScreenTitle, because the title lookup is
        /// given that value.
        /// </summary>
        public IndexModel(IOptions<AppSettings> AppSettings, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            _Configuration = configuration;
            _AppSettings = AppSettings;
            ScreenName = SetScreenTitle(BaseFrameworkBE.ComponentsScreenId.Alert.AppRegisteredUser, strConnectionString);
        }
        /// <summary>
        /// A new CircularDB is created on every access, using the same connection settings.
        /// </summary>
        private CircularDB CircularServiceClient
        {
            get
            {
                return new CircularDB(strConnectionString);
            }
        }
        /// <summary>
        /// Returns a fresh clConn for each use; the delete-token handler takes one for its single
        /// update.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #region Client events
        /// <summary>
        /// Exceptions are only logged, so the page still renders, possibly with empty lists.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Both dates start as today, so the first search covers one day and passes the
                // FromDate > ToDate check.
                FromDate = DateTime.Today;
                ToDate = DateTime.Today;
                await OnSearchData();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Loads both the result grid and all dropdown sources, then returns the page.
        /// </summary>
        public async Task<IActionResult> OnSearchData()
        {
            try
            {

                // If either date is null the lifted comparison is false, so the search runs. An
                // invalid range returns before the dropdowns load, which leaves those lists unset.
                if (FromDate > ToDate)
                {
                    TempData["ErrorMessage"] = "Please enter a valid date range";
                    return Page();
                }

                // SearchData catches its own errors, so the dropdowns still load even when the
                // search fails.
                await SearchData();
                ddlOSType = await commonAppRegisteredUser.OSTypeDropDown();
                ddlDepartment = await commonAppRegisteredUser.DepartmrntDropDown();
                ddlLocation = await commonAppRegisteredUser.LocationDropDown();
                ddlStatus = await commonAppRegisteredUser.StatusDropDown();
                // The business list is fetched synchronously, unlike the four awaited dropdowns.
                ddlBusiness = commonAppRegisteredUser.BindBusinessDropDownList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached after any caught exception as well, so the page can render with only some
            // lists filled.
            return Page();
        }
        /// <summary>
        /// Copies the bound filters into appRegisteredUserEntities, normalises them, and stores the
        /// query result in appRegisteredUserList.
        /// </summary>
        public async Task SearchData()
        {
            try
            {

                // The organisation always comes from the session, never from the form.
                appRegisteredUserEntities.OrgId = SecuritySession.UserProfile.OrgId;

                appRegisteredUserEntities.OSTypeId = OSTypeId > 0 ? OSTypeId : 0;
                // A missing date becomes 01/01/1900, parsed with the current culture. That text
                // gives 1 January in both day-first and month-first formats.
                appRegisteredUserEntities.FromDate = FromDate == null ? Convert.ToDateTime("01/01/1900") : FromDate.Value;
                appRegisteredUserEntities.ToDate = ToDate == null ? Convert.ToDateTime("01/01/1900") : ToDate.Value;
                appRegisteredUserEntities.DepartmentId = DepartmentId > 0 ? DepartmentId : 0;
                appRegisteredUserEntities.UserSourceTypeId = UserSourceTypeId > 0 ? UserSourceTypeId : 0;
                // A null code is sent as an empty string.
                appRegisteredUserEntities.Code = Code ?? "";
                appRegisteredUserEntities.LocationId = LocationId > 0 ? LocationId : 0;
                appRegisteredUserEntities.StatusId = StatusId > 0 ? StatusId : 0;
                appRegisteredUserEntities.BusinessId = (int)(BusinessId > 0 ? BusinessId : 0);
                // If the call throws, the list keeps its earlier value and the error is only
                // logged.
                appRegisteredUserList = await commonAppRegisteredUser.GetAppRegisteredUserDetails(appRegisteredUserEntities);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Only OrgId is set before ExportNonRegisteredUser is called, so the bound filter fields
        /// do not reach the export query. This call sits outside the try block, so its exceptions
        /// are not logged here.
        /// </summary>
        public async Task<IActionResult> OnPostExportEvent()
        {
            appRegisteredUserEntities.OrgId = SecuritySession.UserProfile.OrgId;
            appRegisteredUserList = await commonAppRegisteredUser.ExportNonRegisteredUser(appRegisteredUserEntities);
            CommonSession.CommonMasterListObject = CommonMasterListObject;
            try
            {
                List<CommonAppRegisteredUser.AppRegisteredUserEntities> _ListEmployeeMasterNonExpand = new List<CommonAppRegisteredUser.AppRegisteredUserEntities>();
                // The seven columns are filled by position, so their order must match the
                // arguments passed to Rows.Add below.
                DataTable dt = new DataTable();
                dt.Columns.Add("SrNo", typeof(string));
                dt.Columns.Add("LocationName", typeof(string));
                dt.Columns.Add("User Type", typeof(string));
                dt.Columns.Add("ID/Code", typeof(string));
                dt.Columns.Add("Department", typeof(string));
                dt.Columns.Add("Name", typeof(string));
                dt.Columns.Add("Working Status", typeof(string));
                // Running serial number starting at 1. For example, three users get rows numbered
                // 1, 2 and 3.
                int SR = 0;
                foreach (var _AppRegisteredUser in appRegisteredUserList)
                {
                    SR++;
                    string srNo = SR.ToString();
                    string locationName = _AppRegisteredUser.LocationName;
                    string userTypeName = _AppRegisteredUser.UserTypeName;
                    string code = _AppRegisteredUser.Code;
                    string department = _AppRegisteredUser.Department;
                    string name = _AppRegisteredUser.Name;
                    string workingStatus = _AppRegisteredUser.WorkingStatus;

                    dt.Rows.Add(srNo, locationName, userTypeName, code, department, name, workingStatus);

                }
                // Exactly one table is added, so the Tables.Count check always passes.
                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dt);
                if (dataSet.Tables.Count > 0)
                {
                    // An empty export list leaves the table without rows and falls through to the
                    // redirect at the end.
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        try
                        {
                            // ExportToExcelCommon turns the DataSet into the bytes of the
                            // download.
                            byte[] fileContent = Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dataSet);
                            if (fileContent != null)
                            {
                                // The file is named App_NonRegistered_Employee_User_List.xls and
                                // sent with the content type application/text.
                                if (fileContent.Length > 0)
                                    return File(fileContent, "application/text", "App_NonRegistered_Employee_User_List.xls");
                            }
                            return File(fileContent, "application/text", "App_NonRegistered_Employee_User_List.xls");
                        }
                        catch (Exception ex)
                        {
                            Serilog.Log.Error(ex, ex.Message);
                            // On failure the browser is redirected back to Index, which runs OnGet
                            // again with today's dates.
                            return RedirectToPage("./Index");
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }

        /// <summary>
        /// Receives the checked rows as an XML string, creates one circular addressed to those
        /// employees, pushes a notification for it, and redirects with a status message.
        /// </summary>
        public async Task<IActionResult> OnPostSendNotification(SurveyParameterDetailsXml SurveyParameterDetailsXmlObj)
        {

            try
            {
                // The audit entry is written before the XML is parsed, so it is recorded even when
                // nothing is selected or the parse fails.
                await AuditHelper.CreateAuditActivityLog(OrgId: SecuritySession.UserProfile.OrgId, 
                    UserId: SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 
                    (int)ScreenId.AlertConfiguration, 
                    "Update Order Index", 0, "", 3, 2023, false, false);
                // Malformed or empty XML makes XDocument.Parse throw, and the catch below reports
                // "Error in Sending Notification".
                appRegisteredUserList = ParseXmlToAppRegisteredUserList(SurveyParameterDetailsXmlObj.StrXmlParameterDetail.ToString());

                if (appRegisteredUserList != null && appRegisteredUserList.Count > 0)
                {
                    // Selection is decided by EmployeeId alone; the parsed IsCheck flag is not
                    // consulted here.
                    List<CommonAppRegisteredUser.AppRegisteredUserEntities> query1 = appRegisteredUserList
                    .Where(i => i.EmployeeId != 0).ToList();

                    if (query1.Count <= 0)
                    {
                        TempData["ErrorMessage"] = "Please select at least one checkbox";
                        return RedirectToPage("./Index");
                    }
                    StatusInfo StatusInfoObj;
                    // Still 0 when the recipient rows are built, so each SourceList entry carries
                    // CircularId 0. The real id is only known after CreateCircular returns.
                    long Circularid = 0;
                    LordeFen.Core.Business.CommunicationBE.Circular Circular = new LordeFen.Core.Business.CommunicationBE.Circular();

                    List<LordeFen.Core.Business.CommunicationBE.Circular> SourceList = new List<LordeFen.Core.Business.CommunicationBE.Circular>();

                    // Header record with id 0 and a fixed title, stamped with the session user and
                    // organisation.
                    Circular.CircularId = 0;
                    Circular.Title = "Ad Vendor";
                    Circular.Remark = "";
                    Circular.StartDate = DateTime.Now;
                    Circular.CreatedUserId = SecuritySession.UserProfile.UserId;
                    Circular.OrgId = SecuritySession.UserProfile.OrgId;
                    foreach (var item in query1)
                    {
                        // One recipient row per selected employee id, all with the same source
                        // type value.
                        LordeFen.Core.Business.CommunicationBE.Circular circular = new LordeFen.Core.Business.CommunicationBE.Circular()
                        {
                            CircularId = Circularid,
                            SourceId = (long)Convert.ToInt64(item.EmployeeId),
                            SourceTypeId = 95,
                            IsDeleted = false
                        };
                        SourceList.Add(circular);
                    }
                    // CreateCircular returns the new circular id, which is passed on to the
                    // notification.
                    var resultProcess = await CircularServiceClient.CreateCircular(Circular, SourceList);
                      Circularid = resultProcess;
                    // The title and message text are the same fixed string, and no template is
                    // given.
                    var statusInfo = await SendMobileNotification(SourceList, "Ad Vendor", "Ad Vendor", Circularid, string.Empty);
                    StatusInfoObj = statusInfo;
                    // StatusText is shown whether the push succeeded or failed, including the "not
                    // found" and "not activated" texts.
                    TempData["Message"] = StatusInfoObj.StatusText;
                    return RedirectToPage("./Index");
                }
                else
                {
                    TempData["ErrorMessage"] = "Please select at least one checkbox";
                    return RedirectToPage("./Index");
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Sending Notification";
                return RedirectToPage("./Index");
            }
           
        }

        /// <summary>
        /// Each child of the XML root becomes one entity. element.Value is the joined text of the
        /// element and all its descendants, so the id is set only when that whole text parses as a
        /// long. For example, &lt;r&gt;&lt;e&gt;42&lt;/e&gt;&lt;e&gt;x&lt;/e&gt;&lt;/r&gt; yields
        /// ids 42 and 0.
        /// </summary>
        private List<CommonAppRegisteredUser.AppRegisteredUserEntities> ParseXmlToAppRegisteredUserList(string xml)
        {
            var appRegisteredUsers = new List<CommonAppRegisteredUser.AppRegisteredUserEntities>();

            // XDocument.Parse throws on malformed input; callers rely on their own catch blocks
            // for this.
            var xdoc = XDocument.Parse(xml);

            foreach (var element in xdoc.Root.Elements())
            {
                var appRegisteredUser = new CommonAppRegisteredUser.AppRegisteredUserEntities();

                if (element.Value != null && long.TryParse(element.Value, out long employeeId))
                {
                    appRegisteredUser.EmployeeId = employeeId;
                }
                else
                {
                    appRegisteredUser.EmployeeId = 0;
                }

                // IsCheck is true only if a child IsCheck element holds text that bool.TryParse
                // accepts as true, in any letter case. A missing or unreadable value gives false.
                if (element.Element("IsCheck") != null && bool.TryParse(element.Element("IsCheck").Value, out bool IsCheck))
                {
                    appRegisteredUser.IsCheck = IsCheck;
                }
                else
                {
                    appRegisteredUser.IsCheck = false;
                }

                appRegisteredUsers.Add(appRegisteredUser);
            }

            return appRegisteredUsers;

        }

        /// <summary>
        /// Returns a StatusInfo. StatusId -1 means push is disabled, the list is empty, or no
        /// matching alert configuration exists; otherwise the result of SendNotificationFCM is
        /// returned.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<Core.Business.CommunicationBE.Circular> CircularList, string MessageTitle, string Message, Int64 CircularId, string NotificationTemplate)
        {
            StatusInfo StatusInfoData = new StatusInfo();


            // Push is attempted only when the configuration value converts to true and there is at
            // least one recipient. A null value converts to false.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification")) && CircularList != null && CircularList.Count > 0)
            {

                #region Mobile Notification

                // The lookup uses auto-send 0, the Circular event and the Push mode as its key.
                int AutoSentConstanta = 0;
                int NotificationEventType = (int)ConfigurationHelper.enumNotificationEvents.Circular;//EventTypeId
                int NotificationModeConstant = (int)ConfigurationHelper.enumNotificationModeType.Push;

                string GetAlertConfigurationDetail = @"SELECT AC.OrgId,CONVERT(CHAR(1),AC.IsActive) IsActive,AT.AlertModeId,AT.[Type] AlertModeType,AC.Ccemail,AC.IsDeleted,
              AC.AlertConfigurationId,AC.EventId,AC.IsAutoSentEmail,AC.DefaultEmailTemplate,AC.DefaultFollowUpEmailTemplate,AC.DefaultSMSTemplate,AC.DefaultFollowUpSMSTemplate,
              AE.[Name] EventName,SL.LocationId,SL.LanguageCode
              FROM [sAlert].[tAlertConfiguration] AC
              INNER JOIN sAdmin.tLanguage SL on SL.LanguageId=AC.LanguageId
              INNER JOIN [sAlert].[tEvent] AE ON AC.EventId=AE.EventId
              INNER JOIN [sAlert].[tAlertMode] AT ON AC.AlertModeId=AT.AlertModeId
              WHERE AC.OrgId=@rOrgId and AC.IsAutoSentEmail = @rIsAutoSend and AC.EventId =@rEventId and AC.AlertModeId =@rAlertModeId";
                DataSet AlertConfigurationDataSetObj = await clOnnObj.getDataSetAsync(GetAlertConfigurationDetail, CommandType.Text,
          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clOnnObj.GetSqlParam("@rIsAutoSend", SqlDbType.Int, AutoSentConstanta.ToString()),
          clOnnObj.GetSqlParam("@rEventId", SqlDbType.Int, NotificationEventType.ToString()),
          clOnnObj.GetSqlParam("@rAlertModeId", SqlDbType.Int, NotificationModeConstant.ToString()));

                // Only the presence of a row is checked; none of the returned columns are read
                // afterwards.
                if (AlertConfigurationDataSetObj == null || AlertConfigurationDataSetObj.Tables[0] == null || AlertConfigurationDataSetObj.Tables[0].Rows.Count <= 0)
                {
                    StatusInfoData.StatusId = -1;//fail
                    StatusInfoData.StatusText = "Auto alert for Send Mobile Notification Not Found";
                    return StatusInfoData;
                }


                // One notification entry is built per circular recipient, in the same order.
                List<Core.Business.CommunicationBE.Notification> NotificationList = new List<Core.Business.CommunicationBE.Notification>();

                // An empty NotificationDetail is passed through unchanged.
                NotificationDetail NotificationDetailObj = new NotificationDetail();


                for (int i = 0; i < CircularList.Count; i++)
                {

                    Core.Business.CommunicationBE.Notification NotificationObj = new Core.Business.CommunicationBE.Notification();

                    NotificationObj.SourceId = CircularList[i].SourceId; //Appuser Id
                    NotificationObj.SourceTypeId = (short)CircularList[i].SourceTypeId;
                    NotificationObj.UserId = SecuritySession.UserProfile.UserId;
                    // The value is fixed here, matching the source type given to the circular
                    // rows.
                    NotificationObj.UserSourceTypeId = 95;
                    NotificationObj.OrgId = SecuritySession.UserProfile.OrgId;
                    NotificationList.Add(NotificationObj);
                }
                // Built with the same connection settings, configuration and app settings as this
                // page.
                NotificationService NotificationServicesObj = new NotificationService(strConnectionString, _Configuration, _AppSettings);

                // Sent with DocumentId 1 and Normal priority; the returned StatusInfo replaces the
                // default one.
                StatusInfoData = await NotificationServicesObj.SendNotificationFCM(EventId: (short)ConfigurationHelper.enumNotificationEvents.Circular, DocumentId: 1, MessageTitle, Message, NotificationList, NotificationDetailObj, CircularId: CircularId
                                                  , NotificationTemplate, (int)ConfigurationHelper.enumNotificationPriorityType.Normal);
                #endregion
            }
            else
            {
                // Reached when push is switched off in configuration or the recipient list is null
                // or empty.
                StatusInfoData.StatusId = -1; //Fail
                StatusInfoData.StatusText = "Not Activate Push Notification for Mobile..!";
                return StatusInfoData;
            }
            return StatusInfoData;
        }

        /// <summary>
        /// JSON result codes: 1 after the update, -1 when the XML holds no child elements, and -2
        /// on any exception. When no id is non-zero it redirects instead.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteToken(SurveyParameterDetailsXml SurveyParameterDetailsXmlObj)
        {
          
            try
            {
                appRegisteredUserList = ParseXmlToAppRegisteredUserList(SurveyParameterDetailsXmlObj.StrXmlParameterDetail.ToString());

                // ParseXmlToAppRegisteredUserList always returns a list, so only the count needs
                // checking.
                if (appRegisteredUserList.Count > 0)
                {
                    var query1 = appRegisteredUserList
                     .Where(i => i.EmployeeId != 0).AsEnumerable()
                     .ToList();

                    if (query1.Count <= 0)
                    {
                        TempData["ErrorMessage"] = "Please select atleast one checkbox";
                        return RedirectToPage("./Index");
                    }
                    // Unlike the notification handler, the audit entry is written only after at
                    // least one id is known to be selected.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ScreenId.AlertConfiguration,
                                               "Delete Token", 0, "", 3, 2023, false, false);

                    // Repeats the same filter on the same list, so query1 keeps the same contents.
                    query1 = appRegisteredUserList
                    .Where(i => i.EmployeeId != 0).AsEnumerable()
                    .ToList();
                    var IdList = query1.Select(x => x.EmployeeId);
                    string EmployeeList = "";
                    // Builds a comma-separated id list. For example, ids 12 and 34 give "12,34,"
                    // and TrimEnd turns that into "12,34".
                    foreach (var item in query1)
                    {
                        EmployeeList = EmployeeList + item.EmployeeId.ToString() + @",".ToString();
                    }
                    EmployeeList = EmployeeList.TrimEnd(',');
                    // Clears the device token of every registered user whose UserSourceId is in
                    // the list; the rows themselves stay.
                    string DeleteTokenQuery = "Update sCommunication.tRegisteredUsers Set DeviceToken = Null where UserSourceId In ( " + EmployeeList + ")";

                    // Runs synchronously. The TempData message is kept for the next page render,
                    // since the response itself is JSON.
                    clConnObj.ExecuteQuerySQL(DeleteTokenQuery);
                    TempData["Message"] = "Deleted Successfully";
                    return new JsonResult(1);
                }
                else
                {
                    return new JsonResult(-1);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(-2);
            }
           
        }


        #endregion

        /// <summary>
        /// Grid data endpoint. str holds the filter values as JSON, and AjaxPostModel carries
        /// paging, sorting and search in the DataTables request shape.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlSearchEmployeeMaster(string str, CommonAppRegisteredUser.AppRegisteredUserEntities EmployeeData, DataTableAjaxPostModel AjaxPostModel)
        {
            // Each key read below must exist in the JSON. There is no try block here, so a missing
            // key or a non-numeric id ends the request with an exception.
            dynamic data = JObject.Parse(str.ToString());

            if (AjaxPostModel != null)
            {
                // Only the first sort entry is used.
                var orderType = AjaxPostModel.order[0].dir;//sorting order (asc or desc)             
                var colName = AjaxPostModel.columns[AjaxPostModel.order[0].column].name; //sorting column name 
                if (orderType != null && colName != null)
                {
                    EmployeeData.SortColumnName = Convert.ToString(colName);
                }
                // IsAscendingOrder is set only for "asc"; otherwise it keeps its bound or default
                // value.
                if (orderType == "asc")
                {
                    EmployeeData.IsAscendingOrder = true;
                }

                // The page number is start divided by length, plus one. For example, start 20 and
                // length 10 give page 3, and start 0 always gives page 1. length must be non-zero
                // whenever start is non-zero.
                EmployeeData.PageSize = Convert.ToInt32(AjaxPostModel.length);//page sixe
                if (AjaxPostModel.start == 0)
                {
                    EmployeeData.PageNumber = 1;
                }
                else
                    EmployeeData.PageNumber = Convert.ToInt32((AjaxPostModel.start / AjaxPostModel.length) + 1);

                // The grid's global search text is passed to the query as is.
                EmployeeData.GlobalSearch = AjaxPostModel.search.value;//Search value
            }
            EmployeeData.OrgId = SecuritySession.UserProfile.OrgId;
            EmployeeData.OSTypeId = int.Parse(data.OSTypeId.Value);
            // Empty dates become DateTime.MinValue and now, unlike the 01/01/1900 default that
            // SearchData uses for a null date.
            EmployeeData.FromDate = data.FromDate.Value != "" ? Convert.ToDateTime(data.FromDate.Value) : DateTime.MinValue;
            EmployeeData.ToDate = data.ToDate.Value != "" ? Convert.ToDateTime(data.ToDate.Value) : DateTime.Now;
            EmployeeData.DepartmentId = int.Parse(data.DepartmentId.Value);
            // Always 0 here, whatever the JSON contains.
            EmployeeData.UserSourceTypeId = 0;
            EmployeeData.Code = data.Code.Value;
            EmployeeData.LocationId = int.Parse(data.LocationId.Value);
            EmployeeData.StatusId = int.Parse(data.StatusId.Value);
           
            EmployeeData.BusinessId = int.Parse(data.BusinessId.Value);
            appRegisteredUserList = await commonAppRegisteredUser.GetAppRegisteredUserDetails(EmployeeData);
            // The total comes from RecordCount on the first row, and is 0 when no rows are
            // returned. The same total is reported for both record counts.
            long Count = appRegisteredUserList.FirstOrDefault() != null ? appRegisteredUserList.FirstOrDefault().RecordCount : 0;
               // draw is echoed back as pageNumber.
               var jsonData = new
            {
                pageNumber = AjaxPostModel.draw,
                iTotalRecords = Count,
                iTotalDisplayRecords = Count,
                appRegisteredUserList,
            };
            return new JsonResult(jsonData);
        }

        /// <summary>
        /// Builds a new entity carrying only the location and department filters; every other field
        /// keeps its default.
        /// </summary>
        CommonAppRegisteredUser.AppRegisteredUserEntities? GetSearchParameter()
        {
            CommonAppRegisteredUser.AppRegisteredUserEntities appRegisteredUserData = new CommonAppRegisteredUser.AppRegisteredUserEntities();
            appRegisteredUserData.LocationId = LocationId;
            appRegisteredUserData.DepartmentId = DepartmentId;
            return appRegisteredUserData;
        }

    }
}
