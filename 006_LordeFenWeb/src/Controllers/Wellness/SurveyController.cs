/*
 * Serves two Bearer-protected POST endpoints for wellness surveys: one lists the surveys assigned
 * for the criteria in the request body, and the other records a survey assignment. Both read the
 * whole body as JSON, deserialize it and call SurveyDA. Each returns a CommonDataOut whose Data is
 * the serialized result passed through Common.EncryptAPIData_unicode. The listing action reports
 * separate negative codes for "no data" and "failure", while the assignment action uses the 1 and
 * 0 scheme of the program list endpoints.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using static LordeFen.Core.Business.WellnessBE.ProgramBE.Survey;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.Wellness
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class SurveyController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        public SurveyController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }
        /// <summary>
        /// A new SurveyDA is built on every property access from the injected connection strings,
        /// environment and configuration.
        /// </summary>
        public SurveyDA _surveyDA
        {
            get { return new SurveyDA(_strConnectionString, _webHostEnvironment, _configuration); }
        }
        public ProgramMasterDA _programMasterDA
        {
            get { return new ProgramMasterDA(_strConnectionString, _webHostEnvironment, _configuration); }
        }
        [HttpPost]
        public async Task<CommonDataOut> GetAssignedSurveyWellnessList()
        {
            // The result object is created up front so the catch block can fill the same instance,
            // and the single return at the end covers both success and failure.
            var commonDataOut = new CommonDataOut();
            try
            {
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                AssignSurveyDetailInWellness assignSurveyDetailInput = JsonConvert.DeserializeObject<AssignSurveyDetailInWellness>(data.ToString());
                var assignSurveyDetails = await _surveyDA.GetAssignedSurveyList(assignSurveyDetailInput);

                // A null list and an empty list both return early with StatusCode -103 and Data
                // set to null, so nothing is serialized for them.
                if (assignSurveyDetails == null || assignSurveyDetails.Count == 0)            
                {
                    commonDataOut.StatusCode = -103;
                    commonDataOut.StatusMessage = "No record found";
                    commonDataOut.Data = null;
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(assignSurveyDetails));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failures use -101 and leave Data as the new object had it, which keeps them
                // apart from the -103 no-record case.
                commonDataOut.StatusCode = -101;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }


        [HttpPost]
        public async Task<CommonDataOut> AssignSurveyDetail()
        {
            CommonDataOut oCommonDataOut;
            long retValue = 0;
            try
            {
                ProgramMaster input = null;
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                    // The body is read as a ProgramMaster, and AssignSurveyDetail returns a long;
                    // StatusCode is 1 for any returned value, and the message shows "Success" only
                    // when that value is above zero.
                    input = JsonConvert.DeserializeObject<ProgramMaster>(data);
                }
                var EmployeeList = await _surveyDA.AssignSurveyDetail(input);
                retValue = EmployeeList;
                oCommonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(retValue)),
                    StatusCode = 1,
                    StatusMessage = (retValue > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return oCommonDataOut;
        }
    }
}
