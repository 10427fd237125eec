/*
 * Sends alert messages by SMS through one of three gateway paths and writes SMS and e-mail alert
 * logs as XML batches. SendSMS must run first: it loads the organisation's SMS configuration into
 * SMSConfigurationList, picks a vendor method from the first entry's VendorId, and that method
 * reads credentials and URLs from the same entry. Each vendor method first logs the outgoing rows
 * through CreateSMSLog, reads back the logged range with GetSMSLogList, and only then calls the
 * gateway, mapping the gateway's reply to a StatusInfo. A stored configuration value, parsed as a
 * boolean, decides whether anything is actually transmitted or the batch is just reported as sent.
 */
#region Namespace
using System;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.Extensions.Options;
using System.Text;
using RestSharp;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Framework.UtilityBE;
using com.blogdns.mobi1;
using System.Net;
using LordeFen.Core.Framework.SearchCriteria;
using LordeFen.Infrastructure.Component.AlertDA;
using Serilog;
using Newtonsoft.Json;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
#endregion Namespace

namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    /// <summary>
    /// Module / Sub Module:
    /// <para>      Alert / Alert Processor  </para>
    /// Description:
    /// <para>      Contains the methods for sending the alert as SMS and Email.</para>
    /// </summary>
    public partial class SendAlertRecipient
    {
        #region Fields

        /// <summary>
        /// Injected connection settings, passed to every data-access object the properties below
        /// create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Injected application settings; GetSMSCredit reads AllowLessCreditMail from it, and the
        /// stock and examination data-access objects receive it as well.
        /// </summary>
        private readonly IOptions<AppSettings> appSetting;

        /// <summary>
        /// Filled by GetSMSConfiguration; the vendor methods read only the entry at index 0, so it
        /// must be loaded before any of them runs.
        /// </summary>
        private List<SMSConfiguration> SMSConfigurationList;

        public List<EmailConfiguration> EmailConfigurationList;

        /// <summary>
        /// Organisation key used to select the SMS configuration, to filter the configuration-setup
        /// query and to stamp the OrgId of SMS and e-mail logs.
        /// </summary>
        private int OrgId;

        private string MsgForImportRetrun = "";
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Stores the injected options only; SMS configuration and organisation data are loaded
        /// later, not here.
        /// </summary>
        public SendAlertRecipient(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            strConnectionString = _strConnectionString;
            appSetting = _appSetting;
        }
        #endregion Constructor

        #region Property Declaration

        /// <summary>
        /// Contains the private methods
        /// </summary>
        private clConn clConnObj
        {
            // Every read of this property, like the others in this region, builds a new instance,
            // so no connection object is shared between calls.
            get { return new clConn(strConnectionString); }
        }

        private Helper helperObj
        {
            get { return new Helper(strConnectionString); }
        }   
        private SMSConfigurationDB SMSConfigurationServiceClient
        {
            get { return new SMSConfigurationDB(strConnectionString); }
        }
        private SMSLogDB SMSLogServiceClient
        {
            get { return new SMSLogDB(strConnectionString); }
        }
        private EmailConfigurationDB EmailConfigurationServiceClient
        {
            get { return new EmailConfigurationDB(strConnectionString); }
        }
        private StockAlertDA StockAlertServiceClient
        {
            get { return new StockAlertDA(strConnectionString, appSetting); }
        }
        private ExaminationDB ExaminationClient
        {
            get { return new ExaminationDB(strConnectionString, appSetting); }
        }
        private ServiceSoapClient serviceSoapClientObj
        {
            // A new SOAP client is created on each access, using the ServiceSoap endpoint
            // configuration.
            get { return new ServiceSoapClient(ServiceSoapClient.EndpointConfiguration.ServiceSoap); }
        }        
        /// <summary>
        /// Contains the stock alert methods
        /// </summary>
        public StockAlertDA SADBObject
        {
            get { return new StockAlertDA(strConnectionString, appSetting); }
        }
        #endregion Property Declaration

        #region Methods

        /// <summary>
        /// SendSMS
        /// </summary>
        /// <param name="ds1"></param>
        /// <returns></returns>
        public async Task<StatusInfo> SendSMS(DataSet ds1, string SourceEvent)
        {
            // With no configuration rows, no vendor method runs and this default StatusInfo is
            // returned unchanged.
            StatusInfo StatusInfoData = new StatusInfo();
            // Reloads SMSConfigurationList for the current OrgId on every send, replacing any
            // earlier list.
            await GetSMSConfiguration();

            if (SMSConfigurationList.Count > 0)
            {
                // Only the first configuration entry decides the vendor: VendorId 2 goes to
                // CalterioSendSMS, 3 goes to TitanSendSMS, and any other value, for example 1 or
                // 4, goes to DrateVoSendSMS.
                if (SMSConfigurationList[0].VendorId == 2)
                {
                    StatusInfoData = await CalterioSendSMS(ds1, SourceEvent);
                }
                else if (SMSConfigurationList[0].VendorId == 3)
                {
                    StatusInfoData = await TitanSendSMS(ds1, SourceEvent);
                }
                else
                {
                    StatusInfoData = await DrateVoSendSMS(ds1, SourceEvent);
                }
            }
            return StatusInfoData;
        }

        /// <summary>
        /// Calterio sendsms
        /// </summary>
        /// <param name="ds1"></param>
        /// <param name="SourceEvent"></param>
        /// <returns></returns>
        public async Task<StatusInfo> CalterioSendSMS(DataSet ds1, string SourceEvent)
        {
            string ResponseText = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();
            ResponseStatusDetails responseStatus = new ResponseStatusDetails();

            try
            {
                // Logs every qualifying input row with StatusId 0 and an empty result before
                // sending; the stored procedure's first row reports Result, FromId and ToId.
                DataSet dsCreateSMSLog = await CreateSMSLog(ds1, 0, "", SourceEvent);
                if (dsCreateSMSLog != null && dsCreateSMSLog.Tables.Count > 0)
                {
                    if (dsCreateSMSLog.Tables[0].Rows.Count > 0)
                    {
                        // Any Result other than "1", or an empty log result, skips all sending and
                        // returns the default StatusInfo.
                        if (dsCreateSMSLog.Tables[0].Rows[0]["Result"].ToString() == "1")
                        {
                            long FromId = long.Parse(dsCreateSMSLog.Tables[0].Rows[0]["FromId"].ToString());
                            long ToId = long.Parse(dsCreateSMSLog.Tables[0].Rows[0]["ToId"].ToString());

                            // Reads back the logged rows between the two ids, so the sent text and
                            // numbers come from the log, not from ds1 directly.
                            DataSet dsSMSLogList = await GetSMSLogList(FromId, ToId);
                            // Reads the organisation's setting whose ItemValue gates real
                            // transmission; without a row, nothing is sent and the default
                            // StatusInfo is returned.
                            DataSet dsConfigData = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = " + OrgId.ToString(), CommandType.Text);

                            if (dsConfigData != null && dsConfigData.Tables.Count > 0)
                            {
                                if (dsConfigData.Tables[0].Rows.Count > 0)
                                {
                                    // ItemValue must parse as "True" or "False"; false marks the
                                    // batch as completed without contacting the gateway.
                                    if (Convert.ToBoolean(dsConfigData.Tables[0].Rows[0]["ItemValue"].ToString()))
                                    {
                                        // The configured sender id becomes the message's From
                                        // value, and LoginId is sent as the principal entity id in
                                        // GenerateMessage's payload.
                                        string Header = SMSConfigurationList[0].LoginSenderId;
                                        string PEId = SMSConfigurationList[0].LoginId;

                                        // One HTTP POST per logged row, so a batch of three rows
                                        // makes three requests.
                                        for (int i = 0; i < dsSMSLogList.Tables[0].Rows.Count; i++)
                                        {
                                            // The configured SMSURL is the base address, and the
                                            // fixed resource path below is appended to it; a
                                            // MaxTimeout of -1 is passed to RestSharp for the
                                            // request timeout.
                                            var client = new RestClient(new RestClientOptions(SMSConfigurationList[0].SMSURL) { MaxTimeout = -1 });
                                            var request = new RestRequest("/sms/2/text/advanced", Method.Post);
                                            // The configured password is sent as the token in an
                                            // "App" authorization header rather than as a login
                                            // field.
                                            request.AddHeader("Authorization", "App " + SMSConfigurationList[0].LoginPassword);
                                            request.AddHeader("Content-Type", "application/json");
                                            request.AddHeader("Accept", "application/json");
                                            
                                            string Message = dsSMSLogList.Tables[0].Rows[i]["MsgText"].ToString();

                                            // Prefixes the stored number with "91"; for example,
                                            // 1234567890 becomes 911234567890.
                                            string Dest = "91" + dsSMSLogList.Tables[0].Rows[i]["MobileNo"].ToString();

                                            // Builds the JSON body with one message and one
                                            // destination for this row.
                                            string PostBodyJson = GenerateMessage(Dest, Header, Message, PEId);
                                            request.AddStringBody(PostBodyJson, DataFormat.Json);
                                            RestResponse response = await client.ExecuteAsync(request);
                                            // Keeps the transport status of the latest request;
                                            // the check after the loop compares it with
                                            // "Completed".
                                            ResponseText = response.ResponseStatus.ToString();

                                            // A non-success HTTP status stops the loop at once, so
                                            // later rows are not sent and the status text carries
                                            // the server's status description.
                                            if (response.IsSuccessStatusCode)
                                            {
                                                MessageResponse Dataresult = new MessageResponse();
                                                Dataresult = JsonConvert.DeserializeObject<MessageResponse>(response.Content);
                                                // On success, keeps the status of the first message
                                                // in the reply; after the loop it is only used when
                                                // ResponseText is not "Completed".
                                                responseStatus = Dataresult.Messages[0].status;
                                            }
                                            else
                                            {
                                                StatusInfoData.StatusId = 0;
                                                StatusInfoData.StatusText = " SMS Server Error : " + response.StatusDescription;
                                                return StatusInfoData;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With sending disabled, this forces the success branch
                                        // below.
                                        ResponseText = "Completed";
                                    }

                                    // With zero logged rows the loop never sets ResponseText, so
                                    // the else branch copies Id and description from the
                                    // still-default responseStatus.
                                    if (ResponseText == "Completed")
                                    {
                                        StatusInfoData.StatusId = 1;
                                        StatusInfoData.StatusText = "Successfully Sent";
                                        return StatusInfoData;
                                    }
                                    else
                                    {
                                        StatusInfoData.StatusId = responseStatus.Id;
                                        StatusInfoData.StatusText = responseStatus.description;
                                    }
                                    return StatusInfoData;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and whatever StatusInfoData holds at that moment is
                // returned.
                Log.Error(ex, ex.Message);
            }
            return StatusInfoData;
        }

        /// <summary>
        /// Titan sendsms
        /// </summary>
        /// <param name="ds1"></param>
        /// <param name="SourceEvent"></param>
        /// <returns></returns>
        public async Task<StatusInfo> TitanSendSMS(DataSet ds1, string SourceEvent)
        {
            string ResponseText = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();
            ResponseStatusDetails responseStatus = new ResponseStatusDetails();

            try
            {
                // Same logging, read-back and gating steps as CalterioSendSMS, but each row is
                // sent as a GET to a URL filled from a template.
                DataSet dsCreateSMSLog = await CreateSMSLog(ds1, 0, "", SourceEvent);
                if (dsCreateSMSLog != null && dsCreateSMSLog.Tables.Count > 0)
                {
                    if (dsCreateSMSLog.Tables[0].Rows.Count > 0)
                    {
                        if (dsCreateSMSLog.Tables[0].Rows[0]["Result"].ToString() == "1")
                        {
                            long FromId = long.Parse(dsCreateSMSLog.Tables[0].Rows[0]["FromId"].ToString());
                            long ToId = long.Parse(dsCreateSMSLog.Tables[0].Rows[0]["ToId"].ToString());

                            DataSet dsSMSLogList = await GetSMSLogList(FromId, ToId);
                            DataSet dsConfigData = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = " + OrgId.ToString(), CommandType.Text);

                            if (dsConfigData != null && dsConfigData.Tables.Count > 0)
                            {
                                if (dsConfigData.Tables[0].Rows.Count > 0)
                                {
                                    if (Convert.ToBoolean(dsConfigData.Tables[0].Rows[0]["ItemValue"].ToString()))
                                    {
                                        for (int i = 0; i < dsSMSLogList.Tables[0].Rows.Count; i++)
                                        {
                                            // Starts from the raw template each iteration, so
                                            // values from the previous row are not carried over.
                                            string TitanSMSURL = SMSConfigurationList[0].SMSURL;
                                            TitanSMSURL = TitanSMSURL.Replace("[LoginUser]", SMSConfigurationList[0].LoginId);
                                            // Placeholders not present in the template are left as
                                            // they are. Message text is URL-encoded; numbers are
                                            // inserted exactly as stored.
                                            TitanSMSURL = TitanSMSURL.Replace("[LoginPassword]", SMSConfigurationList[0].LoginPassword).Replace("[LoginSenderId]", SMSConfigurationList[0].LoginSenderId);
                                            TitanSMSURL = TitanSMSURL.Replace("[MsgText]", Uri.EscapeDataString(dsSMSLogList.Tables[0].Rows[i]["MsgText"].ToString())).Replace("[MobileNo]", dsSMSLogList.Tables[0].Rows[i]["MobileNo"].ToString());

                                            // A new HttpClient is created for each row's request.
                                            var client = new HttpClient();
                                            var response = await client.GetAsync(TitanSMSURL);
                                            string ResponseContent = await response.Content.ReadAsStringAsync();
                                            var result = response.StatusCode;

                                            // Reply codes that are treated as gateway errors; a
                                            // reply starting with any code from either list ends
                                            // the batch.
                                            string[] MsgList = { "EC1000", "EC1001", "EC1002", "EC1003", "EC1004", "EC1006", "EC1007", "EC1008", "EC1009", "EC1010", "EC1011", "EC1013", "EC1014", "EC1015", "EC1016", "EC1017", "EC1018", "EC1019", "EC1020", "EC1021", "EC1022", "EC1023", "EC1024", "EC1025" };
                                            string[] RetMsgList = { "ES1000", "ES1001", "ES1002", "ES1003", "ES1004", "ES1006", "ES1007", "ES1008", "ES1009", "ES1010", "ES1011", "ES1013", "ES1014", "ES1015", "ES1016", "ES1017", "ES1018", "ES1019", "ES1020", "ES1021", "ES1022", "ES1023", "ES1024", "ES1025" };

                                            // Surrounding whitespace is trimmed, so a reply of
                                            // only spaces or a newline counts as empty and falls
                                            // back to the HTTP status check.
                                            ResponseContent = ResponseContent.Trim();
                                            if (ResponseContent != "")
                                            {
                                                // Expects a six-character code followed by one
                                                // separator; for "ABC123|done" the code is "ABC123"
                                                // and the message is "done".
                                                string ErrorCode = ResponseContent.Substring(0, 6);
                                                string ErrorMessage = ResponseContent.Substring(7);
                                                // A listed code returns StatusId 0 immediately,
                                                // leaving any remaining rows unsent.
                                                if (MsgList.Contains(ErrorCode) || RetMsgList.Contains(ErrorCode))
                                                {
                                                    StatusInfoData.StatusId = (long)0;
                                                    StatusInfoData.StatusText = " SMS Server Error : " + ErrorMessage;
                                                    return StatusInfoData;
                                                }
                                                // Any non-empty reply whose code is not listed
                                                // counts as sent, whatever the HTTP status.
                                                ResponseText = "Completed";
                                            }
                                            else
                                            {
                                                // An empty reply is judged by the HTTP status alone;
                                                // a failure returns at once with the numeric status
                                                // code in the text.
                                                if (response.IsSuccessStatusCode)
                                                {
                                                    StatusInfoData.StatusId = 1;
                                                    StatusInfoData.StatusText = "Successfully Sent";
                                                    ResponseText = "Completed";
                                                }
                                                else
                                                {
                                                    StatusInfoData.StatusId = 0;
                                                    StatusInfoData.StatusText = " SMS Server Error : " + response.StatusCode;
                                                    return StatusInfoData;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With sending disabled, the batch is reported as sent
                                        // without any request.
                                        ResponseText = "Completed";
                                    }

                                    if (ResponseText == "Completed")
                                    {
                                        StatusInfoData.StatusId = 1;
                                        StatusInfoData.StatusText = "Successfully Sent";
                                        return StatusInfoData;
                                    }
                                    else
                                    {
                                        // Reached only when the loop ran zero times, because every
                                        // pass either returns or sets "Completed"; the values come
                                        // from the default responseStatus.
                                        StatusInfoData.StatusId = responseStatus.Id;
                                        StatusInfoData.StatusText = responseStatus.description;
                                    }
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
            return StatusInfoData;
        }

        /// <summary>
        /// sap sendsms
        /// </summary>
        /// <param name="ds1"></param>
        /// <param name="SourceEvent"></param>
        /// <returns></returns>
        public async Task<StatusInfo> DrateVoSendSMS(DataSet ds1, string SourceEvent)
        {
            int creditsCount = 0;
            string Result = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();

            try
            {
                // Fills the credit-check URL template with the configured login and password
                // before querying the balance.
                string SMSCreditURL = SMSConfigurationList[0].SMSCreditURL.Replace("[LoginUser]", SMSConfigurationList[0].LoginId);
                SMSCreditURL = SMSCreditURL.Replace("[LoginPassword]", SMSConfigurationList[0].LoginPassword);

                // The sender id is passed only for the low-credit support mail that GetSMSCredit
                // may send.
                creditsCount = await GetSMSCredit(SMSCreditURL, SMSConfigurationList[0].LoginSenderId);

                // -101 is GetSMSCredit's value for any failure during the check, reported here as
                // -1001.
                if (creditsCount == -101)
                {
                    StatusInfoData.StatusId = -1001;
                    StatusInfoData.StatusText = "Please check your internet connection";
                    return StatusInfoData;
                }
                // A zero or negative balance is reported as -1002 before anything is logged.
                if (creditsCount <= 0)
                {
                    StatusInfoData.StatusId = -1002;
                    StatusInfoData.StatusText = "You have 0 SMS credit, to recharge your SMS credit please contact Bluefin Messaging Ltd";
                    return StatusInfoData;
                }
                else if (creditsCount < ds1.Tables[0].Rows.Count)
                {
                    // Compares credits with every input row, including rows CreateSMSLog later
                    // skips; for example, 50 credits and 60 rows return -1003.
                    StatusInfoData.StatusId = -1003;
                    StatusInfoData.StatusText = "You have no sufficient SMS credit, to recharge your SMS credit please contact Bluefin Messaging Ltd";
                    return StatusInfoData;
                }
                else if (creditsCount > 0 && creditsCount >= ds1.Tables[0].Rows.Count)
                {
                    // Reached only when the balance covers every input row; from here the flow
                    // matches the other vendors: log, read back, then check the gate.
                    DataSet dsCreateSMSLog = await CreateSMSLog(ds1, 0, "", SourceEvent);
                    if (dsCreateSMSLog != null && dsCreateSMSLog.Tables.Count > 0)
                    {
                        if (dsCreateSMSLog.Tables[0].Rows.Count > 0)
                        {
                            if (dsCreateSMSLog.Tables[0].Rows[0]["Result"].ToString() == "1")
                            {
                                long FromId = long.Parse(dsCreateSMSLog.Tables[0].Rows[0]["FromId"].ToString());
                                long ToId = long.Parse(dsCreateSMSLog.Tables[0].Rows[0]["ToId"].ToString());

                                DataSet dsSMSLogList = await GetSMSLogList(FromId, ToId);
                                DataSet dsConfigData = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = " + OrgId.ToString(), System.Data.CommandType.Text);
                                if (dsConfigData != null && dsConfigData.Tables.Count > 0)
                                {
                                    if (dsConfigData.Tables[0].Rows.Count > 0)
                                    {
                                        // True sends the whole logged DataSet in one SOAP call;
                                        // false treats the batch as "SENT".
                                        if (Convert.ToBoolean(dsConfigData.Tables[0].Rows[0]["ItemValue"].ToString()))
                                        {
                                            // Unlike the other vendors, all logged rows go in one
                                            // request with the configured login, password and
                                            // sender id, and a single result string comes back.
                                            Result = await serviceSoapClientObj.SendSMSAsync(dsSMSLogList, SMSConfigurationList[0].LoginId, SMSConfigurationList[0].LoginPassword, SMSConfigurationList[0].LoginSenderId);
                                        }
                                        else
                                        {
                                            Result = "SENT";
                                        }

                                        // Each known result string maps to a fixed StatusId from 1
                                        // to 12; an unknown string matches no branch and the
                                        // default StatusInfo is returned.
                                        if (Result == "SENT")
                                        {
                                            StatusInfoData.StatusId = 1;
                                            StatusInfoData.StatusText = "Successfully Sent";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "DELIVRD")
                                        {
                                            StatusInfoData.StatusId = 2;
                                            StatusInfoData.StatusText = "SMS Delivered";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "EXPABSSU")
                                        {
                                            StatusInfoData.StatusId = 3;
                                            StatusInfoData.StatusText = "Absent subscriber , Switch Off, Not Reachable";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "EXPHDSTB")
                                        {
                                            StatusInfoData.StatusId = 4;
                                            StatusInfoData.StatusText = "Mobile Equipment Error   / Hand set error / busy";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "EXPMEMEX")
                                        {
                                            StatusInfoData.StatusId = 5;
                                            StatusInfoData.StatusText = "Memory Capacity Exceeded";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "EXPNWFAI")
                                        {
                                            StatusInfoData.StatusId = 6;
                                            StatusInfoData.StatusText = "Network Error";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "EXPNWTMO")
                                        {
                                            StatusInfoData.StatusId = 7;
                                            StatusInfoData.StatusText = "Network timeout";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "EXPSMSTM")
                                        {
                                            StatusInfoData.StatusId = 8;
                                            StatusInfoData.StatusText = "SMSC time out";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "FAILED e")
                                        {
                                            StatusInfoData.StatusId = 9;
                                            StatusInfoData.StatusText = "The message is permanently failed due to CallBared,Error in Destination Number, Error in TeleService";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "InvalidD")
                                        {
                                            StatusInfoData.StatusId = 10;
                                            StatusInfoData.StatusText = "Invalid number";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "Blacklis Barring")
                                        {
                                            StatusInfoData.StatusId = 11;
                                            StatusInfoData.StatusText = "Blanklisted from operator due to NDNC complaint from this number";
                                            return StatusInfoData;
                                        }
                                        else if (Result == "NDNC")
                                        {
                                            StatusInfoData.StatusId = 12;
                                            StatusInfoData.StatusText = "NDNC Block sms";
                                            return StatusInfoData;
                                        }
                                    }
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
            // Reached on exceptions, on a failed log result, on a missing configuration row, or on
            // an unrecognised gateway result.
            return StatusInfoData;
        }
        /// <summary>
        /// Builds the JSON request body for CalterioSendSMS: one message with sender, text and
        /// regional principal entity id, addressed to one destination.
        /// </summary>
        public string GenerateMessage(string dest, string from, string text, string principalEntityId)
        {

            #region assign_datas

            // The destination list starts empty and is filled after construction, so the message
            // carries exactly one recipient.
            Message objMessage = new Message()
            {
                Messages = new List<MessageDetails>()
                {
                    new MessageDetails()
                    {
                       Destinations = new List<Destination>(),
                       From = from,
                       Text = text,
                         Regional = new Regional
                            {
                                IndiaDlt = new IndiaDlt
                                {
                                    PrincipalEntityId = principalEntityId
                                }
                            }

                    }
                }
            };
            objMessage.Messages[0].Destinations.Add(new Destination { To = dest });
                // Serialised with Newtonsoft.Json using indented formatting; the field names come
                // from the Message class and its nested types.
                string PostBodyJson = JsonConvert.SerializeObject(objMessage, Formatting.Indented);

                #endregion
                return PostBodyJson;
        }

        /// <summary>
        /// GetSMSConfiguration
        /// </summary>
        /// <returns></returns>
        private async Task GetSMSConfiguration()
        {
            // Replaced by the list the data layer returns for the current OrgId, discarding any
            // earlier configuration.
            SMSConfigurationList = new List<SMSConfiguration>();
            SMSConfiguration objSMSConfiguration = new SMSConfiguration();
            objSMSConfiguration.OrgId = OrgId;
            SMSConfigurationList = await SMSConfigurationServiceClient.GetSMSConfigurationList(objSMSConfiguration);
        }

        /// <summary>
        /// GetSMSCredit
        /// </summary>
        /// <param name="SMSCreditCheckURL"></param>
        /// <returns></returns>
        private async Task<int> GetSMSCredit(string SMSCreditCheckURL, string LoginSenderId)
        {
            try
            {
                // Uses a synchronous GetResponse for the credit request, then reads the body
                // asynchronously.
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(SMSCreditCheckURL);
                webRequest.Method = "get";
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.ContentLength = 0;

                //Get the response.
                Stream objStream = webRequest.GetResponse().GetResponseStream();

                //Set the address to the Response Stream.
                StreamReader StreamReadObject = new StreamReader(objStream);

                //Create a buffer to read the response string from the server
                char[] ReadResponseBuffer = new char[256];

                //Read the stream.
                int BytesRead = await StreamReadObject.ReadAsync(ReadResponseBuffer, 0, 256);

                // Joins the body from 256-character chunks until ReadAsync returns 0, so replies
                // longer than one buffer are read in full.
                string ResultMessage = string.Empty;
                //Start Reading from Stream
                while (BytesRead > 0)
                {
                    string newData = new string(ReadResponseBuffer, 0, BytesRead);
                    ResultMessage = ResultMessage + newData;
                    BytesRead = await StreamReadObject.ReadAsync(ReadResponseBuffer, 0, 256);
                }

                // The balance is the text after the ten-character marker "logonyes||"; for
                // example, "logonyes||250" yields 250.
                int first = ResultMessage.IndexOf("logonyes||") + 10;
                string last = ResultMessage.Substring(first);

                // At 100 credits or fewer, for example 80, a support mail may be sent before the
                // balance is returned.
                if (Convert.ToInt32(last) <= 100)
                {
                    if (appSetting != null)
                    {
                        // Mailing only happens when options are present and AllowLessCreditMail
                        // converts to true.
                        if (Convert.ToBoolean(appSetting.Value.AllowLessCreditMail))
                        {
                            await SendMailToSupport(Convert.ToInt32(last), LoginSenderId);
                        }
                    }
                }

                return Convert.ToInt32(last);

            }
            catch (Exception ex)
            {
                // Any failure, including a balance that is not a number, returns -101, which
                // DrateVoSendSMS reports as a connection problem.
                return -101;
            }
        }

        /// <summary>
        /// SendMailToSupport
        /// </summary>
        public async Task SendMailToSupport(int limit, string SMSAccount)
        {
            try
            {
                // Builds a one-row table with the MobileNo, EmailId, MsgText and Subject columns
                // and leaves MobileNo empty, so the alert goes by e-mail only.
                DataTable dtAlert = new DataTable();
                dtAlert.Columns.Add("MobileNo", typeof(string));
                dtAlert.Columns.Add("EmailId", typeof(string));
                dtAlert.Columns.Add("MsgText", typeof(string));
                dtAlert.Columns.Add("Subject", typeof(string));

                DataRow dr = dtAlert.NewRow();
                dr["MobileNo"] = "";
                dr["EmailId"] = "support.team@smsvendor.example";
                dr["MsgText"] = "Hello Lordefen Support, Kindly check with the SMS credit for SMS Account - " + SMSAccount + " and OrgId - " + OrgId.ToString() + ", only " + limit.ToString() + " credits are left.";
                dr["Subject"] = "SMS credits are less";
                dtAlert.Rows.Add(dr);

                DataSet ds = new DataSet();
                ds.Tables.Add(dtAlert);

                // Hands the one-row DataSet to SendEmail with "Custom" and 0; exceptions are
                // logged and not rethrown.
                await SendEmail(ds, "Custom", 0);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// CreateSMSLog
        /// </summary>
        /// <param name="ds1"></param>
        /// <param name="StatusId"></param>
        /// <param name="ResultMessage"></param>
        /// <returns></returns>
        private async Task<DataSet> CreateSMSLog(DataSet ds1, long StatusId, string ResultMessage, string SourceEvent)
        {
            #region XMLStringBuilder
            // Builds one XML document holding an AlertLog element per qualifying row, stored by
            // one data-layer call.
            StringBuilder stmXML = new StringBuilder();
            stmXML.Append("<Table>");

            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                // Only numbers with at least 10 characters are logged; for example, "12345" is
                // skipped, so the logged range can be smaller than ds1.
                if (int.Parse(ds1.Tables[0].Rows[i]["MobileNo"].ToString().Length.ToString()) >= 10)
                {
                    stmXML.Append("<AlertLog>");
                    stmXML.Append("<ContactId>" + ds1.Tables[0].Rows[i]["MobileNo"].ToString() + "</ContactId>");
                    // The message and subject text are escaped before being inserted into the
                    // XML.
                    stmXML.Append("<AlertMessage>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["MsgText"].ToString()) + "</AlertMessage>");
                    stmXML.Append("<AlertSubject>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["Subject"].ToString()) + "</AlertSubject>");
                    // The number, result text, source event and event id are inserted as they are;
                    // only the message and subject are escaped.
                    stmXML.Append("<StatusId>" + StatusId.ToString() + "</StatusId>");
                    stmXML.Append("<ResultMessage>" + ResultMessage + "</ResultMessage>");
                    stmXML.Append("<SMSType></SMSType>");
                    stmXML.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
                    stmXML.Append("<EventId>" + ds1.Tables[0].Rows[i]["EventId"].ToString() + "</EventId>");
                    // AlertModeId 2 marks SMS entries here, while the e-mail log builders use 1;
                    // the creating user is fixed at 1.
                    stmXML.Append("<AlertModeId>" + (2).ToString() + "</AlertModeId>");
                    stmXML.Append("<CreatedUserId>" + (1).ToString() + "</CreatedUserId>");
                    stmXML.Append("</AlertLog>");
                }
            }
            stmXML.Append("</Table>");

            #endregion XMLStringBuilder

            SMSLog ObjSMSLog = new SMSLog();
            ObjSMSLog.XML = stmXML.ToString();
            ObjSMSLog.OrgId = OrgId;

            // If no row qualifies, the document is just "<Table></Table>"; the returned DataSet is
            // what the vendor methods read for Result, FromId and ToId.
            return await SMSLogServiceClient.CreateSMSLog(ObjSMSLog);
        }

        /// <summary>
        /// CreateEmailLog
        /// </summary>
        /// <param name="ds1"></param>
        /// <param name="StatusId"></param>
        /// <param name="ResultMessage"></param>
        /// <returns></returns>
        public async Task<DataSet> CreateEmailLog(DataSet ds1, long StatusId, string ResultMessage, string SourceEvent, int Flag)
        {
            #region XMLStringBuilder
            StringBuilder stmXML = new StringBuilder();
            stmXML.Append("<Table>");

            // Same batch format as CreateSMSLog, but one entry per row with a non-empty EmailId,
            // with UserId and the caller's Flag added.
            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                if (!string.IsNullOrEmpty(ds1.Tables[0].Rows[i]["EmailId"].ToString()))
                {
                    stmXML.Append("<AlertLog>");
                    stmXML.Append("<ContactId>" + ds1.Tables[0].Rows[i]["EmailId"].ToString() + "</ContactId>");
                    // The message is wrapped in a CDATA section instead of being escaped, so HTML
                    // mail bodies stay intact in the XML.
                    stmXML.Append("<AlertMessage><![CDATA[" + ds1.Tables[0].Rows[i]["MsgText"].ToString() + "]]></AlertMessage>");
                    stmXML.Append("<AlertSubject>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["Subject"].ToString()) + "</AlertSubject>");
                    stmXML.Append("<StatusId>" + StatusId.ToString() + "</StatusId>");
                    stmXML.Append("<ResultMessage>" + ResultMessage + "</ResultMessage>");
                    stmXML.Append("<SMSType></SMSType>");
                    stmXML.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
                    stmXML.Append("<EventId>" + ds1.Tables[0].Rows[i]["EventId"].ToString() + "</EventId>");
                    stmXML.Append("<UserId>" + ds1.Tables[0].Rows[i]["UserId"].ToString() + "</UserId>");
                    // AlertModeId 1 marks e-mail entries; both SMS and e-mail logs go through
                    // SMSLogDB.CreateSMSLog.
                    stmXML.Append("<AlertModeId>" + (1).ToString() + "</AlertModeId>");
                    stmXML.Append("<CreatedUserId>" + (1).ToString() + "</CreatedUserId>");
                    stmXML.Append("<Flag>" + Flag.ToString() + "</Flag>");
                    stmXML.Append("</AlertLog>");
                }
            }
            stmXML.Append("</Table>");

            #endregion XMLStringBuilder

            SMSLog ObjSMSLog = new SMSLog();
            ObjSMSLog.XML = stmXML.ToString();
            ObjSMSLog.OrgId = OrgId;

            return await SMSLogServiceClient.CreateSMSLog(ObjSMSLog);
        }

        /// <summary>
        /// CreateEmailLog
        /// </summary>
        /// <param name="EmailId"></param>
        /// <param name="MsgText"></param>
        /// <param name="Subject"></param>
        /// <param name="SourceEvent"></param>
        /// <param name="EventId"></param>
        /// <returns></returns>
        public async Task<DataSet> CreateEmailLogs(string EmailId, string MsgText, string Subject, string SourceEvent, int EventId, int OrgId, long UserId, long ProviderAppointmentId = 0, long ClaimIntimationDetailId =0)
        {
            try
            {
                try
                {
                    // A UserId of 0 is recorded as 1 in CreatedUserId; any other value, for
                    // example 42, is kept.
                    UserId = UserId != 0 ? UserId : 1;
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message, ex);
                }
                #region XMLStringBuilder
                StringBuilder stmXML = new StringBuilder();
                stmXML.Append("<Table>");

                stmXML.Append("<AlertLog>");
                // Builds a single e-mail log entry from the parameters rather than from a DataSet.
                stmXML.Append("<ContactId>" + EmailId.ToString() + "</ContactId>");
                // Message and subject pass through ReplaceSpecialCharstatic before being placed in
                // the XML.
                stmXML.Append("<AlertMessage>" + ReplaceSpecialCharstatic(MsgText.ToString()) + "</AlertMessage>");
                stmXML.Append("<AlertSubject>" + ReplaceSpecialCharstatic(Subject.ToString()) + "</AlertSubject>");
                stmXML.Append("<StatusId>" + (0).ToString() + "</StatusId>");
                stmXML.Append("<ResultMessage>" + string.Empty + "</ResultMessage>");
                stmXML.Append("<SMSType></SMSType>");
                stmXML.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
                stmXML.Append("<EventId>" + EventId.ToString() + "</EventId>");
                stmXML.Append("<AlertModeId>" + (1).ToString() + "</AlertModeId>");
                stmXML.Append("<CreatedUserId>" + (UserId).ToString() + "</CreatedUserId>");
                stmXML.Append("<ProviderAppointmentId>" + ProviderAppointmentId.ToString() + "</ProviderAppointmentId>");
                stmXML.Append("<ClaimIntimationDetailId>" + ClaimIntimationDetailId.ToString() + "</ClaimIntimationDetailId>");
                stmXML.Append("</AlertLog>");
                stmXML.Append("</Table>");

                #endregion XMLStringBuilder

                SMSLog ObjSMSLog = new SMSLog();
                ObjSMSLog.XML = stmXML.ToString();
                // The OrgId parameter hides the class field here, so the log is stamped with the
                // caller's organisation, not the field's.
                ObjSMSLog.OrgId = OrgId;

                return await SMSLogServiceClient.CreateSMSLog(ObjSMSLog);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // Failures are logged and return null, so callers must check for null before
                // reading the result tables.
                return null;
            }
        }

        /// <summary>
        /// GetSMSLogList
        /// </summary>
        /// <param name="FromId"></param>
        /// <param name="ToId"></param>
        /// <returns></returns>
        private async Task<DataSet> GetSMSLogList(long FromId, long ToId)
        {
            SMSLog ObjSMSLog = new SMSLog();
            // Asks the data layer for the entries from FromId to ToId, passing 1 as CreatedUserId,
            // which matches the creator stamped by CreateSMSLog.
            ObjSMSLog.CreatedUserId = 1;
            ObjSMSLog.FromId = FromId;
            ObjSMSLog.ToId = ToId;

            // The vendor methods read MsgText and MobileNo from the first table of this result.
            return await SMSLogServiceClient.GetSMSLogList(ObjSMSLog);
        }

        #endregion Methods
    }
}
