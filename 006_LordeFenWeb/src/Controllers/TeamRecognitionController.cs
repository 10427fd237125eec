/*
 * Serves two bearer-authenticated, versioned POST endpoints that read a team recognition as JSON
 * from the raw request body, hand it to a database helper scoped to an organisation, and wrap the
 * outcome in a CommonDataOut. The constructor settles the connection string and the caller's org,
 * user and store location from request headers or the session profile before either action runs.
 * On success, Data holds the JSON result passed through Common.EncryptAPIData_unicode. Exceptions
 * are logged and reported as status -1.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class TeamRecognitionController : Controller
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly int cOrgId;
        private readonly long cUserId;
        private readonly int cStoreLocationId;
        /// <summary>
        /// A new TeamRecognitionDB is built on every access, using the connection string the
        /// constructor chose.
        /// </summary>
        private TeamRecognitionDB _TeamRecognitionDB { get { return new TeamRecognitionDB(strConnectionString); } }

        public TeamRecognitionController(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // When a non-empty OrgId header is sent and there is no session profile, the header
            // selects the connection string. Otherwise the profile's org selects it.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"].ToString()), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                cOrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
            }

            // Each header override applies only when the header is present and parses to a
            // positive number. For example, UserId "0" leaves cUserId at its default of 0.
            if (_context.HttpContext.Request.Headers.ContainsKey("UserId"))
                if (Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString()) > 0)
                {
                    cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                }

            // This runs after the branch above, so a positive OrgId header replaces the org id
            // taken from the profile. The connection string chosen above stays as it was.
            if (_context.HttpContext.Request.Headers.ContainsKey("OrgId"))
                if (Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString()) > 0)
                {
                    cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                }

            if (_context.HttpContext.Request.Headers.ContainsKey("StoreLocationId"))
                if (Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString()) > 0)
                {
                    cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTeamRecognition()
        {
            CommonDataOut _objResult = new();
            try
            {
                TeamRecognitions? _objSearch;
                // The body is read by hand rather than model-bound, so the JSON is parsed here
                // with Newtonsoft.
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _objSearch = JsonConvert.DeserializeObject<TeamRecognitions>(body.ToString());
                }
                if (_objSearch != null)
                {
                    // The deserialized object serves as the search criteria and is replaced by the
                    // lookup result for cOrgId. If either deserialization or the lookup yields
                    // null, the request ends with status 3.
                    _objSearch = await _TeamRecognitionDB.TeamRecognitionGet(_objSearch, Convert.ToInt32(cOrgId));
                }
                if (_objSearch == null)
                {
                    _objResult.StatusCode = 3;
                    _objResult.StatusMessage = "Data Not Found";
                    return _objResult;
                }
                _objResult.StatusCode = 1;
                _objResult.StatusMessage = "Success";
                // The client receives the encrypted serialized record, not a plain JSON object.
                _objResult.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_objSearch));
            }
            catch (Exception ex)
            {
                // Callers see only the generic message. Exception details go to the Serilog log.
                Log.Error(ex, ex.Message);
                _objResult.StatusCode = -1;
                _objResult.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return _objResult;
        }

        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateTeamRecognition()
        {
            CommonDataOut _objResult = new();
            try
            {
                int TeamRecognitionId = 0;
                TeamRecognitions TeamRecognition;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    TeamRecognition = JsonConvert.DeserializeObject<TeamRecognitions>(body.ToString());
                }
                if (TeamRecognition != null)
                {
                    // One call both adds and updates. The returned id decides success, and any
                    // value below 1 counts as failure.
                    TeamRecognitionId = await _TeamRecognitionDB.TeamRecognitionAdd(TeamRecognition, Convert.ToInt32(cOrgId), Convert.ToInt32(cStoreLocationId), Convert.ToInt64(cUserId));
                }
                if (TeamRecognitionId < 1)
                {
                    _objResult.StatusCode = -1;
                    // The incoming Id picks the message. Id 0 gives "Error on saving", and Id 7
                    // gives "Error on updation".
                    _objResult.StatusMessage = TeamRecognition.Id == 0 ? "Error on saving" : "Error on updation";
                    return _objResult;
                }
                _objResult.StatusCode = 1;
                _objResult.StatusMessage = "Success";
                // On success only the id is returned. For example, 42 is serialized to "42" and
                // then encrypted.
                _objResult.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TeamRecognitionId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _objResult.StatusCode = -1;
                _objResult.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return _objResult;
        }
    }
}
