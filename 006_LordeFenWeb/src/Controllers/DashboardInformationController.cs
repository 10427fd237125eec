/*
 * Actions behind the dashboard shell: session-based dashboard data, page-suggestion lists by user
 * or by role, a client error-log sink, and the permission list. Data is read from SecuritySession
 * and, for suggestions, from SecurityCommonFunctionsDB, which is built per call on an org-specific
 * connection. Responses put plain JSON in Data rather than encrypted JSON. Failures are logged and
 * give StatusCode -1, except in GetPermissionData, which leaves the status fields unchanged.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System.Net;
using Microsoft.AspNetCore.Hosting;
using System.Net.Http;
using LordeFen.Core.Common;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// AllowAnonymous takes precedence over Authorize in ASP.NET Core, so these actions run without
    /// a bearer token. Each action therefore has to cope with the session having no user profile.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [AllowAnonymous]
    [DecryptAPIRequest]
    public class DashboardInformationController : ControllerBase
    {
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public Microsoft.AspNetCore.Http.IHttpContextAccessor _context;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        private readonly ICache Cache;
        public DashboardInformationController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor context
            , Microsoft.Extensions.Configuration.IConfiguration configuration, ICache cache)
        {
            _context = context;
            _Configuration = configuration;
            // With no session profile, the org id must arrive in the "OrgId" header. If it is
            // missing or not numeric, int.Parse throws and the controller cannot be created.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Cache = cache;
        }
        /// <summary>
        /// Each read creates a new SecurityCommonFunctionsDB with the chosen connection and the
        /// HTTP context accessor.
        /// </summary>
        public SecurityCommonFunctionsDB securityCommonFunctionsDB { get { return new SecurityCommonFunctionsDB(strConnectionString, _context); } }

        /// <summary>
        /// This Function is used to Initialize Dashboard
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public CommonDataOut GetDashboardInformation()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            DashboardInformationEntity dashboardInformationEntity = new DashboardInformationEntity();
            try
            {
                // Every field of the response is copied from the current session; nothing is read
                // from the request body.
                dashboardInformationEntity.DashboardUsername = SecuritySession.DashboardUsername;
                dashboardInformationEntity.HorizontalUserMenuList = SecuritySession.HorizontalUserMenuList;
                dashboardInformationEntity.WelcomeText = SecuritySession.DashboardWelcomeText;
                dashboardInformationEntity.UserProfileInformation = SecuritySession.UserProfile;
                if (dashboardInformationEntity.UserProfileInformation != null)
                {
                    // The photo bytes are replaced with an empty array before serialization, so
                    // the image is never included in this JSON response.
                    dashboardInformationEntity.UserProfileInformation.UserPhoto = new byte[] { };
                }

                // The login flag is derived only from whether a profile exists in the session: a
                // null profile gives false.
                dashboardInformationEntity.IsUserLoggedIn = SecuritySession.UserProfile is null ? false : true;
                dashboardInformationEntity.PermissionListData = SecuritySession.TaskPermissionsByUserId;
                dashboardInformationEntity.TwoFactorAuthenticated = SecuritySession.TwoFactorAuthenticated;

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "";
                // Unlike the other controllers' payloads, Data here is plain JSON and is not
                // passed through EncryptAPIData_unicode.
                commonDataOutObj.Data = JsonConvert.SerializeObject(dashboardInformationEntity);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure Data stays null and the status is -1 with an empty message.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// This Function is used to Get the Suggestion list
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetPagelistForSuggestion()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // The stored procedure name is handed to the DB method, which lets the user-wise
                // and role-wise actions share a single data call.
                string queryString = "[sCommon].[pGetScreenDatasNew]";

                // This reads UserProfile without a null check, so an anonymous call throws, which
                // ends in the catch with status -1.
                List<Menu> obj = await securityCommonFunctionsDB.GetPagelistForSuggestion(SecuritySession.UserProfile.UserId, queryString);

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "";
                commonDataOutObj.Data = JsonConvert.SerializeObject(obj);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// This Function is used to Get the Suggestion list RoleWise
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetPagelistForSuggestionRoleWise()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string queryString = "[sCommon].[GetScreenDatasNewRoleWise]";

                // Same call as above, but with the role id and the role-wise procedure, so
                // suggestions follow the user's role rather than the user.
                List<Menu> obj = await securityCommonFunctionsDB.GetPagelistForSuggestion(SecuritySession.UserProfile.RoleId, queryString);

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "";
                commonDataOutObj.Data = JsonConvert.SerializeObject(obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// This Function is used to Add Error Log
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> AddErrorLog()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string errorRequest = string.Empty;
            try
            {
                string requestBody, text;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    text = await sr.ReadToEndAsync();
                    requestBody = text;
                    // The body must be a JSON string literal. For example, "\"Script error\"" logs
                    // Script error, while a JSON object fails to deserialize and returns -1.
                    errorRequest = JsonConvert.DeserializeObject<string>(requestBody.ToString());
                }

                // The client's text goes into the server log as an error entry. Nothing is stored
                // in the database.
                Serilog.Log.Error(errorRequest);

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "";
            }
            return commonDataOutObj;
        }

        [HttpPost]
        public CommonDataOut GetPermissionData()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            DashboardInformationEntity dashboardInformationEntity = new DashboardInformationEntity();
            try
            {
                // The status fields are copied from a newly constructed entity, so they carry
                // whatever defaults that type sets.
                commonDataOutObj.StatusCode = dashboardInformationEntity.StatusCode;
                commonDataOutObj.StatusMessage = dashboardInformationEntity.StatusMessage;
                // The session's task permissions are serialized as they are; a null list becomes
                // the JSON text "null".
                commonDataOutObj.Data = JsonConvert.SerializeObject(SecuritySession.TaskPermissionsByUserId);

            }
            catch (Exception ex)
            {
                // Only logging happens here; the status fields keep the values already set before
                // the failure.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

    }
}
