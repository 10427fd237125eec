/*
 * Serves four POST actions for root cause investigation records: listing, fetching one record,
 * saving or updating, and deleting. Each action reads the raw request body as JSON into a
 * RootCauseInvestigation. It then calls a RootCauseInvestigationDB built on the organization
 * connection string chosen in the constructor, passing the OrgId held in those settings. The
 * outcome is wrapped in a CommonDataOut whose status codes are 1 for success, 3 for no data, -1
 * for failure and -101 for a referenced record. Payloads are sent as encrypted JSON, and
 * exceptions inside an action are logged and returned as status -1.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class RootCauseInvestigationController : Controller
    {
        /// <summary>
        /// Connection settings for the chosen organization; its Value.OrgId is the organization id
        /// that every action passes to the database layer, so that id comes from these settings
        /// rather than from the request body.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public readonly IHttpContextAccessor _context;

        private readonly IConfiguration _Configuration;

        public RootCauseInvestigationController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            this._context = context;
            this._Configuration = configuration;
            // A non-empty OrgId header is used only when UserProfile, imported statically from
            // SecuritySession, is null; otherwise the profile's OrgId wins, so UserProfile must be
            // set whenever the header is absent. A non-numeric header makes Int32.Parse throw
            // here, before any action's try block, so that error never becomes a CommonDataOut.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && UserProfile == null)
                this.strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            else
                this.strConnectionString = Common.GetConnectionStringByOrgId(UserProfile.OrgId, _Configuration);
        }

        /// <summary>
        /// Builds a new RootCauseInvestigationDB on every access; each action reads it once.
        /// </summary>
        private RootCauseInvestigationDB _RootCauseInvestigationDB
        {
            get { return new RootCauseInvestigationDB(strConnectionString); }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetRootCauseInvestigationList()
        {
            int orgId = 0;
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                RootCauseInvestigation model;

                // The body is read by hand instead of through model binding, so the whole payload
                // is taken as one string and deserialized with Newtonsoft.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    model = JsonConvert.DeserializeObject<RootCauseInvestigation>(body.ToString());
                }

                List<RootCauseInvestigation> lstRootCauseInvestigation = new List<RootCauseInvestigation>();
                orgId = strConnectionString.Value.OrgId;
                // A body of JSON null gives a null model, which skips the query and leaves the
                // empty list, so the caller gets status 3.
                if (model != null)
                {
                    lstRootCauseInvestigation = await _RootCauseInvestigationDB.RootCauseInvestigationGet(model, orgId);
                }
                // A null result and an empty list are treated the same, as "Data Not Found" with
                // status 3.
                if (lstRootCauseInvestigation == null || lstRootCauseInvestigation.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    // The list is serialized to JSON and then passed through
                    // Common.EncryptAPIData_unicode, so clients must decrypt Data before parsing
                    // it.
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstRootCauseInvestigation));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged in full, but the caller gets only the generic message
                // and status -1.
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
                return commonDataOut;
            }
            return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetRootCauseInvestigationDetailById()
        {
            int orgId = 0;
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                RootCauseInvestigation model;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    model = JsonConvert.DeserializeObject<RootCauseInvestigation>(body.ToString());
                }
                RootCauseInvestigation RootCauseInvestigation = new RootCauseInvestigation();
                orgId = strConnectionString.Value.OrgId;
                if (model != null)
                {
                    // When the model is null this line is skipped.
                    RootCauseInvestigation = await _RootCauseInvestigationDB.RootCauseInvestigationDetailGet(model, orgId);
                }

                // That skipped case keeps the freshly constructed empty object, which is not null,
                // so the response is Success carrying an empty record; status 3 comes only when
                // the database call itself returns null.
                if (RootCauseInvestigation == null)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RootCauseInvestigation));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
                return commonDataOut;
            }
            return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateRootCauseInvestigation()
        {
            int orgId = 0;
            long UserId = 0;
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                long re = 0;
                RootCauseInvestigation RootCauseInvestigation;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    RootCauseInvestigation = JsonConvert.DeserializeObject<RootCauseInvestigation>(body.ToString());
                }
                List<RootCauseInvestigation> lstRootCauseInvestigation = new List<RootCauseInvestigation>();
                // A missing UserId claim yields null, which Convert.ToInt64 turns into 0.
                UserId = Convert.ToInt64(_context.HttpContext.User.FindFirst("UserId")?.Value);
                orgId = strConnectionString.Value.OrgId;
                // The single record is wrapped in a list because the database method takes a list.
                lstRootCauseInvestigation.Add(RootCauseInvestigation);
                re = (long)await _RootCauseInvestigationDB.RootCauseInvestigationAdd(lstRootCauseInvestigation, orgId, UserId);
                // Any result below 1 counts as failure. The message is picked by Id: an Id of 0
                // means a new record ("Error on saving"), and any other Id means an update ("Error
                // on updation").
                if (re < 1)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = RootCauseInvestigation.Id == 0 ?  "Error on saving" : "Error on updation";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    // The numeric result from the database call itself is what is serialized and
                    // encrypted into Data.
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(re));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
                return commonDataOut;
            }
            return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteRootCauseInvestigation()
        {
            int orgId = 0;
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                int re = 0;
                RootCauseInvestigation model;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    model = JsonConvert.DeserializeObject<RootCauseInvestigation>(body.ToString());
                }
                orgId = strConnectionString.Value.OrgId;
                // A null model makes model.Id throw. The catch block turns that into status -1.
                re = await _RootCauseInvestigationDB.RootCauseInvestigationDelete(model.Id, orgId);
                // Only 0 and -101 are handled as failures. Any other value, including other
                // negatives, is reported as Success with that value in Data; for example, 1 gives
                // status 1 with the encrypted payload "1".
                if (re == 0)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Error on deletion";
                    return commonDataOut;
                }
                else if (re == -101)
                {
                    // The -101 code from the database is passed through unchanged as the status,
                    // so clients can tell a record still referenced elsewhere from a general
                    // failure.
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "Record referred can not be deleted";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(re));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
                return commonDataOut;
            }
            return commonDataOut;
        }
    }
}
