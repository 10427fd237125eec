/*
 * Serves authenticated, versioned POST endpoints for health surveys: assigned survey lists, survey
 * intros, question lists, three kinds of reports, and saving survey answers. The constructor picks
 * the connection string from the OrgId request header, so every action in a request runs against
 * that organisation's database. Each action deserializes its own input type from the JSON body and
 * calls a freshly built HealthSurveyService. It maps the result onto a CommonDataOut that is
 * created before the try block. Success uses StatusCode 1 with encrypted JSON Data, empty lookups
 * use Library.ManualException, and exceptions use Library.ExceptionPublishing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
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

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HealthSurveyController : ControllerBase
    {
        /// <summary>
        /// Holds the per-organisation connection resolved in the constructor, not a value injected
        /// from options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// App settings passed into HealthSurveyService together with the resolved connection.
        /// </summary>
        private readonly IOptions<AppSettings> _appSetting;
        /// <summary>
        /// Runs for each request. A missing or non-numeric OrgId header makes int.Parse throw
        /// during construction, outside every action's try block, so no CommonDataOut is produced
        /// in that case.
        /// </summary>
        public HealthSurveyController(IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSetting)
        {
            _Configuration = configuration;
            _appSetting = appSetting;
            // The cast turns the header's StringValues into a string; a missing header gives null,
            // which int.Parse rejects.
            _strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }

        /// <summary>
        /// A new service is built on each read, each time with the same org-specific connection and
        /// settings.
        /// </summary>
        private HealthSurveyService _healthSurveyServiceObj
        {
            get { return new HealthSurveyService(_strConnectionString, _appSetting); }
        }

        /// <summary>
        /// This method would be used to fetch assigned survey list
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAssignedSurveyList()
        {
            // Created before the try block so the catch block can fill in StatusCode and
            // StatusMessage on the same object.
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                AssignSurveyDetailIn assignSurveyDetailIn;
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    // The body shape AssignSurveyDetailIn is also reused by
                    // GetSurveyParameterMasterList.
                    assignSurveyDetailIn = JsonConvert.DeserializeObject<AssignSurveyDetailIn>(body.ToString());
                }

                var result = await _healthSurveyServiceObj.GetAssignedSurveyList(assignSurveyDetailIn);
                // Unlike the package controllers, an empty list is treated the same as null here:
                // both return Library.ManualException and "No record found" with no Data.
                if (result == null || result.Count == 0)
                {
                    commonDataOut.StatusCode = Library.ManualException;
                    commonDataOut.StatusMessage = "No record found";
                    commonDataOut.Data = null;

                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // Data is set last, so when the method returns early or hits an exception, Data
                // stays unset.
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                commonDataOut.StatusCode = Library.ExceptionPublishing;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        /// <summary>
        /// This method would be used to fetch intro part of the survey
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthSurveyIntro()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                HealthSurveyIntroIn healthSurveyIn;
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    healthSurveyIn = JsonConvert.DeserializeObject<HealthSurveyIntroIn>(body.ToString());
                }

                // Only a null intro counts as not found; any non-null object is encrypted and
                // returned with StatusCode 1.
                HealthSurveyIntroOut healthSurveyOut = await _healthSurveyServiceObj.GetHealthSurveyIntro(healthSurveyIn);
                if (healthSurveyOut == null)
                {
                    // The not-found path sets no Data, and the default from the constructor is
                    // left in place.
                    commonDataOut.StatusCode = Library.ManualException;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;

                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(healthSurveyOut));

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                commonDataOut.StatusCode = Library.ExceptionPublishing;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        /// <summary>
        /// This method would be used to fetch survey question id and question
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetSurveyParameterMasterList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                AssignSurveyDetailIn body;
                string bodyString;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    bodyString = await reader.ReadToEndAsync();
                    // Uses the same input type as the assigned survey list; the service decides
                    // which fields it reads.
                    body = JsonConvert.DeserializeObject<AssignSurveyDetailIn>(bodyString.ToString());
                }

                List<HealthSurveyParameterMaster> healthSurveyList = await _healthSurveyServiceObj.GetSurveyParameterMasterList(body);
                // Null or empty both give "Data Not Found" with Library.ManualException.
                if (healthSurveyList == null || healthSurveyList.Count == 0)
                {
                    commonDataOut.StatusCode = Library.ManualException;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(healthSurveyList));


            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                commonDataOut.StatusCode = Library.ExceptionPublishing;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// This method would be used to fetch survey report 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthSurveyReport()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                SurveyReportIn body;
                string bodyString;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    bodyString = await reader.ReadToEndAsync();
                    body = JsonConvert.DeserializeObject<SurveyReportIn>(bodyString.ToString());
                }


                // The service supplies its own status. A null report makes the next line throw,
                // which ends in the ExceptionPublishing response.
                SurveyReportOut surveyReportOut = await _healthSurveyServiceObj.GetHealthSurveyReport(body);

                // StatusCode and StatusMessage are copied through whatever the value; only status
                // 1 also sends the encrypted report. For example, a report with status 0 returns
                // its message with no Data.
                commonDataOut.StatusCode = surveyReportOut.StatusCode;
                commonDataOut.StatusMessage = surveyReportOut.StatusMessage;
                if (surveyReportOut.StatusCode == 1)
                {
                    // The whole report object, including its own StatusCode and StatusMessage
                    // fields, is serialized into Data.
                    commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(surveyReportOut));

                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                commonDataOut.StatusCode = Library.ExceptionPublishing;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }


        /// <summary>
        /// This method would be used to fetch recommendation report 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetSurveyRecommendationReport()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                SurveyRecommendationReportIn body;
                string bodyString;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    bodyString = await reader.ReadToEndAsync();
                    body = JsonConvert.DeserializeObject<SurveyRecommendationReportIn>(bodyString.ToString());
                }


                // Same handling as GetHealthSurveyReport: the service's status is passed through,
                // and Data is sent only when that status is 1.
                SurveyRecommendationReportOut surveyReportOut = await _healthSurveyServiceObj.GetSurveyRecommendationReport(body);

                commonDataOut.StatusCode = surveyReportOut.StatusCode;
                commonDataOut.StatusMessage = surveyReportOut.StatusMessage;
                if (surveyReportOut.StatusCode == 1)
                {
                    // Any other status leaves Data unset even when the service returned content.
                    commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(surveyReportOut));

                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                commonDataOut.StatusCode = Library.ExceptionPublishing;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }


        /// <summary>
        /// This method would be used to fetch survey analysis report 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthSurveyAnalysisReport()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                SurveyAnalysisReportIn body;
                string bodyString;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    bodyString = await reader.ReadToEndAsync();
                    body = JsonConvert.DeserializeObject<SurveyAnalysisReportIn>(bodyString.ToString());
                }


                // Follows the same pattern: a null result throws on the next line and is reported
                // as ExceptionPublishing.
                SurveyAnalysisReportOut surveyReportOut = await _healthSurveyServiceObj.GetHealthSurveyAnalysisReport(body);

                commonDataOut.StatusCode = surveyReportOut.StatusCode;
                commonDataOut.StatusMessage = surveyReportOut.StatusMessage;
                // Only status 1 sends the encrypted analysis report; all other codes return the
                // service's message alone.
                if (surveyReportOut.StatusCode == 1)
                {
                    commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(surveyReportOut));

                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                commonDataOut.StatusCode = Library.ExceptionPublishing;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        #region Mobile Service

        /// <summary>
        /// This method would be used to save survey answers
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveSurveyResponseMaster()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                HealthSurveyResponseIn body;
                string bodyString;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    bodyString = await reader.ReadToEndAsync();
                    body = JsonConvert.DeserializeObject<HealthSurveyResponseIn>(bodyString.ToString());
                }
                // The save logic and its validation live in the service; this action only maps the
                // result.
                HealthSurveyResponseOut healthSurveyResponseOut = await _healthSurveyServiceObj.SaveSurveyResponseMaster(body);
                // The service result exposes its code through the StatuCode property, which
                // becomes the response StatusCode unchanged.
                commonDataOut.StatusCode = healthSurveyResponseOut.StatuCode;
                commonDataOut.StatusMessage = healthSurveyResponseOut.StatusMessage;

            }
            catch (Exception Ex)
            {
                // Logged with the full exception. The caller gets only Library.ExceptionPublishing
                // and a fixed message.
                Log.Error(Ex, Ex.Message);
                commonDataOut.StatusCode = Library.ExceptionPublishing;
                commonDataOut.StatusMessage = "Something went wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        #endregion
    }
}
