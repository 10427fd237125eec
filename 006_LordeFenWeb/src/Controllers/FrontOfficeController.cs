/*
 * Serves versioned POST endpoints for front-office appointment work: lookup lists, scheduling,
 * status changes, external meeting creation, appointment documents and dashboard figures. Each
 * action reads its JSON body straight from the request stream, delegates to
 * AppointmentSchedulingService, clConn or FrontOfficeDashboardDB, and wraps the outcome in
 * CommonDataOut, whose Data is the serialized result passed through Common.EncryptAPIData_unicode.
 * The connection string is chosen once per controller from the OrgId request header, and each
 * helper property builds a fresh object over it on every access. Documents move in two steps:
 * UploadFiles stages files and returns a temp folder name, then AppointmentSchedulingAdd hands
 * that name to UploadFile, which stores the files and records each one.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Business.FrontOffice.FrontOfficeDashboardDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using System.Data;
using System.Net;
using System.Text;
using System.Web;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using CommonDataOut = LordeFen.Portal.Portal.Entity.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action is reached by POST at api/v{version}/FrontOffice/{ActionName} and needs a
    /// caller authenticated with the Bearer scheme; the DecryptAPIRequest(2, 10) attribute applies
    /// to all of them.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]

    public class FrontOfficeController : ControllerBase
    {
        /// <summary>
        /// Passed into every service, data and upload object built below, and read by the
        /// constructor for the storage settings.
        /// </summary>
        public readonly IConfiguration configuration;
        /// <summary>
        /// Per-organisation connection settings resolved in the constructor; every clConn, Helper,
        /// service and dashboard object in this class is built from it, so all database work in a
        /// request targets the organisation named by the OrgId header when the controller was
        /// created.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IHttpContextAccessor _context;
        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// Static, so each controller construction overwrites these values for every instance in
        /// the process. UploadFile and DeletePhysicalFile read StorageConnection for blob access,
        /// and UploadFile reads DocumentPath when the organisation stores documents on a different
        /// drive.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }
        public FrontOfficeController(IConfiguration _configuration, IHttpContextAccessor context, IOptions<AppSettings> _appSettings, IWebHostEnvironment env)
        {
            configuration = _configuration;
            appSettings = _appSettings;
            // int.Parse requires an OrgId header holding a whole number; if the header is absent
            // or not numeric the parse throws, the controller is never created and no action runs.
            // UploadFiles later rewrites this header, but by then the connection string has
            // already been fixed here.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), configuration);
            _context = context;
            _env = env;

            // These come from the shared appSettings section, not from the per-organisation
            // connection, so every organisation uses the same storage account and alternate
            // document root.
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
        }
        /// <summary>
        /// Expression-bodied, so each read constructs a new service; no state carries between
        /// calls, even between two uses inside one action.
        /// </summary>
        public AppointmentSchedulingService appointmentSchedulingService => new AppointmentSchedulingService(strConnectionString, configuration, appSettings);
        /// <summary>
        /// Also built anew on every access: in GetVisitPurposeDropdown the query call and the
        /// parameter helper each get their own clConn object.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Receives the same IHttpContextAccessor as this controller; after calling its
        /// UploadDocument, UploadFiles reads the outcome from the session of that shared context.
        /// </summary>
        private CommonDocumentUploadController _CommonUploadObj => new CommonDocumentUploadController(_env, strConnectionString, _context, configuration);
        private FrontOfficeDashboardDB _frontOfficeDashboardDA => new FrontOfficeDashboardDB(strConnectionString);

        /// <summary>
        /// Deserializes the body into StoreLocationListIn, asks the service for the list and copies
        /// the service's StatusCode and StatusMessage onto the envelope; the whole output object,
        /// status fields included, is serialized into Data. Any exception, including a null service
        /// result that fails on its first property read, yields -1 with the generic message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStoreLocationList()
        {
            StoreLocationListIn StoreLocationListInObj = new StoreLocationListIn();
            StoreLocationListOut StoreLocationListOutObj = new StoreLocationListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                // Reading to the end consumes the request stream and disposing the reader closes
                // it, so the body can be read only once per action.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    StoreLocationListInObj = JsonConvert.DeserializeObject<StoreLocationListIn>(requestBody);
                }

                StoreLocationListOut apptDropdownOut = await appointmentSchedulingService.GetStoreLocationList(StoreLocationListInObj);
                StoreLocationListOutObj = apptDropdownOut;

                commonDataOutObj.StatusCode = StoreLocationListOutObj.StatusCode;
                commonDataOutObj.StatusMessage = StoreLocationListOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StoreLocationListOutObj));
            }
            catch (Exception ex)
            {
                // Only the log keeps the exception detail; the caller always gets the same fixed
                // message with -1.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Same pass-through shape as GetStoreLocationList, using the setup main type input and
        /// output types.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetApptsSetupMainTypeList()
        {
            ApptsSetupMainTypeIn ApptsSetupMainTypeInObj = new ApptsSetupMainTypeIn();
            ApptsSetupMainTypeOut ApptsSetupMainTypeOutObj = new ApptsSetupMainTypeOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    ApptsSetupMainTypeInObj = JsonConvert.DeserializeObject<ApptsSetupMainTypeIn>(requestBody);
                }

                ApptsSetupMainTypeOut apptsSetupMainTypeOut = await appointmentSchedulingService.GetApptsSetupMainTypeList(ApptsSetupMainTypeInObj);
                ApptsSetupMainTypeOutObj = apptsSetupMainTypeOut;

                commonDataOutObj.StatusCode = ApptsSetupMainTypeOutObj.StatusCode;
                commonDataOutObj.StatusMessage = ApptsSetupMainTypeOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ApptsSetupMainTypeOutObj));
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

        /// <summary>
        /// Runs its own query instead of calling the service. The body is a bare JSON integer, for
        /// example 12, taken as the OrgId; a JSON object instead of a number fails to deserialize
        /// and the action returns -1. Returns non-obsolete AppointmentTypeList rows for that
        /// organisation ordered by Name.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVisitPurposeDropdown()
        {
            DataSet dsVisitPurposeDropdown = new DataSet();
            int OrgId = 0;
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string query;
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    OrgId = JsonConvert.DeserializeObject<int>(requestBody);
                }

                {
                    // The organisation id goes in as a parameter rather than being spliced into
                    // the text; NOLOCK reads without waiting on row locks, so rows from
                    // uncommitted transactions can appear in the list.
                    query = @"SELECT Id, Name FROM [dbo].[AppointmentTypeList] (NOLOCK) WHERE IsObsolete=0 and OrgId=@rOrgId order by Name";
                }

                DataSet data = await clConnObj.getDataSetAsync(query, CommandType.Text,
                    new SqlParameter[]{
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)
                    });

                dsVisitPurposeDropdown = data;

                // A null DataSet gives 0 and "No Data Found"; a DataSet with no tables throws on
                // Tables[0] and ends in the catch with -1. The whole DataSet is serialized into
                // Data even when empty. The outer commonDataOutObj is used only by the catch.
                CommonDataOut CommonDataOutObj = new CommonDataOut()
                {
                    StatusCode = dsVisitPurposeDropdown != null && dsVisitPurposeDropdown.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dsVisitPurposeDropdown != null && dsVisitPurposeDropdown.Tables[0].Rows.Count > 0 ? "Success" : "No Data Found",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsVisitPurposeDropdown)),
                };
                return CommonDataOutObj;
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        /// <summary>
        /// Same bare-integer body as GetVisitPurposeDropdown; lists non-obsolete
        /// AppointmentCategory rows for the organisation. The query has no ORDER BY, so rows come
        /// back in whatever order the database returns them.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVisitTypeDropdown()
        {
            DataSet dsVisitTypeDropdown = new DataSet();
            int OrgId = 0;
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string query;
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    OrgId = JsonConvert.DeserializeObject<int>(requestBody);
                }

                {
                    query = @"select Id,Name from [dbo].[AppointmentCategory] (NOLOCK) 
where IsObsolete=@rIsObsolete and OrgId=@rOrgId";
                }


                DataSet data = await clConnObj.getDataSetAsync(query, CommandType.Text,
                    new SqlParameter[]{
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)
                    });

                dsVisitTypeDropdown = data;

                CommonDataOut CommonDataOutObj = new CommonDataOut()
                {
                    StatusCode = dsVisitTypeDropdown != null && dsVisitTypeDropdown.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dsVisitTypeDropdown != null && dsVisitTypeDropdown.Tables[0].Rows.Count > 0 ? "Success" : "No Data Found",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsVisitTypeDropdown)),
                };
                return CommonDataOutObj;
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        /// <summary>
        /// Pass-through like GetStoreLocationList: the service fills the dropdown output, whose
        /// status is copied to the envelope and whose whole object goes into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentDropdowList()
        {
            AppointmentDropdownListIn appointmentDropdownListInObj = new AppointmentDropdownListIn();
            AppointmentDropdownListOut appointmentDropdownListOutObj = new AppointmentDropdownListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    appointmentDropdownListInObj = JsonConvert.DeserializeObject<AppointmentDropdownListIn>(requestBody);
                }

                AppointmentDropdownListOut apptDropdownOut = await appointmentSchedulingService.GetAppointmentDropdowList(appointmentDropdownListInObj);
                appointmentDropdownListOutObj = apptDropdownOut;

                commonDataOutObj.StatusCode = appointmentDropdownListOutObj.StatusCode;
                commonDataOutObj.StatusMessage = appointmentDropdownListOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentDropdownListOutObj));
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

        /// <summary>
        /// Pass-through like GetStoreLocationList for the dependent dropdown lists returned by the
        /// service.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDropdownChangedList()
        {
            DropdownChangedListIn DropdownChangedListInObj = new DropdownChangedListIn();
            DropdownChangedListOut DropdownChangedListOutObj = new DropdownChangedListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    DropdownChangedListInObj = JsonConvert.DeserializeObject<DropdownChangedListIn>(requestBody);
                }

                DropdownChangedListOut apptDropdownOut = await appointmentSchedulingService.GetDropdownChangedList(DropdownChangedListInObj);
                DropdownChangedListOutObj = apptDropdownOut;

                commonDataOutObj.StatusCode = DropdownChangedListOutObj.StatusCode;
                commonDataOutObj.StatusMessage = DropdownChangedListOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DropdownChangedListOutObj));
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

        /// <summary>
        /// Creates or updates an appointment. An Id of 0 means a new appointment; in that case a
        /// positive StatusCode from the service carries the new appointment id, which is used to
        /// file any staged documents before the code is reduced to 1 for the caller.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AppointmentSchedulingAdd()
        {
            AppointmentSchedulingAddIn appointmentSchedulingAddIn = new AppointmentSchedulingAddIn();
            AppointmentSchedulingAddOut appointmentSchedulingAddOut = new AppointmentSchedulingAddOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    appointmentSchedulingAddIn = JsonConvert.DeserializeObject<AppointmentSchedulingAddIn>(requestBody);
                }

                // The organisation's Security.IsSpecialCharacterAllowInAttachment setting, read
                // for user 0, switches the input check on: when it converts to true,
                // Common.HasSpecialCharacters inspects the whole input and a hit rejects the
                // request with -1 before anything is saved. A null setting converts to false and
                // skips the check.
                Helper helper = new Helper(strConnectionString);
                bool specialCharCheck = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(appointmentSchedulingAddIn.OrgId, 0, "Security.IsSpecialCharacterAllowInAttachment"));
                if (specialCharCheck)
                {
                    if (Common.HasSpecialCharacters(appointmentSchedulingAddIn))
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "Special characters are not allowed in input.";
                        return commonDataOutObj;
                    }
                }

                // The service decides between insert and update; its StatusCode is the only
                // channel through which the new id comes back.
                appointmentSchedulingAddOut = await appointmentSchedulingService.AppointmentSchedulingAdd(appointmentSchedulingAddIn);

                // Only new appointments (Id 0) with a positive result pick up staged files.
                // Example: the service returns 57, so files in
                // Content/{OrgId}/AppointmentDocuments/{TempFolderName} under the web root are
                // stored for appointment 57, and UploadFile then removes the temp folder. Passing
                // null as the form file selects UploadFile's temp-folder branch. The dictionary
                // UploadFile returns is not inspected, so its outcome does not change the status
                // sent back.
                if (appointmentSchedulingAddIn.Id == 0 && appointmentSchedulingAddOut.StatusCode > 0)
                {
                    await UploadFile(new AppointmentDocument()
                    {
                        AppointmentId = appointmentSchedulingAddOut.StatusCode,
                        OrgId = appointmentSchedulingAddIn.OrgId,
                        TempFolderName = appointmentSchedulingAddIn.TempFolderName,
                        CreatedUserId = appointmentSchedulingAddIn.CreatedUserId
                    }, null);
                }

                // Positive results, which on insert are the new id, collapse to 1; zero and
                // negative service codes pass through unchanged. Data is left unset for this
                // action.
                commonDataOutObj.StatusCode = appointmentSchedulingAddOut.StatusCode > 0 ? 1 : Convert.ToInt32(appointmentSchedulingAddOut.StatusCode);
                commonDataOutObj.StatusMessage = appointmentSchedulingAddOut.StatusMessage;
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

        /// <summary>
        /// Fetches the schedule and re-sorts it, newest AppointmentDate first and then by the start
        /// of TimeSlot within one date. A null result or an empty list is reported as -1 with the
        /// generic failure message, while the output object is still serialized into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentScheduleList()
        {
            AppointmentScheduleListIn appointmentScheduleListInObj = new AppointmentScheduleListIn();
            AppointmentScheduleListOut appointmentScheduleListOutObj = new AppointmentScheduleListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    appointmentScheduleListInObj = JsonConvert.DeserializeObject<AppointmentScheduleListIn>(requestBody);
                }

                AppointmentScheduleListOut appointmentScheduleOut = await appointmentSchedulingService.GetAppointmentScheduleList(appointmentScheduleListInObj);
                appointmentScheduleListOutObj = appointmentScheduleOut;
                if (appointmentScheduleListOutObj != null && appointmentScheduleListOutObj.AppointmentScheduleList != null && appointmentScheduleListOutObj.AppointmentScheduleList.Count > 0)
                {
                    // TimeSlot is read as "start-end" and the part before the first '-' is parsed,
                    // so "09:30-10:00" gives 09:30 and sorts after "08:00-08:30" on the same date.
                    // Null or empty slots sort as 00:00, ahead of any timed slot. A non-empty slot
                    // without '-' makes IndexOf return -1 and Substring throw, and the action
                    // returns -1.
                    appointmentScheduleListOutObj.AppointmentScheduleList = appointmentScheduleListOutObj.AppointmentScheduleList.OrderByDescending(appointdate => appointdate.AppointmentDate).ThenBy(timeslot => timeslot.TimeSlot != null && timeslot.TimeSlot != "" ? TimeSpan.Parse(timeslot.TimeSlot.Substring(0, timeslot.TimeSlot.IndexOf("-"))) : new TimeSpan()).ToList();
                    commonDataOutObj.StatusCode = appointmentScheduleListOutObj.StatusCode;
                    commonDataOutObj.StatusMessage = appointmentScheduleListOutObj.StatusMessage;
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentScheduleListOutObj));
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentScheduleListOutObj));
                }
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

        /// <summary>
        /// Uses the same date-then-start-time ordering as GetAppointmentScheduleList, but a null or
        /// empty list is not an error here: the service's own StatusCode and message are returned.
        /// A null output object throws on the first property access and lands in the catch.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentListByDoctorId()
        {
            AppointmentListByDoctorIdIn appointmentListByDoctorIdInObj = new AppointmentListByDoctorIdIn();
            AppointmentListByDoctorIdOut appointmentListByDoctorIdOutObj = new AppointmentListByDoctorIdOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    appointmentListByDoctorIdInObj = JsonConvert.DeserializeObject<AppointmentListByDoctorIdIn>(requestBody);
                }

                AppointmentListByDoctorIdOut appointmentListOut = await appointmentSchedulingService.GetAppointmentListByDoctorId(appointmentListByDoctorIdInObj);
                appointmentListByDoctorIdOutObj = appointmentListOut;
                if (appointmentListByDoctorIdOutObj.AppointmentListByDoctorId != null && appointmentListByDoctorIdOutObj.AppointmentListByDoctorId.Count > 0)
                {
                    appointmentListByDoctorIdOutObj.AppointmentListByDoctorId = appointmentListByDoctorIdOutObj.AppointmentListByDoctorId.OrderByDescending(appointdate => appointdate.AppointmentDate).ThenBy(timeslot => timeslot.TimeSlot != null && timeslot.TimeSlot != "" ? TimeSpan.Parse(timeslot.TimeSlot.Substring(0, timeslot.TimeSlot.IndexOf("-"))) : new TimeSpan()).ToList();
                }
                commonDataOutObj.StatusCode = appointmentListByDoctorIdOutObj.StatusCode;
                commonDataOutObj.StatusMessage = appointmentListByDoctorIdOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentListByDoctorIdOutObj));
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

        /// <summary>
        /// The service builds the complete envelope and the controller only adds the catch; if the
        /// service throws, the initial empty CommonDataOut is the one filled with -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ChangeAppointmentStatus()
        {
            ChangeAppointmentStatusIn changeAppointmentStatusIn = new ChangeAppointmentStatusIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    changeAppointmentStatusIn = JsonConvert.DeserializeObject<ChangeAppointmentStatusIn>(requestBody);
                }

                commonDataOutObj = await appointmentSchedulingService.ChangeAppointmentStatus(changeAppointmentStatusIn);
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

        /// <summary>
        /// Creates a meeting on Zoom's REST API for the account in accountEmailId, using the bearer
        /// token the caller supplies in the JWTToken field. The body must be a flat JSON object
        /// with topic, type, start_time, duration, password, agenda, JWTToken and accountEmailId; a
        /// missing key throws KeyNotFoundException and a non-integer type or duration throws
        /// FormatException, both ending in -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateZoomMeeting()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {

                Dictionary<string, string> ZoomData;
                string zoom_meeting_response = string.Empty;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    ZoomData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }

                string topic = Convert.ToString(ZoomData["topic"]);
                int type = Convert.ToInt32(ZoomData["type"]);
                string start_time = Convert.ToString(ZoomData["start_time"]);
                int duration = Convert.ToInt32(ZoomData["duration"]);
                string password = Convert.ToString(ZoomData["password"]);
                string agenda = Convert.ToString(ZoomData["agenda"]);
                string valAccessToken = Convert.ToString(ZoomData["JWTToken"]);
                string valAccountEmailId = Convert.ToString(ZoomData["accountEmailId"]);
                // The account email is concatenated into the request path exactly as received, so
                // it must already be usable as a path segment.
                var zoommeetingurl = "https://api.zoom.us/v2/users/" + valAccountEmailId + "/meetings";

                using (HttpClient httpClient = new HttpClient())
                {
                    // The JSON is assembled by hand; JavaScriptStringEncode escapes quotes,
                    // backslashes and control characters in the free-text fields so each stays
                    // inside its string literal. type and duration were converted to integers
                    // above, so only numeric text reaches the payload. The settings block is the
                    // same for every meeting.
                    string jsonContent = "{\"topic\": \"" + HttpUtility.JavaScriptStringEncode(topic) + "\"," +
    "\"type\": " + type.ToString() + "," +
    "\"start_time\": \"" + HttpUtility.JavaScriptStringEncode(start_time) + "\"," +
    "\"duration\": \"" + duration.ToString() + " \"," +
    "\"password\": \"" + HttpUtility.JavaScriptStringEncode(password) + "\"," +
    "\"agenda\": \"" + HttpUtility.JavaScriptStringEncode(agenda) + "\"," +
    "\"settings\": {" +
    "    \"in_meeting\": \"true\"," +
    "    \"join_before_host\": \"false\"" +
    "}}";
                    HttpContent content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                    // The header is set on this client only; each call creates and disposes its
                    // own HttpClient, so one caller's token never travels on another request.
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + valAccessToken.ToString());

                    using (HttpResponseMessage response = await httpClient.PostAsync(zoommeetingurl, content))
                    {

                        string data = await response.Content.ReadAsStringAsync();
                        zoom_meeting_response = data;
                        // On success the remote body is passed on, but SerializeObject on a string
                        // produces a JSON string literal, so a body such as {"id":1} arrives as
                        // the quoted, escaped string "{\"id\":1}" and the client must parse it
                        // twice. On any non-success status the remote body is dropped and only -1
                        // is returned.
                        if (response.IsSuccessStatusCode)
                        {
                            commonDataOutObj.StatusCode = 1;
                            commonDataOutObj.StatusMessage = "Success";
                            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(zoom_meeting_response));
                        }
                        else
                        {
                            commonDataOutObj.StatusCode = -1;
                            commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                        }
                    }
                }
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

        /// <summary>
        /// Creates a meeting through the Webex meetings API with the caller's bearer token. It
        /// reads the same keys as CreateZoomMeeting plus end_time, maps topic to title, and sends
        /// start and end times instead of a duration. Every key looked up below must be present and
        /// type must parse as an integer, or the request ends in -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateWebexMeeting()
        {
            Dictionary<string, string> WebexData = new Dictionary<string, string>();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string webex_meeting_response = string.Empty;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    WebexData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }

                string title = Convert.ToString(WebexData["topic"]);
                int type = Convert.ToInt32(WebexData["type"]);
                string start_date = Convert.ToString(WebexData["start_time"]);
                string end_date = Convert.ToString(WebexData["end_time"]);
                string password = Convert.ToString(WebexData["password"]);
                string description = Convert.ToString(WebexData["agenda"]);
                string valAccessToken = Convert.ToString(WebexData["JWTToken"]);
                string valAccountEmailId = Convert.ToString(WebexData["accountEmailId"]);
                var zoommeetingurl = "https://webexapis.com/v1/meetings";

                using (HttpClient httpClient = new HttpClient())
                {
                    // Same hand-built JSON approach as CreateZoomMeeting; start and end are
                    // forwarded as received, so the caller must supply them in a format the remote
                    // API accepts.
                    string jsonContent = "{\"title\": \"" + HttpUtility.JavaScriptStringEncode(title) + "\"," +
    "\"agenda\": \"" + HttpUtility.JavaScriptStringEncode(description) + "\"," +
    "\"password\": \"" + HttpUtility.JavaScriptStringEncode(password) + "\"," +
    "\"start\": \"" + HttpUtility.JavaScriptStringEncode(start_date) + "\"," +
    "\"end\": \"" + HttpUtility.JavaScriptStringEncode(end_date) + "\"}";

                    HttpContent content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + valAccessToken.ToString());

                    using (HttpResponseMessage response = await httpClient.PostAsync(zoommeetingurl, content))
                    {

                        string data = await response.Content.ReadAsStringAsync();
                        webex_meeting_response = data;
                        // Success and failure handling match CreateZoomMeeting: on success the
                        // body is forwarded as a JSON string literal, and on failure it is
                        // dropped.
                        if (response.IsSuccessStatusCode)
                        {
                            commonDataOutObj.StatusCode = 1;
                            commonDataOutObj.StatusMessage = "Success";
                            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(webex_meeting_response));
                        }
                        else
                        {
                            commonDataOutObj.StatusCode = -1;
                            commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                        }
                    }
                }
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

        /// <summary>
        /// Reuses AppointmentScheduleListIn as the request shape. Any row in the first table gives
        /// 1 with the full DataSet in Data; a null DataSet, no tables or an empty first table give
        /// -101 "No Data Found", a code distinct from the -1 used for exceptions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentDetails()
        {
            AppointmentScheduleListIn appointmentIn = new AppointmentScheduleListIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    appointmentIn = JsonConvert.DeserializeObject<AppointmentScheduleListIn>(requestBody);
                }

                DataSet ds = await appointmentSchedulingService.GetAppointmentDetails(appointmentIn);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                }
                else
                {
                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "No Data Found";
                }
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

        /// <summary>
        /// Expects a flat JSON object with AppointmentId and OrgId, converted to long and int.
        /// StatusCode is 1 when the first table has rows and 0 when it is empty or the DataSet is
        /// null; Data holds the serialized DataSet either way, "null" for a null one. A DataSet
        /// with no tables throws on Tables[0]. Failures here return 0 and "Please try again" rather
        /// than -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentDocuments()
        {
            try
            {

                string Value;
                using (StreamReader sr = new StreamReader(Request.Body))
                {

                    Value = await sr.ReadToEndAsync();

                }
                Dictionary<string, string> ObjData = JsonConvert.DeserializeObject<Dictionary<string, string>>(Value);
                long AppointmentId = Convert.ToInt64(ObjData["AppointmentId"]);
                int OrgId = Convert.ToInt32(ObjData["OrgId"]);

                DataSet ds = await appointmentSchedulingService.GetAppointmentDocuments(AppointmentId, OrgId);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds == null || ds.Tables[0].Rows.Count <= 0 ? 0 : 1,
                    StatusMessage = ds != null && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

        }

        /// <summary>
        /// Removes the document record first and deletes the stored file only when the service
        /// reports Item1 == 1, so a failed database delete leaves the file in place. The body's
        /// ConfigurationTypeId, OrgId, AppointmentId and FileName decide where DeletePhysicalFile
        /// looks. Item1 is returned both as StatusCode and, serialized, as Data; Item2 becomes the
        /// message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteAppointmentDocument()
        {
            try
            {
                AppointmentDocument appointmentDocument;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Value = await sr.ReadToEndAsync();
                    appointmentDocument = JsonConvert.DeserializeObject<AppointmentDocument>(Value.ToString());

                }

                var result = await appointmentSchedulingService.DeleteAppointmentDocument(appointmentDocument.Id, appointmentDocument.AppointmentId);

                if (result.Item1 == 1)
                {
                    // For local storage a file that is already gone is not an error, because
                    // DeletePhysicalFile checks that it exists before deleting.
                    await DeletePhysicalFile(appointmentDocument);
                }

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)),
                    StatusCode = result.Item1,
                    StatusMessage = result.Item2
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
        }

        /// <summary>
        /// Deletes a staged file before it is attached to an appointment, with no database call. It
        /// reports 1 "Success" whenever no exception occurs, including when the file did not exist
        /// or its path resolved outside the organisation's folder and nothing was deleted. The
        /// caller's ConfigurationTypeId picks the branch in DeletePhysicalFile; any value other
        /// than 1, 2 or 3 resolves the file under TempFolderName.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AppointmentTempFileDelete()
        {
            try
            {
                AppointmentDocument appointmentDocument;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Value = await sr.ReadToEndAsync();
                    appointmentDocument = JsonConvert.DeserializeObject<AppointmentDocument>(Value.ToString());

                }

                await DeletePhysicalFile(appointmentDocument);

                return new CommonDataOut
                {
                    Data = null,
                    StatusCode = 1,
                    StatusMessage = "Success"
                };


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
        }

        /// <summary>
        /// The service builds the whole envelope, as in ChangeAppointmentStatus; the controller
        /// only deserializes the body and supplies the catch.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateAppointmentMeetingStatus()
        {
            UpdateAppointmentMeetingStatusIn UpdateAppointmentMeetingStatusInObj = new UpdateAppointmentMeetingStatusIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    UpdateAppointmentMeetingStatusInObj = JsonConvert.DeserializeObject<UpdateAppointmentMeetingStatusIn>(requestBody);
                }

                commonDataOutObj = await appointmentSchedulingService.UpdateAppointmentMeetingStatus(UpdateAppointmentMeetingStatusInObj);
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

        /// <summary>
        /// Accepts a multipart form and works in two modes. With AppointmentId &gt; 0 the first
        /// file is stored straight against that appointment. Otherwise all files go to
        /// UploadDocument for staging, and the staged names are returned together with the temp
        /// folder name that AppointmentSchedulingAdd later sends back. Failures in this action
        /// return 0 "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFiles()
        {
            try
            {
                string tempFolder = "";
                int q = 0;
                short OrgId = 0;
                long AppointmentId = 0;
                long createUserId = 0;
                List<IFormFile> list = new List<IFormFile>();

                // Form fields are read only when at least one file is present, so with no files
                // AppointmentId stays 0 and the request takes the staging path; this is also why
                // list[0] exists whenever AppointmentId > 0.
                if (Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        IFormFile formFiles = Request.Form.Files[i];
                        list.Add(formFiles);
                    }

                    if (Request.Form.Count > 0)
                    {
                        tempFolder = Convert.ToString(Request.Form["tempFolder"]);
                        // q, orgId, AppointmentId and createUserId must hold numeric text; a
                        // non-numeric value throws and the catch answers 0.
                        q = Convert.ToInt32(Request.Form["q"]);
                        OrgId = Convert.ToInt16(Request.Form["orgId"]);
                        AppointmentId = Convert.ToInt64(Request.Form["AppointmentId"]);
                        createUserId = Convert.ToInt64(Request.Form["createUserId"]);
                        // Copies the form's orgId into the OrgId header on the shared context. The
                        // connection string was already chosen from the original header in the
                        // constructor, so this only affects code that reads the header afterwards.
                        _context.HttpContext.Request.Headers["OrgId"] = Request.Form["orgId"];
                    }
                }

                if (AppointmentId > 0)
                {
                    AppointmentDocument appointmentDocument = new AppointmentDocument();
                    appointmentDocument.OrgId = OrgId;
                    appointmentDocument.AppointmentId = AppointmentId;
                    appointmentDocument.CreatedUserId = createUserId;
                    // Uses the direct-file branch of UploadFile. The returned dictionary is not
                    // checked before answering 1, and UploadFile catches its own storage errors,
                    // so this branch reports success whenever UploadFile returns.
                    await UploadFile(appointmentDocument, list[0]);

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }

                // The staging outcome comes back through the session rather than a return value:
                // StatusCode holds an HTTP-style code and TempFolder a comma-separated pair.
                // StatusCode is removed as soon as it is read; TempFolder is removed only on the
                // success path further down.
                await _CommonUploadObj.UploadDocument(0, q, tempFolder, "", "", "", "", false, "", list);
                // A missing StatusCode key gives a null int, whose ToString is an empty string;
                // that is neither "400" nor "200", so Convert.ToInt32 below throws and the catch
                // answers 0.
                var statusCode = _context.HttpContext.Session.GetInt32("StatusCode").ToString();
                _context.HttpContext.Session.Remove("StatusCode");
                // 400 returns the raw code as Data without encoding it; any other non-200 code
                // becomes the StatusCode itself, so 415 is returned as StatusCode 415.
                if (statusCode == "400")
                {
                    return new CommonDataOut
                    {
                        Data = statusCode,
                        StatusCode = 400,
                        StatusMessage = "Something went wrong"
                    };
                }
                else if (statusCode != "200")
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                        StatusCode = Convert.ToInt32(statusCode),
                        StatusMessage = "Something went wrong"
                    };
                }

                // Element 0 of TempFolder is the directory scanned for staged files and element 1
                // is the folder name returned as TempFolderName; the split drops empty segments,
                // so the value must hold two non-empty parts. A missing TempFolder key makes Split
                // throw on null and the catch answers 0.
                var folderPath = _context.HttpContext.Session.GetString("TempFolder").Split(',', StringSplitOptions.RemoveEmptyEntries);
                string[] files = Directory.GetFiles(folderPath[0]);

                List<AppointmentDocument> files1 = new List<AppointmentDocument>();
                foreach (string f in files)
                {
                    // Only '/' is treated as a separator here, so the last '/'-separated segment
                    // of each path is the name the client sees.
                    var fileNameArray = f.Split('/', StringSplitOptions.RemoveEmptyEntries);
                    files1.Add(new AppointmentDocument()
                    {
                        FileName = fileNameArray[fileNameArray.Length - 1],
                        OrgId = OrgId,
                        TempFolderName = folderPath[1],
                    });
                }
                _context.HttpContext.Session.Remove("TempFolder");

                // An empty staging folder is reported as -102 "Error in uploading document" even
                // though UploadDocument signalled 200.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(files1)),
                    StatusCode = files1.Count > 0 ? 1 : -102,
                    StatusMessage = files1.Count > 0 ? "Success" : "Error in uploading document"
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(null)),
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        /// <summary>
        /// Stores appointment documents in the organisation's configured location and records each
        /// one through sAppointment.pAppointmentDocumentAdd. With a form file it writes that one
        /// file; with null it copies every file from the staged folder named by TempFolderName.
        /// Returns Id 1 on success, -2 when storing fails, and -3 when the path is empty or
        /// resolves outside the organisation's AppointmentDocuments folder.
        /// </summary>
        private async Task<Dictionary<string, string>> UploadFile(AppointmentDocument appointmentDocument, IFormFile formFile)
        {
            if (formFile != null)
            {
                // In the direct mode TempFolderName takes the upload's file name, which lets the
                // non-empty check below pass and is also the value the later Directory.Exists
                // checks test.
                appointmentDocument.TempFolderName = formFile.FileName;
            }

            if (!string.IsNullOrWhiteSpace(appointmentDocument.TempFolderName))
            {
                string[] files = Array.Empty<string>();
                if (formFile == null)
                {
                    // The staged folder must sit under
                    // WebRootPath/Content/{OrgId}/AppointmentDocuments. TempFolderName is combined
                    // onto that base and IsInsideFolder rejects results that resolve elsewhere,
                    // such as "../other", or an absolute path, which Path.Combine would use in
                    // place of the base.
                    string documentsFolder = Path.Combine(_env.WebRootPath, "Content", appointmentDocument.OrgId.ToString(), "AppointmentDocuments");
                    appointmentDocument.TempFolderName = Path.Combine(documentsFolder, appointmentDocument.TempFolderName);
                    if (!IsInsideFolder(documentsFolder, appointmentDocument.TempFolderName))
                    {
                        return new Dictionary<string, string> { { "Id", "-3" }, { "Tempvalue", "Empty Path" } };
                    }
                    // Directory.GetFiles throws if the folder does not exist. This happens before
                    // the try below, so the exception leaves UploadFile and reaches the calling
                    // action's catch after the appointment has already been saved.
                    files = Directory.GetFiles(appointmentDocument.TempFolderName);
                }
                Helper helper = new Helper(strConnectionString);
                // Utility.UploadConfiguration selects storage: null or "Local Drive" means the web
                // root's Content folder (type 1), "Different Drive" means DocumentPath (type 2),
                // "Azure" means blob storage (type 3). Any other value stores nothing and writes
                // no rows, yet the temp folder is still deleted and Id 1 returned.
                string uploadConfiguration = helper.GetUserConfigurationValueDirect(appointmentDocument.OrgId, 0, "Utility.UploadConfiguration", 0);
                try
                {
                    string folder = "";
                    if (uploadConfiguration == null || uploadConfiguration == "Local Drive" || uploadConfiguration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            foreach (var file in files)
                            {
                                string filePath = file.ToString();
                                string fname = Path.GetFileName(filePath);
                                if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                {
                                    folder = _env.WebRootPath + "/" + "Content" + "/";
                                }
                                else
                                {
                                    folder = DocumentPath + "/";
                                }
                                // Builds {root}/{OrgId}/AppointmentDocuments/{AppointmentId}/,
                                // creating each level on demand. The extra '/' added at each step
                                // leaves doubled separators, e.g.
                                // wwwroot/Content/5//AppointmentDocuments//42/report.pdf, which
                                // path resolution collapses to single ones.
                                folder = folder + appointmentDocument.OrgId.ToString();
                                if (!Directory.Exists(folder))
                                {
                                    Directory.CreateDirectory(folder);
                                    folder = folder + "/";
                                }
                                else
                                {
                                    folder = folder + "/";
                                }
                                folder = folder + "/" + "AppointmentDocuments" + "/";
                                if (!Directory.Exists(folder))
                                {
                                    Directory.CreateDirectory(folder);
                                    folder = folder + "/";
                                }
                                else
                                {
                                    folder = folder + "/";
                                }

                                folder = folder + appointmentDocument.AppointmentId.ToString();
                                if (!Directory.Exists(folder))
                                {
                                    Directory.CreateDirectory(folder);
                                    folder = folder + "/";
                                }
                                else
                                {
                                    folder = folder + "/";
                                }


                                // An existing file with the same name is kept, not overwritten,
                                // but a database row is still added for it.
                                if (!System.IO.File.Exists(folder + fname))
                                {
                                    System.IO.File.Copy(filePath, folder + fname);
                                }
                                // One row per file, written synchronously inside the loop;
                                // ConfigurationTypeId is 2 for "Different Drive" and 1 otherwise,
                                // including a null setting. These same 1, 2 and 3 ids select the
                                // branch in DeletePhysicalFile.
                                clConnObj.ExecuteNonQuerySQL("sAppointment.pAppointmentDocumentAdd", new SqlParameter[]{
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, appointmentDocument.AppointmentId.ToString()),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fname),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, appointmentDocument.CreatedUserId.ToString()),
                                });
                            }
                        }
                        else
                        {
                            // Path.GetFileName strips any directory part the client put in the
                            // upload name, so the file lands directly in the appointment folder.
                            string fname = Path.GetFileName(formFile.FileName);
                            if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                            {
                                folder = _env.WebRootPath + "/" + "Content" + "/";
                            }
                            else
                            {
                                folder = DocumentPath + "/";
                            }
                            folder = folder + appointmentDocument.OrgId.ToString();
                            if (!Directory.Exists(folder))
                            {
                                Directory.CreateDirectory(folder);
                                folder = folder + "/";
                            }
                            else
                            {
                                folder = folder + "/";
                            }
                            folder = folder + "/" + "AppointmentDocuments" + "/";
                            if (!Directory.Exists(folder))
                            {
                                Directory.CreateDirectory(folder);
                                folder = folder + "/";
                            }
                            else
                            {
                                folder = folder + "/";
                            }

                            folder = folder + appointmentDocument.AppointmentId.ToString();
                            if (!Directory.Exists(folder))
                            {
                                Directory.CreateDirectory(folder);
                                folder = folder + "/";
                            }
                            else
                            {
                                folder = folder + "/";
                            }
                            // FileMode.Create overwrites an existing file of the same name, unlike
                            // the temp-folder branch, and a new row is added each time.
                            using (var stream = new FileStream(folder + fname, FileMode.Create))
                                await formFile.CopyToAsync(stream);

                            clConnObj.ExecuteNonQuerySQL("sAppointment.pAppointmentDocumentAdd", new SqlParameter[]{
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, appointmentDocument.AppointmentId.ToString()),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fname),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, appointmentDocument.CreatedUserId.ToString()),
                                });
                        }
                    }
                    else if (uploadConfiguration == "Azure")
                    {
                        // Blob storage uses the static StorageConnection and a fixed container
                        // that is created if missing. Blob names mirror the local layout,
                        // Content/{OrgId}/AppointmentDocuments/{AppointmentId}/{file}, with single
                        // separators.
                        var account = CloudStorageAccount.Parse(StorageConnection);
                        var serviceClient = account.CreateCloudBlobClient();
                        var container = serviceClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();

                        if (formFile == null)
                        {
                            foreach (var file in files)
                            {
                                var fname = Path.GetFileName(file);
                                var azureFilePath = "Content/" + appointmentDocument.OrgId.ToString() + "/" + "AppointmentDocuments" + "/" + appointmentDocument.AppointmentId.ToString() + "/" + Path.GetFileName(file);
                                // Each staged file is wrapped as an IFormFile so
                                // AzureStorageProvider.UploadFile can take it; the file stream
                                // stays open until that upload finishes.
                                using (Stream stream = System.IO.File.Open(file, FileMode.Open))
                                {
                                    IFormFile fileAzure = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(file));

                                    await AzureStorageProvider.UploadFile(fileAzure, azureFilePath);
                                }
                                // Blob-stored documents are recorded with ConfigurationTypeId 3,
                                // the value DeletePhysicalFile uses to choose blob deletion.
                                clConnObj.ExecuteNonQuerySQL("sAppointment.pAppointmentDocumentAdd", new SqlParameter[]{
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, appointmentDocument.AppointmentId.ToString()),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fname),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, appointmentDocument.CreatedUserId.ToString()),
                                });
                            }
                        }
                        else
                        {
                            string fname = Path.GetFileName(formFile.FileName);

                            // The direct branch uploads through this method's own container
                            // reference rather than AzureStorageProvider, using the same blob name
                            // layout.
                            var blob = container.GetBlockBlobReference("Content/" + appointmentDocument.OrgId.ToString() + "/" + "AppointmentDocuments" + "/" + appointmentDocument.AppointmentId.ToString() + "/" + Path.GetFileName(formFile.FileName));
                            using (var stream = formFile.OpenReadStream())
                                await blob.UploadFromStreamAsync(stream);

                            clConnObj.ExecuteNonQuerySQL("sAppointment.pAppointmentDocumentAdd", new SqlParameter[]{
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, appointmentDocument.AppointmentId.ToString()),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fname),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, appointmentDocument.CreatedUserId.ToString()),
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any storage or database failure deletes the staged folder, so files and rows
                    // written before the failure remain while the rest of the staged files are
                    // gone and cannot be retried from it.
                    Log.Error(ex, ex.Message);
                    if (Directory.Exists(appointmentDocument.TempFolderName))
                    {
                        Directory.Delete(appointmentDocument.TempFolderName, true);
                    }
                    return new Dictionary<string, string> { { "Id", "-2" }, { "Tempvalue", "Error in Uploading file" } };
                }

                // On success the staged folder is removed. In the direct mode TempFolderName holds
                // a bare file name, which Directory.Exists resolves against the process working
                // directory.
                if (Directory.Exists(appointmentDocument.TempFolderName))
                {
                    Directory.Delete(appointmentDocument.TempFolderName, true);
                }

                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Success" } };
            }

            // Reached when TempFolderName is null or whitespace and no form file was given.
            return new Dictionary<string, string> { { "Id", "-3" }, { "Tempvalue", "Empty Path" } };
        }

        /// <summary>
        /// Deletes one stored document according to ConfigurationTypeId: 3 in blob storage, 1 or 2
        /// in WebRootPath/Content/{OrgId}/AppointmentDocuments/{AppointmentId}, and any other value
        /// in that same base under TempFolderName for staged files. Local paths must pass
        /// IsInsideFolder and exist, otherwise nothing is deleted and no error is raised.
        /// </summary>
        private async Task DeletePhysicalFile(AppointmentDocument appointmentDocument)
        {
            if (appointmentDocument.ConfigurationTypeId == 3)
            {
                var account = CloudStorageAccount.Parse(StorageConnection);
                var fname = Path.GetFileName(appointmentDocument.FileName);

                var serviceClient = account.CreateCloudBlobClient();
                var container = serviceClient.GetContainerReference("lordefencontainer");

                container.CreateIfNotExists();

                var orgId = appointmentDocument.OrgId.ToString();
                string fileName = Path.GetFileName(appointmentDocument.FileName);
                // The blob name deleted is the stored name with the current local time inserted
                // before the extension in MMddyyyyhhmmssfffffftt form; Replace removes every
                // occurrence of "." plus the extension, so "scan.pdf" becomes "scan" followed by
                // that timestamp and ".pdf".
                string extension = Path.GetExtension(fname).Replace(".", "");
                fileName = fileName.Replace("." + extension, "");
                fileName = fileName + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + extension;
                AzureStorageProvider.DeleteFile("Content/" + orgId + "/AppointmentDocuments/" + appointmentDocument.AppointmentId.ToString() + "/" + fileName);
            }
            else if (appointmentDocument.ConfigurationTypeId == 1 || appointmentDocument.ConfigurationTypeId == 2)
            {
                // Task.Run runs the synchronous file calls on a pool thread; the method still
                // completes only after the delete has finished.
                await Task.Run(() =>
                {
                    var documentsFolder = Path.Combine(_env.WebRootPath, "Content", appointmentDocument.OrgId.ToString(), "AppointmentDocuments");
                    var filePath = Path.Combine(documentsFolder, appointmentDocument.AppointmentId.ToString() + "", appointmentDocument.FileName);
                    if (IsInsideFolder(documentsFolder, filePath) && System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                });
            }
            else
            {
                await Task.Run(() =>
                {
                    var documentsFolder = Path.Combine(_env.WebRootPath, "Content", appointmentDocument.OrgId.ToString(), "AppointmentDocuments");
                    var filePath = Path.Combine(documentsFolder, appointmentDocument.TempFolderName, appointmentDocument.FileName);
                    if (IsInsideFolder(documentsFolder, filePath) && System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                });
            }
        }

        /// <summary>
        /// True only when path, fully resolved, lies strictly below baseFolder. Appending one
        /// separator to the trimmed base blocks prefix matches on sibling names: base /w/Docs
        /// rejects /w/Docs2/a.pdf, and /w/Docs/../x resolves to /w/x and is rejected. The base
        /// folder itself is rejected too. The ordinal comparison means letter case must match
        /// exactly.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Pass-through like GetStoreLocationList, calling the service's
        /// GetDoctorDropDownByStoreLocation to list doctors for the requested store location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDoctorDropdowList()
        {
            DoctorDropdownListIn DoctorDropdownListInObj = new DoctorDropdownListIn();
            DoctorDropdownListOut DoctorDropdownListOutObj = new DoctorDropdownListOut();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    DoctorDropdownListInObj = JsonConvert.DeserializeObject<DoctorDropdownListIn>(requestBody);
                }

                DoctorDropdownListOut doctorDropdownOut = await appointmentSchedulingService.GetDoctorDropDownByStoreLocation(DoctorDropdownListInObj);
                DoctorDropdownListOutObj = doctorDropdownOut;

                commonDataOutObj.StatusCode = DoctorDropdownListOutObj.StatusCode;
                commonDataOutObj.StatusMessage = DoctorDropdownListOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DoctorDropdownListOutObj));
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
        /// <summary>
        /// Returns the dashboard DataSet as is, whatever tables it holds. A body of JSON null or an
        /// empty body gives 0 "Invalid request", and a null DataSet gives 0 "Please try again". The
        /// error log is tagged with the method name through Serilog's ForContext.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFrontOfficeDashboardData()
        {
            try
            {
                FrontOfficeDashboardRequest request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<FrontOfficeDashboardRequest>(value);
                }

                if (request == null)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid request" };
                }

                DataSet ds = await _frontOfficeDashboardDA.GetDashboardData(request);
                if (ds == null)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
                }

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.ForContext("Method_Name", "GetFrontOfficeDashboardData").Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
        }

        /// <summary>
        /// Same request handling as GetFrontOfficeDashboardData, but calls GetDashboardDataNew and
        /// maps result sets by position into FrontOfficeDashboardResponse: table 0 totals, 1 visit
        /// purpose, 2 visited status, 3 appointment type, 4 appointment status, 5 visit type, 6
        /// doctor appointments, 7 doctor registrations, 8 visit analytics, 9 sub-location. Every
        /// list is assigned, empty when its table is absent, so the client never receives a null
        /// list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDashboardData()
        {
            try
            {
                FrontOfficeDashboardRequest request;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<FrontOfficeDashboardRequest>(value);
                }

                if (request == null)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid request" };
                }

                DataSet ds = await _frontOfficeDashboardDA.GetDashboardDataNew(request);
                if (ds == null)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
                }

                FrontOfficeDashboardResponse response = new();

                // Only the first row of table 0 is read; when it has no rows the four totals are
                // left unset.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow totalRow = ds.Tables[0].Rows[0];
                    // DBNull counts become 0; other values go through Convert.ToInt64, so a
                    // non-numeric value throws and the action answers 0 "Please try again". Text
                    // columns use Convert.ToString, which turns DBNull into an empty string.
                    response.TotalAppointments = totalRow["TotalAppointments"] == DBNull.Value ? 0 : Convert.ToInt64(totalRow["TotalAppointments"]);
                    response.TodayAppointments = totalRow["TodayAppointments"] == DBNull.Value ? 0 : Convert.ToInt64(totalRow["TodayAppointments"]);
                    response.TotalPatientRegistrations = totalRow["TotalPatientRegistrations"] == DBNull.Value ? 0 : Convert.ToInt64(totalRow["TotalPatientRegistrations"]);
                    response.TodayRegistrations = totalRow["TodayRegistrations"] == DBNull.Value ? 0 : Convert.ToInt64(totalRow["TodayRegistrations"]);
                }

                response.VisitPurpose = new List<VisitPurposeDashboardRow>();
                // Tables are matched by index, not by name, so the order of the query's result
                // sets is the contract; a missing column name throws ArgumentException and fails
                // the whole response.
                if (ds.Tables.Count > 1)
                {
                    foreach (DataRow row in ds.Tables[1].Rows)
                    {
                        response.VisitPurpose.Add(new VisitPurposeDashboardRow
                        {
                            Name = Convert.ToString(row["Name"]),
                            Appointment = row["Appointment"] == DBNull.Value ? 0 : Convert.ToInt64(row["Appointment"]),
                            Register = row["Register"] == DBNull.Value ? 0 : Convert.ToInt64(row["Register"])
                        });
                    }
                }

                response.VisitedStatus = new List<VisitedStatusDashboardRow>();
                if (ds.Tables.Count > 2)
                {
                    foreach (DataRow row in ds.Tables[2].Rows)
                    {
                        response.VisitedStatus.Add(new VisitedStatusDashboardRow
                        {
                            Label = Convert.ToString(row["Label"]),
                            Visited = row["Visited"] == DBNull.Value ? 0 : Convert.ToInt64(row["Visited"]),
                            Total = row["Total"] == DBNull.Value ? 0 : Convert.ToInt64(row["Total"])
                        });
                    }
                }

                response.AppointmentType = new List<AppointmentTypeDashboardRow>();
                if (ds.Tables.Count > 3)
                {
                    foreach (DataRow row in ds.Tables[3].Rows)
                    {
                        response.AppointmentType.Add(new AppointmentTypeDashboardRow
                        {
                            Title = Convert.ToString(row["Title"]),
                            Appointment = row["Appointment"] == DBNull.Value ? 0 : Convert.ToInt64(row["Appointment"]),
                            Register = row["Register"] == DBNull.Value ? 0 : Convert.ToInt64(row["Register"])
                        });
                    }
                }

                response.AppointmentStatus = new List<AppointmentStatusDashboardRow>();
                if (ds.Tables.Count > 4)
                {
                    foreach (DataRow row in ds.Tables[4].Rows)
                    {
                        response.AppointmentStatus.Add(new AppointmentStatusDashboardRow
                        {
                            Title = Convert.ToString(row["Title"]),
                            Appointment = row["Appointment"] == DBNull.Value ? 0 : Convert.ToInt64(row["Appointment"]),
                            Register = row["Register"] == DBNull.Value ? 0 : Convert.ToInt64(row["Register"]),
                            Icon = Convert.ToString(row["Icon"]),
                            Tone = Convert.ToString(row["Tone"])
                        });
                    }
                }

                response.VisitType = new List<VisitTypeDashboardRow>();
                if (ds.Tables.Count > 5)
                {
                    foreach (DataRow row in ds.Tables[5].Rows)
                    {
                        response.VisitType.Add(new VisitTypeDashboardRow
                        {
                            Name = Convert.ToString(row["Name"]),
                            Appointment = row["Appointment"] == DBNull.Value ? 0 : Convert.ToInt64(row["Appointment"]),
                            Register = row["Register"] == DBNull.Value ? 0 : Convert.ToInt64(row["Register"])
                        });
                    }
                }

                response.DoctorAppointment = new List<DoctorDashboardRow>();
                if (ds.Tables.Count > 6)
                {
                    foreach (DataRow row in ds.Tables[6].Rows)
                    {
                        response.DoctorAppointment.Add(new DoctorDashboardRow
                        {
                            DoctorName = Convert.ToString(row["DoctorName"]),
                            Count = row["Count"] == DBNull.Value ? 0 : Convert.ToInt64(row["Count"])
                        });
                    }
                }

                response.DoctorRegister = new List<DoctorDashboardRow>();
                if (ds.Tables.Count > 7)
                {
                    foreach (DataRow row in ds.Tables[7].Rows)
                    {
                        response.DoctorRegister.Add(new DoctorDashboardRow
                        {
                            DoctorName = Convert.ToString(row["DoctorName"]),
                            Count = row["Count"] == DBNull.Value ? 0 : Convert.ToInt64(row["Count"])
                        });
                    }
                }

                response.VisitAnalytics = new List<VisitAnalyticsDashboardRow>();
                if (ds.Tables.Count > 8)
                {
                    foreach (DataRow row in ds.Tables[8].Rows)
                    {
                        response.VisitAnalytics.Add(new VisitAnalyticsDashboardRow
                        {
                            Label = Convert.ToString(row["Label"]),
                            Appointments = row["Appointments"] == DBNull.Value ? 0 : Convert.ToInt64(row["Appointments"]),
                            Registrations = row["Registrations"] == DBNull.Value ? 0 : Convert.ToInt64(row["Registrations"])
                        });
                    }
                }


                response.SubLocationAppointment = new List<SubLocationAppointmentDashboardRow>();
                if (ds.Tables.Count > 9)
                {
                    foreach (DataRow row in ds.Tables[9].Rows)
                    {
                        response.SubLocationAppointment.Add(new SubLocationAppointmentDashboardRow
                        {
                            SubLocation = Convert.ToString(row["SubLocation"]),
                            Appointment = row["Appointment"] == DBNull.Value ? 0 : Convert.ToInt64(row["Appointment"]),
                            Register = row["Register"] == DBNull.Value ? 0 : Convert.ToInt64(row["Register"])
                        });
                    }
                }


                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.ForContext("Method_Name", "GetDashboardData").Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
        }

        /// <summary>
        /// Reads no request body and passes no input to SubLocationList. StatusCode is 1 when the
        /// list has entries and 0 when it is empty; a null list throws on Count and the catch
        /// answers 0 "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetUserSubLocationList()
        {
            try
            {
                var response = await _frontOfficeDashboardDA.SubLocationList();

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response)),
                    StatusCode = response.Count > 0 ? 1 : 0,
                    StatusMessage = response.Count > 0 ? "Success" : "No record found!!!"
                };


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };

            }
        }
    }
}
