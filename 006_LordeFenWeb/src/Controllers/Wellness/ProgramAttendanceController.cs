/*
 * Exposes two bearer-authenticated POST endpoints for program attendance: one returns a list and
 * one saves a record. Each action reads the raw request body into a string and deserializes it
 * with Newtonsoft.Json into its request type. It hands that request to a freshly built
 * ProgramAttendanceDA, serializes the result to JSON, passes it through EncryptAPIData_unicode and
 * wraps it in a CommonDataOut with a status code and message. Any exception is logged through
 * Serilog and answered with StatusCode 0, "Please try again" and no Data.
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
    /// <summary>
    /// The [action] token makes each public action its own route under
    /// api/v{version}/ProgramAttendance, so renaming a method changes its URL.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProgramAttendanceController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;

        public ProgramAttendanceController(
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
        /// Expression-bodied property, so every access builds a new ProgramAttendanceDA from the
        /// connection-string options; each action reads it once, giving one instance per call.
        /// </summary>
        public ProgramAttendanceDA _programAttendanceDA =>
            new ProgramAttendanceDA(_strConnectionString);

        [HttpPost]
        public async Task<CommonDataOut> GetProgramAttendanceList()
        {
            try
            {
                ProgramAttendanceRequest? data = null;
                // Disposing the reader also disposes Request.Body, so the body can be read only
                // once within the action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    var payload = body;
                    data = JsonConvert.DeserializeObject<ProgramAttendanceRequest>(
                        payload.ToString()
                    );
                }

                var DecryptedObject = await _programAttendanceDA.GetProgramAttendanceList(data);
                var resultObj = DecryptedObject;

                // StatusCode is 1 only when the list has at least one entry. An empty list still
                // returns Data built from its JSON "[]", but with status 0 and "No record
                // found!!!". A null list throws on Count and ends in the catch reply.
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
                // Logging is the only handling here; control falls through to the generic reply
                // after the try block.
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached only after an exception, and Data is left unset, so callers must check
            // StatusCode before reading Data.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> SaveProgramAttendance()
        {
            try
            {
                SaveProgramAttendanceRequest? data = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    var payload = body;
                    data = JsonConvert.DeserializeObject<SaveProgramAttendanceRequest>(payload);
                }

                var DecryptedObject = await _programAttendanceDA.SaveProgramAttendance(data);
                var resultObj = DecryptedObject;

                // resultObj is a bool, so Data carries the serialized "true" or "false".
                // StatusCode mirrors it: true gives 1 with "Attendance saved successfully", and
                // false gives 0 with "Failed to save attendance".
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(
                        JsonConvert.SerializeObject(resultObj)
                    ),
                    StatusCode = resultObj ? 1 : 0,
                    StatusMessage = resultObj
                        ? "Attendance saved successfully"
                        : "Failed to save attendance",
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Same fallback as the list action: status 0, no Data, reached only when the try block
            // threw.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
