/*
 * Exposes wellness appointment scheduling over a versioned, JWT-authorized HTTP POST API:
 * searching appointments, creating or updating them, and serving lookups such as age, gender,
 * dependents, time slots, form lists, dropdowns and user configuration values. Most actions read
 * the whole request body as text, deserialize it with Newtonsoft.Json, overwrite organisation,
 * location or user fields from SecuritySession.UserProfile, and call a
 * WellnessAppointmentSchedulingDB. That DB object is bound to the per-organisation connection
 * string chosen in the constructor. The result is serialized to JSON, passed through
 * Common.EncryptAPIData_unicode and returned in a CommonDataOut with a numeric StatusCode and
 * message. Exceptions in most actions are logged through Serilog and turned into StatusCode 0 with
 * "Please try again" and no Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route yields URLs of the form api/v1.0/WellnessAppointmentScheduling/ActionName, so each
    /// public action below is reached by its method name, and every request must carry a JWT bearer
    /// token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4)]
    public class WellnessAppointmentSchedulingController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the caller's organisation, resolved once per controller instance
        /// and shared by every DB helper the instance creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> _appSettings;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Picks the database by organisation before any action runs, so each later query in this
        /// request goes to that organisation's store.
        /// </summary>
        public WellnessAppointmentSchedulingController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSettings)
        {
            _Configuration = configuration;
            // The session profile's OrgId wins; only when there is no profile is the OrgId request
            // header used, and int.Parse then throws if that header is absent or not a whole
            // number, which fails construction of the controller.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            _appSettings = appSettings;
        }
        /// <summary>
        /// Builds a new WellnessAppointmentSchedulingDB on every access, so two uses inside one
        /// action get two separate instances sharing the same connection settings.
        /// </summary>
        WellnessAppointmentSchedulingDB WellnessAppointmentSchedulingClient
        {
            get
            {
                return new WellnessAppointmentSchedulingDB(strConnectionString, _Configuration, _appSettings);
            }
        }
        /// <summary>
        /// Also creates a fresh instance per access, bound only to the organisation's connection
        /// settings.
        /// </summary>
        EmployeeDetailsDB employeeDetailsDB
        {
            get
            {
                return new EmployeeDetailsDB(strConnectionString);
            }
        }

        /// <summary>
        /// Returns appointments matching the posted filter, scoped to the caller's organisation and
        /// store location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessAppointmentSearchedList()
        {
            // Pre-initialised so the variable is definitely assigned outside the using block where
            // it is used.
            AppointmentScheduling jsonData = new AppointmentScheduling();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var reqData = body;
                    // An empty body deserializes to null, and the next line then throws; the catch
                    // turns that into the "Please try again" response.
                    jsonData = JsonConvert.DeserializeObject<AppointmentScheduling>(reqData.ToString());
                    // Organisation and store location always come from the session, replacing
                    // whatever the client sent, so a search cannot reach another tenant's data.
                    jsonData.OrgId = SecuritySession.UserProfile.OrgId;
                    jsonData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // The employee-location filter is applied only when this user setting reads as
                    // true; a missing value converts to false, while text that is not a boolean
                    // throws and ends in the catch.
                    if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    {
                        jsonData.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    }
                }

                var WDData = await WellnessAppointmentSchedulingClient.GetWellnessAppointmentSchedulingList(jsonData);
                var encryptedData = JsonConvert.SerializeObject(WDData);
                // An empty result is still serialized and returned in Data, but with StatusCode 0
                // and "No record found!!!" so the client can tell it apart from a hit (1).
                var StatusCode = WDData.Count > 0 ? 1 : 0;
                var StatusMessage = WDData.Count > 0 ? "Success" : "No record found!!!";

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(encryptedData!),
                    StatusCode = StatusCode,
                    StatusMessage = StatusMessage,
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Looks up employees from a posted EmployeeSearch and passes it to the DB unchanged, with
        /// no session scoping added here; any completed lookup, even an empty one, reports
        /// StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeSearchResult()
        {

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var reqData = body;
                    var jsonData = JsonConvert.DeserializeObject<EmployeeSearch>(reqData.ToString());

                    var WDData = await WellnessAppointmentSchedulingClient.GetEmployeeDetails(jsonData);
                    var encryptedData = JsonConvert.SerializeObject(WDData);

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(encryptedData!),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Expects a body with a long Id and an int Title, both handed straight to the DB age
        /// lookup; the result is returned as-is with StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAge()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var reqData = body;
                    var jsonData = JsonConvert.DeserializeObject<CommonIDTitle<long, int>>(reqData.ToString());

                    var WDData = await WellnessAppointmentSchedulingClient.GetAge(jsonData.Id, jsonData.Title);
                    var encryptedData = JsonConvert.SerializeObject(WDData);

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(encryptedData!),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Uses the same Id/Title request shape as GetAge, but forwards the pair to the gender
        /// lookup.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetGender()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var reqData = body;
                    var jsonData = JsonConvert.DeserializeObject<CommonIDTitle<long, int>>(reqData.ToString());

                    var WDData = await WellnessAppointmentSchedulingClient.GetGender(jsonData.Id, jsonData.Title);
                    var encryptedData = JsonConvert.SerializeObject(WDData);

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(encryptedData!),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Lists the employee and family members linked to a patient code as Id/Title pairs, hiding
        /// some dependents depending on visit type and configuration.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDependentList()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var reqData = body;
                    var requestData = JsonConvert.DeserializeObject<PatientRegister>(reqData.ToString());

                    // The third argument is fixed at 0, while organisation and location come from
                    // the session and the type and patient code from the request.
                    var item = await WellnessAppointmentSchedulingClient.GetEmployeeFamilyNameRelation(SecuritySession.UserProfile.OrgId, requestData.MainTypeId, 0, requestData.PatientCode, SecuritySession.UserProfile.LocationId);
                    // If the DB result is not a List<EmployeeFamilyDetails>, Data is null, the
                    // foreach throws, and the caller gets "Please try again".
                    List<EmployeeFamilyDetails> Data = item as List<EmployeeFamilyDetails>;
                    List<CommonIDTitle<long, string>> lst = new List<CommonIDTitle<long, string>>();
                    foreach (var i in Data)
                    {
                        CommonIDTitle<long, string> detail = new CommonIDTitle<long, string>();
                        // Entries with a positive EmployeeId are always included; only entries at
                        // zero or below go through the filtering below.
                        if (i.EmployeeId <= 0)
                        {
                            // Such entries are considered only for IPD or OPD requests; for any
                            // other MainTypeId they are skipped by the else branch.
                            if (requestData.MainTypeId == (int)LordeFen.Core.Common.Enums.MainType.IPD || requestData.MainTypeId == (int)LordeFen.Core.Common.Enums.MainType.OPD)
                            {
                                // When the IsShowDependent setting is true, every such entry is
                                // kept; otherwise only the single dependent named in the request
                                // survives.
                                if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")))
                                {
                                    if (string.IsNullOrEmpty(requestData.Id.ToString()))
                                    {
                                        continue;
                                    }
                                    // Example: Id 5 and DependentId 12 keep the entry whose Id is
                                    // 12 and skip one with Id 13. An Id of 0 or below skips them
                                    // all, and the comparison is done on string forms of the two
                                    // ids.
                                    if (long.Parse(requestData.Id.ToString()) <= 0 || requestData.DependentId.ToString() != i.Id.ToString())
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        detail.Title = i.Name;
                        detail.Id = i.Id;
                        lst.Add(detail);
                    }
                    return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns available time slots as int/string pairs for the posted date, visit type, setup,
        /// doctor and slot.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTimeSlotList()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var reqData = body;
                    var requestData = JsonConvert.DeserializeObject<RequestTimeSlot>(reqData.ToString());

                    // Store location and organisation are taken from the session rather than the
                    // request; the second argument is passed as false.
                    var item = await WellnessAppointmentSchedulingClient.GetTimeSlot(SecuritySession.UserProfile.StoreLocationId, false, SecuritySession.UserProfile.OrgId, requestData.AppointmentDate, requestData.MainTypeId, requestData.SetupId, requestData.DoctorEmployeeId, requestData.TimeSlotId);
                    // A result of another type becomes null, which serializes to the JSON literal
                    // null while the status still reports success.
                    List<CommonIDTitle<int, string>> Data = item as List<CommonIDTitle<int, string>>;
                    return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Data)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Takes no request body; all filters come from the session, and the DB's combined
        /// form-list object is returned whole.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAppintmentFormList()
        {
            try
            {
                var item = await WellnessAppointmentSchedulingClient.GetAppointmentFormLists(SecuritySession.UserProfile.StoreLocationId, false, SecuritySession.UserProfile.OrgId);
                AppointmentFormLists Data = item as AppointmentFormLists;
                return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Data)), StatusCode = 1, StatusMessage = "Success" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Resolves each key in the posted JSON string array against the user configuration and
        /// returns the key/value pairs in request order, keeping duplicates. Unlike the other
        /// actions, it has no try/catch, so a failure propagates out of the action.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConfigurationValue()
        {
            using (StreamReader reader = new StreamReader(Request.Body))
            {
                var body = await reader.ReadToEndAsync();
                var reqData = body;
                var lstKeys = JsonConvert.DeserializeObject<List<string>>(reqData.ToString());
                var ConfigValue = lstKeys.Select(x => new CommonIDTitle<string, string>() { Id = x, Title = ConfigurationHelper.GetUserConfigurationValue(x) }).ToList();
                return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ConfigValue)), StatusCode = 1, StatusMessage = "Success" };
            }
        }

        /// <summary>
        /// Saves an appointment: a posted Id of 0 creates a new record, and any other Id updates
        /// the existing one.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateWellnessAppointment()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var reqData = body;
                    var jsonData = JsonConvert.DeserializeObject<AppointmentScheduling>(reqData.ToString());
                    // Creator and store location are stamped from the session after
                    // deserialization, overriding any values in the body.
                    jsonData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    jsonData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // Declared as a long so both the create and update branches can assign their
                    // long result.
                    var WDData = 0L;
                    if (jsonData.Id == 0)
                    {
                         WDData = await WellnessAppointmentSchedulingClient.CreateWellnessAppointment(jsonData);
                    }
                    else
                    {
                         WDData = await WellnessAppointmentSchedulingClient.UpdateAppointmentWellnessScheduling(jsonData);

                    }


                    var encryptedData = JsonConvert.SerializeObject(WDData);
                    // Success is judged only by the returned number: for example, a result of 42
                    // gives StatusCode 1, while 0 or a negative value gives StatusCode 0 with the
                    // same number still serialized into Data.
                    var StatusCode = WDData > 0 ? 1 : 0;
                    var StatusMessage = WDData > 0 ? "Success" : "No record found!!!";

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(encryptedData!),
                        StatusCode = StatusCode,
                        StatusMessage = StatusMessage,
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Follows the same request shaping as GetWellnessAppointmentSearchedList, including
        /// session scoping and the optional employee-location filter, but queries the pop-up
        /// variant of the list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessAppointmentSearchedListPopUp()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var reqData = body;
                    var jsonData = JsonConvert.DeserializeObject<AppointmentScheduling>(reqData.ToString());
                    jsonData.OrgId = SecuritySession.UserProfile.OrgId;
                    jsonData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    {
                        jsonData.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    }

                    var WDData = await WellnessAppointmentSchedulingClient.GetWellnessAppointmentSchedulingListForPopUp(jsonData);
                    var encryptedData = JsonConvert.SerializeObject(WDData);
                    var StatusCode = WDData.Count > 0 ? 1 : 0;
                    var StatusMessage = WDData.Count > 0 ? "Success" : "No record found!!!";

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(encryptedData!),
                        StatusCode = StatusCode,
                        StatusMessage = StatusMessage,
                    };

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Converts the appointment-type items from their Value/Text form into Id/Title string
        /// pairs for the client.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsAppointmentType()
        {
            try
            {
                var listSelect = new List<CommonIDTitle<string, string>>();
                var selectListItem = await WellnessAppointmentSchedulingClient.LoadDropDownsAppointmentType();
                foreach (var item in selectListItem)
                {
                    CommonIDTitle<string, string> detail = new CommonIDTitle<string, string>();
                    detail.Id = item.Value;
                    detail.Title = item.Text;
                    listSelect.Add(detail);
                }
                // An empty list returns null Data and StatusCode 0 rather than an encoded empty
                // array, unlike the search actions, which still return the empty list.
                return new CommonDataOut { Data = listSelect.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(listSelect)) : null, StatusCode = listSelect.Count > 0 ? 1 : 0, StatusMessage = listSelect.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the doctor list as long/string pairs, with a separate status for an empty
        /// result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDoctorDropDownLists()
        {
            List<CommonIDTitle<long, string>> data = new List<CommonIDTitle<long, string>>();
            try
            {
                // The empty list assigned above is replaced here; a null from the DB is handled by
                // the check that follows.
                data = await WellnessAppointmentSchedulingClient.LoadDoctorDropDownLists();
                if (data == null || !data.Any())
                {
                    // Null and empty results both map to -101 "No Data Found", a code distinct
                    // from the 0 used when an exception was caught.
                    return new CommonDataOut { Data = null, StatusCode = -101, StatusMessage = "No Data Found" };
                }
                return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)), StatusCode = 1, StatusMessage = "Success" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
