/*
 * Runs a sign-in step based on a one-time code. GET and every POST that does not redirect fill
 * ViewData with the database version number, a login background image and brand details read from
 * an XML file. POST reads the license number from that XML file and checks which form button was
 * submitted. SendOTP and SendCode ask the CRM web API controller for a code, and onValidate checks
 * the entered code. After a successful check, the page loads configuration, screen-group and
 * task-permission data into session, logs sign-ins by admin user names and redirects to the
 * default page. The username comes from the SysUserName session value.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using Dapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Xml.Linq;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TwoFactorAuthentication
{
    using LordeFen.Core;

    public class AuthenticationModel : PageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public IWebHostEnvironment _environment;
        public IOptions<AppSettings> _appSettings;
        public static IHttpContextAccessor _accessor;

        /// <summary>
        /// Each read of this property builds a new controller from the injected configuration and
        /// connection strings, so no state carries over between calls.
        /// </summary>
        private CRMWebAPIController objCRMSyncWebService
        {
            get
            {
                return new CRMWebAPIController(configuration, strConnectionString);
            }
        }
        /// <summary>
        /// Each read returns a new connection helper, and assignments are ignored.
        /// </summary>
        public clConn clOnnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
            set { }
        }

        /// <summary>
        /// The static _accessor is overwritten on every construction, and the static IP helpers
        /// read it, so they see the context from the most recent construction.
        /// </summary>
        public AuthenticationModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration iConfig, IWebHostEnvironment env, IOptions<AppSettings> appSettings, IHttpContextAccessor accessor)
        {
            strConnectionString = _strConnectionString;
            configuration = iConfig;
            _environment = env;
            _appSettings = appSettings;
            _accessor = accessor;
        }
        /// <summary>
        /// This is the email address or 10-digit mobile number the code is sent to and checked
        /// against. Its format decides which user-log field it fills.
        /// </summary>
        [BindProperty]
        [StringLength(500)]
        public string PhoneOrEmail { get; set; }
        [BindProperty]
        [StringLength(500)]
        public string OTPCode { get; set; }

        /// <summary>
        /// The send buttons set this to true or false. On validate posts, its value comes from the
        /// submitted form and is passed on to VerifyOTP.
        /// </summary>
        [BindProperty]
        public bool IsAlert { get; set; } = false;  
        public static bool _IsAlert = false;
        /// <summary>
        /// OnPost sets this to a validation or service error text. An empty string means nothing to
        /// show.
        /// </summary>
        public string Message { get; private set; } = "";

        public void OnGet()
        {
            var OrgId = Startup.OrgId;
            SetDashboardBasicDetail(OrgId);
        }
        /// <summary>
        /// The image is the first jpg, jpeg, gif or png in the brand login folder whose name
        /// contains "loginbg". If the folder is missing or has no such file, the default
        /// LoginBG.jpg path is used.
        /// </summary>
        public void GetBackGroundImage()
        {
            try
            {
                string FilePath = _environment.WebRootPath;
                FilePath += "~/ContentTemplates/Brand/login";

                if (Directory.Exists(FilePath))
                {
                    var fileEntries = Directory.GetFiles(FilePath);
                    foreach (var fileName in fileEntries)
                    {
                        if ((Path.GetExtension(fileName).ToLower() == ".jpg") || (Path.GetExtension(fileName).ToLower() == ".jpeg") || (Path.GetExtension(fileName).ToLower() == ".gif") || (Path.GetExtension(fileName).ToLower() == ".png"))
                        {
                            if (Path.GetFileNameWithoutExtension(fileName).ToLower().Contains("loginbg"))
                            {
                                // Keeps the part after "/wwwroot" and changes backslashes to
                                // forward slashes to form a web path. For example,
                                // ".../wwwroot\ContentTemplates\Brand\login\LoginBG.png" becomes
                                // "/ContentTemplates/Brand/login/LoginBG.png".
                                var strLogo = fileName.Split(@"/wwwroot")[1].Replace(@"\", @"/");
                                ViewData["background-image"] = Url.Content($"" + strLogo);
                                return;
                            }
                        }
                    }
                }
                ViewData["background-image"] = Url.Content($"" + "~/ContentTemplates/Brand/login/LoginBG.jpg");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Fills ViewData for the layout. Any exception is logged and stops the method, so later
        /// keys such as BrandLicense stay unset.
        /// </summary>
        public void SetDashboardBasicDetail(int OrgId)
        {
            try
            {
                var VersionQuery = @"Select VersionNumber from sSystem.tDatabaseInfo";
                using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    //open connection
                    if (con.State == ConnectionState.Closed)
                    {
                        con.Open();
                    }

                    //Execute SQL
                    var output = con.ExecuteScalar(VersionQuery)?.ToString();
                    if (output != null)
                    {
                        ViewData["VersionLabel"] = " | Version Number : " + output;
                    }
                }

                GetBackGroundImage();
                // Define xml configuration file name
                var FileName = _environment.WebRootPath + "/ContentTemplates/Brand/BrandConfiguration.xml";
                // Read XML file
                var xDocument = XDocument.Load(FileName);
                // Fetch items
                var dictionary = xDocument.Descendants("item").ToDictionary(p => (string)p.Attribute("key"), p => (string)p.Attribute("value"));
                // ToDictionary throws on duplicate or missing key attributes. That exception goes
                // to the catch, and no brand values are set.
                if (dictionary.ContainsKey("BrandName"))
                {
                    var Name = dictionary["BrandName"];
                    ViewData["BrandName"] = Name;
                }
                if (dictionary.ContainsKey("BrandSupport"))
                {

                    var WriteToUs = dictionary["BrandSupport"];
                    ViewData["WriteToUs"] = WriteToUs;
                }
                if (dictionary.ContainsKey("BrandWebSite"))
                {
                    var BrandWebsite = dictionary["BrandWebSite"];
                    ViewData["BrandWebsite"] = BrandWebsite;
                }
                if (dictionary.ContainsKey("BrandContact"))
                {
                    var BrandContact = dictionary["BrandContact"];
                    ViewData["BrandContact"] = BrandContact;
                }
                // The license parts are joined. For example, BrandLicenseNo "123" with
                // BrandLicenseTo "Clinic" gives "Licenced No : 123 | Licenced To : Clinic". If
                // only BrandLicenseTo is present, its part appears alone.
                string License = "";
                if (dictionary.ContainsKey("BrandLicenseNo"))
                {
                    License = "Licenced No : " + dictionary["BrandLicenseNo"] + " | ";
                    // The license number is also kept in session, through the static accessor, for
                    // use after this page.
                    _accessor.HttpContext.Session.SetString("LicenceNo", dictionary["BrandLicenseNo"]);
                }
                if (dictionary.ContainsKey("BrandLicenseTo"))
                {
                    License += "Licenced To : " + dictionary["BrandLicenseTo"];
                }

                ViewData["BrandLicense"] = License;
                var PoweredBy = "";
                if (dictionary.ContainsKey("PoweredBy"))
                {
                    PoweredBy = "PoweredBy : " + dictionary["PoweredBy"] + " | ";
                }
                if (dictionary.ContainsKey("BrandDevelopedBy"))
                {
                    PoweredBy += "Developed By : " + dictionary["BrandDevelopedBy"];
                }

                ViewData["BrandPowered"] = PoweredBy;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }
        /// <summary>
        /// Each button check is independent, so a form carrying several of these names runs each
        /// matching branch in turn. Any exception is logged, and the page renders without refreshed
        /// ViewData.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                int OrgId = Startup.OrgId;
                CommonDataOutV1 objCom = new CommonDataOutV1();
                var _FileName = _environment.WebRootPath + "/ContentTemplates/Brand/BrandConfiguration.xml";
                // Read XML file
                var xDocument = XDocument.Load(_FileName);
                 
                // Fetch items
                var dictionary = xDocument.Descendants("item").ToDictionary(p => (string)p.Attribute("key"), p => (string)p.Attribute("value"));
                string xmlLicense = "";
                if (dictionary.ContainsKey("BrandLicenseNo"))
                {
                    xmlLicense = dictionary["BrandLicenseNo"];
                }

                string UserName = HttpContext.Session.GetString("SysUserName") ?? ""; 
                if (Request.Form["SendOTP"].Count > 0)
                {
                    // Only PhoneOrEmail is required for sending. The code field is checked only on
                    // validate.
                    var _IsValid = IsValidate(false);
                    if (string.IsNullOrEmpty(_IsValid))
                    {
                        // The two send branches differ only in this flag, which is passed to
                        // OTPGet.
                        IsAlert = true;
                        objCom = await objCRMSyncWebService.OTPGet(xmlLicense, PhoneOrEmail.Trim(), UserName.Trim(), OrgId, IsAlert);
                        // A StatusCode of 1 means success. Any other value shows the service's
                        // message.
                        if (objCom.StatusCode == 1)
                        {
                            Message = "";
                        }
                        else
                        {
                            Message = objCom.Message;
                        }

                    }
                    else
                    {
                        Message = _IsValid;
                    }
                }
                if (Request.Form["SendCode"].Count > 0)
                {
                    var IsValid = IsValidate(false);

                    if (string.IsNullOrEmpty(IsValid))
                    {
                        IsAlert = false;
                        objCom = await objCRMSyncWebService.OTPGet(xmlLicense, PhoneOrEmail.Trim(), UserName.Trim(), OrgId, IsAlert);
                        if (objCom.StatusCode == 1)
                        {
                            Message = "";
                        }
                        else
                        {
                            Message = objCom.Message;
                        }

                    }
                    else
                    {
                        Message = IsValid;
                    }
                }
                if (Request.Form["onValidate"].Count > 0)
                {

                    UserManagementService userManagementService = new UserManagementService(strConnectionString, configuration);


                    // Validation here also requires OTPCode.
                    var IsValid = IsValidate(true);

                    if (string.IsNullOrEmpty(IsValid))
                    {
                        objCom = await objCRMSyncWebService.VerifyOTP(xmlLicense, PhoneOrEmail.Trim(),
                                OTPCode.Trim(), OrgId, IsAlert);
                        // A StatusCode of 1 means VerifyOTP accepted the code. Anything else shows
                        // a fixed "Incorrect OTP/Code" message.
                        if (objCom.StatusCode == 1)
                        {
                            // If the input matches neither pattern, it counts as "Unknown", and
                            // both EmailID and MobileNo stay empty in the log.
                            string UserType = CheckUsernameType((PhoneOrEmail.Trim()));
                            string EmailID = "";
                            string MobileNo = "";
                            if (UserType == "MobileNumber")
                            {
                                MobileNo = PhoneOrEmail.Trim();
                            }
                            else if (UserType == "Email")
                            {
                                EmailID = PhoneOrEmail.Trim();
                            }
                            // Both helpers return without work when SecuritySession.UserProfile is
                            // null. They must run before the redirect below so the next page finds
                            // the session data.
                            SetConfigurationSession();
                            ScreengroupSession();
                            SecurityHelper.SetTaskPermissionSession(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,  strConnectionString);
                            // The pre-verification username is dropped, and markers for the
                            // verified session are written.
                            HttpContext.Session.Remove("SysUserName");
                            HttpContext.Session.SetInt32("FileCheck", 1);
                            HttpContext.Session.SetString("SessionID", HttpContext.Session.Id.ToString());
                            if (UserName != null)
                            {
                                // Only the user names SYSSUPERADMIN, ADMIN and SYSADMIN, compared
                                // case-insensitively after trimming, get a user-log entry. That
                                // entry records the client address, the session id, the server
                                // host address and the local time.
                                if (UserName.Trim().ToUpper() == "SYSSUPERADMIN" || UserName.Trim().ToUpper() == "ADMIN" || UserName.Trim().ToUpper() == "SYSADMIN")
                                {
                                    await userManagementService.UserLogAdd(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                           EmailID, MobileNo, GetVisitorIPAddress(), HttpContext.Session.Id.ToString(),
                                           GetVisitorIPAddress1(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), null);
                                }
                            }


                            // The absolute redirect URL is built from the current scheme, host and
                            // path base. The return skips the ViewData refresh below.
                            var _url = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/Pages/Common/Default";
                            Response.Redirect(_url);
                            return;
                        }
                        else
                        {
                            Message = "Incorrect OTP/Code";
                        }
                    }
                    else
                    {
                        Message = IsValid;
                    }
                }
                // ViewData does not survive between requests, so a POST that stays on the page
                // must rebuild the layout data.
                SetDashboardBasicDetail(OrgId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }
        /// <summary>
        /// Check session value and set
        /// </summary>
        private void ScreengroupSession()
        {

            if (SecuritySession.UserProfile != null)
            {

                CommonMasterDB _commonMasterDB = new CommonMasterDB(strConnectionString);
                var ScreenGroupItemList = _commonMasterDB.GetAllScreenGroupDataList(0, SecuritySession.UserProfile.UserId).Result;
                CommonSession.AllScreeenGroupListObject = ScreenGroupItemList;
            }
        }
        /// <summary>
        /// Loads configuration values scoped to the profile's org, user, location and store
        /// location into SecuritySession. Errors are logged and leave the list unset.
        /// </summary>
        private void SetConfigurationSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                try
                {
                    SecurityCommonFunctionsDB _securitycomDB = new SecurityCommonFunctionsDB(strConnectionString, _accessor);
                    var configurationItemList = _securitycomDB.ConfigurationValueList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.StoreLocationId);
                    SecuritySession.ConfigurationItemList = configurationItemList;
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                }
            }
        }
        public string CheckUsernameType(string input)
        {
            // Define regular expressions for email and mobile number patterns
            string emailPattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$";
            string mobilePattern = @"^\d{10}$"; // Assumes a 10-digit mobile number

            if (Regex.IsMatch(input, emailPattern))
            {
                return "Email";
            }
            else if (Regex.IsMatch(input, mobilePattern))
            {
                return "MobileNumber";
            }
            else
            {
                return "Unknown";
            }
        }
        /// <summary>
        /// Returns the client address from the connection. It uses X-Forwarded-For only when the
        /// address is null, IPv6 link-local or IPv6 site-local.
        /// </summary>
        public static string GetVisitorIPAddress(bool GetLan = false)
        {

            var connection = _accessor.HttpContext.Connection;
            IPAddress ipAddress = connection.RemoteIpAddress;
            try
            {

                if (ipAddress == null || ipAddress.IsIPv6LinkLocal || ipAddress.IsIPv6SiteLocal)
                {
                    var ipStr = (string)_accessor.HttpContext.Request.Headers["X-Forwarded-For"];
                    if (IPAddress.TryParse(ipStr, out IPAddress _ipAddress))
                    {
                        ipAddress = _ipAddress;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


            return ipAddress == null ? "127.0.0.1" : ipAddress.ToString();
        }

        /// <summary>
        /// Resolves the addresses of the server's own host name, not the client's. The nested
        /// catches try fallbacks in order.
        /// </summary>
        public static string GetVisitorIPAddress1(bool GetLan = false)
        {

            try
            {
                string visitorIPAddress = string.Empty;
                string strHostName = System.Net.Dns.GetHostName();
                System.Net.IPHostEntry ipHostInfo1 = System.Net.Dns.GetHostEntry(strHostName);

                System.Net.IPAddress[] ipAddress = ipHostInfo1.AddressList;

                try
                {
                    visitorIPAddress = GetLan ? ipAddress[ipAddress.Length - 2].ToString() : ipAddress[ipAddress.Length - 1].ToString();
                }
                catch
                {
                    try
                    {
                        visitorIPAddress = ipAddress[0].ToString();
                    }
                    catch
                    {
                        try
                        {
                            ipAddress = System.Net.Dns.GetHostAddresses(strHostName);
                            visitorIPAddress = GetLan ? ipAddress[ipAddress.Length - 2].ToString() : ipAddress[ipAddress.Length - 1].ToString();
                        }
                        catch
                        {
                            visitorIPAddress = "127.0.0.1";
                        }
                    }
                }


                return visitorIPAddress;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                // If the host-name lookup itself throws, it returns an empty string.
                return "";
            }
        }

        /// <summary>
        /// Returns the combined error text, and an empty string means valid. If both fields are
        /// empty and isOTP is true, the result is "Please Enter Email/MobileNo Please Enter
        /// OTP/Code". Whitespace-only input passes.
        /// </summary>
        private string IsValidate(bool isOTP)
        {
            string IsValid = "";

            if (string.IsNullOrEmpty(PhoneOrEmail))
            {
                IsValid += "Please Enter Email/MobileNo";
            }
            if (isOTP)
            {
                if (string.IsNullOrEmpty(OTPCode))
                {
                    IsValid += " Please Enter OTP/Code"; ;
                }
            }
            return IsValid;
        }
    }
}
