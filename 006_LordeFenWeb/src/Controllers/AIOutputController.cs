/*
 * Exposes AI-related examination endpoints: getting an AI suggestion for examination data,
 * fetching stored suggestion responses, counting an employee's examination records and counting
 * LLM configuration records for a reference id. Connection strings, the HTTP context and
 * configuration go to CommonBaseController, and its _strConnectionString builds the data-access
 * objects. There is one ExaminationAIDB per controller instance, made in the constructor, and a
 * new LLMConfigurationDB on each property read. Every action reads the raw JSON body, deserializes
 * a request type, calls the data layer and returns the result JSON-serialized and encrypted in a
 * CommonDataOut. Exceptions are logged and answered with StatusCode 0 and a fixed failure message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Microsoft.IdentityModel.JsonWebTokens;
using Newtonsoft.Json;
using LordeFen.Core.Business.AIBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using System;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes follow api/v{version}/AIOutput/{method name}, and only Bearer-authenticated callers
    /// reach the actions.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    public class AIOutputController : CommonBaseController
    {
        #region --- Version 1 ---
        public IWebHostEnvironment _env;
        public ExaminationAIDB ExaminationAIDBObj;
        public IConfiguration _configuration { get; }

        /// <summary>
        /// The base constructor runs before this body, so the ExaminationAIDB built here sees
        /// whatever the base stored in _strConnectionString.
        /// </summary>
        public AIOutputController(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration) : base(strConnectionString, context, Configuration)
        {
            #region --- Initialization ---
            _env = webHostEnvironment;
            _configuration = Configuration;
            // Built once and reused by every examination AI action in this controller instance,
            // unlike the per-read LLMConfigurationDB below.
            ExaminationAIDBObj = new ExaminationAIDB(_strConnectionString, _configuration);
            #endregion
        }

        #region Object_Initialization
        private clConn clConnObj => new(_strConnectionString);

        /// <summary>
        /// Each read creates a new LLMConfigurationDB from the base connection strings.
        /// </summary>
        public LLMConfigurationDB DataAccessObjectLLMConfiguration => new(_strConnectionString);

        #region LLM
        /// <summary>
        /// Get AI summary suggestions for examination data.
        /// </summary>
        /// <returns>CommonDataOut containing the AI output encrypted as API data.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAiSuggestionForExaminationData()
        {
            CommonDataOut dataOut;
            try
            {
                string strJson;
                // Disposing the reader also disposes Request.Body, so the body is read once per
                // action.
                using (var sr = new System.IO.StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();
                // An empty body deserializes to null, which is passed to the data layer unchanged.
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<ExaminationAiSuggestionRequest>(strJson);
                var obj1 = await ExaminationAIDBObj.GetAiSuggestionForExaminationData(obj);
                // The rate-limit check must come first. A rate-limited result carries its text in
                // ErrorMessage, which would also trip the next check, and this order keeps it as
                // StatusCode 429 instead of 0.
                if (obj1?.IsRateLimited == true)
                    return new CommonDataOut
                    {
                        StatusCode = 429,
                        StatusMessage = obj1.ErrorMessage
                    };

                // A non-blank ErrorMessage turns the reply into StatusCode 0 with that text and no
                // Data. When obj1 is null, both this check and the one above are skipped, because
                // obj1?. yields null and IsNullOrWhiteSpace(null) is true.
                if (!string.IsNullOrWhiteSpace(obj1?.ErrorMessage))
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = obj1.ErrorMessage
                    };

                // Only a non-null result without an error reaches here; a null obj1 gives
                // StatusCode 0 and No record found!!!.
                dataOut = new CommonDataOut()
                {
                    Data = obj1 != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(obj1)) : null,
                    StatusCode = obj1 != null ? 1 : 0,
                    StatusMessage = obj1 != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return dataOut;
        }

        /// <summary>
        /// Fetch generated AI suggestion responses for an examination employee or latest saved AI suggestion state.
        /// </summary>
        /// <returns>CommonDataOut containing AI suggestion response rows encrypted as API data.</returns>
        [HttpPost]
        public async Task<CommonDataOut> FetchExaminationAiSuggestionResponses()
        {
            CommonDataOut dataOut;
            try
            {
                string strJson;
                using (var sr = new System.IO.StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                FetchExaminationAiSuggestionRequest filter = JsonConvert.DeserializeObject<FetchExaminationAiSuggestionRequest>(strJson.ToString());
                // A null filter from an empty body is passed to the data layer unchanged.
                var list = await ExaminationAIDBObj.FetchExaminationAiSuggestionResponses(filter);
                // Success needs at least one row, so a null list and an empty list both give
                // StatusCode 0 with no Data.
                dataOut = new CommonDataOut()
                {
                    Data = list != null && list.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list != null && list.Count > 0 ? 1 : 0,
                    StatusMessage = list != null && list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return dataOut;
        }

        /// <summary>
        /// Get examination record count for a specific patient.
        /// </summary>
        /// <returns>CommonDataOut containing the examination count encrypted as API data.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationCountForEmployee()
        {
            CommonDataOut dataOut;
            try
            {
                string strJson;
                using (var sr = new System.IO.StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                ExaminationRecordSearch filter = Newtonsoft.Json.JsonConvert.DeserializeObject<ExaminationRecordSearch>(strJson.ToString());
                // A count of 0 or less counts as no records, while a count of 3 is sent as the
                // encrypted JSON text 3.
                int obj = await ExaminationAIDBObj.GetExaminationCountForEmployee(filter);

                dataOut = new CommonDataOut()
                {
                    Data = obj > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(obj)) : null,
                    StatusCode = obj > 0 ? 1 : 0,
                    StatusMessage = obj > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Only the log keeps the exception detail; the caller sees the fixed message.
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return dataOut;
        }

        /// <summary>
        /// Gets the count of LLM configuration records based on LLMReferenceId.
        /// </summary>
        /// <returns>
        /// Returns CommonDataOut with count in Data (encrypted) if records exist.
        /// StatusCode = 1 when count > 0, otherwise 0.
        /// Returns error response on failure.
        /// </returns>
        [HttpPost]
        public async Task<CommonDataOut> GetLLMConfigurationCount()
        {
            CommonDataOut dataOut; // Response container

            try
            {
                // ---------------------------------------------
                // 1. Read request body
                // ---------------------------------------------
                string strJson; // Raw JSON request

                // If the body is empty, the filter deserialized next is null and the
                // LLMReferenceId read below throws. The catch then turns this into the fixed
                // failure message, so a count of 2 gives StatusCode 1 with encrypted text 2 only
                // for a real filter.
                using (var sr = new System.IO.StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                // Deserialize to filter object
                LLMConfigurationSearch filter =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<LLMConfigurationSearch>(strJson.ToString());


                // ---------------------------------------------
                // 2. Fetch LLM configuration count
                // ---------------------------------------------

                // Call DB layer using LLMReferenceId
                int obj = await DataAccessObjectLLMConfiguration.LLMConfigurationCount(
                              filter.LLMReferenceId);


                // ---------------------------------------------
                // 3. Prepare response
                // ---------------------------------------------

                dataOut = new CommonDataOut()
                {
                    Data =
                        obj > 0
                        ? Common.EncryptAPIData_unicode(
                            Newtonsoft.Json.JsonConvert.SerializeObject(obj))
                        : null,

                    StatusCode = obj > 0 ? 1 : 0,      // Success if count > 0

                    StatusMessage =
                        obj > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // ---------------------------------------------
                // 4. Exception handling
                // ---------------------------------------------

                // Log the error
                Serilog.Log.Error(ex, ex.Message);

                // Send error response
                dataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage =
                        "Request failure, please contact to system administrator."
                };
            }

            return dataOut; // Final response
        }
        #endregion

        #endregion

        #endregion
    }
}
