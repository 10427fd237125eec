/*
 * Lets the signed-in user switch the location and sub-location held in the session. GET handlers
 * fill the dropdowns from CommonFunction and pre-select a value when only one option exists.
 * OnPost re-reads both lists, rejects ids not in them, rebuilds the session profile and
 * configuration items, writes an audit entry and drops the user's cached location lists.
 * SetUserSession reads LocationList, SubLocationList, LocationId and SubLocationId, so these must
 * be set before it runs, as OnPost does.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE ;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security ;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LazyCache;
using Microsoft.AspNetCore.Http;
using LordeFen.Portal;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class ChangeLocationModel : MasterPageModel
    {
        /// <summary>
        /// The constructor overwrites this with getconnectionstring(configuration), so every query
        /// here uses that value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Creates a new connection helper on each access.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public readonly IConfiguration _configuration;
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _configuration);
            }
        }

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public int SubLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }
        [BindProperty]
        public List<SelectListItem> SubLocationList { get; set; }

        /// <summary>
        /// strConnectionString must be assigned before SetScreenTitle, which takes it as an
        /// argument. The create permission is read once, at construction.
        /// </summary>
        public ChangeLocationModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            _configuration = configuration;
            _httpContextAccessor = httpContextAccessor;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.ChangeLocation, strConnectionString);
            GetPermission();
        }

        private void GetPermission()
        {
            // Only AllowCreate is computed; AllowEdit and AllowDelete keep their default of false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.ChangeLocation, PermissionType.Create);
        }

        public void OnGet()
        {
        }

        /// <summary>
        /// Fills the location list and, when exactly one location exists, selects it and loads its
        /// store locations. A single store location is then selected too.
        /// </summary>
        public async Task LoadLocation()
        {
            
            LocationList = await commonFunction.GetUserLocation();
            // With one location whose Value is "7", LocationId becomes 7 and its store locations
            // are fetched; with two or more, nothing is preselected.
            if (LocationList.Count == 1)
            {
                LocationId = Convert.ToInt32(LocationList.FirstOrDefault().Value);
                SubLocationList = await commonFunction.GetUserStoreLocation(LocationId, 1);
                if (SubLocationList.Count == 1)
                {
                    SubLocationId = Convert.ToInt32(SubLocationList.FirstOrDefault().Value);
                }
            }
        }

        /// <summary>
        /// Returns the store locations of the given location within the session org and also stores
        /// them in SubLocationList. Rows are limited to locations listed in the user's store-access
        /// table. When the user id equals the org id, any access row of the org counts. The outer
        /// DISTINCT and the UNION keep each Value/Text pair once.
        /// </summary>
        public async Task<List<SelectListItem>> LoadSubLocation(int _LocationId)
        {
            bool rIsObsolete = false;

            string query = @"SELECT DISTINCT SL.Value , SL.Text FROM (
						SELECT Om.StoreLocationId AS Value, Om.StoreLocationName AS Text FROM Occ_Occ_StoreLocation_Master om with(noLock)
							INNER JOIN Occ_Location_Master lm with(noLock) ON om.LocationId = lm.LocationId AND Om.OrgId=lm.OrgId  WHERE Om.LocationId =  @rLocationId 
							 AND (@rIsObsolete=1 OR Om.IsObsolete = @rIsObsolete)
							 AND OM.OrgId = @rOrgId 
							 AND lm.LocationId in (SELECT distinct LocationId From Occ_UserBasedStore_Access 
                            where (OrgId = @rOrgId and UserId = @rUserId)
                           OR (@rOrgId = OrgId and @rUserId = @rOrgId))
							 )SL
                UNION SELECT Om.StoreLocationId AS Value, Om.StoreLocationName AS Text FROM Occ_Occ_StoreLocation_Master om with(noLock)
							INNER JOIN Occ_Location_Master lm with(noLock) ON om.LocationId = lm.LocationId AND Om.OrgId=lm.OrgId  WHERE Om.LocationId =  @rLocationId 
							 AND (@rIsObsolete=1 OR Om.IsObsolete = @rIsObsolete)
							 AND OM.OrgId = @rOrgId 
							 AND lm.LocationId in (SELECT distinct LocationId From Occ_UserBasedStore_Access 
                            where  ((OrgId = @rOrgId and UserId = @rUserId)
                           OR (@rOrgId = OrgId and @rUserId = @rOrgId)) and StoreLocationId=0)";

            List<SelectListItem> items = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, _LocationId.ToString())
                )).ToList();
            SubLocationList = items;
            return items;
        }

        /// <summary>
        /// A location id of 0 returns a JSON null instead of a list.
        /// </summary>
        public async Task<JsonResult> OnGetSubLocation(int _LocationId)
        {
            if (_LocationId != 0)
            {
                List<SelectListItem> items = await commonFunction.GetUserStoreLocation(_LocationId, 1);
                return new JsonResult(items);
            }            
            return new JsonResult(null);
        }

        /// <summary>
        /// Same selection logic as LoadLocation, but it returns the list and the chosen ids as
        /// JSON. Both ids stay 0 when more than one option exists.
        /// </summary>
        public async Task<JsonResult> OnGetLocation()
        {
            LocationList = await commonFunction.GetUserLocation();
            if (LocationList.Count == 1)
            {
                LocationId = Convert.ToInt32(LocationList.FirstOrDefault().Value);
                SubLocationList = await commonFunction.GetUserStoreLocation(LocationId, 1);
                if (SubLocationList.Count == 1)
                {
                    SubLocationId = Convert.ToInt32(SubLocationList.FirstOrDefault().Value);
                }
            }
            return new JsonResult(new { locationList = LocationList, locationId = LocationId, subLocationId = SubLocationId });
        }

        /// <summary>
        /// LocationId and SubLocationId arrive by form binding. Both are checked against freshly
        /// loaded lists before anything in the session changes. Every outcome ends in a redirect
        /// back to this page with a TempData message.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                IAppCache cache = new CachingService();

                LocationList = await commonFunction.GetUserLocation();
                SubLocationList = await commonFunction.GetUserStoreLocation(LocationId, 1);
                // Rejects the request if either id is absent from the user's own lists, so only
                // offered locations can be selected.
                if (!LocationList.Any(m => m.Value == LocationId.ToString()) || !SubLocationList.Any(m => m.Value == SubLocationId.ToString()))
                {
                    TempData["Message"] = "Invalid Location";
                    return RedirectToPage("./ChangeLocation", "");
                }

                // SetUserSession must run first, because SetConfigurationSession reads the new
                // LocationId and StoreLocationId from the profile it stores.
                SetUserSession((int)SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                SetConfigurationSession();

                await AuditHelper.CreateAuditActivityLog((int)SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                      (int)BaseframeworkScreenId.Security.ChangeLocation, "Change",
                      0, "", (int)BaseFrameworkActivity.Create, (int)BaseFrameworkScreen.Security);

                // Keys are the org id, user id and a suffix joined by underscores; for org 5 and
                // user 12 the first key is "5_12_LoadLocationDropDownListsNg".
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString()+ "_LoadLocationDropDownListsNg");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString()+ "_LoadLocationDataSetNg");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadMobAllLocationDropDownLists");

                TempData["Message"] = "Location Changed Successfully";
            }
            catch (Exception ex)
            {
                // Errors from the session rebuild, including the one rethrown by
                // SetConfigurationSession, end up here and only set a message.
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on Loading";
            }

            return RedirectToPage("./ChangeLocation", "");
        }

        /// <summary>
        /// Reloads the configuration dictionary for the profile's org, user, location and store
        /// location into the session. It does nothing when no profile exists, and it logs and
        /// rethrows on failure.
        /// </summary>
        private void SetConfigurationSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                try
                {
                    SecurityCommonFunctionsDB securityCommonFunctionsDB = new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
                    Dictionary<string, string> _ConfigurationItemList = securityCommonFunctionsDB.ConfigurationValueList((int)SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId
                        , SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.StoreLocationId);
                    SecuritySession.ConfigurationItemList = _ConfigurationItemList;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    throw;
                }
            }
        }
        /// <summary>
        /// Rebuilds the session profile for the chosen location. Users whose id is above
        /// IdHelper.GetBigIntIdForOrg(orgId, 0) are reloaded from the database for SubLocationId,
        /// and the browser session id is saved for them. Other users get a minimal profile copied
        /// from the current one. Location names, company header text and home page are then filled
        /// in.
        /// </summary>
        private void SetUserSession(int orgId, long userid)
        {
            LoggedInUser loggedInUser = new LoggedInUser();
            if (userid > IdHelper.GetBigIntIdForOrg(orgId, 0))
            {
                SecurityCommonFunctionsDB securityCommonFunctionsDB = new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
                 // Waits synchronously on the asynchronous lookup.
                 loggedInUser = securityCommonFunctionsDB.GetLoggedInUser(orgId, userid, SubLocationId).Result;
                securityCommonFunctionsDB.SaveBrowserSessionIdInUserTable(orgId, userid, HttpContext.Session.Id.ToString());

            }
            else
            {
                loggedInUser.DisplayTitle = SecuritySession.UserProfile.DisplayTitle;
                loggedInUser.UserId = userid;
                loggedInUser.OrgId = orgId;
            }



            // A MenuId of 0 sends the user to the common home page; any other value appends
            // ?MenuId=n to the stored URL.
            if (string.IsNullOrEmpty(loggedInUser.MenuId.ToString()) || loggedInUser.MenuId == 0)
            {
                loggedInUser.HomePageUrl = Request.Scheme + "://" + Request.Host + Request.PathBase + "/Pages/Common/HomePage";
            }
            else
            {
                loggedInUser.HomePageUrl = loggedInUser.HomePageUrl + "?MenuId=" + loggedInUser.MenuId.ToString();
            }


            if (string.IsNullOrEmpty(loggedInUser.BackPageUrl))
            {
                loggedInUser.BackPageUrl = string.Empty;
            }


            if (string.IsNullOrEmpty(loggedInUser.PageName))
            {
                loggedInUser.PageName = string.Empty;
            }


            if (loggedInUser.UserPhoto == null || loggedInUser.UserPhoto.Length < 0)
            {
                loggedInUser.UserPhoto = new byte[0];
            }

            // Names are looked up from the lists loaded in OnPost; an id missing from a list
            // yields a null name.
            loggedInUser.StoreLocationName = SubLocationList.Where(m => m.Value == SubLocationId.ToString())
                         .Select(m => m.Text).FirstOrDefault();

            loggedInUser.LocationName = LocationList.Where(m => m.Value == LocationId.ToString())
                        .Select(m => m.Text).FirstOrDefault();

            loggedInUser.StoreLocationId = SubLocationId;
            loggedInUser.LocationId = LocationId;
            loggedInUser.UserSourceId = loggedInUser.UserSourceId;
            loggedInUser.UserSourceTypeId = loggedInUser.UserSourceTypeId;
            loggedInUser.RoleId = loggedInUser.RoleId;

            // The stored access type id is passed through IdHelper.GetIntIdForOrg with the org id.
            loggedInUser.AccessTypeId = IdHelper.GetIntIdForOrg(orgId, loggedInUser.AccessTypeId);
            loggedInUser.SessionId = HttpContext.Session.Id;

            string procName = Websetup.GetCompanyDetail;


            // Only the first row of the first table returned by the company-detail procedure is
            // used below.
            DataSet ds = clConnObj.pgetDataSet(procName, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()));

            string CompanyLogoEmpty = "";
            bool value = false;
            
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The CompanyLogo column is decrypted and, further down, parsed as a date.
                CompanyLogoEmpty = LordeFen.Core.Common.Common.DecryptString(ds.Tables[0].Rows[0]["CompanyLogo"].ToString());
            }

            // The flag becomes true only for a non-empty value other than "1900-01-01" whose date
            // plus 30 days is on or before today. For example, a date 30 days back gives true and
            // 29 days back gives false. A value Convert.ToDateTime cannot parse throws out to
            // OnPost.
            if(!string.IsNullOrEmpty(CompanyLogoEmpty))
            {
                if(CompanyLogoEmpty !="1900-01-01")
                {
                    if(Convert.ToDateTime(CompanyLogoEmpty).Date.AddDays(30)<=DateTime.Now.Date)
                    {
                        value = true;
                    }
                }
            }

            // Stored as the string "True" or "False".
            loggedInUser.CompanyLogo = (value == true) ? value.ToString() : value.ToString();

            // The profile is put in the session here, and HomePageUrl is assigned again right
            // after on the same object.
            SecuritySession.UserProfile = loggedInUser;


            SecurityDB securityDB = new SecurityDB(strConnectionString);


            // SysSuperAdmin users get the company-setup page as home; everyone else gets the
            // dashboard.
            if (loggedInUser.DisplayTitle == "SysSuperAdmin")
            {
                loggedInUser.HomePageUrl = Request.Scheme + "://" + Request.Host + Request.PathBase + "/Pages/BaseFramework/Security/CreateCompanyMaster";
            }
            else
            {
                loggedInUser.HomePageUrl = Request.Scheme + "://" + Request.Host + Request.PathBase + "/main/baseframework/MyDashboard";
            }

            if (ds.Tables[0].Rows.Count > 0)
            {
                // The main title joins the company Title, a run of non-breaking spaces and the new
                // store location name from the profile just stored.
                HttpContext.Session.SetString("Current_MainTitle", ds.Tables[0].Rows[0]["Title"].ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + SecuritySession.UserProfile.StoreLocationName);
            }

            if (ds.Tables[0].Rows.Count > 0)
            {
                SecuritySession.DashboardWelcomeText = ds.Tables[0].Rows[0]["Title"].ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;" + loggedInUser.StoreLocationName;
            }
            else
            {
                // Without a company row, the welcome text holds only the padding and the store
                // location name.
                SecuritySession.DashboardWelcomeText = "&nbsp;&nbsp;&nbsp;&nbsp;" + loggedInUser.StoreLocationName;
            }
        }

    }
}
