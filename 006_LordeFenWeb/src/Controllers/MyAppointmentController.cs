/*
 * Exposes versioned, bearer-authenticated actions for provider appointments: listing providers,
 * creating an appointment, listing appointments, locations and appointers, reading a provider id,
 * and searching employees. Each action reads the raw request body and deserializes it with
 * Newtonsoft.Json into an input model. It then calls a freshly created MyAppointmentDB and wraps
 * the result in a CommonDataOut, whose Data is the JSON-serialized result passed through
 * Common.EncryptAPIData_unicode. The connection string is chosen once per controller instance from
 * the caller's organisation id, and every data client the actions create shares it. Errors are
 * logged with Serilog and turned into a status code rather than rethrown.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.SessionHelper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Core.Application.SearchBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Infrastructure.Framework.HealthCheckupDA;
using System.Threading.Tasks;
using Serilog;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route puts the API version and the action name in the URL, so each public method is
    /// reached at api/v1.0/MyAppointment/{MethodName}.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2,10)]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    public class MyAppointmentController : ControllerBase
    {
        /// <summary>
        /// Organisation-specific connection string, set once in the constructor and passed to every
        /// MyAppointmentDB, clConn and AlertNotification this controller creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSettings;
        public MyAppointmentController(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettings)
        {
            _Configuration = configuration;
            // The organisation id comes from the session profile when one exists, otherwise from
            // the OrgId request header. A missing or non-numeric header makes Int32.Parse throw,
            // so the controller cannot be constructed and no action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            this.appSettings = _appSettings;
        }
        /// <summary>
        /// Each read of this property builds a new MyAppointmentDB, so no data-access state is
        /// carried between calls.
        /// </summary>
        private MyAppointmentDB MyAppointmentDBClient
        {
            get
            {
                return new MyAppointmentDB(strConnectionString);
            }
        }
        /// <summary>
        /// Like MyAppointmentDBClient, each access gives a new clConn bound to the same
        /// organisation connection string; it is used only for the raw status lookup after saving
        /// an appointment.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        [HttpPost]
        public async Task<CommonDataOut> ProviderMasterListGet()
        {
            ProviderMasterIn providerMasterIn = new ProviderMasterIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // The body is read manually as a string instead of being model-bound, then
                // deserialized into the input type.
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                providerMasterIn = JsonConvert.DeserializeObject<ProviderMasterIn>(body.ToString());

                ProviderMasterList ProviderMasterListObj = await MyAppointmentDBClient.ProviderMasterListGet(providerMasterIn);
                commonDataOutObj.StatusCode = ProviderMasterListObj.StatusCode;
                commonDataOutObj.StatusMessage = ProviderMasterListObj.StatusMessage;
                // The whole ProviderMasterList, status fields included, is serialized and
                // encrypted into Data, while its status code and message are also copied to the
                // outer envelope.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ProviderMasterListObj));

                return commonDataOutObj;
            }
            catch (Exception exObj)
            {
                Log.Error(exObj, exObj.Message);
            }
            // Reached only after an exception, which returns whatever the envelope held when the
            // failure occurred; if it happened before the data call, that is a new CommonDataOut
            // with default values.
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> AddProviderAppointment()
        {
            ProviderAppointment providerAppointmentObj = new ProviderAppointment();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    providerAppointmentObj = JsonConvert.DeserializeObject<ProviderAppointment>(body);
                }
                // The returned long is read as the new appointment's Id when positive, and as an
                // error code otherwise.
                long Result = await MyAppointmentDBClient.AddProviderAppointment(providerAppointmentObj);
                if (Result > 0)
                {
                    // Reads back the status of the row just saved, so the alert below depends on
                    // the status the database stored rather than on the request.
                    string selectQuery = "Select StatusId FROM sSupport.tProviderAppointment  WITH (NOLOCK) WHERE Id = @Id";
                    var dsLogInOut = await clConnObj.getDataSetAsync(selectQuery, CommandType.Text, new SqlParameter("@Id", Result));
                    // The block is entered only when Common.CheckDsIsNull returns true, and it
                    // then reads the first row of the first table.
                    if (Common.CheckDsIsNull(dsLogInOut))
                    {
                        SMSPredefine smsPredefineObj = new SMSPredefine();
                        smsPredefineObj.FirstAppointmentId = Result;
                        smsPredefineObj.ScriptType = "StoredProcedure";
                        smsPredefineObj.IsMobileNotification = true;
                        smsPredefineObj.UserId = SecuritySession.UserProfile.UserId;
                        smsPredefineObj.OrgId = SecuritySession.UserProfile.OrgId;
                        AlertNotification alertNotificationObj = new AlertNotification(strConnectionString, _Configuration, appSettings);
                        // An empty StatusId leaves statusNew at 0. For example, Result 57 with a
                        // blank StatusId gives 0, and the alert is sent only if 0 equals the New
                        // status value.
                        int statusNew = 0;
                        if (!String.IsNullOrEmpty(dsLogInOut.Tables[0].Rows[0]["StatusId"].ToString()))
                        {
                            statusNew = Int32.Parse(dsLogInOut.Tables[0].Rows[0]["StatusId"].ToString());
                        }
                        // The alert uses the ProviderAppointmentCreate event code and the
                        // session's organisation and user. If it throws, the catch below returns
                        // -1 even though the appointment has already been saved.
                        if (statusNew == Convert.ToInt32(ProviderAppointmentStatusEnums.ProviderAppointmentStatus.New))
                        {
                            await alertNotificationObj.SendAlert((Int16)SMSAlertEventCodeEnum.SMSAlertEventCode.ProviderAppointmentCreate, smsPredefineObj, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                    }
                    // On success Data carries the new Id, serialized and encrypted. The envelope
                    // status is always 1, whether or not an alert was sent.
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Record Save Successfully.";
                }
                else if (Result == -102)
                {
                    // -102 from the data layer means an appointment already exists for this
                    // employee.
                    commonDataOutObj.StatusCode = -102;
                    commonDataOutObj.StatusMessage = "Appointment has Already been Created for this Employee.";
                }
                else if (Result == -300)
                {
                    // -300 means no numbering prefix is configured.
                    commonDataOutObj.StatusCode = -300;
                    commonDataOutObj.StatusMessage = "Prefix is not Set";
                }
                else
                {
                    // Any other non-positive result, such as 0 or -5, is reported as -101.
                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "Error in data";
                }
            }
            catch (Exception exObj)
            {
                Log.Error(exObj, exObj.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> MyAppointmentListGet()
        {
            ProviderAppointment providerAppointmentObj = new ProviderAppointment();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                providerAppointmentObj = JsonConvert.DeserializeObject<ProviderAppointment>(body);

                var providerAppointmentList = await MyAppointmentDBClient.MyAppointmentListGet(providerAppointmentObj);

                // Status depends only on the row count of the first table. With rows, Data is the
                // whole encrypted DataSet and the status is 1; with none, Data is null and the
                // status is 0. A DataSet with no tables throws and ends in the -1 branch.
                return new CommonDataOut()
                {
                    Data = (providerAppointmentList.Tables[0].Rows.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(providerAppointmentList)) : null,
                    StatusCode = (providerAppointmentList.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (providerAppointmentList.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exObj)
            {
                Log.Error(exObj, exObj.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }
        /// <summary>
        /// Same flow as MyAppointmentListGet but calls SetUpLocationGet. No HTTP method attribute
        /// is applied here.
        /// </summary>
        public async Task<CommonDataOut> SetUpLocationGet()
        {
            ProviderAppointment providerAppointmentObj = new ProviderAppointment();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                providerAppointmentObj = JsonConvert.DeserializeObject<ProviderAppointment>(body);

                var providerAppointmentList = await MyAppointmentDBClient.SetUpLocationGet(providerAppointmentObj);

                // An empty first table gives status 0 with the message that the employee is not
                // frozen for the current round.
                return new CommonDataOut()
                {
                    Data = (providerAppointmentList.Tables[0].Rows.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(providerAppointmentList)) : null,
                    StatusCode = (providerAppointmentList.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (providerAppointmentList.Tables[0].Rows.Count > 0) ? "Success" : "Request Administrator : Employee is not freeze for current round!!"
                };
            }
            catch (Exception exObj)
            {
                Log.Error(exObj, exObj.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }
        /// <summary>
        /// Same flow again, using AssignAppointerGet. An empty result gives status 0 with an empty
        /// message.
        /// </summary>
        public async Task<CommonDataOut> AssignAppointerGet()
        {
            ProviderAppointment providerAppointmentObj = new ProviderAppointment();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                providerAppointmentObj = JsonConvert.DeserializeObject<ProviderAppointment>(body);

                var appointerList = await MyAppointmentDBClient.AssignAppointerGet(providerAppointmentObj);

                return new CommonDataOut()
                {
                    Data = (appointerList.Tables[0].Rows.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointerList)) : null,
                    StatusCode = (appointerList.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (appointerList.Tables[0].Rows.Count > 0) ? "Success" : ""
                };
            }
            catch (Exception exObj)
            {
                Log.Error(exObj, exObj.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }
        /// <summary>
        /// Takes no request body and needs no input model.
        /// </summary>
        [HttpGet]
        public async Task<CommonDataOut> ProviderIdGet()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                int providerAppointmentList = await MyAppointmentDBClient.ProviderIdGet();

                // A positive id gives status 1 and the encrypted id in Data. Zero or a negative
                // value gives status 0, null Data and the "Freeze Round!!!" message.
                return new CommonDataOut()
                {
                    Data = (providerAppointmentList > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(providerAppointmentList)) : null,
                    StatusCode = (providerAppointmentList > 0) ? 1 : 0,
                    StatusMessage = (providerAppointmentList > 0) ? "Success" : "Freeze Round!!!"
                };
            }
            catch (Exception exObj)
            {
                Log.Error(exObj, exObj.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }
        /// <summary>
        /// Searches employees through GetHrEmployeeSearchDetails; the whole flow runs inside the
        /// using block.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHrEmployeeSearchDetails()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    EmployeeSearch employeeSearchObj = JsonConvert.DeserializeObject<EmployeeSearch>(body.ToString());
                    List<EmployeeSearchDetail> getEmployeeContactDetails = await MyAppointmentDBClient.GetHrEmployeeSearchDetails(employeeSearchObj);

                    // Success is reported as 1 even when the list is empty, since there is no
                    // count check.
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(getEmployeeContactDetails)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception exObj)
            {
                Log.Error(exObj, exObj.Message);
            }
            // Unlike the other actions, a failure here is reported as status 0 with a retry
            // message, not -1.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Same flow as GetHrEmployeeSearchDetails, but calls GetHrVertigoEmployeeSearchDetails and
        /// returns the same status codes.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHrVertigoEmployeeSearchDetails()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    EmployeeSearch employeeSearchObj = JsonConvert.DeserializeObject<EmployeeSearch>(body.ToString());
                    List<EmployeeSearchDetail> getEmployeeSearchDetails = await MyAppointmentDBClient.GetHrVertigoEmployeeSearchDetails(employeeSearchObj);

                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(getEmployeeSearchDetails)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception exObj)
            {
                Log.Error(exObj, exObj.Message);
            }
            // Reached only after an exception was logged; callers see status 0 and no Data.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
