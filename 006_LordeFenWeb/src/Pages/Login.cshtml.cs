/*
 * Runs the sign-in page: it prepares the form on GET, checks the posted credentials and, on
 * success, fills the session with the user's profile, settings and menus before redirecting. OnGet
 * sets the CSP header, picks the org's connection string and reads the org's security flags. It
 * also sets the anti-forgery cookie, loads branding, tries automatic sign-in for SSO-authenticated
 * users and issues a captcha when the org needs one. OnPost routes through LDAP or plain checks
 * into SimpleLoginProcess, which checks the captcha and the single-session rule and then calls
 * LoginProcess and CheckLoginValid in that order. These steps share the replaceable
 * strConnectionString field and the SecuritySession profile, so SetUserSession must run before the
 * configuration, screen-group, menu and token steps that read that profile. A captcha's code lives
 * in the session under an id that FillCapctha puts on the page, and OnGetCaptchaImage and
 * SimpleLoginProcess read it back by that id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Text;
using Dapper;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Routing.Constraints;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using System.Security.Claims;
using System.Net.Sockets;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ComponentModel;
using static LordeFen.Web.Pages.Pages.Common.CommonFunction;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal.Portal.Service;
using System.Security.Policy;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Web;
using LordeFen.Web.Middleware;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Http.Extensions;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Authentication;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.Administration.PrivacyCenter;
using LordeFen.Infrastructure.Business.Support.MyDashboardDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using System.Text.Json;
using System.Security.Cryptography;
using SkiaSharp;

namespace lordefen.web.Pages
{
    /// <summary>
    /// The attribute asks ASP.NET Core to check the antiforgery token on requests this page
    /// handles, so script calls to the post handlers need to send the token as the rendered form
    /// does.
    /// </summary>
    [ValidateAntiForgeryToken]
    public class LoginModel : PageModel
    {
        /// <summary>
        /// Not readonly: OnGet, OnGetCalterio and FillStoreLocation replace it with the
        /// org-specific connection string, and every helper property below builds its object from
        /// whatever value it holds at the moment of access.
        /// </summary>
        Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Static, so one instance is shared by all LoginModel objects and reassigned by every
        /// constructor; the static GetVisitorIPAddress and GetSuperAdminMenuList reach the current
        /// request only through it.
        /// </summary>
        public static IHttpContextAccessor _httpContextAccessor;
        public IWebHostEnvironment _environment;
        public IHttpContextAccessor _accessor;
        public IOptions<AppSettings> _appSettings;
        public IOptions<TokenManagement> _tokenManagement;
        private const string AntiXsrfTokenKey = "AntiXsrfToken";
        private const string AntiXsrfUserNameKey = "AntiXsrfUserName";
        /// <summary>
        /// One client shared by every request; callLoginApi edits its DefaultRequestHeaders, which
        /// then apply to every later call made through it.
        /// </summary>
        private static HttpClient client = new HttpClient();
        /// <summary>
        /// Holds the anti-forgery value for this request, either the GUID read back from the
        /// AntiXsrfToken cookie or a freshly made one.
        /// </summary>
        private string _antiXsrfTokenValue;
        /// <summary>
        /// The login title used in every lookup of this page; StringLength only adds a model
        /// validation rule and does not cut the value.
        /// </summary>
        [BindProperty]
        [StringLength(500)]
        public string UserName { get; set; }
        /// <summary>
        /// Arrives in the encrypted form that Common.DecryptStringAES reverses, except on the SSO
        /// path, where OnGet puts the stored value here and it is used without decryption.
        /// </summary>
        [BindProperty]
        [StringLength(500)]
        public string UserPassword { get; set; }
        /// <summary>
        /// Zero means no location was chosen; SimpleLoginProcess refuses to continue at zero unless
        /// the user is SysSuperAdmin or the org hides the location dropdown.
        /// </summary>
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public string StoreLocation { get; set; }

        /// <summary>
        /// Compared with the session's captcha code by exact ordinal match after trimming, and set
        /// to null after a failed attempt so the field comes back empty.
        /// </summary>
        [BindProperty]
        [StringLength(500)]
        public string txtCaptcha { get; set; }

        /// <summary>
        /// FillCapctha sets this flag and Captchadiv to true whenever it issues a new captcha.
        /// </summary>
        [BindProperty]
        public bool captchacodediv { get; set; }
        [BindProperty]
        public bool Captchadiv { get; set; }

        /// <summary>
        /// Filled by FillStoreLocation with the user's selectable locations; OnGet's automatic SSO
        /// sign-in needs at least one entry here.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> TagOptions { get; set; }

        /// <summary>
        /// Filled only for SSO-authenticated users or when the org hides the location dropdown; its
        /// first entry then becomes the selected location.
        /// </summary>
        [BindProperty]
        public List<ClsStoreLocation> StoreLocationList { get; set; }

        /// <summary>
        /// When set, SimpleLoginProcess writes the UserName and StoreLocationId cookies that OnGet
        /// reads back on the next visit.
        /// </summary>
        [Display(Name = "Remember Login")]
        [BindProperty]
        public bool chkRememberMe { get; set; }

        /// <summary>
        /// Set by OnGet from the OrgId argument or Startup.OrgId and posted back with the form, so
        /// OnPost and its helpers use it for every per-org configuration lookup.
        /// </summary>
        [BindProperty]
        public int DefaultOrgId { get; set; }
        public int OrgIdOTP { get; set; }

        /// <summary>
        /// Read from the org's Security.IsLoginOTPOn setting in OnGet and again in OnPost.
        /// </summary>
        public bool IsLoginWithOTP { get; set; }
        public bool IsSignupWithOTP { get; set; }
        /// <summary>
        /// IsSAML and IsOpenIdConnect are parsed in the constructor from Startup strings with
        /// bool.Parse, which accepts only true or false (any case) and throws on anything else.
        /// </summary>
        public bool IsSAML { get; set; }
        public bool IsEnableSSOOnLogin { get; set; }
        public bool IsOpenIdConnect { get; set; }
        /// <summary>
        /// Set by OnPost to record whether the LDAP or LDAPWithLogin branch ran for this request.
        /// </summary>
        public bool isLDAP { get; set; }
        public bool HideLocationDropdownOnLogin { get; set; }
        /// <summary>
        /// Raised by SimpleLoginProcess when the user already has a live session and the warning
        /// has not yet been answered; it is bound so the page can post the answer back.
        /// </summary>
        [BindProperty]
        public bool IsDisplaySessionWarning { get; set; }
        /// <summary>
        /// Sent as the password to the OCR token endpoint in GenerateApiTokenForOcrReaderScreen.
        /// </summary>
        [BindProperty]
        public string ActualPassword { get; set; }
        /// <summary>
        /// When true on a post, SimpleLoginProcess skips the captcha check and the
        /// already-logged-in test and goes straight to LoginProcess.
        /// </summary>
        [BindProperty]
        public bool IsSessionWarningProcessdone { get; set; }
        /// <summary>
        /// Copied into SecuritySession.UserBgColor by SetUserSession, with "mint" used when this is
        /// null or empty.
        /// </summary>
        [BindProperty]
        public string BgColor { get; set; }

        /// <summary>
        /// Both flags start true; in LDAP mode OnGet sets ispasswordenable to false for users other
        /// than ADMIN and SYSSUPERADMIN, while LDAPWithLogin keeps it true.
        /// </summary>
        [BindProperty]
        public bool isstorelocationenable { get; set; } = true;
        [BindProperty]
        public bool ispasswordenable { get; set; } = true;
        /// <summary>
        /// Copied once from Startup; when true, SimpleLoginProcess skips the already-logged-in
        /// check and logs the user in directly.
        /// </summary>
        public readonly bool AllowMoreSessions = LordeFen.Web.Startup.AllowMoreSessions;
        /// <summary>
        /// Each read builds a new clConn from the current strConnectionString and the setter
        /// discards its value, so a query goes to whichever connection string the field holds at
        /// that moment.
        /// </summary>
        public clConn clOnnObj { get => new clConn(strConnectionString); set { } }
        /// <summary>
        /// A new CommonFunction is built on every access from the current connection string and
        /// configuration.
        /// </summary>
        private LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            get => new LordeFen.Web.Pages.Pages.Common.CommonFunction(this.strConnectionString, this.configuration);
        }
        /// <summary>
        /// The text shown to the user; most failure paths set it together with
        /// ViewData["ErrorLabel"].
        /// </summary>
        public string Message { get; private set; } = "";
        /// <summary>
        /// Holds the hashed password, or the stored value on the SSO path, once SimpleLoginProcess
        /// has computed it, for LoginProcess and the session checks.
        /// </summary>
        internal string hashedPassword = string.Empty;
        /// <summary>
        /// Stores the injected services and reads the SSO switches from Startup; the static
        /// accessor is overwritten here, so it always refers to the accessor of the most recently
        /// built page.
        /// </summary>
        public LoginModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IConfiguration iConfig, IHttpContextAccessor httpContextAccessor,
        IWebHostEnvironment env, Microsoft.AspNetCore.Http.IHttpContextAccessor accessor, IOptions<AppSettings> appSettings,
        IOptions<TokenManagement> tokenManagement)
        {
            this.strConnectionString = _strConnectionString;
            _httpContextAccessor = httpContextAccessor;
            configuration = iConfig;
            this._environment = env;
            _accessor = accessor;
            _appSettings = appSettings;
            _tokenManagement = tokenManagement;
            // Builds a SecuritySession around the static accessor; the returned instance is not
            // kept.
            Securitysessionservice();
            IsEnableSSOOnLogin = LordeFen.Web.Startup.IsEnableSSOOnLogin;
            // Throws FormatException if Startup.SAML or Startup.OpenIdConnectAzureAd is not a
            // true/false string, which fails page construction.
            IsSAML = bool.Parse(LordeFen.Web.Startup.SAML);
            IsOpenIdConnect = bool.Parse(LordeFen.Web.Startup.OpenIdConnectAzureAd);
        }

        /// <summary>
        /// Like the other client properties here, each access creates a new instance bound to the
        /// current connection string, configuration and app settings.
        /// </summary>
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient { get => new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(this.strConnectionString, this.configuration, this._appSettings); }

        private CRMWebServiceClient objCRMSyncWebService { get => new CRMWebServiceClient(this.strConnectionString, this.configuration); }
        private AutoStopServiceClient objAutoStopService { get => new AutoStopServiceClient(this.strConnectionString, this.configuration, this._environment, this._appSettings); }
        private AlertNotification EmailHelper { get => new AlertNotification(this.strConnectionString, this.configuration, this._appSettings); }
        public MyDashboardDB MyDashboardDBObject { get => new MyDashboardDB(this.strConnectionString, this.configuration, this._appSettings); }
        public SecurityDB securityDBObj { get => new SecurityDB(this.strConnectionString); }
        /// <summary>
        /// Returns a new SecuritySession wrapping the static accessor; callers get a fresh object
        /// each time.
        /// </summary>
        private LordeFen.SessionHelper.SecuritySession Securitysessionservice()
        {
            LordeFen.SessionHelper.SecuritySession securitySession = new LordeFen.SessionHelper.SecuritySession(LoginModel._httpContextAccessor);
            return securitySession;
        }
        /// <summary>
        /// Created anew on each access; LoginProcess uses it to record the user's privacy consent
        /// and its log entry.
        /// </summary>
        private LordeFen.Infrastructure.Business.Administration.PrivacyCenter.PrivacyRequestManagementDA _privacyRequest => new LordeFen.Infrastructure.Business.Administration.PrivacyCenter.PrivacyRequestManagementDA(this.strConnectionString);
        /// <summary>
        /// Prepares the login form: all work sits inside an outer try so any failure ends as "Error
        /// On Loading" in the label rather than an error page.
        /// </summary>
        public async Task OnGet(int? OrgId)
        {
            try
            {
                // The header is removed and then set from CSPPolicy:Policy so the response carries
                // exactly the configured policy.
                Response.Headers.Remove("Content-Security-Policy");
                string policy = configuration.GetSection("CSPPolicy:Policy").Value;
                Response.Headers["Content-Security-Policy"] = policy;
                // With an OrgId, the connection string is read from the configuration key
                // "ConnectionStrings:" plus the id, e.g. OrgId 3001 reads ConnectionStrings:3001;
                // a missing key leaves DefaultConnection null and the first database call fails
                // into the catch blocks below.
                if (OrgId.HasValue)
                {
                    ConnectionStrings connectionString = new ConnectionStrings();
                    connectionString.DefaultConnection = configuration["ConnectionStrings:" + OrgId];
                    strConnectionString = Options.Create(connectionString);
                }
                else
                {
                    // Without an OrgId, the org comes from Startup.OrgId and the LoginURL cookie
                    // is written with an empty value, replacing the "?handler=Calterio" value that
                    // OnGetCalterio sets.
                    OrgId = LordeFen.Web.Startup.OrgId;
                    Response.Cookies.Append("LoginURL", "", LordeFen.Web.Startup.AppCookieOptions);
                }
                // Built after the connection swap above so that these configuration reads go to
                // the chosen org's database.
                Helper ConfigurationHelper =new Helper(strConnectionString);
                // Each flag is read for user id 0 and turned into a bool with Convert.ToBoolean,
                // which throws on text other than true or false and sends control to the outer
                // catch.
                IsLoginWithOTP = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.IsLoginOTPOn", 0));
                IsSignupWithOTP = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.IsSignupOn", 0));

                HideLocationDropdownOnLogin = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.HideLocationDropdownOnLogin", 0));
                DefaultOrgId = int.Parse(OrgId.ToString());
                // A fresh visit to the login page resets FileCheck to 0 and drops SysUserName;
                // LoginProcess sets FileCheck to 1 after a full login and SysUserName before the
                // two-factor redirect.
                HttpContext.Session.SetInt32("FileCheck", 0);
                HttpContext.Session.Remove("SysUserName");
                // A cookie value is reused only if it parses as a GUID; otherwise a new
                // 32-hex-digit GUID ("N" format) is made and written back as an HttpOnly, Secure
                // cookie.
                var cookieToken = Request.Cookies[AntiXsrfTokenKey];
                Guid requestToken;
                if (cookieToken != null && Guid.TryParse(cookieToken, out requestToken))
                {
                    _antiXsrfTokenValue = cookieToken;
                    ViewData["ViewStateUserKey"] = _antiXsrfTokenValue;

                }
                else
                {
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                    ViewData["ViewStateUserKey"] = _antiXsrfTokenValue;

                    HttpContext.Response.Cookies.Append(AntiXsrfTokenKey, _antiXsrfTokenValue, new CookieOptions
                    {
                        HttpOnly = true,
                        Secure = true
                    });
                }

                // On GET the token and the current identity name (empty when anonymous) are put
                // into ViewData; any other method compares them and throws, which the outer catch
                // turns into "Error On Loading".
                if (HttpContext.Request.Method == "GET")
                {
                    ViewData[AntiXsrfTokenKey] = ViewData["ViewStateUserKey"];
                    ViewData[AntiXsrfUserNameKey] = HttpContext.User.Identity.Name ?? String.Empty;

                }
                else if ((string)ViewData[AntiXsrfTokenKey] != _antiXsrfTokenValue
                  || (string)ViewData[AntiXsrfUserNameKey] != (HttpContext.User.Identity.Name ?? String.Empty))
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }

                try
                {
                    // Branding and version are loaded for Startup.OrgId regardless of the OrgId
                    // argument, but through the connection string chosen above.
                    SetDashboardBasicDetail((int)LordeFen.Web.Startup.OrgId);

                    ViewData["ErrorLabel"] = string.Empty;
                    try
                    {
                        // NOL is a status code in the query string, read as "0" when absent; -201,
                        // -2 and -1 map to the fixed messages below and any other integer is shown
                        // as days left, e.g. NOL=5 gives "Licence will Expire in other 5 Day(s)".
                        string strLogInAfter = HttpContext.Request.Query["NOL"] != default(string) ? HttpContext.Request.Query["NOL"].ToString() : "0";
                        if (!strLogInAfter.Equals("0") && !strLogInAfter.Equals(""))
                        {
                            // A non-numeric NOL throws FormatException here; the catch below logs
                            // it and the label stays empty.
                            int integer_value = int.Parse(strLogInAfter);
                            if (integer_value == -201)
                            {
                                Message = "Licence Expired, Renew the Licence";
                                ViewData["ErrorLabel"] = "Licence Expired, Renew the Licence";
                            }
                            else if (integer_value == -2)
                            {
                                Message = "Session inactivated due to multiple logins";
                                ViewData["ErrorLabel"] = "Session inactivated due to multiple logins";
                            }
                            else if (integer_value == -1)
                            {
                                Message = "Page expired - Session time out";
                                ViewData["ErrorLabel"] = "Page expired - Session time out";
                            }
                            else
                            {
                                Message = "Licence will Expire in other " + strLogInAfter + " Day(s) , Renew the Licence";
                                ViewData["ErrorLabel"] = "Licence will Expire in other " + strLogInAfter + " Day(s) , Renew the Licence";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.ToString());
                    }
                    // Everything in this block runs only for GET: automatic SSO sign-in,
                    // remembered cookies, LDAP field switches and the captcha.
                    if (HttpContext.Request.Method == "GET")
                    {
                        bool SAML = bool.Parse(LordeFen.Web.Startup.SAML);
                        bool OpenIdConnectAzureAd = bool.Parse(LordeFen.Web.Startup.OpenIdConnectAzureAd);
                        // Automatic sign-in is tried only when SAML or OpenID Connect is switched
                        // on and the request already carries an authenticated identity.
                        if ((SAML || OpenIdConnectAzureAd) && HttpContext.User.Identity.IsAuthenticated)
                        {
                            try
                            {
                                bool isStopService = false;
                                // If the auto-stop service says the service is stopped, the user
                                // is redirected to the AutoStopService page and no sign-in is
                                // attempted.
                                isStopService = await objAutoStopService.fnAutoStopService(DefaultOrgId);
                                if (isStopService)
                                {
                                    string url1;
                                    url1 =
                                          $"{Request.Scheme}://{Request.Host}{Request.PathBase}"
                                        + "/Pages/BaseFramework/Security/AutoStopService";
                                    Response.Redirect(url1, false);
                                    return;
                                }
                                string userName = string.Empty;
                                if (HttpContext.User.Identity.Name != null)
                                {
                                    userName = HttpContext.User.Identity.Name.ToString();
                                }

                                if (!String.IsNullOrEmpty(userName))
                                {
                                    ViewData["userNameTextBox"] = userName;
                                    UserName = userName;
                                    var chk = ViewData["userNameTextBox"].ToString();
                                    // FillStoreLocation also swaps strConnectionString to
                                    // DefaultOrgId's connection and, for an authenticated SSO
                                    // user, picks the first listed location as StoreLocationId.
                                    await FillStoreLocation(chk, DefaultOrgId.ToString());
                                    if (TagOptions.Count > 0)
                                    {
                                        // A scalar query keyed by org and login title; a non-blank
                                        // result is used as UserPassword together with the "Azure"
                                        // session flag, which makes SimpleLoginProcess use it as
                                        // is and not decrypt and hash it.
                                        string query = QueryMasterRepository.AqspQueryMasterRepository.s;
                                        string password = this.clOnnObj.pQueryScalarSQL(query, this.clOnnObj.GetSqlParam("@rDefaultOrgId", SqlDbType.Int, OrgId.ToString()), this.clOnnObj.GetSqlParam("@rLoginTitle", SqlDbType.VarChar, ViewData["userNameTextBox"].ToString()));
                                        if (!string.IsNullOrEmpty(password.Trim()))
                                        {
                                            HttpContext.Session.SetString("Azure", "true");
                                            UserPassword = password;
                                            // Passing true skips the captcha check, since an SSO
                                            // user has no captcha to type; the handler returns
                                            // right after so the rest of the GET setup does not
                                            // run.
                                            await SimpleLoginProcess(true);
                                            return;
                                        }

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure during automatic sign-in stops the GET here with
                                // "Error On Loading" and skips the cookie, LDAP and captcha steps
                                // below.
                                Message = "Error On Loading";
                                ViewData["ErrorLabel"] = Message;
                                Serilog.Log.Error(ex, ex.Message);
                                return;
                            }
                        }

                        // Remembered cookies: with both UserName and StoreLocationId the pair is
                        // restored, with UserName alone only the name is; FillStoreLocation then
                        // loads that user's locations.
                        if (Request.Cookies["UserName"] != null && Request.Cookies["StoreLocationId"] != null)
                        {
                            UserName = Request.Cookies["UserName"];
                            StoreLocationId = Convert.ToInt32(Request.Cookies["StoreLocationId"]);
                            await FillStoreLocation(UserName, DefaultOrgId.ToString());
                        }
                        else if (Request.Cookies["UserName"] != null)
                        {
                            UserName = Request.Cookies["UserName"];
                            await FillStoreLocation(UserName, DefaultOrgId.ToString());
                        }
                        // Both LDAP modes compare the upper-cased name, so "admin" and "Admin" are
                        // treated like ADMIN and keep the password field.
                        if (LordeFen.Web.Startup.AuthenticationMode == "LDAP")
                        {
                            if (UserName != null)
                            {
                                if (UserName.ToUpper() != "ADMIN" && UserName.ToUpper() != "SYSSUPERADMIN")
                                {
                                    ispasswordenable = false;
                                    await FillStoreLocation(UserName, DefaultOrgId.ToString());
                                }
                            }
                        }
                        if (LordeFen.Web.Startup.AuthenticationMode == "LDAPWithLogin")
                        {
                            if (UserName != null)
                            {
                                if (UserName.ToUpper() != "ADMIN" && UserName.ToUpper() != "SYSSUPERADMIN")
                                {
                                    ispasswordenable = true;
                                    await FillStoreLocation(UserName, DefaultOrgId.ToString());
                                }
                            }
                        }
                        // The captcha is issued only when the org's Security.IsCaptchaValidation
                        // setting is true.
                        if (OrgId.ToString() != "" && OrgId.ToString() != null && Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(OrgId.ToString()), Convert.ToInt64(0), "Security.IsCaptchaValidation", 0)))
                        {
                            FillCapctha();
                        }
                    }
                    // These two keys are removed again at the end so that nothing in the GET steps
                    // leaves them set.
                    HttpContext.Session.Remove("SysUserName");
                    HttpContext.Session.Remove("FileCheck");
                }
                catch (SqlException ex) when (ex.Number == 40544) // Azure quota exceeded
                {
                    Message = "Database storage limit reached. Please contact the administrator.";
                    ViewData["ErrorLabel"] = Message;
                    Serilog.Log.Error(ex, "Azure SQL size quota exceeded (40544)");
                }
                catch (SqlException exsql)
                {
                    // Detect database name hint to strip it out
                    var sqlBuilder = new SqlConnectionStringBuilder(configuration.GetConnectionString("DefaultConnection"));
                    var dbName = sqlBuilder.InitialCatalog;

                    var message = exsql.Message;
                    // Remove DB name or encoded equivalents
                    if (!string.IsNullOrWhiteSpace(dbName))
                    {
                        // Removes the name with an optional quote on each side, ignoring case;
                        // e.g. with catalog SalesDb, Cannot open database "SalesDb" requested by
                        // the login. becomes Cannot open database  requested by the login. before
                        // the next step.
                        message = Regex.Replace(
                            message,
                            @"(['""]?)" + Regex.Escape(dbName) + @"(['""]?)",
                            string.Empty,
                            RegexOptions.IgnoreCase
                        );
                    }
                    // Trim excess whitespace
                    message = Regex.Replace(message, @"\s{2,}", " ").Trim();

                    Message = message;
                    ViewData["ErrorLabel"] = Message;
                    Log.Error(exsql, "SQL Error: {ErrorNumber} - {ErrorMessage}", exsql.Number, message);
                }
                catch (Exception ex1)
                {
                    // Other errors are appended to MenuLog.txt through GenerateMenuLog and logged;
                    // this branch sets Message but not ViewData["ErrorLabel"].
                    StringBuilder ErrorLog = new StringBuilder();
                    ErrorLog.Append(ex1.ToString() + "\n");
                    GenerateMenuLog(ErrorLog.ToString());
                    Message = "Error On Loading";
                    Serilog.Log.Error(ex1, ex1.Message);
                }
            }
            catch (Exception ex)
            {
                Message = "Error On Loading";
                ViewData["ErrorLabel"] = Message;
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Fills ViewData with the database version, the background image and branding text; any
        /// failure is only logged, so entries after the failing step stay unset.
        /// </summary>
        public void SetDashboardBasicDetail(int OrgId)
        {

            try
            {
                string _ImageAccess = "~/images/" + OrgId + "/Other";

                DataSet dsVersion = new DataSet();
                string strVersion = "Select VersionNumber from sSystem.tDatabaseInfo";

                using IDbConnection db = new SqlConnection(strConnectionString.Value.DefaultConnection);
                if (db.State == ConnectionState.Closed)
                    db.Open();

                // If the query yields no value, the ToString call throws, the catch logs it and
                // the background and brand steps below are skipped for this request.
                var strVersionNumber = db.ExecuteScalar(strVersion).ToString();

                if (strVersionNumber != null)
                    ViewData["VersionLabel"] = " | Version Number : " + strVersionNumber;

                GetBackGroundImage();

                XDocument xdoc;

                // Reads ContentTemplates/Brand/BrandConfiguration.xml under the web root; every
                // item element gives a key/value pair, and a duplicate or absent key attribute
                // makes ToDictionary throw into the catch.
                xdoc = XDocument.Load(_environment.WebRootPath + "/ContentTemplates/Brand/BrandConfiguration.xml");

                Dictionary<string, string> appSettings = xdoc.Descendants("item").ToDictionary(p => (string)p.Attribute("key"), q => (string)q.Attribute("value"));


                // Each brand key is optional; a missing key leaves its ViewData entry unset rather
                // than empty.
                if (appSettings.ContainsKey("BrandName"))
                {
                    var brand = appSettings["BrandName"];
                    ViewData["BrandName"] = brand;
                }

                if (appSettings.ContainsKey("BrandSupport"))
                {
                    var support = appSettings["BrandSupport"];
                    ViewData["WriteToUs"] = support;
                }

                if (appSettings.ContainsKey("BrandWebSite"))
                {
                    var website = appSettings["BrandWebSite"];
                    ViewData["BrandWebsite"] = website;
                }
                if (appSettings.ContainsKey("BrandContact"))
                {
                    var contact = appSettings["BrandContact"];
                    ViewData["BrandContact"] = contact;
                }


                // Builds the licence line: with BrandLicenseNo X1 and BrandLicenseTo Org it reads
                // "Licenced No : X1 | Licenced To : Org"; with only the number it ends in " | ".
                var license = "";
                if (appSettings.ContainsKey("BrandLicenseNo"))
                {
                    license = "Licenced No : " + appSettings["BrandLicenseNo"] + " | ";
                    // The licence number is also kept in the session through the static accessor,
                    // so it stays available after this request.
                    _httpContextAccessor.HttpContext.Session.SetString("LicenceNo", appSettings["BrandLicenseNo"]);
                }
                if (appSettings.ContainsKey("BrandLicenseTo"))
                {
                    license += "Licenced To : " + appSettings["BrandLicenseTo"];
                }
                ViewData["BrandLicense"] = license;



                // Same pattern as the licence line: PoweredBy is followed by " | ", then the
                // developed-by text is appended when present.
                var PoweredBy = "";
                if (appSettings.ContainsKey("PoweredBy"))
                {
                    PoweredBy = "PoweredBy : " + appSettings["PoweredBy"] + " | ";
                }
                if (appSettings.ContainsKey("BrandDevelopedBy"))
                {
                    PoweredBy += "Developed By : " + appSettings["BrandDevelopedBy"];
                }
                ViewData["BrandPowered"] = PoweredBy;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }
        /// <summary>
        /// Handles the login form post: DefaultOrgId, UserName, UserPassword and StoreLocationId
        /// come from model binding, and every path ends by returning the page.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            Response.Headers.Remove("Content-Security-Policy");
            string policy = configuration.GetSection("CSPPolicy:Policy").Value;
            Response.Headers["Content-Security-Policy"] = policy;
            Helper ConfigurationHelper = new Helper(strConnectionString);
            try
            {
                bool isStopService = false;
                // At this point strConnectionString is still the injected default, so the
                // auto-stop client is built on it; the org's connection is chosen only by
                // FillStoreLocation below.
                isStopService = await objAutoStopService.fnAutoStopService(DefaultOrgId);
                if (isStopService)
                {
                    string url1;
                    url1 =
                            $"{Request.Scheme}://{Request.Host}{Request.PathBase}"
                        + "/Pages/BaseFramework/Security/AutoStopService";
                    Response.Redirect(url1, false);
                    return Page();
                }
                // From here on strConnectionString points at DefaultOrgId's database, and all
                // later helpers in this request use it.
                await FillStoreLocation(UserName, DefaultOrgId.ToString());
                IsLoginWithOTP = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(DefaultOrgId.ToString()), Convert.ToInt64(0), "Security.IsLoginOTPOn", 0));
                IsSignupWithOTP = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(DefaultOrgId.ToString()), Convert.ToInt64(0), "Security.IsSignupOn", 0));


                // When any of these keyword tests matches, the page is returned at once without a
                // message and no login is tried; a null UserName or UserPassword throws here and
                // ends in the catch.
                if (UserName.ToUpper().Contains("INSERT") || UserName.ToUpper().Contains("UPDATE") || UserName.Contains("DELETE")
                   || UserPassword.ToUpper().Contains("INSERT") || UserPassword.ToUpper().Contains("UPDATE") || UserPassword.ToUpper().Contains("DELETE"))
                {
                    return Page();

                }
                isLDAP = false;
                if (LordeFen.Web.Startup.AuthenticationMode == "LDAP" && UserName.ToUpper() != "ADMIN" && UserName.ToUpper() != "SYSSUPERADMIN")
                {
                    isLDAP = true;
                    string _path = "LDAP://DC=" + LordeFen.Web.Startup.DomainName + ",DC=" + LordeFen.Web.Startup.DomainExtention;
                    LdapAuthentication adAuth = new LdapAuthentication(_path);
                    // IsAuthenticatedLDAP receives no user name or password; on success
                    // SimpleLoginProcess still runs the database login with the posted
                    // credentials.
                    if (adAuth.IsAuthenticatedLDAP())
                    {
                        String groups = string.Empty;
                        await SimpleLoginProcess();
                    }
                    else
                    {
                        Message = "User not authenticated";
                        ViewData["ErrorLabel"] = "User not authenticated";
                    }

                }
                else if (LordeFen.Web.Startup.AuthenticationMode == "LDAPWithLogin" && UserName.ToUpper() != "ADMIN" && UserName.ToUpper() != "SYSSUPERADMIN")
                {
                    isLDAP = true;
                    string _path = "LDAP://DC=" + LordeFen.Web.Startup.DomainName + ",DC=" + LordeFen.Web.Startup.DomainExtention;
                    LdapAuthentication adAuth = new LdapAuthentication(_path);
                    // LDAPWithLogin decrypts the posted password and checks it against the
                    // directory under Startup.DomainName before the database login runs.
                    if (adAuth.IsAuthenticated(LordeFen.Web.Startup.DomainName, UserName, Common.DecryptStringAES(UserPassword)))
                    {
                        String groups = adAuth.GetGroups();
                        await SimpleLoginProcess();
                    }
                    else
                    {
                        Message = "User not authenticated";
                        ViewData["ErrorLabel"] = "User not authenticated";
                    }
                }
                else
                {
                    // Any other mode, or ADMIN/SYSSUPERADMIN in an LDAP mode, goes straight to the
                    // database login.
                    isLDAP = false;
                    await SimpleLoginProcess();
                }
                // These steps run after every branch; PrepareCaptchaForLoginPage issues another
                // captcha even if SimpleLoginProcess already made one, and the page shows the
                // newest id.
                IsSignupWithOTP = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(DefaultOrgId.ToString()), Convert.ToInt64(0), "Security.IsSignupOn", 0));
                PrepareCaptchaForLoginPage();
                SetDashboardBasicDetail(DefaultOrgId);
                return Page();
            }
            catch (Exception ex)
            {
                // A reason the login process had already shown (e.g. the database's message) stays.
                if (string.IsNullOrEmpty(Message))
                    Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
                // The catch repeats the page preparation; if one of these calls throws too, that
                // exception leaves the handler.
                IsSignupWithOTP = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(DefaultOrgId.ToString()), Convert.ToInt64(0), "Security.IsSignupOn", 0));
                PrepareCaptchaForLoginPage();
                SetDashboardBasicDetail(DefaultOrgId);

                return Page();
            }
        }
        /// <summary>
        /// Looks for a login background image and stores its URL in ViewData; the folder path is
        /// the web root followed by the literal text "~/ContentTemplates/Brand/login".
        /// </summary>
        public void GetBackGroundImage()
        {
            try
            {
                string path = _environment.WebRootPath;
                path += "~/ContentTemplates/Brand/login";
                if (Directory.Exists(path))
                {
                    string[] d = Directory.GetFiles(path);
                    // The first .jpg, .jpeg, .gif or .png whose name contains "loginbg" in any
                    // case wins, in the order Directory.GetFiles returns them.
                    foreach (string f in d)
                    {
                        if (Path.GetExtension(f).ToLower() == ".jpg" || Path.GetExtension(f).ToLower() == ".jpeg" || Path.GetExtension(f).ToLower() == ".gif" || Path.GetExtension(f).ToLower() == ".png")
                        {
                            if (Path.GetFileNameWithoutExtension(f).ToLower().Contains("loginbg"))
                            {
                                // The web path is the part after "\wwwroot" with backslashes
                                // turned into slashes, e.g.
                                // C:\site\wwwroot\ContentTemplates\Brand\login\LoginBG.png becomes
                                // /ContentTemplates/Brand/login/LoginBG.png; a path without
                                // "\wwwroot" throws and is only logged.
                                string filename = f.Split("\\wwwroot")[1].Replace("\\", "/");
                                ViewData["background-image"] = Url.Content(filename);
                                return;
                            }
                        }
                    }
                }
                // Used when the folder does not exist or has no matching image.
                ViewData["background-image"] = Url.Content("~/ContentTemplates/Brand/login/LoginBG.jpg");
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
        }
        /// <summary>
        /// Sends a one-time password; the JSON body must hold UserName, OrgIdOTP and
        /// StoreLocationId as JSON strings, since a numeric or absent value makes the dynamic
        /// conversion throw and the call returns "Some Error Occured".
        /// </summary>
        public async Task<JsonResult> OnPostSendOTP([FromBody] object str)
        {
            try
            {
                dynamic values = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
                string LUserName = values.UserName.Value;
                string LOrgId = values.OrgIdOTP.Value;
                string LStoreLocationId = values.StoreLocationId.Value;
                // A user name containing one of these keywords gets Message "0" with "Username is
                // not valid" and no database call is made.
                if (LUserName.ToUpper().Contains("INSERT") || LUserName.ToUpper().Contains("UPDATE") || LUserName.Contains("DELETE"))
                {
                    return new JsonResult(new { Message = "0", ErrorMessage = "Username is not valid" });
                }
                // The stored procedure is called with the user name, the org id from the body and
                // a created-user id of 1; only the first row of the first table is read.
                DataSet dsResult = await clOnnObj.getDataSetAsync("[sSecurity].[pValidateUserLoginOTP]", System.Data.CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, LUserName), clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LOrgId), clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 1.ToString()));
                if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0] != null && dsResult.Tables[0].Rows.Count > 0)
                {
                    string Res = dsResult.Tables[0].Rows[0]["Res"].ToString();
                    string Message = dsResult.Tables[0].Rows[0]["Message"].ToString();
                    string MobileNumber = dsResult.Tables[0].Rows[0]["MobileNumber"].ToString();
                    string EmailId = dsResult.Tables[0].Rows[0]["EmailId"].ToString();
                    string AlertConfg = dsResult.Tables[0].Rows[0]["AlertConfg"].ToString();
                    string OTP = dsResult.Tables[0].Rows[0]["OTP"].ToString();
                    string EmployeeName = dsResult.Tables[0].Rows[0]["EmployeeName"].ToString();
                    // Res "1" means the procedure accepted the user; the message row holds the
                    // contact details, the subject "OTP" and a text that includes the OTP.
                    if (Res == "1")
                    {
                        DataTable dataTable = new DataTable();
                        dataTable.Columns.Add("MobileNo", typeof(string));
                        dataTable.Columns.Add("EmailId", typeof(string));
                        dataTable.Columns.Add("MsgText", typeof(string));
                        dataTable.Columns.Add("Subject", typeof(string));
                        dataTable.Rows.Add(MobileNumber, EmailId, "Hello " + EmployeeName + ", Kindly find your One Time password(" + OTP + ") to login into the Lordefen application.", "OTP");
                        DataSet dsNew = new DataSet();
                        dsNew.Tables.Add(dataTable);
                        LordeFen.Core.Framework.UtilityBE.StatusInfo StatusInfoData1 = new LordeFen.Core.Framework.UtilityBE.StatusInfo();
                        LordeFen.Core.Framework.UtilityBE.StatusInfo StatusInfoData2 = new LordeFen.Core.Framework.UtilityBE.StatusInfo();

                        // AlertConfg picks the channels: "All" sends SMS and email, "Mail" only
                        // email, "SMS" only SMS; any other value sends nothing and ends in "Please
                        // try Again."
                        if (AlertConfg == "All")
                        {
                            // The org id for sending comes from appSettings:DefaultOrgId in
                            // configuration, not from OrgIdOTP in the request body.
                            StatusInfoData1 = await AlertNotificationClient.SendSMS(dsNew, "Custom", 29, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                            StatusInfoData2 = await EmailHelper.SendEmail(dsNew, "Custom", 29, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                        }
                        else if (AlertConfg == "Mail")
                        {
                            StatusInfoData2 = await EmailHelper.SendEmail(dsNew, "Custom", 29, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                        }
                        else if (AlertConfg == "SMS")
                        {
                            StatusInfoData1 = await AlertNotificationClient.SendSMS(dsNew, "Custom", 29, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                        }

                        // Only the status id pairs (SMS, email) of (1,1), (1,0) and (0,1) count as
                        // sent, each with its own text; any other pair returns Message 0.
                        if ((StatusInfoData1.StatusId == 1 && StatusInfoData2.StatusId == 1))
                        {
                            return new JsonResult(new { Message = 1, ErrorMessage = "OTP is sent to your Mobile Number & Email" });
                        }
                        else if ((StatusInfoData1.StatusId == 1 && StatusInfoData2.StatusId == 0))
                        {
                            return new JsonResult(new { Message = 1, ErrorMessage = "OTP is sent to your Mobile Number" });
                        }
                        else if ((StatusInfoData1.StatusId == 0 && StatusInfoData2.StatusId == 1))
                        {
                            return new JsonResult(new { Message = 1, ErrorMessage = "OTP is sent to your Email" });
                        }
                        else
                        {
                            return new JsonResult(new { Message = 0, ErrorMessage = "Please try Again." });
                        }
                    }
                    else
                    {
                        // For any other Res, the procedure's own Res and message go back to the
                        // caller; Message here is the local from the row, not the page property.
                        return new JsonResult(new { Message = Res, ErrorMessage = Message });
                    }
                }
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }
            // Reached when the procedure returns no rows or any step above throws.
            return new JsonResult(new { Message = 0, ErrorMessage = "Some Error Occured" });
        }
        /// <summary>
        /// Fixed entry point for org 3001: it records "?handler=Calterio" in the LoginURL cookie,
        /// switches to ConnectionStrings:3001 and runs OnGet with that org, whose OrgId branch
        /// repeats the same lookup.
        /// </summary>
        public async Task OnGetCalterio()
        {
            Response.Cookies.Append("LoginURL", "?handler=Calterio", LordeFen.Web.Startup.AppCookieOptions);
            int Orgid = 3001;
            ConnectionStrings connectionString = new ConnectionStrings();
            connectionString.DefaultConnection = configuration["ConnectionStrings:" + Orgid];
            strConnectionString = Options.Create(connectionString);
            await OnGet(Orgid);
        }
        /// <summary>
        /// Checks the location and captcha, hashes the password, applies the single-session rule
        /// and then runs LoginProcess and CheckLoginValid; IsIgnoreCaptchaOnSSO is true only for
        /// OnGet's automatic SSO sign-in.
        /// </summary>
        public async Task SimpleLoginProcess(bool IsIgnoreCaptchaOnSSO = false)
        {
            string CaptchaId = null;
            int orgId = int.Parse(DefaultOrgId.ToString());
            {
                // Remember-me writes UserName and StoreLocationId and always deletes any Password
                // cookie; a null UserName or UserPassword passes these != string.Empty tests.
                if (UserName != string.Empty && UserPassword != string.Empty && StoreLocationId != 0)
                {
                    if (chkRememberMe)
                    {
                        Response.Cookies.Append("UserName", UserName.ToString(), LordeFen.Web.Startup.AppCookieOptions);
                        Response.Cookies.Delete("Password", LordeFen.Web.Startup.AppCookieOptions);
                        Response.Cookies.Append("StoreLocationId", StoreLocationId.ToString(), LordeFen.Web.Startup.AppCookieOptions);
                    }
                }
                else if (UserName == "SysSuperAdmin" && UserPassword != string.Empty)
                {
                    if (chkRememberMe)
                    {
                        Response.Cookies.Append("UserName", UserName.ToString(), LordeFen.Web.Startup.AppCookieOptions);
                        Response.Cookies.Delete("Password", LordeFen.Web.Startup.AppCookieOptions);
                    }
                }
            }
            Helper ConfigurationHelper = new Helper(strConnectionString);
            HideLocationDropdownOnLogin = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(orgId.ToString()), Convert.ToInt64(0), "Security.HideLocationDropdownOnLogin", 0));
            // Stops here when no location is chosen, unless the user is "SysSuperAdmin" in exact
            // case or the org hides the dropdown; ModelState.Clear makes the form show the model
            // values, so the captcha box renders empty.
            if (StoreLocationId == 0 && UserName != "SysSuperAdmin" && HideLocationDropdownOnLogin == false)
            {
                Message = "Select Location To Login";
                ViewData["ErrorLabel"] = "Select Location To Login";
                Helper ConfigurationHelper1 = new Helper(strConnectionString);
                if (Convert.ToBoolean(ConfigurationHelper1.GetUserConfigurationValueDirect(int.Parse(orgId.ToString()), Convert.ToInt64(0), "Security.IsCaptchaValidation", 0)))
                {
                    FillCapctha();
                }
                txtCaptcha = null;
                ModelState.Clear();
            }
            else
            {
                // SysSuperAdmin in any case is always checked against org 1, whatever org the form
                // posted.
                if (UserName.ToUpper() == "SYSSUPERADMIN")
                {
                    orgId = 1;
                }
                // The "Azure" session flag, set only by OnGet's SSO path, means UserPassword
                // already holds the stored value; otherwise the posted ciphertext is decrypted and
                // then hashed with Common.EncryptToHashString.
                if (HttpContext.Session.GetString("Azure") != null && HttpContext.Session.GetString("Azure").ToUpper() == "TRUE")
                {
                    hashedPassword = UserPassword;
                }
                else
                {
                    string decryptedUserPassword = Common.DecryptStringAES(UserPassword);
                    hashedPassword = Common.EncryptToHashString(decryptedUserPassword, configuration);
                }

                ViewData["pwd"] = hashedPassword;
                // The captcha is checked only when the org setting is on, this is not the SSO
                // sign-in and the post is not the answer to a session warning.
                if (orgId.ToString() != "" && orgId != 0)
                {
                    Helper ConfigurationHelperNew = new Helper(strConnectionString);
                    if (Convert.ToBoolean(ConfigurationHelperNew.GetUserConfigurationValueDirect(int.Parse(orgId.ToString()), Convert.ToInt64(0), "Security.IsCaptchaValidation", 0)) && IsIgnoreCaptchaOnSSO == false && IsSessionWarningProcessdone == false)
                    {
                        // An empty captcha gets a message and a new captcha, and the method
                        // returns without trying the login.
                        if (string.IsNullOrEmpty(txtCaptcha))
                        {
                            Message = "Enter captcha code.";
                            FillCapctha();
                            return;
                        }

                        try
                        {
                            // CaptchaId is the encoded id the page posted back; if decoding fails
                            // it stays null and the session lookup below finds nothing, so the
                            // check fails.
                            CaptchaId = Common.Decode((string)Request.Form["CaptchaId"]);
                        }
                        catch (Exception e)
                        {
                            Serilog.Log.Error(e, e.Message);
                        }

                        string entered = txtCaptcha?.Trim();
                        string stored = HttpContext.Session.GetString("CaptchaCode_" + CaptchaId);

                        // The match is exact and case-sensitive: stored "aB3xYz" rejects "ab3xyz";
                        // a missing stored code also fails, and each failure issues a new captcha.
                        if (string.IsNullOrEmpty(stored) || !string.Equals(entered, stored, StringComparison.Ordinal))
                        {
                            Message = "Enter valid captcha code.";
                            FillCapctha();
                            txtCaptcha = null;
                            ModelState.Clear();
                            return;
                        }
                    }
                }
                if (AllowMoreSessions == true)
                {
                    // With more sessions allowed, the login runs at once and no already-logged-in
                    // check is made.
                    var result = LoginProcess(orgId, hashedPassword, false);
                    CheckLoginValid(result.IsValid, result.errMessage, orgId);
                }
                else
                {
                    LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB securityDB = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(strConnectionString);

                    // Blocks on the async call with .Result, as LoginProcess also does for its own
                    // calls.
                    var IsuserAlreadyLoggedIn = securityDB.IsUserAlreadyLoggedIn(orgId, UserName, hashedPassword).Result;
                    // When the user already has a live session, the page is returned with
                    // IsDisplaySessionWarning set; the next post with IsSessionWarningProcessdone
                    // true goes straight to LoginProcess.
                    if (IsuserAlreadyLoggedIn == true && IsSessionWarningProcessdone == false)
                    {
                        IsDisplaySessionWarning = true;
                        Helper ConfigurationHelperNewCaptcha = new Helper(strConnectionString);
                        if (Convert.ToBoolean(ConfigurationHelperNewCaptcha.GetUserConfigurationValueDirect(int.Parse(orgId.ToString()), Convert.ToInt64(0), "Security.IsCaptchaValidation", 0))
                            && IsIgnoreCaptchaOnSSO == false
                            && !string.IsNullOrEmpty((string)Request.Form["CaptchaId"]))
                        {
                            // Puts the posted captcha id back into ViewData so the re-rendered
                            // page still refers to the same stored code.
                            ViewData["CaptchaId"] = Request.Form["CaptchaId"];
                        }
                    }
                    else
                    {
                        var result = LoginProcess(orgId, hashedPassword, false);
                        CheckLoginValid(result.IsValid, result.errMessage, orgId);
                        // After the attempt, the used code is taken out of the session so it
                        // cannot pass a later check.
                        if (!string.IsNullOrEmpty(CaptchaId))
                            HttpContext.Session.Remove("CaptchaCode_" + CaptchaId);
                    }
                }
            }
        }
        /// <summary>
        /// Runs after LoginProcess; when the login is valid it reads the profile that
        /// SetUserSession stored, so it must not run before it, and when invalid it only records
        /// the failed attempt.
        /// </summary>
        public void CheckLoginValid(bool IsValid, string message, int OrgId)
        {
            if (IsValid)
            {
                string query = QueryMasterRepository.AqsmQueryMasterRepository.s;
                // The scalar decides whether password expiry is checked; empty means off, and text
                // other than true or false makes Convert.ToBoolean throw.
                var enabledexpirecheck = this.clOnnObj.pQueryScalarSQL(query, this.clOnnObj.GetSqlParam("@rDefaultOrgId", SqlDbType.BigInt, DefaultOrgId.ToString()));
                bool status = false;
                if (!string.IsNullOrEmpty(enabledexpirecheck))
                {
                    status = Convert.ToBoolean(enabledexpirecheck);
                }

                if (status && UserName.Trim().Length > 0)
                {
                    string querystatus = QueryMasterRepository.AqtbQueryMasterRepository.s;
                    var PasswordExpireDate_java = this.clOnnObj.pQueryScalarSQL(querystatus, this.clOnnObj.GetSqlParam("@rDefaultOrgId", SqlDbType.Int, DefaultOrgId.ToString()), this.clOnnObj.GetSqlParam("@rLoginTitle", SqlDbType.VarChar, UserName));
                    if (!string.IsNullOrEmpty(PasswordExpireDate_java))
                    {
                        // Expiry applies when today is on or after the stored date; the date text
                        // is parsed with Convert.ToDateTime under the current culture.
                        if (DateTime.Today >= Convert.ToDateTime(PasswordExpireDate_java))
                        {
                            // Step 1: Generate Random Token
                            byte[] tokenBytes = new byte[32];
                            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                            {
                                // 32 random bytes give a 44-character Base64 token ending in one
                                // "=", which holds "+", "/" and "=", hence the escaping in the
                                // redirect URL.
                                rng.GetBytes(tokenBytes);
                            }

                            // Step 1a: Convert Token To String
                            string token = Convert.ToBase64String(tokenBytes);

                            // Step 2: Hash Token
                            string tokenHash = Common.EncryptToHashString(token, configuration);

                            // Step 3: Save Hash Only
                            string queryinsert = QueryMasterRepository.AvnqQueryMasterRepository.s;
                            // Only the hash of the token is saved against the user id; the plain
                            // token travels only in the reset link.
                            this.clOnnObj.ExecuteQuerySQL(queryinsert,
                            clOnnObj.GetSqlParam("@TokenHash", SqlDbType.VarChar, 255, tokenHash),
                            clOnnObj.GetSqlParam("@UserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));

                            //Checking If User Is Not Admin/privilege Admin Role Then Only Allow Them To Redirect To ResetPassword Page
                            if (UserName.Trim().ToUpper() != "ADMIN" && UserName.Trim().ToUpper() != "SYSSUPERADMIN"
                                && LordeFen.SessionHelper.SecuritySession.UserProfile.RoleId != LordeFen.Core.IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, 2)
                                && LordeFen.SessionHelper.SecuritySession.UserProfile.RoleId != LordeFen.Core.IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, 1)
                                && HttpContext.Session.GetString("Azure") == null)
                            {
                                // Response.Redirect with true sends a permanent redirect; the
                                // method keeps running after it, so the token cookie and dashboard
                                // steps below still execute.
                                Response.Redirect(Url.Content("~/Pages/Baseframework/Security/ResetPassword?Token=" + Uri.EscapeDataString(token)), true);
                            }

                        }
                    }
                }

                string query1 = QueryMasterRepository.AqtvQueryMasterRepository.s;
                // Runs the login-time update for the profile's org and user synchronously through
                // .Result.
                var ret = this.clOnnObj.ExecuteDMLSQLAsync(query1,CommandType.Text, this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), this.clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())).Result;

                string selectAlert = string.Empty;

                // The "Alert" session flag becomes "True" when this org has any ModuleId 2
                // permission row and "False" when it has none or no data set comes back.
                selectAlert = "Select * From sSecurity.tModulePermission  WITH (NOLOCK)Where ModuleId=2 AND OrgId = @rOrgId";
                DataSet result = this.clOnnObj.getDataSetAsync(selectAlert, System.Data.CommandType.Text, this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())).Result;
                if (result != null)
                {
                    if (result.Tables[0] != null)
                    {
                        if (result.Tables[0].Rows.Count > 0)
                        {
                            HttpContext.Session.SetString("Alert", "True");
                        }
                        else
                        {
                            HttpContext.Session.SetString("Alert", "False");
                        }
                    }
                }
                else
                {
                    HttpContext.Session.SetString("Alert", "False");
                }

                TokenGeneration user = new TokenGeneration(_tokenManagement);
                // The token carries the user id, display title, location, org and access type
                // taken from the stored profile.
                string loginToken = user.GetLoginToken(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.AccessTypeId.ToString());
                // Convert.ToBoolean of a missing setting is false, so the cookie is only marked
                // Secure when appSettings:IsAlwaysSecure is explicitly true.
                if (Convert.ToBoolean(configuration["appSettings:IsAlwaysSecure"]) == true)
                {
                    Response.Cookies.Append("UserDetailToken", loginToken, new CookieOptions { Secure = true });

                }
                else
                {
                    Response.Cookies.Append("UserDetailToken", loginToken);

                }
                // Fills the dashboard texts and menus that the redirected page reads from the
                // session.
                SetDashBoardDetails();
            }
            else
            {
                {
                    // Each failed login is recorded with the session id, the address from
                    // GetVisitorIPAddress and the reason; single quotes in the name are doubled
                    // before binding, so O'Neil is sent as O''Neil.
                    string strSessionId = HttpContext.Session.Id.ToString();
                    string LocalAddress = GetVisitorIPAddress(true);
                    var query1 = QueryMasterRepository.AtqfQueryMasterRepository.s;
                    var INSRES = this.clOnnObj.ExecuteDMLSQLAsync(query1, CommandType.Text, this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    this.clOnnObj.GetSqlParam("@rUserName", SqlDbType.VarChar, UserName.Trim().Replace("'", "''").ToString()),
                    this.clOnnObj.GetSqlParam("@rLocalAddress", SqlDbType.VarChar, LocalAddress.ToString()),
                    this.clOnnObj.GetSqlParam("@rSessionId", SqlDbType.VarChar, strSessionId.ToString()),
                    this.clOnnObj.GetSqlParam("@rFailedReason", SqlDbType.VarChar, message.ToString())).Result;
                }
            }
        }
        /// <summary>
        /// Loads the user's locations and switches strConnectionString to the connection under
        /// "ConnectionStrings:" plus orgid for the rest of the request; on any error it logs and
        /// returns null, leaving TagOptions as it was.
        /// </summary>
        public async Task<JsonResult> FillStoreLocation(string UserName, string orgid)
        {
            try
            {
                LordeFen.Core.ConnectionStrings connectionString = new LordeFen.Core.ConnectionStrings();
                connectionString.DefaultConnection = configuration["ConnectionStrings:" + orgid];
                strConnectionString = Options.Create(connectionString);
                clOnnObj = new LordeFen.Core.Common.clConn(strConnectionString);
                bool SAML = bool.Parse(LordeFen.Web.Startup.SAML);
                bool OpenIdConnectAzureAd = bool.Parse(LordeFen.Web.Startup.OpenIdConnectAzureAd);
                var strOrgList = QueryMasterRepository.AvgaQueryMasterRepository.s;
                // The user name is trimmed and has single quotes doubled before it is bound; a
                // null name throws and ends in the catch.
                IEnumerable<SelectListItem> LstStoreLocation = await clOnnObj.ExecuteSQLAsync<SelectListItem>(strOrgList, CommandType.Text,
                   this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()), this.clOnnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, UserName.Trim().Replace("'", "''").ToString()));

                this.TagOptions = LstStoreLocation.ToList();

                Helper ConfigurationHelper = new Helper(strConnectionString);
                // int.Parse throws on a non-numeric orgid, which also ends in the catch.
                HideLocationDropdownOnLogin = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(orgid), Convert.ToInt64(0), "Security.HideLocationDropdownOnLogin", 0));
                // The else-if below is true exactly when this test is false, so one of the two
                // branches always runs.
                if ((SAML || OpenIdConnectAzureAd) && HttpContext.User.Identity.IsAuthenticated)
                {
                    string strOrgList1 = QueryMasterRepository.AvgdQueryMasterRepository.s;
                    IEnumerable<ClsStoreLocation> StoreLocationList1 = await clOnnObj.ExecuteSQLAsync<ClsStoreLocation>(strOrgList1, CommandType.Text, this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()), this.clOnnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, UserName.Trim().Replace("'", "''").ToString()));
                    this.StoreLocationList = StoreLocationList1.ToList();
                    if(this.StoreLocationList != null && this.StoreLocationList.Count > 0)
                    {
                        // Value is a string parsed with Convert.ToInt32, so a non-numeric value
                        // throws into the catch.
                        this.StoreLocationId = Convert.ToInt32(this.StoreLocationList[0].Value);
                        this.StoreLocation = this.StoreLocationList[0].Text;
                    }
                    
                }
                else if (!(SAML || OpenIdConnectAzureAd) || (SAML || OpenIdConnectAzureAd) && !HttpContext.User.Identity.IsAuthenticated)
                {
                    // With the dropdown hidden the user cannot choose, so the first listed
                    // location is used.
                    if (HideLocationDropdownOnLogin == true)
                    {
                        string strOrgList1 = QueryMasterRepository.AvgdQueryMasterRepository.s;
                        IEnumerable<ClsStoreLocation> StoreLocationList1 = await clOnnObj.ExecuteSQLAsync<ClsStoreLocation>(strOrgList1, CommandType.Text, this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()), this.clOnnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, UserName.Trim().Replace("'", "''").ToString()));
                        this.StoreLocationList = StoreLocationList1.ToList();
                        if (this.StoreLocationList != null && this.StoreLocationList.Count > 0)
                        {
                            this.StoreLocationId = Convert.ToInt32(this.StoreLocationList[0].Value);
                            this.StoreLocation = this.StoreLocationList[0].Text;
                        }

                    }
                }
                return new JsonResult(TagOptions);
            }
            catch (Exception e)
            {

                Serilog.Log.Error(e, e.Message);
            }
            return null;
        }
        /// <summary>
        /// Form post used by the page to reload locations for a typed user name and org; it returns
        /// FillStoreLocation's JSON list, or null when loading failed.
        /// </summary>
        public async Task<JsonResult> OnPostFillStoreLocation(
 [FromForm] string UserName,
 [FromForm] string orgid)
        {
            var test = await FillStoreLocation(UserName, orgid);
            return test;
        }
        /// <summary>
        /// Posts a JSON-serialized query text to api/v1.0/Login/loginuser on the current host and
        /// returns the raw response body.
        /// </summary>
        public async Task<string> callLoginApi()
        {
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Add("AuthenticationKey", "AUTHENTICATION_KEY_PLACEHOLDER");
            string Test = QueryMasterRepository.AtbyQueryMasterRepository.s;
            // Serializing a string with JsonConvert yields a quoted JSON string literal, which
            // StringContent sends with its default text/plain UTF-8 content type.
            String json = JsonConvert.SerializeObject(Test, Formatting.Indented);
            HttpContent content = new StringContent(json);
            string contents;
            using (var response = await client.PostAsync($"{Request.Scheme}://{Request.Host}{Request.PathBase}/" + "/api/v1.0/Login/loginuser", content))
            {
                var responsestring = await response.Content.ReadAsStringAsync();
                 contents = responsestring;
                
            }
            return contents;
        }

        /// <summary>
        /// Makes a new six-character captcha and stores it in the session; errors are caught here
        /// and only set Message, so callers do not see them.
        /// </summary>
        private void FillCapctha()
        {
            try
            {
                // 57 characters that leave out 0, 1, I, O and l; six picks give 57^6, about 3.4 ×
                // 10^10, codes.
                const string alphabet = "23456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz";
                var captcha = new System.Text.StringBuilder();

                for (int i = 0; i < 6; i++)
                {
                    // RandomNumberGenerator.GetInt32(57) returns 0 to 56 evenly, so each character
                    // is equally likely.
                    captcha.Append(alphabet[System.Security.Cryptography.RandomNumberGenerator.GetInt32(alphabet.Length)]);
                }

                var captchaValue = captcha.ToString();
                // Each call adds a new session key "CaptchaCode_" plus a 32-hex id; older keys
                // stay until SimpleLoginProcess removes a used one or the session ends.
                var captchaId = Guid.NewGuid().ToString("N");

                HttpContext.Session.SetString("CaptchaCode_" + captchaId, captchaValue);

                // Only the encoded id goes to the page; OnGetCaptchaImage and SimpleLoginProcess
                // decode it to find the code.
                this.ViewData["CaptchaId"] = Common.Encode(captchaId);
                this.captchacodediv = true;
                this.Captchadiv = true;
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Gives the page a new captcha without a full reload; the JSON returns the encoded id,
        /// which the page then passes to OnGetCaptchaImage.
        /// </summary>
        public JsonResult OnGetRefreshCaptcha()
        {
            try
            {
                FillCapctha();
                return new JsonResult(new { Message = 1, Messge = "Successfully created", captchaId = ViewData["CaptchaId"]?.ToString() });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { Message = 0, Messge = "Error on creation" });
            }
        }
        /// <summary>
        /// Returns 404 for an empty id, an id that decodes to nothing, or an id with no code in
        /// this session; otherwise it returns the PNG.
        /// </summary>
        public IActionResult OnGetCaptchaImage(string id)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(id))
                    return NotFound();

                string captchaId = Common.Decode(id);

                if (string.IsNullOrWhiteSpace(captchaId))
                    return NotFound();

                string captchaCode = HttpContext.Session.GetString("CaptchaCode_" + captchaId);

                if (string.IsNullOrWhiteSpace(captchaCode))
                    return NotFound();

                var imageBytes = GenerateCaptchaImage(captchaCode);

                return File(imageBytes, "image/png");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return NotFound();
            }
        }
        /// <summary>
        /// Draws the code on a 150×45 image over a light gray background with 8 random lines and 40
        /// dots as noise, then encodes it as PNG.
        /// </summary>
        private byte[] GenerateCaptchaImage(string captchaCode)
        {
            using (SKBitmap bitmap = new SKBitmap(150, 45))
            using (SKCanvas canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(new SKColor(220, 220, 220));

                // System.Random only places the noise; the code itself comes from FillCapctha's
                // cryptographic generator.
                var random = new Random();

                using (var linePaint = new SKPaint())
                {
                    linePaint.Color = new SKColor(150, 150, 150);
                    linePaint.StrokeWidth = 1;
                    linePaint.IsAntialias = true;
                    linePaint.Style = SKPaintStyle.Stroke;

                    for (int i = 0; i < 8; i++)
                    {
                        canvas.DrawLine(
                            random.Next(150),
                            random.Next(45),
                            random.Next(150),
                            random.Next(45),
                            linePaint
                        );
                    }
                }

                using (var dotPaint = new SKPaint())
                {
                    dotPaint.Color = new SKColor(120, 120, 120);
                    dotPaint.IsAntialias = true;
                    dotPaint.Style = SKPaintStyle.Fill;

                    for (int i = 0; i < 40; i++)
                    {
                        canvas.DrawCircle(
                            random.Next(150),
                            random.Next(45),
                            1,
                            dotPaint
                        );
                    }
                }

                using (var textPaint = new SKPaint())
                using (var font = new SKFont(SKTypeface.FromFamilyName("Consolas", SKFontStyle.Bold), 24))
                {
                    textPaint.Color = new SKColor(30, 30, 30);
                    textPaint.IsAntialias = true;
                    textPaint.Style = SKPaintStyle.Fill;

                    // Drawn at x 10 with the baseline at y 32 in 24-point bold Consolas,
                    // left-aligned.
                    canvas.DrawText(
                        captchaCode,
                        10,
                        32,
                        SKTextAlign.Left,
                        font,
                        textPaint
                    );
                }

                using (var image = SKImage.FromBitmap(bitmap))
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }
        /// <summary>
        /// Static and reads the request through the static accessor; GetLan does not change the
        /// result.
        /// </summary>
        public static string GetVisitorIPAddress(bool GetLan = false)
        {
            var remote = _httpContextAccessor.HttpContext.Connection;
            var ip = remote.RemoteIpAddress; // can be IPv4 or IPv6
            try {
                // When no remote address is known or it is IPv6 link-local or site-local,
                // X-Forwarded-For is tried; the header is parsed as one address, so a list of
                // several does not parse and the first address stays.
                if (ip == null || ip.IsIPv6LinkLocal || ip.IsIPv6SiteLocal)
                {
                    string ipString = _httpContextAccessor.HttpContext.Request.Headers["X-Forwarded-For"];
                    if (System.Net.IPAddress.TryParse(ipString, out var parsed))
                        ip = parsed;

                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

            var result = ip?.ToString();
            if (result == null)
            {
                result = "127.0.0.1";
            }
            return result;
        }

        /// <summary>
        /// Resolves the addresses of the host running this code through Dns.GetHostName, not those
        /// of the client.
        /// </summary>
        public static string GetVisitorIPAddress1(bool GetLan = false)
        {
            try
            {
                string visitorIPAddress = "";
                string stringHostName = Dns.GetHostName();
                IPHostEntry ipHostEntries = Dns.GetHostEntry(stringHostName);
                IPAddress[] arrIpAddress = ipHostEntries.AddressList;

                try
                {
                    // GetLan picks the second-to-last entry and otherwise the last; e.g. with
                    // three addresses, index 1 or 2.
                    if (GetLan)
                    {
                        /* Getting Lan IP Address */
                        visitorIPAddress = arrIpAddress[arrIpAddress.Length - 2].ToString();
                    }
                    else
                    {
                        /* Getting Public IP Address */
                        visitorIPAddress = arrIpAddress[arrIpAddress.Length - 1].ToString();
                    }

                }
                catch
                {
                    // Reached when the list is too short for that index, e.g. one address with
                    // GetLan true, in which case the first address is used.
                    try
                    {
                        /* Getting Local IP Address */
                        visitorIPAddress = arrIpAddress[0].ToString();
                    }
                    catch
                    {
                        try
                        {
                            // An empty list fails above as well, so the addresses are fetched
                            // again with GetHostAddresses and the same index rule applies.
                            arrIpAddress = Dns.GetHostAddresses(stringHostName);
                            /* Getting Lan IP Address */
                            if (GetLan)
                            {
                                visitorIPAddress = arrIpAddress[arrIpAddress.Length - 2].ToString();
                            }
                            else
                            {
                                visitorIPAddress = arrIpAddress[arrIpAddress.Length - 1].ToString();
                            }

                        }
                        catch
                        {
                            // The last fallback; the outer catch returns an empty string only when
                            // the host name or its entry cannot be read.
                            visitorIPAddress = "127.0.0.1";
                        }
                    }
                }
                return visitorIPAddress;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                return "";
            }
        }
        /// <summary>
        /// Validates the credentials with UserManagementService; IsValidUser returns validity, user
        /// id and message, and on success the session is filled and a redirect is issued.
        /// </summary>
        private (bool IsValid, string errMessage) LoginProcess(int orgId, string hashedPassword, bool isLDAP)
        {
            LordeFen.Portal.Portal.Service.UserManagementService cds = new LordeFen.Portal.Portal.Service.UserManagementService(strConnectionString, configuration);
            // Passes the client address, the session id, isLDAP and this host's address; .Result
            // blocks until the check finishes.
            var returnmsg = cds.IsValidUser(orgId, UserName, hashedPassword, GetVisitorIPAddress(), HttpContext.Session.Id, isLDAP, GetVisitorIPAddress1()).Result;
            if (returnmsg.Item1 == true)
            {
                // Item2 is parsed as the user id with long.Parse and must be numeric on success.
                SetUserSession(orgId, long.Parse(returnmsg.Item2));
                DataSet dsSysConfiguration = securityDBObj.GetSystemConfiguration(LordeFen.Core.Common.Common.CheckNullInt(DefaultOrgId.ToString())).Result;
                string LicensedUsername = "";
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsSysConfiguration))
                {
                    LicensedUsername = dsSysConfiguration.Tables[0].Rows[0]["LicensedUsername"].ToString();
                }
                // LicensedUsername is a comma list matched without trimming and ignoring case:
                // "admin,ops" matches "ADMIN", but in "admin, ops" the entry " ops" does not match
                // "ops".
                List<string> myList = LicensedUsername.Split(',').ToList<string>();
                var userCheck = myList.Where(item => UserName.Equals(item, StringComparison.OrdinalIgnoreCase)).ToList();
                // Listed users are sent to the two-factor page with SysUserName in the session,
                // returning before the configuration, menu and consent steps.
                if (userCheck.Count() > 0 && !string.IsNullOrEmpty(userCheck.First()))
                {
                    string url;
                    url =
                         $"{Request.Scheme}://{Request.Host}{Request.PathBase}"
                     + "/Pages/BaseFramework/Security/TwoFactorAuthentication/Authentication";
                    HttpContext.Session.SetString("SysUserName", UserName.Trim());
                    Response.Redirect(url, false);
                    return (true, returnmsg.Item3);
                }
                // All three read SecuritySession.UserProfile, which SetUserSession has just
                // stored.
                SetConfigurationSession();
                ScreengroupSession();
                LordeFen.Infrastructure.Helper.SecurityHelper.SetTaskPermissionSession(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, strConnectionString);
                HttpContext.Session.SetInt32("FileCheck", 1);
                HttpContext.Session.SetString("SessionID", HttpContext.Session.Id.ToString());
                string url2;
                url2 =
                     $"{Request.Scheme}://{Request.Host}{Request.PathBase}"
                 + "/Pages/Common/Default";
                // The redirect is set before the OCR token and consent records are made; GetResult
                // blocks until the OCR call finishes.
                Response.Redirect(url2, false);

                GenerateApiTokenForOcrReaderScreen().GetAwaiter().GetResult();


                // Consent and its log entry are filled from the same profile fields; the return
                // values of both calls are not checked.
                var consent = new UserPrivacyConsent
                {
                    OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                    ParticipantSourceTypeId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserSourceTypeId,
                    ParticipantSourceId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserSourceId,
                    UserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId
                };
                var trackconsent = new UserPrivacyConsentLog
                {
                    OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                    ParticipantSourceTypeId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserSourceTypeId,
                    ParticipantSourceId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserSourceId,
                    UserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId
                };

                var org = _privacyRequest.AddUserPrivacyConsent(consent);
                var log= _privacyRequest.AddUserPrivacyConsentLog(trackconsent);
                return (true, returnmsg.Item3);
            }
            else
            {
                // On failure the service's message is shown and, when the org uses captcha, a new
                // one is issued and the input cleared.
                Message = returnmsg.Item3;
                Helper ConfigurationHelper = new Helper(strConnectionString);
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(orgId, Convert.ToInt64(0), "Security.IsCaptchaValidation", 0)))
                {
                    FillCapctha();
                    txtCaptcha = null;
                    ModelState.Clear();
                }
                return (false, returnmsg.Item3);
            }
        }
        /// <summary>
        /// Builds the LoggedInUser profile, stores it in SecuritySession and sets the home page;
        /// later login steps read this profile.
        /// </summary>
        private void SetUserSession(int orgId, long userid)
        {
            LoggedInUser LoggedInUserObj = new LoggedInUser();
            // Ids above GetBigIntIdForOrg(orgId, 2) load the full profile and save the browser
            // session id; lower ids get a minimal profile with UserPermission "Y".
            if (userid > LordeFen.Core.IdHelper.GetBigIntIdForOrg(orgId, 2))
            {
                LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB securityCommonFunctionsDB = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(strConnectionString, _accessor);
                LoggedInUserObj = securityCommonFunctionsDB.GetLoggedInUser(orgId, userid, StoreLocationId).Result;
                securityCommonFunctionsDB.SaveBrowserSessionIdInUserTable(orgId, userid, HttpContext.Session.Id.ToString());
            }
            else
            {
                LoggedInUserObj.DisplayTitle = UserName;
                LoggedInUserObj.UserId = userid;
                LoggedInUserObj.OrgId = orgId;
                LoggedInUserObj.UserPermission = "Y";
            }
            if (string.IsNullOrEmpty(LoggedInUserObj.MenuId.ToString()) || LoggedInUserObj.MenuId == 0)
            {
                LoggedInUserObj.HomePageUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/Pages/Common/HomePage";
            }
            else
            {
                LoggedInUserObj.HomePageUrl = LoggedInUserObj.HomePageUrl + ("?MenuId=" + LoggedInUserObj.MenuId.ToString());
            }

            // Null text fields and the photo are replaced with empty values so later readers get
            // empty rather than null.
            if (string.IsNullOrEmpty(LoggedInUserObj.BackPageUrl))
            {
                LoggedInUserObj.BackPageUrl = string.Empty;
            }
            if (string.IsNullOrEmpty(LoggedInUserObj.PageName))
            {
                LoggedInUserObj.PageName = string.Empty;
            }
            if (string.IsNullOrEmpty(LoggedInUserObj.StoreLocationName))
            {
                LoggedInUserObj.StoreLocationName = string.Empty;
            }
            if (LoggedInUserObj.UserPhoto == null || LoggedInUserObj.UserPhoto.Length == 0)
            {
                LoggedInUserObj.UserPhoto = new byte[0];
            }
            // The location name chosen on the page, or picked by FillStoreLocation, replaces the
            // one loaded for the profile.
            if (string.IsNullOrEmpty(StoreLocation))
            {
                LoggedInUserObj.StoreLocationName = string.Empty;
            }
            else
            {
                LoggedInUserObj.StoreLocationName = StoreLocation;
            }
            LoggedInUserObj.StoreLocationId = StoreLocationId;
            // AccessTypeId is mapped through IdHelper for this org before it is stored.
            LoggedInUserObj.AccessTypeId = LordeFen.Core.IdHelper.GetIntIdForOrg(orgId, LoggedInUserObj.AccessTypeId);
            LoggedInUserObj.SessionId = HttpContext.Session.Id;

            string selectCompanyLogo = QueryMasterRepository.AvgqQueryMasterRepository.s;
            // The stored value is decrypted with Common.DecryptString and read as a date;
            // "1900-01-01" counts as no date, and text that is not a date throws.
            DataSet dscompany = this.clOnnObj.pgetDataSet(selectCompanyLogo, this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
            var resultLogo = "";
            bool isLogoAccessForNextMonth = false;
            if (dscompany.Tables[0].Rows.Count > 0)
            {
                resultLogo = LordeFen.Core.Common.Common.DecryptString(dscompany.Tables[0].Rows[0]["CompanyLogo"].ToString());
            }
            if (!string.IsNullOrEmpty(resultLogo))
            {
                if (resultLogo != "1900-01-01")
                {
                    // True once 30 days have passed: a date 30 days ago gives "True", 29 days ago
                    // gives "False"; the result is stored as text in CompanyLogo.
                    if (Convert.ToDateTime(resultLogo).Date.AddDays(30) <= DateTime.Now.Date)
                    {
                        isLogoAccessForNextMonth = true;
                    }
                }
            }
            LoggedInUserObj.CompanyLogo = isLogoAccessForNextMonth.ToString();

            // The profile is stored here, and HomePageUrl is set on LoggedInUserObj after this
            // point.
            LordeFen.SessionHelper.SecuritySession.UserProfile = LoggedInUserObj;
            LordeFen.SessionHelper.SecuritySession.UserBgColor = String.IsNullOrEmpty(BgColor) ? "mint" : BgColor;
            // The home page is chosen by user: "SysSuperAdmin" in exact case goes to
            // CreateCompanyMaster, the role mapped from 24 to the hospital dashboard, all others
            // to MyDashboard.
            if (LoggedInUserObj.DisplayTitle == "SysSuperAdmin")
            {
                LoggedInUserObj.HomePageUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/Pages/BaseFramework/Security/CreateCompanyMaster";
            }
            else if (LoggedInUserObj.RoleId == LordeFen.Core.IdHelper.GetIntIdForOrg(orgId, 24))
            {
                LoggedInUserObj.HomePageUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/main/provider/hospitaldashboard";
            }
            else
            {
                LoggedInUserObj.HomePageUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/main/baseframework/MyDashboard";
            }
            if (dscompany.Tables[0].Rows.Count > 0)
            {
                // The main title is the company title, 14 non-breaking spaces and the location
                // name.
                HttpContext.Session.SetString("Current_MainTitle", dscompany.Tables[0].Rows[0]["Title"].ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationName);
            }
        }
        /// <summary>
        /// Loads the screen groups for the menu into CommonSession; it does nothing when no profile
        /// is stored.
        /// </summary>
        private void ScreengroupSession()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB _commonMasterDB = new LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB(strConnectionString);
                Helper ConfigurationHelper = new Helper(strConnectionString);
                // The role-wise list is used only when the org disallows multi-role login and the
                // profile's UserPermission is "N"; otherwise the list is fetched per user.
                if( !Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.IsAllowLoginWithMultiRole", 0)) && LordeFen.SessionHelper.SecuritySession.UserProfile.UserPermission.ToString() == "N")
                {
                    List<LordeFen.Core.Framework.UtilityBE.ScreenGroupData> tt = _commonMasterDB.GetAllScreenGroupDataListRoleWise(0, LordeFen.SessionHelper.SecuritySession.UserProfile.RoleId).Result;
                    LordeFen.SessionHelper.CommonSession.AllScreeenGroupListObject = tt;

                }else
                {
                    List<LordeFen.Core.Framework.UtilityBE.ScreenGroupData> tt = _commonMasterDB.GetAllScreenGroupDataList(0, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId).Result;
                    LordeFen.SessionHelper.CommonSession.AllScreeenGroupListObject = tt;

                }

            }
        }
        /// <summary>
        /// Loads the configuration values for the profile's org, user and locations into
        /// SecuritySession.ConfigurationItemList; a failure is only logged and the list is left as
        /// it was.
        /// </summary>
        private void SetConfigurationSession()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                try
                {
                    LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB securityCommonFunctionsDB = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(strConnectionString, _accessor);
                    Dictionary<string, string> DicResult = securityCommonFunctionsDB.ConfigurationValueList(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId);
                    LordeFen.SessionHelper.SecuritySession.ConfigurationItemList = DicResult;

                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                }
            }

        }
        /// <summary>
        /// Sets the dashboard welcome texts, back-link flag and menus for the stored profile and
        /// removes this session's temporary content folder; with no profile it redirects to the
        /// login page instead.
        /// </summary>
        protected void SetDashBoardDetails()
        {
            int iCurrentScreenId;

            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                string selectCompanyTitle = "select Title from sCommon.tCompanyInformation  WITH (NOLOCK)where id = @rOrgId";
                DataSet dscompanytitle = this.clOnnObj.getDataSetAsync(selectCompanyTitle, System.Data.CommandType.Text, this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())).Result;
                DataTable dt = dscompanytitle.Tables[0];
                // With a company title the welcome text is the title, four non-breaking spaces and
                // the location name; otherwise just the location name.
                if (dt.Rows.Count > 0)
                {
                    LordeFen.SessionHelper.SecuritySession.DashboardWelcomeText = dt.Rows[0][0].ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;" + LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationName;
                }
                else
                {
                    LordeFen.SessionHelper.SecuritySession.DashboardWelcomeText = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationName ?? "";
                }
                if (dt.Rows.Count > 0)
                {
                    LordeFen.SessionHelper.SecuritySession.DashboardUsername = " Welcome : " + LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle;
                }
                else
                {
                    LordeFen.SessionHelper.SecuritySession.DashboardUsername = "";
                }
                EnableDisableBackLinkButon();
                GenerateMainMenu();
                // The folder path is the current directory followed by the literal text
                // "~/Content/", the session id and a slash; Delete(true) also removes anything
                // under it.
                DirectoryInfo di = new DirectoryInfo(Directory.GetCurrentDirectory() + "~/Content/" + HttpContext.Session.Id + "/");
                if (di.Exists)
                {
                    foreach (FileInfo file in di.GetFiles())
                        file.Delete();
                    di.Delete(true);
                }
            }
            else
            {
                string url2;
                url2 =
                     $"{Request.Scheme}://{Request.Host}{Request.PathBase}"
                 + "/Pages/BaseFramework/Security/Login";
                Response.Redirect(url2, false);
            }
            iCurrentScreenId = LordeFen.SessionHelper.SecuritySession.UserProfile.CurrentScreenId;
            HttpContext.Session.SetInt32("PopupDetailSessionCurrentScreenId", iCurrentScreenId);
        }
        /// <summary>
        /// The flag is "false" only when PageName is null; SetUserSession turns null into empty
        /// text, so profiles built there get "true".
        /// </summary>
        protected void EnableDisableBackLinkButon()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile.PageName == null)
            {
                LordeFen.SessionHelper.SecuritySession.EnableBackLinkButton = "false";
            }
            else
            {
                LordeFen.SessionHelper.SecuritySession.EnableBackLinkButton = "true";
            }
        }
        /// <summary>
        /// Picks the menu source from appSettings:IsWellness, keeps the list as JSON in the session
        /// and builds the menu HTML; user id 1 gets the fixed super-admin menu.
        /// </summary>
        protected void GenerateMainMenu()
        {
            LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB _securityCommonFunctionsDB = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(strConnectionString, _accessor);
            List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> HorizontalUserMenuList1;
            if (Convert.ToBoolean(configuration.GetValue<bool>("appSettings:IsWellness")))
            {
                HorizontalUserMenuList1 = _securityCommonFunctionsDB.GetUserMenu_Wellness(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 0, 0, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
            }
            else
            {
                HorizontalUserMenuList1 = _securityCommonFunctionsDB.GetUserMenu(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 0, 0, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);

            }
            LordeFen.SessionHelper.SecuritySession.HorizontalUserMenuList = JsonConvert.SerializeObject(HorizontalUserMenuList1);
            if (LordeFen.SessionHelper.SecuritySession.UserProfile.UserId == 1)
            {
                LordeFen.SessionHelper.SecuritySession.HorizontalUserMenuHTML = GenerateHorizontalMenu_SuperAdmin();
                LordeFen.SessionHelper.SecuritySession.VerticalUserMenuHTML = GenerateVerticalMenu_SuperAdmin();
            }
            else
            {
                LordeFen.SessionHelper.SecuritySession.HorizontalUserMenuHTML = GenerateHorizontalMenu(HorizontalUserMenuList1);
                LordeFen.SessionHelper.SecuritySession.VerticalUserMenuHTML = GenerateVerticalMenu(HorizontalUserMenuList1);

            }
           
        }
        /// <summary>
        /// Builds the horizontal menu in two passes: first an icon strip with one item per
        /// top-level menu, then for each one a panel of its children.
        /// </summary>
        public string GenerateHorizontalMenu(List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList)
        {
            try
            {
                StringBuilder MenuBuilder = new StringBuilder();
                Helper ConfigurationHelper = new Helper(strConnectionString);
                bool IsGeneratingLog = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.GenerateMenuErrorLog", 0));

                MenuBuilder.Append("<div class='main-menu-wrapper'><div class='main-menu expanded container d-flex align-items-center justify-content-center'> <ul id='dynamiclistitem' class='nav navbar-nav'>");
                foreach (var menu in menuList)
                {
                    // Titles, icons and ids are placed into the HTML as they are, without
                    // encoding.
                    MenuBuilder.Append("<li data-menu='" + menu.MenuID.ToString() + "' id='idmainmenu_" + menu.MenuID.ToString() + "' > <a class='d-inline-block' id='idtooltip_" + menu.MenuID.ToString() + "' Menutitle='" + menu.MenuTitle + "'> <span class='item-icon text-center'> <i class='" + menu.Icon + "'></i></span></a></li>");

                }
                MenuBuilder.Append("</ul></div></div></nav>");
                MenuBuilder.Append("<nav class='menu-2 sidebar-content main-menu-content'>");

                foreach (var mainmenu in menuList)
                {
                    if (mainmenu.ChildMenuList != null)
                    {
                        MenuBuilder.Append("<div class='scroll-side' data-menu='" + mainmenu.MenuID.ToString() + "' id='idmainmenu_" + mainmenu.MenuTitle + "'> <ul class='navigation navigation-main' data-menu='menu-navigation1' >");
                        foreach (var child in mainmenu.ChildMenuList)
                        {
                            // A child with its own children becomes a toggle item followed by a
                            // hidden subchild_ block; the parent's PageURL decides whether the
                            // item links there or to javascript:void(0).
                            if (child.ChildMenuList.Count > 0)
                            {
                                if (mainmenu.PageURL != "")

                                    MenuBuilder.Append("<li data-menu='" + child.MenuTitle + "' onclick='toggleShow(" + child.MenuID.ToString() + ");'> <a href='" + mainmenu.PageURL + "' id='" + child.MenuID.ToString() + "'> <span class='menu-title'> <i class='ft-arrow-right menu-title item-text'></i>&nbsp;" + child.MenuTitle + "</span></a></li>");
                                else
                                    MenuBuilder.Append("<li data-menu='" + child.MenuTitle + "' onclick='toggleShow(" + child.MenuID.ToString() + ");'> <a href='javascript:void(0);' id='" + child.MenuID.ToString() + "'> <span class='menu-title'> <i class='ft-arrow-right menu-title item-text'></i>&nbsp;" + child.MenuTitle + "</span> </a></li>");
                                MenuBuilder.Append("<div id='subchild_" + child.MenuID.ToString() + "' class='hidden'>");
                                foreach (var subchild in child.ChildMenuList)
                                {
                                    MenuBuilder.Append("<li class='nav-item  menu-2-a submenu'> <a href='" + subchild.PageURL + "' id='idsubchild_" + subchild.TaskId.ToString() + "'> <span class='menu-title item-text' data-i18n='Dashboard1'>&nbsp;" + subchild.MenuTitle + "</span></a></li>");

                                    // With Security.GenerateMenuErrorLog on, every rendered entry
                                    // writes a block to MenuLog.txt.
                                    if (IsGeneratingLog)
                                    {
                                        StringBuilder strLog = new StringBuilder();
                                        strLog.Append("\n-------------------------------------------- Horizontal Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                        strLog.Append("Parent MenuId:- " + subchild.ParentMenuID.ToString() + " Parent MenuTilte:- " + subchild.MenuTitle);
                                        strLog.Append("\nChild MenuId:- " + subchild.MenuID.ToString() + " Child MenuTilte:- " + subchild.MenuTitle + " TaskId:- " + subchild.TaskId.ToString());
                                        strLog.Append("\nSub Child MenuId:- " + subchild.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + subchild.MenuTitle + " TaskId:- " + subchild.TaskId.ToString() + " PageURL:- " + subchild.PageURL);
                                        GenerateMenuLog(strLog.ToString());
                                    }
                                }
                                MenuBuilder.Append("</div>");
                            }
                            else
                            {
                                if (mainmenu.PageURL != "")

                                    MenuBuilder.Append("<li class='nav-item'> <a onclick='toggleShow(" + child.MenuID.ToString() + ");' href='" + child.PageURL + "' id='" + child.MenuID.ToString() + "'> <span class='menu-title item-text' data-i18n='Dashboard'>" + child.MenuTitle + "</span></a> </li>");
                                else
                                    MenuBuilder.Append("<li class='nav-item'> <a href='" + child.PageURL + "'><i class='item-text'></i>  <span class='menu-title item-text' data-i18n='Dashboard1'>" + child.MenuTitle + "</span></a> </li>");

                                if (IsGeneratingLog)
                                {
                                    StringBuilder strLog = new StringBuilder();
                                    strLog.Append("\n-------------------------------------------- Horizontal Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                    strLog.Append("Parent MenuId:- " + child.ParentMenuID.ToString() + " Parent MenuTilte:- " + child.MenuTitle);
                                    strLog.Append("\nChild MenuId:- " + child.MenuID.ToString() + " Child MenuTilte:- " + child.MenuTitle + " TaskId:- " + child.TaskId.ToString());
                                    strLog.Append("\nSub Child MenuId:- " + child.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + child.MenuTitle + " TaskId:- " + child.TaskId.ToString() + " PageURL:- " + child.PageURL);
                                    GenerateMenuLog(strLog.ToString());
                                }
                            }
                        }
                        MenuBuilder.Append("</ul></div>");
                    }
                }
                MenuBuilder.Append("</nav>");

                return MenuBuilder.ToString();
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Builds a nested list form of the menu with has-sub items, where a child with children
        /// gets its own submenu; hrefs are written without quotes.
        /// </summary>
        public string GenerateHorizontalMenu_old(List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList)
        {
            try
            {
                StringBuilder MenuBuilder = new StringBuilder();
                Helper ConfigurationHelper = new Helper(strConnectionString);
                bool IsGeneratingLog = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.GenerateMenuErrorLog", 0));
                foreach (var menu in menuList)
                {
                    MenuBuilder.Append("<li class='has-sub nav-item'>");
                    if (menu.PageURL == "")

                        MenuBuilder.Append("<a href = 'javascript:;' ><i class='" + menu.Icon + "'></i><span class='menu-title' data-i18n='Components'>" + menu.MenuTitle + "</span></a>");
                    else
                        MenuBuilder.Append("<a href = " + menu.PageURL + "><i class='" + menu.Icon + "'></i><span class='menu-title' data-i18n='Components'>" + menu.MenuTitle + "</span></a>");

                    MenuBuilder.Append("<ul class='menu-content'>");
                    if (menu.ChildMenuList != null)
                    {
                        foreach (var child in menu.ChildMenuList)
                        {
                            if (child.ChildMenuList.Count > 0)
                            {
                                MenuBuilder.Append("<li class='has-sub nav-item'>");
                                if (menu.PageURL == "")
                                    MenuBuilder.Append("<a href = 'javascript:;'><i class='fa fa-edit'></i><span class='menu-title' data-i18n='Bootstrap'>" + child.MenuTitle + "</span>&nbsp;&nbsp;</a>");
                                else
                                    MenuBuilder.Append("<a href = " + child.PageURL + "><i class='ft-edit submenu-icon'></i>&nbsp;&nbsp;<span class='menu-item' data-i18n='Bootstrap'>" + child.MenuTitle + "</span>&nbsp;&nbsp;</a>");

                                MenuBuilder.Append("<ul class='menu-content'>");
                                if (child.ChildMenuList != null && child.ChildMenuList.Count > 0)
                                {
                                    foreach (var subchild in child.ChildMenuList)
                                    {
                                        MenuBuilder.Append("<li><a class='ClsUrlNavigation' href = " + subchild.PageURL + " id=idsubchild_" + subchild.TaskId.ToString() + "><i class='ft-arrow-right submenu-icon'></i><span class='menu-item' data-i18n='Alerts'>" + subchild.MenuTitle + "</span></a></li>");

                                        if (IsGeneratingLog)
                                        {
                                            StringBuilder strLog = new StringBuilder();
                                            strLog.Append("\n-------------------------------------------- Horizontal Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                            strLog.Append("Parent MenuId:- " + child.ParentMenuID.ToString() + " Parent MenuTilte:- " + child.MenuTitle);
                                            strLog.Append("\nChild MenuId:- " + subchild.MenuID.ToString() + " Child MenuTilte:- " + subchild.MenuTitle + " TaskId:- " + subchild.TaskId.ToString());
                                            strLog.Append("\nSub Child MenuId:- " + subchild.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + subchild.MenuTitle + " TaskId:- " + subchild.TaskId.ToString() + " PageURL:- " + subchild.PageURL);
                                            GenerateMenuLog(strLog.ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    if (IsGeneratingLog)
                                    {
                                        StringBuilder strLog = new StringBuilder();
                                        strLog.Append("\n-------------------------------------------- Horizontal Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                        strLog.Append("Parent MenuId:- " + child.ParentMenuID.ToString() + " Parent MenuTilte:- " + child.MenuTitle);
                                        strLog.Append("\nChild MenuId:- " + child.MenuID.ToString() + " Child MenuTilte:- " + child.MenuTitle + " TaskId:- " + child.TaskId.ToString() + " PageURL:- " + child.PageURL);
                                        GenerateMenuLog(strLog.ToString());
                                    }
                                }
                                MenuBuilder.Append("</ul></li>");

                            }
                            else
                                MenuBuilder.Append("<li><a href = " + child.PageURL + " id=idsubchild_" + child.TaskId.ToString() + "><i class='ft-arrow-right submenu-icon'></i><span class='menu-item' data-i18n='Alerts'>" + child.MenuTitle + "</span></a></li>");
                        }


                    }
                    MenuBuilder.Append("</ul></li>");

                }

                return MenuBuilder.ToString();
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Builds dropdown markup: one dropdown per top-level menu with a submenu list per child,
        /// writing menu-log entries when Security.GenerateMenuErrorLog is on.
        /// </summary>
        public string GenerateVerticalMenu(List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList)
        {
            try
            {
                StringBuilder MenuBuilder = new StringBuilder();
                Helper ConfigurationHelper = new Helper(strConnectionString);
                bool IsGeneratingLog = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.GenerateMenuErrorLog", 0));
                foreach (var menu in menuList)
                {
                    MenuBuilder.Append("<li class='nav-item dropdown'>");
                    if (menu.PageURL == "")

                        MenuBuilder.Append("<a class='nav-link dropdown-toggle' role='button' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'> " + menu.MenuTitle + "</a>");
                    else
                        MenuBuilder.Append("<a class='nav-link dropdown-toggle' href = " + menu.PageURL + " id='navbarDropdownMenuLink' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'> " + menu.MenuTitle + "</a>");

                    MenuBuilder.Append("<ul class='dropdown-menu' aria-labelledby='navbarDropdownMenuLink'>");
                    if (menu.ChildMenuList != null)
                    {
                        foreach (var child in menu.ChildMenuList)
                        {
                            MenuBuilder.Append("<li class='dropdown-submenu'>");
                            // When the top-level menu has no URL its children become toggles
                            // without links; otherwise childless children become plain links and
                            // the rest link to their own page.
                            if (menu.PageURL == "")
                                MenuBuilder.Append("<a class='dropdown-item dropdown-toggle'>" + child.MenuTitle + "</a>");
                            else
                            {
                                if (child.ChildMenuList == null || child.ChildMenuList.Count == 0)
                                {
                                    MenuBuilder.Append("<li><a class='dropdown-item' href=" + child.PageURL + ">" + child.MenuTitle + "</a></li>");
                                }
                                else
                                    MenuBuilder.Append("<a class='dropdown-item dropdown-toggle' href =" + child.PageURL + ">" + child.MenuTitle + "</a>");
                            }
                            MenuBuilder.Append("<ul class='dropdown-menu'>");
                            if (child.ChildMenuList != null && child.ChildMenuList.Count > 0)
                            {
                                foreach (var subchild in child.ChildMenuList)
                                {
                                    MenuBuilder.Append("<li><a class='dropdown-item' href=" + subchild.PageURL + ">" + subchild.MenuTitle + "</a></li>");
                                    if (IsGeneratingLog)
                                    {
                                        StringBuilder strLog = new StringBuilder();
                                        strLog.Append("\n-------------------------------------------- Vertical Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                        strLog.Append("Parent MenuId:- " + child.ParentMenuID.ToString() + " Parent MenuTilte:- " + child.MenuTitle);
                                        strLog.Append("\nChild MenuId:- " + subchild.MenuID.ToString() + " Child MenuTilte:- " + subchild.MenuTitle + " TaskId:- " + subchild.TaskId.ToString());
                                        strLog.Append("\nSub Child MenuId:- " + subchild.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + subchild.MenuTitle + " TaskId:- " + subchild.TaskId.ToString() + " PageURL:- " + subchild.PageURL);
                                        GenerateMenuLog(strLog.ToString());
                                    }
                                }
                            }
                            else
                            {
                                if (IsGeneratingLog)
                                {
                                    StringBuilder strLog = new StringBuilder();
                                    strLog.Append("\n-------------------------------------------- Vertical Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                    strLog.Append("Parent MenuId:- " + child.ParentMenuID.ToString() + " Parent MenuTilte:- " + child.MenuTitle);
                                    strLog.Append("\nChild MenuId:- " + child.MenuID.ToString() + " Child MenuTilte:- " + child.MenuTitle + " TaskId:- " + child.TaskId.ToString() + " PageURL:- " + child.PageURL);
                                    GenerateMenuLog(strLog.ToString());
                                }
                            }
                            MenuBuilder.Append("</ul></li>");
                        }
                    }
                    MenuBuilder.Append("</ul></li>");

                }

                return MenuBuilder.ToString();
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Renders the super-admin pages as one flat list of links.
        /// </summary>
        public string GenerateHorizontalMenu_SuperAdmin()
        {
            try
            {
                List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList = GetSuperAdminMenuList();
                StringBuilder MenuBuilder = new StringBuilder();
                if (menuList != null)
                {
                    foreach (var subchild in menuList)
                    {
                        MenuBuilder.Append("<li><a href = " + subchild.PageURL + " id=idsubchild_" + subchild.TaskId.ToString() + "><i class='ft-arrow-right submenu-icon'></i><span class='menu-item' data-i18n='Alerts'>" + subchild.MenuTitle + "</span></a></li>");
                    }
                }
                return MenuBuilder.ToString();
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
            return "";

        }

        /// <summary>
        /// Renders each super-admin page as one dropdown-toggle item without submenus.
        /// </summary>
        public string GenerateVerticalMenu_SuperAdmin()
        {
            try
            {
                List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList = GetSuperAdminMenuList();
                string MenuBuilder = string.Empty;
                foreach (var menu in menuList)
                {
                    MenuBuilder += "<li class='nav-item dropdown'>";
                    if (menu.PageURL == "")

                        MenuBuilder += "<a class='nav-link dropdown-toggle' role='button'  data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'> " + menu.MenuTitle + "</a>";
                    else
                        MenuBuilder += "<a class='nav-link dropdown-toggle' href = " + menu.PageURL + " id='navbarDropdownMenuLink' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'> " + menu.MenuTitle + "</a>";

                    MenuBuilder += "</li>";

                }

                return MenuBuilder;
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
            return "";
        }

        /// <summary>
        /// The ten fixed super-admin pages, with absolute URLs built from the current request's
        /// scheme, host and path base through the static accessor.
        /// </summary>
        public List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> GetSuperAdminMenuList()
        {
            List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList = new List<LordeFen.Core.Framework.BaseFrameworkBE.Menu>()
            {
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Create Organization Master", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/BaseFramework/Security/CreateCompanyMaster"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Module Permission", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/BaseFramework/Security/ModulePermission"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Organization Task Permission", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/BaseFramework/Security/OrganizationTaskPermission"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Create Location Master", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/Common/Master/CreateLocationMaster"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Create Sub Location Master", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/MaterialManagement/InventoryPlanning/CreateStoreLocationMaster"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Security Configuration", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/BaseFramework/Security/SecurityConfiguration"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="SMS Configuration", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/Components/Alert/SMSConfiguration"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Task Master", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/BaseFramework/Security/TaskMaster"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Report Master", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/BaseFramework/Security/ReportMaster"},
                new LordeFen.Core.Framework.BaseFrameworkBE.Menu { MenuTitle="Screen Master", PageURL=_httpContextAccessor.HttpContext.Request.Scheme+"://"+ _httpContextAccessor.HttpContext.Request.Host.ToString()+ _httpContextAccessor.HttpContext.Request.PathBase+"/Pages/BaseFramework/Security/ScreenMaster"},

            };
            return menuList;
        }

        /// <summary>
        /// Appends one line to Content/MenuLog.txt under the content root, creating the folder and
        /// file first when needed.
        /// </summary>
        private void GenerateMenuLog(string logMessage)
        {
            string Location = Path.Combine(_environment.ContentRootPath, "Content", "MenuLog.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(Location));
            if (!System.IO.File.Exists(@Location))
            {
                System.IO.File.Create(@Location).Dispose();
            }
            // Opens in append mode; Close flushes the line to disk.
            StreamWriter _testData = new StreamWriter(Location, true);
            _testData.WriteLine(Convert.ToString(logMessage));// Write the Data to a text file
            _testData.Close();
        }
        /// <summary>
        /// Plain holder for the payment reminder and service stop dates, remarks and flags.
        /// </summary>
        public class AutoStopService
        {
            public DateTime PaymentDueDate { get; set; }
            public string PaymentReminderRemark { get; set; }
            public bool IsPaymentReminder { get; set; }
            public DateTime ServiceStopDate { get; set; }
            public string ServiceStopRemark { get; set; }
            public bool IsAutoStopService { get; set; }
        }
        /// <summary>
        /// One location row: Value holds the location id as text, which FillStoreLocation turns
        /// into an int, and Text its display name.
        /// </summary>
        public class ClsStoreLocation
        {
            public string Value { get; set; }
            public string Text { get; set; }
            public bool IsPrimary { get; set; }
        }
        /// <summary>
        /// Tells the page whether the consent form is on; the logged-in profile's org wins, then
        /// DefaultOrgId from the JSON body, which must be a JSON string, and any failure answers
        /// false.
        /// </summary>
        public async Task<JsonResult> OnPostIsConsentFormActive([FromBody] object str)
        {
            try
            {
                dynamic json = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
                string DefaultOrgId = string.Empty;
                DefaultOrgId = json.DefaultOrgId.Value;
                // This handler does not switch the connection string, so the flag is read through
                // the injected default connection.
                Helper ConfigurationHelper = new Helper(strConnectionString);
                int _orgid = 0;
                if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
                {
                    _orgid = int.Parse(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                }
                else
                {
                    _orgid = !string.IsNullOrEmpty(DefaultOrgId) ? Convert.ToInt32(DefaultOrgId) : 0;
                }

                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValueDirect(_orgid, Convert.ToInt64(0), "Security.IsActivateConsentForm", 0)))
                {
                    return new JsonResult(true);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(false);
        }
        /// <summary>
        /// Gets an OCR API token for the logged-in user by posting user name, ActualPassword and
        /// org id to the EncryptDecrypt endpoint on the same host; errors are only logged.
        /// </summary>
        private async Task GenerateApiTokenForOcrReaderScreen()
        {
            try
            {
                var username = LordeFen.SessionHelper.SecuritySession.UserProfile.LoginTitle;
                var orgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                var model = new
                {
                    username,
                    password = ActualPassword,
                    orgId
                };

                string json = JsonConvert.SerializeObject(model);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                string url = "api/v1.0/EncryptDecrypt/GetEncryptStringOCR";
                // The trailing slash of the base and the leading slash of the path are trimmed so
                // they join with exactly one slash.
                var baseUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}".TrimEnd('/');
                var requestUrl = baseUrl + "/" + url.TrimStart('/');

                using var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var response = await client.PostAsync(requestUrl, content);

                // A non-success status throws HttpRequestException, which the first catch logs.
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();

                using JsonDocument jsonDocument = JsonDocument.Parse(responseContent);
                if (jsonDocument.RootElement.TryGetProperty("data", out JsonElement dataElement))
                {
                    // GetString throws if "data" is not a string; the value is URL-escaped before
                    // it is stored as OCRApiToken.
                    var ocrapitoken = dataElement.GetString();
                    HttpContext.Session.SetString("OCRApiToken", Uri.EscapeDataString(ocrapitoken));

                }
                else
                {
                    Serilog.Log.Warning("API response does not contain 'data' field.");
                }
            }
            catch (HttpRequestException httpEx)
            {
                Log.Error("HTTP request error: " + httpEx.Message);
            }
            catch (Exception ex)
            {
                Log.Error("Unexpected error: " + ex.Message);
            }
        }
        /// <summary>
        /// Issues a new captcha for the page when DefaultOrgId's Security.IsCaptchaValidation
        /// setting is on.
        /// </summary>
        private void PrepareCaptchaForLoginPage()
        {
            Helper configurationHelper = new Helper(strConnectionString);
            bool isCaptchaValidationEnabled = Convert.ToBoolean(configurationHelper.GetUserConfigurationValueDirect(DefaultOrgId, Convert.ToInt64(0), "Security.IsCaptchaValidation", 0));
            if (isCaptchaValidationEnabled == true)
            {
                FillCapctha();
            }
            
        }
    }
}
