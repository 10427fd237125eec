/*
 * Serves the visiting-doctor appointment endpoints over HTTP POST. Each action reads the raw
 * request body as JSON and, where needed, overlays organisation and location values taken from the
 * session. It then calls a data-access object built for the caller's organisation and wraps the
 * outcome in a CommonDataOut whose Data holds the result as JSON. The constructor picks the
 * connection options once, from the OrgId header or the session profile, and every data-access
 * property builds a fresh object from them on each read. Exceptions are logged and swallowed, and
 * two actions encrypt their JSON with EncryptAPIData_unicode before returning it.
 */
using LordeFen.SessionHelper;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using Microsoft.AspNetCore.Http;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using ItemMasterList = LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList.ItemMasterList;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route puts the action name into the URL, so version 1.0 and GetAppointmentSchedulingList
    /// give api/v1/VisitingDoctorAppointmentScheduling/GetAppointmentSchedulingList. Every action
    /// here needs a Bearer-authenticated request.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    /// <summary>
    /// This section describes controller.
    /// </summary>
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class VisitingDoctorAppointmentSchedulingController : ControllerBase
    {
        #region Variable Decleration
        /// <summary>
        /// Connection settings for the caller's organisation, resolved in the constructor. Every
        /// data-access object below is built from this value, so all queries in one request use the
        /// same organisation's settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        #endregion

        #region Properties
        /// <summary>
        /// Builds a new scheduling data-access object on every read from the connection options and
        /// app settings. appSettingsProperties is assigned last in the constructor, so this
        /// property should only be used from the actions.
        /// </summary>
        public VisitingDoctorAppointmentSchedulingsDB VisitingDoctorAppointmentSchedulingServiceClient
        {
            get
            {
                return (new VisitingDoctorAppointmentSchedulingsDB(strConnectionString, appSettingsProperties));
            }
        }

        /// <summary>
        /// Like the properties below, this returns a new instance on each access, with only the
        /// connection options passed in, so no state carries over between calls.
        /// </summary>
        private EmployeeDetailsDB employeeDetailsDB
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }

        public CommonUtilityDB _CommonDB { get { return new CommonUtilityDB(strConnectionString); } }

        public AppointmentSchedulingDB appointmentSchedulingDB { get { return new AppointmentSchedulingDB(strConnectionString); } }
        #endregion

        #region Initialization
        

        private readonly IOptions<AppSettings> appSettingsProperties;
        public VisitingDoctorAppointmentSchedulingController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            this._context = context;
            this._Configuration = configuration;
            // The header's OrgId is used only when the header is non-empty and there is no session
            // profile. In every other case the session profile's OrgId chooses the connection, so
            // a logged-in user's organisation takes precedence over the header.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse requires the header to be an integer string. For example, "12" selects
                // organisation 12, while "abc" throws FormatException and the controller is not
                // created.
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            appSettingsProperties = _appSettingsProperties;
        }

        #endregion

        /// <summary>
        /// VisitingDoctorAppointmentScheduling Scheduling List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAppointmentSchedulingList()
        {
            // This object is returned as it stands if anything below throws, so a failure yields
            // default status fields and no Data.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            VisitingDoctorAppointmentSchedulingList visitingDoctorAppointmentSchedulingListObj = new VisitingDoctorAppointmentSchedulingList();
            VisitingDoctorAppointmentSchedulingEntitys visitingDoctorAppointmentSchedulingEntityObj = new VisitingDoctorAppointmentSchedulingEntitys();

            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // Newtonsoft.Json returns null for an empty body, so the session overlay on
                    // the next line would throw; that exception is logged and the default result
                    // is returned.
                    visitingDoctorAppointmentSchedulingEntityObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctorAppointmentSchedulingEntitys>(content.ToString());
                }
                // Organisation, location and store location come from the session profile and
                // overwrite any values the client sent in the body.
                visitingDoctorAppointmentSchedulingEntityObj.OrgId = SecuritySession.UserProfile.OrgId;
                visitingDoctorAppointmentSchedulingEntityObj.LocationId = SecuritySession.UserProfile.LocationId;
                visitingDoctorAppointmentSchedulingEntityObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // An omitted FromDate deserializes to DateTime.MinValue and is replaced with 1
                // January 1900 as the lower bound. Any other value passes through unchanged,
                // because Convert.ToDateTime of a DateTime returns that same value.
                visitingDoctorAppointmentSchedulingEntityObj.FromDate = visitingDoctorAppointmentSchedulingEntityObj.FromDate == DateTime.MinValue ? Convert.ToDateTime("01/01/1900") : Convert.ToDateTime(visitingDoctorAppointmentSchedulingEntityObj.FromDate);
                // An omitted ToDate becomes DateTime.MaxValue. A body with neither date therefore
                // searches from 1900-01-01 to the last representable date.
                visitingDoctorAppointmentSchedulingEntityObj.ToDate = visitingDoctorAppointmentSchedulingEntityObj.ToDate == DateTime.MinValue ? DateTime.MaxValue : Convert.ToDateTime(visitingDoctorAppointmentSchedulingEntityObj.ToDate);

                visitingDoctorAppointmentSchedulingListObj = await VisitingDoctorAppointmentSchedulingServiceClient.GetAppointmentSchedulingList(visitingDoctorAppointmentSchedulingEntityObj);
                commonDataOutObj.StatusCode = visitingDoctorAppointmentSchedulingListObj.StatusCode;
                commonDataOutObj.StatusMessage = visitingDoctorAppointmentSchedulingListObj.StatusMessage;
                // Only the inner list is serialized into Data. The status travels separately in
                // StatusCode and StatusMessage, copied from the data layer's wrapper.
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(visitingDoctorAppointmentSchedulingListObj.VisitingDoctorAppointmentSchedulingListOut);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// create Or Update Appointment Scheduling
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateOrUpdateAppointmentScheduling()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            VisitingDoctorAppointmentSchedulingList visitingDoctorAppointmentSchedulingListObj = new VisitingDoctorAppointmentSchedulingList();
            VisitingDoctorAppointmentScheduling visitingDoctorAppointmentSchedulingEntityObj = new VisitingDoctorAppointmentScheduling();

            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // The body is deserialized as a single VisitingDoctorAppointmentScheduling,
                    // not the search entity the other actions use.
                    visitingDoctorAppointmentSchedulingEntityObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctorAppointmentScheduling>(content.ToString());
                }

                // The entity is passed on exactly as received, with no session values applied. The
                // data layer decides from its contents whether to insert or update.
                visitingDoctorAppointmentSchedulingListObj = await VisitingDoctorAppointmentSchedulingServiceClient.CreateOrUpdateAppointmentScheduling(visitingDoctorAppointmentSchedulingEntityObj);
                commonDataOutObj.StatusCode = visitingDoctorAppointmentSchedulingListObj.StatusCode;
                commonDataOutObj.StatusMessage = visitingDoctorAppointmentSchedulingListObj.StatusMessage;
                // Here the whole wrapper, including its own status fields, is serialized into
                // Data, not just an inner list.
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(visitingDoctorAppointmentSchedulingListObj);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        ///  Doctor DropDownList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DoctorDropDownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ItemMasterList itemMasterListObj = new ItemMasterList();
            try
            {
                VisitingDoctorAppointmentSchedulingEntitys vistingDoctorOtherDetailObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    vistingDoctorOtherDetailObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctorAppointmentSchedulingEntitys>(content.ToString());
                }
                // Only OrgId and StoreLocationId are taken from the session here. LocationId keeps
                // whatever value the body carried.
                vistingDoctorOtherDetailObj.OrgId = SecuritySession.UserProfile.OrgId;
                vistingDoctorOtherDetailObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                itemMasterListObj = await VisitingDoctorAppointmentSchedulingServiceClient.DoctorDropDownList(vistingDoctorOtherDetailObj);
                commonDataOutObj.StatusCode = itemMasterListObj.StatusCode;
                commonDataOutObj.StatusMessage = itemMasterListObj.StatusMessage;
                // Data holds just the ItemMasterListOut items, and the wrapper's status is copied
                // into the response fields above.
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(itemMasterListObj.ItemMasterListOut);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Load Setup DropDown List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadSetupDropDownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ItemMasterList itemMasterListObj = new ItemMasterList();
            try
            {
                VisitingDoctorAppointmentSchedulingEntitys vistingDoctorOtherDetailObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    vistingDoctorOtherDetailObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctorAppointmentSchedulingEntitys>(content.ToString());
                }
                // Applies the same session overlay as DoctorDropDownList before asking the data
                // layer for the setup lists.
                vistingDoctorOtherDetailObj.OrgId = SecuritySession.UserProfile.OrgId;
                vistingDoctorOtherDetailObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                itemMasterListObj = await VisitingDoctorAppointmentSchedulingServiceClient.LoadSetupDropDownList(vistingDoctorOtherDetailObj);
                commonDataOutObj.StatusCode = itemMasterListObj.StatusCode;
                commonDataOutObj.StatusMessage = itemMasterListObj.StatusMessage;
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(itemMasterListObj.ItemMasterListOut);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Dependent DropDown List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DependentDropDownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ItemMasterList itemMasterListObj = new ItemMasterList();
            try
            {
                VisitingDoctorAppointmentSchedulingEntitys vistingDoctorOtherDetailObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    vistingDoctorOtherDetailObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctorAppointmentSchedulingEntitys>(content.ToString());
                }
                // DependentId is overwritten with a fixed value whatever the request body
                // contained. No session values are applied in this action.
                vistingDoctorOtherDetailObj.DependentId = 9999000000296;
                itemMasterListObj = await VisitingDoctorAppointmentSchedulingServiceClient.DependentDropDownList(vistingDoctorOtherDetailObj);
                commonDataOutObj.StatusCode = itemMasterListObj.StatusCode;
                commonDataOutObj.StatusMessage = itemMasterListObj.StatusMessage;
                // Unlike the two other dropdown actions, this one serializes the whole
                // ItemMasterList wrapper into Data rather than only ItemMasterListOut.
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(itemMasterListObj);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Name List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeFamilyNameRelation()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<VisitingDoctorAppointmentSchedulingEntitys> lstempBlackList = new List<VisitingDoctorAppointmentSchedulingEntitys>();
            VisitingDoctorAppointmentSchedulingList tempBlackListDetailsListObj = new VisitingDoctorAppointmentSchedulingList();
            List<EmployeeFamilyDetails> employeeFamilyDetailsLstObj = new List<EmployeeFamilyDetails>();
            try
            {
                VisitingDoctorAppointmentSchedulingEntitys visitingDoctorAppointmentObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    visitingDoctorAppointmentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctorAppointmentSchedulingEntitys>(content.ToString());
                }

                // OrgId comes from the organisation-specific connection options, while LocationId
                // comes from the session profile. A null Code is passed on as an empty string.
                int OrgId = strConnectionString.Value.OrgId;
                int MainTypeId = visitingDoctorAppointmentObj.MainTypeId;
                long empId = visitingDoctorAppointmentObj.EmployeeId;
                string EmpCode = visitingDoctorAppointmentObj.Code ?? "";
                int LocationId = SecuritySession.UserProfile.LocationId;
                employeeFamilyDetailsLstObj = await employeeDetailsDB.GetEmployeeFamilyNameRelation(OrgId, MainTypeId, empId, EmpCode, LocationId);
                // A non-empty list gives status 1 and "Success". An empty list gives status -100
                // with the message below. In both cases Data carries the encrypted JSON of the
                // list, which is the encryption of "[]" when nothing was found.
                if (employeeFamilyDetailsLstObj.Count > 0)
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(employeeFamilyDetailsLstObj));
                }
                else
                {
                    commonDataOutObj.StatusCode = -100;
                    commonDataOutObj.StatusMessage = "Data Already Exists";
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(employeeFamilyDetailsLstObj));
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }


        /// <summary>
        /// delete
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDeleteData()
        {
            int result = 0;
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                VisitingDoctorAppointmentSchedulingEntitys visitingDoctorAppointmentObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    visitingDoctorAppointmentObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctorAppointmentSchedulingEntitys>(content.ToString());
                }
                // The organisation comes from the connection options, and only the Id is read from
                // the posted entity.
                int OrgId = strConnectionString.Value.OrgId;
                long id = visitingDoctorAppointmentObj.Id;
                // Passes the schema-qualified visiting appointment table name to the shared delete
                // routine. Its return code drives the three branches below: a positive value means
                // deleted, -101 means the row is still referenced, and anything else, including 0,
                // is reported as status 0.
                result = await _CommonDB.DeleteRecord(OrgId, id, "sAppointment.tVisitingAppointment");
                if (result > 0)
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    // In every branch Data carries the raw return code as JSON, for example "1" or
                    // "-101".
                    commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                }
                else if (result == -101)
                {
                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "Record referred can not be deleted";
                    commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                }
                else
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "Error On Deletion";
                    commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Employee Details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDetailsRelation()
        {
            // Unlike the other actions, this one sets an explicit failure result in its catch
            // block. Callers therefore get StatusCode 0 and "Please try again" instead of default
            // fields.
            CommonDataOut data;

            try
            {
                EmployeeSearch employeeSearch;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    employeeSearch = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeSearch>(content.ToString());
                }
                // The posted search criteria go to the data layer unchanged. Any list that comes
                // back, including an empty one, is returned with status 1 and encrypted JSON.
                List<EmployeeSearchDetail> resultList = await appointmentSchedulingDB.GetEmployeeDetails(employeeSearch);
                data = new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(resultList)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                data = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return data;
        }
    }
}
