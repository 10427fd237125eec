/*
 * Serves two POST endpoints that load and save incident corrective-action records for a tenant.
 * The constructor picks the connection string once per request, and each database call builds a
 * new IncidentCorrectiveActionDB from it. Both actions read the raw request body as JSON into an
 * IncidentCorrectiveAction and take the user, org and store location ids from request headers.
 * They then call the database helper and wrap the outcome in a CommonDataOut, whose Data holds the
 * JSON result passed through EncryptAPIData_unicode. Any exception is logged and returned as
 * status -1.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2,10)]
    [ApiController]
    public class ImplementCorrectiveActionController : Controller
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// These are filled from headers at the start of each action and passed to the database
        /// helper.
        /// </summary>
        private int cOrgId = 0;
        private long cUserId = 0;
        private int cStoreLocationId;
        public ImplementCorrectiveActionController(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {            
            _context = context;
            _Configuration = configuration;
            // The OrgId header chooses the database only when there is no session profile. If a
            // profile exists, its OrgId wins even when the header is non-empty.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
        }
        /// <summary>
        /// Every access returns a new helper bound to the connection string chosen in the
        /// constructor, so no helper instance is shared between calls.
        /// </summary>
        private IncidentCorrectiveActionDB _IncidentCorrectiveActionDB
        {
            get
            {
                return new IncidentCorrectiveActionDB(strConnectionString);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetImplementCorrectiveAction()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                List<IncidentCorrectiveAction> IncidentCorrectiveActionList = new List<IncidentCorrectiveAction>();
                IncidentCorrectiveAction IncidentCorrectiveActionJson;
                // The body is read directly as a stream instead of through model binding, so the
                // whole JSON text is deserialized by hand.
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string raw = body.ToString();
                    IncidentCorrectiveActionJson = JsonConvert.DeserializeObject<IncidentCorrectiveAction>(raw);
                }
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                // Unlike the constructor, this uses the header whenever it is non-empty, even if a
                // session profile exists. The org id passed on can therefore differ from the org
                // whose connection string was chosen.
                cOrgId = _context.HttpContext.Request.Headers["OrgId"].ToString() != "" ? Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString()) : SecuritySession.UserProfile.OrgId;
                // A missing header becomes an empty string, and Convert.ToInt32 throws on it. That
                // exception lands in the catch block and the caller gets status -1.
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());

                // A body of "null" deserializes to null, which skips the query and leaves the list
                // empty.
                if (IncidentCorrectiveActionJson != null)
                {
                    IncidentCorrectiveActionList = await _IncidentCorrectiveActionDB.GetIncidentCorrectiveActionData(IncidentCorrectiveActionJson, cOrgId, cStoreLocationId, cUserId);
                }
                // Status 3 means the lookup worked but returned no rows. It is kept separate from
                // -1, which means a failure.
                if (IncidentCorrectiveActionList == null || IncidentCorrectiveActionList.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // Only a non-empty list reaches this point, and it is serialized to JSON before
                // being passed to EncryptAPIData_unicode.
                commonDataOut.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IncidentCorrectiveActionList));
            }
            catch (Exception ex)
            {
                // The full exception goes only to the log. The caller sees a fixed generic
                // message.
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateImplementCorrectiveAction()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                int Result = 0;
                string raw;
                IncidentCorrectiveAction Actionlist;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    raw = body.ToString();
                    Actionlist = JsonConvert.DeserializeObject<IncidentCorrectiveAction>(raw);
                }
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                cOrgId = _context.HttpContext.Request.Headers["OrgId"].ToString() != "" ? Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString()) : SecuritySession.UserProfile.OrgId;
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                Result = await _IncidentCorrectiveActionDB.InsertOrUpdateIncidentCorrectiveAction(Actionlist, cOrgId, cStoreLocationId, cUserId);
                // Any result below 1 counts as a failed write.
                if (Result < 1)
                {
                    commonDataOut.StatusCode = -1;
                    // An Id of 0 marks a new record, so the message says saving; any other Id says
                    // updation.
                    commonDataOut.StatusMessage = Actionlist.Id == 0 ? "Error on saving" : "Error on updation";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // Data carries the helper's integer result as JSON; for example, a result of 5 is
                // serialized as the text "5" before being passed to EncryptAPIData_unicode.
                commonDataOut.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
    }
}
