/*
 * Exposes two POST endpoints for wellness appointment requests. Each one reads its JSON body
 * itself, hands the parsed object to RequestWellnessAppointmentService and returns a
 * CommonDataOut. The constructor chooses the connection strings from the OrgId request header, and
 * the service is rebuilt from those strings each time appointmentSchedulingService is read. The
 * doctor list is re-sorted, and then the whole result, status included, is serialized and passed
 * through Common.EncryptAPIData_unicode into Data. Any exception is logged through Serilog and
 * answered with status -1 and a fixed message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Connections.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.SqlServer.Server;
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
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ManageWellnessAppointmentRequestController : ControllerBase
    {
        public readonly IConfiguration configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IHttpContextAccessor _context;
        private readonly IWebHostEnvironment _env;
        /// <summary>
        /// Static, so shared by every instance and request; each construction overwrites it with
        /// the current configuration value.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }

        public ManageWellnessAppointmentRequestController(IConfiguration _configuration, IHttpContextAccessor context, IOptions<AppSettings> _appSettings, IWebHostEnvironment env)
        {
            configuration = _configuration;
            appSettings = _appSettings;
            // Int32.Parse needs a numeric OrgId header. A missing or non-numeric value throws
            // here, during construction and outside the actions' try/catch blocks, so no
            // CommonDataOut error is produced for it.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(Int32.Parse((context.HttpContext!.Request.Headers["OrgId"]).ToString()), configuration);
            _context = context;
            _env = env;

            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
        }

        /// <summary>
        /// Expression-bodied, so each read creates a new service bound to this request's
        /// organization connection strings.
        /// </summary>
        public RequestWellnessAppointmentService appointmentSchedulingService => new RequestWellnessAppointmentService(strConnectionString, configuration, appSettings);

        [HttpPost]
        public async Task<CommonDataOut> GetWellnessAppointmentListByDoctorId()
        {
            AppointmentListByDoctorIdIn apponitmentListByDoctorId = new AppointmentListByDoctorIdIn();
            AppointmentListByDoctorIdOut appointmentSchedulingObj = new AppointmentListByDoctorIdOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                // The body is read straight from the request stream, so it is consumed here and
                // the JSON text is deserialized by hand.
                using (var reader = new StreamReader(HttpContext.Request.Body))
                {
                    string bodyJson = await reader.ReadToEndAsync();
                    apponitmentListByDoctorId = Newtonsoft.Json.JsonConvert.DeserializeObject<AppointmentListByDoctorIdIn>(bodyJson);
                }

                appointmentSchedulingObj = await appointmentSchedulingService.GetWellnessAppointmentListByDoctorId(apponitmentListByDoctorId);

                if (appointmentSchedulingObj.AppointmentListByDoctorId != null && appointmentSchedulingObj.AppointmentListByDoctorId.Count > 0)
                {
                    // Newest appointment dates come first. Within a date, slots run by start time,
                    // taken as the text before the first '-' and parsed as a TimeSpan. For example
                    // "09:30-10:00" yields 09:30, which sorts after a null or empty slot (default
                    // TimeSpan, zero). A non-empty slot without '-' makes Substring throw, and the
                    // catch turns that into status -1.
                    appointmentSchedulingObj.AppointmentListByDoctorId = appointmentSchedulingObj.AppointmentListByDoctorId.
                   OrderByDescending(appointdate => appointdate.AppointmentDate).
                   ThenBy(timeslot =>
                   timeslot.TimeSlot != null && timeslot.TimeSlot != "" ?
                   TimeSpan.Parse(
                       timeslot.TimeSlot.Substring(0, timeslot.TimeSlot.IndexOf("-"))
                       ) : default
                   ).
                   ToList();
                }

                // Status fields are copied from the service result; Data carries the whole
                // serialized sorted object, not only the list.
                commonDataOutObj.StatusCode = appointmentSchedulingObj.StatusCode;
                commonDataOutObj.StatusMessage = appointmentSchedulingObj.StatusMessage;
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(appointmentSchedulingObj));               

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> ChangeWellnessAppointmentStatus()
        {
            ChangeAppointmentStatusIn changeAppointmentStatusInObj = new ChangeAppointmentStatusIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                using (var reader = new StreamReader(HttpContext.Request.Body))
                {
                    string bodyJson = await reader.ReadToEndAsync();
                    changeAppointmentStatusInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<ChangeAppointmentStatusIn>(bodyJson);
                }

                // The service's CommonDataOut is returned unchanged, with no extra wrapping of
                // Data.
                commonDataOutObj = await appointmentSchedulingService.ChangeWellnessAppointmentStatus(changeAppointmentStatusInObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }
    }
}
