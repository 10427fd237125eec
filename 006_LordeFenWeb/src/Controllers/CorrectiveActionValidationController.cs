/*
 * Exposes three POST endpoints for corrective action validation records: an employee drop-down
 * list, a filtered record lookup and an insert-or-update. Each action reads org, store location
 * and, for saves, user ids from request headers into instance fields. It then calls a fresh
 * CorrectiveActionValidationDB built from the connection string chosen in the constructor, and
 * wraps the result in a CommonDataOut. Successful payloads are serialized to JSON and passed
 * through EncryptAPIData_unicode before being placed in Data. Empty results give NotFound, and any
 * exception is logged and turned into an Error status with a generic message.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;


using BusinessModule = LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using ModuleCommonEntity = LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Controllers
{
    [ApiController, Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class CorrectiveActionValidationController : Controller
    {



        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Expression-bodied, so every access builds a new CorrectiveActionValidationDB from the
        /// stored connection string, and no database object is shared between calls.
        /// </summary>
        private CorrectiveActionValidationDB _CorrectiveActionValidationDB => new CorrectiveActionValidationDB(strConnectionString);
        public IHttpContextAccessor _context;



        private readonly IConfiguration _Configuration;

        private readonly ICache Cache;
        /// <summary>
        /// Filled from request headers at the start of each action; their values are only
        /// meaningful after the running action has assigned them.
        /// </summary>
        private int cOrgId;
        private long cUserId;
        private int cStoreLocationId;
        public CorrectiveActionValidationController(IWebHostEnvironment _environment, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, ICache cache)
        {

            _context = context;
            _Configuration = configuration;
            Cache = cache;
            // A non-empty OrgId header picks the database only when there is no session profile;
            // otherwise the session profile's OrgId wins even if the header is present. int.Parse
            // throws on a non-numeric header, and this runs outside any try block, so the request
            // fails before an action runs.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && LordeFen.SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"].ToString()), _Configuration);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            }

        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDropDownLists()
        {
            CommonDataOut objComm = new CommonDataOut();
            try
            {
              // A missing or empty OrgId header makes Convert.ToInt32 throw FormatException, which
              // the catch below turns into an Error response.
              cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());

                // Cached per organization: OrgId 7 uses the key
                // GetEmployeeDrpCorrectiveActionValidation_7. The database is queried only when
                // that key has no entry, so later calls for the same org return the cached list.
                var RespEmp = await Cache.GetOrAddAsync("GetEmployeeDrpCorrectiveActionValidation_" + cOrgId, async () =>
                {
                    return await _CorrectiveActionValidationDB.LoadDropDownsEmployee(cOrgId);
                });

                // A null or empty list is reported as NotFound rather than as a success with an
                // empty payload.
                if (RespEmp == null || RespEmp.Count == 0)
                {
                    objComm.StatusCode = (int)ResponseStatus.NotFound;
                    objComm.StatusMessage = "Employee Data Not Found";
                    return objComm;
                }
                else
                {
                    objComm.StatusCode = (int)ResponseStatus.OK;
                    objComm.StatusMessage = "Success";
                    objComm.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RespEmp));
                }

            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the caller receives only a fixed
                // status and message.
                Log.Error(ex, ex.Message);
                objComm.StatusCode = (int)ResponseStatus.Error;
                objComm.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return objComm;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetCorrectiveActionValidation()
        {
            CommonDataOut objComm = new CommonDataOut();
            try
            {
                CorrectiveActionValidation Obj;
                // The raw body is read by hand and deserialized with Newtonsoft.Json into the
                // filter object; an empty body deserializes to null.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string jsonContent;
                    string content = await reader.ReadToEndAsync();
                    jsonContent = content;
                    Obj = JsonConvert.DeserializeObject<CorrectiveActionValidation>(jsonContent.ToString());
                }
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                List<CorrectiveActionValidation> data = new List<CorrectiveActionValidation>();
                // With no filter object the query is skipped, the list stays empty and the
                // response is NotFound.
                if (Obj != null)
                {
                    data = await _CorrectiveActionValidationDB.GetCorrectiveActionValidationData(Obj, cOrgId, cStoreLocationId);
                }
                if (data == null || data.Count == 0)
                {
                    objComm.StatusCode = (int)ResponseStatus.NotFound;
                    objComm.StatusMessage = "Data Not Found";
                    return objComm;
                }
                else
                {
                    objComm.StatusCode = (int)ResponseStatus.OK;
                    objComm.StatusMessage = "Success";
                    objComm.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data));
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objComm.StatusCode = (int)ResponseStatus.Error;
                objComm.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return objComm;
        }
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateCorrectiveActionValidation()
        {
            CommonDataOut objComm = new CommonDataOut();
            try
            {
                int CorrectiveActionValidationId = 0;
                CorrectiveActionValidation Obj;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string jsonContent;
                    string content = await reader.ReadToEndAsync();
                    jsonContent = content;
                    Obj = JsonConvert.DeserializeObject<CorrectiveActionValidation>(jsonContent.ToString());
                }
                // UserId is parsed as a 64-bit value; if any of the three headers is missing or
                // non-numeric, the conversion throws and the caller gets the generic Error
                // response.
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                if (Obj != null)
                {
                    // The data layer returns the saved record's id, and a value below 1 is treated
                    // as failure.
                    CorrectiveActionValidationId = await _CorrectiveActionValidationDB.InsertOrUpdateCorrectiveActionValidation(Obj, cOrgId, cUserId, cStoreLocationId);
                }
                if (CorrectiveActionValidationId < 1)
                {
                    objComm.StatusCode = (int)ResponseStatus.Error;
                    // An Obj.Id of 0 marks a new record, so the message says saving; any other id
                    // means an update failed.
                    objComm.StatusMessage = Obj.Id == 0 ? "Error on saving" : "Error on updation";
                    return objComm;
                }
                else
                {
                    objComm.StatusCode = (int)ResponseStatus.OK;
                    objComm.StatusMessage = "Success";
                    // Only the id is returned: an id of 42 serializes to the JSON text 42 before
                    // it is encrypted.
                    objComm.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CorrectiveActionValidationId));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objComm.StatusCode = (int)ResponseStatus.Error;
                objComm.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return objComm;
        }

    }
}
