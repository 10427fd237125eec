/*
 * Backs a diagnosis search screen whose handlers return JSON: permission flags, dropdown data, a
 * paged employee search and the sending of diagnosis tips. The search handler reads filter values
 * from the posted JSON body, passes them with the session's OrgId and UserId to a stored
 * procedure, and reshapes the result into a draw/recordsTotal/recordsFiltered/rows object. The tip
 * handler records a user-config entry whose result serves as the temp-group key, creates a
 * circular for that key when none exists, then sends SMS, email and mobile notifications.
 * GetMessage folds the channel results, kept on the cached AlertNotification, into a one-row
 * status table.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Hubs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, and passed to every connection and service helper in this class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Filled once in the constructor by SetScreenTitle, using the same screen id that
        /// OnPostLoadPermissions checks.
        /// </summary>
        public string ScreenName { get; set; }
        private readonly IOptions<AppSettings> appSetting;
        public readonly IHttpContextAccessor _ContextAccessor;
        private readonly IConfiguration _Configuration;
        public readonly IWebHostEnvironment environment;
        private readonly IHubContext<ChatHub> hubContext;
        /// <summary>
        /// Each filter on the screen is an int Id property paired with a ddl list of
        /// SelectListItem. The search handler reads its values from the JSON body instead.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string FirstName { get; set; }
        [BindProperty]
        public string LastName { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty]
        public int RoundGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStoreLocation { get; set; }
        [BindProperty]
        public int RoundId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }
        [BindProperty]
        public int BusinessId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }
        [BindProperty]
        public int VerticalId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }
        [BindProperty]
        public int CompanyGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public int LocationMainGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocationMainGroup { get; set; }
        [BindProperty]
        public int LocationSubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocationSubGroup { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocation { get; set; }
        [BindProperty]
        public int FunctionId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFunction { get; set; }
        [BindProperty]
        public int DepartmentGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int TargetGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }
        [BindProperty]
        public int ColumnId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlColumn { get; set; }
        [BindProperty]
        public int ConditionId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCondition { get; set; }
        /// <summary>
        /// Set in OnGet from the Full permission on the diagnosis tips task.
        /// </summary>
        [BindProperty]
        public bool IsOpenTip { get; set; }
        /// <summary>
        /// Set in the constructor from the Diagnosis.IsTipsAutomated configuration value, before
        /// any handler runs.
        /// </summary>
        [BindProperty]
        public bool IsAutoSendTips { get; set; }
        [BindProperty]
        public int ManualConditionId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlManualCondition { get; set; }
        /// <summary>
        /// The base class receives the injected connection-string options, while this class keeps
        /// its own connection string built from configuration. The screen title lookup needs that
        /// string, so it must be assigned before SetScreenTitle runs.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IOptions<AppSettings> _appSetting, IConfiguration configuration, IWebHostEnvironment env)
            : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MISScreenId.MIS.ProgramAdviceV2, strConnectionString);
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;
            _Configuration = configuration;
            environment = env;
            // Convert.ToBoolean returns false for a null value and throws for text that is not a
            // boolean, so a missing setting turns auto-send off.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Diagnosis.IsTipsAutomated")))
            {
                IsAutoSendTips = true;
            }
            else
            {
                IsAutoSendTips = false;
            }
        }
        /// <summary>
        /// Builds a new clConn on every access, so each use in a handler gets its own helper. No
        /// connection state carries over from one call to the next.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Backing field for the lazily created AlertNotification. It stays null until
        /// SMSHelperObject is first read.
        /// </summary>
        private AlertNotification _SMSHelperObject;
        /// <summary>
        /// Created once per page-model instance and then reused. The tip handler writes delivery
        /// results into its GetSMSStatus, GetEmailStatus and GetMobStatus objects, and GetMessage
        /// reads them back, so both must see this same instance.
        /// </summary>
        public AlertNotification SMSHelperObject
        {
            get
            {
                if (_SMSHelperObject == null)
                {
                    _SMSHelperObject = new AlertNotification(strConnectionString, _Configuration, appSetting);
                }
                return _SMSHelperObject;
            }
        }
        /// <summary>
        /// Builds a new CircularDB on every access, the same way clConnObj does.
        /// </summary>
        private CircularDB CircularServiceClient
        {
            get
            {
                return new CircularDB(strConnectionString);
            }
        }
        /// <summary>
        /// Only computes IsOpenTip for the page. Dropdowns and search results load later through
        /// the POST handlers.
        /// </summary>
        public void OnGet()
        {
            IsOpenTip = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.DiagnosisTips, PermissionType.Full);
        }
        /// <summary>
        /// Returns the session OrgId as a string, or "0" when no user profile is in the session.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            return new JsonResult("0");
        }
        /// <summary>
        /// Same pattern as OnPostGetOrgId: the session StoreLocationId as a string, or "0" without
        /// a profile.
        /// </summary>
        public JsonResult OnPostStoreLocationId()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.StoreLocationId.ToString());
            }
            return new JsonResult("0");
        }
        /// <summary>
        /// Maps permission types to client flags: Full to isFull, Read to isView, Create to
        /// isExport and Update to isAdd. All four are checked against the same screen id.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            var data = new
            {
                isFull = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.MIS.ProgramAdviceV2, PermissionType.Full),
                isView = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.MIS.ProgramAdviceV2, PermissionType.Read),
                isExport = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.MIS.ProgramAdviceV2, PermissionType.Create),
                isAdd = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.MIS.ProgramAdviceV2, PermissionType.Update)
            };
            return new JsonResult(data);
        }
        /// <summary>
        /// Reads SecuritySession.UserProfile.OrgId without a null check, so a session profile must
        /// exist. Only the first result table is returned.
        /// </summary>
        public async Task<JsonResult> OnPostLoadDropDowns()
        {
            // Awaits the asynchronous dataset call, unlike most handlers here, which use the
            // synchronous getDataSet.
            DataSet dataSet = await clConnObj.getDataSetAsync("sExamination.pDiagnosisTrackerEmployeeDropBind", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(dataSet.Tables[0]));
        }
        public async Task<JsonResult> OnPostBindRoundDropDowns([FromBody] object str)
        {
            // Returns the round groups for the session's organisation.
            DataSet dataSet = clConnObj.getDataSet("sExamination.pRoundGroupGetByOrgId", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            // When getDataSet returns null, the ?. operator passes a null table to
            // DataTableToJSON.
            return new JsonResult(clConnObj.DataTableToJSON(dataSet?.Tables[0]));
        }
        /// <summary>
        /// Each filter value is read from the posted body through dynamic member access and sent as
        /// a string, typed by the SqlDbType given. Every member must be present in the body or the
        /// dynamic access fails at run time.
        /// </summary>
        public async Task<JsonResult> OnPostSearchDiagnosisTrackerEmployee([FromBody] object str)
        {
            DataTable dt = new DataTable();
            // The last two parameters, OrgId and UserId, come from the session and not from the
            // body, so results stay scoped to the signed-in user's organisation.
            DataSet dataSet = clConnObj.getDataSet("sExamination.SpDiagnosisTrackerEmployeeResult", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, ((dynamic)str).EmployeeCode.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ((dynamic)str).Code.ToString()),
                    clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, ((dynamic)str).FirstName.ToString()),
                    clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, ((dynamic)str).LastName.ToString()),
                    clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ((dynamic)str).ExaminationTypeId.ToString()),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, ((dynamic)str).RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, ((dynamic)str).RoundId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ((dynamic)str).StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rBusinessId", SqlDbType.Int, ((dynamic)str).BusinessId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ((dynamic)str).VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ((dynamic)str).CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ((dynamic)str).CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, ((dynamic)str).LocationMainGroupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, ((dynamic)str).LocationSubGroupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ((dynamic)str).LocationId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, ((dynamic)str).FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ((dynamic)str).DepartmentGroupId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ((dynamic)str).DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, ((dynamic)str).TargetGroupId.ToString()),
                    clConnObj.GetSqlParam("@rColumnId", SqlDbType.Int, ((dynamic)str).ColumnId.ToString()),
                    clConnObj.GetSqlParam("@rConditionId", SqlDbType.Int, ((dynamic)str).ConditionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString())
                    );
            // With no dataset the handler returns a JSON null instead of the paged shape.
            if (dataSet != null)
            {
                dt = dataSet.Tables[0];
                // Both counts come from the first row, and an empty table gives 0. For example, 10
                // rows whose first row has TotalRecord 250 and TotalFilteredRecord 40 give
                // recordsTotal 250 and recordsFiltered 40.
                int? totalRecord = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["TotalRecord"]) : 0;
                int? totalFilteredRecord = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["TotalFilteredRecord"]) : 0;
                // The two count columns are dropped so that rows carries only data columns.
                // DataColumnCollection.Remove throws if either column is absent from the result.
                dt.Columns.Remove("TotalRecord");
                dt.Columns.Remove("TotalFilteredRecord");
                // Draw is echoed back from the request so the client can match this response to
                // the request that produced it.
                return new JsonResult(new { draw = ((dynamic)str).Draw, recordsTotal = totalRecord, recordsFiltered = totalFilteredRecord, rows = clConnObj.DataTableToJSON(dt) });
            }
            return new JsonResult(null);
        }
        /// <summary>
        /// Sends tips to the employees in a temp group over SMS, email and mobile notification.
        /// IsAutomated picks between a parallel automated path and a sequential manual path. Both
        /// paths end by returning the one-row status table from GetMessage.
        /// </summary>
        public async Task<JsonResult> OnPostSendDiagnosisParameterTips([FromBody] object str)
        {
            // Fixed title for the automated path. The workflow part of the manual path replaces it
            // with a name derived from the circular type.
            string MessageTitle = "TradeDrug";
            string Criteria = ((dynamic)str).Employees.ToString();
            // The message is passed through ReplaceInvalidChars before any use, and is passed
            // through it again when handed to CircularProcess.
            string Message = LordeFen.Core.Framework.SqlInjectionHelper.ReplaceInvalidChars(((dynamic)str).Message.ToString());
            CircularFilterDetail circularFilterDetail = new CircularFilterDetail();
            // These filter details go unchanged to CircularProcess when a new circular is created.
            circularFilterDetail.GroupRelationshipTableName = ((dynamic)str).FilterDetails.GroupRelationshipTableName.ToString();
            circularFilterDetail.ParentOrgId = ((dynamic)str).FilterDetails.ParentOrgId.ToString();
            circularFilterDetail.ObjectId = ((dynamic)str).FilterDetails.ObjectId.ToString();
            circularFilterDetail.LinkObjectId = ((dynamic)str).FilterDetails.LinkObjectId.ToString();
            // The dynamic value converts implicitly to int, so a non-numeric UserTypeId in the
            // body throws here.
            int ToUserTypeId = ((dynamic)str).FilterDetails.UserTypeId;
            // RemoveSpecialChars strips punctuation from the source ids. It throws if the body
            // value is null, because the method calls Contains on its argument.
            string SourceId = RemoveSpecialChars(((dynamic)str).FilterDetails.SourceId.ToString());
            string SourceTypeId = RemoveSpecialChars(((dynamic)str).FilterDetails.SourceTypeId.ToString());
            string NotificationTemplate = EmailNotificationHelper.NotificationActionLayoutTemplate;
            int NotificationGroup = ((dynamic)str).NotificationGroup;
            string CheckIsSendSMS = string.Empty;
            string CheckIsSendEMail = string.Empty;
            // All three channel flags start false. They are set only by the branches below and
            // finally passed to GetMessage to choose which statuses appear in the result.
            bool IsSMS = false;
            bool IsMail = false;
            bool IsMobileApp = false;
            // Both flags come from the body by dynamic conversion to bool. IsAutomated decides the
            // branch, and IsWorkflow matters only on the manual path.
            bool IsAutomated = ((dynamic)str).IsAutomated;
            bool IsWorkFlow = ((dynamic)str).IsWorkflow;
            if (IsAutomated == true)
            {
                // Joins six body values with commas. For example OrgId 5, UserId 12, UserTypeId 3,
                // StoreLocationId 7, Message "Drink water" and MessageTitle "Tips" give
                // "5,12,3,7,Drink water,Tips".
                string key = ((dynamic)str).OrgId.ToString() + ","
                   + ((dynamic)str).UserId.ToString() + ","
                   + ((dynamic)str).UserTypeId.ToString() + ","
                   + ((dynamic)str).StoreLocationId.ToString() + ","
                   + ((dynamic)str).Message.ToString() + ","
                   + ((dynamic)str).MessageTitle.ToString();
                // Stores the key under the automated tips config key. The Result of the awaited
                // value is then used as the TEMPGROUPKEY that links the circular, the temp group
                // and its detail rows.
                UserConfigExtensionLayer _UserConfigData = new LordeFen.Core.Framework.BaseFrameworkBE.UserConfigExtensionLayer();
                _UserConfigData.UserConfigKey = UserConfigRefKey.DiagnosisParameterTipsAutomated;
                _UserConfigData.GeneralInfoKey = key;
                LordeFen.Infrastructure.Business.FrameworkBL.UserConfigService UserConfigServiceClient = new LordeFen.Infrastructure.Business.FrameworkBL.UserConfigService(strConnectionString, _Configuration, appSetting);
                var UserConfigSave = await UserConfigServiceClient.AddUserConfigExtensionLayer(_UserConfigData).ConfigureAwait(false);
                // Runs SMS and email sending on a thread-pool task in parallel with the mobile
                // task below. Both tasks read UserConfigSave.Result, and this one also uses the
                // captured circularFilterDetail and flags.
                var sendSMSAsyncTask = Task.Run(async () =>
                {
                    LordeFen.Core.Business.CommunicationBE.Circular circular = new Circular();
                    // CircularTypeId is assigned inside the task, just before the circular is
                    // built.
                    circularFilterDetail.CircularTypeId = ((dynamic)str).CircularTypeId;
                    circular.Title = MessageTitle;
                    circular.Remark = Message;
                    circular.SourceId = ((dynamic)str).CircularSourceId;
                    circular.SourceTypeId = ((dynamic)str).CircularSourceTypeId;
                    circular.IsSMSSend = false;
                    circular.IsEmailSend = false;
                    circular.Criteria = Criteria;
                    // Checks whether a circular for this organisation and key already exists, so
                    // that a repeated request with the same key does not create a second one.
                    DataSet existingCircular = clConnObj.pgetDataSet("select 1 from sCommunication.tCircular (nolock) where OrgId=@rOrgId and TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, UserConfigSave.Result));
                    bool status = existingCircular != null && existingCircular.Tables.Count > 0 && existingCircular.Tables[0].Rows.Count > 0;
                    // Creates the circular only when none exists and the key is not "0". A key of
                    // "0" skips creation, and the lookup below then uses "0" as the key.
                    if (status == false && UserConfigSave.Result.Trim()!="0")
                    {
                       await CircularServiceClient.CircularProcess(circular, circularFilterDetail, SqlInjectionHelper.ReplaceInvalidChars(Message), strConnectionString, ToUserTypeId, SourceId, SourceTypeId, UserConfigSave.Result);
                    }
                    // Re-reads the circular rows for the key after any creation. Both channel
                    // blocks use the first circular's SourceId and SourceTypeId.
                    var EmailSMSObj = clConnObj.getDataSet("select * from sCommunication.tCircular (nolock) where OrgId=@rOrgId and TEMPGROUPKEY=@rTempGroupKey", CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, UserConfigSave.Result));
                    if (EmailSMSObj != null && EmailSMSObj.Tables.Count > 0 && EmailSMSObj.Tables[0].Rows.Count > 0)
                    {
                        var circularList = clConnObj.DataToList<LordeFen.Core.Business.CommunicationBE.Circular>(EmailSMSObj.Tables[0]);
                        if (IsSMS)
                        {
                            string tips;
                            // Each tTempGroupDetail row for the key gives a SourceId and
                            // SourceTypeId. pGetTipsDiagnosisEmployee then returns that employee's
                            // MobileNo and Tips, read from its first row.
                            var employeeids =  clConnObj.pgetDataSet("select * from sCommunication.tTempGroupDetail (nolock) where TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, UserConfigSave.Result));
                            if(employeeids != null)
                            {

                                foreach (DataRow dr in employeeids.Tables[0].Rows)
                                {
                                    var MobileNoObj = clConnObj.pgetDataSet("EXEC sCommunication.pGetTipsDiagnosisEmployee @rSourceId, @rSourceTypeId", clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, dr["SourceId"].ToString()), clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, dr["SourceTypeId"].ToString()));
                                    if (MobileNoObj != null)
                                    {
                                        // Removes the three listed prefix strings in turn, then
                                        // sends the tips text to the remaining number.
                                        string result = MobileNoObj.Tables[0].Rows[0]["MobileNo"].ToString().Replace("+91", "").Replace("+ 91", "").Replace("+ - 91", "");
                                        tips = MobileNoObj.Tables[0].Rows[0]["Tips"].ToString();
                                        if (tips != null)
                                        {
                                            LordeFen.Infrastructure.Microservice.CommunicationDA.SMSDB SMSObj = new LordeFen.Infrastructure.Microservice.CommunicationDA.SMSDB(strConnectionString);
                                            var SMSStatus = await SMSObj.SendSMS(tips, result, "", "", LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, false).ConfigureAwait(false);
                                            // CheckIsSendSMS is overwritten on each send, so it
                                            // ends holding the status text of the last message
                                            // sent.
                                            CheckIsSendSMS = SMSStatus.StatusText;
                                        }
                                    }
                                }
                            }
                            // After the per-employee loop, one more SMS goes to the MobileNo
                            // stored on the temp group row itself, with that row's Remark as text.
                            var alterMobile = clConnObj.pgetDataSet("select MobileNo,tt.Remark from sCommunication.tTempGroup (nolock) tt where TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, UserConfigSave.Result));
                            string alteredMobile = alterMobile.Tables[0].Rows[0]["MobileNo"].ToString().Replace("+91", "").Replace("+ 91", "").Replace("+ - 91", "");
                            tips = alterMobile.Tables[0].Rows[0]["Remark"].ToString();
                            if (tips != null)
                            {
                                LordeFen.Infrastructure.Microservice.CommunicationDA.SMSDB SMSObj = new LordeFen.Infrastructure.Microservice.CommunicationDA.SMSDB(strConnectionString);
                                var SMSStatus = await SMSObj.SendSMS(tips, alteredMobile, "", "", LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, false).ConfigureAwait(false);
                                CheckIsSendSMS = SMSStatus.StatusText;
                            }
                        }
                        if (IsMail)
                        {
                            string tips;
                            // A grouped email goes out first, using fixed ids 17 and 19, the
                            // session ContactXml and the key. Per-employee tip emails follow, then
                            // one email to the temp group's EmailId.
                            await SMSHelperObject.SendAutoEmailNotification(17, 19, circularList[0].SourceId, circularList[0].SourceTypeId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.ContactXml, UserConfigSave.Result);
                            
                            var employeeids = clConnObj.pgetDataSet("select * from sCommunication.tTempGroupDetail (nolock) where TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, UserConfigSave.Result));
                            if (employeeids != null)
                            {

                                foreach (DataRow dr in employeeids.Tables[0].Rows)
                                {
                                    var tipsObj = clConnObj.pgetDataSet("EXEC sCommunication.pGetTipsDiagnosisEmployee @rSourceId, @rSourceTypeId", clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, dr["SourceId"].ToString()), clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, dr["SourceTypeId"].ToString()));
                                    if (tipsObj != null)
                                    {
                                        tips = tipsObj.Tables[0].Rows[0]["Tips"].ToString();
                                        if (tips != null)
                                        {
                                            await SMSHelperObject.SendAutoEmailNotification(tips, 17, 19, circularList[0].SourceId, circularList[0].SourceTypeId, SecuritySession.UserProfile.UserId);
                                        }

                                    }
                                }
                            }
                            var alterMail = clConnObj.pgetDataSet("select EmailId,TEMPGROUPKEY,tt.Remark from sCommunication.tTempGroup (nolock) tt where TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, UserConfigSave.Result));
                            string alteredMail =alterMail.Tables[0].Rows[0]["EmailId"].ToString();
                            tips = alterMail.Tables[0].Rows[0]["Remark"].ToString();
                            if (tips != null)
                            {
                                await SMSHelperObject.SendAutoEmailNotification(alteredMail, tips, 17, 19, circularList[0].SourceId, circularList[0].SourceTypeId, SecuritySession.UserProfile.UserId);
                            }
                    }
                        }
                        
                });
                // Runs in parallel with the SMS and email task. It finds the circulars by key, and
                // the Diagnosis.IsTipsAutomated setting decides whether SendMobileNotification
                // sends one notification per circular.
                var sendMobileNotification = Task.Run(async () =>
                {
                    List<Circular> circularList = CircularServiceClient.GetCircularByTempGroupKey(UserConfigSave.Result);
                    if (circularList != null && circularList.Count > 0)
                    {
                        bool IsAutoTips = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Diagnosis.IsTipsAutomated"));
                        var statusInfo = await SendMobileNotification(circularList, MessageTitle, Message, circularList[0].Id, NotificationTemplate, NotificationGroup, IsAutoTips);
                        // IsMobileApp becomes true only on StatusId 1. The lambda writes the
                        // captured local, which is read only after WhenAll.
                        if (statusInfo.StatusId == 1)
                        {
                            IsMobileApp = true;
                        }
                    }
                });
                
                // Waits for both tasks, and an exception thrown in either one surfaces here. The
                // channel flags and AlertNotification statuses are read only after this point.
                await Task.WhenAll(sendSMSAsyncTask, sendMobileNotification);
                var tableMessage = GetMessage(SMSHelperObject.GetSMSStatus, SMSHelperObject.GetEmailStatus, SMSHelperObject.GetMobStatus, IsSMS, IsMail, IsMobileApp);
                return new JsonResult(clConnObj.DataTableToJSON(tableMessage));
            }
            else
            {
                List<Circular> circularList = new List<Circular>();
                string tips;
                // Loads the organisation's alert configuration row, which decides the email
                // channel on the manual path.
                var OrgConfigObj = clConnObj.pgetDataSet("select * from sAlert.tOrganizationConfiguration (nolock) where OrgId=@rOrgId", clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                if (OrgConfigObj != null && OrgConfigObj.Tables.Count > 0 && OrgConfigObj.Tables[0].Rows.Count > 0)
                {
                    // IsAutoSend false keeps IsSMS false. IsMail follows IsEmailAutoSend when a
                    // row exists and is false when none does.
                    if (Convert.ToBoolean(OrgConfigObj.Tables[0].Rows[0]["IsAutoSend"]) == false)
                    {
                        IsSMS = false;
                    }
                    IsMail = Convert.ToBoolean(OrgConfigObj.Tables[0].Rows[0]["IsEmailAutoSend"]);
                }
                else
                {
                    IsMail = false;
                }
                // The mobile channel follows IsActiveConfiguration of the communication
                // configuration, or stays off when there is none.
                var CommConfig = CommunicationHelper.getCommunicationConfiguration();
                if (CommConfig != null)
                {
                    IsMobileApp = CommConfig.IsActiveConfiguration;
                }
                else
                {
                    IsMobileApp = false;
                }
                // In workflow mode the same six-part key is saved under the workflow config key,
                // and its Result becomes the temp-group key used for the circular check.
                if (IsWorkFlow)
                {
                    string key = ((dynamic)str).OrgId.ToString() + ","
                   + ((dynamic)str).UserId.ToString() + ","
                   + ((dynamic)str).UserTypeId.ToString() + ","
                   + ((dynamic)str).StoreLocationId.ToString() + ","
                   + ((dynamic)str).Message.ToString() + ","
                   + ((dynamic)str).MessageTitle.ToString();
                    UserConfigExtensionLayer _UserConfigData = new LordeFen.Core.Framework.BaseFrameworkBE.UserConfigExtensionLayer();
                    _UserConfigData.UserConfigKey = UserConfigRefKey.DiagnosisParameterTipsWorkFlow;
                    _UserConfigData.GeneralInfoKey = key;
                    LordeFen.Infrastructure.Business.FrameworkBL.UserConfigService UserConfigServiceClient = new LordeFen.Infrastructure.Business.FrameworkBL.UserConfigService(strConnectionString, _Configuration, appSetting);
                    var UserConfigSave = await UserConfigServiceClient.AddUserConfigExtensionLayer(_UserConfigData).ConfigureAwait(false);
                    // Title is the circular type's name plus " Health Parameters", and the message
                    // is fixed. These values also feed the mobile notification below.
                    MessageTitle =  Circular.GetCircularTypeName(((dynamic)str).CircularTypeId.ToString(), strConnectionString)+" Health Parameters"; 
                    Message = "Diagnosis Tips";
                        Circular circular = new Circular();
                        circularFilterDetail.CircularTypeId = ((dynamic)str).CircularTypeId;
                        circular.Title = MessageTitle;
                        circular.Remark = Message;
                        circular.SourceId = ((dynamic)str).CircularSourceId;
                        circular.SourceTypeId = ((dynamic)str).CircularSourceTypeId;
                        circular.IsSMSSend = false;
                        circular.IsEmailSend = false;
                        circular.Criteria = Criteria;
                    // Creates the circular only when no row exists for this organisation and key.
                    DataSet dataSet =  clConnObj.getDataSet("select * from sCommunication.tCircular (nolock) where OrgId=@rOrgId and TEMPGROUPKEY=@rTempGroupKey", CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, UserConfigSave.Result));
                    if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                    {
                        await CircularServiceClient.CircularProcess(circular, circularFilterDetail, SqlInjectionHelper.ReplaceInvalidChars(Message), strConnectionString, ToUserTypeId, SourceId, SourceTypeId, UserConfigSave.Result);
                    }
                }
                    // Whether or not workflow mode ran, the sending below looks up circulars, temp
                    // group and detail rows using SecuritySession.ForgotVerificationCode as the
                    // TEMPGROUPKEY. Nothing is sent when that lookup finds no circular.
                    DataSet EmailSMSObj = clConnObj.getDataSet("select * from sCommunication.tCircular (nolock) where OrgId=@rOrgId and TEMPGROUPKEY=@rTempGroupKey", CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, SecuritySession.ForgotVerificationCode));
                    if (EmailSMSObj != null && EmailSMSObj.Tables.Count > 0 && EmailSMSObj.Tables[0].Rows.Count > 0)
                    {
                        circularList = clConnObj.DataToList<LordeFen.Core.Business.CommunicationBE.Circular>(EmailSMSObj.Tables[0]);
                        // This block runs when IsSMS is false, and it sends one SMS per detail
                        // row.
                        if (IsSMS == false)
                        {
                            var employeeids = clConnObj.pgetDataSet("select * from sCommunication.tTempGroupDetail (nolock) where TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, SecuritySession.ForgotVerificationCode));
                            if (employeeids != null)
                            {

                                foreach (DataRow dr in employeeids.Tables[0].Rows)
                                {
                                    var MobileNoObj = clConnObj.pgetDataSet("EXEC sCommunication.pGetTipsDiagnosisEmployee @rSourceId, @rSourceTypeId", clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, dr["SourceId"].ToString()), clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, dr["SourceTypeId"].ToString()));
                                    if (MobileNoObj != null)
                                    {
                                        // On this path the MobileNo is passed as stored, without
                                        // the prefix stripping done on the automated path.
                                        string result = MobileNoObj.Tables[0].Rows[0]["MobileNo"].ToString();
                                        tips = MobileNoObj.Tables[0].Rows[0]["Tips"].ToString();
                                        if (tips != null)
                                        {
                                            LordeFen.Infrastructure.Microservice.CommunicationDA.SMSDB SMSObj = new LordeFen.Infrastructure.Microservice.CommunicationDA.SMSDB(strConnectionString);
                                            var SMSStatus = await SMSObj.SendSMS(tips, result, "", "", LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, false).ConfigureAwait(false);
                                        CheckIsSendSMS = SMSStatus.StatusText;
                                    }
                                        else
                                        {
                                            SMSHelperObject.GetSMSStatus.StatusId = 1;
                                            SMSHelperObject.GetSMSStatus.StatusText = "Demographic Details has been updated successfully.";
                                        }
                                    }
                                    else
                                    {
                                        // When the tips procedure returns no dataset, the shared
                                        // SMS status becomes -1 "Not sent." A later successful
                                        // send in the loop can overwrite it.
                                        SMSHelperObject.GetSMSStatus.StatusId = -1;
                                        SMSHelperObject.GetSMSStatus.StatusText = "Not sent.";
                                    }
                            }
                            }
                        }
                        if (IsMail == true)
                        {
                            // Same order as on the automated path: a grouped email, then one email
                            // per detail row that has tips.
                            await SMSHelperObject.SendAutoEmailNotification(17, 19, circularList[0].SourceId, circularList[0].SourceTypeId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.ContactXml, SecuritySession.ForgotVerificationCode);
                            var employeeids = clConnObj.pgetDataSet("select * from sCommunication.tTempGroupDetail (nolock) where TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, SecuritySession.ForgotVerificationCode));
                            if (employeeids != null)
                            {

                                foreach (DataRow dr in employeeids.Tables[0].Rows)
                                {
                                    var tipsObj = clConnObj.pgetDataSet("EXEC sCommunication.pGetTipsDiagnosisEmployee @rSourceId, @rSourceTypeId", clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, dr["SourceId"].ToString()), clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, dr["SourceTypeId"].ToString()));
                                    if (tipsObj != null)
                                    {
                                        tips = tipsObj.Tables[0].Rows[0]["Tips"].ToString();
                                        if (tips != null)
                                        {
                                            await SMSHelperObject.SendAutoEmailNotification(tips, 17, 19, circularList[0].SourceId, circularList[0].SourceTypeId, SecuritySession.UserProfile.UserId);
                                        }
                                    }
                                    else
                                    {
                                        // A detail row whose tips lookup returns no dataset sets
                                        // the shared email status to 1 with a fixed text.
                                        SMSHelperObject.GetEmailStatus.StatusId = 1;
                                        SMSHelperObject.GetEmailStatus.StatusText = "Demographic Details has been updated successfully.";
                                    }
                                }
                            }
                        }
                        if (IsMobileApp == true)
                        {
                            // IsAutoTips false sends one notification that covers every circular,
                            // using this path's MessageTitle and Message.
                            var statusInfo = await SendMobileNotification(circularList, MessageTitle, Message, circularList[0].Id, NotificationTemplate, NotificationGroup, false);
                            if (statusInfo != null)
                            {
                                string alteredMobile;
                                // After the mobile notification, an SMS and then an email go to
                                // the contact stored on the temp group row, both with its Remark
                                // as text.
                                var alterMobile = clConnObj.pgetDataSet("select MobileNo,tt.Remark from sCommunication.tTempGroup (nolock) tt where TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, SecuritySession.ForgotVerificationCode));
                                alteredMobile = alterMobile.Tables[0].Rows[0]["MobileNo"].ToString().Replace("+91", "").Replace("+ 91", "").Replace("+ - 91", "");
                                tips = alterMobile.Tables[0].Rows[0]["Remark"].ToString();
                                if (tips != null)
                                {
                                    LordeFen.Infrastructure.Microservice.CommunicationDA.SMSDB SMSObj = new LordeFen.Infrastructure.Microservice.CommunicationDA.SMSDB(strConnectionString);
                                    await SMSObj.SendSMS(tips, alteredMobile, "", "", LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, false).ConfigureAwait(false);
                                    string alteredMail;
                                    var alterMail = clConnObj.pgetDataSet("select EmailId,TEMPGROUPKEY,tt.Remark from sCommunication.tTempGroup (nolock) tt where TEMPGROUPKEY=@rTempGroupKey", clConnObj.GetSqlParam("@rTempGroupKey", SqlDbType.VarChar, SecuritySession.ForgotVerificationCode));
                                    alteredMail = alterMail.Tables[0].Rows[0]["EmailId"].ToString();
                                    tips = alterMail.Tables[0].Rows[0]["Remark"].ToString();
                                    if (tips != null)
                                    {
                                        await SMSHelperObject.SendAutoEmailNotification(alteredMail, tips, 17, 19, circularList[0].SourceId, circularList[0].SourceTypeId, SecuritySession.UserProfile.UserId);
                                    }
                                }
                            }
                            else
                            {
                                // Marks the mobile status as not sent. GetMessage then reports it
                                // without the "Mobile" prefix.
                                SMSHelperObject.GetMobStatus.StatusId = -1;
                                SMSHelperObject.GetMobStatus.StatusText = "Not sent.";
                            }
                        }
                    }

                // IsSMS is false on most of this path, so the SMS status is left out of the
                // summary unless the flag was set.
                var tableMessage = GetMessage(SMSHelperObject.GetSMSStatus, SMSHelperObject.GetEmailStatus, SMSHelperObject.GetMobStatus, IsSMS, IsMail, IsMobileApp);
                return new JsonResult(clConnObj.DataTableToJSON(tableMessage));
            }
        }
        /// <summary>
        /// Returns a StatusInfo in every case. It returns -1 when push notifications are off in
        /// configuration, the list is null or empty, or no auto-send event template is found.
        /// Otherwise the status comes from the notification service.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<LordeFen.Core.Business.CommunicationBE.Circular> CircularList, string MessageTitle, string Message, long CircularId, string NotificationTemplate, int NotificationGroup, bool IsAutoTips)
        {
            StatusInfo status = new StatusInfo();
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification")) && CircularList != null && CircularList.Count > 0)
            {
                // Requires an auto-send template for this organisation with the given event and
                // alert mode. Without one, nothing is sent.
                DataSet dataSet = clConnObj.pgetDataSet("SELECT EventId FROM sAlert.tEventTemplate WHERE IsAutoSend = 1 AND OrgId = @rOrgId AND EventId = 17 AND AlertModeId in (3)", clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // Reading Tables[0] assumes a non-null dataset has at least one table.
                if (dataSet == null || dataSet.Tables[0] == null || dataSet.Tables[0].Rows.Count <= 0)
                {
                    status.StatusId = -1;
                    status.StatusText = "Auto alert for Send Mobile Notification Not Found";
                    return status;
                }
                List<Notification> notificationList = new List<Notification>();
                NotificationDetail NotificationDetailData = new NotificationDetail();
                NotificationService NotificationServiceClient = new NotificationService(strConnectionString, _Configuration, appSetting);
                // With auto tips, each circular is sent on its own with its own Title and Remark,
                // and status ends as the result of the last call. For example, 3 circulars make 3
                // calls, against 1 call with 3 recipients below.
                if (IsAutoTips == true)
                {
                    for (int i = 0; i < CircularList.Count; i++)
                    {
                        Notification notificationObj = new Notification();
                        // A fresh list on each pass means every call carries only the current
                        // circular's recipient.
                        List<Notification> notifications = new List<Notification>();
                        notificationObj.SourceId = CircularList[i].SourceId;
                        notificationObj.SourceTypeId = CircularList[i].SourceTypeId;
                        notificationObj.UserId = SecuritySession.UserProfile.UserId;
                        notificationObj.UserSourceTypeId = (short)Core.Framework.BaseFrameworkBE.UserSourceTypeId.TradingPartner;
                        notificationObj.OrgId = SecuritySession.UserProfile.OrgId;
                        notifications.Add(notificationObj);
                        // The CircularId argument, the first circular's Id from the caller, is the
                        // same on every call.
                        status = await NotificationServiceClient.SendNotificationFCM((short)Core.Framework.BaseFrameworkBE.EventId.SendDiagnosisParameters, (long)Core.Framework.BaseFrameworkBE.MobileModuleDetailBE.HealthTracker, CircularList[i].Title, CircularList[i].Remark, notifications, NotificationDetailData, CircularId, NotificationTemplate, NotificationGroup);
                    }
                }
                else
                {
                    // Builds one recipient per circular and then sends them all in one call, with
                    // the shared title and message.
                    for (int i = 0; i < CircularList.Count; i++)
                    {
                        Notification notificationObj = new Notification();
                        notificationObj.SourceId = CircularList[i].SourceId;
                        notificationObj.SourceTypeId = CircularList[i].SourceTypeId;
                        notificationObj.UserId = SecuritySession.UserProfile.UserId;
                        notificationObj.UserSourceTypeId = (short)Core.Framework.BaseFrameworkBE.UserSourceTypeId.TradingPartner;
                        notificationObj.OrgId = SecuritySession.UserProfile.OrgId;
                        notificationList.Add(notificationObj);
                    }
                    status = await NotificationServiceClient.SendNotificationFCM((short)Core.Framework.BaseFrameworkBE.EventId.SendDiagnosisParameters, (long)Core.Framework.BaseFrameworkBE.MobileModuleDetailBE.HealthTracker, MessageTitle, Message, notificationList, NotificationDetailData, CircularId, NotificationTemplate, NotificationGroup);
                }
            }
            else
            {
                status.StatusId = -1;
                status.StatusText = "Not Activate Push Notification for Mobile..!";
                return status;
            }
            return status;
        }
        /// <summary>
        /// Builds a one-row table with dtStatus and dtMessage. dtStatus is 1 when any enabled
        /// channel reports StatusId 1. The message joins the status texts, and successes are
        /// prefixed with the channel name.
        /// </summary>
        public static DataTable GetMessage(StatusInfo SMSStatus, StatusInfo EMLStatus, StatusInfo MblStatus, bool IsSMS, bool IsMail, bool IsMobileApp)
        {
            DataTable table = new DataTable();
            DataColumn dataColumn1 = new DataColumn("dtStatus", typeof(int));
            dataColumn1.DefaultValue = 0;
            DataColumn dataColumn2 = new DataColumn("dtMessage", typeof(string));
            dataColumn2.DefaultValue = string.Empty;
            table.Columns.Add(dataColumn1);
            table.Columns.Add(dataColumn2);
            DataRow dataRow = table.NewRow();
            int num = 0;
            string str = string.Empty;
            // A channel is reported only when its flag is true and its status is not null. A
            // disabled channel adds nothing.
            if (IsSMS && SMSStatus != null)
            {
                if (SMSStatus.StatusId == 1L)
                {
                    num = 1;
                    // For example, SMS status 1 "Sent" and email status -1 "Not sent." give "SMS
                    // Sent,Not sent.," with dtStatus 1.
                    str = "SMS " + SMSStatus.StatusText + ",";
                }
                else
                {
                    str = SMSStatus.StatusText + ",";
                }
            }
            if (IsMail && EMLStatus != null)
            {
                if (EMLStatus.StatusId == 1L)
                {
                    num = 1;
                    str = str + "Email " + EMLStatus.StatusText + ",";
                }
                else
                {
                    str = str + EMLStatus.StatusText + ",";
                }
            }
            if (IsMobileApp && MblStatus != null)
            {
                if (MblStatus.StatusId == 1L)
                {
                    num = 1;
                    // A successful mobile entry gets no trailing comma, while the other entries
                    // do.
                    str = str + "Mobile " + MblStatus.StatusText;
                }
                else
                {
                    str = str + MblStatus.StatusText + ",";
                }
            }
            // An empty or near-empty text, for example when no channel is enabled, becomes the
            // generic helpdesk message, and dtStatus stays 0.
            if (str.Length <= 3)
                str = "An unexpected error occurred. Please call Helpdesk.";
            dataRow["dtStatus"] = num;
            dataRow["dtMessage"] = str;
            table.Rows.Add(dataRow);
            return table;
        }
        /// <summary>
        /// Loads the tip record values for the session's organisation. IsActive comes from the body
        /// as bit text, and RecordTypeIdList is passed as a single string.
        /// </summary>
        public async Task<JsonResult> OnPostDiagnosisTrackerTipsBind([FromBody] object str)
        {
            DataSet dataSet = clConnObj.getDataSet("sExamination.pRecordTypeValuesGetByOrgIdDiagnosisTips", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, ((dynamic)str).IsActive.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rRecordTypeIdList", SqlDbType.VarChar, ((dynamic)str).RecordTypeIdList.ToString())
                );
            return new JsonResult(clConnObj.DataTableToJSON(dataSet?.Tables[0]));
        }
        /// <summary>
        /// Gets the remarks for one employee. EmployeeId comes from the body and UserId from the
        /// session.
        /// </summary>
        public async Task<JsonResult> OnPostRemarkGetById([FromBody] object str)
        {
            DataSet dataSet = clConnObj.getDataSet("sExamination.pDiagnosisTrackerEmployeeRemarksGetByEmployeeId", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, ((dynamic)str).EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                );
            return new JsonResult(clConnObj.DataTableToJSON(dataSet?.Tables[0]));
        }

        /// <summary>
        /// Returns the location main groups for the session's organisation.
        /// </summary>
        public async Task<JsonResult> OnPostBindSubGroup([FromBody] object str)
        {
            DataSet dataSet = clConnObj.getDataSet("sCommon.pLocationMainGroupGetByOrgId", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                );
            return new JsonResult(clConnObj.DataTableToJSON(dataSet?.Tables[0]));
        }
        /// <summary>
        /// Deletes every character in the list. For example "12,3.4_5" becomes "12345". A null
        /// argument throws on the first Contains call.
        /// </summary>
        public static string RemoveSpecialChars(string str)
        {
            string[] specialChars = { ",", ".", "/", "!", "@", "#", "$", "%", "^", "&", "*", "'", "\"", ";", "_", "(", ")", ":", "|", "[", "]" };
            for (int i = 0; i < specialChars.Length; i++)
            {
                // Replace already removes every occurrence, so the Contains check only skips the
                // replace for characters that are absent.
                if (str.Contains(specialChars[i]))
                {
                    str = str.Replace(specialChars[i], "");
                }
            }
            return str;
        }
        /// <summary>
        /// Returns the examination main types for the session's organisation and user. Like
        /// OnPostLoadDropDowns, it reads Tables[0] directly.
        /// </summary>
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            DataSet dataSet = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                );
            return new JsonResult(clConnObj.DataTableToJSON(dataSet.Tables[0]));
        }
    }
}
