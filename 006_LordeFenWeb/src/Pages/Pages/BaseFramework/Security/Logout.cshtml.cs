/*
 * Logs the current user out on a GET request and then redirects to a login page. It first builds a
 * return URL from the request, the SSO flag and the LoginURL cookie. When a user profile is in the
 * session, it deletes that user's token rows. For users with a positive org it also deletes their
 * report detail rows, records the logoff through SecurityDB with the visitor's IP, clears the
 * session, optionally ends the Saml2 sign-in, and deletes the login cookies. GetVisitorIPAddress
 * is static and reads the request through the static accessor set in the constructor, so it only
 * works once a LogoutModel has been constructed.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using ITfoxtec.Identity.Saml2;
using ITfoxtec.Identity.Saml2.MvcCore;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class LogoutModel : PageModel
    {
        /// <summary>
        /// Connection-string options handed to every new clConn and SecurityDB created below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly Saml2Configuration config;
        /// <summary>
        /// Static, so every constructor call overwrites it and all instances share it;
        /// GetVisitorIPAddress depends on it being set.
        /// </summary>
        public static IHttpContextAccessor _httpContextAccessor;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Copied from Startup when the page model is created.
        /// </summary>
        public readonly bool IsSSOLoginOn = Startup.IsSSOLoginOn;
        /// <summary>
        /// Builds a new clConn on every access, so each delete below runs on its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public LogoutModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<Saml2Configuration> configAccessor, IHttpContextAccessor httpContextAccessor, IConfiguration iConfig)
        {
            this.strConnectionString = _strConnectionString;
            config = configAccessor.Value;
            _httpContextAccessor = httpContextAccessor;
            configuration = iConfig;
        } 
        public async Task OnGet()
        {
            string returnUrl = "";
            // Any existing CSP header is removed so the value from the "CSPPolicy:Policy" setting
            // is the only one sent.
            Response.Headers.Remove("Content-Security-Policy");
            var contentSecurityPolicy = configuration.GetSection("CSPPolicy:Policy").Value;
            Response.Headers["Content-Security-Policy"] = contentSecurityPolicy;
            // The LoginURL cookie is appended verbatim only when SSO is off: a cookie
            // "?ReturnUrl=x" gives ".../Security/Login?ReturnUrl=x". With SSO on, both branches
            // give the SSOLogin address.
            if (!string.IsNullOrEmpty(Request.Cookies["LoginURL"]))
            {
                if (IsSSOLoginOn)
                {
                    returnUrl = Request.Scheme + "://" + Request.Host + Request.PathBase + "/Pages/BaseFramework/Security/SSOLogin";
                }
                else
                {
                    returnUrl = Request.Scheme + "://" + Request.Host + Request.PathBase + "/Pages/BaseFramework/Security/Login" + Request.Cookies["LoginURL"];
                }
            }
            else
            {
                if (IsSSOLoginOn)
                {
                    returnUrl = Request.Scheme + "://" + Request.Host + Request.PathBase + "/Pages/BaseFramework/Security/SSOLogin";
                }
                else
                {
                    returnUrl = Request.Scheme + "://" + Request.Host + Request.PathBase + "/Pages/BaseFramework/Security/Login";
                }
            }
            
            try
            {
                if (SecuritySession.UserProfile != null)
                {
                    // The OrgId is kept as text with "0" as the fallback and parsed in the org
                    // check below.
                    string CurrentOrgId = SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0";
                    long CurrentUserId = SecuritySession.UserProfile?.UserId ?? 0L;
                    string UpdtSQL = "Delete from sCommon.tReportDetail where CreatedUserId = @rCreatedUserId";
                    string UpdtSQL1 = "Delete from sCommon.tUserToken where UserId = @rUserId";
                    // Token rows are deleted before the org check, so even a user with org 0 or
                    // below loses them.
                    clConnObj.pExecuteDMLSQLQuery(UpdtSQL1, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    });
                    // For org 0 or below the user is redirected without "logout=true", and report
                    // deletion, LogOffUser, session clearing and cookie removal are all skipped;
                    // SecuritySession.UserProfile stays set.
                    if (int.Parse(CurrentOrgId) == 0 || int.Parse(CurrentOrgId) <= 0)
                    {
                        Response.Redirect(returnUrl);
                        return;
                    }
                    clConnObj.pExecuteDMLSQLQuery(UpdtSQL, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    });
                    string clearSession = "0";
                    var securityDb = new SecurityDB(strConnectionString);
                    // The session is cleared only when LogOffUser, given the user id, the visitor
                    // IP and 0, returns true.
                    if ((await securityDb.LogOffUser(Convert.ToInt64(SecuritySession.UserProfile.UserId), GetVisitorIPAddress(), 0)))
                    {
                        HttpContext.Session.Clear();
                        // clearSession becomes "0" when the displayed URL contains any of these
                        // page names, and "1" otherwise.
                        if (Request.GetDisplayUrl().IndexOf("ExaminationEntrys") != -1
                            || Request.GetDisplayUrl().IndexOf("HealthTrackerDisplay") != -1
                            || Request.GetDisplayUrl().IndexOf("HealthTrackerUpdate") != -1
                            || Request.GetDisplayUrl().IndexOf("HealthTracker") != -1
                            || Request.GetDisplayUrl().IndexOf("DiagnosisTrackerDisplay") != -1
                            || Request.GetDisplayUrl().IndexOf("DiagnosisTrackerDisplayUser") != -1
                            || Request.GetDisplayUrl().IndexOf("DiagnosisTracker") != -1
                            || Request.GetDisplayUrl().IndexOf("NursingListing") != -1
                            || Request.GetDisplayUrl().IndexOf("DocumentSearch") != -1
                            || Request.GetDisplayUrl().IndexOf("ImportDocuments") != -1
                            || Request.GetDisplayUrl().IndexOf("ImportTest") != -1
                            || Request.GetDisplayUrl().IndexOf("ImportClinicalTests") != -1
                            || Request.GetDisplayUrl().IndexOf("ImportHealthIndexParameters") != -1
                            || Request.GetDisplayUrl().IndexOf("ExaminationEntryAll") != -1
                            || Request.GetDisplayUrl().IndexOf("ImportAudiometry") != -1
                            || Request.GetDisplayUrl().IndexOf("ExaminationMaintenance") != -1
                            )
                        {
                            clearSession = "0";
                        }
                        else
                        {
                            clearSession = "1";
                        }
                    }
                    
                    // Startup.SAML is parsed with bool.Parse; text that is not a boolean throws
                    // and lands in the catch, which still redirects.
                    if (bool.Parse(Startup.SAML))
                    {
                        if (!User.Identity.IsAuthenticated)
                        {
                            // Response.Redirect only sets the status and Location header, so
                            // execution carries on, and the later redirect replaces this Location.
                            Response.Redirect(Url.Content("~/"));
                        }


                        var binding = new Saml2PostBinding();
                        // Ends the local sign-in held in HttpContext through the Saml2 library.
                        var requestSaml = await new Saml2LogoutRequest(config, User).DeleteSession(HttpContext);


                    }
                    // The profile is dropped only after the database and SAML steps have used its
                    // UserId.
                    SecuritySession.UserProfile = null;
                    // Path, Secure and SameSite mirror the options the cookie is expected to
                    // carry, so the browser matches and removes it.
                    Response.Cookies.Delete("UserDetailToken", new CookieOptions { Path = "/", HttpOnly = true, Secure = this.Request.IsHttps, SameSite = SameSiteMode.Lax });
                    Response.Cookies.Delete("LoginURL", new CookieOptions { Path = "/", Secure = this.Request.IsHttps, SameSite = SameSiteMode.Lax });
                    // Adds "logout=true" with "&" or "?" as needed: ".../Login?ReturnUrl=x"
                    // becomes "...&logout=true", and ".../SSOLogin" becomes
                    // ".../SSOLogin?logout=true".
                    string redirectUrl = returnUrl + (returnUrl.Contains("?") ? "&" : "?") + "logout=true";
                    Response.Redirect(redirectUrl);
                }
                else
                {
                    // With no profile in the session, the only step is the redirect.
                    string redirectUrl = returnUrl + (returnUrl.Contains("?") ? "&" : "?") + "logout=true";
                    Response.Redirect(redirectUrl);
                }
            }
            catch (Exception Ex)
            {
                // The redirect is set before logging, so a failed database or SAML step still
                // sends the user to the login page.
                string redirectUrl = returnUrl + (returnUrl.Contains("?") ? "&" : "?") + "logout=true";
                Response.Redirect(redirectUrl);
                Serilog.Log.Error(Ex, Ex.Message);
            }

        }
        public static string GetVisitorIPAddress(bool getLan = false)
        {
            var ipAddress = _httpContextAccessor.HttpContext.Connection;
            var remoteIpAddress = ipAddress.RemoteIpAddress;

            try
            {
                if ((remoteIpAddress == null) || remoteIpAddress.IsIPv6LinkLocal || remoteIpAddress.IsIPv6SiteLocal)
                {
                    var remoteIpv4 = (string)_httpContextAccessor.HttpContext.Request.Headers["X-Forwarded-For"];

                    if (System.Net.IPAddress.TryParse(remoteIpv4, out var address))
                    {
                        remoteIpAddress = address;
                    }

                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            string ipaddress = remoteIpAddress != null ? remoteIpAddress.ToString() : null;
            if (ipaddress == null) ipaddress = "127.0.0.1";
            return ipaddress;
        }
    }
}
