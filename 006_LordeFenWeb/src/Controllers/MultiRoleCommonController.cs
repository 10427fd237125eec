/*
 * Lets a signed-in user search the screens available to them and switch their active role. On a
 * role switch it rewrites the role in the database and rebuilds the session in a fixed order: user
 * profile, configuration, screen groups, task permissions, then menus. It then writes a login
 * record and an audit entry, and returns the landing page for the new role. With no role given, it
 * instead returns the roles available to the organisation. The menu builders turn a three-level
 * menu tree into the horizontal and vertical HTML kept in session. They can also append a trace of
 * each entry to a text file under the web root.
 */
using LazyCache;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration.UserSecrets;
using Serilog;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;
using System.Data.Common;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System.Runtime.Intrinsics.Arm;
using Microsoft.Extensions.Configuration;
using System.Runtime.Intrinsics.X86;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Hidden from the API explorer. Actions are reached as /MultiRoleCommon/{action}, for example
    /// /MultiRoleCommon/ProcessRequest?term=abc.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    [Route("[controller]/[action]")]
    public class MultiRoleCommonController : CommonBaseController
    {
        /// <summary>
        /// Gives GenerateMenuLog the web root path where MenuLog.txt is written.
        /// </summary>
        private IWebHostEnvironment _env = null;
        /// <summary>
        /// Static, so every instance and the static helpers (GetVisitorIPAddress,
        /// GetVisitorIPAddress1, SetTaskPermissionSession) share the accessor that the most recent
        /// constructor assigned. Those helpers need at least one controller to have been
        /// constructed first.
        /// </summary>
        public static IHttpContextAccessor _context { get; set; }
        /// <summary>
        /// Per-instance accessor handed to SecurityCommonFunctionsDB when loading the profile,
        /// configuration and menus.
        /// </summary>
        public IHttpContextAccessor _accessor;
        /// <summary>
        /// Runs every SQL command in this controller, built from the connection settings that the
        /// base class holds.
        /// </summary>
        readonly LordeFen.Core.Common.clConn clConnObj = null;
        /// <summary>
        /// Set to "Error on Loading" when either menu builder catches an exception; nothing in this
        /// class clears it.
        /// </summary>
        public string Message { get; private set; } = "";
        readonly LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction;
        private string ObsoletedId = "";
        private string ExcludingIds = "";
        /// <summary>
        /// Three accessor parameters arrive: httpContextAccessor goes to the base class, accessor
        /// is kept per instance, and Context replaces the shared static _context.
        /// </summary>
        public MultiRoleCommonController(
            IOptions<ConnectionStrings> strConnectionString,
            IHttpContextAccessor accessor,
            IHttpContextAccessor Context,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration,
            IWebHostEnvironment env)
            : base(strConnectionString, httpContextAccessor, configuration)
        {
            _env = env;
            _accessor = accessor;
            _context = Context;
            // Built from _strConnectionString, which the base constructor set, so this must follow
            // the base call.
            clConnObj = new LordeFen.Core.Common.clConn(_strConnectionString);
            commonFunction = new LordeFen.Web.Pages.Pages.Common.CommonFunction(this._strConnectionString, this._configuration, _context);
        }

        public void OnGet()
        {

        }
        /// <summary>
        /// Autocomplete endpoint: returns at most 10 screen entries whose text contains term,
        /// ignoring case, or the JSON value 0 if anything throws.
        /// </summary>
        public async Task<JsonResult> ProcessRequest(string term)
        {
            LazyCache.IAppCache cache = new CachingService();
            try
            {
                // The cache key is the fixed prefix plus the session user id, so each user's list
                // is kept separately. The stored procedure runs only when that key has no cached
                // entry.
                var consultantList = await cache.GetOrAddAsync("GetPagelistForSuggestionNg_" + LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, async () =>
                {
                    // Passes an empty search text, so the full list for the current screen and
                    // user is fetched and filtering happens in memory below.
                    var consultantList = (await clConnObj.ExecuteSQLAsync<string>("[sCommon].[pGetScreenDatas]", CommandType.StoredProcedure,
                              new SqlParameter[] {
                        clConnObj.GetSqlParam("@rtext", SqlDbType.VarChar, ""),
                        clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int , LordeFen.SessionHelper.SecuritySession.UserProfile.CurrentScreenId.ToString()),
                              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt , LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                              }));
                    return consultantList;
                });
                // Lower-cases both sides for the match. For example, term "pay" matches "Payroll
                // Setup". A null term throws here and falls into the catch.
                consultantList = consultantList.Where(o => o.ToLower().Contains(term.ToLower())).ToList().Take<string>(10);
                return new JsonResult(consultantList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after a logged exception; callers receive 0 instead of an array.
            return new JsonResult(0);
        }
        /// <summary>
        /// Expects a JSON body whose Id member converts to int. A missing or non-numeric Id throws
        /// before the role logic runs, and this method has no catch.
        /// </summary>
        public async Task<IActionResult> OnPostSelectMultiRole([FromBody] object str)
        {
            // The body is bound as object and re-parsed from its string form, so Id is read
            // through dynamic access.
            dynamic data = JObject.Parse(str.ToString());


            int roleId = data.Id;

            int org = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            long userid = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            int StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            string UserName = LordeFen.SessionHelper.SecuritySession.UserProfile.LoginTitle;
            string storeLocation = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationName;
            // Profile values are read from the session before the switch, because the switch
            // replaces the session profile.
            var items = await UserRoleDropDownList(roleId, org, userid, StoreLocationId, UserName, storeLocation);
            return new JsonResult(items);
        }
        /// <summary>
        /// Has two modes. With roleid &gt; 0 it switches to that role and returns one item whose
        /// Value is the landing URL and whose Text is "1". Otherwise it returns the role list. Any
        /// exception is logged and null is returned.
        /// </summary>
        public async Task<List<SelectListItem>> UserRoleDropDownList(int roleid, int orgId, long userid, int StoreLocationId, string UserName, string storeLocation)
        {
            LazyCache.IAppCache cache = new CachingService();
            try
            {
                List<SelectListItem> items = new List<SelectListItem>();
                int? iorgId = orgId;
                long? iuserId = userid;
                // A role id of 0 or less skips the switch entirely and falls through to the role
                // list query.
                if (roleid > 0)
                {
                    // Records the new role for the current session user before the session is
                    // rebuilt from the database.
                    var result = await clConnObj.ExecuteSQLAsync<string>("[sCommon].[pUpdateRole]", CommandType.StoredProcedure,
                                   new SqlParameter[] {
                        clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int , roleid.ToString()),
                              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt , LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                                   });
                    // Order matters: SetUserSession stores the new UserProfile, and the following
                    // steps read OrgId, UserId and other values from it. Moving any of them
                    // earlier would make them use the previous profile.
                    SetUserSession(orgId, userid, StoreLocationId, UserName, storeLocation);
                    SetConfigurationSession();
                    ScreengroupSession(userid, roleid);
                    SetTaskPermissionSession(orgId, roleid, this._strConnectionString);
                    GenerateMainMenu(roleid);
                    // Email and mobile are passed empty and the logout time null. The first
                    // address comes from the request and the second from the server's own host
                    // entries. The returned status is not checked.
                    await UserLogAdd(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                                                         "", "", GetVisitorIPAddress(), _context.HttpContext.Session.Id, GetVisitorIPAddress1(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), null);
                    // Writes an audit record whose description carries the new role id, for
                    // example "RoleId : 7" when switching to role 7.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                    LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                    LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                    0,
                    "Change Role After Login",
                    0, "RoleId : " + roleid.ToString(), 3, 2023, false, false);
                    if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
                    {
                        var Data = new SecurityDB(_strConnectionString);

                        string homePageUrl = string.Empty;

                        bool IsEmployeePortal = LordeFen.SessionHelper.SecuritySession.UserProfile.IsEmployeePortal;
                        bool IsCoachPortal = LordeFen.SessionHelper.SecuritySession.UserProfile.IsCoachPortal;
                        // Read from application configuration rather than the profile, so it
                        // applies to every user of this deployment.
                        bool IsWellnessPortal = _configuration.GetValue<bool>("appSettings:IsWellness");

                        // The landing page is chosen by the first rule that matches. An
                        // employee-portal user goes to the wellness or employee dashboard,
                        // depending on the IsWellness setting. Next comes the SysSuperAdmin
                        // display title, then a role equal to the organisation's id for 24, then
                        // IsWellness with the coach or wellness dashboard, and finally the base
                        // dashboard. For example, a non-employee, non-admin user with IsWellness
                        // true and IsCoachPortal false lands on /main/wellness/WellnessDashboard.
                        if (IsEmployeePortal)
                        {
                            if (IsWellnessPortal)
                            {
                                items.Add(new SelectListItem
                                {
                                    Value = "/main/wellness/MyDashboard",
                                    Text = "1"
                                });
                            }
                            else
                            {
                                items.Add(new SelectListItem
                                {
                                    Value = "/main/employee/Dashboard",
                                    Text = "1"
                                });
                            }
                        }
                        else if (LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                        {
                            items.Add(new SelectListItem
                            {
                                Value = "/Pages/BaseFramework/Security/CreateCompanyMaster",
                                Text = "1"
                            });
                        }
                        else if (LordeFen.SessionHelper.SecuritySession.UserProfile.RoleId == LordeFen.Core.IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, 24))
                        {
                            // The comparison id comes from IdHelper.GetIntIdForOrg for this
                            // organisation, so the same base value 24 can map to a different
                            // RoleId per organisation.
                            items.Add(new SelectListItem
                            {
                                Value = "/main/provider/hospitaldashboard",
                                Text = "1"
                            });
                        }
                        else if (IsWellnessPortal)
                        {
                            // The coach flag is taken from the profile that SetUserSession just
                            // loaded.
                            if (IsCoachPortal)
                            {
                                items.Add(new SelectListItem
                                {
                                    Value = "/main/wellness/CoachDashboard",
                                    Text = "1"
                                });
                            }
                            else
                            {
                                items.Add(new SelectListItem
                                {
                                    Value = "/main/wellness/WellnessDashboard",
                                    Text = "1"
                                });

                            }
                        }
                        else
                        {
                            items.Add(new SelectListItem
                            {
                                Value = "/main/baseframework/MyDashboard",
                                Text = "1"
                            });
                        }

                        return items;
                    }
                    else
                    {
                        // With no profile in session, the client is sent to the login page, still
                        // as a single item with Text "1".
                        items.Add(new SelectListItem
                        {
                            Value = "/Pages/Baseframework/Security/Login",
                            Text = "1"
                        });
                        return items;
                    }
                }
                // Lists non-obsolete roles ordered by name (column 2). Roles whose OrgId is null
                // count as organisation 1, so shared roles of organisation 1 appear alongside the
                // caller's own. When @rOrgId is null the organisation filter is dropped.
                var query = @"select RoleId as Value,RoleName as Text from [mSecurity].[mRole] C WHERE C.IsObsolete = @rIsObsolete and (@rOrgId is null or (isnull(C.OrgId, 1) in  (1,@rOrgId))) order by 2";
                // The Value and Text column aliases let each row map straight onto SelectListItem.
                var dataList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int , "0"),
                    clConnObj.GetSqlParam("@rOrgId",  System.Data.SqlDbType.Int, iorgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId",  System.Data.SqlDbType.Int, iuserId.ToString())
                });
                return dataList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A null result here is what OnPostSelectMultiRole serialises when the switch or
                // the lookup fails.
                return null;
            }
        }
        /// <summary>
        /// Inserts a login record through sSecurity.pUserLogAdd. It returns 1 on success or 0 after
        /// logging any exception, in which case nothing may have been written.
        /// </summary>
        public async Task<int> UserLogAdd(int orgid, long userId, string emailId, string MobileNo, string hostAddress, string sessionId, string lanip, string LoggedInDateTime, string LoggedOutDateTime)
        {
            bool isConsent = false;
            try
            {

                LordeFen.Core.Helper helper = new LordeFen.Core.Helper(this._strConnectionString);
                // Reads the organisation-level setting (user id 0) that decides the consent flag.
                // A value that Convert.ToBoolean cannot convert throws and takes the 0 path.
                var userconsentconfig = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(orgid, Convert.ToInt64(0), "Security.IsActivateConsentForm"));
                if (Convert.ToBoolean(userconsentconfig)) isConsent = true;
                // The role id comes from the session profile, not from a parameter, so this must
                // run after SetUserSession has stored the new role.
                await clConnObj.ExecuteNonQuerySQLAsync("sSecurity.pUserLogAdd",
                          new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgid.ToString()),
                          clConnObj.GetSqlParam("@rUserId",  System.Data.SqlDbType.BigInt, userId.ToString()),
                          clConnObj.GetSqlParam("@rMobileNo",  System.Data.SqlDbType.NVarChar, MobileNo),
                          clConnObj.GetSqlParam("@rEmailId",  System.Data.SqlDbType.NVarChar, emailId),
                          clConnObj.GetSqlParam("@rIsOnlinep",  System.Data.SqlDbType.NVarChar, "1"),
                          clConnObj.GetSqlParam("@rLoggedInIp",  System.Data.SqlDbType.NVarChar, hostAddress),
                          clConnObj.GetSqlParam("@rSessionIdp",  System.Data.SqlDbType.NVarChar, 100, sessionId),
                          clConnObj.GetSqlParam("@rLoggedInDateTime", System.Data.SqlDbType.NVarChar, LoggedInDateTime),
                          clConnObj.GetSqlParam("@rLoggedOutDateTime", System.Data.SqlDbType.NVarChar, LoggedOutDateTime),
                          clConnObj.GetSqlParam("@rUiCultureIdp",  System.Data.SqlDbType.VarChar, "1"),
                          clConnObj.GetSqlParam("@rIsConsentForm",  System.Data.SqlDbType.Bit, isConsent.ToString()),
                          clConnObj.GetSqlParam("@rLanIp",  System.Data.SqlDbType.NVarChar, 20, lanip),
                          clConnObj.GetSqlParam("@rRoleId",  System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.RoleId.ToString()),
                          });

                // Only reports that the call returned without throwing; the stored procedure's own
                // outcome isn't inspected.
                return 1;
            }
            catch (System.Exception e)
            {
                Log.Error(e, e.Message);
                return 0;
            }
        }
        public static string GetVisitorIPAddress(bool GetLan = false)
        {
            var request = _context.HttpContext.Connection;
            System.Net.IPAddress address = request.RemoteIpAddress;
            try
            {

                // Only a missing address or an IPv6 link-local or site-local one triggers the
                // X-Forwarded-For lookup; any other remote address is returned as is.
                if (address == null || address.IsIPv6LinkLocal || address.IsIPv6SiteLocal)
                {
                    // When the header has several values they are joined with commas, and such a
                    // list doesn't parse as one address, so the original address is kept. A
                    // missing header gives null, which also fails to parse.
                    var realips = (string)_context.HttpContext.Request.Headers["X-Forwarded-For"];
                    System.Net.IPAddress output = null;
                    if (System.Net.IPAddress.TryParse(realips, out output))
                    {
                        address = output;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            string ip = address != null ? address.ToString() : null;
            // Covers a null RemoteIpAddress together with an unusable header.
            ip ??= "127.0.0.1";
            return ip;
        }

        /// <summary>
        /// Picks an address of the machine running this code from its DNS host entry, not the
        /// caller's. It falls back in stages and returns "" only when the host lookup itself
        /// throws.
        /// </summary>
        public static string GetVisitorIPAddress1(bool GetLan = false)
        {
            try
            {
                string visitorIPAddress = string.Empty;

                // Resolves the local host name; a failure here goes straight to the outer catch.
                string strHostName = System.Net.Dns.GetHostName();

                var ipHostEntries = System.Net.Dns.GetHostEntry(strHostName);
                var arrIpAddress = ipHostEntries.AddressList;
                try
                {
                    // Takes the last address, or the second to last when GetLan is true. With 3
                    // entries that is index 2, or index 1 for GetLan. With a single entry and
                    // GetLan true the index is -1, which throws and moves to the first fallback.
                    visitorIPAddress = GetLan
                        ? arrIpAddress[arrIpAddress.Length - 2].ToString()
                        : arrIpAddress[arrIpAddress.Length - 1].ToString();
                }
                catch
                {
                    // An empty address list makes index 0 throw too, so the next fallback asks DNS
                    // again with GetHostAddresses.
                    try
                    {
                        visitorIPAddress = arrIpAddress[0].ToString();
                    }
                    catch
                    {
                        try
                        {
                            // Applies the same last or second-to-last rule to the second lookup's
                            // result.
                            arrIpAddress = System.Net.Dns.GetHostAddresses(strHostName);
                            visitorIPAddress = GetLan
                                ? arrIpAddress[arrIpAddress.Length - 2].ToString()
                                : arrIpAddress[arrIpAddress.Length - 1].ToString();
                        }
                        catch
                        {
                            // Final fallback once every lookup has failed to give a usable index.
                            visitorIPAddress = "127.0.0.1";
                        }
                    }
                }
                return visitorIPAddress;
            }
            catch (System.Exception e)
            {
                // Logs the full exception text rather than passing the exception object.
                Log.Error(e.ToString());
                return "";
            }
        }
        /// <summary>
        /// Builds the LoggedInUser for the chosen role and stores it as the session profile. It
        /// also sets the main title string from the organisation row. Failures, including a logo
        /// value that isn't a date, propagate to the caller's catch.
        /// </summary>
        private void SetUserSession(int orgId, long userid, int StoreLocationId, string UserName, string StoreLocation)
        {
            LoggedInUser loggedInUser = new LoggedInUser();
            // Users whose id is above the organisation-derived id for 2 are loaded from the
            // database and have the browser session id saved against them. Others get a minimal
            // profile built from the arguments.
            if (userid > LordeFen.Core.IdHelper.GetBigIntIdForOrg(orgId, 2))
            {
                var dataManager = new SecurityCommonFunctionsDB(this._strConnectionString, _accessor);
                loggedInUser = dataManager.GetLoggedInUser(orgId, userid, StoreLocationId).Result;
                dataManager.SaveBrowserSessionIdInUserTable(orgId, userid, _context.HttpContext.Session.Id.ToString());
            }
            else
            {
                // The minimal profile has only display title, user id and organisation; menu id
                // stays at its default, so the HomePage branch below is taken.
                loggedInUser.DisplayTitle = UserName;
                loggedInUser.UserId = userid;
                loggedInUser.OrgId = orgId;
            }
            // A menu id of 0 sends the home page to /Pages/Common/HomePage on the current host.
            // Otherwise the loaded HomePageUrl gets the query appended, for example MenuId 5 gives
            // "...?MenuId=5".
            if (string.IsNullOrEmpty(loggedInUser.MenuId.ToString()) || loggedInUser.MenuId == 0)
            {
                loggedInUser.HomePageUrl = $"{_context.HttpContext.Request.Scheme} :// {_context.HttpContext.Request.Host} {_context.HttpContext.Request.PathBase}" + "/Pages/Common/HomePage";
            }
            else
            {
                loggedInUser.HomePageUrl = loggedInUser.HomePageUrl + "?MenuId=" + loggedInUser.MenuId.ToString();
            }
            // Null strings and photo are normalised to empty values so later consumers of the
            // profile don't meet nulls.
            if (string.IsNullOrEmpty(loggedInUser.BackPageUrl))
            {
                loggedInUser.BackPageUrl = string.Empty;
            }
            if (string.IsNullOrEmpty(loggedInUser.PageName))
            {
                loggedInUser.PageName = string.Empty;
            }
            if (string.IsNullOrEmpty(loggedInUser.StoreLocationName))
            {
                loggedInUser.StoreLocationName = string.Empty;
            }

            if (loggedInUser.UserPhoto == null || loggedInUser.UserPhoto.Length == 0)
                loggedInUser.UserPhoto = new byte[0];

            // The store location passed in always overrides whatever the database returned,
            // including replacing it with an empty string.
            if (string.IsNullOrEmpty(StoreLocation))
            {
                loggedInUser.StoreLocationName = string.Empty;
            }
            else
            {
                loggedInUser.StoreLocationName = StoreLocation;
            }
            loggedInUser.StoreLocationId = StoreLocationId;
            // Maps the loaded access type through the organisation's id scheme before the profile
            // is stored.
            loggedInUser.AccessTypeId = LordeFen.Core.IdHelper.GetIntIdForOrg(orgId, loggedInUser.AccessTypeId);
            loggedInUser.SessionId = _context.HttpContext.Session.Id;
            // OrgLogo picks the wellness logo, the ERAC logo or the company logo according to the
            // organisation's flags; CompanyLogo is read separately below.
            var query = @"select CompanyLogo=isnull(OC.CompanyLogo,''),OC.CssClassName, TimeZone, Title,OrgLogo = iif(IsWellness=1,OC.WCBLogo, iif(IsERAC=1,OC.ERACLogo,OC.CompanyLogo)) from mCore.mOrg OC WHERE OrgId = @rOrgId";
            System.Data.DataSet ds = clConnObj.pgetDataSet(query, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()) });
            string orgLogo = "";
            bool IsLogo = false;
            // With no organisation row, orgLogo stays empty and IsLogo stays false.
            if (ds.Tables[0].Rows.Count > 0)
            { orgLogo = Common.DecryptString(ds.Tables[0].Rows[0]["CompanyLogo"].ToString()); }
            // The decrypted CompanyLogo is treated as a date; empty values and "1900-01-01" leave
            // IsLogo false.
            if (!string.IsNullOrEmpty(orgLogo) && orgLogo != "1900-01-01")
            {
                // True once the date is at least 30 days old. A date 31 days back gives true and
                // one 29 days back gives false. A non-date string makes Convert.ToDateTime throw.
                if (Convert.ToDateTime(orgLogo).Date.AddDays(30) <= System.DateTime.Now.Date)
                {
                    IsLogo = true;
                }
            }
            loggedInUser.CompanyLogo = IsLogo.ToString();
            // From here every later step of the role switch reads this profile through
            // SecuritySession.UserProfile.
            LordeFen.SessionHelper.SecuritySession.UserProfile = loggedInUser;
            LordeFen.SessionHelper.SecuritySession.UserBgColor = "mint";
            // Replaces the home URL chosen above with the base dashboard on the same loggedInUser
            // object, after it was assigned to the session.
            loggedInUser.HomePageUrl = $"{_context.HttpContext.Request.Scheme}://{_context.HttpContext.Request.Host}{_context.HttpContext.Request.PathBase}" + "/main/baseframework/MyDashboard";
            // The title is the organisation title, a run of non-breaking space entities, and then
            // the store location name just stored.
            if (ds.Tables[0].Rows.Count > 0)
            { _context.HttpContext.Session.SetString("Current_MainTitle", ds.Tables[0].Rows[0]["Title"].ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationName); }
        }
        /// <summary>
        /// Loads the configuration key-value list for the profile's organisation, user, location
        /// and store location into session. Errors are logged and leave the previous list in place.
        /// </summary>
        void SetConfigurationSession()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                try
                {
                    var dataManager = new SecurityCommonFunctionsDB(this._strConnectionString, this._accessor);
                    // Depends on SetUserSession having stored the new profile, since every
                    // argument comes from it.
                    Dictionary<string, string> configurationList = dataManager.ConfigurationValueList(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId);
                    LordeFen.SessionHelper.SecuritySession.ConfigurationItemList = configurationList;
                }
                catch (Exception e)
                {
                    Log.Error(e, e.Message);
                }
            }
        }
        /// <summary>
        /// Replaces the session's screen group list with the one for the given role. It blocks on
        /// the asynchronous load through Result.
        /// </summary>
        void ScreengroupSession(long UserId, int RoleId)
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                var CommonMasterData = new CommonMasterDB(this._strConnectionString);

                // Passes 0 as the first argument and filters only by role.
                var ScreeenGroupList = CommonMasterData.GetAllScreenGroupDataListRoleWise(0, RoleId).Result;
                LordeFen.SessionHelper.CommonSession.AllScreeenGroupListObject = ScreeenGroupList;
            }
        }
        /// <summary>
        /// Static, so it takes the connection settings as a parameter and uses the shared static
        /// accessor for the data manager.
        /// </summary>
        public static void SetTaskPermissionSession(int orgId, int roleid, IOptions<ConnectionStrings> __strConnectionString)
        {
            // Cleared first, so an exception from the load below leaves no permissions in session
            // rather than the previous role's.
            LordeFen.SessionHelper.SecuritySession.TaskPermissionsByUserId = null;

            var userTaskPermissionList = new List<Permissions>();
            var UserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            // User ids above 2 get their permissions for this organisation and role from the
            // database. Ids 2 and below get the single built-in entry below.
            if (UserId > 2)
            {
                var dataManager = new SecurityCommonFunctionsDB(__strConnectionString, _context);
                userTaskPermissionList = dataManager.UserTaskPermissions(orgId, roleid);
            }
            else
            {
                // One entry for task 16 with every permission flag set; no other task is granted
                // on this path.
                Permissions p = new Permissions();
                p.TaskID = 16;
                p.Create = true;
                p.Delete = true;
                p.Read = true;
                p.Update = true;
                p.Print = true;
                p.Search = true;
                p.Execute = true;
                userTaskPermissionList.Add(p);
            }
            LordeFen.SessionHelper.SecuritySession.TaskPermissionsByUserId = userTaskPermissionList;
        }
        /// <summary>
        /// Loads the role's menu tree and stores it in session three ways: as JSON, as horizontal
        /// HTML and as vertical HTML.
        /// </summary>
        protected void GenerateMainMenu(int roleid)
        {
            var dataManager = new SecurityCommonFunctionsDB(this._strConnectionString, _accessor);
            List<Menu> menuList = new List<Menu>();
            // The same IsWellness setting used for landing pages picks the menu source.
            if (_configuration.GetValue<bool>("appSettings:IsWellness"))
                menuList = dataManager.GetUserMenuRoleWise_Wellness(roleid, 0, 0, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
            else
                menuList = dataManager.GetUserMenuRoleWise(roleid, 0, 0, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);

            // Both HTML builders return "" on error, so the menu HTML can be empty even when the
            // JSON holds items.
            LordeFen.SessionHelper.SecuritySession.HorizontalUserMenuList = JsonConvert.SerializeObject(menuList);
            LordeFen.SessionHelper.SecuritySession.HorizontalUserMenuHTML = this.GenerateHorizontalMenu(menuList);
            LordeFen.SessionHelper.SecuritySession.VerticalUserMenuHTML = GenerateVerticalMenu(menuList);
        }
        /// <summary>
        /// Produces two nav blocks. The first is an icon strip with one entry per top-level item.
        /// The second has one panel per top-level item that has children, and each panel is paired
        /// with its icon through the same data-menu MenuID. It returns "" and sets Message on any
        /// exception.
        /// </summary>
        public string GenerateHorizontalMenu(List<Menu> menuList)
        {
            try
            {
                System.Text.StringBuilder html = new System.Text.StringBuilder();
                LordeFen.Core.Helper helper = new LordeFen.Core.Helper(this._strConnectionString);
                // Read once per call; when true, every second- and third-level entry appends a
                // trace to MenuLog.txt.
                var isLogActivated = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.GenerateMenuErrorLog"));

                // Icon strip: each li carries id idmainmenu_{MenuID} and shows the title only
                // through the Menutitle attribute.
                html.Append("<nav class='menu-1'><div class='' data-menu='dashboard'><div class='nav-container'> <ul>");
                foreach (var itemMenu in menuList)
                {
                    html.Append("<li data-menu='" + itemMenu.MenuID.ToString() + "' id='idmainmenu_" + itemMenu.MenuID.ToString() + "' > <a class='d-inline-block' id='idtooltip_" + itemMenu.MenuID.ToString() + "' Menutitle='" + itemMenu.MenuTitle + "'> <span class='item-icon text-center'> <i class='" + itemMenu.Icon + "'></i></span></a></li>");
                }
                html.Append("</ul></div></div></nav>");

                // Panels come from a second pass over the same list, so their order matches the
                // icon strip.
                html.Append("<nav class='menu-2 sidebar-content main-menu-content'>");
                foreach (var itemMenu in menuList)
                {
                    // Top-level items with a null child list get no panel at all.
                    if (itemMenu.ChildMenuList != null)
                    {
                        html.Append("<div class='scroll-side' data-menu='" + itemMenu.MenuID.ToString() + "' id='idmainmenu_" + itemMenu.MenuTitle + "'> <ul class='navigation navigation-main' data-menu='menu-navigation1' >");
                        foreach (var childitemMenu in itemMenu.ChildMenuList)
                        {
                            // A child whose own child list is null throws here, which aborts the
                            // whole horizontal menu through the catch.
                            if (childitemMenu.ChildMenuList.Count > 0)
                            {
                                // The link is chosen by the parent's PageURL, not the child's: a
                                // non-empty parent URL becomes the href, otherwise the entry is a
                                // non-navigating toggle.
                                if (itemMenu.PageURL != "")
                                {
                                    html.Append("<li data-menu='" + childitemMenu.MenuTitle + "' onclick='toggleShow(" + childitemMenu.MenuID.ToString() + ");'> <a href='" + itemMenu.PageURL + "' id='" + childitemMenu.MenuID.ToString() + "'><i class='ft-arrow-right menu-title item-text'></i><span class='menu-title item-text'>&nbsp;" + childitemMenu.MenuTitle + "</span></a></li>");
                                }
                                else
                                {
                                    html.Append("<li data-menu='" + childitemMenu.MenuTitle + "' onclick='toggleShow(" + childitemMenu.MenuID.ToString() + ");'> <a href='javascript:void(0);' id='" + childitemMenu.MenuID.ToString() + "'> <span class='menu-title'> <i class='ft-arrow-right menu-title item-text'></i>&nbsp;" + childitemMenu.MenuTitle + "</span> </a></li>");
                                }
                                // Grandchildren go into a hidden div that toggleShow(childId) is
                                // expected to reveal; the div id and the onclick share the child's
                                // MenuID.
                                html.Append("<div id='subchild_" + childitemMenu.MenuID.ToString() + "' class='hidden'>");

                                foreach (var subitemMenu in childitemMenu.ChildMenuList)
                                {
                                    html.Append("<li class='nav-item  menu-2-a submenu'> <a href='" + subitemMenu.PageURL + "' id='idsubchild_" + subitemMenu.TaskId.ToString() + "'> <span class='menu-title item-text' data-i18n='Dashboard1'>&nbsp;" + subitemMenu.MenuTitle + "</span></a></li>");

                                    // Each third-level entry writes its own log block.
                                    if (isLogActivated)
                                    {
                                        System.Text.StringBuilder log = new System.Text.StringBuilder();
                                        log.Append("\n-------------------------------------------- Horizontal Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                        log.Append("Parent MenuId:- " + subitemMenu.ParentMenuID.ToString() + " Parent MenuTilte:- " + subitemMenu.MenuTitle);
                                        log.Append("\nChild MenuId:- " + subitemMenu.MenuID.ToString() + " Child MenuTilte:- " + subitemMenu.MenuTitle + " TaskId:- " + subitemMenu.TaskId.ToString());
                                        log.Append("\nSub Child MenuId:- " + subitemMenu.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + subitemMenu.MenuTitle + " TaskId:- " + subitemMenu.TaskId.ToString() + " PageURL:- " + subitemMenu.PageURL);
                                        GenerateMenuLog(log.ToString());
                                    }
                                }
                                html.Append("</div>");
                            }
                            else
                            {
                                // Children without grandchildren always link to their own PageURL;
                                // the parent's PageURL only switches the markup between the arrow
                                // icon and the plain icon.
                                if (itemMenu.PageURL != "")
                                {
                                    html.Append("<li class='nav-item'> <a href='" + childitemMenu.PageURL + "'><i class='ft-arrow-right menu-title item-text'></i>  <span class='menu-title item-text' >&nbsp;" + childitemMenu.MenuTitle + "</span></a> </li>");
                                }
                                else
                                {
                                    html.Append("<li class='nav-item'> <a href='" + childitemMenu.PageURL + "'><i class='item-text'></i>  <span class='menu-title item-text' data-i18n='Dashboard1'>" + childitemMenu.MenuTitle + "</span></a> </li>");
                                }
                                if (isLogActivated)
                                {
                                    System.Text.StringBuilder log = new System.Text.StringBuilder();
                                    log.Append("\n-------------------------------------------- Horizontal Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                    log.Append("Parent MenuId:- " + childitemMenu.ParentMenuID.ToString() + " Parent MenuTilte:- " + childitemMenu.MenuTitle);
                                    log.Append("\nChild MenuId:- " + childitemMenu.MenuID.ToString() + " Child MenuTilte:- " + childitemMenu.MenuTitle + " TaskId:- " + childitemMenu.TaskId.ToString());
                                    log.Append("\nSub Child MenuId:- " + childitemMenu.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + childitemMenu.MenuTitle + " TaskId:- " + childitemMenu.TaskId.ToString() + " PageURL:- " + childitemMenu.PageURL);
                                    GenerateMenuLog(log.ToString());
                                }
                            }


                        }


                        html.Append("</ul></div>");
                    }
                }
                html.Append("</nav>");
                return html.ToString();
            }
            catch (Exception ex)
            {
                // Callers see only the empty string; the exception itself goes to the log.
                Message = "Error on Loading";
                Log.Error(ex, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Builds nested dropdown list items, three levels deep, for the top navigation bar. The
        /// markup is a sequence of li elements with no outer wrapper. It returns "" and sets
        /// Message on any exception.
        /// </summary>
        public string GenerateVerticalMenu(List<Menu> menuList)
        {
            try
            {
                System.Text.StringBuilder html = new System.Text.StringBuilder();
                LordeFen.Core.Helper helper = new LordeFen.Core.Helper(this._strConnectionString);
                var isLogActivated = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.GenerateMenuErrorLog"));

                // Every top-level item produces a dropdown li and an inner ul, even when it has no
                // children.
                foreach (var itemMenu in menuList)
                {

                    html.Append("<li class='nav-item dropdown'>");
                    // An empty PageURL gives a plain link with no href. Otherwise the item becomes
                    // a dropdown toggle whose href is inserted unquoted.
                    if (itemMenu.PageURL == "")
                    {
                        html.Append(" <a class='nav-link' id='navbarDropdownMenuLink' > " + itemMenu.MenuTitle + "</a>");
                    }
                    else
                    {
                        html.Append("<a class='nav-link dropdown-toggle' href = " + itemMenu.PageURL + " id='navbarDropdownMenuLink' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'> " + itemMenu.MenuTitle + "</a>");
                    }

                    html.Append("<ul class='dropdown-menu' aria-labelledby='navbarDropdownMenuLink'>");

                    // A null child list leaves an empty dropdown ul for that item.
                    if (itemMenu.ChildMenuList != null)
                    {
                        foreach (var childitemMenu in itemMenu.ChildMenuList)
                        {

                            html.Append("<li class='dropdown-submenu'>");
                            // When the top-level item has no URL, each child is rendered as a
                            // toggle with no href, whether or not it has children.
                            if (itemMenu.PageURL == "")
                            {
                                html.Append("<a class='dropdown-item dropdown-toggle'>" + childitemMenu.MenuTitle + "</a>");
                            }
                            else
                            {
                                // Under a top-level item with a URL, a leaf child gets its own
                                // nested link li and a child with children gets a toggle with
                                // href.
                                if (childitemMenu.ChildMenuList == null || childitemMenu.ChildMenuList.Count == 0)
                                {
                                    html.Append("<li><a class='dropdown-item' href=" + childitemMenu.PageURL + ">" + childitemMenu.MenuTitle + "</a></li>");
                                }
                                else
                                {
                                    html.Append("<a class='dropdown-item dropdown-toggle' href =" + childitemMenu.PageURL + ">" + childitemMenu.MenuTitle + "</a>");
                                }
                            }
                            // An inner ul is emitted for every child, empty when it has no
                            // grandchildren, so the closing tags below always balance.
                            html.Append("<ul class='dropdown-menu'>");

                            // Grandchildren are always plain links. The log block is written for
                            // each grandchild, or once for a leaf child.
                            if (childitemMenu.ChildMenuList != null && childitemMenu.ChildMenuList.Count > 0)
                            {
                                foreach (var subItemMenu in childitemMenu.ChildMenuList)
                                {
                                    html.Append("<li><a class='dropdown-item' href=" + subItemMenu.PageURL + ">" + subItemMenu.MenuTitle + "</a></li>");

                                    if (isLogActivated)
                                    {
                                        System.Text.StringBuilder log = new System.Text.StringBuilder();
                                        log.Append("\n-------------------------------------------- Vertical Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                        log.Append("Parent MenuId:- " + childitemMenu.ParentMenuID.ToString() + " Parent MenuTilte:- " + childitemMenu.MenuTitle);
                                        log.Append("\nChild MenuId:- " + subItemMenu.MenuID.ToString() + " Child MenuTilte:- " + subItemMenu.MenuTitle + " TaskId:- " + subItemMenu.TaskId.ToString());
                                        log.Append("\nSub Child MenuId:- " + subItemMenu.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + subItemMenu.MenuTitle + " TaskId:- " + subItemMenu.TaskId.ToString() + " PageURL:- " + subItemMenu.PageURL);
                                        GenerateMenuLog(log.ToString());
                                    }
                                }
                            }
                            else
                            {
                                if (isLogActivated)
                                {
                                    System.Text.StringBuilder log = new System.Text.StringBuilder();
                                    log.Append("\n-------------------------------------------- Vertical Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                    log.Append("Parent MenuId:- " + childitemMenu.ParentMenuID.ToString() + " Parent MenuTilte:- " + childitemMenu.MenuTitle);
                                    log.Append("\nChild MenuId:- " + childitemMenu.MenuID.ToString() + " Child MenuTilte:- " + childitemMenu.MenuTitle + " TaskId:- " + childitemMenu.TaskId.ToString() + " PageURL:- " + childitemMenu.PageURL);
                                    GenerateMenuLog(log.ToString());
                                }
                            }
                            html.Append("</ul></li>");
                        }
                    }
                    html.Append("</ul></li>");
                }
                return html.ToString();
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Log.Error(ex, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Appends one message to Content/MenuLog.txt under the web root. Exceptions, such as a
        /// missing Content folder, are not caught here; they fall into the menu builders' catch,
        /// which then returns "".
        /// </summary>
        void GenerateMenuLog(string logMessage)
        {
            // Path example: with a web root of /app/wwwroot this is
            // /app/wwwroot/Content/MenuLog.txt.
            String rootPath = Path.Combine(_env.WebRootPath, "Content", "MenuLog.txt");
            // Creates the file and closes its handle at once, so the writer below can open it.
            if (!System.IO.File.Exists(rootPath))
            {
                System.IO.File.Create(rootPath).Dispose();
            }
            // Opened in append mode, so every call adds to the end; each message already starts
            // with its own header line.
            var myFile = new StreamWriter(rootPath, append: true);
            myFile.WriteLine(Convert.ToString(logMessage));
            myFile.Close();
        }
    }
}
