/*
 * Serves the dashboard's web API. Each POST action reads a JSON request body by hand where it
 * needs input, calls one service or data object, and wraps the outcome in a CommonDataOut whose
 * Data holds the Json.NET text of the result after it passes through
 * Common.EncryptAPIData_unicode. The constructor resolves the caller's organization, location,
 * user and screen ids once per request, preferring request headers and the UserId claim over
 * SecuritySession.UserProfile. It may also swap the connection string for one chosen by
 * organization. Every data-access property builds a fresh object from that string. Most actions
 * return status 1 with data, 3 when nothing is found, and -1 after a caught exception, though
 * several answer 0 instead.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.Support;
using LordeFen.Core.Business.Support.MyDashboardBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Application;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.Hrm;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.MaterialManagement;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Business.Support;
using LordeFen.Infrastructure.Business.Support.MyDashboardDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using DateTime = System.DateTime;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using Configuration = LordeFen.Portal.Portal.Entity.Configuration;
using RoundList = LordeFen.Portal.Portal.Entity.RoundList;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action is reached at api/v{version}/MyDashboard/{action name} under API version 1.0
    /// and needs a caller authenticated by the Bearer scheme. The DecryptAPIRequest attribute
    /// applies to every action in the class. The class derives from ControllerBase and has no
    /// views, so each action returns only the CommonDataOut envelope.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.ApiController]
    [Asp.Versioning.ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MyDashboardController : ControllerBase
    {
        /// <summary>
        /// Connection settings handed to every data object below. It starts as the injected
        /// options, and the constructor replaces it with an organization-specific value whenever
        /// the resolved OrgId is non-zero. It is readonly, but it is not always the injected
        /// instance.
        /// </summary>
        readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Accessor for the current request. The constructor uses it to read headers and the claims
        /// principal, ExternalSafetyRedirect uses it for the session, and MyDashboardService and
        /// PharmacyQueueListingDB receive it.
        /// </summary>
        readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _context;
        /// <summary>
        /// Application configuration. It supplies the IsWellness flag, feeds the organization
        /// connection-string lookup, and provides the SafetyUrl prefix for the external redirect.
        /// </summary>
        readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        /// <summary>
        /// Typed application settings, passed on unchanged to StockAlertDA, MyDashboardDB and
        /// PharmacyQueueListingDB when they are built.
        /// </summary>
        readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSettings;

        /// <summary>
        /// Second request accessor, handed to MyDashboardService together with _context.
        /// </summary>
        public IHttpContextAccessor _accessor;
        /// <summary>
        /// Hosting environment, used here only as a constructor argument for MyDashboardService.
        /// </summary>
        public IWebHostEnvironment _environment;

        /// <summary>
        /// Organization id of the caller, taken from the OrgId header or the session profile. A
        /// non-zero value also selects the connection string, and the value scopes most dashboard
        /// queries.
        /// </summary>
        private readonly int _orgId;
        /// <summary>
        /// Id of the user's source record. The appointment searches send it as DoctorEmployeeId
        /// only when it is above zero.
        /// </summary>
        private readonly long _userSourceId;
        /// <summary>
        /// Store location of the caller. It scopes the activity planner, stock transfer, stock
        /// issue and OPD cost queries. When the sub-location filter setting is on, it also scopes
        /// the appointment searches.
        /// </summary>
        private readonly int _storeLocationId;
        /// <summary>
        /// Location id, used by the OPD total, OPD cost and disease case queries.
        /// </summary>
        private readonly int _locationId;
        /// <summary>
        /// User id. It comes from the bearer identity's UserId claim rather than from a header,
        /// with the session profile as fallback.
        /// </summary>
        private readonly long _userId;
        /// <summary>
        /// Source type of the user, sent with alert reads and alert saves.
        /// </summary>
        private readonly long _userSourceTypeId;
        /// <summary>
        /// Screen id, copied into the external safety login record.
        /// </summary>
        private readonly Int64 _currentScreenId;
        /// <summary>
        /// True only when configuration key appSettings:IsWellness reads as true.
        /// GetValue&lt;bool&gt; yields false when the key is absent. The value is forwarded to the
        /// role drop-down lookup.
        /// </summary>
        readonly bool IsWellnessPortal;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strConnectionString"></param>
        /// <param name="configuration"></param>
        /// <param name="appSettings"></param>
        /// <param name="context"></param>
        /// <param name="accessor"></param>
        /// <param name="environment"></param>
        public MyDashboardController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSettings, Microsoft.AspNetCore.Http.IHttpContextAccessor context, IHttpContextAccessor accessor, IWebHostEnvironment environment)
        {
            _strConnectionString = strConnectionString;
            _configuration = configuration;
            _appSettings = appSettings;
            _context = context;
            _accessor = accessor;
            // Each id header is read as text. A header the request does not carry becomes an empty
            // string, which the assignments below treat the same as absent.
            var OrgId = _context.HttpContext.Request.Headers["OrgId"].ToString();
            var UserSourceId = _context.HttpContext.Request.Headers["UserSourceId"].ToString();
            var StoreLocationId = _context.HttpContext.Request.Headers["StoreLocationId"].ToString();
            // The user id comes from the authenticated principal, not from a header. The
            // null-conditional keeps it null when the UserId claim is missing, and null falls back
            // to the session profile below.
            var UserId = _context.HttpContext.User.FindFirst("UserId")?.Value;
            var UserSourceTypeId = _context.HttpContext.Request.Headers["UserSourceTypeId"].ToString();
            var LocationId = _context.HttpContext.Request.Headers["LocationId"].ToString();
            var CurrentScreenId = _context.HttpContext.Request.Headers["CurrentScreenId"].ToString();
            // A header wins over the session: an OrgId header of "12" gives 12, while an empty one
            // gives SecuritySession.UserProfile.OrgId. A non-numeric or out-of-range header makes
            // the parse throw here, during controller construction. The request then fails before
            // any action's try block can catch it.
            _orgId = !string.IsNullOrEmpty(OrgId) ? int.Parse(OrgId) : SecuritySession.UserProfile.OrgId;
            _userSourceId = !string.IsNullOrEmpty(UserSourceId) ? long.Parse(UserSourceId) : SecuritySession.UserProfile.UserSourceId;
            _storeLocationId = !string.IsNullOrEmpty(StoreLocationId) ? int.Parse(StoreLocationId) : SecuritySession.UserProfile.StoreLocationId;
            _userId = !string.IsNullOrEmpty(UserId) ? long.Parse(UserId) : SecuritySession.UserProfile.UserId;
            _userSourceTypeId = !string.IsNullOrEmpty(UserSourceTypeId) ? long.Parse(UserSourceTypeId) : SecuritySession.UserProfile.UserSourceTypeId;
            _locationId = !string.IsNullOrEmpty(LocationId) ? int.Parse(LocationId) : SecuritySession.UserProfile.LocationId;
            // CurrentScreenId goes through int.Parse and is then widened to Int64. Header values
            // beyond the Int32 range therefore throw OverflowException even though the field could
            // hold them.
            _currentScreenId = !string.IsNullOrEmpty(CurrentScreenId) ? int.Parse(CurrentScreenId) : SecuritySession.UserProfile.CurrentScreenId;
            IsWellnessPortal = _configuration.GetValue<bool>("appSettings:IsWellness");
            // Only a known organization switches databases. With _orgId 0 the injected connection
            // strings stay in use. Otherwise Common.GetConnectionStringByOrgId supplies the
            // strings every data property reads. This step must come after _orgId is resolved and
            // before any property is used.
            if (_orgId != 0)
            {
                _strConnectionString = Common.GetConnectionStringByOrgId(_orgId, _configuration);
            }
            _accessor = accessor;
            _environment = environment;

        }
        /// <summary>
        /// Returns a new MyDashboardService on every access. It is built from the connection string
        /// as it stands after the constructor, plus both request accessors and the environment. The
        /// employee examination, reminder, favourite and role actions all go through it.
        /// </summary>
        private LordeFen.Portal.Portal.Service.MyDashboardService EmployeeExaminationServiceClient
        {
            get
            {
                return new LordeFen.Portal.Portal.Service.MyDashboardService(_strConnectionString, _accessor, _context, _environment);
            }
        }

        /// <summary>
        /// Appointment data object, created anew on each access. The today and missed appointment
        /// searches use it.
        /// </summary>
        public AppointmentSchedulingDB ASDBObject
        {
            get
            {
                return new AppointmentSchedulingDB(_strConnectionString);
            }
        }

        /// <summary>
        /// Stock alert data object, created anew on each access with the settings. It serves the
        /// expiry, reorder, safety stock, message, asset due, PME, training, sickness and
        /// sub-location OPD queries.
        /// </summary>
        public StockAlertDA SADBObject
        {
            get
            {
                return new StockAlertDA(_strConnectionString, _appSettings);
            }
        }

        /// <summary>
        /// Stock enquiry data object, used only by the other-stock batch near-expiry search.
        /// </summary>
        public StockEnquiryDB SEDBObject
        {
            get
            {
                return new StockEnquiryDB(_strConnectionString);
            }
        }

        /// <summary>
        /// Helper built on the same connection string. The training search reads its two first-aid
        /// configuration values through it.
        /// </summary>
        public Helper HelperObject
        {
            get
            {
                return new Helper(_strConnectionString);
            }
        }

        /// <summary>
        /// Employee data object, consulted by the licensed employee limit check.
        /// </summary>
        EmployeeDetailsDB EmployeeDBObject
        {
            get
            {
                return new EmployeeDetailsDB(_strConnectionString);
            }
        }

        public clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Main dashboard data object, created per access with the configuration and settings. It
        /// carries the OPD, disease, injury, planner, transfer, alert, dashlet, organization
        /// settings and external safety calls.
        /// </summary>
        public MyDashboardDB MyDashboardDBObject
        {
            get
            {
                return new MyDashboardDB(_strConnectionString, _configuration, _appSettings);
            }
        }

        /// <summary>
        /// Security data object, used for the licensed user limit check.
        /// </summary>
        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB SecurityServiceClient
        {
            get
            {
                return new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(_strConnectionString);
            }
        }

        LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockTransferRequestDB _stockTransferRequestDB
        {
            get
            {
                return new LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockTransferRequestDB(_strConnectionString);
            }
        }

        /// <summary>
        /// Pharmacy queue data object, built with the request accessor and settings for the
        /// pharmacy queue dashlet.
        /// </summary>
        PharmacyQueueListingDB _pharmacyQueueListingDB
        {
            get
            {
                return new PharmacyQueueListingDB(_strConnectionString, _context, _appSettings);
            }
        }
        /// <summary>
        /// To Get Patient Registration object
        /// </summary>
        public PateintRegisterDB _PatientRegister
        {
            get
            {
                return new PateintRegisterDB(_strConnectionString);
            }
        }

        /// <summary>
        /// Reads an EmployeeRoundListIn from the raw body, asks the service for the round list, and
        /// copies the service's own StatusCode and StatusMessage onto the envelope. The status
        /// therefore comes from the service, not from this method. The whole RoundList, status
        /// fields included, is serialized into Data. The catch only logs, so after an exception the
        /// caller gets whatever had been set so far, or the envelope's initial values, with no -1
        /// status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeExaminationRoundList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeRoundListIn ScreeningIn = new EmployeeRoundListIn();
            RoundList ScreeningListOut = new RoundList();
            try
            {
                string body;
                // The body is read as a stream because the action binds no parameter. Disposing
                // the StreamReader by default also disposes Request.Body, so each action reads the
                // body once.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    // A literal null body deserializes to null, and that null is what the service
                    // then receives.
                    ScreeningIn = JsonConvert.DeserializeObject<EmployeeRoundListIn>(body.ToString());
                }
                var result =  await EmployeeExaminationServiceClient.GetEmployeeExaminationRoundList(ScreeningIn);
                ScreeningListOut = result;
                // If the service returned null, reading its StatusCode throws. The catch then
                // leaves the envelope as it was created.
                CommonDataOutObj.StatusCode = ScreeningListOut.StatusCode;
                CommonDataOutObj.StatusMessage = ScreeningListOut.StatusMessage;
              
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ScreeningListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Follows the round list action's flow with an EmployeeDetailIn and the service's
        /// examination detail call. Status and message are those of the returned EmployeeDetail. An
        /// exception is only logged, without any status being set.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeExaminationDetail()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDetailIn ScreeningIn = new EmployeeDetailIn();
            LordeFen.Portal.Portal.Entity.EmployeeDetail ScreeningListOut = new LordeFen.Portal.Portal.Entity.EmployeeDetail();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    ScreeningIn = JsonConvert.DeserializeObject<EmployeeDetailIn>(body.ToString());
                }
                var result =  await EmployeeExaminationServiceClient.GetEmployeeExaminationDetail(ScreeningIn);
                ScreeningListOut = result;
                CommonDataOutObj.StatusCode = ScreeningListOut.StatusCode;
                CommonDataOutObj.StatusMessage = ScreeningListOut.StatusMessage;
               
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ScreeningListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Uses the same input and output types as the examination detail action but calls the
        /// service's OPD detail method. The two actions differ only in that call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeOPDDetail()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDetailIn ScreeningIn = new EmployeeDetailIn();
            LordeFen.Portal.Portal.Entity.EmployeeDetail ScreeningListOut = new LordeFen.Portal.Portal.Entity.EmployeeDetail();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    ScreeningIn = JsonConvert.DeserializeObject<EmployeeDetailIn>(body.ToString());
                }
                var result =  await EmployeeExaminationServiceClient.GetEmployeeOPDDetail(ScreeningIn);
                ScreeningListOut = result;
                CommonDataOutObj.StatusCode = ScreeningListOut.StatusCode;
                CommonDataOutObj.StatusMessage = ScreeningListOut.StatusMessage;
               
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ScreeningListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// The EmployeeExaminationTestTypeIn parameter is replaced by whatever is read from
        /// Request.Body. The service receives the body's deserialized content, not the bound
        /// argument. Status and message come from the returned test type list, and exceptions are
        /// only logged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ParameterList(EmployeeExaminationTestTypeIn EmployeeExaminationTestType)
        {
            LordeFen.Portal.Portal.Entity.EmployeeExaminationTestType ScreeningListOut = new LordeFen.Portal.Portal.Entity.EmployeeExaminationTestType();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    EmployeeExaminationTestType = JsonConvert.DeserializeObject<EmployeeExaminationTestTypeIn>(body.ToString());
                }

                var result =  await EmployeeExaminationServiceClient.GetEmployeeExaminationTestTypeList(EmployeeExaminationTestType);
                ScreeningListOut = result;
                CommonDataOutObj.StatusCode = ScreeningListOut.StatusCode;
                CommonDataOutObj.StatusMessage = ScreeningListOut.StatusMessage;
                
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ScreeningListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Passes the body's RemainderListIn straight to the service and mirrors the service's
        /// status into the envelope. The full RemainderListOut is serialized into Data. Failures
        /// are logged and leave the envelope's status fields unset.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RemainderList()
        {
            RemainderListIn RemainderList = new RemainderListIn();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    RemainderList = JsonConvert.DeserializeObject<RemainderListIn>(body.ToString());
                }
                var RemainderListObj = await EmployeeExaminationServiceClient.RemainderList(RemainderList);
                RemainderListOut ScreeningListOut = RemainderListObj;
                CommonDataOutObj.StatusCode = ScreeningListOut.StatusCode;
                CommonDataOutObj.StatusMessage = ScreeningListOut.StatusMessage;
                    
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ScreeningListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Expects the body to be a JSON string holding a numeric id. For example, "42" is
        /// converted to Int64 42 and passed to the service. When Common.CheckDsIsNull returns true,
        /// the first table goes into Data with status 1. Otherwise the status is 3 and Data stays
        /// unset. Text that is not numeric makes Convert.ToInt64 throw, which gives status -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchDivFaourite()
        {
            string body = string.Empty;
            string SearchKeyword = string.Empty;
            RemainderListOut ScreeningListOut = new RemainderListOut();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    SearchKeyword = JsonConvert.DeserializeObject<string>(body.ToString());
                }
                ScreeningListOut = new RemainderListOut();
                // Convert.ToInt64 turns a null string into 0. A body of null therefore queries id
                // 0 rather than failing.
                DataSet DSt =  await EmployeeExaminationServiceClient.SearchDivFaourite(Convert.ToInt64(SearchKeyword));
                if (Common.CheckDsIsNull(DSt) == true)
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Success";
                    // Only Tables[0] is serialized here. The stock alert actions further down send
                    // the whole DataSet.
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt.Tables[0]));
                }
                else
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "Data Not Found";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Uses the same envelope pattern as the other service actions. It reads an
        /// EmployeeExaminationGraphIn from the body, takes the service's graph result, copies its
        /// status up, and serializes the whole GraphResult. Failures are logged without setting a
        /// status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeExaminationGraphResult()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            GraphResult ScreeningListOut = new GraphResult();
            EmployeeExaminationGraphIn ScreeningIn = new EmployeeExaminationGraphIn();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    ScreeningIn = JsonConvert.DeserializeObject<EmployeeExaminationGraphIn>(body.ToString());
                }
                var result = await EmployeeExaminationServiceClient.GetEmployeeExaminationGraph(ScreeningIn);
                ScreeningListOut = result;
                CommonDataOutObj.StatusCode = ScreeningListOut.StatusCode;
                CommonDataOutObj.StatusMessage = ScreeningListOut.StatusMessage;
                
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ScreeningListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Builds the role drop-down from fields the client sends in a LoggedInUser body, together
        /// with the IsWellnessPortal flag. It does not use the header-resolved ids. Success is
        /// status 1 even when the returned list is empty. Failures give -1 with a message different
        /// from the other actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UserRoleDropDownList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            LoggedInUser _loggedInUser = new LoggedInUser();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body =await reader.ReadToEndAsync();
                    _loggedInUser = JsonConvert.DeserializeObject<LoggedInUser>(body.ToString());
                }
                // Role, organization, user, store location and both names all come from the body.
                // If the body deserialized to null, this access throws and the catch answers -1.
                List<SelectListItem> UserRoleList = await EmployeeExaminationServiceClient.UserRoleDropDownList(_loggedInUser.RoleId,_loggedInUser.OrgId,_loggedInUser.UserId,_loggedInUser.StoreLocationId,_loggedInUser.UserFullName,_loggedInUser.StoreLocationName, IsWellnessPortal);
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Success";
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(UserRoleList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// Lists today's open appointments for the caller. The query object is filled from
        /// server-side state: organization, store location, source id and the current time. Only
        /// ASId comes from the body. Results are kept only when not obsolete and with ExaminationId
        /// 0. A null or fully filtered result gives status 3; otherwise the remaining list is
        /// returned with status 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchAppointmentList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                string body = string.Empty;
                List<AppointmentScheduling> AppointmentList = new List<AppointmentScheduling>();
                AppointmentScheduling AppointmenSheduling = new AppointmentScheduling();
                List<AppointmentScheduling> result = new List<AppointmentScheduling>();
                SearchAppointmentSpanIn apptIn = new SearchAppointmentSpanIn();
                int controlId = 0;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    // The ?? fallback gives apptIn an empty instance when the body deserializes to
                    // null. The search then runs with whatever CheckNullInt makes of an unset
                    // ASId.
                    apptIn = JsonConvert.DeserializeObject<SearchAppointmentSpanIn>(body) ?? new SearchAppointmentSpanIn();
                }
                controlId = Common.CheckNullInt(apptIn.ASId);
                AppointmenSheduling.OrgId = _orgId;
                AppointmenSheduling.Code = string.Empty;
                AppointmenSheduling.EmployeeName = string.Empty;
                AppointmenSheduling.ASId = controlId;

                // A positive source id is sent as DoctorEmployeeId; zero or a negative value is
                // replaced by -1. For example, 57 gives 57 and 0 gives -1.
                if (_userSourceId > 0)
                {
                    AppointmenSheduling.DoctorEmployeeId = _userSourceId;
                }
                else
                {
                    AppointmenSheduling.DoctorEmployeeId = -1;
                }
                AppointmenSheduling.StoreLocationId = _storeLocationId;
                // The query date is the server's current local time, not a value sent by the
                // client.
                AppointmenSheduling.AppointmentDate = DateTime.Now;

                // EmployeeStoreLocationId is set only when the Hrm.IsFilterEmployeeSubLocationWise
                // setting converts to true. A value Convert.ToBoolean cannot read throws, and the
                // action then answers -1 before any query.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    AppointmenSheduling.EmployeeStoreLocationId = _storeLocationId;
                }
                result = await ASDBObject.GetTodayAppointmentDetails(AppointmenSheduling);
                if (result != null)
                {
                    // FindAll keeps a row only if both conditions hold. A current appointment with
                    // ExaminationId 5 is dropped, and so is an obsolete one with ExaminationId 0.
                    AppointmentList = result.FindAll(item => { return !item.IsObsolete && item.ExaminationId == 0; });
                }
                // Status 3 covers a null result, an empty one, and one where every row was
                // filtered out.
                if (AppointmentList.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AppointmentList));
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }

            return CommonDataOutObj;
        }

        /// <summary>
        /// Mirrors the today search but calls GetMissedAppointmentDetails and also fills UserId.
        /// The same non-obsolete, ExaminationId 0 filter applies, with the same 1, 3 and -1
        /// statuses.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchMissedAppointmentList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                string body = string.Empty;
                List<AppointmentScheduling> AppointmentList = new List<AppointmentScheduling>();
                AppointmentScheduling AppointmenSheduling = new AppointmentScheduling();
                List<AppointmentScheduling> result = new List<AppointmentScheduling>();
                SearchAppointmentSpanIn apptIn = new SearchAppointmentSpanIn();
                int controlId = 0;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    apptIn = JsonConvert.DeserializeObject<SearchAppointmentSpanIn>(body) ?? new SearchAppointmentSpanIn();
                }
                controlId = Common.CheckNullInt(apptIn.ASId);
                AppointmenSheduling.OrgId = _orgId;
                AppointmenSheduling.Code = string.Empty;
                AppointmenSheduling.EmployeeName = string.Empty;
                AppointmenSheduling.ASId = controlId;

                if (_userSourceId > 0)
                {
                    AppointmenSheduling.DoctorEmployeeId = _userSourceId;
                }
                else
                {
                    AppointmenSheduling.DoctorEmployeeId = -1;
                }
                AppointmenSheduling.StoreLocationId = _storeLocationId;
                // UserId is taken from SecuritySession.UserProfile directly, not from _userId. A
                // UserId claim therefore does not change this value.
                AppointmenSheduling.UserId = SecuritySession.UserProfile.UserId;
                AppointmenSheduling.AppointmentDate = DateTime.Now;

                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    AppointmenSheduling.EmployeeStoreLocationId = _storeLocationId;
                }
                result = await ASDBObject.GetMissedAppointmentDetails(AppointmenSheduling);
                if (result != null)
                {
                    AppointmentList = result.FindAll(item => { return !item.IsObsolete && item.ExaminationId == 0; });
                }

                if (AppointmentList.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AppointmentList));
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }

            return CommonDataOutObj;
        }

        /// <summary>
        /// Asks StockAlertDA for expired medicines of the caller's organization and user. Only the
        /// first table decides the status: no rows give 3, otherwise the whole DataSet is
        /// serialized, every table included. A null DataSet or one with no tables throws on
        /// Tables[0], which ends as -1. The request body is not read.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchExpiredMedicine()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetExpiredMedicineList(_orgId, _userId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    // Json.NET writes a DataSet as an object with one property per table name,
                    // each holding an array of row objects.
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Has the same shape as the expired medicine action but calls GetRecordStockList with
        /// organization and user. The status depends only on the first table's row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchReorderStock()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetRecordStockList(_orgId, _userId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Calls GetDashboardMessageDetails with no arguments. The result does not depend on the
        /// header or session ids, only on the connection string the constructor chose. The status
        /// rules match the other DataSet actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchDashboardMessageDetails()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetDashboardMessageDetails();
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// Calls GetSeftyStockList for organization and user. The same first-table check sets
        /// status 1 or 3.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchStockStatus()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetSeftyStockList(_orgId, _userId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Returns the fixed asset check-due list for organization and user under the shared
        /// DataSet status rules.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchFixedAssetCheckDue()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetFixedAssetCheckDueList(_orgId, _userId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Returns the checklist-due query for organization and user. Only an empty first table
        /// gives status 3.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchCheckListDue()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetCheckListDueList(_orgId, _userId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Returns the fixed asset maintenance-due list for organization and user, with the same 1,
        /// 3 and -1 handling.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchFixedAssetMaintenanceDue()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetFixedAssetMaintenanceDueList(_orgId, _userId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Returns the asset renewal-due list for organization and user, with the same 1, 3 and -1
        /// handling.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchAssetRenewDue()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetAssetRenewDueList(_orgId, _userId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Adds two fixed empty-string arguments to the organization and user passed to
        /// GetAssetCalibrationDueList. The request body is not read, so the client cannot supply
        /// them.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchAssetCalibrationDueList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetAssetCalibrationDueList(_orgId, _userId, "", "");
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {

                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Scoped by organization only; the user id is not passed to GetPMEDueEmployeeList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchPMEDueEmployee()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetPMEDueEmployeeList(_orgId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Reads FirstAid.SetDueDateAlert and FirstAid.SetTrainingRenewal through HelperObject and
        /// parses each with int.Parse before querying. A missing or non-numeric setting throws
        /// during argument evaluation, so the action answers -1 without running the query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchEmployeeTraning()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await SADBObject.GetFirstAidTranning(_orgId, _userId, int.Parse(HelperObject.GetUserConfigurationValue("FirstAid.SetDueDateAlert")), int.Parse(HelperObject.GetUserConfigurationValue("FirstAid.SetTrainingRenewal")));
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Reads NEId from a SearchNearExpiryIn body and defaults it: when CheckNullInt yields 0
        /// the query gets 1, while a value such as 3 passes through unchanged. Organization and
        /// user come from the constructor.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchNearExpiry()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            SearchNearExpiryIn input = new SearchNearExpiryIn();
            DataSet DSt = new DataSet();
            int RecControlId = 0;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    // A literal null body leaves input null. Reading input.NEId then throws, and
                    // the action returns -1.
                    input = JsonConvert.DeserializeObject<SearchNearExpiryIn>(body.ToString());
                }
                RecControlId = Common.CheckNullInt(input.NEId) == 0 ? 1 : Common.CheckNullInt(input.NEId);
                // RecControlId.ToString() followed by Convert.ToInt32 returns the same integer it
                // started with.
                DSt = await SADBObject.GetnexarExpiry(_orgId, _userId, Convert.ToInt32(RecControlId.ToString()));
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Reads MonthId from a MissedFollowUpIn body and applies the same rule of 0 becoming 1. It
        /// then asks MyDashboardDB, not StockAlertDA, for the high-risk missed follow-ups of
        /// organization and user.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHighRiskMissedFollowUpAppointment()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            MissedFollowUpIn input = new MissedFollowUpIn();
            DataSet DSt = new DataSet();
            int RecControlId = 0;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MissedFollowUpIn>(body.ToString());
                }
                RecControlId = Common.CheckNullInt(input.MonthId) == 0 ? 1 : Common.CheckNullInt(input.MonthId);
                DSt = await MyDashboardDBObject.GetHighRiskMissedFollowUpAppointment(_orgId, _userId, Convert.ToInt32(RecControlId.ToString()));
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Uses SearchNearExpiryIn's NEId with the 0-to-1 default but queries StockEnquiryDB, which
        /// returns a list of StockStatus. Only that id is passed, with no organization or user. The
        /// status depends on the list's count, and a null list throws and answers -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchOtherStockBatchNearExpiry()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            SearchNearExpiryIn input = new SearchNearExpiryIn();
            List<StockStatus> DSt = new List<StockStatus>();
            int RecControlId = 0;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<SearchNearExpiryIn>(body.ToString());
                }
                RecControlId = Common.CheckNullInt(input.NEId) == 0 ? 1 : Common.CheckNullInt(input.NEId);
                DSt = await SEDBObject.GetOtherStockNearExpirySearch(RecControlId);
                if (DSt.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Reads NEId like the near-expiry action but applies no default. An NEId that CheckNullInt
        /// turns into 0 is sent to GetSiknessInjaryCount as 0, together with organization and user.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchSiknesscount()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            SearchNearExpiryIn input = new SearchNearExpiryIn();
            DataSet DSt = new DataSet();
            int RecControlId = 0;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<SearchNearExpiryIn>(body.ToString());
                }
                RecControlId = Common.CheckNullInt(input.NEId);
                DSt = await SADBObject.GetSiknessInjaryCount(_orgId, _userId, RecControlId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Scoped only by the store location id; no body is read.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchActivityPlannerCalender()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await MyDashboardDBObject.GetActivityPlannerCalender(_storeLocationId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// Queries stock transfer details by store location alone, with the shared DataSet status
        /// rules.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchStockTransferDetail()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await MyDashboardDBObject.GetStockTransferDetail(_storeLocationId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// Returns the injury list for organization and user, with status 3 when the first table is
        /// empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> Injurylist()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DSt = await MyDashboardDBObject.GetInjurylist(_orgId, _userId);
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// Reads FromDate and ToDate from a loosely typed body dictionary and returns OPD totals
        /// for organization, user and location. Both keys are required: a missing one throws
        /// KeyNotFoundException and the action answers -1. A null DataSet or one without tables is
        /// reported as 3 instead of throwing.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OPDTotallist()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DateTime FromDate, ToDate;
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(body.ToString());
                    // FromDate is converted through its text form, while ToDate is converted
                    // directly from the dictionary value. Either value must be something
                    // Convert.ToDateTime can read, or a FormatException ends in -1.
                    FromDate = Convert.ToDateTime(values["FromDate"].ToString());
                    ToDate = Convert.ToDateTime(values["ToDate"]);
                }

                DSt = await MyDashboardDBObject.GetOPDTotallist(FromDate, ToDate, _orgId, _userId, _locationId);
                if (DSt == null || DSt.Tables.Count == 0 || DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// Handles dates the same way as the OPD total action and adds the store location to the
        /// query arguments. It shares the same null and table-count guard before the 1 or 3 status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OPDCostTotallist()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            DataSet DSt = new DataSet();
            try
            {
                DateTime FromDate, ToDate;
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(body.ToString());
                    FromDate = Convert.ToDateTime(values["FromDate"].ToString());
                    ToDate = Convert.ToDateTime(values["ToDate"]);
                }

                DSt = await MyDashboardDBObject.GetOPDCostTotallist(FromDate, ToDate, _orgId, _userId, _locationId, _storeLocationId);
                if (DSt == null || DSt.Tables.Count == 0 || DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Only FromDate comes from the body, as text. The upper bound is always today's date
        /// formatted yyyy-MM-dd, so the range runs from the client's FromDate to the server's
        /// current day. Status is 1 whenever the DataSet is non-null, even if its tables are empty.
        /// A null DataSet is still serialized, as the JSON text null, with status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> StockIssueRequest()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(body.ToString());
                    string fromDate = values["FromDate"].ToString();
                    // The date is formatted as text, so the query receives strings for both bounds
                    // rather than DateTime values.
                    string todate = DateTime.Now.ToString("yyyy-MM-dd");
                    DataSet Dst = await MyDashboardDBObject.GetStockIssueRequest(fromDate, todate, _orgId, _storeLocationId);

                    // Returning from inside the using block still disposes the reader once the
                    // envelope has been built.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Dst)),
                        StatusCode = Dst != null ? 1 : 0,
                        StatusMessage = Dst != null ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator.",
                    Data = string.Empty
                };
            }
        }

        /// <summary>
        /// Runs the report for an OPDCostWiseReport read from the body and returns both the table
        /// and a separate list of its column names. For example, a table with columns Name and Cost
        /// yields ColumnName ["Name","Cost"]. Status 1 needs at least one row, otherwise 0. On
        /// exception the status is 0 with a retry message and no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> btnDownload_Click()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();

                    OPDCostWiseReport ReportInput = JsonConvert.DeserializeObject<OPDCostWiseReport >(body.ToString());
                    DataTable Dt = await MyDashboardDBObject.btnDownload_Click(ReportInput);
                    var response = new Dictionary<string, object>();
                    var list = new List<string>();
                    // Column names are collected in the table's own column order, and the
                    // ColumnName list keeps that order.
                    foreach (DataColumn column in Dt.Columns)
                    {
                        list.Add(column.ColumnName);
                    }

                    // Json.NET writes the DataTable under Result as an array of row objects keyed
                    // by column name.
                    response.Add("Result", Dt);
                    response.Add("ColumnName", list);

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response)),
                        StatusCode = Dt.Rows.Count > 0 ? 1 : 0,
                        StatusMessage = Dt.Rows.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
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
        /// Loads the alert list for organization, user source type and user from MyDashboardDB. An
        /// empty list gives 3 and a non-empty one is serialized with status 1. A null list throws
        /// on Count and ends as -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AlertDataBind()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            List<MyDashboard.GetAlertlist> DSt = new List<MyDashboard.GetAlertlist>();
            try
            {
                DSt = await MyDashboardDBObject.AlertDataBind(_orgId, _userSourceTypeId, _userId);
                if (DSt.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Takes the recipient XML from the body's AlertRecipientImportDetailXml and passes its
        /// text to OnPostSaveAlert with organization, user and source type. Only the exact string
        /// "1" counts as saved. Any other result, including null, gives status 3. A body without
        /// that property throws on ToString and answers -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OnPostSaveAlert()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            SaveAlertIn SaveAlert = new SaveAlertIn();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    SaveAlert = JsonConvert.DeserializeObject<SaveAlertIn>(body.ToString());
                }
                string StrAlertXML = string.Empty;
                StrAlertXML = SaveAlert.AlertRecipientImportDetailXml.ToString();
                string Result = await MyDashboardDBObject.OnPostSaveAlert(_orgId, _userId, _userSourceTypeId, StrAlertXML);
                if (Result == "1")
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    // When the save succeeds, Data carries the serialized result string "1"
                    // itself.
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
                }
                else
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "Error in Saving Data";
                    CommonDataOutObj.Data = string.Empty;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Returns the dashlet list for the user alone, with the same 3, 1 and -1 handling as the
        /// alert list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DashletDataBind()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            List<MyDashboard.GetDashletlist> DSt = new List<MyDashboard.GetDashletlist>();
            try
            {
                DSt = await MyDashboardDBObject.DashletDataBind(_userId);
                if (DSt.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Follows the alert save pattern, sending RoleDashletImportDetailXml with only the user
        /// id. Success again requires the result to equal "1" exactly; anything else is reported as
        /// status 3.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OnPostSaveDashlet()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            SaveDashletIn SaveDashlet = new SaveDashletIn();
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    SaveDashlet = JsonConvert.DeserializeObject<SaveDashletIn>(body.ToString());
                }
                string StrDashletXML = string.Empty;
                StrDashletXML = SaveDashlet.RoleDashletImportDetailXml.ToString();
                string Result =  await MyDashboardDBObject.OnPostSaveDashlet(_userId, StrDashletXML);
                if (Result == "1")
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
                }
                else
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "Error in Saving Data";
                    CommonDataOutObj.Data = string.Empty;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Validates the body step by step before querying. An empty body, a null dictionary and a
        /// missing date key each return -1 with their own message before any database work. The
        /// dates are then converted, and disease cases for organization and location are fetched.
        /// An absent, table-less or row-less result gives 3.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiseaseCaseList()
        {
            CommonDataOut response = new CommonDataOut();
            try
            {
                string body;

                // 🔹 Read body
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }

                // 🔹 Null / Empty check
                if (string.IsNullOrWhiteSpace(body))
                {
                    response.StatusCode = -1;
                    response.StatusMessage = "Request body is empty.";
                    return response;
                }

                // A JSON array or a plain value in the body makes DeserializeObject throw rather
                // than return null, so that case reaches the catch instead of the check below.
                Dictionary<string, object> values =
                    JsonConvert.DeserializeObject<Dictionary<string, object>>(body);

                if (values == null)
                {
                    response.StatusCode = -1;
                    response.StatusMessage = "Invalid request.";
                    return response;
                }

                // 🔹 Safe key check
                if (values.ContainsKey("FromDate") == false || values.ContainsKey("ToDate") == false)
                {
                    response.StatusCode = -1;
                    response.StatusMessage = "FromDate or ToDate is missing.";
                    return response;
                }

                // A key that is present with a null value passes the key check. The
                // null-conditional then gives null, and Convert.ToDateTime turns null into
                // DateTime.MinValue, so the query runs from that lower bound.
                DateTime fromDate = Convert.ToDateTime(values["FromDate"]?.ToString());
                DateTime toDate = Convert.ToDateTime(values["ToDate"]?.ToString());

                // 🔹 DB call
                DataSet DSt = await MyDashboardDBObject.GetDiseaseCaseList(
                    fromDate,
                    toDate,
                    _orgId,
                    _locationId);

                // 🔹 Empty result check
                if (DSt == null || DSt.Tables.Count == 0 || DSt.Tables[0].Rows.Count == 0)
                {
                    response.StatusCode = 3;
                    response.StatusMessage = "No Record Found";
                    response.Data = string.Empty;
                    return response;
                }

                // 🔹 Success
                response.StatusCode = 1;
                response.StatusMessage = "Success";
                response.Data = Common.EncryptAPIData_unicode(
                    JsonConvert.SerializeObject(DSt));

                return response;
            }
            catch (Exception ex)
            {
                // The log call uses a structured template with OrgId and LocationId properties
                // instead of the exception message. The caller still gets only the generic failure
                // text.
                Log.Error(ex,
                    "Exception occurred in GetDiseaseCaseList. OrgId:{OrgId}, LocationId:{LocationId}",
                    _orgId,
                    _locationId);

                response.StatusCode = -1;
                response.StatusMessage =
                    "Request failure, please contact the system administrator.";
                response.Data = string.Empty;

                return response;
            }
        }

        /// <summary>
        /// Takes the organization from SecuritySession.UserProfile rather than _orgId, so an OrgId
        /// header does not change the query, although the connection string chosen in the
        /// constructor still applies. Status is 1 whenever the DataSet is non-null. Failures give 0
        /// with a retry message and no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> StockTranferRequest()
        {
            try
            {
                DataSet DSt = await MyDashboardDBObject.ManageDashLetGetStockTransferRequest(SecuritySession.UserProfile.OrgId);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt)),
                    StatusCode = DSt != null ? 1 : 0,
                    StatusMessage = DSt != null ? "Success" : "No record found!!!"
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
        /// Reads organization and store location from the session profile. A null or empty list
        /// returns status 0 with no Data. Exceptions also give status 0; only the message tells the
        /// two cases apart.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPharmacyQueueListing()
        {
            try
            {
                List<PharmacyQueueListingData> PharmacyQueueListingDataDetails = new List<PharmacyQueueListingData>();
                List<PharmacyQueueListingData> pharmacyQueueListingDatas = await _pharmacyQueueListingDB.GetPharmacyQueueListingDashboard(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);
                PharmacyQueueListingDataDetails = pharmacyQueueListingDatas;
                if (PharmacyQueueListingDataDetails != null && PharmacyQueueListingDataDetails.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PharmacyQueueListingDataDetails)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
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
        /// Asks for today's registrations. FromDate and ToDate are both set to the current moment,
        /// organization and store location come from the session profile, and IdHelper derives
        /// SetupId from the organization and the SampleCollection module value. Status 1 needs a
        /// non-empty list. An empty list is still serialized, with status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPatientRegistrationListDashboard()
        {
            try
            {
                List<PatientRegister> lstModel;
                PatientRegister model = new PatientRegister();
                model.FromDate = DateTime.Now;
                model.ToDate = DateTime.Now;
                // short.Parse limits the organization id to 32767. A larger id throws
                // OverflowException, and the action answers 0 with "Please try again".
                model.OrgId = (short)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                model.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                model.SetupId = IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)SystemModuleEnum.SampleCollection);
                List<PatientRegister> DsPatientRegistrationList = await _PatientRegister.GetPatientRegistrationListDashboard(model);
                lstModel = DsPatientRegistrationList;
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstModel)),
                    StatusCode = lstModel.Count > 0 ? 1 : 0,
                    StatusMessage = lstModel.Count > 0 ? "Success" : "No record found!!!"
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
        /// Handles MonthId like the high-risk follow-up action, turning 0 into 1, but runs the
        /// query on StockAlertDA with organization and user.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSublocationWiseOPDListDashboard()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            SearchSubLocationWiseOPDIn input = new SearchSubLocationWiseOPDIn();
            DataSet DSt = new DataSet();
            int RecControlId = 0;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<SearchSubLocationWiseOPDIn>(body.ToString());
                }
                RecControlId = Common.CheckNullInt(input.MonthId) == 0 ? 1 : Common.CheckNullInt(input.MonthId);
                DSt = await SADBObject.GetSublocationWiseOPDListDashboard(_orgId, _userId, Convert.ToInt32(RecControlId.ToString()));
                if (DSt.Tables[0].Rows.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DSt));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Looks up one setting whose key the client sends in a Configuration body and returns the
        /// value serialized. The status is 1 whenever neither the body read nor the lookup throws;
        /// a null body or key ends as -1 only if one of those steps throws.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConfiguration()
        {
            string Key = "";
            Configuration Configuration = new Configuration();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body;
                    body = await reader.ReadToEndAsync();
                    Configuration = JsonConvert.DeserializeObject<Configuration>(body.ToString());
                }
                Key = Configuration.Key;
                var data = ConfigurationHelper.GetUserConfigurationValue(Key);
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Sucess";
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Returns a payment reminder only when two conditions hold. JobTitle must be compared
        /// against the decimal text of IdHelper.GetIntIdForOrg for OrganizationType.Organization,
        /// and ToUpper leaves digits as they are, so the body must carry exactly those digits. The
        /// stored due date must also be close. In every other case the serialized empty string is
        /// returned with status 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPaymentReminerRemark()
        {
            string JobTitle = "";
            string PaymentReminderRemark = "";
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body;
                    body = await reader.ReadToEndAsync();
                    Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                    JobTitle = values["JobTitle"].ToString();
                }

                if (JobTitle.ToUpper() ==IdHelper.GetIntIdForOrg(_orgId, (int)LordeFen.Core.Enumeration.OrganizationType.Organization).ToString())
                {
                    // The second argument true is passed unchanged to GetOrgGroupSettings. A
                    // DataSet with no tables throws on Tables[0] and answers -1.
                    DataSet DtSt = await MyDashboardDBObject.GetOrgGroupSettings(_orgId, true);
                    if (DtSt != null && DtSt.Tables[0].Rows.Count > 0)
                    {
                        // Both PaymentDueDate and PaymentReminderRemark pass through
                        // Common.DecryptString before use. An empty stored due date skips the date
                        // comparison and leaves the remark empty.
                        if (!string.IsNullOrEmpty(DtSt.Tables[0].Rows[0]["PaymentDueDate"].ToString()))
                        {
                            // The remark is returned when the due date falls within 15 days from
                            // now or has already passed. A due date 10 days ahead qualifies; one
                            // 20 days ahead does not.
                            if (Convert.ToDateTime(Common.DecryptString(DtSt.Tables[0].Rows[0]["PaymentDueDate"].ToString())) <= DateTime.Now.AddDays(15))
                            {
                                PaymentReminderRemark = Common.DecryptString(DtSt.Tables[0].Rows[0]["PaymentReminderRemark"].ToString());
                            }
                        }
                    }
                }
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Sucess";
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PaymentReminderRemark));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Applies the same JobTitle gate as the payment reminder. For a matching caller,
        /// LocationMasterDB.CheckLocationMasterLimit checks the organization, and a returned string
        /// of "-104" produces the location limit remark. Any other value leaves the remark empty,
        /// and the reply is status 1 either way.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckLocationLimit()
        {
            string JobTitle = "";
            string LocationLimitRemark = "";
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                // Created directly rather than through a property, but on the same connection
                // string the constructor settled on.
                LocationMasterDB MasterServiceClient = new LocationMasterDB(_strConnectionString);
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body;
                    body = await reader.ReadToEndAsync();
                    Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                    JobTitle = values["JobTitle"].ToString();
                }

                if (JobTitle.ToUpper() == IdHelper.GetIntIdForOrg(_orgId, (int)LordeFen.Core.Enumeration.OrganizationType.Organization).ToString())
                {
                    // Convert.ToInt16 limits the organization id to 32767. Beyond that it throws
                    // OverflowException, and the action answers -1.
                    var LocationTotal = await MasterServiceClient.CheckLocationMasterLimit((int)(Convert.ToInt16(_orgId)));
                    if (LocationTotal == "-104")
                    {
                        LocationLimitRemark = "Your extra location limit has been exceeded please contact your Administrator";
                    }
                }
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Sucess";
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LocationLimitRemark));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Applies the same JobTitle gate. EmployeeDetailsDB.CheckLicencedEmployeeLimit returns a
        /// number, and only -104 sets the employee limit remark. Without a match the reply is the
        /// serialized empty string with status 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckEmployeeLimit()
        {
            string JobTitle = "";
            string LocationLimitRemark = "";
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body;
                    body = await reader.ReadToEndAsync();
                    Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                    JobTitle = values["JobTitle"].ToString();
                }

                if (JobTitle.ToUpper() == IdHelper.GetIntIdForOrg(_orgId, (int)LordeFen.Core.Enumeration.OrganizationType.Organization).ToString())
                {
                    // The organization id is converted with Convert.ToInt32, so no 16-bit range
                    // limit applies here, unlike the location check.
                    var LocationTotal = await EmployeeDBObject.CheckLicencedEmployeeLimit((int)(Convert.ToInt32(_orgId)));
                    if (LocationTotal == -104)
                    {
                        LocationLimitRemark = "Your extra employee limit has been exceeded please contact your Administrator";
                    }
                }
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Sucess";
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LocationLimitRemark));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Applies the same JobTitle gate, with SecurityDB.CheckLicencedUserLimit as the source. A
        /// result of -104 sets the user limit remark; any other result returns the empty remark
        /// with status 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckUserLimit()
        {
            string JobTitle = "";
            string LocationLimitRemark = "";
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body;
                    body = await reader.ReadToEndAsync();
                    Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                    JobTitle = values["JobTitle"].ToString();
                }

                if (JobTitle.ToUpper() == IdHelper.GetIntIdForOrg(_orgId, (int)LordeFen.Core.Enumeration.OrganizationType.Organization).ToString())
                {
                    var LocationTotal = await SecurityServiceClient.CheckLicencedUserLimit((int)(Convert.ToInt32(_orgId)));
                    if (LocationTotal == -104)
                    {
                        LocationLimitRemark = "Your extra user limit has been exceeded please contact your Administrator";
                    }
                }
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Sucess";
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LocationLimitRemark));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Creates a one-off login record and returns a URL that carries it. The record bundles the
        /// session's SessionID, the caller's ids and an eight-character random token. It is
        /// JSON-serialized and passed through Common.Encode for the URL, and the same record is
        /// stored by MyDashboardDB. Only a positive store result yields the URL; zero or less gives
        /// -1. With no [HttpPost], any HTTP method on the route selects it.
        /// </summary>
        public async Task<CommonDataOut> ExternalSafetyRedirect()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                Dictionary<string, object> GoToExternal;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body;
                    body = await reader.ReadToEndAsync();
                     GoToExternal = JsonConvert.DeserializeObject<Dictionary<string, object>>(body.ToString());
                }
                MyDashboard.SafetyLoginDetail Token = new MyDashboard.SafetyLoginDetail();
                // Session.GetString returns null when the session holds no SessionID, and the
                // record then carries null.
                Token.SessionId = _context.HttpContext.Session.GetString("SessionID");
                Token.OrgId = _orgId.ToString();
                Token.CurrentScreenId = _currentScreenId;
                Token.UserId = _userId;
                Token.StoreLocationid = _storeLocationId;
                Token.Token = GenerateRandomString(8);
                // Encoding happens before the store call, so the URL carries the same values that
                // are passed to the store.
                string SecureToken = Common.Encode(JsonConvert.SerializeObject(Token));
                int result = await MyDashboardDBObject.ExternalSafetyRedirect(Token);
                if (result>0)
                {
                    // The URL is SafetyUrl, then the encoded record, then "&Goto=" and the body's
                    // ExternalSafetyEnv. A body without that key throws KeyNotFoundException after
                    // the record was stored, which answers -1. A key with a null value ends the
                    // URL at Goto=.
                    string Result = _configuration["SafetyUrl"].ToString() + SecureToken + "&Goto=" + GoToExternal["ExternalSafetyEnv"]?.ToString();
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
                }
                else
                {
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                    CommonDataOutObj.Data = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// Draws each character independently and uniformly from 62 letters and digits using
        /// RandomNumberGenerator.GetInt32, whose upper bound is exclusive, so indexes run from 0 to
        /// 61. Eight characters give 62^8, about 2.18e14, possible tokens. A length of zero returns
        /// the empty string.
        /// </summary>
        private static string GenerateRandomString(int length)
        {
            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
                sb.Append(chars[System.Security.Cryptography.RandomNumberGenerator.GetInt32(chars.Length)]);
            }

            return sb.ToString();
        }
    }
}
