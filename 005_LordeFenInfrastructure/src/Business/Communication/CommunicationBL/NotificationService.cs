/*
 * Sends push notifications to registered mobile devices and records what was sent.
 * SendNotification is the GCM/PushSharp path. SendNotificationFCM is the batched FCM path, which
 * sends to Android first and then to iOS over FCM or APNS. Each sender looks up device tokens
 * through NotificationDB using the source and OS type of the Notification entries, builds a JSON
 * payload, and posts it. Tokens that the Android server reports as "NotRegistered" are deleted
 * from sCommunication.tRegisteredUsers. The outcome is then logged, either as one XML document
 * (CreateNotificationLogXML) or in chunks (InsertNotificationLog). Keys, certificate paths,
 * passwords and the push type come from Core.Helper: per organisation when IsSendByAPI is set,
 * otherwise from the general setting. Device registration, unregistration and the notification
 * list pass straight through to the data layer.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Text;
using LordeFen.Core;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Net.Security;
using System.IO;
using System.Data;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Globalization;
using System.Threading.Tasks;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.UtilityBE;
using PushSharp.Apple;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Report.Pages;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationBL
{
    /// <summary>
    /// Holds only the three injected option objects. Every data-access, SQL and configuration
    /// helper is built fresh from the connection strings whenever it is used, so no connection or
    /// cache lives between calls.
    /// </summary>
    public class NotificationService
    {
        /// <summary>
        /// Connection strings handed to every NotificationDB, clConn, Core.Helper and FcmSender
        /// this class creates.
        /// </summary>
        IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Raw configuration, read only for "appSettings:AbsolutePath" when the FCM senders look
        /// for attachment files of a circular.
        /// </summary>
        Microsoft.Extensions.Configuration.IConfiguration configuration;
        /// <summary>
        /// Bound application settings. AbsolutePath from here prefixes the certificate path and the
        /// text log file in SendNotificationiOS.
        /// </summary>
        private readonly IOptions<AppSettings> appSettings;


        /// <summary>
        /// Stores the injected values as given. Nothing is checked here, so a missing option only
        /// surfaces when a property or send method first uses it.
        /// </summary>
        public NotificationService(IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration _configuration, IOptions<AppSettings> _appSettings)
        {
            strConnectionString = _strConnectionString;
            configuration = _configuration;
            appSettings = _appSettings;
        }

        #region Property
        /// <summary>
        /// Returns a new NotificationDB on every read. Two uses in one method therefore work on two
        /// separate objects.
        /// </summary>
        public NotificationDB DataAccessObj
        {
            get { return new NotificationDB(strConnectionString); }
        }

        /// <summary>
        /// SQL helper used for the raw text commands in this class: the token DELETE statements and
        /// the OrgId lookup by circular Id. A new instance is created on every read.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Helper Class 
        /// </summary>
        Core.Helper helperObj
        {
            // Configuration lookup helper. Because a new instance is built on each access, code in
            // the per-device loops builds one helper per setting read.
            get { return new Core.Helper(strConnectionString); }
        }


        #endregion

        #region RegisterUser Information


        /// <summary>
        /// Passes the registration straight to the data layer and returns its short result
        /// unchanged. RegisterUserApi reports that value as the status code.
        /// </summary>
        public async Task<short> RegisterUser(Core.Business.CommunicationBE.RegisterUser RegisterUserData)
        {
            return await DataAccessObj.RegisterUser(RegisterUserData);
        }

        /// <summary>
        /// Passes the unregistration straight to the data layer. UnRegisterUserApi fills only
        /// DeviceToken and UserId before calling this.
        /// </summary>
        public async Task<short> UnRegisterUser(Core.Business.CommunicationBE.RegisterUser RegisterUserData)
        {
            return await DataAccessObj.UnRegisterUser(RegisterUserData);
        }


        #endregion

        #region Web API Functions

        /// <summary>
        /// Register User Device WebAPI
        /// </summary>
        /// <returns>RegisterUserStatus</returns>
        public async Task<RegisterUserStatus> RegisterUserApi(RegisterUser RegisterUserData)
        {
            // Starts at 0, but it is always replaced by the data-layer result when the call
            // succeeds. On an exception nothing is returned, because the catch rethrows.
            short rowsAffected = 0;
            RegisterUserStatus RegisterUserStatusStatusObj = new RegisterUserStatus();
            var RegisterUserObj = new RegisterUser();
            try
            {


                // Copies exactly these six fields into a fresh object, so any other value set on
                // the incoming RegisterUserData never reaches the data layer.
                RegisterUserObj.OrgId = RegisterUserData.OrgId;
                RegisterUserObj.UserId = RegisterUserData.UserId;
                RegisterUserObj.UserSourceId = RegisterUserData.UserSourceId;
                RegisterUserObj.UserSourceTypeId = RegisterUserData.UserSourceTypeId;
                RegisterUserObj.DeviceToken = RegisterUserData.DeviceToken;
                RegisterUserObj.OSTypeId = RegisterUserData.OSTypeId;

                rowsAffected = await RegisterUser(RegisterUserObj);
                // The status code is whatever short the data layer returned for the registration;
                // this method does not interpret it.
                RegisterUserStatusStatusObj.StatusCode = rowsAffected;

            }
            catch (Exception exception)
            {
                // Logs with the exception attached and then rethrows, so the caller still sees the
                // original exception and stack.
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
            return RegisterUserStatusStatusObj;
        }

        /// <summary>
        /// Unregister User Device WebAPI
        /// </summary>
        /// <returns>RegisterUserStatus</returns>
        public async Task<RegisterUserStatus> UnRegisterUserApi(RegisterUser RegisterUserData)
        {
            short rowsAffected = 0;
            RegisterUserStatus RegisterUserStatusStatusObj = new RegisterUserStatus();
            var RegisterUserObj = new RegisterUser();
            try
            {
                // Only the token and the user identify the row to remove. The organisation and
                // source fields are left at their defaults on purpose of this copy.
                RegisterUserObj.DeviceToken = RegisterUserData.DeviceToken;
                RegisterUserObj.UserId = RegisterUserData.UserId;

                rowsAffected = await UnRegisterUser(RegisterUserObj);
                // Same convention as registration: the data-layer result becomes StatusCode as
                // returned.
                RegisterUserStatusStatusObj.StatusCode = rowsAffected;
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
            return RegisterUserStatusStatusObj;
        }


        #endregion

        #region RegisterUserList
        /// <summary>
        /// Get Registered User List
        /// </summary>
        public async Task<List<RegisterUser>> GetRegisteredUsersList(RegisterUser setupObject)
        {
            List<RegisterUser> objList = new List<RegisterUser>();
            try
            {
                // The send methods call this once per Notification entry. The filter carries
                // SourceTypeId, SourceId, UserSourceTypeId and OSTypeId, and the result is the
                // matching device registrations for one platform.
                objList = await DataAccessObj.GetRegisteredUsersList(setupObject);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
            return objList;
        }


        /// <summary>
        /// Get Registered User List
        /// </summary>
        public async Task<List<RegisterUser>> GetRegisteredUsersListWithDatatable(DataTable setupObject)
        {
            List<RegisterUser> objList = new List<RegisterUser>();
            try
            {
                // Batch form of the lookup. The optimized senders pass one DataTable row per
                // Notification entry, with columns SourceTypeId, SourceId, UserSourceTypeId,
                // OSType and SourceMessage. Each returned registration carries its own SourceId,
                // SourceTypeId, SourceMessage and RowCount.
                objList = await DataAccessObj.GetRegisteredUsersListWithDatatable(setupObject);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
            return objList;
        }




        #endregion

        #region Notification
        /// <summary>
        /// Get Notification List
        /// </summary>
        public async Task<List<NotificationListOut>> GetNotificationList(NotificationListIn setupObject)
        {
            List<NotificationListOut> objList = new List<NotificationListOut>();
            try
            {
                // Thin wrapper that logs and rethrows. GetNotificationListApi builds the filter
                // passed here.
                objList = await DataAccessObj.GetNotificationList(setupObject);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
            return objList;
        }

        #endregion
        #region Notification Log
        public async Task<short> CreateNotificationLog(NotificationLog NotificationLogData)
        {
            // Stores one log record. CreateNotificationLogXML fills XMLString and OrgGroupId
            // before calling this.
            return await DataAccessObj.CreateNotificationLog(NotificationLogData);
        }
        #endregion

        #region Push Notification To Mobile

        /// <summary>
        /// Used to send push Notifications to Users
        /// </summary>
        /// <returns></returns>
        public async Task<StatusInfo> SendNotification(short EventId, long DocumentId, string MessageTitle, string Message, List<Notification> NotificationList, NotificationDetail NotificationDetailData)
        {
            // Android goes first and iOS second, both awaited. An exception in the Android send
            // therefore skips iOS entirely, and StatusId 1 is set only after both have finished.
            StatusInfo StatusInfoData = new StatusInfo();
            try
            {
                await SendNotificationAndroid(EventId, DocumentId, MessageTitle, Message, NotificationList, NotificationDetailData);
                // DocumentId is passed twice: once as the payload DocumentId and once as the
                // CircularId argument. The iOS XML log therefore records DocumentId as well.
                await SendNotificationiOS_PushSharp(EventId, DocumentId, MessageTitle, Message, NotificationList, NotificationDetailData, DocumentId);
                StatusInfoData.StatusId = 1;
                StatusInfoData.StatusText = "Notification Sent";
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);

                throw;
            }
            return StatusInfoData;
        }

        /// <summary>
        /// Used to send push Notifications to Android Users
        /// </summary>
        /// <returns></returns>
        private async Task<string> SendNotificationAndroid(short EventId, long DocumentId, string MessageTitle, string Message, List<Notification> NotificationList, NotificationDetail NotificationDetailData)
        {
            // Holds the raw response of the most recent post only. After the loop, this single
            // value is split and logged for the whole list.
            string postresponse = string.Empty;
            List<RegisterUser> RegisterUserList = new List<RegisterUser>();
            try
            {
                // With a null or empty list nothing is posted or logged, and the empty string is
                // returned.
                if (NotificationList != null && NotificationList.Count > 0)
                {
                    for (int i = 0; i < NotificationList.Count; i++)
                    {
                        // Reset for each Notification entry, so invalid tokens are deleted entry
                        // by entry rather than once at the end.
                        string Delete_Invalid_Token = string.Empty;
                        RegisterUser RegisterUserData = new RegisterUser();
                        RegisterUserData.SourceTypeId = NotificationList[i].SourceTypeId;
                        RegisterUserData.SourceId = NotificationList[i].SourceId;
                        RegisterUserData.UserSourceTypeId = NotificationList[i].UserSourceTypeId;
                        // Restricts the lookup to Android registrations. iOS devices for the same
                        // source are handled by the iOS sender.
                        RegisterUserData.OSTypeId = (short)OSType.Android;
                        RegisterUserList = await GetRegisteredUsersList(RegisterUserData);
                        if (RegisterUserList != null && RegisterUserList.Count > 0)
                        {
                            int registration_idscount = RegisterUserList.Count;
                            // One slot per registration. It is filled in the loop below and later
                            // joined for the shared-message post, which needs the array in the
                            // same order as the server's per-token results.
                            string[] DeviceToken = new string[registration_idscount];
                            for (int j = 0; j < RegisterUserList.Count; j++)
                            {
                                DeviceToken[j] = RegisterUserList[j].DeviceToken.ToString();
                                // With no shared Message, each device gets its own post carrying
                                // this entry's SourceMessage and the entry's DocumentId, instead
                                // of the method's DocumentId.
                                if (string.IsNullOrEmpty(Message))
                                {
                                    // The token is JSON-escaped here because DoPostRequest places
                                    // registration_ids inside the JSON text as it is.
                                    postresponse = await DoPostRequest(JsonText(RegisterUserList[j].DeviceToken), MessageTitle, NotificationList[i].SourceMessage, NotificationList[i].SourceTypeId, NotificationList[i].SourceId, EventId, NotificationList[i].DocumentId, NotificationDetailData);
                                    // Each per-token post is checked against only the token that
                                    // was posted, so a "NotRegistered" result maps to that token.
                                    Delete_Invalid_Token = Delete_Invalid_Token + GetInvalidToken(new string[] { DeviceToken[j] }, postresponse);

                                }
                            }
                            string registration_ids = null;

                            // Tokens are joined with a quote-comma-quote separator, and
                            // DoPostRequest adds the outer quotes and brackets. Tokens a and b
                            // become a","b, which ends up as ["a","b"] in the body.
                            registration_ids = string.Join("\",\"", DeviceToken.Select(t => JsonText(t)));
                            // With a shared Message, a single post reaches every device of this
                            // entry. It uses the method's DocumentId rather than the entry's.
                            if (!string.IsNullOrEmpty(Message))
                            {
                                postresponse = await DoPostRequest(registration_ids, MessageTitle, Message, NotificationList[i].SourceTypeId, NotificationList[i].SourceId, EventId, DocumentId, NotificationDetailData);
                                // Passes the whole token array, so GetInvalidToken can match
                                // result position n to DeviceToken[n] of this same post.
                                Delete_Invalid_Token = Delete_Invalid_Token + GetInvalidToken(DeviceToken, postresponse);
                            }
                        }
                        // Runs only when at least one token was reported as not registered.
                        // GetInvalidToken has already quoted each token and doubled any single
                        // quote inside it, for use in the IN list.
                        if (!string.IsNullOrEmpty(Delete_Invalid_Token))
                        {
                            string sqlStr = "DELETE FROM sCommunication.tRegisteredUsers WHERE OSTypeId = " + ((short)OSType.Android).ToString() + " AND DeviceToken in (" + Delete_Invalid_Token + ")";
                            await clOnnObj.ExecuteDMLSQLAsync(sqlStr, CommandType.Text);
                        }
                    }

                    // Posts return "body*StatusCode". If the last post sent nothing, for example
                    // because no API key was configured, postresponse is "", Split yields one
                    // empty element, and Response[1] is never read.
                    string[] Response = postresponse.Split('*');
                    if (!string.IsNullOrEmpty(Response[0]))
                    {
                        // Logs every Notification entry with the body and status of the last post
                        // only, under the Android OS type.
                        await CreateNotificationLogXML((short)OSType.Android, EventId, DocumentId, MessageTitle, Message, Response[0], Response[1], NotificationList);
                    }
                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
            return postresponse;
        }
        /// <summary>
        /// Used to post a notification to the andoid notification Server
        /// </summary>
        /// <returns></returns>
        private async Task<string> DoPostRequest(string registration_ids, string MessageTitle, string Message, short SourceTypeId, long SourceId, short EventId, long DocumentId, NotificationDetail NotificationDetailData)
        {
            // Returned as "" when no key is configured, and as "body*StatusName" after a completed
            // post. GetInvalidToken and the log code both rely on that shape.
            string sResponseText = string.Empty;
            string tContent = "";
            string Date = "";
            try
            {
                // Date is optional. When it is absent, the payload carries an empty Date string.
                if (!string.IsNullOrEmpty(NotificationDetailData.Date))
                {
                    Date = NotificationDetailData.Date;
                }

                // Sends made through the API read the key for the organisation in
                // NotificationDetailData. Other sends read the general "Alert.AndroidAPIKey"
                // setting.
                if (NotificationDetailData.IsSendByAPI)
                {
                    tContent = helperObj.GetUserConfigurationValueDirect(NotificationDetailData.OrgId, 0, "Alert.AndroidAPIKey", 0);
                }
                else
                {
                    tContent = helperObj.GetUserConfigurationValue("Alert.AndroidAPIKey");
                }

                // With no key, nothing is posted. The empty result makes GetInvalidToken find
                // nothing and makes the caller skip the log.
                if (string.IsNullOrEmpty(tContent))
                {
                    return sResponseText;
                }

                // Legacy GCM send endpoint. The method string "post" is lowercase, and the request
                // is built with WebRequest.
                System.Net.WebRequest tRequest = System.Net.WebRequest.Create("https://android.googleapis.com/gcm/send");
                tRequest.Method = "post";
                tRequest.ContentType = "application/json";
                // The server key goes in the Authorization header as key=<value>.
                tRequest.Headers.Add(string.Format("Authorization: key={0}", tContent));

                // Every data value is sent as a JSON string, numbers included; EventId 5 becomes
                // "5". Text values are escaped with JsonText, while registration_ids arrives
                // already escaped and joined by the caller.
                string postData = "{\"data\": { \"EventId\" : \"" + EventId.ToString() + "\",\"MessageTitle\" : \"" + JsonText(MessageTitle) + "\", \"Message\" : \"" + JsonText(Message) + "\", \"SourceTypeId\" : \"" + SourceTypeId.ToString() + "\", \"SourceId\" : \"" + SourceId.ToString() + "\", \"DocumentId\" : \"" + DocumentId.ToString() + "\", \"Date\" : \"" + JsonText(Date) + "\"},\"registration_ids\":[\"" + registration_ids + "\"]}";

                byte[] byteArray = Encoding.UTF8.GetBytes(postData);
                // Uses the UTF-8 byte count, not the character count, so non-ASCII titles and
                // messages give a correct length.
                tRequest.ContentLength = byteArray.Length;
                Stream dataStream = tRequest.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
                // Blocking call. A non-success HTTP status surfaces as a WebException from this
                // call, which the catch logs and rethrows.
                WebResponse tResponse = tRequest.GetResponse();
                dataStream = tResponse.GetResponseStream();
                StreamReader tReader = new StreamReader(dataStream);
                sResponseText = await tReader.ReadToEndAsync();
                // Enum name of the HTTP status, for example "OK". It is appended after a '*' so
                // callers can split it back off.
                string StatusCode = ((HttpWebResponse)tResponse).StatusCode.ToString();
                sResponseText = sResponseText + "*" + StatusCode;
                tReader.Close();
                dataStream.Close();
                tResponse.Close();
            }

            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
            return sResponseText;
        }
        /// <summary>
        /// Used to get Invalid Registationids
        /// </summary>
        /// <returns></returns>
        private string GetInvalidToken(string[] DeviceToken, string postresponse)
        {
            // Builds a list of single-quoted tokens such as 'a','b' for a SQL IN clause. Any
            // single quote inside a token is doubled.
            string Delete_Invalid_Token = string.Empty;
            string Comma = string.Empty;
            try
            {
                // Positional match on the raw body: the body is split on commas, and piece k from
                // index 4 onward is treated as the result for token k - 4. If piece 4 contains
                // "NotRegistered", DeviceToken[0] is taken; if piece 6 does, DeviceToken[2] is
                // taken.
                var Response = postresponse.Split(',');
                int DeviceTokenCount = DeviceToken.Count();
                for (int j = 0; j < DeviceTokenCount; j++)
                {
                    for (int k = 4; k < Response.Count(); k++)
                    {
                        if (Response[k].ToString().Contains("NotRegistered"))
                        {
                            // A separator is used only once the list already holds a token, so the
                            // first quoted token has no leading comma.
                            if (!string.IsNullOrEmpty(Delete_Invalid_Token))
                            {
                                Comma = ",";
                            }
                            // Only the piece whose position matches this token adds it.
                            // "NotRegistered" in another piece adds a different token on that
                            // token's own j pass.
                            if (j == (k - 4))
                            {
                                Delete_Invalid_Token = Delete_Invalid_Token + Comma + "'" + DeviceToken[j].ToString().Replace("'", "''") + "'";
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
            return Delete_Invalid_Token;
        }
        /// <summary>
        /// Used to send push Notifications -APNS
        /// </summary>
        /// <returns></returns>
        public async Task SendNotificationiOS(short EventId, long DocumentId, string MessageTitle, string Message, List<Notification> NotificationList, NotificationDetail NotificationDetailData, long CircularId, string NotificationTemplate, int NotificationGroup)
        {
            // Base folder that both the certificate path and the ErrorLog1.txt log file are built
            // under.
            string absolutePath = appSettings.Value.AbsolutePath;
            List<RegisterUser> RegisterUserList = new List<RegisterUser>();
            string Date = "";
            try
            {
                // Date is optional and defaults to an empty string in the payload.
                if (!string.IsNullOrEmpty(NotificationDetailData.Date))
                {
                    Date = NotificationDetailData.Date;
                }


                // Nothing is opened or logged for a null or empty list.
                if (NotificationList != null && NotificationList.Count > 0)
                {
                    int Gateway_Port_Code = 2195;
                    string Host_Name = "gateway.push.apple.com";


                    string certificatePath = string.Empty;
                    string certificatePassword = string.Empty;
                    // API sends read the certificate path for the organisation. Other sends read
                    // the general setting. Path.Combine with a single argument returns that
                    // argument.
                    if (NotificationDetailData.IsSendByAPI)
                    {
                        certificatePath = System.IO.Path.Combine(helperObj.GetUserConfigurationValueDirect(NotificationDetailData.OrgId, 0, "Alert.iOSAppCertificatePath", 0));
                    }
                    else
                    {
                        certificatePath = System.IO.Path.Combine(helperObj.GetUserConfigurationValue("Alert.iOSAppCertificatePath"));
                    }

                    // The password comes from the same source as the path, so both belong to the
                    // same certificate configuration.
                    if (NotificationDetailData.IsSendByAPI)
                    {
                        certificatePassword = helperObj.GetUserConfigurationValueDirect(NotificationDetailData.OrgId, 0, "Alert.iOSAppCertificatePassword", 0);
                    }
                    else
                    {
                        certificatePassword = helperObj.GetUserConfigurationValue("Alert.iOSAppCertificatePassword");
                    }

                    // Strips every "~" and prefixes the base folder. A configured "~/Cert/app.p12"
                    // becomes AbsolutePath + "/Cert/app.p12".
                    certificatePath = absolutePath + certificatePath.Replace("~", "");

                    // Returns without opening a connection and without writing any log.
                    if (string.IsNullOrEmpty(certificatePath) || string.IsNullOrEmpty(certificatePassword))
                    {
                        return;
                    }

                    // MachineKeySet puts the private key in the machine store rather than the user
                    // profile, which lets a service account without a loaded profile use it.
                    X509Certificate2Collection clientCertificate = new X509Certificate2Collection(new X509Certificate2(certificatePath, certificatePassword, X509KeyStorageFlags.MachineKeySet));
                    // Create a TCP/IP (IPv4) socket and attempt to connect
                    // to the APNS server on port 2195  
                    TcpClient client = new TcpClient(Host_Name, Gateway_Port_Code);
                    // Closing the SslStream also closes the TCP stream. Server certificates are
                    // accepted only through ValidateServerCertificate.
                    SslStream sslStream = new SslStream(client.GetStream(), false,
                                                        new RemoteCertificateValidationCallback(ValidateServerCertificate),
                                                        null);
                    // Authenticate using client certificate
                    try
                    {
                        // TLS 1.2 with the client certificate and no revocation check. If the
                        // handshake fails, the socket is closed, the error is logged and the
                        // exception is rethrown to the outer catch.
                        sslStream.AuthenticateAsClient(Host_Name, clientCertificate, SslProtocols.Tls12, false);
                    }
                    catch (AuthenticationException ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                        client.Close();
                        throw;
                    }
                    // One TLS connection is shared by every entry and every device. Frames are
                    // written back to back on it.
                    for (int i = 0; i < NotificationList.Count; i++)
                    {
                        RegisterUser RegisterUserData = new RegisterUser();
                        RegisterUserData.SourceTypeId = NotificationList[i].SourceTypeId;
                        RegisterUserData.SourceId = NotificationList[i].SourceId;
                        RegisterUserData.UserSourceTypeId = NotificationList[i].UserSourceTypeId;
                        RegisterUserData.OSTypeId = (short)OSType.iOS;
                        RegisterUserList = await GetRegisteredUsersList(RegisterUserData);

                        if (RegisterUserList != null && RegisterUserList.Count > 0)
                        {
                            string NotificationSendCount = string.Empty;
                            // Progress log kept as a plain text file, AbsolutePath +
                            // "/Content/ErrorLog1.txt".
                            string NotificationLogFilePath = System.IO.Path.Combine("/Content/");
                            var NotificationLogFileFileName = "ErrorLog1.txt";
                            string NotificationLogAbsolutePath = absolutePath + NotificationLogFilePath + NotificationLogFileFileName;
                            // The created FileStream is disposed at once, so the StreamWriter
                            // below can open the file for append.
                            if (!System.IO.File.Exists(NotificationLogAbsolutePath))
                            {
                                System.IO.File.Create(NotificationLogAbsolutePath).Dispose();
                            }
                            // Builds and writes one binary frame per registered device.
                            for (int j = 0; j < RegisterUserList.Count; j++)
                            {
                                string registration_ids = RegisterUserList[j].DeviceToken.ToString();

                                // Turns off Nagle buffering so each small frame is sent without
                                // waiting to be combined with the next.
                                client.NoDelay = true;
                                MemoryStream memoryStream = new MemoryStream();
                                BinaryWriter writer = new BinaryWriter(memoryStream);
                                // Command
                                writer.Write((byte)0);
                                // Assignment of full length
                                writer.Write((byte)0);
                                // The two bytes 0 and 32 form a big-endian 16-bit length of 32,
                                // the size of the token bytes that follow.
                                writer.Write((byte)32); //32  
                                                        // Byte encoding of device token        
                                byte[] deviceToken = HexString2Bytes(registration_ids);
                                // Prints the token bytes to the console for diagnosis. This does
                                // not change what is sent.
                                WriteMultiLineByteArray(deviceToken);
                                writer.Write(deviceToken);
                                string alertmessage;
                                // The badge is always 1.
                                int ba = 1;

                                string msg = "";
                                // Message is used unless it equals the empty string, in which case
                                // the entry's own SourceMessage is used.
                                if (Message != string.Empty)
                                {
                                    msg = Message;
                                }
                                else
                                {
                                    msg = NotificationList[i].SourceMessage;
                                }
                                string title = "";
                                // Same rule for the title: when MessageTitle is the empty string,
                                // the entry's SourceMessage doubles as the title.
                                if (MessageTitle != string.Empty)
                                {
                                    title = MessageTitle;
                                }
                                else
                                {
                                    title = NotificationList[i].SourceMessage;
                                }
                                // A 30-character title is cut to 25 characters and "...." is
                                // added, giving 29 characters.
                                if (title.Length > 25)
                                {
                                    title = title.Substring(0, 25);
                                    title = title + "....";
                                }
                                // A 60-character message is cut to 45 characters plus "....",
                                // giving 49 characters.
                                if (msg.Length > 45)
                                {
                                    msg = msg.Substring(0, 45);
                                    msg = msg + "....";
                                }
                                // EventId, SourceTypeId, SourceId and DocumentId go inside "aps"
                                // as bare JSON numbers. Text values are JSON-escaped, and sound is
                                // fixed to "default".
                                alertmessage = "{\"aps\":{\"alert\":\"" + JsonText(msg) + "\",\"badge\":" + ba.ToString() + ",\"EventId\":" + EventId.ToString() + ",\"MessageTitle\":\"" + JsonText(title) + "\",\"SourceTypeId\":" + RegisterUserData.SourceTypeId.ToString() + ",\"SourceId\":" + RegisterUserData.SourceId.ToString() + ",\"DocumentId\":" + DocumentId.ToString() + ",\"Date\":\"" + JsonText(Date) + "\",\"sound\":\"default\"}}";
                                byte[] b1 = System.Text.Encoding.UTF8.GetBytes(alertmessage);
                                // For a 300-byte payload this writes 1 here and then 44 on the
                                // next line, because 300 = 1 × 256 + 44. The byte cast keeps only
                                // the low 8 bits.
                                writer.Write((byte)(b1.Length >> 8)); //Prepend high byte
                                // The payload length is written as two big-endian bytes of the
                                // UTF-8 byte count. The title (25) and message (45) trimming
                                // above keeps the usual payload short.
                                writer.Write((byte)b1.Length);  //1
                                writer.Write(b1);
                                writer.Flush();
                                // The complete frame: command, token length, token, payload
                                // length, payload.
                                byte[] array = memoryStream.ToArray();

                                // A failed write is logged and then ignored. The loop moves on to
                                // the next device, and the text log line below is still written.
                                try
                                {
                                    sslStream.Write(array);
                                    sslStream.Flush();
                                }
                                catch (Exception ex)
                                {
                                    Serilog.Log.Error("Notification Error : " + ex.ToString());
                                }
                                // Appends "i)-SourceId" without a separator and writes the whole
                                // accumulated string every time. Entry 0 with SourceId 7 and two
                                // devices writes "0)-7" and then "0)-70)-7".
                                NotificationSendCount = NotificationSendCount + i.ToString() + ")-" + NotificationList[i].SourceId.ToString();
                                // Opened in append mode and closed for every device, so each line
                                // is on disk before the next frame is written.
                                StreamWriter ucNotificationLogXML = new StreamWriter(NotificationLogAbsolutePath, true);
                                ucNotificationLogXML.WriteLine(Convert.ToString(NotificationSendCount));
                                ucNotificationLogXML.Close();
                            }
                        }
                    }
                    // Close the client connection.  
                    client.Close();
                    // Logged through InsertNotificationLog with the fixed response "1" and status
                    // "OK". CircularId is used as the document id of the log.
                    await InsertNotificationLog((short)OSType.iOS, EventId, CircularId, MessageTitle, Message, "1", "OK", NotificationList, NotificationTemplate, NotificationGroup);
                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
        }
        #endregion
        #region Push Notification To Mobile

        /// <summary>
        /// Used to send push Notifications using PushSharp to Users
        /// </summary>
        /// <returns></returns>
        public async Task SendNotificationiOS_PushSharp(short EventId, long DocumentId, string MessageTitle, string Message, List<Notification> NotificationList, NotificationDetail NotificationDetailData, long CircularId)
        {
            // Rebuilt for every entry by the per-entry lookup below.
            List<RegisterUser> RegisterUserList = new List<RegisterUser>();
            // Filled only by the feedback service callback, which adds quoted, comma-separated iOS
            // tokens for deletion.
            string Delete_Invalid_Token = string.Empty;
            string Comma = string.Empty;
            // Incremented by the broker's success callback and recorded as the APIResponse value
            // in the XML log.
            int Apple_Notification_Sent = 0;
            string Date = "";
            try
            {
                // An absent Date becomes an empty string in every payload.
                if (!string.IsNullOrEmpty(NotificationDetailData.Date))
                {
                    Date = NotificationDetailData.Date;
                }

                // A null or empty list creates no broker and writes no log.
                if (NotificationList != null && NotificationList.Count > 0)
                {
                    string certificatePath = string.Empty;
                    string certificatePassword = string.Empty;

                    // API sends read the certificate for the organisation; other sends read the
                    // general setting.
                    if (NotificationDetailData.IsSendByAPI)
                    {
                        certificatePath = System.IO.Path.Combine(helperObj.GetUserConfigurationValueDirect(NotificationDetailData.OrgId, 0, "Alert.iOSAppCertificatePath", 0));
                    }
                    else
                    {
                        certificatePath = System.IO.Path.Combine(helperObj.GetUserConfigurationValue("Alert.iOSAppCertificatePath"));
                    }

                    // The password is read from the same source as the path.
                    if (NotificationDetailData.IsSendByAPI)
                    {
                        certificatePassword = helperObj.GetUserConfigurationValueDirect(NotificationDetailData.OrgId, 0, "Alert.iOSAppCertificatePassword", 0);
                    }
                    else
                    {
                        certificatePassword = helperObj.GetUserConfigurationValue("Alert.iOSAppCertificatePassword");
                    }
                    // Removes every "~", so "~/Cert/app.p12" becomes "/Cert/app.p12" before the
                    // wwwroot prefix is added.
                    certificatePath = certificatePath.Replace("~", "");
                    // Certificate paths are resolved under the wwwroot folder of the working
                    // directory with a / separator, unlike SendNotificationiOS, which uses
                    // AppSettings.AbsolutePath.
                    certificatePath = Directory.GetCurrentDirectory() + @"/wwwroot" + certificatePath;
                    // Always the production APNS environment. The same config is reused for the
                    // feedback service below.
                    var config = new ApnsConfiguration(ApnsConfiguration.ApnsServerEnvironment.Production, certificatePath, certificatePassword);
                    var apnsBroker = new ApnsServiceBroker(config);

                    // Wire up events
                    apnsBroker.OnNotificationFailed += (notification, aggregateEx) =>
                    {

                        // Returns true for every exception, so the broker treats all failures as
                        // handled. Failures are only written to the console; they are neither
                        // counted nor collected for deletion.
                        aggregateEx.Handle(ex =>
                        {

                            // See what kind of exception it was to further diagnose
                            if (ex is ApnsNotificationException)
                            {
                                var notificationException = (ApnsNotificationException)ex;

                                // Deal with the failed notification
                                ApnsNotification apnsNotification = notificationException.Notification;
                                var statusCode = notificationException.ErrorStatusCode;

                                Console.WriteLine($"Apple Notification Failed: ID={apnsNotification.Identifier}, Code={statusCode}");

                            }
                            else
                            {
                                // Inner exception might hold more useful information like an ApnsConnectionException
                                Console.WriteLine($"Apple Notification Failed for some unknown reason : {ex.InnerException}");
                            }

                            // Mark it as handled
                            return true;
                        });
                    };

                    // Counts only confirmed sends. The value is read after Stop and the feedback
                    // check, when it is written to the log.
                    apnsBroker.OnNotificationSucceeded += (notification) =>
                    {
                        Apple_Notification_Sent++;
                        Console.WriteLine("Apple Notification Sent!");
                    };

                    // Start the broker
                    apnsBroker.Start();
                    // One registration lookup per Notification entry, limited to iOS devices.
                    for (int i = 0; i < NotificationList.Count; i++)
                    {
                        RegisterUser RegisterUserData = new RegisterUser();
                        RegisterUserData.SourceTypeId = NotificationList[i].SourceTypeId;
                        RegisterUserData.SourceId = NotificationList[i].SourceId;
                        RegisterUserData.UserSourceTypeId = NotificationList[i].UserSourceTypeId;
                        RegisterUserData.OSTypeId = (short)OSType.iOS;
                        RegisterUserList = await GetRegisteredUsersList(RegisterUserData);

                        if (RegisterUserList != null && RegisterUserList.Count > 0)
                        {
                            for (int j = 0; j < RegisterUserList.Count; j++)
                            {
                                string registration_ids = RegisterUserList[j].DeviceToken.ToString();
                                // Queue a notification to send
                                int ba = 1;
                                string alertmessage = string.Empty;
                                // A non-empty Message is shared by all devices. Otherwise each
                                // device gets the entry's SourceMessage. The title is always
                                // MessageTitle, with no truncation here.
                                if (!string.IsNullOrEmpty(Message))
                                {
                                    alertmessage = "{\"aps\":{\"alert\":\"" + JsonText(Message) + "\",\"badge\":" + ba.ToString() + ",\"EventId\":" + EventId.ToString() + ",\"MessageTitle\":\"" + JsonText(MessageTitle) + "\",\"SourceTypeId\":" + RegisterUserData.SourceTypeId.ToString() + ",\"SourceId\":" + RegisterUserData.SourceId.ToString() + ",\"DocumentId\":" + DocumentId.ToString() + ",\"Date\":\"" + JsonText(Date) + "\",\"sound\":\"default\"}}";
                                }
                                else
                                {
                                    alertmessage = "{\"aps\":{\"alert\":\"" + JsonText(NotificationList[i].SourceMessage) + "\",\"badge\":" + ba.ToString() + ",\"EventId\":" + EventId.ToString() + ",\"MessageTitle\":\"" + JsonText(MessageTitle) + "\",\"SourceTypeId\":" + RegisterUserData.SourceTypeId.ToString() + ",\"SourceId\":" + RegisterUserData.SourceId.ToString() + ",\"DocumentId\":" + DocumentId.ToString() + ",\"Date\":\"" + JsonText(Date) + "\",\"sound\":\"default\"}}";
                                }
                                // JObject.Parse needs alertmessage to be valid JSON. The JsonText
                                // escaping of text values is what keeps quotes or backslashes in
                                // messages from breaking the parse.
                                apnsBroker.QueueNotification(new ApnsNotification
                                {
                                    DeviceToken = registration_ids,
                                    Payload = JObject.Parse(alertmessage)
                                });
                            }
                        }
                    }

                    // Blocks the calling thread for 10000 ms (10 seconds) before stopping the
                    // broker. The wait holds the thread itself, not just the async flow.
                    Thread.Sleep(10000);
                    apnsBroker.Stop();

                    // The handler is attached before Check runs, so every token the feedback
                    // service reports during Check is added to the deletion list.
                    FeedbackService fs = new FeedbackService(config);
                    fs.FeedbackReceived += (deviceToken, timestamp) =>
                    {
                        if (!string.IsNullOrEmpty(Delete_Invalid_Token))
                        {
                            Comma = ",";
                        }
                        Delete_Invalid_Token = Delete_Invalid_Token + Comma + "'" + deviceToken.Replace("'", "''") + "'";
                    };

                    fs.Check();
                    // Logs every entry with the success count as APIResponse and CircularId as the
                    // document id, under the iOS OS type.
                    await CreateNotificationLogXML((short)OSType.iOS, EventId, CircularId, MessageTitle, Message, Apple_Notification_Sent.ToString(), "OK", NotificationList);
                    if (!string.IsNullOrEmpty(Delete_Invalid_Token))
                    {
                        // Deletes only iOS registrations whose tokens the feedback service
                        // returned.
                        string sqlStr = "DELETE FROM sCommunication.tRegisteredUsers WHERE OSTypeId = " + ((short)OSType.iOS).ToString() + " AND DeviceToken in (" + Delete_Invalid_Token + ")";
                        await clOnnObj.ExecuteDMLSQLAsync(sqlStr, CommandType.Text);
                    }
                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Used to send push Notifications using FCM to Users
        /// </summary>
        /// <returns></returns>
        public async Task<int> SendNotificationiOS_New(short EventId, long DocumentId, string MessageTitle, string Message, List<Notification> NotificationList, NotificationDetail NotificationDetailData, long CircularId, string NotificationTemplate, int NotificationGroup)
        {
            try
            {
                // Rebuilt for every entry by the per-entry lookup below.
                List<RegisterUser> RegisterUserList = new List<RegisterUser>();
                string Delete_Invalid_Token = string.Empty;
                string Date = "";
                string OrgId = string.Empty;
                string FileUrl = string.Empty;
                // An absent Date becomes an empty string in APNS payloads. The FCM branch does not
                // use it.
                if (!string.IsNullOrEmpty(NotificationDetailData.Date))
                {
                    Date = NotificationDetailData.Date;
                }

                if (NotificationList != null && NotificationList.Count > 0)
                {
                    // Finds the organisation of the circular so the attachment folder can be
                    // located. OrgId stays "" when no row matches.
                    string CircularStr = " select OrgId from sCommunication.tCircular  where Id=" + CircularId.ToString();
                    DataSet Result = await clOnnObj.getDataSetAsync(CircularStr, CommandType.Text);
                    if (Result.Tables[0].Rows.Count > 0)
                    {
                        OrgId = Result.Tables[0].Rows[0][0].ToString();
                    }


                    // Processes the entries in order. Each one gets its own registration lookup
                    // for iOS devices.
                    for (int i = 0; i < NotificationList.Count; i++)
                    {
                        RegisterUser RegisterUserData = new RegisterUser();
                        RegisterUserData.SourceTypeId = NotificationList[i].SourceTypeId;
                        RegisterUserData.SourceId = NotificationList[i].SourceId;
                        RegisterUserData.UserSourceTypeId = NotificationList[i].UserSourceTypeId;
                        RegisterUserData.OSTypeId = (short)OSType.iOS;
                        RegisterUserList = await GetRegisteredUsersList(RegisterUserData);

                        if (RegisterUserList != null && RegisterUserList.Count > 0)
                        {
                            // Created once per entry and overwritten by every device send, so the
                            // check below always looks at the current device's result.
                            var fcmResponse = new CorePush.Google.FcmResponse();
                            for (int j = 0; j < RegisterUserList.Count; j++)
                            {
                                string registration_ids = RegisterUserList[j].DeviceToken.ToString();
                                string alertmessage = string.Empty;
                                int ba = 1;
                                // A new sender per device, built from the same connection strings.
                                FcmSender FCMObj = new FcmSender(this.strConnectionString);

                                // The push type is read again for each device and compared
                                // case-insensitively through ToUpper. A missing setting matches
                                // neither branch.
                                if(helperObj.GetUserConfigurationValue("Alert.PushNotificationType")?.ToUpper() == "FCM")
                                {
                                // Attachment folder of the circular:
                                // AbsolutePath//Content//OrgId//DiagnosisParameterTips//CircularId.
                                var AbsolutePath = configuration.GetSection("appSettings:AbsolutePath").Value +"//Content//"+ OrgId + "//DiagnosisParameterTips//"+ CircularId.ToString();

                                // FileUrl collects each file path followed by a comma. Only
                                // whether it is empty matters below, where it sets MessageType 1
                                // (no files) or 2 (files present).
                                if (System.IO.Directory.Exists(AbsolutePath))
                                {
                                    var file1 = System.IO.Directory.GetFiles(AbsolutePath);
                                    FileUrl = string.Empty;

                                    foreach (var file in file1)
                                    {
                                        string baseUrl11 = configuration.GetSection("appSettings:AbsolutePath").Value + "//Content//" + OrgId + "//DiagnosisParameterTips//" + CircularId.ToString() + "//" + Path.GetFileName(file);
                                        FileUrl = FileUrl + baseUrl11 + ",";
                                    }
                                 }

                                // Serialises title, message, message type and event into a JSON
                                // string. That string is sent as the body text of both the
                                // notification and data parts.
                                string message = JsonConvert.SerializeObject(new
                                {
                                    Title = MessageTitle,
                                    Message = Message,
                                    MessageType = FileUrl == string.Empty ? 1:2,
                                    EventId = EventId
                                });
                                 // DateTime.Now.ToString() uses the server's current culture and
                                 // local time, so the date format follows that setting.
                                 var data = new { notification = new { title = MessageTitle, body = message, date = DateTime.Now.ToString() }, data = new { title = MessageTitle, body = message, date = DateTime.Now.ToString() } };
                                    // Sends to this one device token.
                                    fcmResponse = await FCMObj.SendAsync(registration_ids, data);
                                }
                                else if (helperObj.GetUserConfigurationValue("Alert.PushNotificationType")?.ToUpper() == "APNS")
                                {
                                    // APNS payload with the same fields as the PushSharp path. A
                                    // non-empty Message is shared; otherwise the entry's
                                    // SourceMessage is used.
                                    if (!string.IsNullOrEmpty(Message)){
                                        alertmessage = "{\"aps\":{\"alert\":\"" + JsonText(Message) + "\",\"badge\":" + ba.ToString() + ",\"EventId\":" + EventId.ToString() + ",\"MessageTitle\":\"" + JsonText(MessageTitle) + "\",\"SourceTypeId\":" + RegisterUserData.SourceTypeId.ToString() + ",\"SourceId\":" + RegisterUserData.SourceId.ToString() + ",\"DocumentId\":" + DocumentId.ToString() + ",\"Date\":\"" + JsonText(Date) + "\",\"sound\":\"default\"}}";
                                    }
                                    else
                                    {
                                        alertmessage = "{\"aps\":{\"alert\":\"" + JsonText(NotificationList[i].SourceMessage) + "\",\"badge\":" + ba.ToString() + ",\"EventId\":" + EventId.ToString() + ",\"MessageTitle\":\"" + JsonText(MessageTitle) + "\",\"SourceTypeId\":" + RegisterUserData.SourceTypeId.ToString() + ",\"SourceId\":" + RegisterUserData.SourceId.ToString() + ",\"DocumentId\":" + DocumentId.ToString() + ",\"Date\":\"" + JsonText(Date) + "\",\"sound\":\"default\"}}";
                                    }
                                    // SendNotificationAPNS returns 1 or throws, so a completed
                                    // call always leaves Success at 1.
                                    fcmResponse.Success = await SendNotificationAPNS(NotificationDetailData.IsSendByAPI, NotificationDetailData.OrgId, registration_ids, alertmessage);
                                }
                                // Runs after every successful device send and logs the whole
                                // NotificationList each time, with CircularId as the document id.
                                if (fcmResponse != null && fcmResponse.Success == 1)
                                {
                                    await InsertNotificationLog((short)OSType.iOS, EventId, CircularId, MessageTitle, Message, "1", "OK", NotificationList, NotificationTemplate, NotificationGroup);
                                    if (!string.IsNullOrEmpty(Delete_Invalid_Token))
                                    {
                                        string sqlStr = "DELETE FROM sCommunication.tRegisteredUsers WHERE OSTypeId = " + ((short)OSType.iOS).ToString() + " AND DeviceToken in (" + Delete_Invalid_Token + ")";
                                        await clOnnObj.ExecuteDMLSQLAsync(sqlStr, CommandType.Text);
                                    }
                                }
                                else
                                {
                                    // Any unsuccessful device stops all remaining devices and
                                    // entries. The outer catch logs the exception and rethrows it.
                                    throw new Exception("Error in Sending Notification For iOs");
                                }
                            }
                            // Every NotificationList entry with registered devices is processed;
                            // a failed send throws above.
                        }
                    }

                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error("Notification Error : " + exception.ToString());
                throw;
            }
            // Reached when every send succeeded, and also when the list was empty or no device was
            // registered.
            return 1;
        }


        #region Push Notification Optimize iOS

        /// <summary>
        /// Used to send push Notification in Optimize way iOS Users
        /// </summary>
        /// <returns></returns>
        public async Task<int> SendNotificationiOS_NewOptmize(short EventId, long DocumentId,
          string MessageTitle, string Message, List<Notification> NotificationList,
          NotificationDetail NotificationDetailData, long CircularId,
          string NotificationTemplate, int NotificationGroup)
        {
            try
            {
                // Applied only to APNS payloads, not to the FCM message.
                string Delete_Invalid_Token = string.Empty;
                string Date = "";
                string OrgId = string.Empty;
                string FileUrl = string.Empty;
                // An absent Date becomes an empty string in the APNS payloads.
                if (!string.IsNullOrEmpty(NotificationDetailData.Date))
                {
                    Date = NotificationDetailData.Date;
                }
                // A null or empty list skips everything and returns 1.
                if (NotificationList != null && NotificationList.Count > 0)
                {
                    // Organisation of the circular, used only for the attachment folder path. It
                    // stays "" without a matching row.
                    string CircularStr = " select OrgId from sCommunication.tCircular  where Id=" + CircularId.ToString();
                    DataSet Result = await clOnnObj.getDataSetAsync(CircularStr, CommandType.Text);
                    if (Result.Tables[0].Rows.Count > 0)
                    {
                        OrgId = Result.Tables[0].Rows[0][0].ToString();
                    }

                    // The FCM attachment check runs once for the whole send. FileUrl decides
                    // MessageType 1 or 2 below.
                    if (helperObj.GetUserConfigurationValue("Alert.PushNotificationType")?.ToUpper() == "FCM")
                    {
                        var AbsolutePath = configuration.GetSection("appSettings:AbsolutePath").Value + "//Content//" + OrgId + "//DiagnosisParameterTips//" + CircularId.ToString();
                        if (System.IO.Directory.Exists(AbsolutePath))
                        {
                            var file1 = System.IO.Directory.GetFiles(AbsolutePath);

                            foreach (var file in file1)
                            {
                                string baseUrl11 = configuration.GetSection("appSettings:AbsolutePath").Value + "//Content//" + OrgId + "//DiagnosisParameterTips//" + CircularId.ToString() + "//" + Path.GetFileName(file);
                                FileUrl = FileUrl + baseUrl11 + ",";
                            }
                        }
                    }


                    // One DataTable row per Notification entry, with OSType fixed to iOS. The
                    // batch lookup replaces the per-entry calls of SendNotificationiOS_New.
                    DataSet ds = ConvertDatasetFromList.ToDataSet(NotificationList.ToList().Select(x => new { x.SourceTypeId, x.SourceId, x.UserSourceTypeId, OSType = ((int)OSType.iOS), x.SourceMessage }).ToList());
                    DataTable dt = ds.Tables[0];

                    // Each returned registration carries the SourceId, SourceTypeId and
                    // SourceMessage of its matching entry. The APNS branch uses these per device.
                    List<RegisterUser> RegisterUserList = await GetRegisteredUsersListWithDatatable(dt);


                    if (RegisterUserList != null && RegisterUserList.Count > 0)
                    {
                        // A single FcmSender serves the whole batch.
                        var FCMObject = new FcmSender(this.strConnectionString);
                        var fcmResponse = new CorePush.Google.FcmResponse();
                        // The push type is compared after ToUpper. A value other than FCM or APNS
                        // sends nothing and leaves fcmResponse as freshly created.
                        if (helperObj.GetUserConfigurationValue("Alert.PushNotificationType")?.ToUpper() == "FCM")
                        {
                            // Every iOS token goes into a single request through registration_ids.
                            string[] deviceIds = RegisterUserList.Select(x => x.DeviceToken).ToArray();
                            NotificationMessage NotificationMessageObj = new NotificationMessage();
                            NotificationMessageObj.Title = MessageTitle;
                            NotificationMessageObj.Message = Message;
                            NotificationMessageObj.MessageType = FileUrl == string.Empty ? 1 : 2;
                            NotificationMessageObj.EventId = EventId;

                            if (deviceIds != null)
                            {
                                // The data part carries the NotificationMessage object and the
                                // send time. The notification part carries the plain message and
                                // title, and priority is "high".
                                var data = new
                                {
                                    data = new { message = NotificationMessageObj, date = DateTime.Now },
                                    notification = new { message = Message, title = MessageTitle },
                                    registration_ids = deviceIds,
                                    priority = "high"
                                };
                                // One FCM call for all devices. Its Success value decides whether
                                // the method logs or throws.
                                fcmResponse = await FCMObject.SendAsync(data);
                            }
                        }
                        else if (helperObj.GetUserConfigurationValue("Alert.PushNotificationType")?.ToUpper() == "APNS")
                        {
                            // APNS has no multi-device call here, so each device is posted
                            // separately.
                            for (int j = 0; j < RegisterUserList.Count; j++)
                            {
                                string alertmessage = string.Empty;
                                // Taken from this device's own row, so each device gets the
                                // message and source of the entry it matched.
                                var NofiticationSourceMessage = RegisterUserList[j].SourceMessage;
                                var NotificationsSourceId = RegisterUserList[j].SourceId;
                                var NotificationSourceTypeId = RegisterUserList[j].SourceTypeId;
                                string registration_ids = RegisterUserList[j].DeviceToken.ToString();
                                int ba = 1;
                                if (!string.IsNullOrEmpty(Message)){
                                    alertmessage = "{\"aps\":{\"alert\":\"" + JsonText(Message) + "\",\"badge\":" + ba.ToString() + ",\"EventId\":" + EventId.ToString() + ",\"MessageTitle\":\"" + JsonText(MessageTitle) + "\",\"SourceTypeId\":" + NotificationSourceTypeId.ToString() + ",\"SourceId\":" + NotificationsSourceId.ToString() + ",\"DocumentId\":" + DocumentId.ToString() + ",\"Date\":\"" + JsonText(Date) + "\",\"sound\":\"default\"}}";
                                }
                                else
                                {
                                    alertmessage = "{\"aps\":{\"alert\":\"" + JsonText(NofiticationSourceMessage) + "\",\"badge\":" + ba.ToString() + ",\"EventId\":" + EventId.ToString() + ",\"MessageTitle\":\"" + JsonText(MessageTitle) + "\",\"SourceTypeId\":" + NotificationSourceTypeId.ToString() + ",\"SourceId\":" + NotificationsSourceId.ToString() + ",\"DocumentId\":" + DocumentId.ToString() + ",\"Date\":\"" + JsonText(Date) + "\",\"sound\":\"default\"}}";
                                }

                                    // Each call returns 1 or throws, so Success ends at 1 once the
                                    // loop completes.
                                    fcmResponse.Success = await SendNotificationAPNS(NotificationDetailData.IsSendByAPI, NotificationDetailData.OrgId, registration_ids, alertmessage);
                            }
                        }

                        // When sending succeeds, the whole NotificationList is logged once, under
                        // the iOS OS type with CircularId as the document id.
                        if (fcmResponse != null && fcmResponse.Success == 1)
                        {
                            await InsertNotificationLog((short)OSType.iOS, EventId, CircularId, MessageTitle, Message, "1", "OK", NotificationList, NotificationTemplate, NotificationGroup);
                            if (!string.IsNullOrEmpty(Delete_Invalid_Token))
                            {
                                string sqlStr = "DELETE FROM sCommunication.tRegisteredUsers WHERE OSTypeId = " + ((short)OSType.iOS).ToString() + " AND DeviceToken in (" + Delete_Invalid_Token + ")";
                                await clOnnObj.ExecuteDMLSQLAsync(sqlStr, CommandType.Text);
                            }
                        }
                        else
                        {
                            // Thrown when FCM did not report Success 1, or when neither push type
                            // matched and Success stayed unset. The catch logs it and rethrows.
                            throw new Exception("Error in Sending Notification For iOs");
                        }
                        // Returns the Success value, which is 1 whenever this line is reached.
                        return fcmResponse.Success;
                    }

                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error("Notification Error : " + exception.ToString());
                throw;
            }
            // Returned when the list was empty or no iOS device was registered.
            return 1;
        }
        #endregion

        /// <summary>
        /// Quickly generates a byte array by parsing the hex
        /// </summary>
        /// <param name="hexString">A string object of Hex digits</param>
        /// <returns>Output byte array</returns>
        private byte[] HexString2Bytes(string hexString)
        {
            // A null token gives an empty array instead of throwing.
            if (hexString == null)
            {
                return new byte[] { };
            }
            int hexStringLength = hexString.Length;
            // An odd number of hex digits cannot form whole bytes, so an empty array is returned.
            if (hexStringLength % 2 == 1)
            {
                //hexStringLength should be even
                return new byte[] { };
            }

            int arraySize = hexStringLength / 2;

            byte[] byteArray = new byte[arraySize];

            try
            {
                for (int i = 0; i != arraySize; i++)
                {
                    // Reads two hex digits per byte, accepting upper and lower case. "a1FF" gives
                    // {0xA1, 0xFF}. A non-hex pair throws FormatException, which is logged and
                    // rethrown.
                    byteArray[i] = (byte)int.Parse(hexString.Substring(i * 2, 2), NumberStyles.HexNumber);
                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.ToString());
                throw;
            }
            return byteArray;
        }

        /// <summary>
        /// Escapes text for use inside a JSON string literal
        /// </summary>
        private static string JsonText(string value)
        {
            // JsonConvert.ToString gives a quoted JSON literal with escapes. Dropping the first
            // and last characters leaves just the escaped text, so He said "hi" becomes He said
            // \"hi\". A null value is treated as "".
            string quoted = JsonConvert.ToString(value ?? string.Empty);
            return quoted.Substring(1, quoted.Length - 2);
        }
        /// <summary>
        /// Used to validate Certification
        /// </summary>
        /// <returns></returns>
        public static bool ValidateServerCertificate(
                                               object sender,
                                               X509Certificate certificate,
                                               X509Chain chain,
                                               SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the server certificate only when .NET reports no policy errors, such as a
            // name mismatch or an untrusted chain.
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            // Do not allow this client to communicate with unauthenticated servers. 

            return false;
        }
        /// <summary>
        /// Used to display diagnosis
        /// </summary>
        /// <returns></returns>       
        public static void WriteMultiLineByteArray(byte[] bytes)
        {
            // Prints hex in rows of 20 bytes, each ending with "-". A 32-byte token prints bytes 0
            // to 19 on the first row and the remaining 12 on the last line.
            Console.WriteLine("initial byte array");
            Console.WriteLine("------------------");
            int j = 0;
            // The loop stops while at least one and at most 20 bytes remain, so the final call
            // prints that tail, including a full 20-byte last row.
            for (; j < bytes.Length - 20; j += 20)
            {
                Console.Write(BitConverter.ToString(bytes, j, 20));
                Console.WriteLine("-");
            }
            Console.WriteLine(BitConverter.ToString(bytes, j));
            Console.WriteLine();
        }

        /// <summary>
        /// CreateNotificationLogXML
        /// </summary>
        private async Task CreateNotificationLogXML(short OSTypeId, short EventId, long DocumentId, string MessageTitle, string Message, string APIResponse, string StatusCode, List<Notification> NotificationList)
        {
            // Every call site passes a non-empty list, which the read of the first entry's OrgId
            // below needs.
            StringBuilder XMLString = new StringBuilder();
            try
            {
                // Builds <Table> with one <NotificationLog> element per entry. The values are
                // appended as text in the order shown.
                XMLString.Append("<Table>");
                for (int i = 0; i < NotificationList.Count; i++)
                {
                    XMLString.Append("<NotificationLog>");
                    XMLString.Append("<OSTypeId>" + OSTypeId.ToString() + "</OSTypeId>");
                    XMLString.Append("<SourceTypeId>" + NotificationList[i].SourceTypeId.ToString() + "</SourceTypeId>");
                    XMLString.Append("<SourceId>" + NotificationList[i].SourceId.ToString() + "</SourceId>");
                    XMLString.Append("<EventId>" + EventId.ToString() + "</EventId>");
                    XMLString.Append("<DocumentId>" + DocumentId.ToString() + "</DocumentId>");
                    XMLString.Append("<MessageTitle>" + MessageTitle + "</MessageTitle>");
                    // A non-empty shared Message is logged for every entry. Otherwise each entry
                    // logs its own SourceMessage.
                    if (!string.IsNullOrEmpty(Message))
                    {
                        XMLString.Append("<NotificationMessage>" + Message + "</NotificationMessage>");
                    }
                    else
                    {
                        XMLString.Append("<NotificationMessage>" + NotificationList[i].SourceMessage + "</NotificationMessage>");
                    }
                    // APIResponse and StatusCode are the same for every entry. Callers pass either
                    // the last post's split response or a fixed value and "OK".
                    XMLString.Append("<APIResponse>" + APIResponse + "</APIResponse>");
                    XMLString.Append("<StatusCode>" + StatusCode + "</StatusCode>");
                    XMLString.Append("<CreatedUserId>" + NotificationList[i].UserId.ToString() + "</CreatedUserId>");
                    XMLString.Append("</NotificationLog>");
                }
                XMLString.Append("</Table>");
                NotificationLog NotificationLogObj = new NotificationLog();
                NotificationLogObj.XMLString = XMLString.ToString();
                // The whole batch is stored under the first entry's OrgId as the organisation
                // group.
                NotificationLogObj.OrgGroupId = NotificationList[0].OrgId;
                await CreateNotificationLog(NotificationLogObj);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.ToString());
                throw;
            }

        }
        #endregion
        #region Notification List WebAPI
        /// <summary>
        /// Notification List Api for Mobile 
        /// </summary>
        public async Task<List<NotificationListOut>> GetNotificationListApi(NotificationListIn NotificationListInObj)
        {
            // Copies the five filter fields into a fresh NotificationListIn, so nothing else from
            // the request reaches the data layer.
            List<NotificationListOut> NotificationListOutObj = new List<NotificationListOut>();
            NotificationListIn NotificationListInObjObj = new NotificationListIn();
            try
            {

                NotificationListInObjObj.OSTypeId = NotificationListInObj.OSTypeId;
                NotificationListInObjObj.UserId = NotificationListInObj.UserId;
                NotificationListInObjObj.UserSourceTypeId = NotificationListInObj.UserSourceTypeId;
                NotificationListInObjObj.UserSourceId = NotificationListInObj.UserSourceId;
                NotificationListInObjObj.SyncedNotificationId = NotificationListInObj.SyncedNotificationId;

                // SyncedNotificationId lets the data layer return only notifications past what the
                // device already has, assuming the data layer uses it that way.
                NotificationListOutObj = await GetNotificationList(NotificationListInObjObj);

            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.ToString());
                throw;
            }
            return NotificationListOutObj;
        }
        #endregion
        #region FCM Push Notification Functions
        /// <summary>
        /// Used to send push Notifications using FCM to Users
        /// </summary>
        /// <returns></returns>
        public async Task<StatusInfo> SendNotificationFCM(short EventId, long DocumentId, string MessageTitle, string Message, List<Notification> NotificationList, NotificationDetail NotificationDetailData, long CircularId, string NotificationTemplate, int NotificationGroup = 0)
        {
            // Android and then iOS are both awaited. A failure in either rethrows before the
            // status is set, so StatusId 1 means both completed.
            StatusInfo StatusInfoData = new StatusInfo();
            try
            {

                // Single batched lookup and chunked FCM posts for Android. Its log write starts in
                // the background.
                await SendNotificationAndroidFCMOptimize(EventId, DocumentId, MessageTitle, Message, NotificationList, NotificationDetailData, CircularId, NotificationTemplate, NotificationGroup);
               // Batched iOS send over FCM or APNS, depending on "Alert.PushNotificationType".
               await SendNotificationiOS_NewOptmize(EventId, DocumentId, MessageTitle, Message, NotificationList, NotificationDetailData, CircularId, NotificationTemplate, NotificationGroup);

            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.ToString());
                throw;
            }
            StatusInfoData.StatusId = 1;
            StatusInfoData.StatusText = "Notification Sent";
            return StatusInfoData;
        }
        /// <summary>
        /// Used to send push Notifications using FCM to Android Users
        /// </summary>
        /// <returns></returns>
        private async Task<string> SendNotificationAndroidFCM(short EventId, long DocumentId, string MessageTitle,
            string Message, List<Notification> NotificationList, NotificationDetail NotificationDetailData,
            long CircularId, string NotificationTemplate, int NotificationGroup)

        {
            // Only the last post's response survives the loops. It decides the log values after
            // all entries are sent.
            string postresponse = string.Empty;
            List<RegisterUser> RegisterUserList = new List<RegisterUser>();
            try
            {
                if (NotificationList != null && NotificationList.Count > 0)
                {
                    for (int i = 0; i < NotificationList.Count; i++)
                    {
                        // Collected per entry across all chunks, then used in one DELETE after
                        // that entry's chunks are done.
                        string Delete_Invalid_Token = string.Empty;
                        RegisterUser RegisterUserData = new RegisterUser();
                        RegisterUserData.SourceTypeId = NotificationList[i].SourceTypeId;
                        RegisterUserData.SourceId = NotificationList[i].SourceId;
                        RegisterUserData.UserSourceTypeId = NotificationList[i].UserSourceTypeId;
                        RegisterUserData.OSTypeId = (short)OSType.Android;

                        RegisterUserList = await GetRegisteredUsersList(RegisterUserData);
                        if (RegisterUserList != null && RegisterUserList.Count > 0)
                        {
                            // Worked chunking: 2500 registrations are sent as 999 (indexes 0–998),
                            // 999 (999–1997) and 502 (1998–2499). After the third pass OtherValues
                            // reaches 2500 and length becomes 0.
                            int TotalListCount = RegisterUserList.Count;
                            int OtherValues = 0;
                            int Temaining = 0;
                            int length = 0;
                            do
                            {
                                List<RegisterUser> NewRegisterUserList = new List<RegisterUser>();

                                Temaining = 0;
                                // Lists of 999 or fewer are sent whole in a single pass.
                                if (TotalListCount > 999)
                                {
                                    // Scans from OtherValues to the end but adds only until 999
                                    // items are taken, so each pass starts where the previous one
                                    // stopped.
                                    for (int r = OtherValues; r < RegisterUserList.Count; r++)
                                    {
                                        if (Temaining < 999)
                                        {
                                            NewRegisterUserList.Add(RegisterUserList[r]);
                                            Temaining++;
                                        }

                                    }
                                    OtherValues = OtherValues + Temaining;
                                }
                                else
                                {
                                    NewRegisterUserList = RegisterUserList;
                                    OtherValues = TotalListCount;
                                }
                                if (NewRegisterUserList != null && NewRegisterUserList.Count > 0)
                                {
                                    int registration_idscount = NewRegisterUserList.Count;
                                    string[] DeviceToken = new string[registration_idscount];
                                    for (int j = 0; j < NewRegisterUserList.Count; j++)
                                    {
                                        DeviceToken[j] = NewRegisterUserList[j].DeviceToken.ToString();
                                        // A one-token array, so GetInvalidToken matches result
                                        // position 0 to exactly this device.
                                        string[] DeviceTokenLoop = new string[1];
                                        DeviceTokenLoop[0] = DeviceToken[j];
                                        // Without a shared Message, each device gets its own post
                                        // carrying the entry's SourceMessage.
                                        if (string.IsNullOrEmpty(Message))
                                        {
                                            postresponse = await DoPostRequestFCM(DeviceTokenLoop, MessageTitle, NotificationList[i].SourceMessage, EventId, NotificationDetailData, CircularId);
                                            Delete_Invalid_Token = Delete_Invalid_Token + GetInvalidToken(DeviceTokenLoop, postresponse);

                                        }
                                    }

                                    // With a shared Message, one post per chunk reaches every
                                    // token of that chunk.
                                    if (!string.IsNullOrEmpty(Message))
                                    {
                                        postresponse = await DoPostRequestFCM(DeviceToken, MessageTitle, Message, EventId, NotificationDetailData, CircularId);
                                        Delete_Invalid_Token = Delete_Invalid_Token + GetInvalidToken(DeviceToken, postresponse);
                                    }
                                }

                                // Stops once OtherValues has reached the total.
                                length = TotalListCount - OtherValues;
                            }
                            while (length != 0);
                            if (!string.IsNullOrEmpty(Delete_Invalid_Token))
                            {
                                // Deletes only Android registrations whose tokens were reported as
                                // not registered.
                                string sqlStr = "DELETE FROM sCommunication.tRegisteredUsers WHERE OSTypeId = " + ((short)OSType.Android).ToString() + " AND DeviceToken in (" + Delete_Invalid_Token + ")";
                                await clOnnObj.ExecuteDMLSQLAsync(sqlStr, CommandType.Text);
                            }
                        }
                    }

                    // An empty last response, such as when no key or sender id was configured,
                    // leads to the fixed "1" and "OK" log values below.
                    string[] Response = postresponse.Split('*');
                    if (!string.IsNullOrEmpty(Response[0]))
                    {
                        // Task.Factory.StartNew with an async lambda returns a task that wraps the
                        // log task. It is discarded, so this method returns without waiting, and a
                        // logging failure never reaches the catch here.
                        _ = Task.Factory.StartNew(() => InsertNotificationLog((short)OSType.Android, EventId, CircularId, MessageTitle, Message, Response[0], Response[1], NotificationList, NotificationTemplate, NotificationGroup));
                    }
                    else
                    {
                        _ = Task.Factory.StartNew(() => InsertNotificationLog((short)OSType.Android, EventId, CircularId, MessageTitle, Message, "1", "OK", NotificationList, NotificationTemplate, NotificationGroup));
                    }
                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.ToString());
                throw;
            }
            return postresponse;
        }



        /// <summary>
        /// Used to send push Notifications using FCM to Android Users Optimized Way
        /// </summary>
        /// <returns></returns>
        private async Task<string> SendNotificationAndroidFCMOptimize(short EventId, long DocumentId, string MessageTitle,
            string Message, List<Notification> NotificationList, NotificationDetail NotificationDetailData,
            long CircularId, string NotificationTemplate, int NotificationGroup)

        {
            // Stays "" when no device is registered. The log then records "1" and "OK".
            string postresponse = string.Empty;
            try
            {
                if (NotificationList != null && NotificationList.Count > 0)
                {
                    // One row per Notification entry with OSType fixed to Android, matched in a
                    // single lookup.
                    DataSet ds = ConvertDatasetFromList.ToDataSet(NotificationList.ToList().Select(x => new { x.SourceTypeId, x.SourceId, x.UserSourceTypeId, OSType = ((int)OSType.Android), x.SourceMessage }).ToList());
                    DataTable dt = ds.Tables[0];

                    List<RegisterUser> RegisterUserListResult = await GetRegisteredUsersListWithDatatable(dt);

                    if (RegisterUserListResult != null && RegisterUserListResult.Count > 0)
                    {
                        // Counts the distinct SourceMessage values among the returned
                        // registrations. One value means every device can share a single message.
                        int distinctStrings =
                        RegisterUserListResult.Select(x => x.SourceMessage).Distinct().Count();

                        if (distinctStrings == 1)
                        {
                            // One call covers all devices, using the first registration's
                            // SourceMessage when no shared Message is given.
                            postresponse = await CommonAndroidNotification(RegisterUserListResult, postresponse, EventId, MessageTitle, Message, NotificationDetailData, CircularId);
                        }
                        else
                        {
                            // Each group posts only to its own members, so every device receives
                            // the post once.
                            var Lstdupe = RegisterUserListResult.GroupBy(x => x.RowCount);
                            // Each RowCount group is sent with the SourceMessage of its first
                            // member. The result of the last group becomes postresponse.
                            foreach (var item in Lstdupe)
                            {
                                postresponse = await CommonAndroidNotification(item.ToList(), postresponse, EventId, MessageTitle, Message, NotificationDetailData, CircularId);
                            }
                        }
                    }
                        // When nothing was posted, postresponse is "". Split yields one empty
                        // element, and the else branch logs "1" and "OK".
                        string[] Response = postresponse.Split('*');
                        if (!string.IsNullOrEmpty(Response[0]))
                        {
                            // Started in the background without awaiting, so this method can
                            // return before the log rows are written.
                            _ = Task.Factory.StartNew(() => InsertNotificationLog((short)OSType.Android, EventId, CircularId, MessageTitle, Message, Response[0], Response[1], NotificationList, NotificationTemplate, NotificationGroup));

                        }
                        else
                        {
                            _ = Task.Factory.StartNew(() => InsertNotificationLog((short)OSType.Android, EventId, CircularId, MessageTitle, Message, "1", "OK", NotificationList, NotificationTemplate, NotificationGroup));
                        }
                    }
                }
                catch (Exception exception)
                {
                    Serilog.Log.Error(exception.ToString());
                    throw;
                }
                return postresponse;
            }


            /// <summary>
            /// Sends one message to a group of Android registrations. When no shared Message is
            /// given, the group's first SourceMessage is used for everyone. Returns the last post's
            /// response, or the incoming postresponse if nothing was posted.
            /// </summary>
            public async Task<string> CommonAndroidNotification(List<RegisterUser> RegisterUserList,
                                string postresponse, short EventId, string MessageTitle,
                                string Message, NotificationDetail NotificationDetailData,
                                long CircularId)
            {
                try
                {
                    string Delete_Invalid_Token = string.Empty;
                    if (RegisterUserList != null && RegisterUserList.Count > 0)
                    {
                        // The callers pass groups that share one SourceMessage or one RowCount, so
                        // the first row's message stands for the group.
                        string NofiticationSourceMessage = RegisterUserList.FirstOrDefault().SourceMessage;

                        var TotalListCount = RegisterUserList.Count;
                        var OtherValues = 0;
                        var Temaining = 0;
                        var length = 0;
                        do
                        {
                            Temaining = 0;
                            List<RegisterUser> NewRegisterUserList = new List<RegisterUser>();

                            // Chunking by Skip/Take: 1500 registrations give one pass of 999 and
                            // one of 501. OtherValues then reaches 1500 and the loop ends.
                            if (TotalListCount > 999)
                            {
                                List<RegisterUser> ListOfUsers = RegisterUserList.Skip(OtherValues).Select(x => x).Take(999).ToList();
                                NewRegisterUserList.AddRange(ListOfUsers);
                                Temaining += ListOfUsers.Count();
                                OtherValues += Temaining;
                            }
                            else
                            {
                                // Lists of 999 or fewer are sent whole in one pass.
                                NewRegisterUserList = RegisterUserList;
                                OtherValues = TotalListCount;
                            }
                            if (NewRegisterUserList != null && NewRegisterUserList.Count > 0)
                            {
                                int registration_idscount = NewRegisterUserList.Count;
                                string[] DeviceToken = new string[registration_idscount];


                                // Replaces the pre-sized array with the tokens of the chunk, in
                                // list order, which GetInvalidToken relies on.
                                DeviceToken = NewRegisterUserList.Select(x => x.DeviceToken).ToArray();


                                // Exactly one of the two posts runs per chunk. This one uses the
                                // group's SourceMessage when Message is empty.
                                if (string.IsNullOrEmpty(Message))
                                {
                                    postresponse = await DoPostRequestFCM(DeviceToken, MessageTitle, NofiticationSourceMessage, EventId, NotificationDetailData, CircularId);
                                    Delete_Invalid_Token = Delete_Invalid_Token + GetInvalidToken(DeviceToken, postresponse);

                                }


                                // With a shared Message, the chunk receives it instead of the
                                // group message.
                                if (!string.IsNullOrEmpty(Message))
                                {
                                    postresponse = await DoPostRequestFCM(DeviceToken, MessageTitle, Message, EventId, NotificationDetailData, CircularId);
                                    Delete_Invalid_Token = Delete_Invalid_Token + GetInvalidToken(DeviceToken, postresponse);
                                }
                            }

                            length = TotalListCount - OtherValues;
                        }
                        while (length != 0);
                        // One DELETE after all chunks, limited to Android registrations.
                        if (!string.IsNullOrEmpty(Delete_Invalid_Token))
                        {
                            string sqlStr = "DELETE FROM sCommunication.tRegisteredUsers WHERE OSTypeId = " + ((short)OSType.Android).ToString() + " AND DeviceToken in (" + Delete_Invalid_Token + ")";
                            await clOnnObj.ExecuteDMLSQLAsync(sqlStr, CommandType.Text);
                        }
                    }

                }
                catch (Exception exception)
                {
                    Serilog.Log.Error(exception.ToString());
                    throw;
                }
                return postresponse;
            }

        /// <summary>
        /// Used to post a notification to the andoid notification Server using FCM
        /// </summary>
        /// <returns></returns>
        private async Task<string> DoPostRequestFCM(string[] registration_ids, string MessageTitle,
            string Message, short EventId, NotificationDetail NotificationDetailData,
            long CircularId)
        {
            // "" when a setting or the token list is missing, otherwise "body*StatusName". Callers
            // depend on this shape.
            string sResponseText = string.Empty;
            string APIKey = string.Empty;
            string senderId = string.Empty;
            string[] deviceId = registration_ids;
            string FileUrl = string.Empty;

            try
            {
                // Both values come from the general settings, even for API sends, unlike
                // DoPostRequest, which reads a key per organisation.
                APIKey = helperObj.GetUserConfigurationValue("Alert.ServerKeyPushNotificationFCM");
                senderId = helperObj.GetUserConfigurationValue("Alert.AndroidAPISenderId");

                string OrgId = string.Empty;


                // A missing server key means no post, and "" is returned.
                if (string.IsNullOrEmpty(APIKey))
                {
                    return sResponseText;
                }

                // A missing sender id also means no post, and "" is returned.
                if (string.IsNullOrEmpty(senderId))
                {
                    return sResponseText;
                }

                // No tokens means no post. The empty result makes GetInvalidToken find nothing.
                if (deviceId == null || deviceId.Length == 0)
                {
                    return sResponseText;
                }
                // The organisation is looked up again for every post, that is, once per 999-token
                // chunk.
                string CircularStr = " select OrgId from sCommunication.tCircular  where Id=" + CircularId.ToString();
                DataSet Result = await clOnnObj.getDataSetAsync(CircularStr, CommandType.Text);
                if (Result.Tables[0].Rows.Count > 0)
                {
                    OrgId = Result.Tables[0].Rows[0][0].ToString();
                }

                var AbsolutePath = configuration.GetSection("appSettings:AbsolutePath").Value + "//Content//" + OrgId + "//DiagnosisParameterTips//" + CircularId.ToString();
                // When the circular has attachment files, FileUrl becomes non-empty and
                // MessageType becomes 2; otherwise it is 1.
                if (System.IO.Directory.Exists(AbsolutePath))
                {
                    var file1 = System.IO.Directory.GetFiles(AbsolutePath);

                    foreach (var file in file1)
                    {
                        string baseUrl11 = configuration.GetSection("appSettings:AbsolutePath").Value + "//Content//" + OrgId + "//DiagnosisParameterTips//" + CircularId.ToString() + "//" + Path.GetFileName(file);
                        FileUrl = FileUrl + baseUrl11 + ",";
                    }
                }
                // FCM send endpoint, built with WebRequest and the lowercase method string "post".
                WebRequest tRequest = WebRequest.Create("https://fcm.googleapis.com/fcm/send");
                tRequest.Method = "post";
                tRequest.ContentType = "application/json";

                // Becomes data.message in the body. Json.NET writes its public fields as Title,
                // Message, MessageType and EventId.
                NotificationMessage NotificationMessageObj = new NotificationMessage { Title = MessageTitle, Message = Message, MessageType = FileUrl == string.Empty ? 1 : 2, EventId = EventId };

                string message = string.Empty;
                var notification = new { message = Message, title= MessageTitle };

                // Serialised by Json.NET, so tokens and text are escaped here and need no
                // JsonText. isApp is always true and priority is "high".
                message = JsonConvert.SerializeObject(new
                {
                    data = new { message = NotificationMessageObj, date = DateTime.Now, isApp = true },
                    notification = notification,
                    registration_ids = deviceId,
                    priority =  "high"
                }
                                                     );

                // Uses the UTF-8 byte count of the body as the content length.
                byte[] byteArray = Encoding.UTF8.GetBytes(message);
                tRequest.ContentLength = byteArray.Length;
                // The server key goes in Authorization and the sender id in a Sender header, each
                // in key=/id= form.
                tRequest.Headers.Add(string.Format("Authorization: key={0}", APIKey));
                tRequest.Headers.Add(string.Format("Sender: id={0}", senderId));
                tRequest.ContentLength = byteArray.Length;
                using (Stream dataStream = tRequest.GetRequestStream())
                {
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    // The response is read while the request stream is still inside its using
                    // block. A non-success status throws here, and the exception is logged and
                    // rethrown.
                    using (WebResponse tResponse = tRequest.GetResponse())
                    {
                        using (Stream dataStreamResponse = tResponse.GetResponseStream())
                        {
                            using (StreamReader tReader = new StreamReader(dataStreamResponse))
                            {
                                sResponseText = tReader.ReadToEnd();
                               string StatusCode = ((HttpWebResponse)tResponse).StatusCode.ToString();
                                // Appends "*" and the status enum name, for example "OK", so
                                // callers can split the status back off.
                                sResponseText = sResponseText + "*" + StatusCode;
                            }
                        }
                    }
                }

            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.ToString());
                throw;
            }
            return sResponseText;
        }
        /// <summary>
        /// InsertNotificationLog
        /// </summary>
        private async Task InsertNotificationLog(short OSTypeId, short EventId, long DocumentId,
            string MessageTitle, string Message, string APIResponse, string StatusCode,
            List<Notification> NotificationList, string NotificationTemplate, int NotificationGroup)

        {
            // Both buffers collect entries and are flushed to the data layer in chunks, then
            // cleared.
            StringBuilder SourceIdList = new StringBuilder();
            StringBuilder Msg = new StringBuilder();
            try
            {
                for (int i = 0; i < NotificationList.Count; i++)
                {
                    // SourceIdList gets "id," per entry. Msg gets the id, the first marker
                    // literal, the message and the second marker literal, so the data layer can
                    // split entries back apart.
                    SourceIdList.Append(Convert.ToString(NotificationList[i].SourceId) + ",");
                    Msg.Append(NotificationList[i].SourceId.ToString() + "MAPSTATEPARAMKEYONE" + NotificationList[i].SourceMessage + "MAPSTATEPARAMKEYTWO");
                    // Flushes after indexes 500, 1000, …, 3000. With 1200 entries the calls cover
                    // 0–500 (501 entries), 501–1000 (500) and, in the final call, 1001–1199 (199).
                    // Past index 3000 everything goes into the final call.
                    if (i == 500 || i == 1000 || i == 1500 || i == 2000 || i == 2500 || i == 3000)
                    {
                        // Each chunk uses the first entry's OrgId, SourceTypeId and UserId for the
                        // whole chunk.
                        await DataAccessObj.InsertNotificationLog(NotificationList[0].OrgId, OSTypeId, NotificationList[0].SourceTypeId, EventId,
                            DocumentId, MessageTitle, Message, APIResponse, StatusCode, NotificationList[0].UserId, SourceIdList.ToString(), NotificationTemplate, Msg.ToString(), NotificationGroup);
                        SourceIdList.Clear();
                        Msg.Clear();

                    }

                }
                // Always runs after the loop, even when the last flush left both buffers empty, as
                // with exactly 501 entries.
                await DataAccessObj.InsertNotificationLog(NotificationList[0].OrgId, OSTypeId, NotificationList[0].SourceTypeId, EventId,
                    DocumentId, MessageTitle, Message, APIResponse, StatusCode, NotificationList[0].UserId, SourceIdList.ToString(), NotificationTemplate, Msg.ToString(), NotificationGroup);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.ToString());
                throw;
            }
        }






        /// <summary>
        /// Used to post a notification to the ios notification Server using APNS
        /// </summary>
        /// <returns></returns>
        public async Task<int> SendNotificationAPNS(bool IsSendByAPI, int OrgId, string DeviceToken_, string alertmessage)
        {

            try
            {
                // Path and password come from the same source: per organisation for API sends,
                // general settings otherwise.
                string certificatePath = string.Empty;
                string certificatePassword = string.Empty;

                if (IsSendByAPI)
                {
                    certificatePath = System.IO.Path.Combine(helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Alert.iOSAppCertificatePath", 0));
                }
                else
                {
                    certificatePath = System.IO.Path.Combine(helperObj.GetUserConfigurationValue("Alert.iOSAppCertificatePath"));
                }

                if (IsSendByAPI)
                {
                    certificatePassword = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Alert.iOSAppCertificatePassword", 0);
                }
                else
                {
                    certificatePassword = helperObj.GetUserConfigurationValue("Alert.iOSAppCertificatePassword");
                }
                // "~/Cert/app.p12" becomes "<working directory>/wwwroot/Cert/app.p12", the same
                // rule as the PushSharp path.
                certificatePath = certificatePath.Replace("~", "");
                certificatePath = Directory.GetCurrentDirectory() + @"/wwwroot" + certificatePath;
                // The configured value is used as the URL prefix with the token appended directly
                // after it.
                var hostName = helperObj.GetUserConfigurationValue("Alert.HostNamePushNotificationAPNS");
                // The certificate is loaded from disk on every call, with its key in the machine
                // store.
                var certificate = new X509Certificate2(certificatePath, certificatePassword, X509KeyStorageFlags.MachineKeySet);



                var request = new HttpRequestMessage(HttpMethod.Post, hostName + DeviceToken_);
                // Asks for HTTP/2 on this request.
                request.Version = new Version(2, 0);
                // The topic is the text after the last '=' in the certificate Subject. A Subject
                // of "CN=Name, UID=a.b.c" gives "a.b.c".
                request.Headers.Add("apns-topic", certificate.Subject.Substring(certificate.Subject.LastIndexOf('=') + 1));
                // The JSON payload is sent as StringContent with its default text/plain UTF-8
                // content type.
                request.Content = new StringContent(alertmessage);

                HttpClientHandler clientHandler = new HttpClientHandler();
                // Manual mode sends only the certificates added to this handler.
                clientHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
                clientHandler.ClientCertificates.Add(certificate);

                // A new client and handler are created for every device post.
                var client = new HttpClient(clientHandler);
                var response = await client.SendAsync(request);

                // The body is read, but the result does not depend on it or on the status code.
                string responseBody = await response.Content.ReadAsStringAsync();


            }
            catch (Exception exception)
            {

                Serilog.Log.Error(exception, "-------Log started for Notification--------");
                Serilog.Log.Error(exception, exception.Message);
                throw;
            }

            // 1 for any request that completed without an exception. The iOS senders treat 1 as
            // success.
            return 1;

        }



        #endregion        



        #region Helper-Class

        /// <summary>
        /// Message object serialised into the FCM data part. MessageType 1 means no attachment
        /// files were found for the circular, and 2 means some were.
        /// </summary>
        public class NotificationMessage
        {
            public string Title;
            public string Message;
            public int MessageType;
            public short EventId;
        }

        #endregion



    }
}
