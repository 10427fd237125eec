/*
 * Serves versioned, bearer-authenticated POST endpoints for appointment scheduling, patient
 * dependents, time slots, employee search and registration, designations and configuration
 * lookups. Most actions read the raw request body as text, deserialize it with Newtonsoft.Json,
 * and overwrite organization, store location or user fields with values from the session profile.
 * They then call a data-access object that is built fresh from the per-organization connection
 * options chosen in the constructor. Results are serialized to JSON, passed through
 * Common.EncryptAPIData_unicode and wrapped in a CommonDataOut with a status code and message.
 * Most actions catch any exception, log it through Serilog and return status 0 with a retry
 * message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using static LordeFen.Core.Common.Common;
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Provides endpoints for managing appointments and patient-related details.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class AppointmentController : ControllerBase
    {
        /// <summary>
        /// Set once per controller instance in the constructor for the caller's organization. The
        /// AppointmentSchedulingDB, EmployeeDetailsDB and SecurityDB accessors below all receive
        /// it, so every query made during one request uses the same organization's connection
        /// settings.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Read only in the constructor for the connection-string lookup. The actions read user
        /// settings through ConfigurationHelper instead.
        /// </summary>
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        /// <summary>
        /// Used only by GetDesignationList, which stores its result in this cache under one fixed
        /// key.
        /// </summary>
        private readonly LordeFen.Core.Framework.BaseFrameworkBE.ICache Cache;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AppointmentController"/> class with dependency injection.
        /// </summary>
        /// <param name="_strConnectionString">The connection string options for database access.</param>
        /// <param name="context">The HTTP context accessor for request-specific data.</param>
        /// <param name="configuration">The configuration provider for application settings.</param>
        /// <param name="cache">The cache interface for caching data.</param>
        public AppointmentController(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
            Microsoft.AspNetCore.Http.IHttpContextAccessor context,
            Microsoft.Extensions.Configuration.IConfiguration configuration,
            LordeFen.Core.Framework.BaseFrameworkBE.ICache cache)
        {
            // Configuration must be assigned before the next line, because the connection-string
            // lookup reads it.
            _Configuration = configuration;
            // The organization id comes from the session profile when one exists. Otherwise it is
            // parsed from the OrgId request header. If that header is missing or not numeric,
            // int.Parse throws, the controller cannot be constructed, and no action runs.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Cache = cache;
        }

        /// <summary>
        /// Gets an instance of <see cref="AppointmentSchedulingDB"/> for appointment-related database operations.
        /// </summary>
        private AppointmentSchedulingDB AppointmentSchedulingClient
        {
            // Each read builds a new AppointmentSchedulingDB from the shared options. An action
            // that reads the property twice therefore works with two separate instances.
            get
            {
                return new AppointmentSchedulingDB(strConnectionString);
            }
        }

        /// <summary>
        /// Gets an instance of <see cref="EmployeeDetailsDB"/> for employee-related database operations.
        /// </summary>
        private EmployeeDetailsDB employeeDetailsDB
        {
            // Also builds a new instance on every read. SaveEmployeeDetail uses it for the licence
            // limit check and for the personal and communication writes.
            get
            {
                return new EmployeeDetailsDB(strConnectionString);
            }
        }

        /// <summary>
        /// Gets an instance of <see cref="SecurityDB"/> for user security related database operations.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            // Public, unlike the other two accessors, but it likewise creates a new SecurityDB on
            // each read. Only GetLicensedEmployee uses it.
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }
        /// <summary>
        /// Retrieves a list of searched appointments based on provided filters.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the list of appointments or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentSearchedList()
        {
            AppointmentScheduling model = new AppointmentScheduling();
            try
            {
                // The body is read by hand rather than bound by MVC. If deserialization yields
                // null, the assignment of OrgId throws a NullReferenceException, which the catch
                // turns into the generic retry response.
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var appointment = body;
                    var appointmentSearch = Newtonsoft.Json.JsonConvert.DeserializeObject<AppointmentScheduling>(appointment.ToString());
                    // Organization and store location are taken from the session and replace any
                    // values the client sent in the search object.
                    appointmentSearch.OrgId = SecuritySession.UserProfile.OrgId;
                    appointmentSearch.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                    // When this user setting is true, the employee store location filter is also
                    // pinned to the session's store. Convert.ToBoolean treats null as false but
                    // throws on text other than true or false, which ends in the retry response.
                    if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    {
                        appointmentSearch.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    }

                    var appointmentList = await AppointmentSchedulingClient.GetAppointmentSchedulingList(appointmentSearch);
                    // StatusCode is 1 when the list has rows and 0 otherwise. The encrypted list
                    // is sent in both cases, so an empty search still returns Data holding an
                    // empty JSON array with the not-found message.
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(appointmentList)), StatusCode = appointmentList.Count > 0 ? 1 : 0, StatusMessage = appointmentList.Count > 0 ? "Success" : "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Reached only after an exception has been logged. Data is left unset, so clients must
            // check StatusCode before reading it.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Creates a new appointment or updates an existing one based on the provided data.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the appointment ID or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateAppointment()
        {
            AppointmentScheduling model = new AppointmentScheduling();
            
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var appointment = body;
                    var appointmentRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<AppointmentScheduling>(appointment.ToString());
                    // The creating user and store location come from the session even when an
                    // existing appointment is being updated, replacing client values. OrgId is not
                    // set here, unlike in the search action.
                    appointmentRequest.CreatedUserId = SecuritySession.UserProfile.UserId;
                    appointmentRequest.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // An Id of exactly 0 creates a new appointment. Any other Id, including a
                    // negative one, is sent to UpdateAppointmentScheduling. Both calls must return
                    // a numeric id, which is compared against 0 below.
                    var id = appointmentRequest.Id == 0 ? await AppointmentSchedulingClient.CreateAppointment(appointmentRequest) : await AppointmentSchedulingClient.UpdateAppointmentScheduling(appointmentRequest);
                    // For example, an update returning 42 gives StatusCode 1 with Data holding the
                    // encrypted text 42. A result of 0 or less gives StatusCode 0 and the
                    // not-found message, but the encrypted value is still sent.
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(id)), StatusCode = id > 0 ? 1 : 0, StatusMessage = id > 0 ? "Success" : "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Retrieves the appointment form lists for the current user's store location and organization.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the form lists or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAppintmentFormList()
        {
            try
            {
                // Store location and organization come only from the session, and the boolean
                // argument is fixed at false. StatusCode is 1 whenever the call returns without
                // throwing, even if the lists are empty.
                var returnRes = await AppointmentSchedulingClient.GetAppointmentFormLists(SecuritySession.UserProfile.StoreLocationId, false, SecuritySession.UserProfile.OrgId);
                return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Retrieves a list of dependents relevant to the patient.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the list of dependents or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDependentList()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var appointment = body;
                    // The body is read as a PatientRegister. Only MainTypeId, PatientCode, Id and
                    // DependentId are used from it.
                    var requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<PatientRegister>(appointment.ToString());
                    // Loads family entries for the patient code and main type within the session's
                    // organization and location. The 0 argument is passed through unchanged.
                    var dependent = await AppointmentSchedulingClient.GetEmployeeFamilyNameRelation(SecuritySession.UserProfile.OrgId, requestData.MainTypeId, 0, requestData.PatientCode, SecuritySession.UserProfile.LocationId);
                    var returnRes = new List<CommonIDTitle<long, string>>();
                    // Every entry with a positive EmployeeId is kept. Entries with EmployeeId 0 or
                    // less are dropped unless MainTypeId is 8 or 7. For those main types, when
                    // sHrm.IsShowDependent is false, such an entry survives only if the request Id
                    // is positive and DependentId equals the entry Id. For example, MainTypeId 7
                    // with the setting false, request Id 5 and DependentId 12 returns every
                    // employee entry plus only the non-employee entry whose Id is 12.
                    foreach (var item in dependent)
                    {
                        var unit = new CommonIDTitle<long, string>();
                        if (item.EmployeeId <= 0)
                        {
                            if (requestData.MainTypeId == 0)
                                continue;

                            if (requestData.MainTypeId != 8 && requestData.MainTypeId != 7)
                                continue;

                            // When the setting is true, non-employee entries for main types 8 and
                            // 7 are kept without the id checks below.
                            if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")))
                            {
                                if (String.IsNullOrEmpty(requestData.Id.ToString()))
                                    continue;

                                // long.Parse throws if Id does not render as an integer. The whole
                                // action then falls through to the retry response instead of
                                // skipping one entry.
                                if (long.Parse(requestData.Id.ToString()) <= 0)
                                    continue;

                                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")))
                                    continue;

                                // Both ids are compared as text, so they must render identically.
                                // For example, 12 and 12 match.
                                if (requestData.DependentId.ToString() != item.Id.ToString())
                                    continue;
                            }
                        }

                        // Only the entry's Id and Name are copied into the response. Output order
                        // follows the order returned by the data-access call.
                        unit.Title = item.Name;
                        unit.Id = item.Id;
                        returnRes.Add(unit);
                    }
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Retrieves the gender of a person based on the provided ID and title.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the gender or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetGender()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var appointment = body;
                    // The body must be an object with a long Id and an int Title, and both are
                    // passed unchanged to GetGender. A null result from deserialization throws on
                    // gender.Id and is caught below.
                    var gender = Newtonsoft.Json.JsonConvert.DeserializeObject<CommonIDTitle<long, int>>(appointment.ToString());
                    var returnRes = await AppointmentSchedulingClient.GetGender(gender.Id, gender.Title);
                    return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Retrieves the age based on the provided ID and title.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the age or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAge()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var appointment = body;
                    // Same body shape as GetGender, with both values passed to GetAge. StatusCode
                    // is 1 whenever no exception occurs.
                    var age = Newtonsoft.Json.JsonConvert.DeserializeObject<CommonIDTitle<long, int>>(appointment.ToString());
                    var returnRes = await AppointmentSchedulingClient.GetAge(age.Id, age.Title);
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Retrieves a list of time slots based on the provided request.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the list of time slots or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetTimeSlotList()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var timeSlot = body;
                    var requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestTimeSlot>(timeSlot.ToString());
                    // Store location and organization come from the session, while date, main
                    // type, setup id and doctor employee id come from the client. The boolean
                    // argument is fixed at false, as in GetAppintmentFormList.
                    var returnRes = await AppointmentSchedulingClient.GetTimeSlot(SecuritySession.UserProfile.StoreLocationId, false, SecuritySession.UserProfile.OrgId, requestData.AppointmentDate, requestData.MainTypeId,
                        requestData.SetupId, requestData.DoctorEmployeeId);
                    return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Retrieves the employee detail form lists.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the form lists or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDetailFormList()
        {
            try
            {
                // Takes no request body and passes no arguments or session values. StatusCode is 1
                // whenever the call succeeds.
                var returnRes = await AppointmentSchedulingClient.GetEmployeeDetailFormLists();
                return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Searches for employee details based on the provided search criteria.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the search results or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeSearchResult()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var employee = body;
                    var employeeSearch = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeSearch>(employee.ToString());
                    // The search object is passed exactly as sent. Unlike the appointment search,
                    // no session organization or location is applied to it.
                    var returnRes = await AppointmentSchedulingClient.GetEmployeeDetails(employeeSearch);
                    return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Searches for employee details based on the provided search criteria.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the search results or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> MobileGetEmployeeSearchResult()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var employee = body;
                    var employeeSearch = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeSearch>(employee.ToString());
                    // Same flow as GetEmployeeSearchResult, but the search goes to
                    // MobileGetEmployeeDetails.
                    var returnRes = await AppointmentSchedulingClient.MobileGetEmployeeDetails(employeeSearch);
                    return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Same flow again, routed to GetEmployeeDetailsNew. Like the other two employee searches,
        /// it returns StatusCode 1 whenever no exception occurs, even for an empty result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeSearchNewResult()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var employee = body;
                    var employeeSearch = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeSearch>(employee.ToString());
                    var returnRes = await AppointmentSchedulingClient.GetEmployeeDetailsNew(employeeSearch);
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Get License employee service
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetLicensedEmployee()
        {
            // Starts as false and stays false when CheckDsIsNull returns false for the dataset or
            // when any step throws. A configuration failure is therefore treated the same as an
            // unlicensed setup.
            bool IsLicensedEmployee = false;
            try
            {
                var SystemConfiguration = await SecurityServiceClient.GetSystemConfiguration(Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
                if (CheckDsIsNull(SystemConfiguration))
                {
                    // Reads the IsLicensedEmployee column of the first row of the first table.
                    // Text other than true or false makes Convert.ToBoolean throw, which is logged
                    // and leaves the result false.
                    IsLicensedEmployee = Convert.ToBoolean(SystemConfiguration.Tables[0].Rows[0]["IsLicensedEmployee"].ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return IsLicensedEmployee;
        }

        /// <summary>
        /// Saves employee details in the doctor appointment form.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the employee ID or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveEmployeeDetail()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var request = body;
                    var applicationRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeDataModel>(request.ToString());
                    List<CommonIDTitle<long, string>> dependentList = new List<CommonIDTitle<long, string>>();
                    long EmployeeId = 0;

                    // The licensing flag and the licensed-employee limit check are both read
                    // before anything is written for the new employee.
                    var IsLicensedEmployee = await GetLicensedEmployee();

                    var ReturnData = await employeeDetailsDB.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                    // When licensing is on and the limit check returns -104, the action stops with
                    // StatusCode -101 and empId 0, having written nothing. When licensing is off,
                    // the same -104 still lets the employee be saved and is reported at the end.
                    if (IsLicensedEmployee && ReturnData == -104)
                    {
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(new { empId = EmployeeId, dependentList = dependentList })), StatusCode = -101, StatusMessage = "Your extra Employee limit has been exceeded please contact your Administrator" };

                    }
                    // Joining and birth dates at or before 01/01/1900 are raised to that floor
                    // value, and an empty last name becomes a single space. Location, store
                    // location, organization and user ids come from the session rather than the
                    // request.
                    var employeeDetails = new LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeDetails
                    {
                        Code = applicationRequest.employeeDetail.Code,
                        FirstName = applicationRequest.employeeDetail.FirstName,
                        MiddleName = applicationRequest.employeeDetail.MiddleName,
                        LastName = string.IsNullOrEmpty(applicationRequest.employeeDetail.LastName) ? " " : applicationRequest.employeeDetail.LastName,
                        IsObsolete = applicationRequest.employeeDetail.IsObsolete,
                        ProcessTypeId = applicationRequest.jobDetail.ProcessTypeId,
                        EmployeeDesignation = applicationRequest.jobDetail.EmployeeDesignation,
                        EmployeeDesignationId = applicationRequest.jobDetail.EmployeeDesignationId,
                        DateOfJoining = applicationRequest.jobDetail.DateOfJoining <= Convert.ToDateTime("01/01/1900") ? Convert.ToDateTime("01/01/1900") : applicationRequest.jobDetail.DateOfJoining,
                        EmployeeTypeId = applicationRequest.jobDetail.EmployeeTypeId,

                        DateOfBirth = applicationRequest.employeeDetail.DateOfBirth <= Convert.ToDateTime("01/01/1900") ? Convert.ToDateTime("01/01/1900") : applicationRequest.employeeDetail.DateOfBirth,
                        IsBirthDateUnknown = applicationRequest.employeeDetail.IsBirthDateUnknown,
                        GenderId = applicationRequest.employeeDetail.GenderId,
                        StatusId = applicationRequest.employeeDetail.StatusId,
                        WorkLocationId = applicationRequest.employeeDetail.WorkLocationId,
                        DepartmentId = applicationRequest.employeeDetail.DepartmentId,
                        EmployeeLocationId = SecuritySession.UserProfile.LocationId,
                        CreatedUserId = SecuritySession.UserProfile.UserId,
                        UpdatedUserId = SecuritySession.UserProfile.UserId,
                        IsTemporaryRegistration = applicationRequest.employeeDetail.IsTemporaryRegistration,
                        TemporaryCode = applicationRequest.employeeDetail.TemporaryCode,
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                        OrgId = SecuritySession.UserProfile.OrgId,
                        TargetGroupId = applicationRequest.jobDetail.TargetGroupId
                    };

                    // The returned id links every write that follows. The self entry is placed
                    // first in dependentList.
                    EmployeeId = await AppointmentSchedulingClient.CreateEmployeeDetails(SecuritySession.UserProfile.OrgId, employeeDetails);
                    // For example, first name X with an empty last name gives the title "SELF - X
                    // ", with two trailing spaces, because the last name was replaced by a space
                    // above.
                    dependentList.Add(new CommonIDTitle<long, string> { Id = EmployeeId, Title = "SELF - " + employeeDetails.FirstName + " " + employeeDetails.LastName });

                    // Job details reuse the new EmployeeId and the same clamped joining date.
                    // ActiveUpto is set to DateTime.MinValue.
                    var employeeJobDetail = new LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeJobDetails
                    {
                        EmployeeId = EmployeeId,
                        EmployeeLocationId = SecuritySession.UserProfile.LocationId,
                        OrganizationDepartmentId = applicationRequest.jobDetail.OrganizationDepartmentId,
                        EmployeeCompanyId = applicationRequest.jobDetail.EmployeeCompanyId,
                        EmployeeTypeId = applicationRequest.jobDetail.EmployeeTypeId,
                        ContractorId = applicationRequest.jobDetail.ContractorId,
                        EmployeeJobTitleId = applicationRequest.jobDetail.EmployeeJobTitleId,
                        SkillId = applicationRequest.jobDetail.SkillId,
                        EmployeeDesignation = applicationRequest.jobDetail.EmployeeDesignation,
                        EmployeeDesignationId = applicationRequest.jobDetail.EmployeeDesignationId,
                        DateOfJoining = applicationRequest.jobDetail.DateOfJoining <= Convert.ToDateTime("01/01/1900") ? Convert.ToDateTime("01/01/1900") : applicationRequest.jobDetail.DateOfJoining,
                        ActiveUpto = DateTime.MinValue,
                        MedicalCoverageId = applicationRequest.jobDetail.MedicalCoverageId,
                        EmployeeGroupId = applicationRequest.jobDetail.EmployeeGroupId,
                        DesignatedPositionId = applicationRequest.jobDetail.DesignatedPositionId,
                        GradeId = applicationRequest.jobDetail.GradeId,
                        EmployeeSubTypeId = applicationRequest.jobDetail.EmployeeSubTypeId,
                        EmployeeGroupCode = applicationRequest.jobDetail.EmployeeGroupCode,
                        EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                        ProcessTypeId = applicationRequest.jobDetail.ProcessTypeId,
                        RawMaterialUsed = applicationRequest.jobDetail.RawMaterialUsed
                    };

                    // The employee writes are awaited one after another. If a later write throws,
                    // the earlier ones have already been issued, and the catch returns the retry
                    // response without the new id.
                    await AppointmentSchedulingClient.ModifyEmployeeJobDetails(employeeJobDetail);

                    // Personal details carry the clamped birth date and map UUIDNo to UIDNumber.
                    // FirstAidDate is set to the same 1900 floor value and IsHistoryForward is set
                    // to true.
                    var employeePersonalDetails = new LordeFen.Core.Business.Hrm.EmployeeBE.EmployeePersonalDetail
                    {
                        BloodGroupId = applicationRequest.employeeDetail.BloodGroupId,
                        UIDNumber = applicationRequest.employeeDetail.UUIDNo,
                        DateOfBirth = applicationRequest.employeeDetail.DateOfBirth <= Convert.ToDateTime("01/01/1900") ? Convert.ToDateTime("01/01/1900") : applicationRequest.employeeDetail.DateOfBirth,
                        GenderId = applicationRequest.employeeDetail.GenderId,
                        EmployeeId = EmployeeId,
                        UpdatedUserId = SecuritySession.UserProfile.UserId,
                        FirstAidDate = new DateTime(1900, 1, 1),
                        IsHistoryForward = true
                    };

                    await employeeDetailsDB.UpdateEmployeePersonalDetails(employeePersonalDetails);
                    // Mobile number and personal email are saved under the new employee id, with
                    // the session user recorded as both creator and updater.
                    await employeeDetailsDB.CreateEmployeeCommunicationDetailsNew(SecuritySession.UserProfile.OrgId, EmployeeId, new LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCommunication
                    {
                        EmployeeId = EmployeeId,
                        MobileNumber = applicationRequest.employeeDetail.MobileNo,
                        PersonalEmail = applicationRequest.employeeDetail.PersonalEmail,
                        CreatedUserId = SecuritySession.UserProfile.UserId,
                        UpdatedUserId = SecuritySession.UserProfile.UserId
                    });

                    List<EmployeeFamilyDetails> employeeFamilyDetails = new List<EmployeeFamilyDetails>();
                    // A null familyDetail list makes this loop throw, which ends in the retry
                    // response. For each member, a birth date is kept only if it is present and
                    // later than the floor value. Otherwise the floor value is stored and Age is
                    // "0".
                    foreach (var item in applicationRequest.familyDetail)
                    {
                        employeeFamilyDetails.Add(new EmployeeFamilyDetails
                        {
                            Relationship = item.Relationship,
                            RelationshipId = item.RelationshipId,
                            Name = item.Name,
                            BloodGroup = item.BloodGroup,
                            BloodGroupId = item.BloodGroupId,
                            DateOfBirth = item.DateOfBirth != null && Convert.ToDateTime(item.DateOfBirth) > Convert.ToDateTime("01/01/1900") ? Convert.ToDateTime(item.DateOfBirth) : Convert.ToDateTime("01/01/1900"),
                            GenderId = item.GenderId,
                            Age = item.DateOfBirth != null && Convert.ToDateTime(item.DateOfBirth) > Convert.ToDateTime("01/01/1900") ? Convert.ToString(DateTime.Now.Year - Convert.ToDateTime(item.DateOfBirth).Year - (Convert.ToDateTime(item.DateOfBirth).Date.AddYears(DateTime.Now.Year - Convert.ToDateTime(item.DateOfBirth).Year) > DateTime.Now.Date ? 1 : 0)) : "0",
                            UpdatedUserId = SecuritySession.UserProfile.UserId,
                            IsActive = false
                        });
                    }

                    // The id and title pairs returned for the saved family members are appended
                    // after the self entry.
                    dependentList.AddRange(
                        await AppointmentSchedulingClient.CreateEmployeeFamilyDetails(SecuritySession.UserProfile.OrgId, EmployeeId, employeeFamilyDetails));
                    // Reached with -104 only when licensing is off. The employee has already been
                    // saved, yet StatusCode is -104, and the limit message is shown when an id was
                    // created.
                    if (ReturnData == -104)
                    {
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(new { empId = EmployeeId, dependentList = dependentList })), StatusCode = ReturnData, StatusMessage = EmployeeId > 0 ? "Your extra Employee limit has been exceeded please contact your Administrator" : "No record found!!!" };
                    }
                    // StatusCode is 1 for a positive employee id and 0 otherwise. Data always
                    // carries both empId and dependentList.
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(new { empId = EmployeeId, dependentList = dependentList })), StatusCode = EmployeeId > 0 ? 1 : 0, StatusMessage = EmployeeId > 0 ? "Success" : "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Retrieves a list of designations.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the list of designations or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDesignationList()
        {
            try
            {
                // The designation lookup is passed to the cache as a factory together with a fixed
                // key, so the cache decides whether the database is queried on this call.
                var returnRes = await Cache.GetOrAddAsync("GetDesignationListNg", () =>
                {
                    return AppointmentSchedulingClient.GetDesignationList();
                });
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Searches the screen detail based on the provided MainTypeId.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the screen detail or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> SearchscreenDetail()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var mainTypeId = body;
                    // The body must be a bare JSON integer, such as 3. An object body makes
                    // deserialization throw, which ends in the retry response.
                    var MainTypeId = Newtonsoft.Json.JsonConvert.DeserializeObject<int>(mainTypeId.ToString());
                    var returnRes = await AppointmentSchedulingClient.SearchscreenDetail(MainTypeId);
                    // The result is a string. A null or empty value gives StatusCode 0 with the
                    // not-found message, while Data still carries its encrypted serialization.
                    return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = !String.IsNullOrEmpty(returnRes) ? 1 : 0, StatusMessage = !String.IsNullOrEmpty(returnRes) ? "Success" : "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Retrieves configuration values for a list of keys.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing a list of key-value pairs or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetConfigurationValue()
        {
            // This action has no try/catch. A malformed body or a failing configuration lookup
            // propagates out of the action instead of producing the retry response.
            using (var reader = new StreamReader(Request.Body))
            {
                var body = await reader.ReadToEndAsync();
                var configurationValue = body;
                var configurationKey = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(configurationValue.ToString());
                // Each requested key becomes one Id and Title pair holding the key and its user
                // configuration value, in request order. Duplicate keys produce duplicate pairs,
                // and an empty list produces an empty result with StatusCode 1.
                var returnRes = configurationKey.Select(k => new LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<string, string> { Id = k, Title = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue(k) }).ToList();
                return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = 1, StatusMessage = "Success" };
            }
        }

        /// <summary>
        /// Searches for dependence descriptions by course ID.
        /// </summary>
        /// <returns>A <see cref="CommonDataOut"/> containing the description or an error status.</returns>
        [HttpPost]
        public async Task<CommonDataOut> SearchDependenceDescription()
        {
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var course = body;
                    // As in SearchscreenDetail, the body must be a bare JSON integer, which is
                    // read here as the course id.
                    var courseId = Newtonsoft.Json.JsonConvert.DeserializeObject<int>(course.ToString());
                    var returnRes = await AppointmentSchedulingClient.SearchDependenceDescription(courseId);
                    // An empty or null description gives StatusCode 0. Any non-empty string counts
                    // as success.
                    return new CommonDataOut { Data =  Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnRes)), StatusCode = !String.IsNullOrEmpty(returnRes) ? 1 : 0, StatusMessage = !String.IsNullOrEmpty(returnRes) ? "Success" : "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
