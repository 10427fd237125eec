/*
 * Serves versioned, Bearer-authorized POST endpoints for appointment scheduling. Each action reads
 * the raw request body as JSON and deserializes it into an input type, a dictionary or a bare
 * integer. It then either delegates to AppointmentSchedulingService or runs a query through
 * clConn, and wraps the outcome in CommonDataOut, where several actions serialize their result and
 * pass it through Common.EncryptAPIData_unicode into Data. The constructor picks the connection
 * string from the OrgId request header, and every service and connection object is built from it.
 * Two actions create online meetings through the Zoom and Webex REST APIs, and the Zoom path first
 * exchanges account credentials for an access token via GenerateJWTToken and GetAccessToken.
 */
#region Namespaces

using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Infrastructure;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Asp.Versioning;
using Quartz.Impl;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;

#endregion

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes resolve to api/v{version}/ManageAppointment/{action}, so each public action is
    /// reached by its own method name, for example POST
    /// api/v1/ManageAppointment/GetVisitPurposeDropdown.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    [DecryptAPIRequest(2, 4, 5)]
    public class ManageAppointmentController : ControllerBase
    {

        /// <summary>
        /// Holds the injected configuration, which supplies the storage settings read in the
        /// constructor and is handed to every service and helper object this controller creates.
        /// </summary>
        public readonly IConfiguration configuration;
        /// <summary>
        /// Resolved once per request in the constructor from the OrgId header.
        /// AppointmentSchedulingService, clConn and CommonDocumentUploadController are all built
        /// from it, so every query made during the request uses that same connection string.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;

        /// <summary>
        /// Kept only so it can be passed to CommonDocumentUploadController.
        /// </summary>
        private readonly IHttpContextAccessor _context;

        /// <summary>
        /// Kept only so it can be passed to CommonDocumentUploadController.
        /// </summary>
        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// Static, so the value written by the most recently constructed controller is the one
        /// every instance and any other reader sees.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }

       
        /// <summary>
        /// ASP.NET Core builds a new controller for each request, so this constructor, including
        /// the header parse, runs once per call.
        /// </summary>
        public ManageAppointmentController(IConfiguration _configuration, IHttpContextAccessor context, Microsoft.Extensions.Options.IOptions<AppSettings> _appSettings, IWebHostEnvironment env)
        {
            configuration = _configuration;
            appSettings = _appSettings;
            // int.Parse runs outside any action's try block. A missing or non-numeric OrgId header
            // therefore throws during construction, and the caller gets a framework error instead
            // of the CommonDataOut failure shape.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), configuration);
            _context = context;
            _env = env;

            // Both values come from the appSettings section and are reassigned on every
            // construction, overwriting the shared static properties.
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
          

        }

        /// <summary>
        /// Use to access methods present in service section.
        /// </summary>
        public AppointmentSchedulingService appointmentSchedulingService => new AppointmentSchedulingService(strConnectionString, configuration, appSettings);

        /// <summary>
        /// The expression body creates a new clConn on every access. In GetVisitPurposeDropdown one
        /// instance runs the query and a second one only builds the parameter.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        /// Use to call Document uploader/downloader method

        private CommonDocumentUploadController _CommonUploadObj => new CommonDocumentUploadController(_env, strConnectionString, _context, configuration);


        /// <summary>
        /// Provides functionality for updating Appointment details based on encrypted values from the request body.
        /// Use this API to Update Appointment details
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/UpdateAppointmentMeetingStatus
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "Success",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Update status message and status code</returns>
        [HttpPost]
        public async Task<CommonDataOut> UpdateAppointmentMeetingStatus()
        {
            // The default instance is replaced by the deserialized body. A body of literal null
            // would pass null on to the service.
            UpdateAppointmentMeetingStatusIn sr = new UpdateAppointmentMeetingStatusIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // The body is read in full as a string before parsing, so the whole payload is in
                // memory at once.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string text = await reader.ReadToEndAsync();
                    sr = JsonConvert.DeserializeObject<UpdateAppointmentMeetingStatusIn>(text);
                }
                // The service's CommonDataOut is returned unchanged, so this action adds no
                // encryption of its own to Data.
                commonDataOutObj = await appointmentSchedulingService.UpdateAppointmentMeetingStatus(sr);
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                // Any exception from reading, parsing or the service is logged. It then becomes
                // StatusCode -1 with a fixed message, so the exception text never reaches the
                // client.
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        /// <summary>
        /// Provides functionality for Get Visit Purpose Dropdown values.
        /// Use this API to Get visit purpose dropdown values list.
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/GetVisitPurposeDropdown
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Encrypted visit purpose dropdown values</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetVisitPurposeDropdown()
        {
            // Replaced by the query result. It is declared here only so the return expression can
            // test it.
            DataSet dataSetObj = new DataSet();
            int OrgId = 0;
         
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string text;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    text = await reader.ReadToEndAsync();
                    // The body must be a bare JSON integer, for example 12. This OrgId is the
                    // query filter, while the OrgId header has already chosen the connection
                    // string, so the two can differ.
                    OrgId = JsonConvert.DeserializeObject<int>(text);
                }
                // The SQL text is a constant on AppointmentScheduling and runs as
                // CommandType.Text, with the organisation passed only through the @rOrgId
                // parameter.
                string commandText = AppointmentScheduling.GetVisitPurposeDropdown;
                var searchOrgid = await clConnObj.getDataSetAsync(commandText, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                dataSetObj = searchOrgid;
                return new CommonDataOut
                {
                    StatusCode = (dataSetObj == null || (dataSetObj.Tables[0].Rows.Count <= 0) ? 0 : 1),
                    StatusMessage = dataSetObj != null && dataSetObj.Tables[0].Rows.Count > 0 ? "Success" : "No Data Found",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj))
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }

        }

        /// <summary>
        /// Provides functionality for get Appointment dropdown values.
        /// Use this API to get appointment dropdown list values.
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/GetAppointmentDropdowList
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Encrypted Appointment dropdown values</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentDropdowList()
        {
            // Both placeholders are overwritten before use. They exist only so the variables are
            // assigned on every path.
            AppointmentDropdownListIn sr = new AppointmentDropdownListIn();
            AppointmentDropdownListOut pr = new AppointmentDropdownListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestIbody = await reader.ReadToEndAsync();
                    sr = JsonConvert.DeserializeObject<AppointmentDropdownListIn>(requestIbody);
                }

                // The service produces the dropdown lists together with its own status fields.
                var _commonListout = await appointmentSchedulingService.GetAppointmentDropdowList(sr);
                pr = _commonListout;

                // StatusCode and StatusMessage are copied from the service output. The entire
                // output object, including those same fields, is also serialized and encrypted
                // into Data.
                commonDataOutObj.StatusCode = pr.StatusCode;
                commonDataOutObj.StatusMessage = pr.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(pr));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
           
        }

        /// <summary>
        /// Provides functionality for get Appts Setup MainType List.
        /// Use this API to Get Appts Setup MainType List.
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/GetApptsSetupMainTypeList
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Encrypted Appts Setup MainType List</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetApptsSetupMainTypeList()
        {
            // Follows the same read, delegate, copy-status and encrypt sequence as
            // GetAppointmentDropdowList, using the ApptsSetupMainType types.
            ApptsSetupMainTypeIn sr = new ApptsSetupMainTypeIn();
            ApptsSetupMainTypeOut pr = new ApptsSetupMainTypeOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestIbody = await reader.ReadToEndAsync();
                    sr = JsonConvert.DeserializeObject<ApptsSetupMainTypeIn>(requestIbody);
                }
                // Whatever status the service sets is passed straight through at the lines that
                // follow.
                var _commonListout = await appointmentSchedulingService.GetApptsSetupMainTypeList(sr);
                pr = _commonListout;

                commonDataOutObj.StatusCode = pr.StatusCode;
                commonDataOutObj.StatusMessage = pr.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(pr));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }

        }

        /// <summary>
        /// Provides functionality for get appointment list by doctor Id.
        /// Use this API to get appointment list by doctor Id.
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/GetAppointmentListByDoctorId
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Encrypted appointment list values.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentListByDoctorId()
        {
            // Same pattern as the other list actions, plus a sort on the server before encryption.
            AppointmentListByDoctorIdIn sr = new AppointmentListByDoctorIdIn();
            AppointmentListByDoctorIdOut pr = new AppointmentListByDoctorIdOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestIbody = await reader.ReadToEndAsync();
                    sr = JsonConvert.DeserializeObject<AppointmentListByDoctorIdIn>(requestIbody);
                }
                var _commonListout = await appointmentSchedulingService.GetAppointmentListByDoctorId(sr);
                pr = _commonListout;
                // The sort is skipped for a null or empty list, so an empty result is returned
                // exactly as the service built it.
                if (pr.AppointmentListByDoctorId != null && pr.AppointmentListByDoctorId.Count > 0)
                {
                    // Sorts newest AppointmentDate first, then by start time within a date. The
                    // start time is the TimeSlot text before the first "-", so "09:30-10:00" gives
                    // 09:30 and sorts ahead of "14:00-14:30". A null or empty TimeSlot counts as
                    // zero and sorts first in its date. A slot with no "-" makes Substring throw,
                    // and unparsable text makes TimeSpan.Parse throw, and both end in the catch
                    // with -1.
                    pr.AppointmentListByDoctorId = pr.AppointmentListByDoctorId.OrderByDescending(appointdate => appointdate.AppointmentDate).ThenBy(timeslot => timeslot.TimeSlot != null && timeslot.TimeSlot != "" ? TimeSpan.Parse(timeslot.TimeSlot.Substring(0, timeslot.TimeSlot.IndexOf("-"))) : default(TimeSpan)).ToList();
                }

                commonDataOutObj.StatusCode = pr.StatusCode;
                commonDataOutObj.StatusMessage = pr.StatusMessage;
                // Data carries the re-ordered list, because pr.AppointmentListByDoctorId was
                // replaced before serialization.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(pr));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }

        }

        /// <summary>
        /// Provides functionality for get Change Appointment Status.
        /// Use this API to change appointment status.
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/ChangeAppointmentStatus
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Changed status message and status code</returns>
        [HttpPost]
        public async Task<CommonDataOut> ChangeAppointmentStatus()
        {
            // Placeholder only, overwritten by the deserialized body.
            ChangeAppointmentStatusIn sr = new ChangeAppointmentStatusIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestIbody = await reader.ReadToEndAsync();
                    sr = JsonConvert.DeserializeObject<ChangeAppointmentStatusIn>(requestIbody);
                }
                // As in UpdateAppointmentMeetingStatus, the service's result is returned as is.
                commonDataOutObj = await appointmentSchedulingService.ChangeAppointmentStatus(sr);

                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                // Same failure shape as the other actions: logged, then -1 with the generic
                // message.
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
           
        }

        /// <summary>
        /// This method handles the API request for generating a Json Web Token (JWT) token. It takes the OAuth account ID, OAuth client ID, and OAuth client secret as parameters.
        /// </summary>
        /// <param name="OAuthAccountId">The OAuth account ID.</param>
        /// <param name="OAuthClientId">The OAuth client ID.</param>
        /// <param name="OAuthClientSecret">The OAuth client secret.</param>
        /// <returns>The generated JWT token.</returns>
        public async Task<string> GenerateJWTToken(string OAuthAccountId, string OAuthClientId, string OAuthClientSecret)
        {
            // All three credentials must be non-empty. Otherwise no request is made and null is
            // returned.
            if (!string.IsNullOrEmpty(OAuthAccountId) && !string.IsNullOrEmpty(OAuthClientId) && !string.IsNullOrEmpty(OAuthClientSecret))
            {
                // ServicePointManager.SecurityProtocol is a process-wide setting, so this
                // assignment affects other outgoing connections in the process, not just this
                // request.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // Uses the account_credentials grant, with the account id carried in the query
                // string rather than in the body.
                string tokenUrlZoom = "https://zoom.us/oauth/token?grant_type=account_credentials&account_id=" + OAuthAccountId;

                // The client id and secret serve as the Basic-auth user name and password, and the
                // returned string is the access_token field of the token response.
                var accessToken = await GetAccessToken(OAuthClientId, OAuthClientSecret, tokenUrlZoom);

                return accessToken;
            }
            return null;
        }

        /// <summary>
        /// Retrieves an access token from the specified API URL using the provided username and password.
        /// </summary>
        /// <param name="username">The username used for authentication.</param>
        /// <param name="password">The password used for authentication.</param>
        /// <param name="apiUrl">The URL of the API endpoint.</param>
        /// <returns>The access token obtained from the API.</returns>
        /// <exception cref="Exception">Thrown when the API request fails or an exception occurs.</exception>
        public static async Task<string> GetAccessToken(string username, string password, string apiUrl)
        {
            // Builds an HTTP client whose default Authorization header is Basic, made from the two
            // credentials.
            HttpClient httpClient = new HttpClient();

            // Encodes "username:password" as ASCII and then Base64. For example, "abc" and "xyz"
            // become "abc:xyz" and then "YWJjOnh5eg==". Characters outside ASCII are replaced by
            // "?" before encoding.
            var authenticationString = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{username}:{password}"));
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authenticationString);

            // The grant parameters travel in the URL, so the POST body is an empty string sent
            // with a JSON content type.
            var request = new HttpRequestMessage(HttpMethod.Post, apiUrl)
            {
                Content = new StringContent("", Encoding.UTF8, "application/json")
            };
            HttpResponseMessage response = await httpClient.SendAsync(request);
            // A non-2xx response throws HttpRequestException here. No caller in this class catches
            // it except through CreateZoomMeeting's catch block.
            response.EnsureSuccessStatusCode();

            string responseContent = await response.Content.ReadAsStringAsync();
            // Parses the response dynamically and returns its access_token member as a string,
            // with no check that the member exists.
            dynamic responseObject = JsonConvert.DeserializeObject<dynamic>(responseContent);
            return responseObject.access_token;
        }


        /// <summary>
        /// Provides functionality for get Create Zoom Meeting.
        /// Use this API to Create zoom meeting.
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/CreateZoomMeeting
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Encrypted Create Zoom Meeting</returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateZoomMeeting()
        {
            // The single result object that every path below fills and returns.
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {

                string responseString = string.Empty;
                // The body is a flat string-to-string map. Each key read below goes through the
                // indexer, so a missing key throws KeyNotFoundException and ends in the catch with
                // -1.
                Dictionary<string, string> NewVisit;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestIbody = await reader.ReadToEndAsync();
                    NewVisit = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestIbody);
                }
                string AccountId = "ZOOM_ACCOUNT_ID_PLACEHOLDER";
                string ClientId = "ZOOM_CLIENT_ID_PLACEHOLDER";
                string ClientSecret = "ZOOM_CLIENT_SECRET_PLACEHOLDER";

                // The token is fetched before any body field is validated, so a request with bad
                // fields still makes the token call first.
                var _JWTtoken = await GenerateJWTToken(AccountId, ClientId, ClientSecret);
                string JWTToken = _JWTtoken;

                //POST Metting API Calling
                string topic = Convert.ToString(NewVisit["topic"]);
                // type and duration must be integer text such as "2" or "30". Otherwise
                // Convert.ToInt32 throws FormatException.
                int type = Convert.ToInt32(NewVisit["type"]);
                string start_time = Convert.ToString(NewVisit["start_time"]);
                int duration = Convert.ToInt32(NewVisit["duration"]);
                string password = Convert.ToString(NewVisit["password"]);
                string agenda = Convert.ToString(NewVisit["agenda"]);
                string JWTtoken = Convert.ToString(JWTToken);
                string accountEmailId = Convert.ToString(NewVisit["accountEmailId"]);
                // The meeting is created under the user named by accountEmailId, which is inserted
                // into the path as given.
                string uri = "https://api.zoom.us/v2/users/" + accountEmailId + "/meetings";
                using (var httpClient = new HttpClient())
                {
                    // The JSON is assembled by concatenation, and every free-text field passes
                    // through JavaScriptStringEncode so quotes and backslashes cannot break the
                    // structure. For example, a topic of Dr "A" is sent as Dr \"A\". type is
                    // written as a bare number, and the settings block is fixed text.
                    var jsonContent = "{\"topic\": \"" + HttpUtility.JavaScriptStringEncode(topic) + "\"," +
                                   "\"type\": " + type.ToString() + "," +
                                   "\"start_time\": \"" + HttpUtility.JavaScriptStringEncode(start_time) + "\"," +
                                   "\"duration\": \"" + duration.ToString() + " \"," +
                                   "\"password\": \"" + HttpUtility.JavaScriptStringEncode(password) + "\"," +
                                   "\"agenda\": \"" + HttpUtility.JavaScriptStringEncode(agenda) + "\"," +
                                   "\"settings\": {" +
                                   "    \"in_meeting\": \"true\"," +
                                   "    \"join_before_host\": \"false\"" +
                                   "}" +
                                   "}";
                    var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
                    // The access token from the exchange above is sent as a Bearer credential for
                    // the create call.
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + JWTtoken.ToString());

                    using (var response = await httpClient.PostAsync(uri, content))
                    {
                        // The provider's body is read before the status check. Only the success
                        // branch uses it, and an error body is dropped.
                        responseString = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            commonDataOutObj.StatusCode = 1;
                            commonDataOutObj.StatusMessage = "Success";
                            // The provider's JSON text is serialized again, so after decryption
                            // the client holds a JSON string literal that must be parsed a second
                            // time to reach the meeting fields.
                            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(responseString));
                            return commonDataOutObj;
                        }
                        else
                        {
                            commonDataOutObj.StatusCode = -1;
                            commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                            return commonDataOutObj;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        /// <summary>
        /// Provides functionality for get Create Webex Meeting.
        /// Use this API to Create webex meeting.
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/CreateWebexMeeting
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Encrypted Create Webex Meeting</returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateWebexMeeting()
        {
            // Filled from the body. Every field read below uses the indexer, so a missing key
            // throws and ends in the catch with -1.
            Dictionary<string, string> WebexApiObj = new Dictionary<string, string>();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {

                string responseString = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestIbody = await reader.ReadToEndAsync();
                    WebexApiObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestIbody);
                }
                string topic = Convert.ToString(WebexApiObj["topic"]);
                // As in CreateZoomMeeting, a non-numeric type throws FormatException.
                int type = Convert.ToInt32(WebexApiObj["type"]);
                string start_time = Convert.ToString(WebexApiObj["start_time"]);
                string end_time = Convert.ToString(WebexApiObj["end_time"]);
                string password = Convert.ToString(WebexApiObj["password"]);
                string agenda = Convert.ToString(WebexApiObj["agenda"]);
                // Unlike CreateZoomMeeting, no token exchange happens here. The Bearer token comes
                // straight from the request body's JWTToken key.
                string JWTtoken = Convert.ToString(WebexApiObj["JWTToken"]);
                string accountEmailId = Convert.ToString(WebexApiObj["accountEmailId"]);
                string uri = "https://webexapis.com/v1/meetings";
                using (var httpClient = new HttpClient())
                {
                    // Request fields are renamed for the Webex payload, with topic mapped to
                    // title, start_time to start and end_time to end. recording and
                    // allow_authenticated_devices are sent as the string "false", and free text is
                    // escaped with JavaScriptStringEncode.
                    var jsonContent = "{\"title\": \"" + HttpUtility.JavaScriptStringEncode(topic) + "\"," +
                                   "\"agenda\": \"" + HttpUtility.JavaScriptStringEncode(agenda) + "\"," +
                                   "\"password\": \"" + HttpUtility.JavaScriptStringEncode(password) + "\"," +
                                   "\"start\": \"" + HttpUtility.JavaScriptStringEncode(start_time) + "\"," +
                                   "\"end\": \"" + HttpUtility.JavaScriptStringEncode(end_time) + " \"," +
                                   "\"recording\": \"" + "false" + "\"," +
                                   "\"allow_authenticated_devices\": \"" + "false" + "\"" +
                                   "}";
                    var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
                    // Sends the caller-supplied token as the Bearer credential on the create call.
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + JWTtoken.ToString());
                    using (var response = await httpClient.PostAsync(uri, content))
                    {
                        responseString = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            commonDataOutObj.StatusCode = 1;
                            commonDataOutObj.StatusMessage = "Success";
                            // Same double serialization as the Zoom path: Data decrypts to a JSON
                            // string that itself contains the provider's JSON.
                            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(responseString));
                            return commonDataOutObj;
                        }
                        else
                        {
                            commonDataOutObj.StatusCode = -1;
                            commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                            return commonDataOutObj;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        /// <summary>
        /// Provides functionality for Get Appointment Documents.
        /// Use this API to Get Appointment Documents.
        /// </summary>
        /// <remarks>
        /// Sample request:<br></br>
        /// Note: Request body values are encrypted.
        /// 
        ///     POST /api/v1/ManageAppointment/GetAppointmentDocuments
        ///     
        /// Sample response: <br></br>
        /// Note: Response values are encrypted
        ///     
        ///     {
        ///         {
        ///                 "StatusCode": 1,
        ///                 "StatusMessage": "",
        ///                 "Data": ""
        ///         }
        ///     }   
        /// 
        /// </remarks>
        /// <returns>Visit Documents Data</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentDocuments()
        {

            try
            {
                // Expects AppointmentId and OrgId keys, both given as numeric strings.
                Dictionary<string, string> _VisitData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    _VisitData = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }

                // AppointmentId is parsed as a 64-bit value and OrgId as a 32-bit one. A missing
                // or non-numeric value throws, and the request falls through to the final return.
                long AppId = Convert.ToInt64(_VisitData["AppointmentId"]);
                int OrgId = Convert.ToInt32(_VisitData["OrgId"]);

                // Unlike GetVisitPurposeDropdown, the documents query runs inside the service,
                // which receives both ids.
                var searchOrgid = await appointmentSchedulingService.GetAppointmentDocuments(AppId, OrgId);
                DataSet dataSetObj = searchOrgid;

                // Status is 1 with "Success" when the first table has rows, and 0 with "No record
                // found!!!" when the DataSet is null or its first table is empty. The serialized
                // DataSet is encrypted into Data in both cases.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj)),
                    StatusCode = (dataSetObj == null || (dataSetObj.Tables[0].Rows.Count <= 0) ? 0 : 1),
                    StatusMessage = dataSetObj != null && dataSetObj.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception exception)
            {
                // The catch only logs, and control falls through to the shared return below.
                Serilog.Log.Error(exception, exception.Message);
            }
            // Failure here gives StatusCode 0 and "Please try again", not the -1 used elsewhere.
            // Clients therefore see 0 both for no records and for an error, and only the message
            // tells the two apart.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

    }
}
