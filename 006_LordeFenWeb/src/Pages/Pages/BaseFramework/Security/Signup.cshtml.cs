/*
 * Runs a sign-up flow in which a one-time code is issued for an employee code, sent by SMS, email
 * or both, checked, and then a username and password are saved. OnGet picks the organization's
 * connection string and OTP channel, reads the database version label and finds a background
 * image. Each POST handler reads a raw JSON body through dynamic JObject access, copies its fields
 * into the bound properties, validates them, calls the RegisterUsers service through a private
 * wrapper and answers with JSON holding a type flag and a message. The send and resend handlers
 * both end in SendOTPOn, which fills the event 35 alert templates with the code and dispatches it.
 * A new page model serves each request, so the client sends the employee code and organization id
 * again with every call.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using System.Net.Http;
using System.IO;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.UtilityBE;
using System.Collections.Generic;
using LordeFen.Infrastructure.Component.AlertDA;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class SignupModel : PageModel
    {
        /// <summary>
        /// Returned when the strong-password pattern in ValidatePassword rejects a password.
        /// </summary>
        private const string StrongPasswordMessage = "Password does not meet the password policy.";
        /// <summary>
        /// Connection options read by every service wrapper below; OnGet may replace them with an
        /// organization-specific string, but only on that request's instance.
        /// </summary>
        IOptions<ConnectionStrings> strConnectionString;
        [BindProperty]
        public string UserName { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string UserPassword { get; set; }

        [BindProperty]
        public string ConfirmUserPassword { get; set; }
        [BindProperty]
        public string MobileNumber { get; set; }
        /// <summary>
        /// Destination text built in SendOTPOn and returned in its replies.
        /// </summary>
        [BindProperty]
        public string sentAddress { get; set; }
        [BindProperty]
        public string EmailId { get; set; }
        /// <summary>
        /// OTP channel: 1 sends by SMS, 2 by email, 3 by both. OnGet derives it from configuration
        /// and the POST handlers take it from the request body.
        /// </summary>
        [BindProperty]
        public int SendSingupOTPOn { get; set; }
        /// <summary>
        /// Organization id passed to the registration service calls and echoed in every reply so
        /// the client can send it back.
        /// </summary>
        [BindProperty]
        public int DefaultOrgId { get; set; }

        /// <summary>
        /// Organization id used for the alert template lookup in SendOTPOn.
        /// </summary>
        [BindProperty]
        public int OrgId { get; set; }
        readonly IConfiguration configuration;
        /// <summary>
        /// Copied from Startup's static value when the page model is constructed.
        /// </summary>
        public readonly bool AllowMoreSessions = Startup.AllowMoreSessions;
        /// <summary>
        /// Code typed by the user, taken from the validation request and echoed in its replies.
        /// </summary>
        [BindProperty]
        public string txtOTP { get; set; }
        [BindProperty]
        public int hdnOTP { get; set; }
        /// <summary>
        /// Last validation or error text; the handlers copy it into their JSON replies.
        /// </summary>
        public string Message { get; private set; } = "";

        internal string hashedPassword = string.Empty;
        public IOptions<AppSettings> _appSettings;
        public IWebHostEnvironment _environment;
        /// <summary>
        /// ASP.NET Core creates a new SignupModel for each request, so values assigned in one
        /// handler do not carry into the next request.
        /// </summary>
        public SignupModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration iConfig, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment env, IHttpContextAccessor accessor, IOptions<AppSettings> appSettings, IWebHostEnvironment environment)
        {
            strConnectionString = _strConnectionString;
            configuration = iConfig;
            _appSettings = appSettings;
            _environment = environment;
        }
        /// <summary>
        /// Each of these accessors builds a new object on every read, bound to whatever
        /// strConnectionString holds at that moment.
        /// </summary>
        public clConn clOnnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Sevice Component
        /// </summary>
        private RegisterUsers _signupDB
        {
            get
            {
                return new RegisterUsers(strConnectionString, configuration);
            }
        }

        /// <summary>
        /// Sender for SMS and email alerts, also given the app settings options.
        /// </summary>
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient
        {
            get
            {
                return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, configuration, _appSettings);
            }
        }

        /// <summary>
        /// Data access for alert event templates, used by SendOTPOn.
        /// </summary>
        private AlertDB AlertServiceClient
        {
            get
            {
                return new AlertDB(strConnectionString);
            }
        }

        /// <summary>
        /// Prepares the sign-up page by resolving the organization, its OTP channel, the version
        /// label and the background image; any exception is logged and rethrown.
        /// </summary>
        public void OnGet(int? OrgId)
        {
            try
            {
                // With an OrgId in the query, the connection string comes from the configuration
                // key ConnectionStrings:{OrgId}, e.g. OrgId 7 reads ConnectionStrings:7; a missing
                // key leaves DefaultConnection null.
                if (OrgId != null)
                {
                    ConnectionStrings connectionStrings = new ConnectionStrings();
                    connectionStrings.DefaultConnection = configuration["ConnectionStrings:" + OrgId + ""];
                    strConnectionString = Options.Create<ConnectionStrings>(connectionStrings);
                }
                else
                {
                    // Without one, the parameter takes Startup's default organization and the
                    // LoginURL cookie is overwritten with an empty value using the app's cookie
                    // options.
                    OrgId = Startup.OrgId;
                    Response.Cookies.Append("LoginURL", "", Startup.AppCookieOptions);
                }
                // Only the OrgId parameter is resolved here; the bound OrgId property is left as
                // it is and DefaultOrgId carries the value to the page.
                this.DefaultOrgId = int.Parse(OrgId.ToString());
                Helper helper = new Helper(strConnectionString);
                // The Security.SetLoginOTPAlertType setting is compared case-insensitively: "sms"
                // gives 1, "Mail" gives 2, and any other text gives 3.
                var keyValue = helper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.SetLoginOTPAlertType", 0).ToString();
                if (keyValue.ToUpper() == "SMS")
                    SendSingupOTPOn = 1;
                else if (keyValue.ToUpper() == "MAIL")
                    SendSingupOTPOn = 2;
                else
                    SendSingupOTPOn = 3;
                // Dapper's ExecuteScalar reads the first column of the first row; with no row it
                // returns null, so ToString throws and the catch logs and rethrows it.
                using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (con.State == ConnectionState.Closed)
                        con.Open();
                    string SQl = "Select VersionNumber from sSystem.tDatabaseInfo WITH (NOLOCK)";
                    string VersionNo = Dapper.SqlMapper.ExecuteScalar(con, SQl).ToString();
                    if (!string.IsNullOrEmpty(VersionNo))
                    {
                        this.ViewData["VersionLabel"] = " | Version Number : " + VersionNo;
                    }
                }
                // Runs last, so a failure above skips it; it handles its own errors.
                this.GetBackGroundImage();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

        }
        /// <summary>
        /// Issues a new code or, when IsResend is true, a resend, then delivers it through
        /// SendOTPOn. Fields are read with int.Parse on JValue.Value, so DefaultOrgId and
        /// SendSingupOTPOn must arrive as JSON strings such as "3"; a JSON number or a missing
        /// field throws at run time and yields the generic error reply.
        /// </summary>
        public async Task<JsonResult> OnPostSendOTP([FromBody] object str)
        {
            try
            {
                dynamic dyn = JObject.Parse(str.ToString());
                // Both organization ids take the same request value: DefaultOrgId for the service
                // call, OrgId for the template lookup.
                DefaultOrgId = int.Parse(dyn.DefaultOrgId.Value);
                OrgId = int.Parse(dyn.DefaultOrgId.Value);
                bool IsResend = false;
                EmployeeCode = dyn.EmployeeCode.Value;
                IsResend = Convert.ToBoolean(dyn.IsResend.Value);
                // Validation replies here use the string "0" as type, while the replies from
                // SendOTPOn and the catch path use the number 0.
                if (String.IsNullOrEmpty(EmployeeCode))
                {
                    Message = "Please Enter Employee Code";
                    ViewData["ErrorLabel"] = "Please Enter Employee Code";
                    var json = new { type = "0", message = Message };
                    return new JsonResult(json);
                }
                // Each channel requires its own address: 1 needs MobileNumber, 2 needs EmailId, 3
                // needs both. Fields of a channel not chosen are not read and stay null; any other
                // channel value skips the checks and goes straight to the service call.
                SendSingupOTPOn = int.Parse(dyn.SendSingupOTPOn.Value);
                if (SendSingupOTPOn == 1)
                {
                    MobileNumber = dyn.MobileNumber.Value;

                    if (String.IsNullOrEmpty(MobileNumber))
                    {
                        Message = "Please Enter Mobile Number";
                        ViewData["ErrorLabel"] = "Please Enter Mobile Number";
                        var json = new { type = "0", message = Message };
                        return new JsonResult(json);
                    }
                }
                else if (SendSingupOTPOn == 2)
                {
                    EmailId = dyn.EmailId.Value;

                    if (String.IsNullOrEmpty(EmailId))
                    {
                        Message = "Please Enter EmailId";
                        ViewData["ErrorLabel"] = "Please Enter EmailId";
                        var json = new { type = "0", message = Message };
                        return new JsonResult(json);
                    }
                }
                else if (SendSingupOTPOn == 3)
                {
                    MobileNumber = dyn.MobileNumber.Value;
                    EmailId = dyn.EmailId.Value;
                    if (String.IsNullOrEmpty(MobileNumber))
                    {
                        Message = "Please Enter Mobile Number";
                        ViewData["ErrorLabel"] = "Please Enter Mobile Number";
                        var json = new { type = "0", message = Message };
                        return new JsonResult(json);
                    }
                    if (String.IsNullOrEmpty(EmailId))
                    {
                        Message = "Please Enter EmailId";
                        ViewData["ErrorLabel"] = "Please Enter EmailId";
                        var json = new { type = "0", message = Message };
                        return new JsonResult(json);
                    }
                }
                // Both service calls return a status code, a message and the generated code in
                // MobileOTP; the status is passed on as text so SendOTPOn can compare it with "1"
                // and "2".
                var dd = (!IsResend) ? await GetOTP() : await ResendCode();
                var StatusC = dd.StatusCode.ToString();
                var StatusM = dd.StatusMessage;
                var OTP = (dd.MobileOTP);
                JsonResult jj = await SendOTPOn(StatusC, StatusM, OTP);
                
                return jj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, since every path in the try returns.
            var json1 = new { type = 0, message = "Some Error Occured, Please try Again", employeecode = EmployeeCode, mobilenumber = MobileNumber, emailId = EmailId, sentAddress = sentAddress, orgid = DefaultOrgId };
            return new JsonResult(json1);
        }

        /// <summary>
        /// Builds the registration request from the bound properties with CreatedUserId fixed at 1.
        /// Exceptions are logged and rethrown so the calling handler's catch produces the JSON
        /// error reply.
        /// </summary>
        private async Task<RegisterNewUserOut> GetOTP()
        {
            RegisterNewUserOut objSignup = new RegisterNewUserOut();
            try
            {
                RegisterUser objUser = new RegisterUser();
                objUser.EmployeeCode = EmployeeCode;
                objUser.MobileNumber = MobileNumber;
                objUser.EmailId = EmailId;
                objUser.SendSingupOTPOn = SendSingupOTPOn;
                objUser.OrgId = DefaultOrgId;
                objUser.CreatedUserId = 1;

                objSignup = await _signupDB.RegisterUser(objUser);
            }
            catch (Exception ex)
            {
                Message = "Error On Loading";
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return objSignup;
        }
        /// <summary>
        /// Sends the employee code, entered code and organization to ValidateOTPDetails, with the
        /// same log-and-rethrow handling as GetOTP.
        /// </summary>
        private async Task<ValidateOTPOut> VerifyOTP()
        {
            ValidateOTPOut objValidateOTP = new ValidateOTPOut();
            try
            {
                RegisterUser objUser = new RegisterUser();
                objUser.EmployeeCode = EmployeeCode;
                objUser.OTP = txtOTP;
                objUser.OrgId = DefaultOrgId;
                objUser.CreatedUserId = 1;

                objValidateOTP = await _signupDB.ValidateOTPDetails(objUser);
            }
            catch (Exception ex)
            {
                Message = "Error On Loading";
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return objValidateOTP;
        }
        /// <summary>
        /// Checks a code entered by the user. Only status "1" and "2" produce specific replies; any
        /// other status code falls out of the try to the generic error reply.
        /// </summary>
        public async Task<JsonResult> OnPostValidateOTPDetails([FromBody] object str)
        {
            try
            {
                dynamic dyn = JObject.Parse(str.ToString());
                EmployeeCode = (dyn.EmployeeCode.Value);
                txtOTP = (dyn.txtOTP.Value);
                DefaultOrgId = int.Parse(dyn.DefaultOrgId.Value);

                if (String.IsNullOrEmpty(EmployeeCode))
                {
                    Message = "Please Enter Employee Code";
                    ViewData["ErrorLabel"] = "Please Enter Employee Code";
                    var json = new { type = "0", message = Message };
                    return new JsonResult(json);
                }
                if (String.IsNullOrEmpty(txtOTP))
                {
                    Message = "Please Enter OTP";
                    ViewData["ErrorLabel"] = "Please Enter OTP";
                    var json = new { type = "0", message = Message };
                    return new JsonResult(json);
                }
                var dd = await VerifyOTP();
                var StatusC = dd.StatusCode.ToString();
                var StatusM = dd.StatusMessage;
                // Status 1 answers type 1 with a fixed message text rather than the service
                // message, and echoes the entered code back.
                if (StatusC == "1")
                {
                    var json = new { type = 1, message = "OTP is sent to your Mobile Number", employeecode = EmployeeCode, otp = txtOTP, orgid = DefaultOrgId };
                    return new JsonResult(json);

                }
                else if (StatusC == "2")
                {
                    // Status 2 answers type 0 with the service's own message.
                    var json = new { type = 0, message = StatusM, employeecode = EmployeeCode, otp = txtOTP, orgid = DefaultOrgId };
                    return new JsonResult(json);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            var json1 = new { type = 0, message = "Some Error Occured, Please try Again", employeecode = EmployeeCode, otp = txtOTP, orgid = DefaultOrgId };
            return new JsonResult(json1);
        }

        /// <summary>
        /// Looks up configuration for the employee code alone; no organization id is passed to the
        /// service.
        /// </summary>
        private async Task<ConfigurationOut> GetConfigurationValue()
        {
            ConfigurationOut objSignup = new ConfigurationOut();
            try
            {
                RegisterUser objUser = new RegisterUser();
                objUser.EmployeeCode = EmployeeCode;

                objSignup = await _signupDB.GetConfigurationValue(objUser);
            }
            catch (Exception ex)
            {
                Message = "Error On Loading";
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return objSignup;
        }
        /// <summary>
        /// Returns the service's status directly as type, so status 1 gives type 1 and status 0
        /// gives type 0, together with the username the service found. Convert.ToInt32 throws on
        /// non-numeric status text, which ends in the generic reply.
        /// </summary>
        public async Task<JsonResult> OnPostGetConfigurationValue([FromBody] object str)
        {
            try
            {
                dynamic dyn = JObject.Parse(str.ToString());
                EmployeeCode = (dyn.EmployeeCode.Value);

                if (string.IsNullOrEmpty(EmployeeCode))
                {
                    Message = "Please Enter Employee Code";
                    ViewData["ErrorLabel"] = "Please Enter Employee Code";
                    var json = new { type = 0, message = Message };
                    return new JsonResult(json);
                }
                var dd = await GetConfigurationValue();
                var StatusC = Convert.ToInt32(dd.StatusCode.ToString());
                var StatusM = dd.StatusMessage;
                var Uname = dd.Username;
                UserName = Uname;
                var json1 = new { type = StatusC, message = StatusM, employeecode = EmployeeCode, username = UserName };
                return new JsonResult(json1);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            var json2 = new { type = 0, message = "Some Error Occured, Please try Again", employeecode = EmployeeCode, username = UserName };
            return new JsonResult(json2);
        }
        /// <summary>
        /// Asks the service to resend a code for the employee code and organization only; the
        /// mobile number and email are not sent to the service and are used afterwards by
        /// SendOTPOn.
        /// </summary>
        private async Task<RegisterNewUserOut> ResendCode()
        {
            RegisterNewUserOut objSignup = new RegisterNewUserOut();
            try
            {
                RegisterUser objUser = new RegisterUser();
                objUser.EmployeeCode = EmployeeCode;
                objUser.OrgId = DefaultOrgId;
                objUser.CreatedUserId = 1;
                objSignup = await _signupDB.ResendCode(objUser);
            }
            catch (Exception ex)
            {
                Message = "Error On Loading";
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return objSignup;
        }
        /// <summary>
        /// Unlike OnPostSendOTP, MobileNumber and EmailId are read with ?. so missing fields become
        /// null instead of throwing, and no per-channel address check runs before SendOTPOn.
        /// </summary>
        public async Task<JsonResult> OnPostResendCode([FromBody] object str)
        {
            try
            {
                dynamic dyn = JObject.Parse(str.ToString());
                EmployeeCode = (dyn.EmployeeCode.Value);
                DefaultOrgId = int.Parse(dyn.DefaultOrgId.Value);
                OrgId = DefaultOrgId;
                SendSingupOTPOn = int.Parse(dyn.SendSingupOTPOn.Value);
                MobileNumber = dyn.MobileNumber?.Value;
                EmailId = dyn.EmailId?.Value;
                if (String.IsNullOrEmpty(EmployeeCode))
                {
                    Message = "Please Enter Employee Code";
                    ViewData["ErrorLabel"] = "Please Enter Employee Code";
                    var json = new { type = "0", message = Message };
                    return new JsonResult(json);
                }
                var dd = await ResendCode();
                var StatusC = dd.StatusCode.ToString();
                var StatusM = dd.StatusMessage;
                var OTP = (dd.MobileOTP);
                JsonResult jj = await SendOTPOn(StatusC, StatusM, OTP);
                
                return jj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            var json1 = new { type = 0, message = "Some Error Occured, Please try Again", employeecode = EmployeeCode, otp = txtOTP, orgid = DefaultOrgId };
            return new JsonResult(json1);
        }

        /// <summary>
        /// Saves the chosen username and password for the employee code and organization, with the
        /// log-and-rethrow handling of GetOTP.
        /// </summary>
        private async Task<SaveUserDetailOut> Signup()
        {
            SaveUserDetailOut objSignup = new SaveUserDetailOut();
            try
            {
                RegisterUser objUser = new RegisterUser();
                objUser.Username = UserName;
                objUser.Password = UserPassword;
                objUser.EmployeeCode = EmployeeCode;
                objUser.OrgId = DefaultOrgId;
                objSignup = await _signupDB.SaveUserDetail(objUser);
            }
            catch (Exception ex)
            {
                Message = "Error On Loading";
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return objSignup;
        }
        /// <summary>
        /// Final sign-up step. Checks run in order: employee code, username, password, then the
        /// strong-password rules when enabled; the first failure returns a type "0" reply.
        /// </summary>
        public async Task<JsonResult> OnPostSignUp([FromBody] object str)
        {
            try
            {
                dynamic dyn = JObject.Parse(str.ToString());
                UserName = (dyn.UserName.Value);
                UserPassword = (dyn.UserPassword.Value);
                EmployeeCode = (dyn.EmployeeCode.Value);
                DefaultOrgId = int.Parse(dyn.DefaultOrgId.Value);

                if (String.IsNullOrEmpty(EmployeeCode))
                {
                    Message = "Please Enter Employee Code";
                    ViewData["ErrorLabel"] = "Please Enter Employee Code";
                    var json = new { type = "0", message = Message };
                    return new JsonResult(json);
                }
                // A JSON null for UserName or UserPassword leaves the property null, so ToString
                // throws before this message is reached and the reply is the generic error.
                if (String.IsNullOrEmpty(UserName.ToString()))
                {
                    Message = "Please Enter User Name";
                    ViewData["ErrorLabel"] = "Please Enter User Name";
                    var json = new { type = "0", message = Message };
                    return new JsonResult(json);
                }

                if (String.IsNullOrEmpty(UserPassword.ToString()))
                {
                    Message = "Please Enter Password";
                    ViewData["ErrorLabel"] = "Please Enter Password";
                    var json = new { type = "0", message = Message };
                    return new JsonResult(json);
                }
                if (!String.IsNullOrEmpty(UserPassword.ToString()))
                {
                    var helper = new Helper(strConnectionString);
                    // bool.Parse accepts only true or false in any case; any other setting value
                    // throws and ends in the generic error reply.
                    var strongpasswordrequired = bool.Parse(helper.GetUserConfigurationValueDirect(DefaultOrgId, Convert.ToInt64(0), "Security.IsEnableStrongPassword", 0));
                    if (strongpasswordrequired == true)
                    {
                        // The comparison ignores case, so UserName "Admin" with password "ADMIN"
                        // is refused.
                        if (UserPassword.ToUpper() == UserName.ToUpper())
                        {
                            Message = "Username and Password should not be same";
                            ViewData["ErrorLabel"] = Message;
                            var json2 = new { type = "0", message = Message };
                            return new JsonResult(json2);
                        }

                        bool validpassword = await ValidatePassword(UserPassword);
                        if (!validpassword)
                        {
                            Message = StrongPasswordMessage;
                            ViewData["ErrorLabel"] = StrongPasswordMessage;
                            var json = new { type = "0", message = Message };
                            return new JsonResult(json);
                        }
                    }
                }
                var dd = await Signup();
                var StatusC = dd.StatusCode.ToString();
                var StatusM = dd.StatusMessage;
                // Status 1 is success and -1 a refusal carrying the service's message; any other
                // status reaches the generic error reply.
                if (StatusC == "1")
                {
                    var json = new { type = 1, message = StatusM, employeecode = EmployeeCode, username = UserName, orgid = DefaultOrgId };
                    return new JsonResult(json);

                }
                else if (StatusC == "-1")
                {
                    var json = new { type = 0, message = StatusM, employeecode = EmployeeCode, username = UserName, orgid = DefaultOrgId };
                    return new JsonResult(json);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            var json1 = new { type = 0, message = "Some Error Occured, Please try Again", employeecode = EmployeeCode, username = UserName, orgid = DefaultOrgId };
            return new JsonResult(json1);
        }

        /// <summary>
        /// Delivers a code after a send or resend. It goes on only for status "1" or "2", builds
        /// text naming where the code went, fills the event 35 templates with the code, sends by
        /// the channel in SendSingupOTPOn and maps the two send results to one JSON reply. Every
        /// reply echoes the request's addresses and organization id.
        /// </summary>
        public async Task<JsonResult> SendOTPOn(string StatusC, string StatusM, string OTP)
        {
            try
            {
                if (StatusC == "1" || StatusC == "2")
                {
                    // For example, mobile M and email E give " M and E to verify mobile number and
                    // emailid"; with neither set, sentAddress stays as it was.
                    if (!string.IsNullOrEmpty(MobileNumber) && !string.IsNullOrEmpty(EmailId))
                    {
                        sentAddress = " " + MobileNumber + " and " + EmailId + " to verify mobile number and emailid";
                    }
                    else if (!string.IsNullOrEmpty(EmailId))
                    {
                        sentAddress = " " + EmailId + " to verify emailid";
                    }
                    else if (!string.IsNullOrEmpty(MobileNumber))
                    {
                        sentAddress = " " + MobileNumber + " to verify mobile number";
                    }
                    // Two tables with identical columns, one per template; each row carries both
                    // addresses whichever channel is used.
                    DataTable nDt = new DataTable();
                    nDt.Columns.Add("MobileNo", typeof(string));
                    nDt.Columns.Add("EmailId", typeof(string));
                    nDt.Columns.Add("MsgText", typeof(string));
                    nDt.Columns.Add("Subject", typeof(string));
                    DataTable nDt1 = new DataTable();
                    nDt1.Columns.Add("MobileNo", typeof(string));
                    nDt1.Columns.Add("EmailId", typeof(string));
                    nDt1.Columns.Add("MsgText", typeof(string));
                    nDt1.Columns.Add("Subject", typeof(string));
                    string sEmailId = string.Empty;
                    string sMobileNumber = string.Empty;

                    // Null addresses become empty strings in the rows.
                    if (!string.IsNullOrEmpty(EmailId))
                    {
                        sEmailId = EmailId;
                    }
                    if (!string.IsNullOrEmpty(MobileNumber))
                    {
                        sMobileNumber = MobileNumber;
                    }


                    EventTemplate EventTemplateData = new EventTemplate();
                    EventTemplateData.OrgId = OrgId;
                    EventTemplateData.EventId = 35;
                    // The template lookup runs on a thread-pool thread that blocks on its Result;
                    // a null or empty list gives the "Template is not set" reply.
                    List<EventTemplate> dsEventTemplate = await Task.Run(() => { return AlertServiceClient.CheckEventTemplate(EventTemplateData).Result; });
                    if (dsEventTemplate != null && dsEventTemplate.Count > 0)
                    {
                        // The AlertModeId 1 template goes into nDt and dsNew, which is passed to
                        // SendEmail. FirstOrDefault gives null when no such template exists, and
                        // ?. keeps that null, so the row's message text is null.
                        var vtemplate = (dsEventTemplate.Where(m => m.AlertModeId == 1).Select(m => m.Template)).FirstOrDefault();
                        vtemplate = vtemplate?.Replace("[OTP]", OTP);
                        nDt.Rows.Add(sMobileNumber, sEmailId, vtemplate, "OTP");
                        var dsNew = new DataSet();
                        dsNew.Tables.Add(nDt);
                        // The AlertModeId 2 template goes into nDt1 and dsNew1, which is passed to
                        // SendSMS. Every [OTP] marker is replaced with the code.
                        vtemplate = (dsEventTemplate.Where(m => m.AlertModeId == 2).Select(m => m.Template)).FirstOrDefault();
                        vtemplate = vtemplate?.Replace("[OTP]", OTP);
                        nDt1.Rows.Add(sMobileNumber, sEmailId, vtemplate, "OTP");
                        DataSet dsNew1 = new DataSet();
                        dsNew1.Tables.Add(nDt1);
                        // A channel that is not attempted keeps the StatusId of its fresh
                        // StatusInfo for the checks below.
                        StatusInfo StatusInfoData1 = new StatusInfo();
                        StatusInfo StatusInfoData2 = new StatusInfo();
                        if (dsNew != null && dsNew.Tables.Count > 0 && dsNew.Tables[0].Rows.Count > 0)
                        {
                            // Channel 1 needs the code and a mobile number, channel 2 the code and
                            // an email, and channel 3 the code and an email before sending both.
                            // Each sender gets the organization id from appSettings:DefaultOrgId
                            // in configuration, not the request's organization.
                            if (!string.IsNullOrEmpty(OTP) && !string.IsNullOrEmpty(MobileNumber) && SendSingupOTPOn == 1)
                            {
                                StatusInfoData1 = await AlertNotificationClient.SendSMS(dsNew1, "Custom", 35, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                            }
                            else if (!string.IsNullOrEmpty(OTP) && !string.IsNullOrEmpty(EmailId) && SendSingupOTPOn == 2)
                            {
                                StatusInfoData2 = await AlertNotificationClient.SendEmail(dsNew, "Custom", 35, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                            }
                            else if (!string.IsNullOrEmpty(OTP) && !string.IsNullOrEmpty(EmailId) && SendSingupOTPOn == 3)
                            {
                                StatusInfoData1 = await AlertNotificationClient.SendSMS(dsNew1, "Custom", 35, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                                StatusInfoData2 = await AlertNotificationClient.SendEmail(dsNew, "Custom", 35, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                            }
                        }

                        // StatusIds of 1 and 1 give the combined message, SMS 1 with email 0 the
                        // mobile message, SMS 0 with email 1 the email message; every other pair,
                        // including values other than 0 and 1, gives type 0 "Please try Again.".
                        if (StatusInfoData1.StatusId == 1 && StatusInfoData2.StatusId == 1)
                        {
                            var json = new { type = 1, message = "OTP is sent to your Mobile Number & Email", employeecode = EmployeeCode, mobilenumber = MobileNumber, emailId = EmailId, sentAddress = sentAddress, orgid = DefaultOrgId };
                            return new JsonResult(json);

                        }
                        else if(StatusInfoData1.StatusId == 1 && StatusInfoData2.StatusId == 0)
                        {
                            var json = new { type = 1, message = "OTP is sent to your Mobile Number", employeecode = EmployeeCode, mobilenumber = MobileNumber, emailId = EmailId, sentAddress = sentAddress, orgid = DefaultOrgId };
                            return new JsonResult(json);
                        }
                        else if (StatusInfoData1.StatusId == 0 && StatusInfoData2.StatusId == 1)
                        {
                            var json = new { type = 1, message = "OTP is sent to your Email", employeecode = EmployeeCode, mobilenumber = MobileNumber, emailId = EmailId, sentAddress = sentAddress, orgid = DefaultOrgId };
                            return new JsonResult(json);
                        }
                        else
                        {
                            var json = new { type = 0, message = "Please try Again.", employeecode = EmployeeCode, mobilenumber = MobileNumber, emailId = EmailId, sentAddress = sentAddress, orgid = DefaultOrgId };
                            return new JsonResult(json);
                        }
                    }
                    else
                    {
                        var json = new { type = 0, message = "Template is not set", employeecode = EmployeeCode, mobilenumber = MobileNumber, emailId = EmailId, sentAddress = sentAddress, orgid = DefaultOrgId };
                        return new JsonResult(json);

                    }

                }
                else
                {
                    // Any other status returns the service's message as a type 0 reply without
                    // sending anything.
                    var json = new { type = 0, message = StatusM, employeecode = EmployeeCode, mobilenumber = MobileNumber, emailId = EmailId, sentAddress = sentAddress, orgid = DefaultOrgId };
                    return new JsonResult(json);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // This fallback carries username instead of the addresses.
            var json1 = new { type = 0, message = "Some Error Occured, Please try Again", employeecode = EmployeeCode, username = UserName, orgid = DefaultOrgId };
            return new JsonResult(json1);
        }

        /// <summary>
        /// Checks the strong-password pattern on a thread-pool thread. The pattern needs 8 to 15
        /// characters in all, at least one digit, one upper-case and one lower-case letter, one of
        /// $ @ ! % * ? &amp; #, and a first character that is not a period. For example "Passw0rd!"
        /// (9 characters) passes, "passw0rd!" fails for lack of an upper-case letter, and "Pa0!"
        /// fails on length.
        /// </summary>
        async Task<bool> ValidatePassword(string password)
        {
            return await Task.Run(() =>
            {
                var regex = new Regex(@"(?=^.{8,15}$)((?=.*\d)|(?=.*\W+))(?![.\n])(?=.*[$@$!%*?&#])(?=.*[0-9])(?=.*[A-Z])(?=.*[a-z]).*$");

                if (!regex.IsMatch(password))
                {
                    return false;
                }
                else
                    return true;
            });
        }

        /// <summary>
        /// Sets the ViewData background-image entry to the first image in the web root's
        /// ContentTemplates/Brand/login folder whose name contains loginbg in any case, in the
        /// order Directory.GetFiles returns them. It falls back to the default LoginBG.jpg when the
        /// folder is missing or nothing matches; errors are logged and swallowed, leaving the entry
        /// unset.
        /// </summary>
        public void GetBackGroundImage()
        {
            try
            {
                var webRootPath = _environment.WebRootPath;
                webRootPath += "/ContentTemplates/Brand/login";
                if (System.IO.Directory.Exists(webRootPath))
                {
                    string[] files = System.IO.Directory.GetFiles(webRootPath);
                    foreach (string filename in files)
                    {
                        // The extensions jpg, jpeg, gif and png are accepted in any case.
                        if (System.IO.Path.GetExtension(filename).ToLower() == ".jpg" || System.IO.Path.GetExtension(filename).ToLower() == ".jpeg" || System.IO.Path.GetExtension(filename).ToLower() == ".gif" || System.IO.Path.GetExtension(filename).ToLower() == ".png")
                        {
                            if (System.IO.Path.GetFileNameWithoutExtension(filename).ToLower().Contains("loginbg"))
                            {
                                // The URL is the text after "/wwwroot" with backslashes turned
                                // into slashes, e.g.
                                // .../wwwroot/ContentTemplates/Brand/login\LoginBG2.png becomes
                                // /ContentTemplates/Brand/login/LoginBG2.png. A path without
                                // "/wwwroot" splits into one part, so the index throws into the
                                // catch.
                                string logoname = (filename.Split("/wwwroot")[1]).Replace("\\", "/");
                                ViewData["background-image"] = Url.Content(logoname);
                                return;
                            }
                        }
                    }
                }
                ViewData["background-image"] = Url.Content("~/ContentTemplates/Brand/login/LoginBG.jpg");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}
