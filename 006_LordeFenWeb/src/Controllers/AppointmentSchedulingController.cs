/*
 * Exposes appointment scheduling operations as POST endpoints. Each action reads the raw request
 * body, deserializes it with Newtonsoft.Json, fills tenant and location fields from the signed-in
 * user's SessionHelper profile, calls AppointmentSchedulingDB, and returns a CommonDataOut whose
 * Data is the result serialized to JSON and passed through Common.EncryptAPIData_unicode. The
 * connection string is chosen once per controller instance in the constructor from the
 * organisation id, and every database call uses it. Every action except GetConfigurationValue
 * catches any exception, logs it through Serilog and answers StatusCode 0 with "Please try again".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework;
using Newtonsoft.Json;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;

namespace LordeFen.Web.Controllers
{

    /// <summary>
    /// Every action is reached by POST at api/v1/AppointmentScheduling/ followed by the action
    /// name, needs a Bearer token, and runs under the DecryptAPIRequest attribute with the
    /// arguments 2, 5, 4.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class AppointmentSchedulingController : ControllerBase
    {
        /// <summary>
        /// Holds the connection options returned by Common.GetConnectionStringByOrgId for the
        /// caller's organisation; the options passed into the constructor are not what is stored
        /// here.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        public AppointmentSchedulingController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            // The session profile's OrgId wins; only when UserProfile is null is the OrgId request
            // header read, and int.Parse then throws if that header is absent or not numeric.
            // Because this runs in the constructor, such a failure happens before any action's try
            // block can catch it.
            strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }


        /// <summary>
        /// Expression-bodied, so each read builds a new AppointmentSchedulingDB over the same
        /// connection options; every action reads it once.
        /// </summary>
        AppointmentSchedulingDB AppointmentSchedulingClient => new AppointmentSchedulingDB(strConnectionString);
        EmployeeDetailsDB employeeDetailsDB => new EmployeeDetailsDB(strConnectionString);

        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentSearchedList()
        {
            Core.Business.FrontOfficeBE.AppointmentScheduling appointmentSearch = new Core.Business.FrontOfficeBE.AppointmentScheduling();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    appointmentSearch = JsonConvert.DeserializeObject<Core.Business.FrontOfficeBE.AppointmentScheduling>(requestBody.ToString());
                    // Tenant and location come from the session and overwrite whatever the client
                    // sent. An empty body deserializes to null, so this line then throws and the
                    // action falls through to "Please try again".
                    appointmentSearch.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    appointmentSearch.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    // Convert.ToBoolean treats a null setting as false, accepts "true" or "false"
                    // in any case, and throws FormatException for any other text, which lands in
                    // the catch below.
                    if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    {
                        appointmentSearch.EmployeeStoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    }
                    List<Core.Business.FrontOfficeBE.AppointmentScheduling> AppointmentSchedulingList = await AppointmentSchedulingClient.GetAppointmentSchedulingList(appointmentSearch);
                    // An empty list is still encrypted and sent, but with StatusCode 0 and "No
                    // record found!!!"; one or more rows give StatusCode 1.
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AppointmentSchedulingList)), StatusCode = (AppointmentSchedulingList.Count > 0) ? 1 : 0, StatusMessage = (AppointmentSchedulingList.Count > 0) ? "Success" : "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeSearchResult()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    // The search criteria go to the database as sent; nothing from the session is
                    // added here.
                    Core.Application.SearchBE.EmployeeSearch employee = JsonConvert.DeserializeObject<Core.Application.SearchBE.EmployeeSearch>(requestBody.ToString());
                    List<Core.Business.FrontOfficeBE.EmployeeSearchDetail> EmployeeDetailList = await AppointmentSchedulingClient.GetEmployeeDetails(employee);
                    // StatusCode is 1 even when the list is empty, unlike the appointment search
                    // above.
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeDetailList)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAge()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    Core.Business.FrontOfficeBE.CommonIDTitle<long, int> data = JsonConvert.DeserializeObject<Core.Business.FrontOfficeBE.CommonIDTitle<long, int>>(requestBody.ToString());
                    // The Id and Title of the posted pair are passed positionally as the two
                    // arguments of GetAge.
                    string Age = await AppointmentSchedulingClient.GetAge(data.Id, data.Title);
                    // The string is serialized as JSON, so the client receives a quoted JSON
                    // string inside the encrypted Data.
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Age)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetGender()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    Core.Business.FrontOfficeBE.CommonIDTitle<long, int> data = JsonConvert.DeserializeObject<Core.Business.FrontOfficeBE.CommonIDTitle<long, int>>(requestBody.ToString());
                    // Same request shape and reply as GetAge, with the pair sent to GetGender
                    // instead.
                    string Gender = await AppointmentSchedulingClient.GetGender(data.Id, data.Title);
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Gender)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetDependentList()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    Core.Business.FrontOfficeBE.PatientRegister requestData = JsonConvert.DeserializeObject<Core.Business.FrontOfficeBE.PatientRegister>(requestBody.ToString());
                    // Passes the session OrgId, the posted MainTypeId, a fixed 0, the posted
                    // PatientCode and the session LocationId, which is a different field from the
                    // StoreLocationId used by the other actions.
                    List<Core.Business.Hrm.EmployeeBE.EmployeeFamilyDetails> empfamdetails = await AppointmentSchedulingClient.GetEmployeeFamilyNameRelation(SessionHelper.SecuritySession.UserProfile.OrgId, requestData.MainTypeId, 0, requestData.PatientCode, SessionHelper.SecuritySession.UserProfile.LocationId);
                    List<Core.Business.FrontOfficeBE.CommonIDTitle<long, string>> depList = new List<Core.Business.FrontOfficeBE.CommonIDTitle<long, string>>();
                    foreach (Core.Business.Hrm.EmployeeBE.EmployeeFamilyDetails detail in empfamdetails)
                    {
                        Core.Business.FrontOfficeBE.CommonIDTitle<long, string> dep = new Core.Business.FrontOfficeBE.CommonIDTitle<long, string>();
                        // Family rows with a positive EmployeeId are always added. Rows without
                        // one pass only under the MainTypeId 7 or 8 rules below. Example:
                        // MainTypeId 5 keeps only rows with EmployeeId above 0.
                        if (detail.EmployeeId <= 0)
                        {
                            // The empty block means such a row falls through and is added:
                            // MainTypeId 7 or 8 with sHrm.IsShowDependent true lists every
                            // dependent row.
                            if((requestData.MainTypeId != 0) && ((requestData.MainTypeId == 8) || (requestData.MainTypeId == 7)) && Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")))
                            {
                                
                            }
                            else
                            {
                                // Any MainTypeId other than 7 or 8, including 0, drops dependent
                                // rows.
                                if ((requestData.MainTypeId == 0) || ((requestData.MainTypeId != 8) && (requestData.MainTypeId != 7)))
                                {
                                    continue;
                                }
                                // With MainTypeId 7 or 8 but the flag off, a dependent row needs a
                                // request Id whose text is non-empty.
                                if (String.IsNullOrEmpty(requestData.Id.ToString()))
                                {
                                    continue;
                                }
                                // long.Parse throws on non-numeric text, which ends the whole
                                // request in the catch. An Id of 0 or less, or the flag reading
                                // true here, skips the row.
                                if ((long.Parse(requestData.Id.ToString()) <= 0) || Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")))
                                {
                                    continue;
                                }
                                // Values are compared as text. Example: MainTypeId 7, flag false,
                                // Id 15 and DependentId 3 keep only the dependent row whose Id is
                                // 3.
                                if (!(requestData.DependentId.ToString() == detail.Id.ToString()))
                                {
                                    continue;
                                }
                            }
                        }
                        // Each kept row is reduced to its Id and Name; other family fields are not
                        // sent.
                        dep.Title = detail.Name;
                        dep.Id = detail.Id;
                        depList.Add(dep);
                    }
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(depList)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTimeSlotList()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    Core.Business.FrontOfficeBE.RequestTimeSlot requestData = JsonConvert.DeserializeObject<Core.Business.FrontOfficeBE.RequestTimeSlot>(requestBody.ToString());
                    // Location and organisation come from the session, while the date, MainTypeId,
                    // SetupId and doctor id come from the request; the second argument is always
                    // false.
                    List<Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> timeslot = await AppointmentSchedulingClient.GetTimeSlot(SessionHelper.SecuritySession.UserProfile.StoreLocationId, false, SessionHelper.SecuritySession.UserProfile.OrgId, requestData.AppointmentDate, requestData.MainTypeId, requestData.SetupId, requestData.DoctorEmployeeId);
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(timeslot)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAppintmentFormList()
        {
            try
            {
                // Takes no request body; the lists depend only on the session's store location and
                // organisation.
                Core.Business.FrontOfficeBE.AppointmentFormLists AppintmentFormLists = await AppointmentSchedulingClient.GetAppointmentFormLists(SessionHelper.SecuritySession.UserProfile.StoreLocationId, false, SessionHelper.SecuritySession.UserProfile.OrgId);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AppintmentFormLists)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetConfigurationValue()
        {
            // No try block here, so a bad body or a throwing lookup escapes to the ASP.NET Core
            // pipeline instead of returning StatusCode 0. A body of null gives a null list and
            // Select then throws.
            using (StreamReader reader = new StreamReader(Request.Body))
            {
                string requestBody = await reader.ReadToEndAsync();
                List<string> data = JsonConvert.DeserializeObject<List<string>>(requestBody.ToString());
                // Each requested key becomes Id, with its setting text as Title. Order and
                // duplicates follow the request: ["a","a"] yields two entries.
                List<Core.Business.FrontOfficeBE.CommonIDTitle<string, string>> keyValues = data.Select(x => new Core.Business.FrontOfficeBE.CommonIDTitle<string, string>
                {
                    Id = x,
                    Title = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue(x)
                }).ToList();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(keyValues)), StatusCode = 1, StatusMessage = "Success" };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateAppointment()
        {
            Core.Business.FrontOfficeBE.AppointmentScheduling appointment = new Core.Business.FrontOfficeBE.AppointmentScheduling();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    Core.Business.FrontOfficeBE.AppointmentScheduling request = JsonConvert.DeserializeObject<Core.Business.FrontOfficeBE.AppointmentScheduling>(requestBody.ToString());
                    // Both values come from the session for create and update alike; OrgId is not
                    // set here.
                    request.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
                    request.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    long appointmentId;
                    // An Id of 0 means a new appointment. Any other value, negative included, is
                    // sent to UpdateAppointmentScheduling.
                    if (request.Id == 0)
                    {
                        appointmentId = await AppointmentSchedulingClient.CreateAppointment(request);
                    }
                    else
                    {
                        appointmentId = await AppointmentSchedulingClient.UpdateAppointmentScheduling(request);
                    }
                    // The id returned by the create or update call is sent back; 0 or less gives
                    // StatusCode 0 with "No record found!!!" even though the request was
                    // processed.
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(appointmentId)), StatusCode = (appointmentId > 0) ? 1 : 0, StatusMessage = (appointmentId > 0) ? "Success" : "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentSearchedListPopUp()
        {
            Core.Business.FrontOfficeBE.AppointmentScheduling appointmentSearch = new Core.Business.FrontOfficeBE.AppointmentScheduling();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    // Filled exactly as in GetAppointmentSearchedList; only the database query
                    // below differs.
                    appointmentSearch = JsonConvert.DeserializeObject<Core.Business.FrontOfficeBE.AppointmentScheduling>(requestBody.ToString());
                    appointmentSearch.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    appointmentSearch.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    {
                        appointmentSearch.EmployeeStoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    }
                    // The reply uses the same empty-list rule as GetAppointmentSearchedList.
                    List<Core.Business.FrontOfficeBE.AppointmentScheduling> AppointmentSchedulingList = await AppointmentSchedulingClient.GetschedulingAppointmentListForPopUp(appointmentSearch);
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AppointmentSchedulingList)), StatusCode = (AppointmentSchedulingList.Count > 0) ? 1 : 0, StatusMessage = (AppointmentSchedulingList.Count > 0) ? "Success" : "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsAppointmentType()
        {
            try
            {
                List<Core.Business.FrontOfficeBE.CommonIDTitle<string, string>> List = new List<Core.Business.FrontOfficeBE.CommonIDTitle<string, string>>();
                // Each returned item's Value and Text are copied into Id and Title so the client
                // gets the same pair shape as the other lists.
                var CommonIDList = await AppointmentSchedulingClient.LoadDropDownsAppointmentType();
                foreach (var commonId in CommonIDList)
                {
                    Core.Business.FrontOfficeBE.CommonIDTitle<string, string> common = new Core.Business.FrontOfficeBE.CommonIDTitle<string, string>();
                    common.Id = commonId.Value;
                    common.Title = commonId.Text;
                    List.Add(common);
                }
                // Unlike the other list actions, an empty result sends Data as null rather than an
                // encrypted empty array.
                return new CommonDataOut
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
