/*
 * Serves program dashboard data through two bearer-authenticated POST actions that share one
 * request type, ProgramDetailsRequest, of which only ProgramId is used. Each action reads and
 * deserializes the raw body and calls ProgramDashboardDA with that id. It returns the result
 * serialized to JSON, passed through EncryptAPIData_unicode and wrapped in CommonDataOut. The two
 * actions judge success differently: dashboard details succeed when the result is non-null, and
 * effectiveness data when its list has entries. Exceptions are logged via Serilog and answered
 * with StatusCode 0 and "Please try again".
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Infrastructure.Business.Wellness;
using Newtonsoft.Json;

namespace LordeFen.Web.Controllers.Wellness
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProgramDashboardController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;

        public ProgramDashboardController(
            IOptions<ConnectionStrings> strConnectionString,
            IWebHostEnvironment webHostEnvironment,
            IHttpContextAccessor context,
            IConfiguration configuration,
            IOptions<AppSettings> appSettingsProperties
        )
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }

        /// <summary>
        /// A new ProgramDashboardDA is built on every access from the stored connection strings,
        /// hosting environment and configuration. Each action touches it once, so one instance
        /// serves one request.
        /// </summary>
        public ProgramDashboardDA _programsDashboardDB =>
            new(_strConnectionString, _webHostEnvironment, _configuration);

        [HttpPost]
        public async Task<CommonDataOut> GetProgramDashboardDetails()
        {
            try
            {
                ProgramDetailsRequest? data = null;
                // Disposing the reader disposes Request.Body too, so the body is consumed once per
                // action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    var payload = body;
                    data = JsonConvert.DeserializeObject<ProgramDetailsRequest>(
                        payload.ToString()
                    );
                }

                // If the body deserializes to null, reading data.ProgramId throws
                // NullReferenceException, which the catch turns into the generic failure reply.
                var DecryptedObject = await _programsDashboardDB.GetProgramDashboardDetails(
                    data.ProgramId
                );
                var resultObj = DecryptedObject;

                // Success means only a non-null result: any non-null object, whatever it holds,
                // reports status 1 and "Success", while null gives 0 and "No record found!!!".
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(
                        JsonConvert.SerializeObject(resultObj)
                    ),
                    StatusCode = resultObj != null ? 1 : 0,
                    StatusMessage = resultObj != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadProgramEffectiveness()
        {
            try
            {
                ProgramDetailsRequest? data = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    var payload = body;
                    data = JsonConvert.DeserializeObject<ProgramDetailsRequest>(
                        payload.ToString()
                    );
                }

                // Takes the same ProgramId as the details action, so one request body shape serves
                // both endpoints.
                var DecryptedObject = await _programsDashboardDB.GetProgramEffectiveness(
                    data.ProgramId
                );
                var resultObj = DecryptedObject;

                // Unlike the details action, success needs a non-empty collection. A list of 3
                // items gives StatusCode 1 and "Success", while an empty list gives 0 and "No
                // record found!!!" with Data still carrying "[]". A null list throws on Count and
                // lands in the catch.
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(
                        JsonConvert.SerializeObject(resultObj)
                    ),
                    StatusCode = resultObj.Count > 0 ? 1 : 0,
                    StatusMessage = resultObj.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                // Logging is the only handling; execution continues to the fallback reply below.
                Serilog.Log.Error(ex, ex.Message);
            }

            // Returned only after an exception, with Data unset and StatusCode 0.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
