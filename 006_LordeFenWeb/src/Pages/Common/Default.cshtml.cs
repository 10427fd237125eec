/*
 * Decides where a request for the default page should go. On GET it replaces the
 * Content-Security-Policy header with the configured policy. It then reuses the anti-XSRF GUID
 * cookie or issues a new one, and copies that token and the user name into ViewData. Next it reads
 * the shared SecuritySession.UserProfile. Signed-in employee users who still need two-factor
 * authentication go to the authorize or enable page. Other signed-in users go to a page chosen by
 * role, HSE setting and wellness or portal flags. Anonymous users go to the login or SSO login
 * page, and POST only renders the page.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System;
using System.Data;

namespace LordeFen.Web.Pages.Common
{
    public class DefaultModel : PageModel
    {
        // Used for XSRF protection - cookie and token set to same value here for simplicity
        // In a production app, the anti-XSRF token should be set to a your own user token or sessionId
        // And compared to that instead
        private const string AntiXsrfTokenKey = "AntiXsrfToken";
        private const string AntiXsrfUserNameKey = "AntiXsrfUserName";
        /// <summary>
        /// Set on every GET, either from a valid cookie or from a newly generated GUID.
        /// </summary>
        private string? _antiXsrfTokenValue;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Copied from Startup.IsSSOLoginOn when the page model is constructed. It only chooses
        /// between the SSO login page and the plain login page.
        /// </summary>
        public readonly bool IsSSOLoginOn = Startup.IsSSOLoginOn;
        public DefaultModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration iConfig)
        {
            strConnectionString = _strConnectionString;
            configuration = iConfig;
        }

        /// <summary>
        /// Each read builds a new clConn from the injected options, so every query gets its own
        /// instance.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }

        public IActionResult OnGet()
        {
            // Clears any CSP value added earlier in the pipeline before the policy from
            // CSPPolicy:Policy is assigned.
            Response.Headers.Remove("Content-Security-Policy");
            string setpolicy = configuration.GetSection("CSPPolicy:Policy").Value;
            Response.Headers["Content-Security-Policy"] = setpolicy;
            var cookieToken = Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;

            // The cookie is reused only if it parses as a GUID. Otherwise a new token is made in
            // "N" format (32 hex digits, no hyphens) and written as an HttpOnly, Secure cookie.
            if (cookieToken != null && Guid.TryParse(cookieToken.ToString(), out requestCookieGuidValue))
            {
                _antiXsrfTokenValue = cookieToken.ToString();
                ViewData["ViewStateUserKey"] = _antiXsrfTokenValue;
            }
            else
            {
                _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                ViewData["ViewStateUserKey"] = _antiXsrfTokenValue;
                // send the anti-XSRF token as a HttpOnly cookie
                HttpContext.Response.Cookies.Append(AntiXsrfTokenKey, _antiXsrfTokenValue, new CookieOptions()
                {
                    HttpOnly = true,
                    // Requires HTTPS
                    Secure = true
                });
            }
            // Both ViewData keys end up holding the same token value.
            ViewData[AntiXsrfTokenKey] = ViewData["ViewStateUserKey"];
            // Anonymous requests have no identity name, so an empty string is stored instead.
            ViewData[AntiXsrfUserNameKey] = HttpContext.User.Identity.Name ?? string.Empty;
            string _baseurl = Microsoft.AspNetCore.Http.Extensions.UriHelper.GetEncodedUrl(HttpContext.Request).Split("/Pages")[0];
            // The two-factor check is skipped for user id 1 and for the display title "Admin". All
            // such users fall through to the dashboard selection below.
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null && LordeFen.SessionHelper.SecuritySession.UserProfile.UserId != 1 && LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle != "Admin")
            {
                if (LordeFen.SessionHelper.SecuritySession.UserProfile.UserSourceTypeId == (int)UserSourceType.Employee || LordeFen.SessionHelper.SecuritySession.UserProfile.UserSourceTypeId == (int)UserSourceType.Employee_Portal)
                {
                    // A redirect is needed only when four things hold: the session is not yet
                    // two-factor authenticated, the feature is enabled, and the role is neither
                    // the org's SysSuperAdmin nor its SuperAdmin id.
                    if (!LordeFen.SessionHelper.SecuritySession.TwoFactorAuthenticated && Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableTwoFactorAuthentication")) && LordeFen.SessionHelper.SecuritySession.UserProfile.RoleId != IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)Role.SysSuperAdmin) && LordeFen.SessionHelper.SecuritySession.UserProfile.RoleId != IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)Role.SuperAdmin))
                    {
                        string value = HttpContext.Session.GetString("Azure")!;
                        // When SSO users are exempted and the session value "Azure" equals "TRUE"
                        // in any case, the session is marked authenticated. The request then
                        // continues to the dashboard selection below instead of redirecting.
                        if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Security.InactiveMultiFactorForSsoUser")) && !string.IsNullOrEmpty(value) && value.ToUpper() == "TRUE")
                        {
                            LordeFen.SessionHelper.SecuritySession.TwoFactorAuthenticated = true;
                        }
                        else
                        {
                            // With the authenticator-app method, the user's
                            // IsAuthenticationEnabled flag picks the page: true goes to Authorize,
                            // false goes to Enable. Any other configured method always goes to
                            // Authorize.
                            if (LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Security.SetTwoFactorAuthenticationValue").ToUpper() == "AUTHENTICATOR APP")
                            {
                                var _query = "select isnull(IsAuthenticationEnabled,0) from [sSecurity].[tUser] WITH (NOLOCK) where id =" + LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString();
                                var count = clOnnObj.ExecuteSQLScalarQuery(_query);
                                // The scalar comes back as an object and is parsed through its
                                // string form, so it must read "True" or "False".
                                if (Boolean.Parse(count.ToString()))
                                    return Redirect(_baseurl + "/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize");
                                else
                                    return Redirect(_baseurl + "/Pages/Baseframework/Security/TwoFactorAuthentication/Enable");
                            }
                            else
                                return Redirect(_baseurl + "/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize");
                        }
                    }
                }
            }
            // Reached by users exempt from two-factor, by users already authenticated, and by SSO
            // users marked authenticated above.
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB securityDbObj = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(strConnectionString);

                #region HSE Portal access
                LordeFen.Core.Helper objHelper = new LordeFen.Core.Helper(strConnectionString);
                // The HSE portal setting is read directly for the user's org, passing 0 for the
                // other two arguments.
                bool isHseEnabled = Convert.ToBoolean(objHelper.GetUserConfigurationValueDirect(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.HSEPortalAccess", 0));
                // SysSuperAdmin is checked before the HSE setting, so that title always lands on
                // company creation even when HSE is enabled.
                if (LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                {
                    return Redirect(_baseurl + "/Pages/BaseFramework/Security/CreateCompanyMaster");
                }
                else if (isHseEnabled == true)
                {
                    return Redirect(_baseurl + "/main/HseDashboard");
                }
                else
                {
                    #endregion
                    var isEmployeePortal = LordeFen.SessionHelper.SecuritySession.UserProfile.IsEmployeePortal;
                    var isCoachPortal = LordeFen.SessionHelper.SecuritySession.UserProfile.IsCoachPortal;
                    var isWellness = configuration.GetValue<bool>("appSettings:IsWellness");
                    string redirectUrl;
                    // Wellness mode wins over every other flag. For example, an employee-portal
                    // user under wellness goes to MyDashboard under /main/wellness, not to the
                    // employee dashboard.
                    if (isWellness)
                    {
                        if (isEmployeePortal)
                            redirectUrl = "/main/wellness/MyDashboard";
                        else if (isCoachPortal)
                            redirectUrl = "/main/wellness/CoachDashboard";
                        else
                            redirectUrl = "/main/wellness/WellnessDashboard";
                    }
                    else if (isEmployeePortal)
                        redirectUrl = "/main/employee/Dashboard";
                    else if (LordeFen.SessionHelper.SecuritySession.UserProfile.RoleId == IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)Role.HospitalAdmin))
                        redirectUrl = "/main/provider/hospitaldashboard";
                    else
                        redirectUrl = "/main/baseframework/MyDashboard";
                    return Redirect(_baseurl + redirectUrl);
                }
            }
            else
            {
                // No profile in the session means the user is not signed in.
                if (IsSSOLoginOn)
                    return Redirect(_baseurl + "/Pages/Baseframework/Security/SSOLogin");
                else
                    return Redirect(_baseurl + "/Pages/Baseframework/Security/Login");
            }
        }

        /// <summary>
        /// Posting back does no redirect or token work and simply renders the page.
        /// </summary>
        public IActionResult OnPost()
        {
            return Page();
        }

    }
}
