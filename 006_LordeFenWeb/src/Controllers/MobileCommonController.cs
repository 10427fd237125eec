/*
 * Serves the mobile app's POST endpoints for task permissions, user configuration values, app
 * setting values and active-login checks, all under a versioned route that requires Bearer
 * authentication unless an action allows anonymous access. The constructor chooses one
 * organisation's connection string per request, from the OrgId header or the session profile. The
 * service and data-access properties, and the configuration helper, all build on that string. Each
 * action reads the raw request body as JSON and returns a CommonDataOut holding a status code, a
 * message and Data passed through EncryptAPIData_unicode.
 */
using Asp.Versioning;
using ITfoxtec.Identity.Saml2;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using Configuration = LordeFen.Portal.Portal.Entity.Configuration;
namespace LordeFen.Web.Controllers
{
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest]
    
    public class MobileCommonController : Controller
    {
        public int cOrgId;
        public int cLocationId;
        public int cStoreLocationId;
        public long cUserId;
      
        /// <summary>
        /// Set once in the constructor and reused by every data call in this request, so all reads
        /// in one request go to the same organisation's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IHttpContextAccessor _context;
        private readonly IConfiguration _configuration;

        public MobileCommonController(IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            _context = httpContextAccessor;
            _configuration = configuration;
            // The OrgId header is used only when it is non-empty and no session profile exists. In
            // every other case the session profile's OrgId is read, so an empty header needs a
            // signed-in session. A non-numeric header makes int.Parse throw while the controller
            // is being built.
            if (httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString() != "" && LordeFen.SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(httpContextAccessor.HttpContext.Request.Headers["OrgId"]), _configuration);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, _configuration);
            }
        }
        /// <summary>
        /// Each read of this property builds a new MobileCommonService from the connection string
        /// chosen in the constructor; no instance is cached.
        /// </summary>
        public MobileCommonService _MobileCommonService
        {
            get
            {
                return new MobileCommonService(strConnectionString, _configuration);
            }
        }

        /// <summary>
        /// Like the service property, each access creates a fresh data-access object, here also
        /// given the HTTP context accessor.
        /// </summary>
        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB _SecurityCommonFunctionsDB
        {
            get
            {
                return new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(strConnectionString, _context);
            }
        }
        /// <summary>A signed-in user may ask only for the ids of the session; the mobile app (no session) is not checked here.</summary>
        private static bool IsOtherUser(int orgId, long userId)
        {
            var user = LordeFen.SessionHelper.SecuritySession.UserProfile;
            // Example: with a session for org 5, user 10, a request naming org 5, user 11 returns
            // true and the caller rejects it. With no session it returns false, so any ids pass.
            return user != null && (orgId != user.OrgId || userId != user.UserId);
        }

        #region Common
        [HttpPost]
        public async Task<CommonDataOut> GetTaskPermissionAllScreen()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                Permissions PermissionsObj;
                // The body is read directly as JSON. A body of "null" leaves PermissionsObj null,
                // the property read below throws, and the catch answers with -1.
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PermissionsObj = JsonConvert.DeserializeObject<Permissions>(body);
                }
                // Status codes used across these actions: 1 for success, 3 for no record, 0 for
                // rejected input, and -1 for an unexpected exception.
                if (IsOtherUser(PermissionsObj.OrgId, PermissionsObj.UserId))
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "Invalid input data";
                    return commonDataOutObj;
                }
                var PermissionsList = new List<Permissions>();
                // Only user ids above 2 are looked up in the database. Ids of 2 or lower get a
                // single hard-coded entry for task 16 with every right set to true.
                if (PermissionsObj.UserId > 2)
                {
                    PermissionsList = _SecurityCommonFunctionsDB.GetTaskPermissions(PermissionsObj.OrgId, PermissionsObj.UserId);

                }
                else
                {
                    var Temp = new Permissions();
                    Temp.TaskID = 16;
                    Temp.Create = true;
                    Temp.Delete = true;
                    Temp.Read = true;
                    Temp.Update = true;
                    Temp.Print = true;
                    Temp.Search = true;
                    Temp.Execute = true;
                    PermissionsList.Add(Temp);
                }

                // The null check covers the database call. The else branch above always yields one
                // entry, so only a looked-up user can reach status 3.
                if (PermissionsList != null && PermissionsList.Count > 0)
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PermissionsList));

                }
                else
                {
                    commonDataOutObj.StatusCode = 3;
                    commonDataOutObj.StatusMessage = "No Record Found";
                    return commonDataOutObj;
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, (ex.Message));
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetPermissionByTaskId()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // An empty body, or one deserializing to null, skips all the logic, and the new
                // CommonDataOut is returned with no status or message set.
                Permissions PermissionsObj = new Permissions();
                using (var reader = new StreamReader(Request.Body))
                {

                    var body = await reader.ReadToEndAsync();
                    PermissionsObj = JsonConvert.DeserializeObject<Permissions>(body);

                }
                if (PermissionsObj != null)
                {
                    if (IsOtherUser(PermissionsObj.OrgId, PermissionsObj.UserId))
                    {
                        commonDataOutObj.StatusCode = 0;
                        commonDataOutObj.StatusMessage = "Invalid input data";
                        return commonDataOutObj;
                    }
                    Permissions Permissions = new Permissions();
                    if (PermissionsObj.UserId > 2)
                    {
                        List<Permissions> _Permissions = _SecurityCommonFunctionsDB.GetTaskPermissions(PermissionsObj.OrgId, PermissionsObj.UserId);
                        // Find returns null when no permission matches the requested TaskID, which
                        // leads to status 3 below. If the lookup itself returned null, Find would
                        // throw and the catch answers -1.
                        Permissions = _Permissions.Find(permission => permission.TaskID == PermissionsObj.TaskID);
                    }
                    else
                    {
                        // The fixed full-rights entry always has TaskID 16, whatever TaskID the
                        // request asked for.
                        Permissions = new Permissions();
                        Permissions.TaskID = 16;
                        Permissions.Create = true;
                        Permissions.Delete = true;
                        Permissions.Read = true;
                        Permissions.Update = true;
                        Permissions.Print = true;
                        Permissions.Search = true;
                        Permissions.Execute = true;
                    }

                    if (Permissions != null)
                    {
                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                        commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Permissions));

                    }
                    else
                    {
                        commonDataOutObj.StatusCode = 3;
                        commonDataOutObj.StatusMessage = "No Record Found";
                        return commonDataOutObj;
                    }


                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, (ex.Message));
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

       

       

        [HttpPost]
        public async Task<CommonDataOut> GetConfiguration()
        {
            string Key = "";
            Configuration ConfigurationObj = new Configuration();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ConfigurationObj = JsonConvert.DeserializeObject<Configuration>(body.ToString());
                }

                // Key is copied before the ownership check, but it is only used once that check
                // passes.
                Key = ConfigurationObj.Key;
                if (IsOtherUser(ConfigurationObj.OrgId, ConfigurationObj.UserId))
                {
                    CommonDataOutObj.StatusCode = 0;
                    CommonDataOutObj.StatusMessage = "Invalid input data";
                    CommonDataOutObj.Data = string.Empty;
                    return CommonDataOutObj;
                }

                // The helper uses the same per-request connection string. The store location from
                // the body is passed through, so a value can be read per store.
                Helper _Helper = new Helper(strConnectionString);

                string Result = _Helper.GetUserConfigurationValueDirect(ConfigurationObj.OrgId, ConfigurationObj.UserId, Key, ConfigurationObj.StorelocationId);
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Sucess";
                // The string result is serialized again as JSON, so the client gets a quoted JSON
                // string before it is passed through EncryptAPIData_unicode. The catch path,
                // unlike the other actions, falls through to the single return below.
                CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, (ex.Message));
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// AllowAnonymous lets callers without a Bearer token reach this action. In that case the
        /// constructor picks the connection string from the OrgId header, because no session
        /// profile exists.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public async Task<CommonDataOut> GetAppSettingValues()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<AppSettingValueListIn> appSettingValueIn = new List<AppSettingValueListIn>();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    appSettingValueIn = JsonConvert.DeserializeObject<List<AppSettingValueListIn>>(body);

                }

                // A null list skips the service call and returns the new CommonDataOut with no
                // status set.
                if (appSettingValueIn != null)
                {

                    GetAppSettingValueOut GetAppSettingValueOutObj = await _MobileCommonService.GetAppSettingValues(appSettingValueIn);

                    if (GetAppSettingValueOutObj != null)
                    {
                        // The service's own status and message are copied out. The whole service
                        // result, including those same fields, is also serialized into Data.
                        commonDataOutObj.StatusCode = GetAppSettingValueOutObj.StatusCode;
                        commonDataOutObj.StatusMessage = GetAppSettingValueOutObj.StatusMessage;
                        commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GetAppSettingValueOutObj));

                    }
                    else
                    {
                        commonDataOutObj.StatusCode = 3;
                        commonDataOutObj.StatusMessage = "No Record Found";
                        return commonDataOutObj;
                    }


                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, (ex.Message));
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }
        #endregion
        #region Mobile
        /// <summary>
        /// Anonymous as well, so it relies on the OrgId header in the constructor to choose a
        /// database.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public async Task<CommonDataOut> IsActiveLoginMob()
        {
            string Flag = "";
            ActiveLogin ActiveLoginInObj = new ActiveLogin();
            ActiveLoginOut ActiveLoginOutObj = new ActiveLoginOut();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ActiveLoginInObj = JsonConvert.DeserializeObject<ActiveLogin>(body.ToString());
                }
                // When Startup.AllowMoreSessions is set, every login is reported as active without
                // asking the service.
                if (Startup.AllowMoreSessions)
                {
                    ActiveLoginOutObj.UniqueId = ActiveLoginInObj.UniqueId;
                    ActiveLoginOutObj.IsActiveLogin = true;
                }
                else
                {
                    Flag = await _MobileCommonService.MobCheckActiveUser(ActiveLoginInObj);
                    // Only the exact lowercase string "true" counts as active. Any other reply,
                    // including "True" or an empty string, reports the login as inactive. UniqueId
                    // is echoed back in both cases.
                    if (Flag == "true")
                    {
                        ActiveLoginOutObj.UniqueId = ActiveLoginInObj.UniqueId;
                        ActiveLoginOutObj.IsActiveLogin = true;
                    }
                    else
                    {
                        ActiveLoginOutObj.UniqueId = ActiveLoginInObj.UniqueId;
                        ActiveLoginOutObj.IsActiveLogin = false;
                    }
                }
                // On success, StatusCode and StatusMessage are left unset here, so the client
                // reads the result only from Data.
                CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ActiveLoginOutObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, (ex.Message));
                // Exceptions here give status 0 with the input-error message instead of -1, and
                // Data stays unset.
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Invalid input data";
            }
            return CommonDataOutObj;
        }

        #endregion
    }
}
