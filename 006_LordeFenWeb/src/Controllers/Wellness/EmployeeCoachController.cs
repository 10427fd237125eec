/*
 * Serves three POST actions for coach-facing employee data: an employee list, one employee's
 * program and score details, and program adherence rows. Each action deserializes the raw JSON
 * body into a request object and queries a fresh EmployeeCoachDA built from the connection string
 * options. It returns a CommonDataOut whose Data is the serialized result passed through
 * Common.EncryptAPIData_unicode. Failures are logged with Log.Error alone, without a Method_Name
 * property, and answered with StatusCode 0 and a retry message.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Wellness;
using System.IO;
using Newtonsoft.Json;
using Serilog;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;

namespace LordeFen.Web.Controllers.Wellness
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EmployeeCoachController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;

        public EmployeeCoachController(
            IOptions<ConnectionStrings> strConnectionString, 
            IWebHostEnvironment webHostEnvironment, 
            IHttpContextAccessor context, 
            IConfiguration configuration, 
            IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;

            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }
        /// <summary>
        /// A new EmployeeCoachDA is built on every property read; nothing is cached across calls.
        /// </summary>
        public EmployeeCoachDA _employeeCoachDA
        {
            get
            {
                return new EmployeeCoachDA(_strConnectionString);
            }
        }
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeListCoach()
        {
            CommonDataOut response;
            try
            {
                List<EmployeeListCoach> resWellness;
                EmployeeListCoachRequest? request = null;
                string requestData;
                // The raw body is the only input; a JSON null body gives a null request that is
                // handed to GetEmployeeListCoach as is.
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<EmployeeListCoachRequest>(requestData.ToString()); }

                var wellnessProgramDetails = await this._employeeCoachDA.GetEmployeeListCoach(request);
                resWellness = wellnessProgramDetails;
                // A null list from the data layer makes the Count checks throw, so the caller gets
                // the retry message; an empty list gives StatusCode 0 with Data built from [].
                response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resWellness)),
                    StatusCode = resWellness.Count > 0 ? 1 : 0,
                    StatusMessage = resWellness.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return response;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessEmployeeProgramDetailsById()
        {
            CommonDataOut response;
            try
            {
                EmployeeMHIScoreDetails? responseMHIDetails = null;
                List<EmployeeMHIScoreDetails> resWellness;
                EmployeeMHIScoreDetails? request = null;
                string requestData;
                // The request is deserialized into the same EmployeeMHIScoreDetails type that the
                // action later returns, so that type serves as both the lookup criteria and the
                // result shape.
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<EmployeeMHIScoreDetails>(requestData.ToString()); }

                var wellnessProgramDetails = await this._employeeCoachDA.GetWellnessEmployeeProgramDetailsById(request);
                resWellness = wellnessProgramDetails;
                // Only the first row is returned even if the data layer yields several; with no
                // rows responseMHIDetails stays null, so Data is built from the JSON text null and
                // StatusCode is 0.
                if (resWellness.Count > 0)
                {
                    responseMHIDetails = resWellness[0];
                }
                response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(responseMHIDetails)),
                    StatusCode = resWellness.Count > 0 ? 1 : 0,
                    StatusMessage = resWellness.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return response;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetProgramAdherenceData()
        {
            CommonDataOut response;
            try
            {
                // Rows come back as dictionaries, so the response JSON carries whatever keys the
                // data layer puts in each row rather than a fixed model.
                List<Dictionary<string, object>> resWellness;
                ProgramAdherenceDataRequest? request = null;
                string requestData;
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<ProgramAdherenceDataRequest>(requestData); }

                var wellnessProgramDetails = await this._employeeCoachDA.GetProgramAdherenceData(request);
                resWellness = wellnessProgramDetails;
                // Here a null list is checked before Count, so null and empty results both give
                // StatusCode 0 without throwing; a null list serializes as null in Data.
                response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resWellness)),
                    StatusCode = resWellness != null && resWellness.Count > 0 ? 1 : 0,
                    StatusMessage = resWellness != null && resWellness.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return response;
        }
    }
}
