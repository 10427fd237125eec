/*
 * Serves as the shared base for Razor pages. When a handler is selected it sets session defaults
 * and can redirect to login, either when the session has no SessionID or, if more sessions are not
 * allowed, when the stored login record holds another session id. Before the handler runs, it
 * redirects to login, two-factor, dashboard or company-setup pages according to the user profile,
 * the requested URL and task permissions read from the session. SetScreenTitle caches the screen
 * list in SecuritySession and stores the task id that those permission checks read. The file also
 * holds per-organisation connection-string helpers, a query-string id authorization filter and a
 * report view-mode dropdown builder.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using static LordeFen.Web.Pages.Pages.MasterPageModel;

namespace LordeFen.Web.Pages.Pages
{
    /// <summary>
    /// Pages derive from this model; both overrides run on every request to a derived page, with
    /// OnPageHandlerSelected before OnPageHandlerExecuting.
    /// </summary>
    public class MasterPageModel : PageModel
    {
        /// <summary>
        /// Members carry explicit numbers, so any code storing them as ints keeps its meaning if
        /// members are reordered.
        /// </summary>
        public enum MasterPageEnum
        {
            None = 0,
            Main = 1,
            Emrd = 2,
            Dialog = 3
        }
        /// <summary>
        /// Injected settings used by clOnnObj and by the logged-in-user lookup in OnInit; it is not
        /// the organisation-specific string from getconnectionstring.
        /// </summary>
        public IOptions<ConnectionStrings> strConnString;
        public IHttpContextAccessor? _httpContextAccessor;
        /// <summary>
        /// Copied from Startup when each page model is constructed, so a change to the Startup
        /// values affects only models built afterwards.
        /// </summary>
        public readonly bool AllowMoreSessions = Startup.AllowMoreSessions;
        public readonly bool IsSSOLoginOn = Startup.IsSSOLoginOn;
        /// <summary>
        /// SetDialogScreenTitle does its lookup only when this is non-empty.
        /// </summary>
        public string DialogHeader { get; set; }
        public string ScrName { get; set; }
        // The schema of the procedures a page names by SPName; its text is not in the repository.
        public string SPName => string.Empty;
        /// <summary>
        /// Both arguments are stored as given; OnInit returns early if the accessor or its
        /// HttpContext is null.
        /// </summary>
        public MasterPageModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString)
        {
            _httpContextAccessor = httpContextAccessor;
            strConnString = _strConnectionString;

        }
        /// <summary>
        /// Getconnectionstring object.
        /// </summary>
        /// <returns>
        /// The get connection string val.
        /// </returns>
        public clConn clOnnObj
        {
            get
            {
                // Each read builds a fresh clConn, so callers that keep one must hold the returned
                // object themselves.
                return new clConn(strConnString);
            }
        }
        /// <summary>
        /// Picks the connection string by the session user's organisation; with no profile or OrgId
        /// 0, the returned options wrap an object whose DefaultConnection is never assigned.
        /// </summary>
        public IOptions<ConnectionStrings> getconnectionstring(IConfiguration configuration)
        {
            ConnectionStrings strconnting = new ConnectionStrings();
            IOptions<ConnectionStrings> strConnObj = Options.Create(strconnting);
            if (SecuritySession.UserProfile != null && SecuritySession.UserProfile.OrgId != 0)
            {
                // OrgId 1 reads "ConnectionStrings:DefaultConnection"; any other id is used as the
                // key itself, e.g. OrgId 7 reads "ConnectionStrings:7".
                if (SecuritySession.UserProfile.OrgId == 1)
                {
                    strconnting.DefaultConnection = configuration["ConnectionStrings:DefaultConnection"];
                    strConnObj = Options.Create(strconnting);
                }
                else
                {
                    strconnting.DefaultConnection = configuration["ConnectionStrings:" + SecuritySession.UserProfile.OrgId.ToString()];

                    strConnObj = Options.Create(strconnting);
                }
            }
            return strConnObj;
        }

        /// <summary>
        /// Ignores the session user and always reads the key spelled "ConnectionStrings:Saftey".
        /// </summary>
        public IOptions<ConnectionStrings> getconnectionstringSaftey(IConfiguration configuration)
        {
            ConnectionStrings strconnting = new ConnectionStrings();
            IOptions<ConnectionStrings> strConnObj = Options.Create(strconnting);
            strconnting.DefaultConnection = configuration["ConnectionStrings:Saftey"];
            strConnObj = Options.Create(strconnting);

            return strConnObj;
        }

        public override void OnPageHandlerSelected(PageHandlerSelectedContext context)
        {

            // Written on every handler selection, before any page handler runs.
            HttpContext.Session.SetInt32("FileCheck", 1);
            // Blocks until the culture setup and the session check in OnInit finish, since this
            // override is synchronous.
            InitializeCulture().GetAwaiter().GetResult();

        }
        protected async Task InitializeCulture()
        {
            string culture;
            // A missing UICulture defaults to "en-GB" and is saved, so later requests keep
            // whatever value is stored.
            if (HttpContext.Session.GetString("UICulture") == null)
            {
                culture = "en-GB";
                HttpContext.Session.SetString("UICulture", culture);
            }
            else
            {
                culture = _httpContextAccessor.HttpContext.Session.GetString("UICulture");
            }

            // Culture is only filled when absent, so an existing Culture value is never
            // overwritten by UICulture.
            if (_httpContextAccessor.HttpContext.Session.GetString("Culture") == null)
            {

                _httpContextAccessor.HttpContext.Session.SetString("Culture", culture);


            }
            await OnInit();
        }
        /// <summary>
        /// Redirects to login when the session lacks SessionID, and, when more sessions are not
        /// allowed, when the stored login record holds a different session id.
        /// </summary>
        protected async Task OnInit()
        {
            HttpContext? currentContext = _httpContextAccessor?.HttpContext;
            if (currentContext == null)
            {
                return;
            }
            // SessionID is the marker of a completed login; without it the request is sent to the
            // SSO or the plain login page.
            string? sessionId = currentContext.Session?.GetString("SessionID");
            if (sessionId == null)
            {
                string returnEventHandler = $"{currentContext.Request.Scheme}://{currentContext.Request.Host}{currentContext.Request.PathBase}"
                + (IsSSOLoginOn ? "/Pages/BaseFramework/Security/SSOLogin" : "/Pages/BaseFramework/Security/Login");
                // The redirect is written straight to the response rather than set as a page
                // result, and the method returns right after.
                currentContext.Response.Redirect(returnEventHandler, false);
                return;
            }

            if (!AllowMoreSessions)
            {
                var SecurityCommonFunctionsDB = new SecurityCommonFunctionsDB(strConnString, _httpContextAccessor);
                LoggedInUser? loggedInUser = await SecurityCommonFunctionsDB.GetLoggedInUser(orgId: SecuritySession.UserProfile.OrgId, userID: SecuritySession.UserProfile.UserId, storeLocationId: SecuritySession.UserProfile.StoreLocationId);
                // A recorded session id different from this session's means the user logged in
                // elsewhere; this session loses its SessionID, so the next request also fails the
                // check above.
                if (loggedInUser?.SessionId != null && !loggedInUser.SessionId.ToString().Equals(sessionId))
                {
                    currentContext.Session.Remove("SessionID");
                    string returnEventHandler = $"{currentContext.Request.Scheme}://{currentContext.Request.Host}{currentContext.Request.PathBase}"
                    + (IsSSOLoginOn ? "/Pages/BaseFramework/Security/SSOLogin" : "/Pages/BaseFramework/Security/Login");
                    currentContext.Response.Redirect(returnEventHandler, false);
                    return;
                }
            }
        }

        /// <summary>
        /// Fills SecuritySession.ScreenListData from the database when it is null, but only if
        /// DialogHeader is set.
        /// </summary>
        public void SetDialogScreenTitle(object screenIdEnums, IOptions<ConnectionStrings> _strconn)
        {
            if (!string.IsNullOrEmpty(DialogHeader))
            {
                List<Screen>? ScreenDetails = SecuritySession.ScreenListData;
                if (ScreenDetails == null)
                {
                    var securityCommonFunctionsDB = new SecurityCommonFunctionsDB(_strconn, _httpContextAccessor);
                    ScreenDetails = securityCommonFunctionsDB.GetAllScreen();
                    SecuritySession.ScreenListData = ScreenDetails;
                }
                var ScreenDetail = ScreenDetails.Find(s => s.ScreenId == (int)screenIdEnums);
            }

        }

        /// <summary>
        /// Records the screen as the user's current screen, looks up its task and title, and
        /// returns the title or "" when the screen is unknown, there is no profile, or anything
        /// throws.
        /// </summary>
        public string SetScreenTitle(object screenIdEnums, IOptions<ConnectionStrings> _strconn)
        {
            try
            {
                if (SecuritySession.UserProfile != null)
                {
                    LoggedInUser? loggedInUser = SecuritySession.UserProfile;
                    // The profile is modified and then assigned back so SecuritySession stores the
                    // new CurrentScreenId, which OnPageHandlerExecuting copies into the session.
                    loggedInUser.CurrentScreenId = (int)screenIdEnums;

                    SecuritySession.UserProfile = loggedInUser;
                    List<Screen>? ScreenDetails = SecuritySession.ScreenListData;
                    // Unlike SetDialogScreenTitle, an empty cached list also triggers a reload.
                    if (ScreenDetails == null || ScreenDetails.Count <= 0)
                    {
                        var securityCommonFunctionsDB = new SecurityCommonFunctionsDB(_strconn, _httpContextAccessor);
                        ScreenDetails = securityCommonFunctionsDB.GetAllScreen();
                        SecuritySession.ScreenListData = ScreenDetails;
                    }
                    var ScreenDetail = ScreenDetails.Find(s => s.ScreenId == (int)screenIdEnums);
                    // Current_TaskId is what the permission checks in OnPageHandlerExecuting read;
                    // that override runs before the page handler, so it sees the value left by the
                    // latest call, possibly from an earlier request.
                    if (ScreenDetail != null)
                    {
                        _httpContextAccessor.HttpContext.Session.SetInt32("Current_TaskId", ScreenDetail.TaskId);
                        SecuritySession.TaskId = ScreenDetail.TaskId;
                        // A "View" audit entry is written only when the screen is found.
                        AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                          ScreenDetail.ScreenId, "View", 0, "", 2023);
                    }
                    else
                    {
                        // An unknown screen resets the task id to 0 rather than leaving the
                        // previous screen's task.
                        _httpContextAccessor.HttpContext.Session.SetInt32("Current_TaskId", 0);
                        SecuritySession.TaskId = 0;
                    }
                    if (ScreenDetail != null)
                    {
                        ScrName = ScreenDetail.ScreenTitle;
                        return ScrName;
                    }
                    if (DialogHeader != null)
                    {
                        DialogHeader = ScreenDetail.ScreenTitle;
                        return DialogHeader;
                    }
                    return "";
                }

                return "";
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller only sees an empty title.
                Log.Error(ex, ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Sets context.Result one or more times; since each assignment replaces the last, the
        /// final matching rule decides the redirect, and no assignment lets the handler run.
        /// </summary>
        public override void OnPageHandlerExecuting(PageHandlerExecutingContext context)
        {
            try
            {
                if (SecuritySession.UserProfile != null)
                {
                    // User id 1 is handled in the else branch, where it is confined to the ten
                    // setup pages listed there.
                    if (SecuritySession.UserProfile.UserId != 1)
                    {
                        //Admin should not have OTP        
                        if (!SecuritySession.TwoFactorAuthenticated && Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableTwoFactorAuthentication")) && SecuritySession.UserProfile.DisplayTitle != "Admin")
                        {
                            //User Should not have OTP.
                            if (SecuritySession.UserProfile.UserSourceTypeId == 95 || SecuritySession.UserProfile.UserSourceTypeId == 1)
                            {
                                // Role ids are mapped per organisation through IdHelper, so ids 1
                                // and 2 name roles relative to the user's OrgId; users in either
                                // role skip two-factor.
                                if (SecuritySession.UserProfile.RoleId != IdHelper.GetIntIdForOrg(orgId: SecuritySession.UserProfile.OrgId, id: 2) && SecuritySession.UserProfile.RoleId != IdHelper.GetIntIdForOrg(orgId: SecuritySession.UserProfile.OrgId, id: 1))
                                {
                                    // With the authenticator-app method, the user's
                                    // IsAuthenticationEnabled flag chooses Authorize when already
                                    // set up and Enable otherwise; every other method goes to
                                    // Authorize.
                                    if (ConfigurationHelper.GetUserConfigurationValue("Security.SetTwoFactorAuthenticationValue").ToUpper() == "AUTHENTICATOR APP")
                                    {
                                        string query = "select isnull(IsAuthenticationEnabled,0) from [sSecurity].[tUser] where id =" + SecuritySession.UserProfile.UserId;
                                        string result = clOnnObj.ExecuteSQLScalarQuery(query);
                                        // bool.Parse accepts only "True" or "False" text; anything
                                        // else throws and ends at the error-page redirect below.
                                        if ((bool.Parse(result.ToString())))
                                        {
                                            context.Result = new RedirectResult(Url.Content("~/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize"), false);
                                        }
                                        else
                                        {
                                            context.Result = new RedirectResult(Url.Content("~/Pages/Baseframework/Security/TwoFactorAuthentication/Enable"), false);
                                        }
                                    }
                                    else
                                    {
                                        context.Result = new RedirectResult(Url.Content("~/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize"), false);
                                    }
                                }
                            }
                        }
                        // Any of these names anywhere in the full URL, query included, sends other
                        // users to MyDashboard, overriding a two-factor redirect set just above.
                        if (Request.GetDisplayUrl().IndexOf("CreateCompanyMaster") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("ModulePermission") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("OrganizationTaskPermission") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("CreateLocationMaster") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("CreateStoreLocationMaster") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("SecurityConfiguration") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("SMSConfiguration") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("ReportMaster") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("ScreenMaster") != -1 ||
                                         Request.GetDisplayUrl().IndexOf("TaskMaster") != -1)
                        {
                            context.Result = new RedirectResult(Url.Content("~/main/baseframework/MyDashboard"), false);
                        }
                    }
                    else
                    {
                        // User id 1 is sent to CreateCompanyMaster from any URL containing none of
                        // the ten names.
                        if (Request.GetDisplayUrl().IndexOf("CreateCompanyMaster") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("ModulePermission") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("OrganizationTaskPermission") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("CreateLocationMaster") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("CreateStoreLocationMaster") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("SecurityConfiguration") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("SMSConfiguration") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("ReportMaster") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("ScreenMaster") == -1 &&
                                         Request.GetDisplayUrl().IndexOf("TaskMaster") == -1)
                        {
                            context.Result = new RedirectResult(Url.Content("~/Pages/BaseFramework/Security/CreateCompanyMaster"), false);
                        }
                    }
                    //For Employee View
                    if (SecuritySession.UserProfile.UserId != 1 && Request.GetDisplayUrl().IndexOf("EmployeeDashboard") == -1)
                    {
                        bool isreadallow = true;
                        bool iscreateallow = true;
                        // Read is checked on every page except those whose URL contains
                        // EmployeeDashboard; Create only when the last URL segment is "create" in
                        // any case, e.g. ".../Invoice/Create".
                        isreadallow = SecurityHelper.IsTaskPermissionAllowed(HttpContext.Session.GetInt32("Current_TaskId"), PermissionType.Read);

                        if (Request.GetDisplayUrl().Split('/').Last().ToUpper() == "CREATE")
                        {
                            iscreateallow = SecurityHelper.IsTaskPermissionAllowed(HttpContext.Session.GetInt32("Current_TaskId"), PermissionType.Create);
                        }
                        if (!isreadallow || !iscreateallow)
                        {
                            // A denied dashboard goes to login instead, since redirecting the
                            // dashboard to itself would repeat.
                            if (Request.GetDisplayUrl().IndexOf("MyDashBoard") != -1)
                            {
                                LordeFen.Core.Common.Common.errorlog("4: Read");
                                if (IsSSOLoginOn)
                                {
                                    context.Result = new RedirectResult(Url.Content("~/Pages/Baseframework/Security/SSOLogin"), false);
                                }
                                else
                                {
                                    context.Result = new RedirectResult(Url.Content("~/Pages/Baseframework/Security/Login"), false);
                                }

                            }
                            else
                            {
                                context.Result = new RedirectResult(Url.Content("~/main/baseframework/MyDashboard"), false);
                            }

                        }
                    }
                    string strMethod = Request.Method;

                    // Request.Method is compared with plain names as well as "GET"; the matching
                    // requests get no-cache headers and a fresh resource manager.
                    if (HttpContext.Request.Method == "GET" || strMethod == "PostBackMaster" || strMethod == "DoctorSchedule"
                        || strMethod == "CityMaster" || strMethod == "drawing" || strMethod == "template"
                        || strMethod == "ImportExamination" || strMethod == "ImportStockItem" || strMethod == "TaxRateSetup")
                    {
                        context.HttpContext.Response.Headers.Add("Cache-Control", "no-cache");
                        context.HttpContext.Response.Headers.Add("Pragma", "no-cache");
                        context.HttpContext.Response.Headers.Add("Expired", "-1");
                        GlobalizationManager.SetResourceManager();
                    }

                    // Copies the profile's current screen into the session on each request with a
                    // profile.
                    int currentSessionScreenId = SecuritySession.UserProfile.CurrentScreenId;
                    HttpContext.Session.SetInt32(key: "PopupDetailSessionCurrentScreenId", value: currentSessionScreenId);

                    string virtualPath = Startup.VirtualPath;
                }
                else
                {
                    // No profile means no login, so the request goes to the SSO or plain login
                    // page.
                    LordeFen.Core.Common.Common.errorlog("5: status == 0");
                    if (IsSSOLoginOn)
                    {
                        context.Result = new RedirectResult(Url.Content("~/Pages/Baseframework/Security/SSOLogin"), false);
                    }
                    else
                    {
                        context.Result = new RedirectResult(Url.Content("~/Pages/Baseframework/Security/Login"), false);
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any exception replaces earlier redirects with the common error page.
                Log.Error(Ex, Ex.Message);
                string ErrorURL = "~/Pages/Common/ErrorPages/CommonErrorPage";
                context.Result = new RedirectResult(Url.Content(ErrorURL), false);

            }
        }
    }

    /// <summary>
    /// Checks the first query-string value with DecryptId before authorization completes, and
    /// redirects to MyDashboard when the check fails or throws.
    /// </summary>
    public class URLDecryption : AuthorizeAttribute, IAuthorizationFilter
    {
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            try
            {
                // Empty and null query strings both pass without a check.
                if (context.HttpContext.Request.QueryString.Value != "")
                {
                    if (context.HttpContext.Request.QueryString.Value != null)
                    {
                         // The match is case-insensitive and covers the whole query, so any query
                         // containing "handler" passes unchecked.
                         if (!context.HttpContext.Request.QueryString.Value.ToUpper().Contains("HANDLER"))
                        {
                            // The value checked is the first one, up to its '&'. For example,
                            // "?id=abc&x=1" yields "abc". A query with no '=' throws and is sent
                            // to MyDashboard.
                            bool IsValidId = LordeFen.Core.Common.Common.DecryptId((context.HttpContext.Request.QueryString.Value.Replace("&handler=Delete", "").Split("=")[1].Split('&')[0]));
                            // Only a false result sets a redirect; a true one leaves
                            // context.Result unset so the request proceeds.
                            if (!IsValidId)

                                context.Result = new RedirectResult("/main/baseframework/MyDashboard", false);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Parsing and decryption failures end here, with the same redirect as an invalid
                // id.
                Log.Error(Ex.ToString());
                context.Result = new RedirectResult("/main/baseframework/MyDashboard", false);
            }
        }
    }

    /// <summary>
    /// Declares no members, so applying it runs only ActionFilterAttribute's default hooks.
    /// </summary>
    public class URLEncryption : ActionFilterAttribute
    {
    }
    public class StaticDataHelper
    {
        /// <summary>
        /// Returns two items with Text equal to Value, the configured default first: "true" gives
        /// PDF then Screen, anything else Screen then PDF.
        /// </summary>
        public List<SelectListItem> FillReportViewModeDropDownList()
        {
            // Convert.ToBoolean treats a null value as false but throws on text other than "true"
            // or "false".
            bool isShowInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            string Text1 = "";
            string Text2 = "";
            if (isShowInPDF == true)
            {
                Text1 = "PDF";
                Text2 = "Screen";
            }
            else
            {
                Text1 = "Screen";
                Text2 = "PDF";
            }
            List<SelectListItem> viewMode = new List<SelectListItem>()
{
       new SelectListItem() {Text = Text1 , Value =Text1 },
       new SelectListItem() {Text = Text2 , Value = Text2 },
};


            return viewMode;
        }


    }
}
