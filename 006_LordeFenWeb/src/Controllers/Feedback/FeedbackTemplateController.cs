/*
 * Exposes feedback-template operations as versioned, bearer-authenticated POST actions under the
 * DecryptAPIRequest attribute. Every action follows the same pipeline: read the raw request body
 * as text, deserialize it with Newtonsoft.Json into a search or entity object, pass that to one
 * FeedbackTemplateDA call, then serialize the result to JSON and pass it through
 * Common.EncryptAPIData_unicode into CommonDataOut.Data. StatusCode is 1 when the result is a
 * positive number, a non-empty list or an object with a positive id, and 0 otherwise. Any
 * exception, including malformed JSON, is logged through Serilog and answered with StatusCode 0
 * and "Please try again".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Business.FeedbackBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Feedback;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers.Feedback
{
    /// <summary>
    /// With the [controller] and [action] tokens, each method is reached by its own name, e.g. a
    /// POST to api/v1/FeedbackTemplate/ListFeedbackTemplate for ListFeedbackTemplate.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest]
    public class FeedbackTemplateController : ControllerBase
    {
        /// <summary>
        /// Source of the settings that _feedbackTemplateDA is built from.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment _webHostEnvironment;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        public IHttpContextAccessor _accessor;
        private readonly IHttpContextAccessor _context;

        /// <summary>
        /// Stores the injected services in fields; the same IHttpContextAccessor type is requested
        /// twice and kept as both _context and _accessor.
        /// </summary>
        public FeedbackTemplateController(IOptions<ConnectionStrings> strConnectionString, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IHttpContextAccessor accessor, Microsoft.Extensions.Configuration.IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
            _context = context;
            _accessor = accessor;
        }

        /// <summary>
        /// Expression-bodied property, so every read creates a new FeedbackTemplateDA; each action
        /// reads it once, giving one instance per request.
        /// </summary>
        public FeedbackTemplateDA _feedbackTemplateDA => new FeedbackTemplateDA(_strConnectionString);

        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateFeedbackTemplate()
        {
            // Assigned on both the success and the exception path, so the value returned at the
            // end is always set.
            CommonDataOut? objOutput;
            string strReturn = string.Empty;
            try
            {
                int idTemplate = 0;
                FeedbackTemplate? objFeedbackTemplate = null;
                // Disposing the reader also closes Request.Body, so the body can be read only once
                // per action.
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    // An empty body or the literal null yields a null object, which is handed to
                    // the data layer as is; invalid JSON throws and ends in the catch block.
                    objFeedbackTemplate = Newtonsoft.Json.JsonConvert.DeserializeObject<LordeFen.Core.Business.FeedbackBE.FeedbackTemplate>(contents.ToString());
                }
                // The returned integer is taken as the saved template's id; any value of 0 or
                // below is treated as failure.
                int addUpdateResult = await _feedbackTemplateDA.AddOrUpdateFeedbackTemplate(objFeedbackTemplate);
                idTemplate = addUpdateResult;
                // A result of 42 gives Data as the encrypted text "42", StatusCode 1 and "Record
                // saved successfully"; a result of 0 still sends the encrypted "0" but with
                // StatusCode 0.
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(idTemplate)),
                    StatusCode = idTemplate > 0 ? 1 : 0,
                    StatusMessage = idTemplate > 0 ? "Record saved successfully" : "Couldn't save record"
                };
            }
            catch (Exception ex)
            {
                // The full exception goes to the log while the client gets only a generic message;
                // Data is not set in this reply.
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> ListFeedbackTemplate()
        {
            CommonDataOut? objOutput;
            try
            {
                // The search criteria come in a FeedbackTemplateSearch, the same type
                // GetFeedbackTemplate accepts.
                List<FeedbackTemplate> lstFeedbackTemplate;
                FeedbackTemplateSearch? objTempSearch = null;
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    objTempSearch = JsonConvert.DeserializeObject<FeedbackTemplateSearch>(contents.ToString());
                }
                // A null list from the data layer would throw at the Count checks below and be
                // answered by the catch block, not by "No record found!!!".
                var source = await _feedbackTemplateDA.ListFeedbackTemplate(objTempSearch);
                lstFeedbackTemplate = source;
                // An empty list is still serialized and encrypted, so Data carries "[]" alongside
                // StatusCode 0.
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstFeedbackTemplate)),
                    StatusCode = lstFeedbackTemplate.Count > 0 ? 1 : 0,
                    StatusMessage = lstFeedbackTemplate.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetFeedbackTemplate()
        {
            CommonDataOut? objOutput;
            try
            {
                FeedbackTemplate objFeedbackTemplate;
                FeedbackTemplateSearch? objSearch = null;
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    objSearch = JsonConvert.DeserializeObject<FeedbackTemplateSearch>(contents.ToString());
                }
                // Unlike the list actions, a null result is handled without an exception.
                var source = await _feedbackTemplateDA.GetFeedbackTemplate(objSearch);
                objFeedbackTemplate = source;
                // The null-conditional and explicit null checks make a null template and a
                // template with Id 0 both give StatusCode 0, with Data holding the encrypted
                // "null" or the zero-id object.
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objFeedbackTemplate)),
                    StatusCode = (objFeedbackTemplate?.Id ?? 0) > 0 ? 1 : 0,
                    StatusMessage = objFeedbackTemplate != null && objFeedbackTemplate.Id > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateFeedbackTemplateQuestion()
        {
            CommonDataOut? objOutput;
            try
            {
                int idTemplate = 0;
                List<FeedbackTemplateQuestion>? lstQuestion = null;
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    // The body must be a JSON array of questions, so all of them reach the data
                    // layer in one call.
                    lstQuestion = Newtonsoft.Json.JsonConvert.DeserializeObject<List<LordeFen.Core.Business.FeedbackBE.FeedbackTemplateQuestion>>(contents.ToString());
                }
                // The integer result goes into a variable named idTemplate; only its sign matters
                // for the status.
                int addUpdateResult = await _feedbackTemplateDA.AddOrUpdateFeedbackTemplateQuestions(lstQuestion);
                idTemplate = addUpdateResult;
                // A result of 0 here reports "No record found!!!", not a save failure message.
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(idTemplate)),
                    StatusCode = idTemplate > 0 ? 1 : 0,
                    StatusMessage = idTemplate > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> ListFeedbackTemplateQuestions()
        {
            CommonDataOut? objOutput;
            try
            {
                List<FeedbackTemplateQuestion> lstQuestions;
                FeedbackCommonSearch? objSearch = null;
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    // Questions are looked up with FeedbackCommonSearch, the type also used by
                    // both delete actions.
                    objSearch = JsonConvert.DeserializeObject<FeedbackCommonSearch>(contents.ToString());
                }
                // A null list throws at Count and reaches the catch block, as in
                // ListFeedbackTemplate.
                var source = await _feedbackTemplateDA.ListFeedbackTemplateQuestions(objSearch);
                lstQuestions = source;
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstQuestions)),
                    StatusCode = lstQuestions.Count > 0 ? 1 : 0,
                    StatusMessage = lstQuestions.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteFeedbackTemplate()
        {
            CommonDataOut? objOutput;
            try
            {
                int idDelete = 0;
                FeedbackCommonSearch? objSearch = null;
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    objSearch = JsonConvert.DeserializeObject<FeedbackCommonSearch>(contents.ToString());
                }
                // A positive return counts as a successful delete; 0 or less reports "Couldn't
                // delete record.".
                int deleteResult = await _feedbackTemplateDA.DeleteFeedbackTemplate(objSearch);
                idDelete = deleteResult;
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(idDelete)),
                    StatusCode = idDelete > 0 ? 1 : 0,
                    StatusMessage = idDelete > 0 ? "Record deleted successfully." : "Couldn't delete record."
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteFeedbackTemplateQuestion()
        {
            CommonDataOut? objOutput;
            try
            {
                int idDelete = 0;
                FeedbackCommonSearch? objSearch = null;
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    objSearch = JsonConvert.DeserializeObject<FeedbackCommonSearch>(contents.ToString());
                }
                // Same contract as DeleteFeedbackTemplate but for a single question, with the same
                // FeedbackCommonSearch input.
                int deleteResult = await _feedbackTemplateDA.DeleteFeedbackTemplateQuestion(objSearch);
                idDelete = deleteResult;
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(idDelete)),
                    StatusCode = idDelete > 0 ? 1 : 0,
                    StatusMessage = idDelete > 0 ? "Record deleted successfully." : "Couldn't delete record."
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAllDetailForFeedbackTemplate()
        {
            CommonDataOut? objOutput;
            try
            {
                FeedbackAllDetail objFeedbackAllDetail;
                FeedbackAllDetailSearch? objSearch = null;
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    // FeedbackAllDetailSearch is also the input type for
                    // IsFeedbackTemplateAlreadyUsed.
                    objSearch = JsonConvert.DeserializeObject<FeedbackAllDetailSearch>(contents.ToString());
                }
                var source = await _feedbackTemplateDA.GetAllDetailForFeedbackTemplate(objSearch);
                objFeedbackAllDetail = source;
                // Success depends on FeedbackTemplateId rather than Id; a null detail or an id of
                // 0 gives StatusCode 0.
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objFeedbackAllDetail)),
                    StatusCode = (objFeedbackAllDetail?.FeedbackTemplateId ?? 0) > 0 ? 1 : 0,
                    StatusMessage = objFeedbackAllDetail != null && objFeedbackAllDetail.FeedbackTemplateId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> IsFeedbackTemplateAlreadyUsed()
        {
            CommonDataOut? objOutput;
            try
            {
                FeedbackAllDetailSearch? objSearch = null;
                // The starting value of 1 is always overwritten by the data-layer result before it
                // is read.
                int countTemplate = 1;
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    objSearch = JsonConvert.DeserializeObject<FeedbackAllDetailSearch>(contents.ToString());
                }
                int countTemplate2 = await _feedbackTemplateDA.IsFeedbackTemplateAlreadyUsed(objSearch);
                countTemplate = countTemplate2;
                // StatusCode mirrors the count: a count of 3 gives StatusCode 1 and "Success",
                // while 0 gives StatusCode 0 and "No record found!!!"; the count itself is
                // returned encrypted either way.
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(countTemplate)),
                    StatusCode = countTemplate > 0 ? 1 : 0,
                    StatusMessage = countTemplate > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeFeedbackDashboard()
        {
            CommonDataOut? objOutput;
            try
            {
                FeedbackDashboardCountSearch? objSearch = null;
                // The empty list is replaced by the data-layer result, so it does not protect the
                // Count checks from a null return.
                List<EmployeeFeedbackDashboardCount> lstEmployeeCount = new List<EmployeeFeedbackDashboardCount>();
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    objSearch = JsonConvert.DeserializeObject<FeedbackDashboardCountSearch>(contents.ToString());
                }
                // Employee and admin dashboards share FeedbackDashboardCountSearch as input but
                // return different count types.
                var source = await _feedbackTemplateDA.GetEmployeeFeedbackDashboardCount(objSearch);
                lstEmployeeCount = source;
                // Each EmployeeFeedbackDashboardCount row is serialized as a whole; StatusCode 1
                // only needs at least one row.
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstEmployeeCount)),
                    StatusCode = lstEmployeeCount.Count > 0 ? 1 : 0,
                    StatusMessage = lstEmployeeCount.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetFeedbackCountAdminDashboard()
        {
            CommonDataOut? objOutput;
            try
            {
                FeedbackDashboardCountSearch? objSearch = null;
                List<AdminFeedbackDashboardCount> lstAdminCount = new List<AdminFeedbackDashboardCount>();
                using (var sr = new StreamReader(Request.Body))
                {
                    var contents = await sr.ReadToEndAsync();
                    objSearch = JsonConvert.DeserializeObject<FeedbackDashboardCountSearch>(contents.ToString());
                }
                // Admin counterpart of GetEmployeeFeedbackDashboard, returning
                // AdminFeedbackDashboardCount rows.
                var source = await _feedbackTemplateDA.GetFeedbackCountAdminDashboard(objSearch);
                lstAdminCount = source;
                // As with the other lists, an empty result still carries the encrypted "[]" in
                // Data.
                objOutput = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstAdminCount)),
                    StatusCode = lstAdminCount.Count > 0 ? 1 : 0,
                    StatusMessage = lstAdminCount.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Errors in reading, decrypting, deserializing or counting all end here with the
                // same generic reply.
                objOutput = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objOutput;
        }
    }
}
