/*
 * Backs a password-reset page with a captcha and a one-time code sent by SMS, email or both. OnGet
 * fills ViewData with the database version and brand settings, picks the organisation's
 * connection, and may issue a captcha. The captcha lives in session under "CaptchaCode_" plus a
 * random id; the page gets only the encoded id, then fetches the picture through
 * OnGetCaptchaImage. OnPostForgotPassword and OnPostSendAlert check that captcha, the user and a
 * lockout count, call ValidateUser, and return an encrypted redirect link. SendEmail and SendSMS
 * fill the template for event 47 with the code and hand it to the alert senders.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using Autofac.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Web.Pages.Pages.Common;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using Microsoft.Extensions.Localization;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http.Extensions;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    /// <summary>
    /// Handlers on this model change strConnectionString during a request, and every helper
    /// property reads that field when it is used. The order of steps inside a handler therefore
    /// decides which database each query reaches.
    /// </summary>
    public class ForgotPasswordModel : PageModel
    {
        /// <summary>
        /// Not readonly because OnGet and OnPostForgotPassword replace it with the connection
        /// string configured for the requested organisation.
        /// </summary>
        private IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IOptions<LordeFen.Core.AppSettings> appSettingsProperties;
        public Microsoft.AspNetCore.Hosting.IWebHostEnvironment _environment;
        public IHttpContextAccessor _httpContextAccessor;

        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        public string ScreenName { get; set; } = "";
        public bool AllowPrint { get; set; } = false;
        /// <summary>
        /// Only the bound values are declared here. OnPostForgotPassword and OnPostSendAlert take
        /// their own parameters, and where the names match (UserName, MobileNo, DefaultOrgId) those
        /// parameters shadow these properties inside the handler bodies.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }
        [Required]
        [BindProperty]
        public string UserName { get; set; }
        [Required]
        [BindProperty]
        public string EmailAddress { get; set; }
        [Required]
        [BindProperty]
        public string MobileNo { get; set; }
        [BindProperty]
        public string VersionNo { get; set; }
        [StringLength(500)]
        [BindProperty]
        public string txtCaptcha { get; set; }
        /// <summary>
        /// FillCapctha sets this flag and Captchadiv to true once a captcha is stored in session,
        /// and otherwise neither is set.
        /// </summary>
        [BindProperty]
        public bool captchacodediv { get; set; }
        [BindProperty]
        public bool Captchadiv { get; set; }
        [BindProperty]
        public string imgCaptcha { get; set; }
        /// <summary>
        /// OnGet sets this to 1 when the org's "Security.SetLoginOTPAlertType" is SMS, 2 when it is
        /// MAIL, and 3 for any other value.
        /// </summary>
        [BindProperty]
        public int OTPAlertOn { get; set; }
        /// <summary>
        /// OnGet sets this to the OrgId it resolved so the page can post it back, and
        /// OnPostForgotPassword receives it as a string.
        /// </summary>
        [BindProperty]
        public int DefaultOrgId { get; set; }
        [BindProperty]
        public string InputCode { get; set; }
        [BindProperty]
        public string ExpirySecond { get; set; }
        /// <summary>
        /// Set only when FillCapctha fails, to "Error on Loading".
        /// </summary>
        public string Message { get; private set; } = "";
        public IOptions<LordeFen.Core.AppSettings> Options { get; }
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Only stores the injected services and the screen name. Any exception is logged and
        /// swallowed, so the model can still be built with some fields unset.
        /// </summary>
        public ForgotPasswordModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IOptions<LordeFen.Core.AppSettings> _appSettingsProperties, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<LordeFen.Core.AppSettings> options, Microsoft.AspNetCore.Hosting.IWebHostEnvironment env)
        {
            try
            {
                appSettingsProperties = _appSettingsProperties;
                strConnectionString = _strConnectionString;
                ScreenName = "Forgot Password";
                Configuration = configuration;
                Options = options;
                _environment = env;
                _httpContextAccessor = httpContextAccessor;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// A new clConn is built on every access from the current strConnectionString. A query made
        /// after a handler swaps the field therefore goes to the organisation's database, and one
        /// made before the swap goes to the injected default.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Like clConnObj, this is rebuilt on each access and so follows the current
        /// strConnectionString.
        /// </summary>
        private Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }
        }
        /// <summary>
        /// A fresh client per access, combining the current connection with configuration and app
        /// settings, and used by SendSMS.
        /// </summary>
        private AlertNotification AlertNotificationClient
        {
            get
            {
                return new AlertNotification(strConnectionString, Configuration, appSettingsProperties);
            }
        }
        /// <summary>
        /// Built from Options and not from appSettingsProperties; both are injected AppSettings
        /// options. SendEmail uses it for the email log entry.
        /// </summary>
        public SendAlertRecipient _sendAlertRecipient
        {
            get
            {
                return new SendAlertRecipient(strConnectionString, Options);
            }
        }
        /// <summary>
        /// A fresh instance per access. Both post handlers call its ValidateUser to resolve the
        /// user, their contact details and the code to send.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: the version query uses the injected connection, the
        /// connection may then switch to OrgId's, and the captcha and OTP settings are read from
        /// that org's database. An exception at any step skips the rest, including the background
        /// image, and only sets TempData["ErrorMessage"].
        /// </summary>
        public async Task OnGet(int? OrgId)
        {
            try
            {
                string strSql = "Select VersionNumber from sSystem.tDatabaseInfo";
                DataSet ds = null;
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text);
                if (ds != null)
                {
                    // Reads the first row of the first table. A result with no rows throws and
                    // lands in the catch.
                    VersionNo = ds.Tables[0].Rows[0]["VersionNumber"].ToString();
                }
                if (VersionNo != null)
                {
                    ViewData["VersionLabel"] = " | Version Number : " + VersionNo;
                }
                // The brand file is a list of item elements with key and value attributes. A
                // duplicate key, or an item without a key attribute, makes ToDictionary throw and
                // aborts the rest of OnGet.
                XDocument doc = XDocument.Load(_environment.WebRootPath + "/ContentTemplates/Brand/BrandConfiguration.xml");
                Dictionary<string, string> dict = doc.Descendants("item").ToDictionary(p => (string)p.Attribute("key"), p => (string)p.Attribute("value"));
                if (dict.ContainsKey("BrandName"))
                {
                    string BrandName = (string)dict["BrandName"];
                    ViewData["BrandName"] = BrandName;
                }
                if (dict.ContainsKey("BrandSupport"))
                {
                    string BrandSupport = (string)dict["BrandSupport"];
                    ViewData["WriteToUs"] = BrandSupport;
                }
                if (dict.ContainsKey("BrandWebSite"))
                {
                    string BrandWebsite = (string)dict["BrandWebSite"];
                    ViewData["BrandWebsite"] = BrandWebsite;
                }
                if (dict.ContainsKey("BrandContact"))
                {
                    string BrandContact = (string)dict["BrandContact"];
                    ViewData["BrandContact"] = BrandContact;
                }
                // Combines the parts that exist, for example a number of 42 and a holder of ABC
                // give "Licenced No : 42 | Licenced To : ABC". With only the holder, the text has
                // no leading separator.
                string BrandLicenses = "";
                if (dict.ContainsKey("BrandLicenseNo"))
                {
                    BrandLicenses = "Licenced No : " + dict["BrandLicenseNo"] + " | ";
                    // The licence number is also stored in session under "LicenceNo" for use
                    // beyond this request.
                    Microsoft.AspNetCore.Http.SessionExtensions.SetString(_httpContextAccessor.HttpContext.Session, "LicenceNo", dict["BrandLicenseNo"]);
                }
                if (dict.ContainsKey("BrandLicenseTo"))
                {
                    BrandLicenses = BrandLicenses + "Licenced To : " + dict["BrandLicenseTo"];
                }
                ViewData["BrandLicense"] = BrandLicenses;
                string BrandPowereds = "";
                if (dict.ContainsKey("PoweredBy"))
                {
                    BrandPowereds = "PoweredBy : " + dict["PoweredBy"] + " | ";
                }
                if (dict.ContainsKey("BrandDevelopedBy"))
                {
                    BrandPowereds = BrandPowereds + "Developed By : " + dict["BrandDevelopedBy"];
                }
                ViewData["BrandPowered"] = BrandPowereds;

                // An explicit OrgId such as 5 reads configuration key "ConnectionStrings:5" and
                // replaces the connection. Without one, the org comes from
                // appSettings:DefaultOrgId and the injected connection stays.
                if (OrgId != null)
                {
                    ConnectionStrings RemoteDbConnStr = new ConnectionStrings();
                    RemoteDbConnStr.DefaultConnection = Configuration["ConnectionStrings:" + OrgId.ToString()];
                    strConnectionString = Microsoft.Extensions.Options.Options.Create(RemoteDbConnStr);
                }
                else if (OrgId == null)
                {
                    OrgId = int.Parse(Configuration.GetSection("appSettings:DefaultOrgId").Value);
                }
                // Copies the resolved org into the bound property so the form can post it back to
                // OnPostForgotPassword.
                DefaultOrgId = int.Parse(OrgId.ToString());
                if (OrgId.ToString() != "" && OrgId.ToString() != null)
                {
                    Helper ConfigurationHelper = new Helper(strConnectionString);

                    // The captcha is created only when this org's "Security.IsCaptchaValidation"
                    // setting converts to true. Otherwise no session entry exists and the captcha
                    // flags stay false.
                    if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.IsCaptchaValidation", 0)))
                    {
                        FillCapctha();
                    }
                    string otpType = ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.SetLoginOTPAlertType", 0).ToString();
                    // Matching is case-insensitive, so "mail" or "Mail" gives 2. An empty or
                    // unknown value falls through to 3, which means both channels.
                    if (otpType.ToUpper() == "SMS")
                    {
                        OTPAlertOn = 1; // SMS
                    }
                    else if (otpType.ToUpper() == "MAIL")
                    {
                        OTPAlertOn = 2; // MAIL
                    }
                    else
                    {
                        OTPAlertOn = 3; // BOTH
                    }
                }
                GetBackGroundImage();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Returns JSON with status 1 and redirectUrl on success, or status 0 and a message. The
        /// checks run in order: org id, captcha, user existence, lockout count, then ValidateUser,
        /// and the first failure returns at once.
        /// </summary>
        public async Task<JsonResult> OnPostForgotPassword(string UserName, string Email, string CaptchaCode, string Captchaimg, string MobileNo , string DefaultOrgId)
        {

            try
            {
                Serilog.Log.Error("Email : Validate User Details");
                int OrgId;
                // Rejects a non-numeric, zero or negative org id before any database access, for
                // example "abc" or "0".
                if (!int.TryParse(DefaultOrgId, out OrgId) || OrgId <= 0)
                {
                    return new JsonResult(new { status = 0, message = "Invalid request." });
                }

                string captchaId = null;
                // The org's own connection is used only when configuration has a non-empty
                // "ConnectionStrings:{OrgId}" entry. Otherwise the injected connection serves
                // every later query.
                string orgConnectionString = Configuration["ConnectionStrings:" + OrgId.ToString()];
                if (!string.IsNullOrEmpty(orgConnectionString))
                {
                    ConnectionStrings RemoteDbConnStr = new ConnectionStrings();
                    RemoteDbConnStr.DefaultConnection = orgConnectionString;
                    strConnectionString = Microsoft.Extensions.Options.Options.Create(RemoteDbConnStr);
                }
                Helper ConfigurationHelper = new Helper(strConnectionString);

                if (OrgId != 0)
                {
                    bool IsCaptchaVal = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(OrgId, Convert.ToInt64(0), "Security.IsCaptchaValidation", 0));
                    if (IsCaptchaVal)
                    {
                        // The captcha check needs both the typed text and the encoded id the page
                        // received in ViewData["CaptchaId"]. Decode turns that id back into the
                        // one used in the session key.
                        if (string.IsNullOrWhiteSpace(CaptchaCode))
                            return new JsonResult(new { status = 0, message = "Enter captcha code." });

                        if (string.IsNullOrWhiteSpace(Captchaimg))
                            return new JsonResult(new { status = 0, message = "Invalid captcha." });

                        try
                        {
                            captchaId = LordeFen.Core.Common.Common.Decode(Captchaimg);
                        }
                        catch (Exception ex)
                        {
                            Serilog.Log.Error(ex, "Invalid CAPTCHA reference ID.");
                            return new JsonResult(new { status = 0, message = "Invalid captcha." });
                        }

                        if (string.IsNullOrWhiteSpace(captchaId))
                            return new JsonResult(new { status = 0, message = "Invalid captcha." });

                        string captchaSessionKey = "CaptchaCode_" + captchaId;

                        // The stored text exists only in the session that loaded the page or
                        // refreshed the captcha. A new session or an expired one gives the
                        // "Captcha expired" reply.
                        string storedCaptcha = HttpContext.Session.GetString(captchaSessionKey);
                        if (string.IsNullOrWhiteSpace(storedCaptcha))
                            return new JsonResult(new { status = 0, message = "Captcha expired. Please refresh the captcha." });

                        string EnteredCaptcha = CaptchaCode.Trim();

                        // Ordinal comparison is case-sensitive, so "aB3xY9" does not match a
                        // stored "Ab3xY9". Surrounding spaces in the input are trimmed first.
                        if (!string.Equals(EnteredCaptcha, storedCaptcha, StringComparison.Ordinal))
                            return new JsonResult(new { status = 0, message = "Enter valid captcha code." });

                        // The entry is removed as soon as it matches, so a captcha counts for one
                        // submission. A request that fails a later check needs a refreshed captcha
                        // before it is tried again.
                        HttpContext.Session.Remove(captchaSessionKey);
                    }

                }
                // Counts users whose LoginTitle equals the trimmed name. A result that is not
                // numeric is treated as 0, which means "User does not exist."
                string strQuery = @" SELECT COUNT(1) FROM sSecurity.tUser WHERE LoginTitle = @rUserName";

                string userSqlRes = await clConnObj.ExecuteSQLScalarAsync(strQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, UserName?.Trim())
                );

                if (!int.TryParse(userSqlRes, out int userExists))
                    userExists = 0;

                if (userExists == 0)
                    return new JsonResult(new { status = 0, message = "User does not exist." });


                // The scalar returned for this command text with @rUserName is read as an integer.
                // Any value above zero stops the request with the lockout message, and a value
                // that is not numeric counts as 0.
                string sqlAttemptQuery = mr.avee.s;

                string attemptRes = await clConnObj.ExecuteSQLScalarAsync(sqlAttemptQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, UserName.Trim().Replace("'", "''").ToString())
                );

                if (!int.TryParse(attemptRes, out int lockAttempt))
                    lockAttempt = 0;

                if (lockAttempt > 0)
                    return new JsonResult(new { status = 0, message = "Too many failed attempts. Please try again later." });
                //Get Validate User Details
                DataSet ds = await commonFunction.ValidateUser(UserName, MobileNo, Email, DefaultOrgId);
                // Rows[0] is read only when CheckDsIsNull returns true. A non-empty Res column in
                // that row carries a failure message that goes back to the client as it is.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    string Res = row["Res"]?.ToString();

                    if (!string.IsNullOrWhiteSpace(Res))
                    {
                        Serilog.Log.Error("Forgot Password validation failed: " + Res);
                        return new JsonResult(new { status = 0, message = Res });
                    }

                    // The values to send come from the database row, not from the posted fields.
                    // Code is the value placed into the message templates.
                    long UserId = Convert.ToInt64(row["UserId"]);
                    string Email_ref = row["Email"]?.ToString();
                    string Mobile = row["MobileNo"]?.ToString();
                    string Code = row["Code"]?.ToString();

                    // cleanup captcha
                    if (!string.IsNullOrEmpty(captchaId))
                        HttpContext.Session.Remove("CaptchaCode_" + captchaId);

                    // alert type from DB
                    string HighRiskAlertType = ConfigurationHelper.GetUserConfigurationValueDirect(OrgId, Convert.ToInt64(0), "Security.SetLoginOTPAlertType", 0)?.ToString();

                    // url
                    string currentUrl = Microsoft.AspNetCore.Http.Extensions.UriHelper.GetEncodedUrl(HttpContext.Request);
                    // Keeps everything before the first "/Pages" in the encoded request URL, which
                    // is the scheme, host and any path base. The Authorize path is then appended
                    // to it.
                    string url = currentUrl.Split("/Pages")[0];

                    // data payload
                    var data = new LordeFen.Core.Framework.BaseFrameworkBE.TwoFactorRedirectData
                    {
                        Type = "ForgetPassword",
                        IsResend = "1",
                        UserId = UserId,
                        OrgId = OrgId,
                    };

                    // The payload holds the type, a resend flag, the user id and the org id as
                    // JSON. It is encrypted and then escaped, so it travels as a single
                    // query-string value.
                    string jsonObject = JsonConvert.SerializeObject(data);
                    string dataString = LordeFen.Core.Common.Common.EncryptAPIData_unicode(jsonObject);
                    string encodedData = Uri.EscapeDataString(dataString);
                    string Url = url + "/Pages/BaseFramework/Security/TwoFactorAuthentication/Authorize?data=" + encodedData;

                    // Both checks ignore case. If the setting comes back null, Equals throws and
                    // the catch returns "Please try Again."
                    bool isSms = HighRiskAlertType.Equals("SMS", StringComparison.OrdinalIgnoreCase);
                    bool isEmail = HighRiskAlertType.Equals("Mail", StringComparison.OrdinalIgnoreCase);

                    if (isSms)
                    {
                        // StartNew with an async lambda yields a task that finishes once SendSMS
                        // hands back its own Task. Awaiting it therefore does not wait for the SMS
                        // to be delivered, and the JSON may be returned first.
                        await Task.Factory.StartNew(() => this.SendSMS(Code, Mobile, UserName));
                        return new JsonResult(new { redirectUrl = Url, status = 1 });
                    }

                    if (isEmail)
                    {
                        await Task.Factory.StartNew(() => this.SendEmail(Code, Email_ref, UserName));
                        return new JsonResult(new { redirectUrl = Url, status = 1 });
                    }

                    if (!(isSms || isEmail))
                    {
                        // Any setting other than SMS or Mail starts both senders, email first.
                        await Task.Factory.StartNew(() => this.SendEmail(Code, Email_ref, UserName));
                        await Task.Factory.StartNew(() => this.SendSMS(Code, Mobile, UserName));
                        return new JsonResult(new { redirectUrl = Url, status = 1 });
                    }
                }
                // Reached when ValidateUser returned no usable row. The first table is logged as
                // JSON before the generic failure is returned.
                Serilog.Log.Error("Email : Response Validate User Details ------" + clConnObj.DataTableToJSON(ds.Tables[0]));
                return new JsonResult(new { status = 0, message = "Invalid user details." });
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error("Email: Send Get Email fn Error ----" + Ex.ToString());
                return new JsonResult(new { status = 0, message = "Please try Again." });
            }
        }


        /// <summary>
        /// Runs synchronously, blocking on each async call with GetAwaiter().GetResult(). It uses
        /// the injected connection and never switches to an org-specific one. Code, Email, Mobile
        /// and UserId are overwritten from the ValidateUser row, so the posted values only help to
        /// find the user.
        /// </summary>
        public JsonResult OnPostSendAlert(string Code, string Email, string Mobile, string RedirectUrl, string UserName, long UserId, int? OrgId, string CaptchaCode = null, string Captchaimg = null)
        {
            try
            {
                Helper ConfigurationHelper = new Helper(strConnectionString);
                // OrgId is parsed from its string form. A null OrgId makes int.Parse throw, and
                // the catch returns "Please try Again."
                string HighRiskAlertType = ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.SetLoginOTPAlertType", 0).ToString();

                // The captcha and the lockout of OnPostForgotPassword hold here too: each alert takes a captcha of its own.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.IsCaptchaValidation", 0)))
                {
                    string captchaId = null;
                    // A blank or undecodable Captchaimg leaves captchaId null, so no session
                    // lookup happens and the check fails with "Enter valid captcha code."
                    try { captchaId = string.IsNullOrWhiteSpace(Captchaimg) ? null : LordeFen.Core.Common.Common.Decode(Captchaimg); } catch (Exception ex) { Serilog.Log.Error(ex, "Invalid CAPTCHA reference ID."); }
                    string storedCaptcha = string.IsNullOrWhiteSpace(captchaId) ? null : HttpContext.Session.GetString("CaptchaCode_" + captchaId);
                    if (string.IsNullOrWhiteSpace(CaptchaCode) || string.IsNullOrWhiteSpace(storedCaptcha) || !string.Equals(CaptchaCode.Trim(), storedCaptcha, StringComparison.Ordinal))
                        return new JsonResult(new { status = 0, message = "Enter valid captcha code." });
                    HttpContext.Session.Remove("CaptchaCode_" + captchaId);
                }
                // Any value above zero stops the send. Unlike OnPostForgotPassword, a missing or
                // non-numeric result simply passes this check.
                string attemptRes = clConnObj.ExecuteSQLScalarAsync(mr.avee.s, CommandType.Text,
                    clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, UserName?.Trim())).GetAwaiter().GetResult();
                if (int.TryParse(attemptRes, out int lockAttempt) && lockAttempt > 0)
                    return new JsonResult(new { status = 0, message = "Too many failed attempts. Please try again later." });

                // Resolve user, contact details and code from the database
                DataSet ds = commonFunction.ValidateUser(UserName, Mobile, Email, OrgId.ToString()).GetAwaiter().GetResult();
                // Rows[0] is read only when CheckDsIsNull returns true. Otherwise the reply is
                // "Invalid user details."
                if (!LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                    return new JsonResult(new { status = 0, message = "Invalid user details." });

                DataRow row = ds.Tables[0].Rows[0];
                string Res = row["Res"]?.ToString();
                if (!string.IsNullOrWhiteSpace(Res))
                    return new JsonResult(new { status = 0, message = Res });

                UserId = Convert.ToInt64(row["UserId"]);
                Email = row["Email"]?.ToString();
                Mobile = row["MobileNo"]?.ToString();
                Code = row["Code"]?.ToString();

                // Prepare data for Authorize endpoint
                var data = new LordeFen.Core.Framework.BaseFrameworkBE.TwoFactorRedirectData
                {
                    Type = "ForgetPassword",
                    IsResend = "1",
                    UserId = UserId,
                    OrgId = OrgId
                };

                string jsonObject = JsonConvert.SerializeObject(data);
                string dataString = LordeFen.Core.Common.Common.EncryptAPIData_unicode(jsonObject);
                string encodedData = Uri.EscapeDataString(dataString);

                // Build redirect URL
                string baseUrl = RedirectUrl.Substring(0, RedirectUrl.IndexOf("/ForgotPassword", StringComparison.OrdinalIgnoreCase));
                string Url = baseUrl + "/TwoFactorAuthentication/Authorize?data=" + Uri.EscapeDataString(dataString);

                // These comparisons are exact and case-sensitive, unlike those in
                // OnPostForgotPassword. A setting of "mail" or "MAIL" goes to the else branch and
                // sends through both channels.
                if (HighRiskAlertType == "SMS")
                {
                    // The task is discarded, so the response returns without waiting and any
                    // failure shows up only in SendSMS's own log.
                    _ = System.Threading.Tasks.Task.Factory.StartNew(() => this.SendSMS(Code, Mobile, UserName));
                    return new JsonResult(new { redirectUrl = Url, status = 1 });
                }
                else if (HighRiskAlertType == "Mail")
                {
                    _ = System.Threading.Tasks.Task.Factory.StartNew(() => this.SendEmail(Code, Email, UserName));
                    return new JsonResult(new { redirectUrl = Url, status = 1 });
                }
                else
                {
                    _ = System.Threading.Tasks.Task.Factory.StartNew(() => this.SendEmail(Code, Email, UserName));
                    _ = System.Threading.Tasks.Task.Factory.StartNew(() => this.SendSMS(Code, Mobile, UserName));
                    return new JsonResult(new { redirectUrl = Url, status = 1 });
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error("Email: Send Get Email fn Error ----" + Ex.ToString());
                return new JsonResult(new { status = 0, message = "Please try Again." });
            }
        }
        /// <summary>
        /// Returns 1 once the send and log tasks are started, or when no mail configuration is
        /// found and nothing is sent. It returns 0 only when an exception occurs here. The
        /// organisation always comes from appSettings:DefaultOrgId, not from the request.
        /// </summary>
        public async Task<int> SendEmail(string Code, string Email, string UserName)
        {
            int Id = 0;
            string messageEmail = "";
            LordeFen.Core.Common.Common _Commonobj = new LordeFen.Core.Common.Common(strConnectionString, (IConfiguration)null);
            try
            {
                int mailTypeId = 0;
                int OrgId = int.Parse(Configuration.GetSection("appSettings:DefaultOrgId").Value);
                string EmailProvider = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Alert.EMailProvider", 0).ToString();
                DataSet EmailTemplatesData = await GetEventTemplateData(47);

                Serilog.Log.Error("Email : Provider ---- " + EmailProvider);
                DataSet ds = new DataSet();
                IDictionary<string, int> Configurations = null;
                if (EmailProvider != null)
                {
                    // The provider name is mapped to a dictionary whose MailTypeId and Id entries
                    // select the mail configuration. A missing key or a non-numeric value throws,
                    // and the method returns 0.
                    Configurations = _Commonobj.CheckMailConfiguration(EmailProvider);
                    mailTypeId = int.Parse(Configurations["MailTypeId"].ToString());
                    Id = int.Parse(Configurations["Id"].ToString());
                    ds = await _Commonobj.GetMailConfiguration(Startup.DefaultOrgId, mailTypeId, Id);
                }

                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    int PortNo;
                    string FromMail;
                    string Password;
                    string UserNameSend;
                    string SMTPSever;
                    string Subject = "Reset Your Password";
                    string APIKey;
                    string SecretKey;
                    bool EnableSSLproperty;
                    // Every setting is read from the first configuration row. A missing column or
                    // an EnableSSL text that bool.Parse rejects throws and gives 0.
                    PortNo = int.Parse(ds.Tables[0].Rows[0]["SMTPPort"].ToString());
                    FromMail = ds.Tables[0].Rows[0]["FromMail"].ToString();
                    Password = ds.Tables[0].Rows[0]["SendPassword"].ToString();
                    UserNameSend = ds.Tables[0].Rows[0]["SendUserName"].ToString();
                    SMTPSever = ds.Tables[0].Rows[0]["SMTPServer"].ToString();
                    APIKey = ds.Tables[0].Rows[0]["APIKey"].ToString();
                    SecretKey = ds.Tables[0].Rows[0]["SecretKey"].ToString();
                    EnableSSLproperty = bool.Parse(ds.Tables[0].Rows[0]["EnableSSL"].ToString());

                    //Subject Template Data
                    Subject = EmailTemplatesData.Tables[0].Rows[0]["MailSubject"].ToString();

                    //Email Template Data
                    DataRow[] AlertSendingType = EmailTemplatesData.Tables[0].Select("AlertModeId = '" + 1.ToString() + "'");
                    if (AlertSendingType.Length != 0)
                    {
                        messageEmail = AlertSendingType[0].ItemArray[1].ToString().Trim()
                        .Replace("[UserName]", UserName).Replace("[OTP]", Code);
                    }
                    SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(strConnectionString, appSettingsProperties);
                    
                    Serilog.Log.Error("Email : Send Email fn Start ");
                    // Neither task is awaited. The method returns 1 before the email is sent or
                    // logged, and exceptions inside these tasks do not reach the catch below.
                    var emailTask = Task.Factory.StartNew(() => NotificationServiceClient.SendExternalEmail(Id, Email, FromMail, Subject, messageEmail, "", "", "", APIKey, SecretKey, PortNo, SMTPSever, Password, false, EnableSSLproperty, UserNameSend));
                    var emailLogTask = Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs(Email, messageEmail, Subject, "Custom", 47, OrgId, 1, 0, 0));
                }
                Serilog.Log.Error("Email : Send Email fn end");
                return 1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error("Email: Send Get Email fn Error ----" + ex.ToString());
                return 0;
            }
        }
        /// <summary>
        /// Returns the StatusId reported by the SMS sender, or 0 on an exception. If the template
        /// set is empty or has no row with AlertModeId 2, the SMS still goes out with an empty
        /// message and the default subject.
        /// </summary>
        public async Task<int> SendSMS(string Code, string MobileNo, string UserName)
        {
            try
            {
                Serilog.Log.Error("SMS : Triggered ---- ");
                Serilog.Log.Error("SMS : OTP Code to send");
                string Subject = "Reset Your Password";
             
                string messageEmail = "";

                DataSet EmailTemplatesData = await GetEventTemplateData(47);
               
                if (LordeFen.Core.Common.Common.CheckDsIsNull(EmailTemplatesData))
                {
                    //Subject Template Data
                    Subject = EmailTemplatesData.Tables[0].Rows[0]["MailSubject"].ToString();

                    //Email Template Data
                    DataRow[] AlertModeSMS = EmailTemplatesData.Tables[0].Select("AlertModeId = '" + 2.ToString() + "'");
                    if (AlertModeSMS.Length != 0)
                    {
                        string template = AlertModeSMS[0].ItemArray[1].ToString().Trim();
                        Serilog.Log.Error("Forgot Password Original template: " + template);
                        // Unlike SendEmail, this replacement ignores case, so "[otp]" and "[OTP]"
                        // are both filled with the code.
                        messageEmail = AlertModeSMS[0].ItemArray[1].ToString().Trim().Replace("[UserName]", UserName, StringComparison.OrdinalIgnoreCase).Replace("[OTP]", Code, StringComparison.OrdinalIgnoreCase);
                        Serilog.Log.Error("Forgot Password Processed template");
                    }
                }
              
                //Start Send SMS
                DataTable dtSMS = new DataTable();
                // The sender takes a one-row table: the mobile number, an empty email id, the
                // message text and the subject.
                dtSMS.Columns.Add("MobileNo");
                dtSMS.Columns.Add("EmailId");
                dtSMS.Columns.Add("MsgText");
                dtSMS.Columns.Add("Subject");
                dtSMS.Rows.Add(MobileNo, "", messageEmail, Subject);
                DataSet dsSMS = new DataSet();
                dsSMS.Tables.Add(dtSMS);
                LordeFen.Core.Framework.UtilityBE.StatusInfo SMSSendingLog = new LordeFen.Core.Framework.UtilityBE.StatusInfo();
                Serilog.Log.Error("SMS : Send SMS fn Start ");
                SMSSendingLog = await AlertNotificationClient.SendSMS(dsSMS, "Custom", 47, int.Parse(Configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                Serilog.Log.Error("SMS : Send SMS fn end");
                return Convert.ToInt32(SMSSendingLog.StatusId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error("SMS: Send Get SMS fn Error ----" + ex.ToString());
                return 0;
            }
        }
        /// <summary>
        /// Draws six characters uniformly from a 57-character alphabet without 0, 1, I, O and l,
        /// giving 57^6, about 34.3 billion, possible codes. The code is stored in session under
        /// "CaptchaCode_" plus a 32-hex-digit GUID. Only the encoded id reaches the page, and any
        /// failure is logged and recorded in Message instead of thrown.
        /// </summary>
        private void FillCapctha()
        {
            try
            {
                const string chars = "23456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz";
                var sb = new StringBuilder();

                for (int i = 0; i < 6; i++)
                {
                    sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
                }

                string captchaCode = sb.ToString();
                string captchaId = Guid.NewGuid().ToString("N");

                // Each call adds a new session key and leaves earlier ones in place. A page that
                // refreshes its captcha can still submit an older id while that entry lasts.
                HttpContext.Session.SetString("CaptchaCode_" + captchaId, captchaCode);

                ViewData["CaptchaId"] = LordeFen.Core.Common.Common.Encode(captchaId);
                captchacodediv = true;
                Captchadiv = true;
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// FillCapctha handles its own exceptions, so if it fails this still returns status 1, with
        /// a null CaptchaId because ViewData was never set.
        /// </summary>
        public JsonResult OnGetRefreshCaptcha()
        {
            try
            {
                FillCapctha();
                return new JsonResult(new
                {
                    status = 1,
                    message = "Successfully created",
                    CaptchaId = ViewData["CaptchaId"]?.ToString()
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { status = 0, message = "Error on creation" });
            }
        }
        /// <summary>
        /// Any missing, undecodable or unknown id returns 404 rather than an error. Because the
        /// code is read from session, only ids issued to the same session produce an image.
        /// </summary>
        public IActionResult OnGetCaptchaImage(string id)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(id))
                    return NotFound();

                string captchaId = LordeFen.Core.Common.Common.Decode(id);
                if (string.IsNullOrWhiteSpace(captchaId))
                    return NotFound();

                string captchaCode = HttpContext.Session.GetString("CaptchaCode_" + captchaId);
                if (string.IsNullOrWhiteSpace(captchaCode))
                    return NotFound();

                byte[] image = GenerateCaptchaImage(captchaCode);
                return File(image, "image/png");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return NotFound();
            }
        }
        /// <summary>
        /// Draws a 150x45 PNG: a light grey background, eight random grey lines, forty one-pixel
        /// dots, then the code in bold 24-point text starting at x 10 on baseline y 32.
        /// System.Random sets only the noise positions; the text itself comes from session.
        /// </summary>
        private byte[] GenerateCaptchaImage(string captchaCode)
        {
            int width = 150;
            int height = 45;

            using var bitmap = new SKBitmap(width, height);
            using var canvas = new SKCanvas(bitmap);

            canvas.Clear(new SKColor(220, 220, 220));

            Random r = new Random();

            using (var bgLinePaint = new SKPaint
            {
                Color = new SKColor(150, 150, 150),
                StrokeWidth = 1,
                IsAntialias = true,
                Style = SKPaintStyle.Stroke
            })
            {
                for (int i = 0; i < 8; i++)
                {
                    canvas.DrawLine(
                        r.Next(width), r.Next(height),
                        r.Next(width), r.Next(height),
                        bgLinePaint);
                }
            }

            using (var noisePaint = new SKPaint
            {
                Color = new SKColor(120, 120, 120),
                IsAntialias = true,
                Style = SKPaintStyle.Fill
            })
            {
                for (int i = 0; i < 40; i++)
                {
                    canvas.DrawCircle(r.Next(width), r.Next(height), 1f, noisePaint);
                }
            }

            using (var textPaint = new SKPaint())
            using (var font = new SKFont(SKTypeface.FromFamilyName("Consolas", SKFontStyle.Bold), 24))
            {
                textPaint.Color = new SKColor(30, 30, 30);
                textPaint.IsAntialias = true;
                textPaint.Style = SKPaintStyle.Fill;

                canvas.DrawText(captchaCode, 10, 32, SKTextAlign.Left, font, textPaint);
            }

            using var image = SKImage.FromBitmap(bitmap);
            using var data = image.Encode(SKEncodedImageFormat.Png, 100);

            return data.ToArray();
        }
        /// <summary>
        /// Errors in the query are logged and an empty DataSet is returned. A missing or
        /// non-numeric appSettings:DefaultOrgId throws before the try and reaches the caller.
        /// </summary>
        public async Task<DataSet> GetEventTemplateData(int EventId)
        {
            DataSet ds = new DataSet();
            int OrgId = int.Parse(Configuration.GetSection("appSettings:DefaultOrgId").Value);
            try
            {
                // Parameters are the default org, the given event id, and 1 for @rIsautosend.
                // Callers expect MailSubject and AlertModeId columns, with the template text in
                // the second column.
                string sSql = mr.avex.s;
                ds = await clConnObj.getDataSetAsync(sSql, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId),
                    clConnObj.GetSqlParam("@rIsautosend", SqlDbType.Int, 1)
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Uses the first image in wwwroot/ContentTemplates/Brand/login whose name contains
        /// "loginbg" in any case, taken in the order Directory.GetFiles returns them. If none is
        /// found, the default LoginBG.jpg path is set.
        /// </summary>
        public void GetBackGroundImage()
        {
            try
            {
                string path = _environment.WebRootPath;
                path += "/ContentTemplates/Brand/login";

                if (System.IO.Directory.Exists(path))
                {
                    var files = System.IO.Directory.GetFiles(path);
                    foreach (string file in files)
                    {
                        if (System.IO.Path.GetExtension(file).ToLower() == ".jpg"
                            || System.IO.Path.GetExtension(file).ToLower() == ".jpeg"
                            || System.IO.Path.GetExtension(file).ToLower() == ".gif"
                            || System.IO.Path.GetExtension(file).ToLower() == ".png")
                        {
                            if (System.IO.Path.GetFileNameWithoutExtension(file).ToLower().Contains("loginbg"))
                            {
                                // Turns the physical path into a site path by keeping what follows
                                // "/wwwroot", so
                                // ".../wwwroot/ContentTemplates/Brand/login/LoginBG.png" becomes
                                // "/ContentTemplates/Brand/login/LoginBG.png", with backslashes
                                // turned into forward slashes.
                                string fileName = file.Split("/wwwroot")[1].Replace("\\", "/");
                                ViewData["background-image"] = Url.Content(fileName);
                                return;
                            }
                        }
                    }
                }
                ViewData["background-image"] = Url.Content("~/ContentTemplates/Brand/login/LoginBG.jpg"); //Default image
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}
