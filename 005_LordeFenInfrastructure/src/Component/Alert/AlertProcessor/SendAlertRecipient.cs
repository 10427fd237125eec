/*
 * Sends SMS alerts through one of three vendor paths, chosen from the organisation's SMS
 * configuration, and writes SMS and email alerts to a log table as XML batches. SendSMS loads the
 * configuration into SMSConfigurationList and then dispatches on the first entry's VendorId. Each
 * vendor path logs the incoming rows through CreateSMSLog, reads the stored rows back by the
 * returned FromId..ToId range, and checks an organisation setup flag; when the flag is false it
 * reports success without contacting any vendor. The DrateVo path checks remaining credit before
 * logging and can mail support when credit is low. OrgId and SMSConfigurationList are shared
 * instance state, and the vendor methods read SMSConfigurationList[0], which is filled only by
 * GetSMSConfiguration, called from SendSMS.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Data;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Component.AlertDA;

using System.Text;

using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MimeKit.Utils;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using System.Net;
using System.Net.Http;


using System.Threading.Tasks;


using Serilog;
using RestSharp;
using System.Net.Http.Headers;
using System.Net.Mail;
using Microsoft.AspNetCore.Hosting;

using System.IO;
using System.Linq;
using SendGrid;


namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    public partial class SendAlertRecipient
    {
        /// <summary>
        /// Passed to every data-access object that the properties below create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        /// <summary>
        /// Replaced on each SendSMS call; the vendor methods read only element 0.
        /// </summary>
        private List<SMSConfiguration> SMSConfigurationList;
        public List<EmailConfiguration> EmailConfigurationList;

        /// <summary>
        /// Starts at 0; sent as the organisation id with the configuration lookup, with every log
        /// batch except CreateEmailLogs, and in the setup-flag query.
        /// </summary>
        private int OrgId = 0;
        private string MsgForImportRetrun = "";

        public SendAlertRecipient(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            strConnectionString = _strConnectionString;
            appSetting = _appSetting;
        }

        /// <summary>
        /// These are expression-bodied properties, so each access builds a new object and no
        /// instance is shared between calls.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        private Core.Helper helperObj => new Core.Helper(strConnectionString);
        private SMSConfigurationDB SMSConfigurationServiceClient => new SMSConfigurationDB(strConnectionString);
        private SMSLogDB SMSLogServiceClient => new SMSLogDB(strConnectionString);
        private EmailConfigurationDB EmailConfigurationServiceClient => new EmailConfigurationDB(strConnectionString);
        private StockAlertDA StockAlertServiceClient => new StockAlertDA(strConnectionString, appSetting);
        private ExaminationDB ExaminationClient => new ExaminationDB(strConnectionString, appSetting);
        /// <summary>
        /// A new SOAP client built with the ServiceSoap endpoint configuration on each access; only
        /// DrateVoSendSMS uses it.
        /// </summary>
        private com.blogdns.mobi1.ServiceSoapClient serviceSoapClientObj => new com.blogdns.mobi1.ServiceSoapClient(com.blogdns.mobi1.ServiceSoapClient.EndpointConfiguration.ServiceSoap);
        
        public StockAlertDA SADBObject => new StockAlertDA(strConnectionString, appSetting);

        //SmsLayer

        public async Task<StatusInfo> SendSMS(DataSet ds1, string SourceEvent)
        {
            // Configuration is reloaded on every call. VendorId 2 goes to CalterioSendSMS, 3 to
            // TitanSendSMS, and any other value to DrateVoSendSMS. An empty configuration list
            // returns a blank StatusInfo with nothing logged or sent. Table 0 of ds1 must carry
            // MobileNo, MsgText, Subject and EventId, because CreateSMSLog reads each of them.
            StatusInfo StatusInfoData = new StatusInfo();

            await GetSMSConfiguration();
            if (SMSConfigurationList.Count > 0)
            {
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

        public async Task<StatusInfo> CalterioSendSMS(DataSet ds1, string SourceEvent)
        {
            // ResponseText holds the name of RestSharp's ResponseStatus for the latest request,
            // and the check after the loop compares it with "Completed". responseStatus keeps the
            // vendor's status from the latest successful reply.
            string ResponseText = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();
            ResponseStatusDetails responseStatus = new ResponseStatusDetails();
            try
            {
                // Logs every row with StatusId 0 and an empty result message. The first returned
                // row must report Result "1" together with FromId and ToId, the range of log ids
                // just created; otherwise nothing is sent and the blank StatusInfo is returned.
                DataSet retDs2 = await CreateSMSLog(ds1, 0, "", SourceEvent);
                if (retDs2 != null && retDs2.Tables.Count > 0 && retDs2.Tables[0].Rows.Count > 0 && retDs2.Tables[0].Rows[0]["Result"].ToString() == "1")
                {
                    var FromId = long.Parse(retDs2.Tables[0].Rows[0]["FromId"].ToString());
                    var ToId = long.Parse(retDs2.Tables[0].Rows[0]["ToId"].ToString());

                    // Messages are sent from the stored log rows and not from ds1, so only rows
                    // that CreateSMSLog accepted (numbers of at least 10 characters) are sent.
                    DataSet ds = await GetSMSLogList(FromId, ToId);

                    // ItemValue is parsed as a boolean such as "True" or "False". If the query
                    // returns no row, control falls through to the blank StatusInfo at the end.
                    DataSet retsetEmailSMSConfigvalue = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = " + OrgId.ToString(), CommandType.Text);


                    if (retsetEmailSMSConfigvalue != null && retsetEmailSMSConfigvalue.Tables.Count > 0 && retsetEmailSMSConfigvalue.Tables[0].Rows.Count > 0)
                    {
                        if (Convert.ToBoolean(retsetEmailSMSConfigvalue.Tables[0].Rows[0]["ItemValue"].ToString()))
                        {
                            // The sender id and principal entity id go into every message, the
                            // latter inside the Regional India DLT block built by GenerateMessage.
                            var Header = SMSConfigurationList[0].LoginSenderId; //your sender Id
                            var PEId = SMSConfigurationList[0].LoginId; //your principal entity Id

                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                // A new client and request are built for each row and posted to
                                // SMSURL plus the path "/sms/2/text/advanced".
                                var client = new RestClient(new RestClientOptions(SMSConfigurationList[0].SMSURL) { MaxTimeout = -1 });
                                var request = new RestRequest("/sms/2/text/advanced", Method.Post);
                                request.AddHeader("Authorization", "App " + SMSConfigurationList[0].LoginPassword);  // APIKEY
                                request.AddHeader("Content-Type", "application/json");
                                request.AddHeader("Accept", "application/json");

                                string smsmsgtxt = ds.Tables[0].Rows[i]["MsgText"].ToString();
                                // The "91" prefix is prepended to the stored number, so a 10-digit
                                // number becomes 12 characters.
                                string mobileno = "91" + ds.Tables[0].Rows[i]["MobileNo"].ToString();

                                string compiledString = GenerateMessage(mobileno, Header, smsmsgtxt, PEId);

                                request.AddStringBody(compiledString, DataFormat.Json);
                                RestResponse response = await client.ExecuteAsync(request);
                                // This is overwritten on every row, so only the last row's
                                // transport status decides the outcome after the loop.
                                ResponseText = response.ResponseStatus.ToString();

                                if (response.IsSuccessStatusCode)
                                {
                                    MessageResponse SMSVendorResponse = new MessageResponse();
                                    SMSVendorResponse = JsonConvert.DeserializeObject<MessageResponse>(response.Content);
                                    // Only the status of the first message in the reply is kept.
                                    responseStatus = SMSVendorResponse.Messages[0].status;
                                }
                                else
                                {
                                    // The first non-success HTTP reply ends the method. Earlier
                                    // rows have already been sent; later rows are not sent.
                                    StatusInfoData.StatusId = 0;
                                    StatusInfoData.StatusText = " SMS Server Error : " + response.StatusDescription;
                                    return StatusInfoData;
                                }

                            }
                        }
                        else
                        {
                            ResponseText = "Completed";
                        }
                        // Example: with the flag true and no stored rows, the loop never runs,
                        // ResponseText stays empty, and the else branch returns the default values
                        // of responseStatus.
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
                            return StatusInfoData;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; the caller receives the StatusInfo as
                // far as it was filled.
                Log.Error(ex, ex.Message);
            }
            return StatusInfoData;
        }

        public async Task<StatusInfo> TitanSendSMS(DataSet ds1, string SourceEvent)
        {
            // Follows the same log, read-back and flag steps as CalterioSendSMS, but sends each
            // row as an HTTP GET whose URL is built by filling placeholders in SMSURL.
            string ResponseText = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();
            ResponseStatusDetails responseStatus = new ResponseStatusDetails();
            try
            {
                DataSet retDs2 = await CreateSMSLog(ds1, 0, "", SourceEvent);
                if (retDs2 != null && retDs2.Tables.Count > 0 && retDs2.Tables[0].Rows.Count > 0 && retDs2.Tables[0].Rows[0]["Result"].ToString() == "1")
                {
                    var FromId = long.Parse(retDs2.Tables[0].Rows[0]["FromId"].ToString());
                    var ToId = long.Parse(retDs2.Tables[0].Rows[0]["ToId"].ToString());

                    DataSet ds = await GetSMSLogList(FromId, ToId);

                    DataSet retsetEmailSMSConfigvalue = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = " + OrgId.ToString(), CommandType.Text);


                    if (retsetEmailSMSConfigvalue != null && retsetEmailSMSConfigvalue.Tables.Count > 0 && retsetEmailSMSConfigvalue.Tables[0].Rows.Count > 0)
                    {
                        if (Convert.ToBoolean(retsetEmailSMSConfigvalue.Tables[0].Rows[0]["ItemValue"].ToString()))
                        {
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                string loginuser = SMSConfigurationList[0].LoginId;
                                string loginpassword = SMSConfigurationList[0].LoginPassword;
                                string loginsenderid = SMSConfigurationList[0].LoginSenderId;
                                string msgtext = ds.Tables[0].Rows[i]["MsgText"].ToString();
                                string mobileno = ds.Tables[0].Rows[i]["MobileNo"].ToString();

                                string url = SMSConfigurationList[0].SMSURL;
                                // Credentials replace their placeholders as they are. The message
                                // and number are escaped with Uri.EscapeDataString, so "A & B"
                                // becomes "A%20%26%20B".
                                url = url.Replace("[LoginUser]", loginuser);
                                url = url.Replace("[LoginPassword]", loginpassword).Replace("[LoginSenderId]", loginsenderid);
                                url = url.Replace("[MsgText]", Uri.EscapeDataString(msgtext)).Replace("[MobileNo]", Uri.EscapeDataString(mobileno));


                                // A new HttpClient is created for each row.
                                HttpClient client = new HttpClient();
                                var response = await client.GetAsync(url);
                                string result = await response.Content.ReadAsStringAsync();
                                var statuscode = response.StatusCode;


                                string[] Successfulresponsecodes = { "EC1000", "EC1001", "EC1002", "EC1003", "EC1004", "EC1006", "EC1007", "EC1008", "EC1009", "EC1010", "EC1011", "EC1013", "EC1014", "EC1015", "EC1016", "EC1017", "EC1018", "EC1019", "EC1020", "EC1021", "EC1022", "EC1023", "EC1024", "EC1025" };
                                string[] FailureResponsecodes = { "ES1000", "ES1001", "ES1002", "ES1003", "ES1004", "ES1006", "ES1007", "ES1008", "ES1009", "ES1010", "ES1011", "ES1013", "ES1014", "ES1015", "ES1016", "ES1017", "ES1018", "ES1019", "ES1020", "ES1021", "ES1022", "ES1023", "ES1024", "ES1025" };
                                // A non-empty body is read as a 6-character code, one separator
                                // character, then text: "EC1000 done" gives code "EC1000" and msg
                                // "done". A body shorter than 7 characters makes Substring throw,
                                // and the outer catch returns the status as built so far.
                                result = result.Trim();
                                if (result != "")
                                {
                                    string errorcode = result.Substring(0, 6);
                                    string msg = result.Substring(7);

                                    if (Successfulresponsecodes.Contains(errorcode) || FailureResponsecodes.Contains(errorcode))
                                    {
                                        StatusInfoData.StatusId = 0;
                                        StatusInfoData.StatusText = " SMS Server Error : " + msg;
                                        return StatusInfoData;
                                    }
                                    ResponseText = "Completed";
                                }
                                else
                                {
                                    // An empty body is judged by the HTTP status alone; a
                                    // non-success status ends the method, and rows after it are
                                    // not sent.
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
                            // The flag is off, so no request is made and success is reported.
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
                            StatusInfoData.StatusId = responseStatus.Id;
                            StatusInfoData.StatusText = responseStatus.description;
                            return StatusInfoData;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the partly filled StatusInfo is returned.
                Log.Error(ex, ex.Message);
            }
            return StatusInfoData;
        }

        public async Task<StatusInfo> DrateVoSendSMS(DataSet ds1, string SourceEvent)
        {
            // result is the credit count returned by GetSMSCredit, or -101 when the credit check
            // failed.
            int result = 0;
            string ResultStr = string.Empty;
            StatusInfo StatusInfoData = new StatusInfo();
            try
            {
                // The credit URL needs the [LoginUser] and [LoginPassword] placeholders filled
                // before it is requested.
                string urlnew = SMSConfigurationList[0].SMSCreditURL.Replace("[LoginUser]", SMSConfigurationList[0].LoginId);
                urlnew = urlnew.Replace("[LoginPassword]", SMSConfigurationList[0].LoginPassword);

                result = await GetSMSCredit(urlnew, SMSConfigurationList[0].LoginSenderId);
                // Examples: -101 gives -1001; a credit of 0 gives -1002; a credit of 5 with 8 rows
                // gives -1003; a credit of 8 with 8 rows goes on to send. Credit is compared with
                // all ds1 rows, including rows that CreateSMSLog later skips.
                if (result == -101)
                {
                    StatusInfoData.StatusId = -1001;
                    StatusInfoData.StatusText = "Please check your internet connection";
                    return StatusInfoData;
                }
                else if (result <= 0)
                {
                    StatusInfoData.StatusId = -1002;
                    StatusInfoData.StatusText = "You have 0 SMS credit, to recharge your SMS credit please contact Brightline Systems";
                    return StatusInfoData;
                }
                else if (result < ds1.Tables[0].Rows.Count)
                {
                    StatusInfoData.StatusId = -1003;
                    StatusInfoData.StatusText = "You have no sufficient SMS credit, to recharge your SMS credit please contact Brightline Systems";
                    return StatusInfoData;
                }
                else if (result > 0 && result >= ds1.Tables[0].Rows.Count)
                {
                    // Logging happens only after the credit check passes, so a rejected batch
                    // leaves no log rows.
                    DataSet retDs2 = await CreateSMSLog(ds1, 0, "", SourceEvent);
                    if (retDs2 != null && retDs2.Tables.Count > 0 && retDs2.Tables[0].Rows.Count > 0 && retDs2.Tables[0].Rows[0]["Result"].ToString() == "1")
                    {
                        var FromId = long.Parse(retDs2.Tables[0].Rows[0]["FromId"].ToString());
                        var ToId = long.Parse(retDs2.Tables[0].Rows[0]["ToId"].ToString());

                        DataSet ds = await GetSMSLogList(FromId, ToId);

                        DataSet retsetEmailSMSConfigvalue = await clConnObj.getDataSetAsync("SELECT ItemValue FROM sConfig.tConfigurationSetup WHERE ConfigurationId = 108 AND SourceTypeId = 1016 AND SourceId = " + OrgId.ToString(), CommandType.Text);


                        if (retsetEmailSMSConfigvalue != null && retsetEmailSMSConfigvalue.Tables.Count > 0 && retsetEmailSMSConfigvalue.Tables[0].Rows.Count > 0)
                        {
                            if(Convert.ToBoolean(retsetEmailSMSConfigvalue.Tables[0].Rows[0]["ItemValue"].ToString()))
                            {
                                // The whole stored log dataset and the credentials go to the SOAP
                                // service in one call, which returns a single status string for
                                // the batch.
                                ResultStr = await serviceSoapClientObj.SendSMSAsync(ds, SMSConfigurationList[0].LoginId, SMSConfigurationList[0].LoginPassword, SMSConfigurationList[0].LoginSenderId);
                            }
                            else
                            {
                                ResultStr = "SENT";
                            }
                            

                            // Each known status string maps to a StatusId from 1 to 12. Any other
                            // string matches no branch, and the default StatusInfo is returned
                            // after the if chain.
                            if (ResultStr == "SENT")
                            {
                                StatusInfoData.StatusId = 1;
                                StatusInfoData.StatusText = "Successfully Sent";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "DELIVRD")
                            {
                                StatusInfoData.StatusId = 2;
                                StatusInfoData.StatusText = "SMS Delivered";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "EXPABSSU")
                            {
                                StatusInfoData.StatusId = 3;
                                StatusInfoData.StatusText = "Absent subscriber , Switch Off, Not Reachable";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "EXPHDSTB")
                            {
                                StatusInfoData.StatusId = 4;
                                StatusInfoData.StatusText = "Mobile Equipment Error   / Hand set error / busy";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "EXPMEMEX")
                            {
                                StatusInfoData.StatusId = 5;
                                StatusInfoData.StatusText = "Memory Capacity Exceeded";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "EXPNWFAI")
                            {
                                StatusInfoData.StatusId = 6;
                                StatusInfoData.StatusText = "Network Error";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "EXPNWTMO")
                            {
                                StatusInfoData.StatusId = 7;
                                StatusInfoData.StatusText = "Network timeout";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "EXPSMSTM")
                            {
                                StatusInfoData.StatusId = 8;
                                StatusInfoData.StatusText = "SMSC time out";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "FAILED e")
                            {
                                StatusInfoData.StatusId = 9;
                                StatusInfoData.StatusText = "The message is permanently failed due to CallBared,Error in Destination Number, Error in TeleService";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "InvalidD")
                            {
                                StatusInfoData.StatusId = 10;
                                StatusInfoData.StatusText = "Invalid number";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "Blacklis Barring")
                            {
                                StatusInfoData.StatusId = 11;
                                StatusInfoData.StatusText = "Blanklisted from operator due to NDNC complaint from this number";
                                return StatusInfoData;
                            }
                            else if (ResultStr == "NDNC")
                            {
                                StatusInfoData.StatusId = 12;
                                StatusInfoData.StatusText = "NDNC Block sms";
                                return StatusInfoData;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the StatusInfo as filled so far is returned.
                Log.Error(ex, ex.Message);
            }
            return StatusInfoData;
        }

        public string GenerateMessage(string dest, string from, string text, string principalEntityId)
        {
            // Builds a single message with one destination; the principal entity id sits under
            // Regional.IndiaDlt.
            Message root = new Message()
            {
                Messages = new List<MessageDetails>()
                {
                    new MessageDetails()
                    {
                        Destinations = new List<Destination>(),
                        From = from,
                        Text = text,
                        Regional = new Regional()
                        {
                            IndiaDlt = new IndiaDlt()
                            {
                                PrincipalEntityId = principalEntityId
                            }
                        }
                    }
                }
            };

            // The destination list is created empty above, and exactly one recipient is added
            // here.
            root.Messages[0].Destinations.Add(new Destination() { To = dest });

            // Indented formatting only adds whitespace; the JSON content is the same as unindented
            // output.
            return JsonConvert.SerializeObject(root, Formatting.Indented);
        }

        private async Task GetSMSConfiguration()
        {
            // Queries by the current OrgId; the service's result replaces the list entirely.
            SMSConfigurationList = new List<SMSConfiguration>();
            SMSConfiguration smsconfigurationobj = new SMSConfiguration();
            smsconfigurationobj.OrgId = OrgId;
            SMSConfigurationList = await SMSConfigurationServiceClient.GetSMSConfigurationList(smsconfigurationobj);
        }

        private async Task<int> GetSMSCredit(string SMSCreditCheckURL, string LoginSenderId)
        {
            try
            {

                // Reads the whole response body in chunks of up to 256 characters, then parses the
                // text after the marker "logonyes||" as the credit count.
                System.Net.HttpWebRequest HttpWReqObject;

                HttpWReqObject = (HttpWebRequest)HttpWebRequest.Create(SMSCreditCheckURL);
                HttpWReqObject.Method = "get";
                HttpWReqObject.ContentType = "application/x-www-form-urlencoded";
                HttpWReqObject.ContentLength = 0;

                System.IO.Stream StreamObject = (((HttpWebResponse)HttpWReqObject.GetResponse()).GetResponseStream());
                System.IO.StreamReader StreamReadObject = new System.IO.StreamReader(StreamObject);

                char[] ReadResponseBuffer = new char[256];

                int ResponseResultChar = await StreamReadObject.ReadAsync(ReadResponseBuffer, 0, 256);

                string ResultMessage = string.Empty;

                while (ResponseResultChar > 0)
                {
                    string SubsetResult = new string(ReadResponseBuffer, 0, ResponseResultChar);
                    ResultMessage = ResultMessage + SubsetResult;
                    ResponseResultChar = await StreamReadObject.ReadAsync(ReadResponseBuffer, 0, 256);
                }

                // The marker is 10 characters long, so a body of "logonyes||250" gives startindex
                // 10, limit "250", and a return value of 250. If the marker is absent, IndexOf
                // gives -1 and startindex becomes 9.
                int startindex = ResultMessage.IndexOf("logonyes||") + 10;
                string limit = ResultMessage.Substring(startindex);

                // With 100 credits or fewer, and AllowLessCreditMail parsing as true, support is
                // mailed before returning: 100 sends a mail, 101 does not.
                if (Convert.ToInt32(limit) <= 100)
                {
                    if (appSetting != null && Convert.ToBoolean(appSetting.Value.AllowLessCreditMail))
                    {
                        await SendMailToSupport(Convert.ToInt32(limit), LoginSenderId);
                    }
                }

                return Convert.ToInt32(limit);
            }
            catch (Exception)
            {
                // Any failure, whether a network error, a missing or non-numeric credit text, or a
                // failure in the settings check, collapses to -101, which DrateVoSendSMS reports
                // as a connection problem.
                return -101;
            }
        }

        public async Task SendMailToSupport(int limit, string SMSAccount)
        {
            try
            {
                // Builds a one-row table with the MobileNo, EmailId, MsgText and Subject columns,
                // leaves the mobile number empty, and passes it to SendEmail with source "Custom"
                // and flag 0.
                DataTable dtMail = new DataTable();
                dtMail.Columns.Add("MobileNo", typeof(string));
                dtMail.Columns.Add("EmailId", typeof(string));
                dtMail.Columns.Add("MsgText", typeof(string));
                dtMail.Columns.Add("Subject", typeof(string));
                dtMail.Rows.Add("", "support.lordefen@brightline.example", "Hello Lordefen Support, Kindly check with the SMS credit for SMS Account - " + SMSAccount + " and OrgId - " + OrgId.ToString() + ", only " + limit.ToString() + " credits are left.", "SMS credits are less");
                DataSet dsemailmobilenumber = new DataSet();
                dsemailmobilenumber.Tables.Add(dtMail);
                await SendEmail(dsemailmobilenumber, "Custom", 0);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed support mail never changes the
                // credit value that GetSMSCredit returns.
                Log.Error(ex, ex.Message);
            }
        }

        private async Task<DataSet> CreateSMSLog(DataSet ds1, long StatusId, string ResultMessage, string SourceEvent)
        {
            // Builds a <Table> holding one <AlertLog> per row. Message and subject are escaped
            // with SecurityElement.Escape, while ContactId and EventId are inserted as they are.
            // AlertModeId is 2 here, against 1 in the email logs, and CreatedUserId is fixed at 1.
            StringBuilder sb = new StringBuilder();
            sb.Append("<Table>");
            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                // Rows whose MobileNo has fewer than 10 characters are skipped, so "98765" is not
                // logged. If every row is skipped, the XML is just "<Table></Table>".
                if (int.Parse(ds1.Tables[0].Rows[i]["MobileNo"].ToString().Length.ToString()) >= 10)
                {
                    sb.Append("<AlertLog>");
                    sb.Append("<ContactId>" + ds1.Tables[0].Rows[i]["MobileNo"].ToString() + "</ContactId>");
                    sb.Append("<AlertMessage>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["MsgText"].ToString()) + "</AlertMessage>");
                    sb.Append("<AlertSubject>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["Subject"].ToString()) + "</AlertSubject>");
                    sb.Append("<StatusId>" + StatusId.ToString() + "</StatusId>");
                    sb.Append("<ResultMessage>" + ResultMessage + "</ResultMessage>");
                    sb.Append("<SMSType></SMSType>");
                    sb.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
                    sb.Append("<EventId>" + ds1.Tables[0].Rows[i]["EventId"].ToString() + "</EventId>");
                    sb.Append("<AlertModeId>" + 2.ToString() + "</AlertModeId>");
                    sb.Append("<CreatedUserId>" + 1.ToString() + "</CreatedUserId>");
                    sb.Append("</AlertLog>");
                }
            }

            sb.Append("</Table>");

            SMSLog smslogobj = new SMSLog();
            smslogobj.XML = sb.ToString();
            smslogobj.OrgId = OrgId;
            // The vendor methods read Result, FromId and ToId from the first row of the dataset
            // returned here.
            return await SMSLogServiceClient.CreateSMSLog(smslogobj);
        }

        public async Task<DataSet> CreateEmailLog(DataSet ds1, long StatusId, string ResultMessage, string SourceEvent, int Flag)
        {
            // Builds the same XML shape as CreateSMSLog, for rows with a non-empty EmailId.
            // MsgText is wrapped in CDATA instead of escaped, so HTML bodies are stored as
            // written. It adds UserId and Flag elements, sets AlertModeId to 1, and goes through
            // the same SMS log service.
            StringBuilder sb = new StringBuilder();
            sb.Append("<Table>");
            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                if (!string.IsNullOrEmpty(ds1.Tables[0].Rows[i]["EmailId"].ToString()))
                {
                    sb.Append("<AlertLog>");
                    sb.Append("<ContactId>" + ds1.Tables[0].Rows[i]["EmailId"].ToString() + "</ContactId>");
                    sb.Append("<AlertMessage><![CDATA[" + ds1.Tables[0].Rows[i]["MsgText"].ToString() + "]]></AlertMessage>");
                    sb.Append("<AlertSubject>" + System.Security.SecurityElement.Escape(ds1.Tables[0].Rows[i]["Subject"].ToString()) + "</AlertSubject>");
                    sb.Append("<StatusId>" + StatusId.ToString() + "</StatusId>");
                    sb.Append("<ResultMessage>" + ResultMessage + "</ResultMessage>");
                    sb.Append("<SMSType></SMSType>");
                    sb.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
                    sb.Append("<EventId>" + ds1.Tables[0].Rows[i]["EventId"].ToString() + "</EventId>");
                    sb.Append("<UserId>" + ds1.Tables[0].Rows[i]["UserId"].ToString() + "</UserId>");
                    sb.Append("<AlertModeId>" + 1.ToString() + "</AlertModeId>");
                    sb.Append("<CreatedUserId>" + 1.ToString() + "</CreatedUserId>");
                    sb.Append("<Flag>" + Flag.ToString() + "</Flag>");
                    sb.Append("</AlertLog>");
                }
            }

            sb.Append("</Table>");

            SMSLog smslogobj = new SMSLog();
            smslogobj.XML = sb.ToString();
            smslogobj.OrgId = OrgId;
            return await SMSLogServiceClient.CreateSMSLog(smslogobj);
        }

        public async Task<DataSet> CreateEmailLogs(string EmailId, string MsgText, string Subject, string SourceEvent,  int EventId, int OrgId, long UserId, long ProviderAppointmentId = 0, long ClaimIntimationDetailId = 0)
        {
            try
            {
                // The OrgId parameter hides the field, so this batch is tagged with the argument
                // and not the instance's OrgId. A UserId of 0 is stored as creator 1.
                try
                {
                    UserId = UserId != 0 ? UserId :1;
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message, ex);
                }

                // Builds a single <AlertLog> row with StatusId 0, passing message and subject
                // through ReplaceSpecialCharstatic. The optional appointment and claim ids default
                // to 0.
                StringBuilder sb = new StringBuilder();
                sb.Append("<Table>");
                sb.Append("<AlertLog>");
                sb.Append("<ContactId>" + EmailId.ToString() + "</ContactId>");
                sb.Append("<AlertMessage>" + ReplaceSpecialCharstatic(MsgText.ToString()) + "</AlertMessage>");
                sb.Append("<AlertSubject>" + ReplaceSpecialCharstatic(Subject.ToString()) + "</AlertSubject>");
                sb.Append("<StatusId>" + 0.ToString() + "</StatusId>");
                sb.Append("<ResultMessage>" + string.Empty + "</ResultMessage>");
                sb.Append("<SMSType></SMSType>");
                sb.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
                sb.Append("<EventId>" + EventId.ToString() + "</EventId>");
                sb.Append("<AlertModeId>" + 1.ToString() + "</AlertModeId>");
                sb.Append("<CreatedUserId>" + UserId.ToString() + "</CreatedUserId>");
                sb.Append("<ProviderAppointmentId>" + ProviderAppointmentId.ToString() + "</ProviderAppointmentId>");
                sb.Append("<ClaimIntimationDetailId>" + ClaimIntimationDetailId.ToString() + "</ClaimIntimationDetailId>");
                sb.Append("</AlertLog>");
                sb.Append("</Table>");

                SMSLog smslogobj = new SMSLog();
                smslogobj.XML = sb.ToString();
                smslogobj.OrgId = OrgId;
                return await SMSLogServiceClient.CreateSMSLog(smslogobj);
            }
            catch (Exception ex)
            {
                // Any failure, including a null EmailId, MsgText or Subject, is logged and returns
                // null, so callers must check for null before reading the dataset.
                Log.Error(ex.Message, ex);
                return null;
            }
        }

        private async Task<DataSet> GetSMSLogList(long FromId, long ToId)
        {
            // Asks the log service for the rows in the FromId..ToId range that CreateSMSLog
            // reported. The vendor methods then read MsgText and MobileNo from table 0 of the
            // result.
            SMSLog smslogobj = new SMSLog();
            smslogobj.CreatedUserId = 1;
            smslogobj.FromId = FromId;
            smslogobj.ToId = ToId;
            return await SMSLogServiceClient.GetSMSLogList(smslogobj);
        }
    }
}
