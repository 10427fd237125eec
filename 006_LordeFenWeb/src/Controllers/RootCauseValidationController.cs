/*
 * Exposes POST actions that read, save and delete root cause validation data for an incident: a
 * header record, its result rows, its valid root causes and its question-and-answer rows. The
 * constructor picks a connection string and reads OrgId, StoreLocationId and UserId from request
 * headers into readonly fields. Every action then passes those values to a RootCauseValidationDB
 * built from that connection string. Each action reads the raw request body as JSON, deserializes
 * it with Newtonsoft, calls the data layer, and wraps the outcome in a CommonDataOut whose Data
 * holds the JSON result passed through EncryptAPIData_unicode. Status codes follow one scheme: 1
 * for success, 3 (or -3 in the QA list action) when nothing is found, -101 when a delete is
 * refused as referred, and -1 for failed saves or any caught exception.
 */
using System;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Net;
using Microsoft.Extensions.Options;
using static LordeFen.Core.Common.Common;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE;
using LordeFen.Infrastructure.Business;
using LordeFen.Core;
using LordeFen.Core.Business;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// All actions share this route template, so each is reached as
    /// api/v{version}/RootCauseValidation/{ActionName} with API version 1.0. Only requests
    /// authenticated through the Bearer scheme get in. DecryptAPIRequest runs on every action, with
    /// its arguments as they stand.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class RootCauseValidationController : Controller
    {
        /// <summary>
        /// Holds the connection string options for the organisation. It is set once in the
        /// constructor and handed to each RootCauseValidationDB that the _rootCauseValidation
        /// property creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Organisation id parsed from the OrgId header. It stays 0 when the header is missing or
        /// empty, and that 0 is passed to the data layer as is.
        /// </summary>
        public readonly int cOrgId;
        /// <summary>
        /// User id from the UserId header, 0 when absent. It is passed only to the add and update
        /// calls; the read and delete actions do not use it.
        /// </summary>
        public readonly long cUserId;
        /// <summary>
        /// Store location id from the StoreLocationId header, 0 when absent. Every data call takes
        /// it except RootCauseValidationDelete.
        /// </summary>
        public readonly int cStoreLocationId;
        /// <summary>
        /// ASP.NET Core builds a controller per request, so the headers read here belong to the
        /// request being served, and the fields stay fixed for that request.
        /// </summary>
        public RootCauseValidationController(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The connection string comes from the OrgId header only when that header is non-empty
            // and no session user profile exists; otherwise the session profile's OrgId is used.
            // int.Parse throws FormatException for a non-numeric header, and that failure happens
            // during construction, outside any action's try block.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && LordeFen.SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            }

            // Each header is checked for presence and then for emptiness before conversion, so a
            // missing or blank header leaves its field at 0. A non-numeric value such as "abc"
            // makes Convert throw. For example, an OrgId header of "15" gives cOrgId = 15.
            if (_context.HttpContext.Request.Headers.ContainsKey("OrgId"))
            {
                if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "")
                {
                    cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                }
            }
            if (_context.HttpContext.Request.Headers.ContainsKey("StoreLocationId"))
            {
                if (_context.HttpContext.Request.Headers["StoreLocationId"].ToString() != "")
                {
                    cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                }
            }
            if (_context.HttpContext.Request.Headers.ContainsKey("UserId"))
            {
                if (_context.HttpContext.Request.Headers["UserId"].ToString() != "")
                {
                    // UserId is converted as Int64 to match the long field, so a value above the
                    // int range, such as "3000000000", still converts.
                    cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                }
            }
        }
        /// <summary>
        /// Returns a new RootCauseValidationDB on every access. An action that touches it several
        /// times, like GetRootCauseValidationAllDetail with four calls, works with four separate
        /// instances that share only the connection string.
        /// </summary>
        public RootCauseValidationDB _rootCauseValidation
        {
            get { return new RootCauseValidationDB(this.strConnectionString); }
        }

        /// <summary>
        /// Gets all the root cause validation details by passing the incident id
        /// </summary>
        /// <returns>Returns list of details on success, Returns null on error</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetRootCauseValidationAllDetail()
        {
            // Any early return leaves Data unset, so clients get only StatusCode and StatusMessage
            // on not-found and error paths.
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidation RootCauseValidations;
                // The whole body is read as text and then deserialized. Newtonsoft returns null
                // for an empty body, which this action reports as not found (status 3).
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidations = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidation>(body.ToString());
                }
                RootCauseValidation RootCauseValidation;
                if (RootCauseValidations != null)
                {
                    // The header record is looked up by the request's IncidentId. The fetched
                    // record's own Id, not any Id sent in the body, then keys the three list
                    // lookups below.
                    RootCauseValidation = await _rootCauseValidation.GetRootCauseValidation(RootCauseValidations.IncidentId, cOrgId, cStoreLocationId);
                    if (RootCauseValidation == null)
                    {
                        commonDataOut.StatusCode = 3;
                        commonDataOut.StatusMessage = "Data Not Found";
                        return commonDataOut;
                    }
                    if (RootCauseValidation.GetRootCauseValidationResultList == null)
                    {
                        RootCauseValidation.GetRootCauseValidationResultList = new List<RootCauseValidationResult>();
                    }
                    // The property is replaced with whatever the data layer returns. Example: a
                    // body of {"IncidentId": 12} finds a header with Id 7, so results and valid
                    // causes are each requested with (12, 7, cOrgId, cStoreLocationId).
                    RootCauseValidation.GetRootCauseValidationResultList =
                           await _rootCauseValidation.GetRootCauseValidationResultList
                           (RootCauseValidations.IncidentId, RootCauseValidation.Id, cOrgId, cStoreLocationId);

                    if (RootCauseValidation.GetValidRootCausesList == null)
                    {
                        RootCauseValidation.GetValidRootCausesList = new List<RootCauseValidationResult>();
                    }
                    RootCauseValidation.GetValidRootCausesList =
                           await _rootCauseValidation.GetValidRootCausesList
                           (RootCauseValidations.IncidentId, RootCauseValidation.Id, cOrgId, cStoreLocationId);

                    if (RootCauseValidation.GetRootCausesQAList == null)
                    {
                        RootCauseValidation.GetRootCausesQAList = new List<RootCauseValidationQA>();
                    }
                    // The QA lookup takes 0 as its second argument and the header Id as its third.
                    // GetRootCausesQAList below uses the reverse positions, with the request Id
                    // second and 0 third.
                    RootCauseValidation.GetRootCausesQAList =
                           await _rootCauseValidation.GetRootCausesQAList
                           (RootCauseValidations.IncidentId, 0, RootCauseValidation.Id, cOrgId, cStoreLocationId);

                }
                else
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                // Success is reached only when a header was found. The three lists may still be
                // null or empty, and they are serialized inside the header as one JSON object.
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(RootCauseValidation));
            }
            catch (Exception ex)
            {
                // Any exception, from JSON parsing or from the data layer, is logged through
                // Serilog with its message. It becomes status -1 with a generic message, so
                // exception details do not reach the client.
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Gets the root cause validation details by passing the incident id
        /// </summary>
        /// <returns>Returns list of details on success, Returns null on error</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetRootCauseValidation()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                // This variable is reused: it first holds the request, then the record fetched by
                // that request's IncidentId. As a result, a null body and a missing record both
                // end at status 3.
                RootCauseValidation RootCauseValidations;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidations = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidation>(body.ToString());
                }
                if (RootCauseValidations != null)
                {
                    // Only IncidentId from the body is used here; any Id or list sent in the
                    // request is discarded once the fetched record replaces it.
                    RootCauseValidations = await _rootCauseValidation.GetRootCauseValidation(RootCauseValidations.IncidentId, cOrgId, cStoreLocationId);
                }
                if (RootCauseValidations == null)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(RootCauseValidations));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }


        /// <summary>
        /// Gets the Root Cause Validation Result List details.
        /// </summary>
        /// <returns>Returns list of root cause result on success, Returns null on error</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetRootCauseValidationResultList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidation RootCauseValidations;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidations = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidation>(body.ToString());
                }
                // The list starts empty so that a null body falls through to the not-found check.
                // Here the request supplies both IncidentId and Id, unlike the all-in-one read,
                // which takes Id from the fetched header.
                List<RootCauseValidationResult> result = new List<RootCauseValidationResult>();
                if (RootCauseValidations != null)
                {

                    result = await _rootCauseValidation.GetRootCauseValidationResultList(RootCauseValidations.IncidentId, RootCauseValidations.Id, cOrgId, cStoreLocationId);
                }
                // A null list and an empty list both count as not found. A header with no result
                // rows therefore yields status 3, not a success with an empty array.
                if (result == null || result.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Gets the Valid Root Causes List details.
        /// </summary>
        /// <returns>Returns list of Valid Root Causes List on success, Returns null on error</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetValidRootCausesList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidation RootCauseValidations;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidations = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidation>(body.ToString());
                }
                // This follows the same flow as GetRootCauseValidationResultList, passing the
                // request's IncidentId and Id to GetValidRootCausesList. An empty list is reported
                // as status 3.
                List<RootCauseValidationResult> result = new List<RootCauseValidationResult>();
                if (RootCauseValidations != null)
                {

                    result = await _rootCauseValidation.GetValidRootCausesList(RootCauseValidations.IncidentId, RootCauseValidations.Id, cOrgId, cStoreLocationId);
                }
                if (result == null || result.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Gets the Root Causes QA List details.
        /// </summary>
        /// <returns>Returns list of root cause QA on success, Returns null on error</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetRootCausesQAList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidation RootCauseValidations;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidations = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidation>(body.ToString());
                }
                // The list starts empty so that a null body reaches the not-found branch below.
                List<RootCauseValidationQA> result = new List<RootCauseValidationQA>();
                if (RootCauseValidations != null)
                {

                    result = await _rootCauseValidation.GetRootCausesQAList(RootCauseValidations.IncidentId, RootCauseValidations.Id, 0, cOrgId, cStoreLocationId);
                }
                if (result == null || result.Count == 0)
                {
                    // This action reports not found as -3 with the same message the other read
                    // actions pair with 3.
                    commonDataOut.StatusCode = -3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Action to Save or Update the RootCauseValidation,Result,QA from Portal
        /// </summary>
        /// <returns>CommonDataOut class with statuscode 1 when sucess on add and 2 on edit</returns>
        [HttpPost]
        public async Task<CommonDataOut> AllInOneSaveOrUpdateRootCauseValidation()
        {
            // Saves the header and then its result rows in two separate data calls, linking the
            // rows to the header id that the first call returns. QA rows are not saved by this
            // action.
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidation RootCauseValidation;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidation = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidation>(body.ToString());
                }

                // A non-null, non-empty dictionary from the header save is taken as proof that the
                // header row exists. Its "Id" entry supplies the key that the result rows are
                // linked to.
                Dictionary<string, string> keyValuePairs = await _rootCauseValidation.AddUpdateRootCauseValidation(RootCauseValidation, cOrgId, cStoreLocationId, cUserId);
                if (keyValuePairs != null && keyValuePairs.Count > 0)//if added pri data is guranticed
                {
                    List<RootCauseValidationResult> InputRootCauseValidationResults = RootCauseValidation.GetRootCauseValidationResultList;
                    // Each incoming result row is stamped with the saved header's id before the
                    // rows are saved, so rows sent with a new header (Id 0) attach to the id just
                    // created. Example: a returned "Id" of "42" sets RootCauseValidationId = 42 on
                    // every row. A missing "Id" key, a non-numeric value or a null result list
                    // throws and ends in the catch with -1.
                    foreach (var item in InputRootCauseValidationResults)
                    {
                        item.RootCauseValidationId = Convert.ToInt32(keyValuePairs["Id"]);
                    }
                    // The return value of the result-row save is not inspected. The response
                    // carries the header's dictionary either way.
                    await _rootCauseValidation.AddUpdateRootCauseValidationResult(InputRootCauseValidationResults, cOrgId, cStoreLocationId, cUserId);

                }
                else
                {
                    commonDataOut.StatusCode = -1;
                    // The message is chosen by the Id sent in the request: 0 gives "Error on
                    // saving" and any other value gives "Error on updation".
                    commonDataOut.StatusMessage = RootCauseValidation.Id == 0 ? "Error on saving" : "Error on updation";
                    return commonDataOut;
                }
                // Success always sets status 1, for both an add and an edit.
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(keyValuePairs));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }


        /// <summary>
        /// Action to Save or Update the Root Cause Validation from Portal
        /// </summary>
        /// <returns>CommonDataOut class with statuscode 1 when sucess on add and 2 on edit</returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateRootCauseValidation()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidation RootCauseValidation;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidation = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidation>(body.ToString());
                }

                // Saves only the header record. Result and QA rows sent in the same body are not
                // passed on by this action.
                Dictionary<string, string> keyValuePairs = await _rootCauseValidation.AddUpdateRootCauseValidation(RootCauseValidation, cOrgId, cStoreLocationId, cUserId);
                if (keyValuePairs == null || keyValuePairs.Count == 0)
                {
                    commonDataOut.StatusCode = -1;
                    // As in the all-in-one save, Id 0 in the request selects the saving message
                    // and any other Id selects the updation message.
                    commonDataOut.StatusMessage = RootCauseValidation.Id == 0 ? "Error on saving" : "Error on updation";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // The dictionary returned by the data layer is sent back as is, so the client
                // receives whatever keys it holds, including "Id" when present.
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(keyValuePairs));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Action to Save or Update the Root Cause Validation Result
        /// </summary>
        /// <returns>CommonDataOut class with statuscode 1 when sucess on add and 2 on edit</returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateRootCauseValidationResult()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                List<RootCauseValidationResult> reportValidationResults;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    // The body here is a JSON array of result rows, all saved in one call. Unlike
                    // the all-in-one save, each row must already carry its RootCauseValidationId.
                    reportValidationResults = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RootCauseValidationResult>>(body.ToString());
                }
                Dictionary<string, string> keyValuePairs = await _rootCauseValidation.AddUpdateRootCauseValidationResult(reportValidationResults, cOrgId, cStoreLocationId, cUserId);
                // A null or empty dictionary from the save is reported as -1 "Error on saving",
                // whether the rows were new or existing.
                if (keyValuePairs == null || keyValuePairs.Count == 0)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Error on saving";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(keyValuePairs));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Action to Save or Update the Root Cause Validation QA
        /// </summary>
        /// <returns>CommonDataOut class with statuscode 1 when sucess on add and 2 on edit</returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateRootCauseValidationQA()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidationQA rootCauseValidationQA;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    rootCauseValidationQA = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidationQA>(body.ToString());
                }
                // The investigation id passed as a separate argument is read from the QA row
                // itself. A null body throws at this point and ends in the catch with -1.
                Dictionary<string, string> keyValuePairs = await _rootCauseValidation.AddUpdateRootCauseValidationQA(rootCauseValidationQA, rootCauseValidationQA.RootCauseInvestigationId, cOrgId, cStoreLocationId, cUserId);
                if (keyValuePairs == null || keyValuePairs.Count == 0)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Error on saving";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(keyValuePairs));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        //Delete
        /// <summary>
        /// Action to Delete the Root Cause Validation
        /// </summary>
        /// <returns>CommonDataOut class with statuscode 1 when sucess on Delete.</returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteRootCauseValidation()
        {
            // statusCode starts at 0, the value this action treats as a failed delete.
            int statusCode = 0;
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidation RootCauseValidation;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidation = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidation>(body.ToString());
                }

                // Only the record Id and cOrgId reach this delete; the store location is not
                // passed. A null body throws on .Id and ends in the catch with -1.
                statusCode = await _rootCauseValidation.RootCauseValidationDelete(RootCauseValidation.Id, cOrgId);
                // The data layer's return value picks the outcome: 0 becomes -1 "Error on
                // deletion", and -101 is passed through because the record is referred to
                // elsewhere. Any other value counts as success and is itself serialized into Data.
                if (statusCode == 0)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Error on deletion";
                    return commonDataOut;
                }
                else if (statusCode == -101)//referred
                {
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "Record referred can not be deleted";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(statusCode));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Action to Delete the Root Cause Validation QA Record
        /// </summary>
        /// <returns>CommonDataOut class with statuscode 1 when sucess on Delete.</returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteRootCauseQARecord()
        {
            int statusCode = 0;
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                RootCauseValidationQA RootCauseValidationQA;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RootCauseValidationQA = Newtonsoft.Json.JsonConvert.DeserializeObject<RootCauseValidationQA>(body.ToString());
                }

                // This delete is called synchronously, unlike the awaited delete in
                // DeleteRootCauseValidation, and it also takes cStoreLocationId.
                statusCode = _rootCauseValidation.DeleteRootCauseQARecord(RootCauseValidationQA.Id, cOrgId, cStoreLocationId);
                // Uses the same mapping as DeleteRootCauseValidation: 0 gives -1, -101 is passed
                // through, and any other value is returned as success in Data.
                if (statusCode == 0)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Error on deletion";
                    return commonDataOut;
                }
                else if (statusCode == -101)//referred
                {
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "Record referred can not be deleted";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(statusCode));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

    }
}
