/*
 * Serves the corrective actions tied to an incident report: a list by report number and status,
 * one action picked from that list, and a save. Each endpoint reads a JSON ResponsibleAction from
 * the raw body. It also reads organisation, store location and user-source identifiers from
 * request headers into public fields, adding the user identifier for saves. It then calls
 * ResponsibleActionDB and returns the result JSON-serialized and encrypted in Data. Status codes
 * follow one scheme: 1 for success, -103 when nothing is found, -1 when a save yields nothing, and
 * -101 for any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class IncidentReportResponsibleActionsController : ControllerBase
    {
        /// <summary>
        /// Chosen once per controller instance, from the OrgId header or from the session profile.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// These hold header values for the current request only, and each action overwrites them
        /// before using them.
        /// </summary>
        public int cOrgId;
        public int cStoreLocationId;

        public long cUserId;

        public long cUserSourceId;

        #region "IncidentReportController"
        public IncidentReportResponsibleActionsController(IWebHostEnvironment _environment,
                      IOptions<ConnectionStrings> _strConnectionString,
                      IHttpContextAccessor context,
                       IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // A session profile takes priority, and the OrgId header is used only when it is
            // non-empty and no profile exists.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            else
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
        }
        #endregion
        /// <summary>
        /// Each access creates a new ResponsibleActionDB over the chosen connection string.
        /// </summary>
        private ResponsibleActionDB _ResponsibleActionDB
        {
            get
            {
                return new ResponsibleActionDB(strConnectionString);
            }
        }

        #region "Corrective Action"

        /// <summary> GetResponsibleActionsList </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetResponsibleActionsList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                ResponsibleAction responsibleAction;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    // An empty body deserializes to null, which skips the database call and yields
                    // -103.
                    responsibleAction = JsonConvert.DeserializeObject<ResponsibleAction>(body.ToString());
                }

                List<ResponsibleAction> dsResult = new List<ResponsibleAction>();

                // The headers are parsed before the null check. An absent or empty header makes
                // Convert throw a FormatException, so the reply is -101 even when the body is
                // empty.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                cUserSourceId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserSourceId"].ToString());

                if (responsibleAction != null)
                {
                    var ds = await _ResponsibleActionDB.GetResponsibleActionsList(responsibleAction.IIRNo, responsibleAction.StatusId, cOrgId, cStoreLocationId, cUserSourceId);
                    dsResult = ds;
                }

                // A null result and an empty result both map to -103, so callers cannot tell them
                // apart.
                if (dsResult == null || dsResult.Count == 0)
                {
                    commonDataOut.StatusCode = -103;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }

                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                commonDataOut.StatusCode = -101;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>GetResponsibleActionsDetails</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetResponsibleActionsDetails()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                // Details are found by repeating the list query for the same IIRNo and StatusId
                // and then choosing by ActionId, so an action outside that report and status is
                // reported as not found.
                ResponsibleAction ResponsibleAction = new ResponsibleAction();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ResponsibleAction = JsonConvert.DeserializeObject<ResponsibleAction>(body.ToString());
                }

                if (ResponsibleAction != null)
                {
                    // Here the headers are read only when a body was supplied.
                    cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                    cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                    cUserSourceId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserSourceId"].ToString());

                    var Actions = await _ResponsibleActionDB.GetResponsibleActionsList(ResponsibleAction.IIRNo, ResponsibleAction.StatusId, cOrgId, cStoreLocationId, cUserSourceId);

                    // When ActionId is zero or less, the deserialized request itself is returned
                    // unchanged as the result. Otherwise the matching action replaces it, or null
                    // if none matches, which gives -103. A null list here makes FirstOrDefault
                    // throw, giving -101.
                    if (ResponsibleAction.ActionId > 0)
                    {
                        ResponsibleAction = Actions.FirstOrDefault(x => x.ActionId == ResponsibleAction.ActionId);
                    }
                }

                if (ResponsibleAction == null)
                {
                    commonDataOut.StatusCode = -103;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }

                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // The single action is serialized as one object rather than a list, then encrypted
                // like the list reply.
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResponsibleAction));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -101;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return commonDataOut;
        }

        /// <summary> SaveOrUpdateCorrectiveActionValidation </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateCorrectiveActionValidation()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Dictionary<string, string> keyValuePair = new Dictionary<string, string>();
                ResponsibleAction responsibleAction;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    responsibleAction = JsonConvert.DeserializeObject<ResponsibleAction>(body.ToString());
                }

                // Saving also needs UserId as a 64-bit value. All four headers must parse, or the
                // reply is -101 and nothing is saved.
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                cUserSourceId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserSourceId"].ToString());
                if (responsibleAction != null)
                {
                    // The save receives the header identifiers separately from the body, so the
                    // organisation, location and user come from the headers rather than from any
                    // such fields in the JSON.
                    keyValuePair = await _ResponsibleActionDB.SaveResponsibleAction(responsibleAction, cOrgId, cStoreLocationId, cUserId, cUserSourceId);
                }

                // A null or empty dictionary from the save is reported as -1. Any non-empty
                // dictionary is reported as success whatever its entries say, and is returned
                // encrypted for the caller to inspect.
                if (keyValuePair == null || keyValuePair.Count == 0)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Some Error Occured";
                    return commonDataOut;
                }

                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(keyValuePair));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                commonDataOut.StatusCode = -101;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }

            return commonDataOut;
        }
        #endregion
    }
}
