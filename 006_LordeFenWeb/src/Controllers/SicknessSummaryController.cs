/*
 * Serves bearer-authenticated POST endpoints that return sickness summary counts grouped by
 * location, by sickness, by employee, or by type. The constructor picks a connection string from
 * the request's OrgId header, and each action builds a fresh SicknessSummaryService from it. Every
 * action reads the raw request body as JSON into a SicknessSummaryIn and passes it to the service.
 * It then copies the result's status code and message into a CommonDataOut and puts the whole
 * result, serialized to JSON and passed through Common.EncryptAPIData_unicode, into Data. Any
 * exception is logged with Serilog and the partly filled CommonDataOut is still returned.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class SicknessSummaryController : ControllerBase
    {
        /// <summary>
        /// Resolved once per controller instance, so every action in one request uses the same
        /// organisation's database settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        /// <summary>
        /// The framework creates a controller per request, so the OrgId header is read afresh for
        /// each call.
        /// </summary>
        public SicknessSummaryController(IConfiguration Configuration, IHttpContextAccessor context)
        {
            _Configuration = Configuration;
            // A missing or non-numeric OrgId header makes int.Parse throw here, before any action
            // runs, so the per-action try/catch does not cover it.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }

        #region PropertyCreation
        /// <summary>
        /// Each get builds a new service over the stored connection settings; the actions below
        /// read it once each.
        /// </summary>
        SicknessSummaryService SicknessSummaryServiceClient
        {
            get
            {
                return new SicknessSummaryService(strConnectionString);
            }
        }
        #endregion
        /// <summary>
        /// This Action is to Get LocationWiseSicknessCount
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetLocationWiseSicknessCountList()
        {
            SicknessSummaryIn SicknessSummaryInObj = new SicknessSummaryIn();
            SicknessSummaryList SicknessSummaryListObj = new SicknessSummaryList();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                // The whole body is read as plain text, and disposing the reader also disposes
                // Request.Body, so the body cannot be read again later in the same action.
                string secretJson; using (var reader = new StreamReader(Request.Body)) { secretJson = await reader.ReadToEndAsync(); }
                // Newtonsoft maps the JSON fields onto SicknessSummaryIn by name; malformed JSON
                // throws and lands in the catch below.
                SicknessSummaryInObj = JsonConvert.DeserializeObject<SicknessSummaryIn>(secretJson.ToString());
                SicknessSummaryList sicknessSummaryList = await SicknessSummaryServiceClient.GetLocationWiseSicknessCountList(SicknessSummaryInObj);
                SicknessSummaryListObj = sicknessSummaryList;
                // Status fields are copied before Data is set, so if serialization or encryption
                // fails, the response carries the service's status with Data left at its default.
                // A null service result throws here instead and leaves all fields at their
                // defaults.
                CommonDataOutObj.StatusCode = SicknessSummaryListObj.StatusCode;
                CommonDataOutObj.StatusMessage = SicknessSummaryListObj.StatusMessage;
                // The full result object is serialized, including the status fields already copied
                // out, and only its encrypted string is returned in Data.
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SicknessSummaryListObj));
            }
            catch (Exception objexp)
            {
                // The exception is logged but not rethrown, so the client still gets a normal
                // response built from whatever fields were set before the failure.
                Log.Error(objexp, objexp.Message);
            }

            // This is the CommonDataOut created at the start of the method, filled only as far as
            // the try block got.
            return CommonDataOutObj;
        }
        /// <summary>
        /// This Action is to Get SicknessWiseSicknessCount
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSicknessWiseSicknessCountList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            SicknessSummaryIn SicknessSummaryInObj = new SicknessSummaryIn();
            SicknessSummaryList SicknessSummaryListObj = new SicknessSummaryList();
            try
            {
                string secretJson; using (var reader = new StreamReader(Request.Body)) { secretJson = await reader.ReadToEndAsync(); }
                SicknessSummaryInObj = JsonConvert.DeserializeObject<SicknessSummaryIn>(secretJson.ToString());
                // Follows the same read, call, copy and encrypt sequence as the location-wise
                // action; only the service method differs.
                SicknessSummaryList sicknessSummaryList = await SicknessSummaryServiceClient.GetSicknessWiseSicknessCountList(SicknessSummaryInObj);
                SicknessSummaryListObj = sicknessSummaryList;
                CommonDataOutObj.StatusCode = SicknessSummaryListObj.StatusCode;
                CommonDataOutObj.StatusMessage = SicknessSummaryListObj.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SicknessSummaryListObj));
            }
            catch (Exception objexp)
            {
                Log.Error(objexp, objexp.Message);
            }

            return CommonDataOutObj;
        }
        /// <summary>
        /// This Action is to Get EmployeeWiseSicknessCount
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeWiseSicknessCountList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            SicknessSummaryIn SicknessSummaryInObj = new SicknessSummaryIn();
            SicknessSummaryList SicknessSummaryListObj = new SicknessSummaryList();
            try
            {
                string secretJson; using (var reader = new StreamReader(Request.Body)) { secretJson = await reader.ReadToEndAsync(); }
                SicknessSummaryInObj = JsonConvert.DeserializeObject<SicknessSummaryIn>(secretJson.ToString());
                // Same pipeline again, grouped per employee by the service.
                SicknessSummaryList sicknessSummaryList = await SicknessSummaryServiceClient.GetEmployeeWiseSicknessCountList(SicknessSummaryInObj);
                SicknessSummaryListObj = sicknessSummaryList;
                CommonDataOutObj.StatusCode = SicknessSummaryListObj.StatusCode;
                CommonDataOutObj.StatusMessage = SicknessSummaryListObj.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SicknessSummaryListObj));
            }
            catch (Exception objexp)
            {
                Log.Error(objexp, objexp.Message);
            }

            return CommonDataOutObj;
        }
        /// <summary>
        /// This Action is to Get SicknessSummaryCountListTypeWise
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSicknessSummaryCountListTypeWise()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            ExaminationSummaryTypeWiseOut ExaminationSummaryTypeWiseOutObj = new ExaminationSummaryTypeWiseOut();
            SicknessSummaryIn SicknessSummaryInObj = new SicknessSummaryIn();
            try
            {
                string secretJson; using (var reader = new StreamReader(Request.Body)) { secretJson = await reader.ReadToEndAsync(); }
                SicknessSummaryInObj = JsonConvert.DeserializeObject<SicknessSummaryIn>(secretJson.ToString());
                // The action name says SicknessSummary, but it calls the service's
                // GetLocationWiseSicknessCountListTypeWise, and the result type is
                // ExaminationSummaryTypeWiseOut rather than SicknessSummaryList.
                ExaminationSummaryTypeWiseOut ExaminationSummaryTypeWiseOut = await SicknessSummaryServiceClient.GetLocationWiseSicknessCountListTypeWise(SicknessSummaryInObj);
                ExaminationSummaryTypeWiseOutObj = ExaminationSummaryTypeWiseOut;
                CommonDataOutObj.StatusCode = ExaminationSummaryTypeWiseOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = ExaminationSummaryTypeWiseOutObj.StatusMessage;
                // The type-wise result is encrypted the same way as the list results, so callers
                // decode Data identically for all four actions.
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationSummaryTypeWiseOutObj));
            }
            catch (Exception objexp)
            {
                // As in the other actions, failures are only logged, and the status fields show
                // whether any data was produced.
                Log.Error(objexp, objexp.Message);
            }

            return CommonDataOutObj;
        }
    }
}
