/*
 * Serves survey-assignment lookups to the client over three POST actions, each talking to a fresh
 * AssignSurveyMasterDB and packing the outcome into a CommonDataOut. Results are turned into text
 * before being passed through Common.EncryptAPIData_unicode and placed in Data: JSON for the two
 * lists, and the raw string for the single dropdown. Status codes follow one scheme across the
 * actions: 1 for success, -103 when nothing came back, -102 for a missing body and -101 when an
 * exception was caught and logged.
 */
using Asp.Versioning;
using JsonConvertAlias = Newtonsoft.Json.JsonConvert;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers.Wellness
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest()]
    public class AssignSurveyMasterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        private readonly IOptions<AppSettings> appSettings;

        public AssignSurveyMasterController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            this._strConnectionString = strConnectionString;
            this.appSettings = appSettingsProperties;
            this._webHostEnvironment = webHostEnvironment;
            this._configuration = configuration;
        }
        /// <summary>
        /// Expression-bodied, so every read constructs a new AssignSurveyMasterDB from the stored
        /// options and configuration; no database object is kept between calls.
        /// </summary>
        public AssignSurveyMasterDB _surveyDA => new AssignSurveyMasterDB(_strConnectionString, _configuration, appSettings);

        [HttpPost]
        public async Task<CommonDataOut> GetAssignSurveyDropdownList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
           try
            {

                var populationListOut = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
                // This action takes no request input; the argument 1 is fixed for every call.
                var output = await _surveyDA.GetAssignSurveyDropdownList(1);
                populationListOut = output;

                // A null list and an empty list are treated alike: status -103 with Data cleared,
                // returned before anything is serialized or encrypted.
                if (populationListOut == null || populationListOut.Count == 0)
                {
                    commonDataOut.StatusCode = -103;
                    commonDataOut.StatusMessage = "No record found";
                    commonDataOut.Data = null;
                    return commonDataOut;
                }

                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // The list is serialized to JSON first and the JSON text is then encrypted, so the
                // client receives one encrypted string rather than a JSON array.
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(populationListOut));
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into status -101; Data is not touched here, so
                // it keeps whatever value the new CommonDataOut started with.
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -101;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
           return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAssignSurveyMasterList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                using StreamReader reader = new StreamReader(this.Request.Body);
                string request = await reader.ReadToEndAsync();
                var input = request;
                AssignSurveyMaster assignSurveyIn = JsonConvertAlias.DeserializeObject<AssignSurveyMaster>(input.ToString());

                var output = await _surveyDA.GetAssignSurveyMasterList(assignSurveyIn);

                var populationListOut = output;

                // Same empty-result rule as the dropdown list: null or zero items give -103 and no
                // Data.
                if (populationListOut == null || populationListOut.Count == 0)
                {
                    commonDataOut.StatusCode = -103;
                    commonDataOut.StatusMessage = "No record found";
                    commonDataOut.Data = null;
                    return commonDataOut;
                }

                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(populationListOut));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -101;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAssignSurveyDropdown([FromBody] AssignSurveyMaster assignSurveyIn)
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                // This action uses [FromBody] binding instead of reading the stream, so a missing
                // body is caught here with -102 before any database call.
                if (assignSurveyIn == null)
                {
                    commonDataOut.StatusCode = -102;
                    commonDataOut.StatusMessage = "Invalid request";
                    return commonDataOut;
                }

                // The data layer already returns text, so it is encrypted as it stands without
                // JSON serialization; null or empty text maps to -103.
                string output = await _surveyDA.GetAssignSurveyDropdown(assignSurveyIn.HealthSurveyId, assignSurveyIn.SurveyTypeId);

                if (string.IsNullOrEmpty(output))
                {
                    commonDataOut.StatusCode = -103;
                    commonDataOut.StatusMessage = "No record found";
                    return commonDataOut;
                }

                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Common.EncryptAPIData_unicode(output);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -101;
                commonDataOut.StatusMessage = "Something went wrong, Please contact administrator";
            }
            return commonDataOut;
        }
    }
}
