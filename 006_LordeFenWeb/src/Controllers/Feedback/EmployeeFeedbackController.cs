/*
 * Exposes four POST actions for employee feedback: adding a feedback record, listing feedback,
 * listing feedback questions, and saving a batch of answers. Each action reads the whole request
 * body as JSON text, deserializes it into a request type with Newtonsoft.Json, and hands it to a
 * freshly built EmployeeFeedbackDA. The result is then wrapped in a CommonDataOut whose Data holds
 * the serialized result passed through Common.EncryptAPIData_unicode. StatusCode is 1 for a
 * positive count or a non-empty list and 0 otherwise, and any exception is logged and answered
 * with a StatusCode 0 reply.
 */
using Asp.Versioning;
using LordeFen.Core.Business.FeedbackBE;
using LordeFen.Infrastructure.Business.Feedback;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Controllers.Feedback
{
    /// <summary>
    /// Every action needs a Bearer-authenticated caller, and the [controller] and [action] route
    /// tokens become EmployeeFeedback and the method name.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EmployeeFeedbackController : ControllerBase
    {
        /// <summary>
        /// Kept so that each read of _employeeFeedbackDA can build a data-access object bound to
        /// these connection strings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        public IHttpContextAccessor _accessor;
        private readonly IHttpContextAccessor _context;


        public EmployeeFeedbackController(
        IOptions<ConnectionStrings> strConnectionString,
        IWebHostEnvironment webHostEnvironment,
        IHttpContextAccessor context,
        IHttpContextAccessor accessor,
        IConfiguration configuration, IOptions<AppSettings> appSettingsProperties
        )
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
            _context = context;
            _accessor = accessor;

        }

        /// <summary>
        /// Builds a new EmployeeFeedbackDA on every read instead of caching one, so each action,
        /// which reads it once, works with its own instance.
        /// </summary>
        public EmployeeFeedbackDA _employeeFeedbackDA
        {
            get { return (new EmployeeFeedbackDA(_strConnectionString)); }
        }

        [HttpPost]
        public async Task<CommonDataOut> AddEmployeeFeedback()
        {
            try
            {
                int returnCode = 0;
                EmployeeFeedback fBE = null;
                // The body is read in full as a string before deserializing, and the using block
                // disposes the reader once the text is in hand.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    var requestData = requestBody;
                    // The JSON must match EmployeeFeedback's shape; malformed JSON makes
                    // Newtonsoft.Json throw here, which ends in the generic Please try again
                    // reply.
                    fBE = JsonConvert.DeserializeObject<EmployeeFeedback>(requestData.ToString());
                }

                // The deserialized object goes to the data layer as is, with no checks in this
                // action.
                int v = await _employeeFeedbackDA.AddEmployeeFeedback(fBE);
                returnCode = v;


                // The data layer's integer decides the reply, e.g. a return of 1 gives StatusCode
                // 1 and Record saved successfully, while 0 or -1 gives StatusCode 0 and Couldn't
                // save record; the number itself is still serialized into Data.
                var output = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnCode)),
                    StatusCode = returnCode > 0 ? 1 : 0,
                    StatusMessage = returnCode > 0 ? "Record saved successfully" : "Couldn't save record"
                };
                return output;
            }
            catch (Exception ex)
            {
                // Only the log receives the exception details; the caller gets the fixed message
                // below.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, so Data is left unset in this reply.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> ListEmployeeFeedback()
        {
            try
            {
                List<EmployeeFeedbackResponse> feedbackType;
                EmployeeFeedbackSearch fBE = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    var requestData = requestBody;
                    fBE = JsonConvert.DeserializeObject<EmployeeFeedbackSearch>(requestData.ToString());
                }

                // Results come from the data layer's ListFeedbackTemplate method, given the search
                // object unchanged.
                List<EmployeeFeedbackResponse> fb = await _employeeFeedbackDA.ListFeedbackTemplate(fBE);
                feedbackType = fb;

                // An empty list is still serialized into Data, with StatusCode 0 and No record
                // found!!!; a null list would make Count throw and fall into the catch.
                var output = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(feedbackType)),
                    StatusCode = feedbackType.Count > 0 ? 1 : 0,
                    StatusMessage = feedbackType.Count > 0 ? "Success" : "No record found!!!"
                };
                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> ListEmployeeFeedbackQuestion()
        {
            try
            {
                List<EmployeeFeedbackQuestionList> feedbackQue;
                EmployeeFeedbackQuestionSearch fBE = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    var requestData = requestBody;
                    fBE = JsonConvert.DeserializeObject<EmployeeFeedbackQuestionSearch>(requestData.ToString());
                }

                // The question search object goes to the data layer unchanged, and the list it
                // returns drives the reply below.
                List<EmployeeFeedbackQuestionList> fbQue = await _employeeFeedbackDA.ListEmployeeFeedbackQuestion(fBE);
                feedbackQue = fbQue;

                // Same rule as the listing above: Count above 0 gives StatusCode 1 and Success, an
                // empty list StatusCode 0.
                var output = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(feedbackQue)),
                    StatusCode = feedbackQue.Count > 0 ? 1 : 0,
                    StatusMessage = feedbackQue.Count > 0 ? "Success" : "No record found!!!"
                };
                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateFeedbackAnswer()
        {
            try
            {
                int returnCode = 0;
                List<EmployeeFeedbackAnswer> fBE = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    var requestData = requestBody;
                    // The body must be a JSON array; each element becomes one
                    // EmployeeFeedbackAnswer and the whole list reaches the data layer in a single
                    // call.
                    fBE = JsonConvert.DeserializeObject<List<EmployeeFeedbackAnswer>>(requestData.ToString());
                }

                int v = await _employeeFeedbackDA.AddOrUpdateFeedbackAnswer(fBE);
                returnCode = v;


                // A positive return, e.g. 3, gives StatusCode 1 and Success; 0 or below gives
                // StatusCode 0 with No record found!!!.
                var output = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnCode)),
                    StatusCode = returnCode > 0 ? 1 : 0,
                    StatusMessage = returnCode > 0 ? "Success" : "No record found!!!"
                };
                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, such as a JSON object sent where the array above is
            // required.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
