/*
 * Completes a hand-off sign-in from an encoded query string. GET decodes Encstr into a
 * LoginDetail, checks that the token is still marked isobsolete=1 for that user, and flips it to 0
 * so it cannot be used twice. It then stores the session id and swaps the connection to the
 * org-specific connection string, then checks that the user row carries that session id. After
 * that it fills SecuritySession with the user profile, configuration list, screen groups, task
 * permissions, welcome text and menu HTML, issues a UserDetailToken cookie, and redirects. The
 * redirect goes to the saved screen or the dashboard. A missing string or a failed check sends the
 * user to the login or SSO login page.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Default
{
    public class IndexModel : PageModel
    {
        public readonly ConnectionStrings sconnstr;
        /// <summary>
        /// Not readonly because OnGet replaces it with org-specific options. Every later clOnnObj
        /// access and data-access object then uses the org's database.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _httpContextAccessor;
        public readonly IConfiguration Configuration;
        /// <summary>
        /// Taken from the decoded login detail and read by SetUserSession, so it must be set before
        /// that call.
        /// </summary>
        public int _StoreLocationId { get; set; }
        public readonly bool IsSSOLoginOn = Startup.IsSSOLoginOn;
        public Microsoft.Extensions.Options.IOptions<LordeFen.Portal.Portal.Entity.TokenManagement> _tokenManagement;
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<LordeFen.Portal.Portal.Entity.TokenManagement> tokenManagement)
        {
            Configuration = configuration;
            strConnectionString = _strConnectionString;
            _httpContextAccessor = httpContextAccessor;
            _tokenManagement = tokenManagement;
            // The returned SecuritySession is discarded; only its construction with the accessor
            // happens here.
            Securitysessionservice();
        }

        public clConn clOnnObj
        {
            // A new clConn is built on every access from whatever strConnectionString holds at
            // that moment.
            get { return new clConn(strConnectionString); }
        }

        private LordeFen.SessionHelper.SecuritySession Securitysessionservice()
        {
            return new LordeFen.SessionHelper.SecuritySession(_httpContextAccessor);
        }

        public async Task<IActionResult> OnGet(string Encstr)
        {
            Response.Headers.Remove("Content-Security-Policy");
            string _policySetting = Configuration.GetSection("CSPPolicy:Policy").Value;
            Response.Headers["Content-Security-Policy"] = _policySetting;
            string _baseurl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}";

            //check if the Encode String is not null i.e single Sign On
            if (Encstr != null)
            {
                // Encstr is decoded by Common.Decode and the result is parsed as LoginDetail JSON.
                var LoginDetailObj = JsonConvert.DeserializeObject<LoginDetail>(LordeFen.Core.Common.Common.Decode(Encstr));
                //Check Token Expiry
                string Query = "Select case when exists(select Id from scommon.tusertoken where userid = " + LoginDetailObj.UserId.ToString() + " and Token = @Token and isobsolete=1) then 'true' else 'false' end";
                // The token travels as a parameter, with null sent as an empty string. The query
                // returns the text 'true' or 'false', which bool.Parse converts. This check runs
                // against the injected default connection, before the org connection is set.
                bool IsValidToken = bool.Parse(await clOnnObj.ExecuteSQLScalarAsync(Query, CommandType.Text, new[] { clOnnObj.GetSqlParam("@Token", SqlDbType.NVarChar, LoginDetailObj.Token ?? "") }));
                if (!IsValidToken)
                {
                    if (IsSSOLoginOn)
                        return Redirect(_baseurl + "/Pages/Baseframework/Security/SSOLogin");
                    else
                        return Redirect(_baseurl + "/Pages/Baseframework/Security/Login");
                }

                // Update isobsolete=0 on token
                await clOnnObj.ExecuteDMLSQLAsync("Update scommon.tusertoken set isobsolete = 0 where userid = " + LoginDetailObj.UserId.ToString() + " and Token = @Token and isobsolete=1", CommandType.Text, new[] { clOnnObj.GetSqlParam("@Token", SqlDbType.NVarChar, LoginDetailObj.Token ?? "") });

                //Session start
                _httpContextAccessor.HttpContext.Session.SetString("SessionID", LoginDetailObj.SessionId);

                //Set New Org Connection
                ConnectionStrings conn = new ConnectionStrings();
                // The connection string is looked up under the OrgId key. For example, OrgId "5"
                // reads ConnectionStrings:5. A missing key leaves DefaultConnection null.
                conn.DefaultConnection = Configuration["ConnectionStrings:" + LoginDetailObj.OrgId];
                // From here on, every query, including the session check below, goes to the org's
                // database.
                strConnectionString = Options.Create(conn);

                //Check Session
                Query = " select case when exists(select Id from ssecurity.tuser where Sessionid = @SessionId and Id = " + LoginDetailObj.UserId.ToString() + ") then 'true' else 'false' end";
                // Confirms that the user row in the org database carries the same session id as
                // the hand-off.
                bool IsValidsession = bool.Parse(await clOnnObj.ExecuteSQLScalarAsync(Query, CommandType.Text, new[] { clOnnObj.GetSqlParam("@SessionId", SqlDbType.NVarChar, LoginDetailObj.SessionId ?? "") }));
                if (!IsValidsession)
                {
                    if (IsSSOLoginOn)
                        return Redirect(_baseurl + "/Pages/Baseframework/Security/SSOLogin");
                    else
                        return Redirect(_baseurl + "/Pages/Baseframework/Security/Login");
                }
                // SetUserSession reads this value, so it must be assigned first.
                _StoreLocationId = LoginDetailObj.StoreLocationid;
                // OrgId arrives as a string and is parsed here. A non-numeric value throws.
                SetUserSession(int.Parse(LoginDetailObj.OrgId), LoginDetailObj.UserId);
                // These steps run in this order because each one, like the permission call after
                // them, reads SecuritySession.UserProfile, which SetUserSession publishes.
                SetConfigurationSession();
                ScreengroupSession();
                LordeFen.Infrastructure.Helper.SecurityHelper.SetTaskPermissionSession(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, strConnectionString);
                //Generate Token and Store Token in Cookies
                LordeFen.Web.Middleware.TokenGeneration generateToken = new LordeFen.Web.Middleware.TokenGeneration(_tokenManagement);
                // The token carries user id, display title, store location, org and access type
                // from the profile just built.
                string tocken = generateToken.GetLoginToken(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.AccessTypeId.ToString());
                // Convert.ToBoolean on a missing setting returns false, so the cookie is marked
                // Secure only when IsAlwaysSecure is explicitly true.
                if (Convert.ToBoolean(Configuration["appSettings:IsAlwaysSecure"]))
                    Response.Cookies.Append("UserDetailToken", tocken, new CookieOptions { Secure = true });
                else
                    Response.Cookies.Append("UserDetailToken", tocken);

                // Runs after the profile exists; it builds the welcome text and menus.
                SetDashBoardDetails();
                if (LoginDetailObj.CurrentScreenId != 0)
                {
                    // The stored page path has '~' and '.aspx' removed. For example,
                    // "~/Pages/X.aspx" becomes "/Pages/X". The redirect then uses this path as is,
                    // without the base URL.
                    Query = "select Replace(Replace(Page,'~',''),'.aspx','') from ssecurity.tscreen where ID = " + LoginDetailObj.CurrentScreenId.ToString();
                    var pagename = await clOnnObj.ExecuteSQLScalarAsync(Query, CommandType.Text);
                    if (!string.IsNullOrEmpty(pagename))
                        return Redirect(pagename);
                    else
                        return Redirect(_baseurl + "/main/baseframework/MyDashboard");
                }
                else
                    return Redirect(_baseurl + "/main/baseframework/MyDashboard");
            }
            else
            {
                if (IsSSOLoginOn)
                    return Redirect(_baseurl + "/Pages/Baseframework/Security/SSOLogin");
                else
                    return Redirect(_baseurl + "/Pages/Baseframework/Security/Login");
            }
        }

        /// <summary>
        /// Builds the LoggedInUser and publishes it as SecuritySession.UserProfile, then stores the
        /// company title line in the session.
        /// </summary>
        private void SetUserSession(int orgId, long userid)
        {
            var _loggedInUser = new LordeFen.Core.Framework.BaseFrameworkBE.LoggedInUser();

            // Ids above the org's Employee module base id are loaded in full from the database.
            // Lower ids get only UserId and OrgId set.
            if (userid > IdHelper.GetBigIntIdForOrg(orgId, (int)Modules.Employee))
            {
                LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB securityCommonFunctionsDBObj = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
                _loggedInUser = securityCommonFunctionsDBObj.GetLoggedInUser(orgId, userid, _StoreLocationId).Result;
            }
            else
            {
                _loggedInUser.UserId = userid;
                _loggedInUser.OrgId = orgId;
            }
            // A MenuId of 0 points the home page at HomePage; otherwise "?MenuId=" is appended.
            // Both values are later replaced at the SysSuperAdmin check below.
            if (string.IsNullOrEmpty(_loggedInUser.MenuId.ToString()) || _loggedInUser.MenuId == 0) // if menu is not assigned then redirect to HomePage
                _loggedInUser.HomePageUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/Pages/Common/HomePage";
            else
                _loggedInUser.HomePageUrl = _loggedInUser.HomePageUrl + "?MenuId=" + _loggedInUser.MenuId.ToString();

            // Null text fields are normalized to empty strings, and a null photo becomes an empty
            // array.
            if (string.IsNullOrEmpty(_loggedInUser.BackPageUrl))
                _loggedInUser.BackPageUrl = string.Empty;

            if (string.IsNullOrEmpty(_loggedInUser.PageName))
                _loggedInUser.PageName = string.Empty;

            if (string.IsNullOrEmpty(_loggedInUser.StoreLocationName))
                _loggedInUser.StoreLocationName = string.Empty;
            if (_loggedInUser.UserPhoto == null || _loggedInUser.UserPhoto.Length < 0)
                _loggedInUser.UserPhoto = new byte[0];
            // The store location from the hand-off overrides whatever the database returned.
            _loggedInUser.StoreLocationId = _StoreLocationId;
            _loggedInUser.UserSourceId = _loggedInUser.UserSourceId;
            _loggedInUser.UserSourceTypeId = _loggedInUser.UserSourceTypeId;
            _loggedInUser.SessionId = HttpContext.Session.Id;
            string Query = queries.avgp.s;
            // The dataset is filtered by the single @rOrgId parameter. Its first row supplies both
            // CompanyLogo and Title.
            DataSet ds = clOnnObj.pgetDataSet(Query, new[] { clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()) });
            string value = "";
            bool LogoAccess = false;
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The CompanyLogo column is decrypted, and the code then treats the result as a
                // date string.
                value = LordeFen.Core.Common.Common.DecryptString(ds.Tables[0].Rows[0]["CompanyLogo"].ToString());
            }
            // An empty value or "1900-01-01" leaves LogoAccess false. Otherwise it becomes true
            // once the date is 30 or more days before today, so a date 29 days back still gives
            // false.
            if (!(string.IsNullOrEmpty(value)) && value != "1900-01-01")
            {
                if (Convert.ToDateTime(value).Date.AddDays(30) <= DateTime.Now.Date)
                {
                    LogoAccess = true;
                }
            }
            // Stored as the text "True" or "False".
            _loggedInUser.CompanyLogo = LogoAccess.ToString();
            // Published before the preference lookup, which reads the profile back from
            // SecuritySession.
            LordeFen.SessionHelper.SecuritySession.UserProfile = _loggedInUser;
            LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB securityDbObj = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(strConnectionString);
            var _userpreference = securityDbObj.GetUserPreferenceHomeScreenGet(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId).Result;

            if (_loggedInUser.DisplayTitle == "SysSuperAdmin")
                _loggedInUser.HomePageUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/Pages/BaseFramework/Security/CreateCompanyMaster";
            else
                _loggedInUser.HomePageUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/main/baseframework/MyDashboard";

            if (ds.Tables[0].Rows.Count > 0)
            {
                // The session title is the company Title plus fourteen non-breaking spaces and the
                // store location name.
                this.HttpContext.Session.SetString("Current_MainTitle", ds.Tables[0].Rows[0]["Title"].ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationName);
            }
        }

        /// <summary>
        /// Caches every screen group for the user in CommonSession, passing 0 as the first
        /// argument. It does nothing without a profile.
        /// </summary>
        private void ScreengroupSession()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB CommonMaster = new LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB(strConnectionString);
                var ScreenGroupData = CommonMaster.GetAllScreenGroupDataList(0, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId).Result;
                LordeFen.SessionHelper.CommonSession.AllScreeenGroupListObject = ScreenGroupData;
            }
        }

        /// <summary>
        /// Loads the user's configuration items by org, user, location and store location into
        /// SecuritySession.
        /// </summary>
        private void SetConfigurationSession()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB securityCommonFunctionsDBObj = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
                var ConfigurationItemList = securityCommonFunctionsDBObj.ConfigurationValueList(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId);
                LordeFen.SessionHelper.SecuritySession.ConfigurationItemList = ConfigurationItemList;
            }
        }

        /// <summary>
        /// Fills the welcome text, back-link flag and menu HTML, removes the per-session content
        /// folder, and stores the current screen id in the session.
        /// </summary>
        protected void SetDashBoardDetails()
        {
            int CurrentScreenIDValue;
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                string Query = "select Title from sCommon.tCompanyInformation where id = @rOrgId";
                var ds = clOnnObj.getDataSetAsync(Query, CommandType.Text, new[] { clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) }).Result;
                DataTable dt = ds.Tables[0];

                // With a company row, the welcome text is the title, a run of spaces, then the
                // store location. Without one it is only the store location, or "" when that is
                // null.
                if (dt.Rows.Count > 0)
                    LordeFen.SessionHelper.SecuritySession.DashboardWelcomeText = dt.Rows[0][0].ToString() + "                                                   " + LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationName;
                else
                    LordeFen.SessionHelper.SecuritySession.DashboardWelcomeText = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationName?? "";
                if (dt.Rows.Count > 0)
                    LordeFen.SessionHelper.SecuritySession.DashboardUsername = " Welcome : " + LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle;
                else
                    LordeFen.SessionHelper.SecuritySession.DashboardUsername = "";
                EnableDisableBackLinkButon();
                GenerateMainMenu();
                // The folder path ends in the current session id. If that folder exists, its files
                // are deleted first and the folder is then removed recursively.
                System.IO.DirectoryInfo _directoryInfo = new System.IO.DirectoryInfo(System.IO.Directory.GetCurrentDirectory() + "~/Content/" + HttpContext.Session.Id + "/");
                if (_directoryInfo.Exists)
                {
                    foreach (System.IO.FileInfo file in _directoryInfo.GetFiles())
                    {
                        file.Delete();
                    }
                    _directoryInfo.Delete(true);
                }
            }
            else
            {
                string LoginPageURL = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/Pages/BaseFramework/Security/Login";
                if (IsSSOLoginOn)
                    LoginPageURL = $"{Request.Scheme}://{Request.Host}{Request.PathBase}" + "/Pages/BaseFramework/Security/SSOLogin";

                // Passing false makes this a temporary redirect.
                Response.Redirect(LoginPageURL, false);
            }

            CurrentScreenIDValue = LordeFen.SessionHelper.SecuritySession.UserProfile.CurrentScreenId;
            // Kept in the session under PopupDetailSessionCurrentScreenId.
            HttpContext.Session.SetInt32("PopupDetailSessionCurrentScreenId", CurrentScreenIDValue);
        }

        /// <summary>
        /// Stores the text "false" when PageName is null and "true" otherwise, including for an
        /// empty PageName.
        /// </summary>
        protected void EnableDisableBackLinkButon()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile.PageName == null)
                LordeFen.SessionHelper.SecuritySession.EnableBackLinkButton = "false";
            else
                LordeFen.SessionHelper.SecuritySession.EnableBackLinkButton = "true";
        }

        /// <summary>
        /// The wellness setting picks which menu source is used. Both the horizontal and the
        /// vertical HTML are built from the same list.
        /// </summary>
        protected void GenerateMainMenu()
        {
            LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB securityCommonFunctionsDBObj = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
            List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList;
            if (Configuration.GetValue<bool>("appSettings:IsWellness"))
                menuList = securityCommonFunctionsDBObj.GetUserMenu_Wellness(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 0, 0, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
            else
                menuList = securityCommonFunctionsDBObj.GetUserMenu(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 0, 0, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
            LordeFen.SessionHelper.SecuritySession.HorizontalUserMenuHTML = GenerateHorizontalMenu(menuList);
            LordeFen.SessionHelper.SecuritySession.VerticalUserMenuHTML = GenerateVerticalMenu(menuList);
        }

        /// <summary>
        /// Builds three nested levels of list items by string concatenation. A top-level item with
        /// an empty PageURL gets a "javascript:;" link.
        /// </summary>
        public string GenerateHorizontalMenu(List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList)
        {
            try
            {
                string text = "";
                foreach (var menu in menuList)
                {
                    text = text + "<li class='has-sub nav-item'>";
                    if (menu.PageURL == "")
                        text = text + "<a href = 'javascript:;' ><i class='" + menu.Icon + "'></i><span class='menu-title' data-i18n='Components'>" + menu.MenuTitle + "</span></a>";
                    else
                        text = text + "<a href = " + menu.PageURL + "><i class='" + menu.Icon + "'></i><span class='menu-title' data-i18n='Components'>" + menu.MenuTitle + "</span></a>";
                    text = text + "<ul class='menu-content'>";
                    if (menu.ChildMenuList != null)
                    {
                        foreach (var childmenu in menu.ChildMenuList)
                        {
                            text = text + "<li class='has-sub nav-item'>";
                            // The child link style is chosen by the parent's PageURL, not the
                            // child's.
                            if (menu.PageURL == "")
                                text = text + "<a href = 'javascript:;'  ><i class='ft-chevron-right submenu-icon'></i><span class='menu-item' data-i18n='Bootstrap'>" + childmenu.MenuTitle + "</span>&nbsp;&nbsp;</a>";
                            else
                                text = text + "<a href = " + childmenu.PageURL + "><i class='ft-edit submenu-icon'></i>&nbsp;&nbsp;<span class='menu-item' data-i18n='Bootstrap'>" + childmenu.MenuTitle + "</span>&nbsp;&nbsp;</a>";

                            text = text + "<ul class='menu-content'>";
                            if (childmenu.ChildMenuList != null)
                            {
                                foreach (var childsubmenu in childmenu.ChildMenuList)
                                {
                                    // Each third-level anchor gets the id "idsubchild_" followed
                                    // by its TaskId.
                                    text = text + "<li><a href = " + childsubmenu.PageURL + " id=idsubchild_" + childsubmenu.TaskId.ToString() + "><i class='ft-arrow-right submenu-icon'></i><span class='menu-item' data-i18n='Alerts'>" + childsubmenu.MenuTitle + "</span></a></li>";
                                }
                            }
                            text = text + "</ul></li>";
                        }
                    }
                    text = text + "</ul></li>";
                }
                return text;
            }
            catch (Exception ex)
            {
                // Any exception is logged and an empty string is returned, so the menu renders
                // blank instead of stopping the login.
                Serilog.Log.Error(ex, ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds the same three levels as Bootstrap dropdowns. Every top-level anchor uses the id
        /// navbarDropdownMenuLink.
        /// </summary>
        public string GenerateVerticalMenu(List<LordeFen.Core.Framework.BaseFrameworkBE.Menu> menuList)
        {
            try
            {
                string text = "";
                foreach (var menu in menuList)
                {
                    text = text + "<li class='nav-item dropdown'>";
                    if (menu.PageURL == "")
                        text = text + "<a class='nav-link dropdown-toggle' href = \"#\" id=\"navbarDropdownMenuLink\" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\">" + menu.MenuTitle + "</a>";
                    else
                        text = text + "<a class='nav-link dropdown-toggle' href = " + menu.PageURL + " id='navbarDropdownMenuLink' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'> " + menu.MenuTitle + "</a>";
                    text = text + "<ul class='dropdown-menu' aria-labelledby='navbarDropdownMenuLink'>";
                    if (menu.ChildMenuList != null)
                    {
                        foreach (var childmenu in menu.ChildMenuList)
                        {
                            text = text + "<li class='dropdown-submenu'>";
                            // As in the horizontal menu, the parent's PageURL decides whether the
                            // child anchor gets an href.
                            if (menu.PageURL == "")
                                text = text + "<a class='dropdown-item dropdown-toggle'>" + childmenu.MenuTitle + "</a>";
                            else
                                text = text + "<a class='dropdown-item dropdown-toggle' href =" + childmenu.PageURL + ">" + childmenu.MenuTitle + "</a>";
                            text = text + "<ul class='dropdown-menu'>";
                            if (childmenu.ChildMenuList != null)
                            {
                                foreach (var childsubmenu in childmenu.ChildMenuList)
                                {
                                    text = text + "<li><a class='dropdown-item' href=" + childsubmenu.PageURL + ">" + childsubmenu.MenuTitle + "</a></li>";
                                }
                            }
                            text = text + "</ul></li>";
                        }
                    }
                    text = text + "</ul></li>";
                }
                return text;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return "";
            }
        }
    }

    /// <summary>
    /// Shape of the JSON decoded from Encstr. OrgId stays a string because it serves both as a
    /// configuration key and as the int passed to SetUserSession.
    /// </summary>
    public class LoginDetail
    {
        public string OrgId { get; set; }
        public string SessionId { get; set; }
        public int CurrentScreenId { get; set; }
        public int StoreLocationid { get; set; }
        public long UserId { get; set; }
        public string Token { get; set; }
    }
}
