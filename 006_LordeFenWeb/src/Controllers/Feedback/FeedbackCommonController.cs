/*
 * Serves two POST lookups for feedback setup data: feedback categories, returned as
 * FeedbackTemplate items, and feedback types. Both read the raw JSON body into a
 * FeedbackCommonSearch and query a FeedbackCommonDA built from the injected connection strings.
 * They reply with a CommonDataOut whose Data holds the JSON list passed through
 * Common.EncryptAPIData_unicode. A non-empty list gives StatusCode 1, an empty one StatusCode 0,
 * and an exception is logged and answered with StatusCode 0 and no Data.
 */
using Asp.Versioning;
using LordeFen.Core.Business.FeedbackBE;
using LordeFen.Infrastructure.Business.Feedback;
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
using System.Transactions;
using Microsoft.AspNetCore.Hosting;
using File = System.IO.File;
using LordeFen.Core;

namespace LordeFen.Web.Controllers.Feedback
{
    /// <summary>
    /// Callers need Bearer authentication, and the route tokens become FeedbackCommon and the
    /// action name.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class FeedbackCommonController : ControllerBase
    {
        /// <summary>
        /// Passed to each FeedbackCommonDA that _feedbackCommonDA creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        public IHttpContextAccessor _accessor;
        private readonly IHttpContextAccessor _context;


        public FeedbackCommonController(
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
        /// Creates a new FeedbackCommonDA on every read; each action reads it once, so no instance
        /// is shared between requests.
        /// </summary>
        public FeedbackCommonDA _feedbackCommonDA
        {
            get { return (new FeedbackCommonDA(_strConnectionString)); }
        }

        [HttpPost]
        public async Task<CommonDataOut> ListFeedbackCatogory()
        {
            try
            {
                List<FeedbackTemplate> feedback;
                FeedbackCommonSearch fBE = null;
                // The whole body is read as text first, since the search object is deserialized
                // from the complete string.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    var requestData = requestBody;
                    // Malformed JSON throws here and is answered by the catch below with Please
                    // try again.
                    fBE = JsonConvert.DeserializeObject<FeedbackCommonSearch>(requestData.ToString());
                }

                List<FeedbackTemplate> fb = await _feedbackCommonDA.ListFeedbackCatogory(fBE);
                feedback = fb;

                // With 2 categories returned, StatusCode is 1 and the message Success; with none,
                // StatusCode is 0 and No record found!!!, while the empty list is still serialized
                // into Data.
                var output = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(feedback)),
                    StatusCode = feedback.Count > 0 ? 1 : 0,
                    StatusMessage = feedback.Count > 0 ? "Success" : "No record found!!!"
                };
                return output;
            }
            catch (Exception ex)
            {
                // The exception goes only to the log, so the caller cannot tell a bad body from a
                // data-layer failure.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only when the try block threw; Data stays unset.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> ListFeedbackType()
        {
            try
            {
                List<FeedbackTypeMaster> feedbackType;
                FeedbackCommonSearch fBE = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    var requestData = requestBody;
                    // Takes the same FeedbackCommonSearch shape as the category lookup, so one
                    // request body works for both actions.
                    fBE = JsonConvert.DeserializeObject<FeedbackCommonSearch>(requestData.ToString());
                }

                List<FeedbackTypeMaster> fb = await _feedbackCommonDA.ListFeedbackType(fBE);
                feedbackType = fb;

                // A null list from the data layer would make Count throw and fall through to the
                // catch; otherwise the count alone picks StatusCode 1 or 0.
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
                // As in the category lookup, only the log sees the exception.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

    }
}
