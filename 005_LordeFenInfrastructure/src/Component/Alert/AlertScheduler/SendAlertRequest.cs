/*
 * Sends scheduled alerts for one organization by SMS and e-mail and writes each message to the
 * alert log. SendAlert() checks the organization's auto-send templates and calls
 * SendAlert(EventId, ...), which loads recipient rows and passes them to SendSMS and then
 * SendEmail. Both paths write log rows first through CreateSMSLog or CreateEmailLog. The SMS
 * senders then reread those rows by id range and deliver them through one of three gateway
 * methods, chosen by the VendorId of the first SMS configuration. The OrgId field and the two
 * configuration lists are shared state: GetSMSConfiguration or GetEmailConfiguration must run
 * before anything reads SMSConfigurationList[0] or EmailConfigurationList. Most methods catch and
 * log their own exceptions, so a failure surfaces as a default or error StatusInfo rather than a
 * thrown exception.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Infrastructure.Helper;
using RestSharp;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Schema;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Infrastructure.Component.Alert.AlertScheduler
{
    public partial class SendAlertRequest
    {
        /// <summary>
        /// Every data-access object created in the Objects region is built from these connection
        /// strings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Filled by GetSMSConfiguration and replaced on each call; every sender reads only element
        /// [0], so at least one entry must be loaded before a vendor method runs.
        /// </summary>
        public List<SMSConfiguration> SMSConfigurationList;
        /// <summary>
        /// Filled by GetEmailConfiguration; SendEmail only checks that it is non-empty before going
        /// on.
        /// </summary>
        public List<EmailConfiguration> EmailConfigurationList;
        private readonly IOptions<AppSettings> appSettings;
        /// <summary>
        /// Organization that every query, configuration lookup and log write is scoped to. It
        /// starts as DefaultOrgId or the constructor argument, and SendAlert() overwrites it from
        /// the location query.
        /// </summary>
        int OrgId;

        #region Constructor
        /// <summary>
        /// OrgId comes from the AppSettings DefaultOrgId value; if that value cannot be converted
        /// to an int, construction throws.
        /// </summary>
        public SendAlertRequest(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettings)
        {
            strConnectionString = _strConnectionString;
            appSettings = _appSettings;
            OrgId = Convert.ToInt32(appSettings.Value.DefaultOrgId);
        }

        /// <summary>
        /// Chains to the first constructor before replacing OrgId, so DefaultOrgId is still
        /// converted and must still be convertible even though its value is discarded.
        /// </summary>
        public SendAlertRequest(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettings, int orgId) : this(_strConnectionString, _appSettings)
        {
            OrgId = orgId;
        }

        #endregion

        #region Objects
        clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// SOAP client used only by the default SMS path; like the others, a fresh client is
        /// created each time the property is read.
        /// </summary>
        com.blogdns.mobi1.ServiceSoapClient ServiceSoapClientObj => new com.blogdns.mobi1.ServiceSoapClient(com.blogdns.mobi1.ServiceSoapClient.EndpointConfiguration.ServiceSoap);
        AlertDB AlertObj => new AlertDB(strConnectionString);
        SMSPredefineDB SMSPredefineDBObject => new SMSPredefineDB(strConnectionString);
        SMSConfigurationDB SMSConfigurationDBObj => new SMSConfigurationDB(strConnectionString);
        SMSLogDB SMSLogDBObj => new SMSLogDB(strConnectionString);
        EmailConfigurationDB EmailConfigurationDBObj => new EmailConfigurationDB(strConnectionString);

        #endregion

        #region SendAlert
        /// <summary>
        /// Scheduler entry point: for the current organization, sends event 4 alerts when the
        /// template check passes, logging any exception instead of throwing it.
        /// </summary>
        public async Task SendAlert()
        {
            try
            {
                //Organization
                DataSet LocationDS = await clConnObj.getDataSetAsync("SELECT DISTINCT OrgId AS Id FROM sCommon.tLocationMaster WHERE OrgId=@OrgId", CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId.ToString()) });
                if (LocationDS != null && LocationDS.Tables.Count > 0 && LocationDS.Tables[0].Rows.Count > 0)
                {
                    // At most one pass, given the query above; with no location rows for the
                    // organization nothing is sent.
                    for (int j = 0; j < LocationDS.Tables[0].Rows.Count; j++)
                    {
                        SMSPredefine SMSPredefineData;
                        //Org Id and Event Id
                        SMSPredefineData = new SMSPredefine();
                        // ScriptType "StoredProcedure" satisfies the mail half of the gate in
                        // SendAlert(short, ...), so an e-mail-only template is enough to trigger a
                        // send from this path.
                        SMSPredefineData.ScriptType = "StoredProcedure";
                        SMSPredefineData.SourceEvent = "Scheduler";
                        // The same organization id is copied into the request and into the OrgId
                        // field, because the configuration lookups and log writes further down
                        // read the field, not the request.
                        SMSPredefineData.OrgId = Convert.ToInt32(LocationDS.Tables[0].Rows[j]["Id"].ToString());
                        //Appointment Emplopyee Alert
                        OrgId = Convert.ToInt32(LocationDS.Tables[0].Rows[j]["Id"].ToString());
                        // The query looks for auto-send templates of event 2 or 4, but the call
                        // below always uses event 4; whether it runs depends on what CheckDsIsNull
                        // returns for that result.
                        if (CheckDsIsNull(await clConnObj.getDataSetAsync("SELECT EventId FROM sAlert.tEventTemplate WHERE IsAutoSend = 1 AND OrgId =@OrgId AND ( EventId = 2 OR EventId = 4)", CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SMSPredefineData.OrgId.ToString()) })))
                        {
                            await SendAlert(4, SMSPredefineData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the query or from the send are logged here and not rethrown to
                // the scheduler.
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region SendAlert
        /// <summary>
        /// Decides from the event's templates whether SMS and/or e-mail apply, loads recipient rows
        /// for the event, and hands them to the senders. Results of the senders are not returned to
        /// the caller.
        /// </summary>
        public async Task SendAlert(short EventId, SMSPredefine SMSPredefineData)
        {
            new StatusInfo();
            new StatusInfo();
            // Starts as a DataSet with no tables, so for any EventId other than 4 the check before
            // sending fails and nothing goes out.
            DataSet ds1 = new DataSet();
            string Template = string.Empty;
            string MailSubject = string.Empty;
            bool IsSMS = false;
            bool IsMail = false;

            #region Checking Event Defined
            EventTemplate EventTemplateBeObj;
            List<EventTemplate> EventTemplateList;

            EventTemplateBeObj = new EventTemplate();
            EventTemplateList = new List<EventTemplate>();

            try
            {
                //---------------- Gettting Event from database to check alert is now -----------------                             
                EventTemplateBeObj.OrgId = OrgId;
                EventTemplateBeObj.EventId = EventId;
                EventTemplateList = await AlertObj.CheckEventTemplate(EventTemplateBeObj);
                //---------------- Gettting Event Done ----------------

                if (EventTemplateList.Count > 0 && EventTemplateList != null)
                {
                    // A later matching row overwrites values set by an earlier one. For example,
                    // rows [mode 1 subject "A" template "T", mode 2 template "S"] end with IsMail
                    // and IsSMS true, Template "T" and MailSubject "S".
                    for (int j = 0; j < EventTemplateList.Count; j++)
                    {
                        // Only two template combinations count. Mode 1 with IsAutoSend true turns
                        // on e-mail, and mode 2 with IsAutoSend true turns on SMS. Any other row
                        // is ignored. These mode numbers match the AlertModeId values written by
                        // CreateEmailLog (1) and CreateSMSLog (2).
                        if ((EventTemplateList[j].AlertModeId == 1) && (EventTemplateList[j].IsAutoSend == true))
                        {
                            IsMail = true;
                            MailSubject = EventTemplateList[j].MailSubject.ToString();
                            Template = EventTemplateList[j].Template.ToString();
                        }
                        else if ((EventTemplateList[j].AlertModeId == 2) && (EventTemplateList[j].IsAutoSend == true))
                        {
                            IsSMS = true;
                            // For an SMS template the template text is stored in MailSubject,
                            // while Template keeps whatever a mail row set (or stays empty).
                            MailSubject = EventTemplateList[j].Template.ToString();
                        }
                    }
                    //---------------- Event Exists -----------------   

                    if (IsSMS || (IsMail && SMSPredefineData.ScriptType == "StoredProcedure"))
                    {
                        // Subject and template travel to the scheduler data call through the
                        // request object.
                        SMSPredefineData.MailSubject = MailSubject;
                        SMSPredefineData.Template = Template;

                        if (EventId == 4)
                        {
                            // Today's date with the time cut to midnight is the day the
                            // appointment data is fetched for.
                            SMSPredefineData.ToDate = DateTime.Now.Date;
                            // The returned rows are what both senders use, so they need the
                            // columns the loggers read: MobileNo, EmailId, MsgText and Subject.
                            ds1 = await SMSPredefineDBObject.GetAppointmentEmployeeSchedulerDataSet(SMSPredefineData);
                        }

                        // An empty or missing result means no recipients, and neither channel is
                        // tried.
                        if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                        {
                            // SMS goes first; SendSMS catches its own exceptions, so an SMS
                            // failure does not stop the e-mail send below.
                            if (IsSMS)
                            {
                                await SendSMS(ds1, SMSPredefineData.SourceEvent, EventId);
                            }

                            if (IsMail)
                            {
                                await SendEmail(ds1, SMSPredefineData.SourceEvent, EventId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or sending is logged and the method simply returns.
                Log.Error(ex, ex.Message);
            }

            #endregion Checking Event Defined

        }
        #endregion Send Alert

        #region SendSMS
        /// <summary>
        /// Loads this organization's SMS configuration and routes the rows to a gateway method
        /// chosen by the first configuration entry's VendorId: 2 and 3 have their own methods, and
        /// any other value uses the default SOAP method.
        /// </summary>
        public async Task<StatusInfo> SendSMS(DataSet ds1, string SourceEvent, int EventId)
        {
            string SMSText = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();
            try
            {
                #region Get SMS Configuration
                // Reloaded on every call, so a change to the organization's configuration takes
                // effect on the next send.
                await GetSMSConfiguration();
                #endregion Get SMS Configuration

                #region Sending SMS
                // With no configuration rows the default StatusInfo is returned and nothing is
                // logged or sent.
                if (SMSConfigurationList.Count > 0)
                {
                    //-------- Vendor Id 2 -----
                    if (SMSConfigurationList[0].VendorId == 2)
                    {
                        StatusInfoData = await CalterioSendSMS(ds1, SourceEvent, EventId);
                    }

                    //-------- Vendor Id 3 -----
                    else if (SMSConfigurationList[0].VendorId == 3)
                    {
                        StatusInfoData = await TitanSendSMS(ds1, SourceEvent, EventId);
                    }

                    //-------- Default SMS Server -----
                    else
                    {
                        StatusInfoData = await DrateVoSendSMS(ds1, SourceEvent, EventId);
                    }

                }
                #endregion Sending SMS

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Holds the chosen sender's result, or the default StatusInfo if an exception was
            // caught.
            return StatusInfoData;
        }
        #endregion SendSMS

        #region Calterio SMS Send Method
        /// <summary>
        /// Logs the rows, rereads them, and posts each one as JSON to a REST endpoint when the
        /// organization's send flag is on. The result reflects the last row or the first HTTP
        /// failure.
        /// </summary>
        public async Task<StatusInfo> CalterioSendSMS(DataSet ds1, string SourceEvent, int EventId)
        {
            string ResponseText = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();
            ResponseStatusDetails responseStatus = new ResponseStatusDetails();
            try
            {
                // Log rows are written first with StatusId 0 and an empty result message, before
                // any sending.
                DataSet logds = await CreateSMSLog(ds1, 0, "", SourceEvent, EventId);

                if (logds != null && logds.Tables.Count > 0 && logds.Tables[0].Rows.Count > 0)
                {
                    // A first-row Result of "1" means the log insert succeeded, and FromId and
                    // ToId bound the ids of the rows it created.
                    if (logds.Tables[0].Rows[0]["Result"].ToString() == "1")
                    {
                        long lnFromId = long.Parse(logds.Tables[0].Rows[0]["FromId"].ToString());
                        long lnToId = long.Parse(logds.Tables[0].Rows[0]["ToId"].ToString());

                        // Messages are sent from the reread log rows, so rows that CreateSMSLog
                        // filtered out (MobileNo shorter than 10 characters) are never sent.
                        DataSet ds = await GetSMSLogList(lnFromId, lnToId);

                        // Per-organization setup row whose ItemValue, read as a boolean, switches
                        // real sending on. With no row, the method falls through and returns the
                        // default StatusInfo.
                        DataSet ConfigurationListDS = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = @OrgId", CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId.ToString()) });
                        if (ConfigurationListDS != null && ConfigurationListDS.Tables.Count > 0 && ConfigurationListDS.Tables[0].Rows.Count > 0)
                        {
                            // ItemValue must be text Convert.ToBoolean accepts, such as "True" or
                            // "false"; other text throws and is logged by the catch below.
                            if (Convert.ToBoolean(ConfigurationListDS.Tables[0].Rows[0]["ItemValue"].ToString()))
                            {
                                // LoginSenderId becomes the message's From value and LoginId
                                // becomes the principal entity id in the India DLT block built by
                                // GenerateMessage.
                                string Header = SMSConfigurationList[0].LoginSenderId;
                                string PEId = SMSConfigurationList[0].LoginId;
                                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                {
                                    // A new client is built for every row, using the configured
                                    // SMSURL as the base address.
                                    RestClientOptions options = new RestClientOptions(SMSConfigurationList[0].SMSURL);
                                    options.MaxTimeout = -1;
                                    var rclient = new RestClient(options);
                                    var request = new RestRequest("/sms/2/text/advanced", Method.Post);
                                    // The configured LoginPassword is sent as the key in an "App "
                                    // authorization header.
                                    request.AddHeader("Authorization", "App " + SMSConfigurationList[0].LoginPassword);
                                    request.AddHeader("Content-Type", "application/json");
                                    request.AddHeader("Accept", "application/json");
                                    string MsgText = ds.Tables[0].Rows[i]["MsgText"].ToString();
                                    // The country prefix is prepended to the stored number, e.g.
                                    // MobileNo "9876543210" becomes "919876543210".
                                    string dest = "91" + ds.Tables[0].Rows[i]["MobileNo"].ToString();
                                    String body = GenerateMessage(dest, Header, MsgText, PEId);
                                    request.AddStringBody(body, DataFormat.Json);

                                    RestResponse response = await rclient.ExecuteAsync(request);
                                    // RestSharp reports "Completed" when the request finished at
                                    // transport level, regardless of the HTTP code; each row
                                    // overwrites this, so only the last row's value is used after
                                    // the loop.
                                    ResponseText = response.ResponseStatus.ToString();

                                    // On an HTTP success the status of the first message in the
                                    // JSON reply is kept, and the loop moves on to the next row.
                                    if (response.IsSuccessStatusCode)
                                    {
                                        MessageResponse responseBean = new MessageResponse();
                                        responseBean = JsonConvert.DeserializeObject<MessageResponse>(response.Content);
                                        responseStatus = responseBean.Messages[0].status;
                                    }
                                    else
                                    {
                                        // The first non-success HTTP reply ends the method; later
                                        // rows are not sent, though their log rows already exist.
                                        StatusInfoData.StatusId = 0;
                                        StatusInfoData.StatusText = " SMS Server Error : " + response.StatusDescription;
                                        return StatusInfoData;
                                    }
                                }
                            }
                            else
                            {
                                // With sending switched off, the rows are only logged and the call
                                // counts as sent.
                                ResponseText = "Completed";
                            }
                            
                            // With zero log rows the loop never runs, ResponseText stays empty,
                            // and the else branch returns the defaults of the untouched
                            // responseStatus.
                            if (ResponseText == "Completed")
                            {
                                //---------------- Success ------------------
                                StatusInfoData.StatusId = 1;
                                StatusInfoData.StatusText = "Successfully Sent";
                                return StatusInfoData;
                            }
                            else
                            {
                                //---------------- Error ------------------
                                StatusInfoData.StatusId = responseStatus.Id;
                                StatusInfoData.StatusText = responseStatus.description;
                                return StatusInfoData;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Reached when logging failed, Result was not "1", or no setup row exists: the
            // StatusInfo is still in its default state.
            return StatusInfoData;
        }

        #endregion

        #region Titan SMS Send Method
        /// <summary>
        /// Logs the rows, rereads them, and sends each one with an HTTP GET to a URL built from the
        /// configured template. A reply beginning with a listed code ends the method as a failure.
        /// </summary>
        public async Task<StatusInfo> TitanSendSMS(DataSet ds1, string SourceEvent, int EventId)
        {
            string ResponseText = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();
            ResponseStatusDetails responseStatus = new ResponseStatusDetails();

            try
            {
                DataSet logds = await CreateSMSLog(ds1, 0, "", SourceEvent, EventId);

                if (logds != null && logds.Tables.Count > 0 && logds.Tables[0].Rows.Count > 0)
                {
                    if (logds.Tables[0].Rows[0]["Result"].ToString() == "1")
                    {
                        long lnFromId = long.Parse(logds.Tables[0].Rows[0]["FromId"].ToString());
                        long lnToId = long.Parse(logds.Tables[0].Rows[0]["ToId"].ToString());

                        DataSet ds = await GetSMSLogList(lnFromId, lnToId);

                        DataSet ConfigurationListDS = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = @OrgId", CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId.ToString()) });
                        if (ConfigurationListDS != null && ConfigurationListDS.Tables.Count > 0 && ConfigurationListDS.Tables[0].Rows.Count > 0)
                        {
                            if (Convert.ToBoolean(ConfigurationListDS.Tables[0].Rows[0]["ItemValue"].ToString()))
                            {
                                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                {
                                    //----------------Custome SMS Structure-----------------
                                    string urlstring = SMSConfigurationList[0].SMSURL;
                                    // SMSURL is a template whose bracketed placeholders are
                                    // replaced per row. Login values and MobileNo are inserted as
                                    // they are, while only MsgText is URL-escaped.
                                    urlstring = urlstring.Replace("[LoginUser]", SMSConfigurationList[0].LoginId);
                                    urlstring = urlstring.Replace("[LoginPassword]", SMSConfigurationList[0].LoginPassword).Replace("[LoginSenderId]", SMSConfigurationList[0].LoginSenderId);
                                    urlstring = urlstring.Replace("[MsgText]", Uri.EscapeDataString(ds.Tables[0].Rows[i]["MsgText"].ToString())).Replace("[MobileNo]", ds.Tables[0].Rows[i]["MobileNo"].ToString());
                                    //----------------Custome SMS Structure-----------------
                                    HttpClient client = new HttpClient();
                                    HttpResponseMessage response = await client.GetAsync(urlstring);
                                    string resultMessages = await response.Content.ReadAsStringAsync();
                                    var statusCode = response.StatusCode;

                                    // A reply whose first six characters match an entry in either
                                    // list is treated as a failure.
                                    string[] errormsg = { "EC1000", "EC1001", "EC1002", "EC1003", "EC1004", //Message Submit Failed Errors
                            "EC1006", "EC1007", "EC1008", "EC1009", "EC1010", "EC1011", "EC1013", "EC1014",
                            "EC1015","EC1016","EC1017","EC1018","EC1019","EC1020","EC1021","EC1022","EC1023",
                            "EC1024","EC1025"};

                                    string[] errormsgStatus = { "ES1000", "ES1001", "ES1002", "ES1003", "ES1004", //Message  Failed Errors
                            "ES1006", "ES1007", "ES1008", "ES1009", "ES1010", "ES1011", "ES1013", "ES1014",
                            "ES1015","ES1016","ES1017","ES1018","ES1019","ES1020","ES1021","ES1022","ES1023",
                            "ES1024","ES1025"};

                                    // Trimming lets a reply made only of whitespace count as empty
                                    // in the branch below.
                                    resultMessages = resultMessages.Trim();

                                    if (resultMessages != "")
                                    {
                                        // The first six characters are the code and the text from
                                        // index 7 is the error detail, e.g. "EC1001 detail" gives
                                        // MsgId "EC1001" and error "detail". A non-empty reply
                                        // shorter than seven characters makes Substring throw; the
                                        // catch then logs and returns StatusInfoData as it stands.
                                        string MsgId = resultMessages.Substring(0, 6);
                                        string error = resultMessages.Substring(7);
                                        if (errormsg.Contains(MsgId) || errormsgStatus.Contains(MsgId))
                                        {
                                            StatusInfoData.StatusId = 0;
                                            StatusInfoData.StatusText = " SMS Server Error : " + error;
                                            return StatusInfoData;
                                        }
                                        // Any non-empty reply without a listed code counts as
                                        // completed, whatever the HTTP status.
                                        ResponseText = "Completed";
                                    }
                                    else
                                    {
                                        // An empty reply with a success code counts as sent and
                                        // the loop moves on. An empty reply with an error code
                                        // ends the method after this row.
                                        if (response.IsSuccessStatusCode)
                                        {
                                            StatusInfoData.StatusId = 1;
                                            StatusInfoData.StatusText = "Successfully Sent";
                                            ResponseText = "Completed";
                                        }
                                        else
                                        {
                                            StatusInfoData.StatusId = 0;
                                            StatusInfoData.StatusText = " SMS Server Error : " + response.StatusCode.ToString();
                                            return StatusInfoData;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With sending switched off, the rows are only logged and the call
                                // counts as sent.
                                ResponseText = "Completed";
                            }

                            // This method never assigns responseStatus, so with zero rows
                            // (ResponseText still empty) the else branch returns its default Id
                            // and description.
                            if (ResponseText == "Completed")
                            {
                                //---------------- Success ------------------
                                StatusInfoData.StatusId = 1;
                                StatusInfoData.StatusText = "Successfully Sent";
                                return StatusInfoData;
                            }
                            else
                            {
                                //---------------- Error ------------------
                                StatusInfoData.StatusId = responseStatus.Id;
                                StatusInfoData.StatusText = responseStatus.description;
                                return StatusInfoData;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return StatusInfoData;
        }

        #endregion

        #region DrateVo SMS Send Method
        /// <summary>
        /// Checks the account's credit, then logs the rows and sends the whole reread batch in one
        /// SOAP call. The gateway's single reply string is mapped to a status code.
        /// </summary>
        public async Task<StatusInfo> DrateVoSendSMS(DataSet ds1, string SourceEvent, int EventId)
        {
            int SMSCredit = 0;
            string CreatedParamXML = "";
            StatusInfo StatusInfoData = new StatusInfo();
            try
            {
                //---------------------SMS Credit------------------------
                String SendCreditURL = SMSConfigurationList[0].SMSCreditURL.Replace("[LoginUser]", SMSConfigurationList[0].LoginId);
                SendCreditURL = SendCreditURL.Replace("[LoginPassword]", SMSConfigurationList[0].LoginPassword);
                SMSCredit = await GetSMSCredit(SendCreditURL, SMSConfigurationList[0].LoginSenderId);

                // -101 is the value GetSMSCredit returns on any failure, including an unreachable
                // server.
                if (SMSCredit == -101)
                {
                    StatusInfoData.StatusId = -1001;
                    StatusInfoData.StatusText = "Please check your internet connection";
                    return StatusInfoData;
                }
                else if (SMSCredit <= 0)
                {
                    // A credit of zero or less stops the send before anything is logged.
                    StatusInfoData.StatusId = -1002;
                    StatusInfoData.StatusText = "You have 0 SMS credit, to recharge your SMS credit please contact Bluecrest Software Services";
                    return StatusInfoData;
                }
                else if (SMSCredit < ds1.Tables[0].Rows.Count)
                {
                    // Fewer credits than recipient rows stops the send, e.g. 5 credits for 10
                    // rows.
                    StatusInfoData.StatusId = -1003;
                    StatusInfoData.StatusText = "You have no sufficient SMS credit, to recharge your SMS credit please contact Bluecrest Software Services";
                    return StatusInfoData;
                }
                else if (SMSCredit > 0 && SMSCredit > ds1.Tables[0].Rows.Count)
                {
                    // Sending goes ahead when the credit is larger than the row count, e.g. 50
                    // credits for 10 rows. The comparison uses the rows of ds1, before
                    // CreateSMSLog drops short mobile numbers.
                    DataSet logds = await CreateSMSLog(ds1, 0, "", SourceEvent, EventId);

                    if (logds != null && logds.Tables.Count > 0 && logds.Tables[0].Rows.Count > 0)
                    {
                        if (logds.Tables[0].Rows[0]["Result"].ToString() == "1")
                        {
                            long lnFromId = long.Parse(logds.Tables[0].Rows[0]["FromId"].ToString());
                            long lnToId = long.Parse(logds.Tables[0].Rows[0]["ToId"].ToString());

                            // Both variables now hold the reread log rows; the insert result in
                            // logds is no longer needed once FromId and ToId are read.
                            DataSet ds = logds = await GetSMSLogList(lnFromId, lnToId);

                            DataSet ConfigurationListDS = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = @OrgId", CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId.ToString()) });
                            if (ConfigurationListDS != null && ConfigurationListDS.Tables.Count > 0 && ConfigurationListDS.Tables[0].Rows.Count > 0)
                            {
                                // The password is passed through EncryptAPIData_unicode and then
                                // DecryptAPIString_unicode from Common before it reaches the SOAP
                                // call.
                                string LogiPassword = EncryptAPIData_unicode(SMSConfigurationList[0].LoginPassword);
                                if (Convert.ToBoolean(ConfigurationListDS.Tables[0].Rows[0]["ItemValue"].ToString()))
                                {
                                    // The whole DataSet goes in one call and comes back as one
                                    // status string for the batch, unlike the other vendors, which
                                    // send row by row.
                                    CreatedParamXML = await ServiceSoapClientObj.SendSMSAsync(ds, SMSConfigurationList[0].LoginId, DecryptAPIString_unicode(LogiPassword), SMSConfigurationList[0].LoginSenderId);
                                }
                                else
                                {
                                    // With sending switched off, "SENT" is set so the batch is
                                    // reported as sent without calling the gateway.
                                    CreatedParamXML = "SENT";
                                }

                                // Exact, case-sensitive string matches map the reply to status 1
                                // to 12; the strings must match character for character, including
                                // the space in "FAILED e" and "Blacklis Barring".
                                if (CreatedParamXML == "SENT")
                                {
                                    //---------------- Success ------------------
                                    StatusInfoData.StatusId = 1;
                                    StatusInfoData.StatusText = "SMS Successfully Sent";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "DELIVRD")
                                {
                                    //---------------- Delivered ------------------
                                    StatusInfoData.StatusId = 2;
                                    StatusInfoData.StatusText = "SMS Delivered";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "EXPABSSU")
                                {
                                    //---------------- Absent subscriber, Switch Off, Not Reachable ------------------
                                    StatusInfoData.StatusId = 3;
                                    StatusInfoData.StatusText = "Absent subscriber , Switch Off, Not Reachable";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "EXPHDSTB")
                                {
                                    //---------------- Mobile Equipment Error / Hand set error / busy ------------------
                                    StatusInfoData.StatusId = 4;
                                    StatusInfoData.StatusText = "Mobile Equipment Error   / Hand set error / busy";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "EXPMEMEX")
                                {
                                    //---------------- Memory Capacity Exceeded ------------------
                                    StatusInfoData.StatusId = 5;
                                    StatusInfoData.StatusText = "Memory Capacity Exceeded";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "EXPNWFAI")
                                {
                                    //---------------- Network Error ------------------
                                    StatusInfoData.StatusId = 6;
                                    StatusInfoData.StatusText = "Network Error";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "EXPNWTMO")
                                {
                                    //---------------- Network timeout ------------------
                                    StatusInfoData.StatusId = 7;
                                    StatusInfoData.StatusText = "Network timeout";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "EXPSMSTM")
                                {
                                    //---------------- SMSC time out ------------------
                                    StatusInfoData.StatusId = 8;
                                    StatusInfoData.StatusText = "SMSC time out";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "FAILED e")
                                {
                                    //---------------- CallBared,Error in Destination Number, Error in TeleService  ------------------
                                    StatusInfoData.StatusId = 9;
                                    StatusInfoData.StatusText = "The message is permanently failed due to CallBared,Error in Destination Number, Error in TeleService";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "InvalidD")
                                {
                                    //---------------- Invalid number ------------------
                                    StatusInfoData.StatusId = 10;
                                    StatusInfoData.StatusText = "Invalid number";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "Blacklis Barring")
                                {
                                    //---------------- Blacklisted from operator due to NDNC complaint from this number ------------------
                                    StatusInfoData.StatusId = 11;
                                    StatusInfoData.StatusText = "Blanklisted from operator due to NDNC complaint from this number";
                                    return StatusInfoData;
                                }
                                else if (CreatedParamXML == "NDNC")
                                {
                                    //---------------- NDNC Block sms ------------------
                                    StatusInfoData.StatusId = 12;
                                    StatusInfoData.StatusText = "NDNC Block sms";
                                    return StatusInfoData;
                                }
                                else
                                {
                                    //---------------- Error ------------------
                                    StatusInfoData.StatusId = -1;
                                    // Any unmatched reply, including an empty string, maps to -1.
                                    StatusInfoData.StatusText = "Error in SMS Sending";
                                    return StatusInfoData;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Returned unchanged when logging failed, Result was not "1", or the setup row is
            // missing.
            return StatusInfoData;
        }

        #endregion

        #region Generate Message
        /// <summary>
        /// Builds the JSON body for the advanced text endpoint: one message with one destination,
        /// the sender, the text and an India DLT principal entity id, serialized indented. For
        /// example, dest "919876543210" becomes a single entry in that message's Destinations list.
        /// </summary>
        public string GenerateMessage(string dest, string from, string text, string principalEntityId)
        {
            Message MessageBeObj = new Message
            {
                Messages = new List<MessageDetails>()
                {
                  new MessageDetails
                  {
                    Destinations = new List<Destination>(),
                    From = from,
                    Text =  text,
                    Regional = new Regional()
                    {
                      IndiaDlt = new IndiaDlt()
                      {
                        PrincipalEntityId  = principalEntityId
                      }
                    }
                  }
                }
            };
            // Destinations starts as an empty list in the initializer, and the single recipient is
            // added here.
            MessageBeObj.Messages[0].Destinations.Add(new Destination() { To = dest });
            return JsonConvert.SerializeObject(MessageBeObj, Formatting.Indented);
        }
        #endregion

        #region GetSMSConfigurationList
        /// <summary>
        /// Loads the current OrgId's SMS settings into SMSConfigurationList, which the senders and
        /// UpdateHistory read at index 0.
        /// </summary>
        public async Task GetSMSConfiguration()
        {
            try
            {
                // The list is reset first, so if the lookup throws, it is left empty rather than
                // holding another organization's entries.
                SMSConfigurationList = new List<SMSConfiguration>();
                SMSConfiguration BeObj = new SMSConfiguration();
                BeObj.OrgId = OrgId;
                SMSConfigurationList = await SMSConfigurationDBObj.GetSMSConfigurationList(BeObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region GetSMSCredit
        /// <summary>
        /// Reads the account's remaining credit from the credit URL, optionally mails support when
        /// it is low, and returns the number, or -101 on any failure.
        /// </summary>
        public async Task<int> GetSMSCredit(string SMSCreditCheckURL, string LoginSenderId)
        {
            try
            {
                //--------------String Parameter-------------
                string SMSCreditLimit = "";
                //--------------Making Http Request-------------
                HttpWebRequest CreateReq = (HttpWebRequest)HttpWebRequest.Create(SMSCreditCheckURL);
                CreateReq.Method = "get";
                CreateReq.ContentType = "application/x-www-form-urlencoded";
                CreateReq.ContentLength = 0;
                //--------------Get Response From SMS-------------
                HttpWebResponse GetResponse = (HttpWebResponse)CreateReq.GetResponse();
                Stream ResponseStream = GetResponse.GetResponseStream();
                StreamReader StreamReadObject = new StreamReader(ResponseStream);
                // The body is read in 256-character chunks until ReadAsync returns 0, and each
                // chunk is appended to ResultMessage.
                char[] ReadResponseBuffer = new char[256];
                int count = await StreamReadObject.ReadAsync(ReadResponseBuffer, 0, 256);
                string ResultMessage = string.Empty;

                while (count > 0)
                {
                    String str = new String(ReadResponseBuffer, 0, count);
                    ResultMessage += str;
                    count = await StreamReadObject.ReadAsync(ReadResponseBuffer, 0, 256);
                }
                // The credit is the text after the "logonyes||" marker, e.g. "logonyes||250" gives
                // index 0 + 10 = 10 and "250". Without the marker, IndexOf returns -1, the start
                // becomes 9, and a non-numeric remainder makes the conversion throw, giving -101.
                int sucessIndex = ResultMessage.IndexOf("logonyes||") + 10;
                string message = ResultMessage.Substring(sucessIndex);
                SMSCreditLimit = message;
                // At 100 credits or fewer, and with AllowLessCreditMail true, support is mailed
                // before the value is returned, e.g. 80 sends the mail and returns 80. If the
                // setting cannot be read as a boolean, the throw turns a valid credit into -101.
                if (Convert.ToInt32(SMSCreditLimit) <= 100 && Convert.ToBoolean(appSettings.Value.AllowLessCreditMail))
                    await SendMailToSupport(Convert.ToInt32(SMSCreditLimit), LoginSenderId);
                return Convert.ToInt32(SMSCreditLimit);
            }
            catch (Exception)
            {
                // -101 is the sentinel DrateVoSendSMS reads as "no connection". Any failure here,
                // including a non-numeric reply, maps to it, so a real credit value must never be
                // -101.
                return -101;
            }
        }

        /// <summary>
        /// Sends one e-mail to the support address through the normal SendEmail path, naming the
        /// SMS account, the OrgId and the credits left.
        /// </summary>
        public async Task SendMailToSupport(int limit, string SMSAccount)
        {
            try
            {
                // The columns match what CreateEmailLog and SendEmail read; MobileNo is left empty
                // because only EmailId is used here.
                var ds = new DataTable();
                ds.Columns.Add("MobileNo", typeof(string));
                ds.Columns.Add("EmailId", typeof(string));
                ds.Columns.Add("MsgText", typeof(string));
                ds.Columns.Add("Subject", typeof(string));
                ds.Rows.Add("", "support.lordefen@bluecrest-services.example", "Hello Lordefen Support, Kindly check with the SMS credit for SMS Account - " + SMSAccount + " and OrgId - " + OrgId.ToString() + ", only " + limit.ToString() + " credits are left.", "SMS credits are less");
                var dsobj = new DataSet();
                dsobj.Tables.Add(ds);
                // Source "Custom" and EventId 0 tag this mail in the log, and like any other
                // e-mail it first gets its own log row.
                await SendEmail(dsobj, "Custom", 0);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region CreateSMSLog
        /// <summary>
        /// Turns the rows of ds1's first table into one XML document of AlertLog elements and hands
        /// it to SMSLogDB.CreateSMSLog. The senders read Result, FromId and ToId from the first row
        /// of the returned DataSet.
        /// </summary>
        public async Task<DataSet> CreateSMSLog(DataSet ds1, long StatusId, string ResultMessage, string SourceEvent, int EventId)
        {
            DataSet Statusds = new DataSet();
            StringBuilder alertXML = new StringBuilder();

            try
            {
                alertXML.Append("<Table>");
                for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                {
                    // Only rows whose MobileNo text is at least 10 characters long are logged,
                    // e.g. "98765" is skipped and "9876543210" is kept.
                    if (int.Parse(ds1.Tables[0].Rows[i]["MobileNo"].ToString().Length.ToString()) >= 10)
                    {
                        alertXML.Append("<AlertLog>");
                        alertXML.Append("<ContactId>" + ds1.Tables[0].Rows[i]["MobileNo"].ToString() + "</ContactId>");
                        // SecurityElement.Escape replaces &, <, >, " and ' in the message and
                        // subject so they stay valid XML content; the other values are appended as
                        // they are.
                        alertXML.Append("<AlertMessage>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["MsgText"].ToString()) + "</AlertMessage>");
                        alertXML.Append("<AlertSubject>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["Subject"].ToString()) + "</AlertSubject>");
                        alertXML.Append("<StatusId>" + StatusId.ToString() + "</StatusId>");
                        alertXML.Append("<ResultMessage>" + ResultMessage + "</ResultMessage>");
                        alertXML.Append("<SMSType></SMSType>");
                        alertXML.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
                        alertXML.Append("<EventId>" + EventId.ToString() + "</EventId>");
                        // AlertModeId 2 marks SMS entries, matching the template mode that turns
                        // on SMS, and every entry is written with CreatedUserId 1.
                        alertXML.Append("<AlertModeId>" + 2.ToString() + "</AlertModeId>");
                        alertXML.Append("<CreatedUserId>" + (1).ToString() + "</CreatedUserId>");
                        alertXML.Append("</AlertLog>");
                    }
                }
                alertXML.Append("</Table>");

                SMSLog SMSLogBeObj = new SMSLog();
                SMSLogBeObj.XML = alertXML.ToString();
                SMSLogBeObj.OrgId = OrgId;
                // The entries are stored under the OrgId field, not an organization taken from the
                // rows.
                Statusds = await SMSLogDBObj.CreateSMSLog(SMSLogBeObj);
            }
            catch (Exception ex)
            {
                // On failure an empty DataSet with no tables is returned, and the senders'
                // Tables.Count check then skips sending.
                Log.Error(ex, ex.Message);
            }

            return Statusds;
        }

        #endregion

        #region CreateSMSLog
        /// <summary>
        /// Fetches the log rows with ids from FromId to ToId as created by CreateSMSLog; the
        /// senders read MsgText and MobileNo from its first table.
        /// </summary>
        public async Task<DataSet> GetSMSLogList(long FromId, long ToId)
        {
            DataSet ds = new DataSet();
            SMSLog SMSLogBeObj = new SMSLog();

            try
            {
                // CreatedUserId 1 matches the value both loggers write into every entry.
                SMSLogBeObj.CreatedUserId = 1;
                SMSLogBeObj.FromId = FromId;
                SMSLogBeObj.ToId = ToId;

                ds = await SMSLogDBObj.GetSMSLogList(SMSLogBeObj);
            }
            catch (Exception ex)
            {
                // On failure the returned DataSet has no tables, so a caller's ds.Tables[0] throws
                // inside its own try and is logged there.
                Log.Error(ex, ex.Message);
            }

            return ds;


        }
        #endregion

        #region Email Log
        /// <summary>
        /// Builds the same AlertLog XML as CreateSMSLog but keyed on EmailId, and stores it through
        /// the same SMSLogDB.CreateSMSLog call. SendEmail reads Result from the first row of the
        /// returned DataSet.
        /// </summary>
        public async Task<DataSet> CreateEmailLog(DataSet ds1, long StatusId, string ResultMessage, string SourceEvent, int EventId)
        {
            DataSet Statusds = new DataSet();
            StringBuilder alertXML = new StringBuilder();
            try
            {
                alertXML.Append("<Table>");
                for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                {
                    // Rows with an empty EmailId are skipped; a DBNull value also gives "" through
                    // ToString and is skipped.
                    if (!string.IsNullOrEmpty(ds1.Tables[0].Rows[i]["EmailId"].ToString()))
                    {
                        alertXML.Append("<AlertLog>");
                        alertXML.Append("<ContactId>" + ds1.Tables[0].Rows[i]["EmailId"].ToString() + "</ContactId>");
                        alertXML.Append("<AlertMessage>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["MsgText"].ToString()) + "</AlertMessage>");
                        alertXML.Append("<AlertSubject>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["Subject"].ToString()) + "</AlertSubject>");
                        alertXML.Append("<StatusId>" + StatusId.ToString() + "</StatusId>");
                        alertXML.Append("<ResultMessage>" + ResultMessage + "</ResultMessage>");
                        alertXML.Append("<SMSType></SMSType>");
                        alertXML.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
                        alertXML.Append("<EventId>" + EventId.ToString() + "</EventId>");
                        // AlertModeId 1 marks e-mail entries; this is the only field besides
                        // ContactId that differs from the SMS log.
                        alertXML.Append("<AlertModeId>" + 1.ToString() + "</AlertModeId>");
                        alertXML.Append("<CreatedUserId>" + (1).ToString() + "</CreatedUserId>");
                        alertXML.Append("</AlertLog>");
                    }
                }
                alertXML.Append("</Table>");

                SMSLog SMSLogBeObj = new SMSLog();
                SMSLogBeObj.XML = alertXML.ToString();
                SMSLogBeObj.OrgId = OrgId;
                // E-mail and SMS entries go to the same store and are told apart by AlertModeId.
                Statusds = await SMSLogDBObj.CreateSMSLog(SMSLogBeObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // An empty DataSet with no tables means the log write failed, and SendEmail then sends
            // nothing.
            return Statusds;
        }

        #endregion

        #region UpdateSMS Log
        /// <summary>
        /// Pulls a delivery report from a fixed gateway URL and writes each reported id and code
        /// back into the SMS log. Returns status 1 when the update call returns 1, -1 when it
        /// returns anything else, and the default StatusInfo when an exception is caught.
        /// </summary>
        public async Task<StatusInfo> UpdateHistory()
        {
            // The [LoginUser] and [LoginPassword] placeholders are replaced below with the first
            // SMS configuration entry's values, inserted without URL escaping.
            string strUrl = "https://sms-gateway.example/dr/dr.aspx?UserID=[LoginUser]&userpass=[LoginPassword]";
            StatusInfo StatusInfoData = new StatusInfo();

            try
            {
                #region Get SMS Configuration
                // With no configuration entries, SMSConfigurationList[0] throws; the catch logs it
                // and the default StatusInfo is returned.
                await GetSMSConfiguration();
                #endregion Get SMS Configuration

                strUrl = strUrl.Replace("[LoginUser]", SMSConfigurationList[0].LoginId);

                string LogiPassword = EncryptAPIData_unicode(SMSConfigurationList[0].LoginPassword);
                // As in the default SMS sender, the password goes through EncryptAPIData_unicode
                // and then DecryptAPIString_unicode before use.
                strUrl = strUrl.Replace("[LoginPassword]", DecryptAPIString_unicode(LogiPassword));

                HttpWebRequest CreateReq = (HttpWebRequest)HttpWebRequest.Create(strUrl);
                // POST with an empty form body; GetResponse is synchronous and throws on a
                // non-success HTTP status.
                CreateReq.Method = "POST";
                CreateReq.ContentType = "application/x-www-form-urlencoded";
                CreateReq.ContentLength = 0;
                HttpWebResponse GetResponse = (HttpWebResponse)CreateReq.GetResponse();
                Stream ResponseStream = GetResponse.GetResponseStream();
                StreamReader StreamReadObject = new StreamReader(ResponseStream);
                char[] ReadResponseBuffer = new char[256];
                // The body is read in 256-character chunks until ReadAsync returns 0.
                int count = await StreamReadObject.ReadAsync(ReadResponseBuffer, 0, 256);
                string ResultMessage = string.Empty;

                while (count > 0)
                {
                    String str = new String(ReadResponseBuffer, 0, count);
                    ResultMessage += str;
                    count = await StreamReadObject.ReadAsync(ReadResponseBuffer, 0, 256);
                }

                //------Delivery Report Code------
                string[] split = ResultMessage.Split(new Char[] { '\n' });//separting output by line
                // Each report line is expected as "id,code", e.g. "123,DELIVRD" becomes an SMSLog
                // element with Id 123 and Code DELIVRD.
                StringBuilder alertXML = new StringBuilder();
                alertXML.Append("<Table>");
                for (int x = 0; x <= split.Length - 1; x++)
                {
                    string[] split1 = split[x].Split(new Char[] { ',' }); //separting output by ,

                    // Lines with fewer than two comma-separated fields, such as an empty last
                    // line, are skipped, and fields after the second are ignored.
                    if (split1.Length > 1)
                    {
                        alertXML.Append("<SMSLog>");
                        alertXML.Append("<Id>" + split1[0] + "</Id>");
                        alertXML.Append("<Code>" + split1[1] + "</Code>");
                        // Every entry is tagged with VendorId 1.
                        alertXML.Append("<VendorId>" + 1.ToString() + "</VendorId>");
                        alertXML.Append("</SMSLog>");
                    }
                }
                alertXML.Append("</Table>");

                SMSLog SMSLogBeObj = new SMSLog();
                SMSLogBeObj.XML = alertXML.ToString();

                // Only a return value of exactly 1 counts as success.
                long Statuds = await SMSLogDBObj.UpdateSMSLog(SMSLogBeObj);

                if (Statuds == 1)
                {
                    //---------------- Success update------------------
                    StatusInfoData.StatusId = 1;
                    StatusInfoData.StatusText = "Updated Successfully";
                }
                else
                {
                    //---------------- Error ------------------
                    StatusInfoData.StatusId = -1;
                    StatusInfoData.StatusText = "Error in Updating";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusInfoData;
        }

        #endregion

        #region Get Email Configuration
        /// <summary>
        /// Loads the current OrgId's e-mail settings into EmailConfigurationList; SendEmail does
        /// nothing more when it comes back empty.
        /// </summary>
        public async Task GetEmailConfiguration()
        {
            // The list is reset before the lookup, so a failed lookup leaves it empty rather than
            // holding stale entries.
            EmailConfigurationList = new List<EmailConfiguration>();
            EmailConfiguration BeObj = new EmailConfiguration();

            try
            {
                BeObj.OrgId = OrgId;
                EmailConfigurationList = await EmailConfigurationDBObj.GetEmailConfigurationList(BeObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Send Mail
        /// <summary>
        /// Logs the rows as e-mail entries, then, when e-mail is switched on, loads the provider's
        /// mail settings and sends each row through SendAlertRecipient.SendExternalEmail. Returns 1
        /// when the loop finished or sending is switched off, and 0 otherwise.
        /// </summary>
        public async Task<StatusInfo> SendEmail(DataSet ds1, string SourceEvent, int EventId)
        {

            StatusInfo StatusInfoData = new StatusInfo();

            try
            {
                // Status 0 is the result whenever a later check fails and no branch sets anything
                // else.
                StatusInfoData.StatusId = 0;
                await GetEmailConfiguration();
                // Without any e-mail configuration for the organization, no log row is written and
                // 0 is returned.
                if (EmailConfigurationList != null && EmailConfigurationList.Count > 0)
                {
                    // The log is written before the activation check, so log rows exist even when
                    // no mail is sent.
                    DataSet Statusds = await CreateEmailLog(ds1, 0, "", SourceEvent, EventId);

                    // objCommon resolves the mail provider and its connection row; recipientObj
                    // does the actual delivery.
                    LordeFen.Core.Common.Common objCommon = new LordeFen.Core.Common.Common(strConnectionString, null);//For Common method calling
                    AlertProcessor.SendAlertRecipient recipientObj = new AlertProcessor.SendAlertRecipient(strConnectionString, appSettings);

                    // The Alert.IsActivateEmail setting must read as a boolean; when false, only
                    // the log is written and the result is status 1 with an explanatory text.
                    if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivateEmail")))
                    {
                        if (Statusds != null && Statusds.Tables.Count > 0 && Statusds.Tables[0].Rows.Count > 0)
                        {
                            // A first-row Result of "1" means the e-mail log insert succeeded;
                            // otherwise the method falls through with status 0.
                            if (Statusds.Tables[0].Rows[0]["Result"].ToString() == "1")
                            {

                                MailMessage mail = new MailMessage();
                                SmtpClient smtpCLient = new SmtpClient();
                                MailAddressCollection emailaddress = new MailAddressCollection();

                                int Id = 0;
                                int MailTypeId = 0;
                               
                                var MailconnectionDS = new DataSet();
                                IDictionary<string, int> ret = null;

                                if ((ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString()) != null)
                                {
                                    
                                    // CheckMailConfiguration returns a dictionary whose MailTypeId
                                    // and Id select the mail connection row; Id is also passed to
                                    // SendExternalEmail.
                                    ret = objCommon.CheckMailConfiguration((ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider")).ToString());
                                    MailTypeId = Int32.Parse(ret["MailTypeId"].ToString());
                                    Id = Int32.Parse(ret["Id"].ToString());

                                    MailconnectionDS = await objCommon.GetMailConfiguration(OrgId.ToString(), MailTypeId, Id);
                                }
                                
                                // Whether the SMTP settings below are read depends on
                                // CheckDsIsNull's result for the connection row; otherwise the
                                // method returns status 0.
                                if (CheckDsIsNull(MailconnectionDS))
                                {
                                    // The first row supplies port, sender, credentials, server,
                                    // API keys and the SSL flag; SMTPPort must parse as an int and
                                    // EnableSSL as a bool, or the catch returns status 0.
                                    int SMTPPort = int.Parse(MailconnectionDS.Tables[0].Rows[0]["SMTPPort"].ToString());
                                    string FromMail = MailconnectionDS.Tables[0].Rows[0]["FromMail"].ToString();
                                    string SendPassword = MailconnectionDS.Tables[0].Rows[0]["SendPassword"].ToString();
                                    string SendUserName = MailconnectionDS.Tables[0].Rows[0]["SendUserName"].ToString();
                                    string SMTPServer = MailconnectionDS.Tables[0].Rows[0]["SMTPServer"].ToString();

                                    string APIKey = MailconnectionDS.Tables[0].Rows[0]["APIKey"].ToString();
                                    string SecretKey = MailconnectionDS.Tables[0].Rows[0]["SecretKey"].ToString();

                                    bool IsEnable = bool.Parse(MailconnectionDS.Tables[0].Rows[0]["EnableSSL"].ToString());

                                    // One SendExternalEmail call per row of ds1, using the same
                                    // connection settings for each.
                                    for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                                    {
                                        if (ds1.Tables[0].Rows[i]["EmailId"] != System.DBNull.Value && ds1.Tables[0].Rows[i]["EmailId"].ToString() != "")
                                        {
                                            emailaddress.Add(ds1.Tables[0].Rows[i]["EmailId"].ToString());
                                        }

                                        string Attachment = string.Empty;
                                        // The "AttachMent" column is optional; when present and
                                        // not null, its value is passed on as the attachment path.
                                        if (ds1.Tables[0].Columns.Contains("AttachMent") && ds1.Tables[0].Rows[i]["AttachMent"] != System.DBNull.Value)
                                        {
                                            Attachment Attachmentobj = new Attachment(ds1.Tables[0].Rows[i]["AttachMent"].ToString());
                                            mail.Attachments.Add(Attachmentobj);
                                            Attachment = ds1.Tables[0].Rows[i]["AttachMent"].ToString();
                                        }
                                        // Called for every row, including rows whose EmailId is
                                        // empty; its result is not checked.
                                        await recipientObj.SendExternalEmail(Id, ds1.Tables[0].Rows[i]["EmailId"].ToString(), FromMail, ds1.Tables[0].Rows[i]["Subject"].ToString(), ds1.Tables[0].Rows[i]["MsgText"].ToString(), "", "", Attachment, APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName);
                                    }

                                    // Status 1 is set once the loop ends, whatever the individual
                                    // sends returned.
                                    StatusInfoData.StatusId = 1;
                                    StatusInfoData.StatusText = "Successfully Sent";

                                    return StatusInfoData;
                                }

                            }
                        }

                    }
                    else
                    {
                        // Sending switched off still counts as status 1, because the log rows were
                        // written.
                        StatusInfoData.StatusId = 1;
                        StatusInfoData.StatusText = "Email not sent, only log updated";
                    }
                    

                }

            }
            catch (Exception ex)
            {
                // Any exception, including a bad setting or a failed send, ends with status 0
                // after logging.
                StatusInfoData.StatusId = 0;
                Log.Error(ex, ex.Message);
                return StatusInfoData;
            }
            return StatusInfoData;
        }

        #endregion Send Mail


        #region Send Alert Recipient
        /// <summary>
        /// Reads today's alert recipient list for the current OrgId and converts each row's fields
        /// into locals while writing their text into a trace. The trace is saved to a file in the
        /// finally block, and exception details go to two other files.
        /// </summary>
        public async Task SendAlertRecipient()
        {
            StringBuilder strr = new StringBuilder();
            try
            {
                string orgid = OrgId.ToString();

                List<SqlParameter> SQLParamList = new List<SqlParameter>();
                SQLParamList.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid));
                // Today's date is sent as "yyyy-MM-dd" text for the date parameter.
                SQLParamList.Add(clConnObj.GetSqlParam("@rTodayDate", SqlDbType.Date, DateTime.Now.Date.ToString("yyyy-MM-dd")));
                DataSet ds = await clConnObj.getDataSetAsync("sAlert.pAlertRecipientListGet", CommandType.StoredProcedure, SQLParamList.ToArray());



                // Each row appends label-value pairs to strr and converts the same values; a value
                // that fails conversion throws, and the catch records where.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    strr.Append("Orgid-" + orgid);
                    // Convert.ToInt16 accepts only -32768 to 32767, so a larger value throws
                    // OverflowException; the same holds for the other ToInt16 conversions below.
                    int Orgid12 = Convert.ToInt16(orgid);

                    strr.Append("USerId-" + ds.Tables[0].Rows[i]["UserId"].ToString());
                    long UserId = Convert.ToInt64(ds.Tables[0].Rows[i]["UserId"].ToString());


                    strr.Append("UserSourceTypeId-" + ds.Tables[0].Rows[i]["UserSourceTypeId"].ToString());
                    int UserSourceTypeId = Convert.ToInt16(ds.Tables[0].Rows[i]["UserSourceTypeId"].ToString());


                    strr.Append("EventId-" + ds.Tables[0].Rows[i]["EventId"].ToString());
                    int EventId = Convert.ToInt16(ds.Tables[0].Rows[i]["EventId"].ToString());

                    strr.Append("FrequencyId-" + ds.Tables[0].Rows[i]["FrequencyId"].ToString());
                    int FrequencyId = Convert.ToInt16(ds.Tables[0].Rows[i]["FrequencyId"].ToString());

                    strr.Append("IsSMS-" + ds.Tables[0].Rows[i]["IsSMS"].ToString());
                    bool IsSMS = Convert.ToBoolean(ds.Tables[0].Rows[i]["IsSMS"].ToString());

                    strr.Append("IsEmail-" + ds.Tables[0].Rows[i]["IsEmail"].ToString());
                    bool IsEmail = Convert.ToBoolean(ds.Tables[0].Rows[i]["IsEmail"].ToString());

                    strr.Append("RecureOn-" + ds.Tables[0].Rows[i]["RecureOn"].ToString());
                    int RecureOn = Convert.ToInt32(ds.Tables[0].Rows[i]["RecureOn"].ToString());

                    strr.Append("Daily-" + ds.Tables[0].Rows[i]["Daily"].ToString());

                    // The Weekly value is written only when Daily is true, Monthly only when
                    // Weekly is true, and WeeklyRecurOn only when Monthly is true; all three flags
                    // must parse as booleans.
                    if (Convert.ToBoolean(ds.Tables[0].Rows[i]["Daily"].ToString()) == true)
                    {
                        strr.Append("Weekly-" + ds.Tables[0].Rows[i]["Weekly"].ToString());
                    }



                    if (Convert.ToBoolean(ds.Tables[0].Rows[i]["Weekly"].ToString()) == true)
                    {
                        strr.Append("Monthly-" + ds.Tables[0].Rows[i]["Monthly"].ToString());
                    }
                    if (Convert.ToBoolean(ds.Tables[0].Rows[i]["Monthly"].ToString()) == true)
                    {
                        strr.Append("WeeklyRecurOn-" + ds.Tables[0].Rows[i]["WeeklyRecurOn"].ToString());
                    }
                    int WeeklyRecurOn = Convert.ToInt32(ds.Tables[0].Rows[i]["WeeklyRecurOn"].ToString());


                    strr.Append("MonthlyRecurOn-" + ds.Tables[0].Rows[i]["MonthlyRecurOn"].ToString());
                    int MonthlyRecurOn = Convert.ToInt32(ds.Tables[0].Rows[i]["MonthlyRecurOn"].ToString());
                    strr.Append(Environment.NewLine);




                }

            }

            catch (Exception e)
            {
                // GetFileLineNumber returns 0 when no debug symbols are available, so the recorded
                // line number may be 0.
                StackTrace st = new StackTrace(e, true);
                StackFrame sf = st.GetFrame(0);
                int lineNo = sf.GetFileLineNumber();
                // Relative paths resolve against the process's current directory, and each
                // StreamWriter(path) overwrites the file, so only the latest failure is kept.
                var path = "AlertError02.txt";

                using (StreamWriter writer = new StreamWriter(path))
                {
                    writer.Write("Line No -" + lineNo + Environment.NewLine);
                    writer.Write("frame -" + sf.ToString() + Environment.NewLine);
                    writer.Write("Stake Trace -" + st.ToString() + Environment.NewLine);
                    writer.Close();
                }
                var patha = "AlertErrorlog2.txt";

                using (StreamWriter writera = new StreamWriter(patha))
                {
                    writera.Write(" Execption -" + e.Message);
                    writera.Close();
                }
            }
            finally
            {
                // Runs after success or failure, so after an exception the file holds the trace
                // gathered up to the failing row.
                var patha = "AlertError0.txt";

                using (StreamWriter writera = new StreamWriter(patha))
                {
                    writera.Write("for loop end -" + strr.ToString());
                    writera.Close();
                }

            }
        }

        #endregion

        #region ConvertDataSetToHTML
        /// <summary>
        /// Renders the first table of a DataSet as an HTML page with a header row of column names
        /// and one table row per data row. An empty table gives an empty string.
        /// </summary>
        public static string ConvertDataSetToHTML(DataSet ds)
        {
            StringBuilder builder = new StringBuilder();
            try
            {

                // With no rows the method returns "" before writing anything; a null DataSet or
                // one with no tables throws, and the catch returns the still-empty builder.
                if (ds.Tables[0].Rows.Count == 0)
                    return string.Empty;

                builder.Append("<html>");
                builder.Append("<head>");
                builder.Append("<title>");
                builder.Append("Page-");
                // A new Guid goes into the title on every call, so two renderings of the same data
                // differ.
                builder.Append(Guid.NewGuid());
                builder.Append("</title>");
                builder.Append("</head>");
                builder.Append("<body>");
                builder.Append("<table border='1px' cellpadding='5' cellspacing='0' ");
                builder.Append("style='border: solid 1px Silver; font-size: x-small;'>");
                builder.Append("<tr align='left' valign='top'>");
                // Header cells come from the column names in column order, and data cells below
                // follow the same order.
                foreach (DataColumn c in ds.Tables[0].Columns)
                {
                    builder.Append("<td bgcolor='#808080'  align='left' valign='top' style='color:#FFFFFF;' ><b>");
                    builder.Append(c.ColumnName);
                    builder.Append("</b></td>");
                }
                builder.Append("</tr>");
                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    builder.Append("<tr align='left' valign='top'>");
                    foreach (DataColumn cc in ds.Tables[0].Columns)
                    {
                        builder.Append("<td align='left' valign='top'>");
                        // Append(object) writes each value's ToString text without HTML encoding;
                        // DBNull values produce an empty cell, e.g. 2 columns and 3 rows give 1
                        // header row plus 3 data rows of 2 cells.
                        builder.Append(r[cc.ColumnName]);
                        builder.Append("</td>");
                    }
                    builder.Append("</tr>");
                }
                builder.Append("</table>");
                builder.Append("</body>");
                builder.Append("</html>");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // After an exception partway through, the partial HTML built so far is returned.
            return builder.ToString();
        }
        #endregion

    }
}
