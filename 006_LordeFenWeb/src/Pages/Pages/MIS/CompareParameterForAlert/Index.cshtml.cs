/*
 * Backs a Razor page that compares two examination rounds across chosen parameters, then exports
 * the result or sends alerts from it. OnGet fills the round list by the user's store location and
 * the parameter list by organisation. OnPost, OnPostExport and OnPostExportDetails read the posted
 * check boxes from those bound lists and turn them into two setup ids and an id-name parameter
 * string for the stored procedure pCompareParameterForAlert. OnPostBindEmployees and
 * OnPostSendDiagnosisParameterTips take JSON bodies instead. The first returns one result table as
 * JSON; the second fetches recipients, records a circular and sends SMS, email and push messages,
 * summarised by GetMessage. Each data helper property builds a fresh object on every access from
 * the connection options set in the constructor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Component;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;


namespace LordeFen.Web.Pages.Pages.MIS.CompareParameterForAlert
{
    /// <summary>
    /// Every handler reads SecuritySession.UserProfile for the organisation, user and session ids,
    /// so all queries and audit entries are scoped to the signed-in profile.
    /// </summary>
    public class IndexModel : MasterPageModel
    {

        /// <summary>
        /// The constructor overwrites this with the result of getconnectionstring. The base class
        /// receives the injected options, while this field and every helper below use the
        /// configuration-derived ones.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSettings;

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> _appSettings)
       : base(httpContextAccessor, _strConnectionString)
        {
            // Must be set before SetScreenTitle, which is passed these freshly read options.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MISScreenId.MIS.CompareParameterForAlert, strConnectionString);
            appSettings = _appSettings;
            this.configuration = configuration;
        }
        /// <summary>
        /// A new ExaminationDB is built on each access, so nothing is cached between calls.
        /// </summary>
        private ExaminationDB DBObject
        {
            get { return new ExaminationDB(strConnectionString, appSettings); }
        }
        private CircularDB CircularServiceClient
        {
            get { return new CircularDB(strConnectionString); }
        }
        /// <summary>
        /// Each reference creates a new clConn. In one getDataSetAsync call, the query object and
        /// each GetSqlParam builder are separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Round check-box row. PeriodicId is a long, but the post handlers parse it into an int
        /// setup id.
        /// </summary>
        public class GetPeriodicRoundList
        {
            public string PeriodicName { get; set; }
            public long PeriodicId { get; set; }
            public bool IsCheck { get; set; }
        }
        /// <summary>
        /// Parameter check-box row. Checked rows are joined into the parameters argument as id-name
        /// pairs.
        /// </summary>
        public class GetParameterList
        {

            public string ParameterName { get; set; }
            public long ParameterId { get; set; }
            public bool IsCheck { get; set; }
        }
        /// <summary>
        /// Row shape for one parameter holding a decimal value from each compared setup, their
        /// setup ids, a status text and a department.
        /// </summary>
        public class GetCompareList
        {
            public string ParameterName { get; set; }
            public decimal Parameter1 { get; set; }
            public decimal Parameter2 { get; set; }
            public long ParameterId { get; set; }
            public int Setup1id { get; set; }
            public int Setup2id { get; set; }
            public string status { get; set; }
            public string Department { get; set; }
        }

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Filled by the post handlers with the names of the first and second selected rounds.
        /// </summary>
        [BindProperty]
        public string setupname1 { get; set; }
        [BindProperty]
        public string setupname2 { get; set; }
        [BindProperty]
        public string TableDetails { get; set; }

        /// <summary>
        /// The post handlers read IsCheck straight from these posted lists without reloading them,
        /// so the posted order decides which round is first and which is second.
        /// </summary>
        [BindProperty]
        public List<GetPeriodicRoundList> PeriodicRoundList { get; set; }
        [BindProperty]
        public List<GetParameterList> ParameterList { get; set; }

        /// <summary>
        /// Result of pCompareParameterForAlert. OnPost sets it only after a successful call, while
        /// both export handlers assign it directly.
        /// </summary>
        [BindProperty]
        public DataSet CompareList { get; set; }

        /// <summary>
        /// Loads rounds first and parameters second. If either step throws, the page still renders
        /// with a TempData error and whichever list was filled before the failure.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await BindPeriodicData();
                await BindParameterData();
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }

        }
        public async Task BindPeriodicData()
        {
            // Rounds are fetched by the user's store location; each Id and Setup become the
            // check-box id and label.
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> lstTemplateSetup = await DBObject.PeriodicSetupGet(SecuritySession.UserProfile.StoreLocationId);
            PeriodicRoundList = lstTemplateSetup.Select(m => new GetPeriodicRoundList {
                PeriodicId = m.Id,
                PeriodicName = m.Setup
            }).ToList();
        }
        public async Task BindParameterData()
        {
            // Parameters are fetched by organisation, unlike rounds.
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> lstTemplateSetup = await DBObject.ParameterAlertGet(SecuritySession.UserProfile.OrgId);
            ParameterList = lstTemplateSetup.Select(m => new GetParameterList
            {
                ParameterId = m.Id,
                ParameterName = m.ParameterName
                
            }).ToList();
        }
        /// <summary>
        /// Validates in three steps and stops at the first failure with a TempData message: a first
        /// round, then a second round, then at least one parameter.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                var Count = 0;
                var ParameterCount = 0;
                int setup1 = 0;
                int setup2 = 0;
                string Round1Name = "";
                string Round2Name = "";
                string Parameters = "";
                // The second checked round becomes setup2, and every other checked round
                // overwrites setup1. With rounds A, B and C checked in that order, setup1 ends as
                // C and setup2 as B. A single checked round leaves setup2 at 0.
                for (int i = 0; i < PeriodicRoundList.Count; i++)
                {
                    if (PeriodicRoundList[i].IsCheck == true)
                    {
                        Count = Count + 1;
                        if (Count == 2)
                        {
                            // int.Parse on the long id throws for ids above int.MaxValue, and the
                            // catch below then reports the load error.
                            setup2 = int.Parse(PeriodicRoundList[i].PeriodicId.ToString());
                            Round2Name = PeriodicRoundList[i].PeriodicName.ToString();
                            setupname2 = Round2Name;
                        }
                        else
                        {
                            setup1 = int.Parse(PeriodicRoundList[i].PeriodicId.ToString());
                            Round1Name = PeriodicRoundList[i].PeriodicName.ToString();
                            setupname1 = Round1Name;
                        }


                    }
                }
                // A round whose id is 0 cannot be told apart from no selection, so it counts as
                // unselected.
                if (setup1 == 0)
                {
                    TempData["ErrorMessage"] = "Please Select Round";
                    return;
                }
                if (setup2 == 0)
                {
                    TempData["ErrorMessage"] = "Please Select another Round to Compare";
                    return;
                }
                // Every checked parameter adds its id, a hyphen, its name and a trailing comma.
                // Ids 5 Hb and 9 Sugar give 5-Hb,9-Sugar, as the string.
                for (int i = 0; i < ParameterList.Count; i++)
                {
                    if (ParameterList[i].IsCheck == true)
                    {
                        ParameterCount = ParameterCount + 1;
                        Parameters = Parameters + ParameterList[i].ParameterId.ToString()+"-"+ ParameterList[i].ParameterName + ",";
                    }
                }
                
                // This local hides the CompareList property. An early return below leaves the
                // property as it was posted.
                DataSet CompareList = new DataSet();
                if (ParameterCount == 0)
                {
                    TempData["ErrorMessage"] = "Please Select atleast one Parameter";
                    return;
                   

                }
                else
                {
                    // The employee id is sent as 0 here, whereas OnPostBindEmployees sends the id
                    // from its JSON body.
                    CompareList = await clConnObj.getDataSetAsync("[sExamination].[pCompareParameterForAlert]", CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rSetup1Id", SqlDbType.Int, 4, setup1.ToString()),
                             clConnObj.GetSqlParam("@rSetup2Id", SqlDbType.Int, 4, setup2.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rParameters", SqlDbType.VarChar, -1, Parameters),
                             clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, 8, 0.ToString()));
                }
                this.CompareList = CompareList;
                
                

                // The audit entry is written only after a successful comparison and only for a
                // non-zero user id; validation failures return before reaching it.
                if (SecuritySession.UserProfile.UserId != 0)
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (short)MISScreenId.MIS.CompareParameterForAlert, "Compare", 0, "", (short)clAppModuleNames.MIS, 2023);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// JObject.Parse runs outside the try block, so a body that is not a JSON object fails the
        /// request instead of setting TempData. Setup1Id, Setup2Id, Parameters and empid are passed
        /// as raw token values through .Value.
        /// </summary>
        public async Task<JsonResult> OnPostBindEmployees([FromBody] object _str)
        {
            dynamic str_jsonArr = JObject.Parse(_str.ToString());
            var CompareList = new DataSet();
            try
            {
                CompareList = await clConnObj.getDataSetAsync("[sExamination].[pCompareParameterForAlert]", CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rSetup1Id", SqlDbType.Int, 8,(str_jsonArr.Setup1Id).Value),
                             clConnObj.GetSqlParam("@rSetup2Id", SqlDbType.Int, 8,(str_jsonArr.Setup2Id).Value),
                             clConnObj.GetSqlParam("@rParameters", SqlDbType.VarChar, -1, (str_jsonArr.Parameters).Value),
                             clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, 4,(str_jsonArr.empid).Value),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {

                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }
            // Only the third result table, at index 2, is returned, serialised by DataTableToJSON.
            return new JsonResult(clConnObj.DataTableToJSON(CompareList.Tables[2]));

        }
        /// <summary>
        /// Reads Subject, Message, TypeString, Setup1Id, Setup2Id, Parameters and
        /// NotificationTemplate from the JSON body. Any exception inside the try block produces a
        /// JSON null instead of a status table.
        /// </summary>
        public async Task<JsonResult> OnPostSendDiagnosisParameterTips ([FromBody] object _str)
        {
            dynamic str_jsonArr = JObject.Parse(_str.ToString());

            // All three statuses start as new objects, so GetMessage never receives null for them
            // from this handler.
            StatusInfo stsSMSResult = new StatusInfo();
            StatusInfo stsEmailResult = new StatusInfo();
            StatusInfo stsMblResult = new StatusInfo();
            AlertNotification alertObj = new AlertNotification(strConnectionString, configuration, appSettings);

            AlertNotification objAlert = new AlertNotification(strConnectionString, configuration, appSettings);
            try
            {
                dynamic str_Json;
                // Single quotes are removed from both texts before they reach the stored
                // procedure, the circular and the alerts.
                string Subject = str_jsonArr.Subject.ToString().Replace("'", "");
                string Message = str_jsonArr.Message.ToString().Replace("'", "");
                bool isSMSSend = false;
                bool isMailSend = false;
                bool isMblSend = false;
                // TypeString is a comma-separated list of channel codes: 1 sets SMS, 2 sets email
                // and 3 sets mobile push. For example, 1,3 sends SMS and push, and any other code
                // is ignored.
                string[] emailtype = str_jsonArr.TypeString.ToString().Split(',');
                if (emailtype.Length != 0 && emailtype != null)
                {
                    for (int i = 0; i < emailtype.Length; i++)
                    {
                        if (emailtype[i] == "1")
                        {
                            isSMSSend = true;
                        }
                        if (emailtype[i] == "2")
                        {
                            isMailSend = true;
                        }
                        if (emailtype[i] == "3")
                        {
                            isMblSend = true;
                        }
                    }

                }


                // With no recognised channel, nothing is queried or sent, and GetMessage returns
                // its fallback text.
                if (isSMSSend || isMailSend || isMblSend)
                {

                    // The subject is also passed to pCompareParameterForAlertSend. Table 0 of the
                    // result lists the recipients, and each row needs EmployeeId and MsgText; the
                    // whole data set later goes to the SMS and email senders.
                    DataSet dsEmployee = await clConnObj.getDataSetAsync("[sExamination].[pCompareParameterForAlertSend]",
                                              System.Data.CommandType.StoredProcedure,
                                              clConnObj.GetSqlParam("@rSetup1Id", SqlDbType.Int, 4, str_jsonArr.Setup1Id.ToString()),
                                              clConnObj.GetSqlParam("@rSetup2Id", SqlDbType.Int, 4, str_jsonArr.Setup2Id.ToString()),
                                              clConnObj.GetSqlParam("@rParameters", SqlDbType.VarChar, -1, str_jsonArr.Parameters.ToString()),
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                              clConnObj.GetSqlParam("@rSubject", SqlDbType.VarChar, -1, Subject));

                    // The circular and all sends run only when CheckDsIsNull returns true for the
                    // recipient data set.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(dsEmployee))
                    {
                        // SourceId is still 0 while the details are built, so every detail carries
                        // CircularId 0. The id returned by CreateCircular is used afterwards only
                        // for the push notification.
                        long SourceId = 0;
                        Circular Header = new Circular();
                        List<Circular> @Details = new List<Circular>();
                        Header.CircularId = 0;
                        Header.Title = Subject;
                        Header.Remark = Message;
                        Header.StartDate = DateTime.Now;
                        Header.CreatedUserId = SecuritySession.UserProfile.UserId;
                        Header.OrgId = SecuritySession.UserProfile.OrgId;
                        for (int i = 0; i < dsEmployee.Tables[0].Rows.Count; i++)
                        {
                            Circular objDetails = new Circular();
                            objDetails.CircularId = SourceId;
                            // long.Parse throws for a missing or non-numeric EmployeeId, and the
                            // outer catch then returns a null JSON result.
                            objDetails.SourceId = long.Parse((dsEmployee.Tables[0].Rows[i]["EmployeeId"].ToString()));
                            // Each recipient's text is the shared message, a space, and that row's
                            // MsgText.
                            objDetails.Message = Message + " "+ dsEmployee.Tables[0].Rows[i]["MsgText"].ToString();
                            objDetails.SourceTypeId = (short)UserSourceType.Employee;
                            objDetails.IsDeleted = false;
                            @Details.Add(objDetails);
                        }
                        // The circular is stored before any channel is tried, so it remains even
                        // when every send fails.
                        SourceId = await CircularServiceClient.CreateCircular(Header, @Details);
                        if (isSMSSend == true)
                        {
                            // SMS and email each receive the full recipient data set, the literal
                            // Custom, the DiagnosisParameterTips event and the session's
                            // organisation and user.
                            stsSMSResult = await objAlert.SendSMS(dsEmployee, "Custom", (int)EventMaster.DiagnosisParameterTips, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                        if (isMailSend == true)
                        {
                            stsEmailResult = await objAlert.SendEmail(dsEmployee, "Custom", (int)EventMaster.DiagnosisParameterTips, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                        if (isMblSend == true)
                        {
                            // Message is cleared before the push call, so the push body argument
                            // is empty and each recipient's text travels in the Message of the
                            // detail rows.
                            Message = "";
                            str_Json = await SendMobileNotification(@Details, Subject, Message, SourceId, str_jsonArr.NotificationTemplate.Value);
                            stsMblResult = str_Json;
                        }
                        @Details = null;
                    }

                }

                // The three statuses are folded into a one-row table and returned as JSON.
                // Statuses for channels that were not chosen are skipped by GetMessage through the
                // flags.
                return new JsonResult(clConnObj.DataTableToJSON(GetMessage(stsSMSResult, stsEmailResult, stsMblResult, isSMSSend, isMailSend, isMblSend)));
            }
            catch (Exception ex)
            {
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Builds a one-row table with dtStatus and dtMessage. dtStatus becomes clStatus.Success if
        /// any selected channel succeeded; otherwise it stays 0. dtMessage joins the per-channel
        /// texts and puts the channel name before each success. If SMS succeeds with Sent and email
        /// fails with Failed, the message is SMS Sent,Failed, and the status is success.
        /// </summary>
        public static DataTable GetMessage(StatusInfo SMSStatus, StatusInfo EMLStatus, StatusInfo MblStatus, bool IsSMS, bool IsMail, bool IsMobileApp)
        {
            DataTable msgStatus = new DataTable();
            DataColumn dtstatus = new DataColumn("dtStatus", typeof(int));
            dtstatus.DefaultValue = 0;
            DataColumn dtMessage = new DataColumn("dtMessage", typeof(string));
            dtMessage.DefaultValue = string.Empty;
            msgStatus.Columns.Add(dtstatus);
            msgStatus.Columns.Add(dtMessage);
            DataRow drMsg = msgStatus.NewRow();
            int Status = 0;
            string Message = string.Empty;
            if (IsSMS && SMSStatus != null)
            {
                if (SMSStatus.StatusId == (long)clStatus.Success)
                {
                    Status = (int)clStatus.Success;
                    Message = "SMS " + SMSStatus.StatusText + ",";
                }
                else
                {
                    Message = SMSStatus.StatusText + ",";
                }
            }
            if (IsMail && EMLStatus != null)
            {
                if (EMLStatus.StatusId == (long)clStatus.Success)
                {
                    Status = (int)clStatus.Success;
                    Message = Message + "Email " + EMLStatus.StatusText + ",";
                }
                else
                {
                    Message = Message + EMLStatus.StatusText + ",";
                }
            }
            if (IsMobileApp && MblStatus != null)
            {
                // Mobile success is tested against the literal 1 instead of clStatus.Success. A
                // mobile success also appends no trailing comma.
                if (MblStatus.StatusId == 1)
                {
                    Status = (int)clStatus.Success;
                    Message = Message + "Mobile " + MblStatus.StatusText;
                }
                else
                {
                    Message = Message + MblStatus.StatusText + ",";
                }
            }
            // Three characters or fewer means nothing useful was appended. Examples are no channel
            // chosen, which leaves the text empty, or one failure with an empty status text, which
            // leaves a lone comma. A fixed helpdesk text then replaces it.
            if (Message.Length <= 3) { Message = "An unexpected error occurred. Please call Helpdesk."; }
            drMsg["dtStatus"] = Status;
            drMsg["dtMessage"] = Message;
            msgStatus.Rows.Add(drMsg);
            return msgStatus;
        }
        /// <summary>
        /// Returns StatusId -1 with a reason when push is switched off in user configuration, when
        /// the list is null or empty, or when the organisation has no matching auto-send event
        /// template. Otherwise it returns the status from SendNotificationFCM.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle, string Message, long CircularId, string NotificationTemplate)
        {
            StatusInfo StateMessage = new StatusInfo();

            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification")) && CircularList != null && CircularList.Count > 0)
            {
               

                // This query runs synchronously and only checks that a row exists. The event and
                // mode ids are fixed in the SQL text.
                DataSet dsSetting = clConnObj.pgetDataSet("SELECT EventId FROM sAlert.tEventTemplate WHERE IsAutoSend = 1 AND OrgId = @rOrgId AND EventId = 17 AND AlertModeId in (3)",
                                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));

                if (dsSetting == null || dsSetting.Tables[0] == null || dsSetting.Tables[0].Rows.Count <= 0) { StateMessage.StatusId = -1; StateMessage.StatusText = "Auto alert for Send Mobile Notification Not Found"; return StateMessage; }



                List<Notification> NotifyDetails = new List<Notification>();
                NotificationDetail NotifyPayload = new NotificationDetail();

                // Builds one Notification per circular detail, keeping its employee source id and
                // personalised message. UserId is the sender, taken from the session.
                for (int i = 0; i < CircularList.Count; i++)
                {
                    Notification notify = new Notification();
                    notify.SourceId = CircularList[i].SourceId;
                    notify.SourceTypeId = CircularList[i].SourceTypeId;
                    notify.UserId = SecuritySession.UserProfile.UserId;
                    notify.UserSourceTypeId = (short)UserSourceType.Employee;
                    notify.OrgId = SecuritySession.UserProfile.OrgId;
                    notify.SourceMessage = CircularList[i].Message;
                    NotifyDetails.Add(notify);
                }

                NotificationService NotificationServiceClient = new NotificationService(strConnectionString, configuration, appSettings);
                // NotifyPayload is passed empty, and CircularId ties the push to the stored
                // circular.
                StatusInfo StatusDetail = await NotificationServiceClient.SendNotificationFCM((short)EventMaster.DiagnosisParameterTips, 1, MessageTitle, Message, NotifyDetails, NotifyPayload, CircularId, NotificationTemplate, 0);
                StateMessage = StatusDetail;
            }
            else { StateMessage.StatusId = -1; StateMessage.StatusText = "Not Activate Push Notification for Mobile..!"; return StateMessage; }


            return StateMessage;
        }
        /// <summary>
        /// The audit entry is written before validation, so rejected export requests are logged
        /// too. After the same selection rules as OnPost, table 1 of the result becomes a
        /// six-column download. An empty table, a null data set, rejected bytes or an exception all
        /// end in a redirect to the index page.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            if (SecuritySession.UserProfile.UserId != 0)
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (short)MISScreenId.MIS.CompareParameterForAlert, "Export", 0, "", (short)clAppModuleNames.MIS, 2023);

            try
            {
                var Count = 0;
                var ParameterCount = 0;
                int setup1 = 0;
                int setup2 = 0;
                string Round1Name = "";
                string Round2Name = "";
                string Parameters = "";
                for (int i = 0; i < PeriodicRoundList.Count; i++)
                {
                    if (PeriodicRoundList[i].IsCheck == true)
                    {
                        Count = Count + 1;
                        if (Count == 2)
                        {
                            setup2 = int.Parse(PeriodicRoundList[i].PeriodicId.ToString());
                            Round2Name = PeriodicRoundList[i].PeriodicName.ToString();
                            setupname2 = Round2Name;
                        }
                        else
                        {
                            setup1 = int.Parse(PeriodicRoundList[i].PeriodicId.ToString());
                            Round1Name = PeriodicRoundList[i].PeriodicName.ToString();
                            setupname1 = Round1Name;
                        }


                    }
                }
                if (setup1 == 0)
                {
                    TempData["ErrorMessage"] = "Please Select Round";
                    // Page() returns the posted lists as they are; OnGet does not run, so the
                    // lists are not reloaded.
                    return Page();
                }
                if (setup2 == 0)
                {
                    TempData["ErrorMessage"] = "Please Select another Round to Compare";
                    return Page();
                }
                for (int i = 0; i < ParameterList.Count; i++)
                {
                    if (ParameterList[i].IsCheck == true)
                    {
                        ParameterCount = ParameterCount + 1;
                        Parameters = Parameters + ParameterList[i].ParameterId.ToString() + "-" + ParameterList[i].ParameterName + ",";
                    }
                }
                
                if (ParameterCount == 0)
                {
                    TempData["ErrorMessage"] = "Please Select atleast one Parameter";
                    return Page();

                }
                else
                {
                    // Assigns the CompareList property directly, unlike OnPost's local copy.
                    CompareList = await clConnObj.getDataSetAsync("[sExamination].[pCompareParameterForAlert]", CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rSetup1Id", SqlDbType.Int, 4, setup1.ToString()),
                             clConnObj.GetSqlParam("@rSetup2Id", SqlDbType.Int, 4, setup2.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rParameters", SqlDbType.VarChar, -1, Parameters),
                             clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, 8, 0.ToString()));
                }
                DataSet TableList = CompareList;
                DataTable dtTable = new DataTable();
                dtTable.Columns.Add("Code", typeof(string));
                dtTable.Columns.Add("Name", typeof(string));
                dtTable.Columns.Add("Age", typeof(string));
                dtTable.Columns.Add("Email Address", typeof(string));
                dtTable.Columns.Add("Mobile No", typeof(string));
                dtTable.Columns.Add("Message", typeof(string));

                if (TableList != null)
                {
                    // Reads table 1 by its t3_-prefixed column names, so the procedure's second
                    // result set must contain these columns.
                    if (TableList.Tables[1].Rows.Count > 0)
                    {
                        for (int i = 0; i < TableList.Tables[1].Rows.Count; i++)
                        {

                            var code = TableList.Tables[1].Rows[i]["t3_Code"].ToString();
                            var EmployeeName = TableList.Tables[1].Rows[i]["t3_EmployeeName"].ToString();
                            var Age = TableList.Tables[1].Rows[i]["t3_Age"].ToString();
                            var EmailAddress = TableList.Tables[1].Rows[i]["t3_EmailAddress"].ToString();
                            var MobileNo = TableList.Tables[1].Rows[i]["t3_MobileNo"].ToString();
                            var Message = TableList.Tables[1].Rows[i]["t3_Message"].ToString();


                            dtTable.Rows.Add(code, EmployeeName, Age, EmailAddress, MobileNo, Message);
                        }
                        byte[] filebytearray;
                        // The helper also trims leading formula characters in dtTable in place
                        // before building the bytes.
                        filebytearray = GetByteData_FromDataSet_ForExport(dtTable);
                        if (LordeFen.Core.Common.Common.CheckNullString(filebytearray) != "" && filebytearray.Length != 0)
                        {
                            // The body is tab-separated UTF-16 text, named with .xls and sent as
                            // application/text.
                            return File(filebytearray, "application/text", "CompareParameterForAlert" + ".xls");
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "There is no record";
                        return RedirectToPage("./Index", "");
                    }

                }
                else
                {
                    TempData["ErrorMessage"] = "There is no record";
                    return RedirectToPage("./Index", "");
                }

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }
            // Reached after an exception, or when the export bytes fail the length and null-string
            // check.
            return RedirectToPage("./Index", "");
        }
        /// <summary>
        /// Follows the same flow as OnPostExport but reads table 3. It adds the parameter name and
        /// each round's value and earned points after the six contact columns.
        /// </summary>
        public async Task<IActionResult> OnPostExportDetails()
        {
            if (SecuritySession.UserProfile.UserId != 0)
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (short)MISScreenId.MIS.CompareParameterForAlert, "Export", 0, "", (short)clAppModuleNames.MIS, 2023);

            try
            {
                var Count = 0;
                var ParameterCount = 0;
                int setup1 = 0;
                int setup2 = 0;
                string Round1Name = "";
                string Round2Name = "";
                string Parameters = "";
                for (int i = 0; i < PeriodicRoundList.Count; i++)
                {
                    if (PeriodicRoundList[i].IsCheck == true)
                    {
                        Count = Count + 1;
                        if (Count == 2)
                        {
                            setup2 = int.Parse(PeriodicRoundList[i].PeriodicId.ToString());
                            Round2Name = PeriodicRoundList[i].PeriodicName.ToString();
                            setupname2 = Round2Name;
                        }
                        else
                        {
                            setup1 = int.Parse(PeriodicRoundList[i].PeriodicId.ToString());
                            Round1Name = PeriodicRoundList[i].PeriodicName.ToString();
                            setupname1 = Round1Name;
                        }


                    }
                }
                if (setup1 == 0)
                {
                    TempData["ErrorMessage"] = "Please Select Round";
                    return Page();
                }
                if (setup2 == 0)
                {
                    TempData["ErrorMessage"] = "Please Select another Round to Compare";
                    return Page();
                }
                for (int i = 0; i < ParameterList.Count; i++)
                {
                    if (ParameterList[i].IsCheck == true)
                    {
                        ParameterCount = ParameterCount + 1;
                        Parameters = Parameters + ParameterList[i].ParameterId.ToString() + "-" + ParameterList[i].ParameterName + ",";
                    }
                }
           
                if (ParameterCount == 0)
                {
                    TempData["ErrorMessage"] = "Please Select atleast one Parameter";
                    return Page();

                }
                else
                {
                    CompareList = await clConnObj.getDataSetAsync("[sExamination].[pCompareParameterForAlert]", CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rSetup1Id", SqlDbType.Int, 4, setup1.ToString()),
                             clConnObj.GetSqlParam("@rSetup2Id", SqlDbType.Int, 4, setup2.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rParameters", SqlDbType.VarChar, -1, Parameters),
                             clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, 8, 0.ToString()));
                }
                DataSet TableList = CompareList;
                DataTable dtTable = new DataTable();
                dtTable.Columns.Add("Code", typeof(string));
                dtTable.Columns.Add("Name", typeof(string));
                dtTable.Columns.Add("Age", typeof(string));
                dtTable.Columns.Add("Email Address", typeof(string));
                dtTable.Columns.Add("Mobile No", typeof(string));
                dtTable.Columns.Add("Message", typeof(string));
                dtTable.Columns.Add("Parameter", typeof(string));
                dtTable.Columns.Add("Round1 Value", typeof(string));
                dtTable.Columns.Add("Round1 Earned Points", typeof(string));
                dtTable.Columns.Add("Round2 Value", typeof(string));
                dtTable.Columns.Add("Round2 Earned Points", typeof(string));
              
                if (TableList != null)
                {
                    // The first six columns are read exactly as in the summary export, so both
                    // files share the same leading layout.
                    if (TableList.Tables[3].Rows.Count > 0)
                    {
                        for (int i = 0; i < TableList.Tables[3].Rows.Count; i++)
                        {

                            var code = TableList.Tables[3].Rows[i]["t3_Code"].ToString();
                            var EmployeeName = TableList.Tables[3].Rows[i]["t3_EmployeeName"].ToString();
                            var Age = TableList.Tables[3].Rows[i]["t3_Age"].ToString();
                            var EmailAddress = TableList.Tables[3].Rows[i]["t3_EmailAddress"].ToString();
                            var MobileNo = TableList.Tables[3].Rows[i]["t3_MobileNo"].ToString();
                            var Message = TableList.Tables[3].Rows[i]["t3_Message"].ToString();
                            var Parameter = TableList.Tables[3].Rows[i]["t3_ParameterName"].ToString();
                            var Setup1Value = TableList.Tables[3].Rows[i]["t3_Setup1Value"].ToString();
                            var Setup1EarnedPoint = TableList.Tables[3].Rows[i]["t3_Setup1EarnedPoints"].ToString();
                            var Setup2Value = TableList.Tables[3].Rows[i]["t3_Setup2Value"].ToString();
                            var Setup2EarnedPoint = TableList.Tables[3].Rows[i]["t3_Setup2EarnedPoints"].ToString();

                            dtTable.Rows.Add(code, EmployeeName, Age, EmailAddress, MobileNo, Message, Parameter, Setup1Value, Setup1EarnedPoint, Setup2Value, Setup2EarnedPoint);
                        }
                        byte[] filebytearray;
                        filebytearray = GetByteData_FromDataSet_ForExport(dtTable);
                        if (LordeFen.Core.Common.Common.CheckNullString(filebytearray) != "" && filebytearray.Length != 0)
                        {
                            return File(filebytearray, "application/text", "CompareParameterForAlertDetails" + ".xls");
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "There is no record";
                        return RedirectToPage("./Index", "");
                    }

                }
                else
                {
                    TempData["ErrorMessage"] = "There is no record";
                    return RedirectToPage("./Index", "");
                }

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index", "");
        }
        /// <summary>
        /// Writes a header line of column names and one line per row; each value is followed by a
        /// tab and each line ends with CRLF. The text is then encoded with Encoding.Unicode, which
        /// is UTF-16 little-endian, and GetBytes adds no byte order mark. The input table is
        /// modified, because qualifying values are rewritten in place.
        /// </summary>
        public static byte[] GetByteData_FromDataSet_ForExport(DataTable dt)
        {
            try
            {
                string stringWrite = "";
                //Export Header
                string headerText = "";
                // The header ends with a trailing tab before the line break, matching the layout
                // of the data lines.
                for (int col = 0; col < dt.Columns.Count; col++)
                    if (!dt.Columns.ToString().ToUpper().Contains("ID"))
                        headerText = headerText + Convert.ToString(dt.Columns[col].ColumnName) + "\t";
                stringWrite += headerText + "\r\n";

                //Export Each Row
                string[] special起始字符 = new string[] { "=", "-", "@", "%", "|" };
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string RowText = "";
                    for (int k = 0; k < dt.Columns.Count; k++)
                    {
                        if (!dt.Columns.ToString().ToUpper().Contains("ID"))
                        {
                            //滤除特殊字符开头
                            string strDataField = dt.Columns[k].ColumnName;
                            string val = dt.Rows[i][strDataField].ToString();
                            // Numbers are tested with the invariant culture, allowing exponents
                            // and thousands separators, so 1,234.5 and 1e3 stay untouched.
                            if (!string.IsNullOrEmpty(val) && !decimal.TryParse(val, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out _))
                            {
                                string val疑似要被刪的特殊字符 = val.Substring(0, 1);
                                for (int j = 0; j < special起始字符.Length; j++)
                                {
                                    if (val疑似要被刪的特殊字符 == special起始字符[j])
                                    {
                                        string val最終 = val;
                                        // TrimStart receives all five characters, so a mixed
                                        // prefix such as =- is removed in one pass, not just its
                                        // first character.
                                        val最終 = val最終.TrimStart(string.Concat(special起始字符).ToCharArray());
                                        dt.Rows[i][strDataField] = val最終;
                                    }
                                }
                            }

                            // The cell is read back after the in-place write, so the trimmed value
                            // is the one exported. Embedded CRLF pairs are removed to keep each
                            // row on one line.
                            RowText = RowText + Convert.ToString(dt.Rows[i][k].ToString().Replace("\r\n", "")) + "\t";
                        }
                    }
                    if (LordeFen.Core.Common.Common.CheckNullString(RowText) != "")
                        stringWrite += RowText + "\r\n";
                }

                if (LordeFen.Core.Common.Common.CheckNullString(stringWrite) != "")
                    return Encoding.Unicode.GetBytes(stringWrite);

                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                // Returns an empty array on failure; callers check its length and fall through to
                // the redirect.
                return Encoding.Unicode.GetBytes("");
            }
        }
    }
}
