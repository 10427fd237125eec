/*
 * Exposes POST endpoints for administration screens: health indicator and notification group
 * drop-down lists, a notification group master list count, employee search, one employee's
 * examination detail and a notification summary list. The constructor builds three service clients
 * from the connection string set by the base constructor. Each action reads its JSON body when it
 * needs input and calls one of those clients. It copies the result's StatusCode and StatusMessage
 * onto CommonDataOut and stores the whole result, serialized and then encrypted, in Data.
 * Exceptions are only logged, so a failed call returns a fresh CommonDataOut with nothing set.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using System;
using System.Threading.Tasks;
using System.IO;
using Asp.Versioning;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class AdministrationController : CommonBaseController
    {
        private readonly IOptions<AppSettings> appSettings;
        private readonly NotificationLogService NotificationLogServiceClient;
        private readonly EmployeeSearchService EmployeeSearchServiceClient;
        public IHttpContextAccessor _accessor;
        /// <summary>
        /// _context is static, so each new controller overwrites one value shared by all instances.
        /// MyDashboardService receives both this value and _accessor, which come from two separate
        /// constructor parameters of the same type.
        /// </summary>
        public static IHttpContextAccessor _context { get; set; }
        public IWebHostEnvironment _environment;
        /// <summary>
        /// Holds a MyDashboardService, which EmployeeExaminationDetail is the only action to use.
        /// </summary>
        private readonly MyDashboardService EmployeeExaminationServiceClient;
        /// <summary>
        /// The base constructor runs first, so _strConnectionString is ready before the services
        /// below are built. NotificationLogService also receives the AppSettings options.
        /// </summary>
        public AdministrationController(IConfiguration configuration, IHttpContextAccessor context, IHttpContextAccessor accessor, IOptions<AppSettings> _appSettings, IWebHostEnvironment env, IOptions<ConnectionStrings> strConnectionString) : base(strConnectionString, context, configuration)
        {
            _context = context;
            _accessor = accessor;
            appSettings = _appSettings;
            _environment = env;
            NotificationLogServiceClient = new NotificationLogService(_strConnectionString, appSettings);
            EmployeeExaminationServiceClient = new MyDashboardService(_strConnectionString, _accessor, _context, _environment);
            EmployeeSearchServiceClient = new EmployeeSearchService(_strConnectionString);
        }

        /// <summary>
        /// Takes no request body. The full service result, including its own status fields, is
        /// encrypted into Data, so the status appears both in clear and inside the payload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HealthIndicatorDropDownListGet()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndicatorDropDownList result = new HealthIndicatorDropDownList();
            try
            {
                // If the service returns null, reading data.StatusCode throws, and the catch
                // leaves the response unset.
                var data = await EmployeeSearchServiceClient.HealthIndicatorDropDownListGet();
                commonDataOutObj.StatusCode = data.StatusCode;
                commonDataOutObj.StatusMessage = data.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data));
            }
            catch (Exception ex)
            {
                // The catch only logs, so StatusCode, StatusMessage and Data keep whatever a new
                // CommonDataOut starts with.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Reads a NotificationDropDownIn filter from the body and returns the drop-down list built
        /// by NotificationLogService.NotificationLogDroDownList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NotoficationGroupDropDown()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                NotificationDropDownIn notificationDropDownIn = new NotificationDropDownIn();
                string bodyString;
                // Disposing the reader closes Request.Body. A JSON null body makes the filter
                // null, and it is passed to the service as is.
                using (var reader = new StreamReader(Request.Body))
                {
                    bodyString = await reader.ReadToEndAsync();
                    notificationDropDownIn = JsonConvert.DeserializeObject<NotificationDropDownIn>(bodyString);
                }
                NotificationDropDownList result = await NotificationLogServiceClient.NotificationLogDroDownList(notificationDropDownIn);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Passes the posted NotificationGroupMasterIn to NotificationGroupMasterListCount and
        /// relays its result, with the status copied out and the whole result encrypted into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NotoficationGroupMasterListCount()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                NotificationGroupMasterIn notificationGroupMaster = new NotificationGroupMasterIn();
                string bodyString;
                using (var reader = new StreamReader(Request.Body))
                {
                    bodyString = await reader.ReadToEndAsync();
                    notificationGroupMaster = JsonConvert.DeserializeObject<NotificationGroupMasterIn>(bodyString);
                }
                NotificationGroupMasterList result = await NotificationLogServiceClient.NotificationGroupMasterListCount(notificationGroupMaster);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Deserializes an EmployeeSearchIn from the body and relays the result of
        /// EmployeeSearchService.EmployeeSearchGet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeSearchListGet()
        {
            EmployeeSearchIn reqobj = new EmployeeSearchIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            EmployeeSearchList result = new EmployeeSearchList();
            try
            {
                string reqContent;
                using (var reader = new StreamReader(Request.Body))
                {
                    reqContent = await reader.ReadToEndAsync();
                    reqobj = JsonConvert.DeserializeObject<EmployeeSearchIn>(reqContent.ToString());
                }
                var data = await EmployeeSearchServiceClient.EmployeeSearchGet(reqobj);
                commonDataOutObj.StatusCode = data.StatusCode;
                commonDataOutObj.StatusMessage = data.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Fetches one employee's examination detail through MyDashboardService. A null reply
        /// throws at result.StatusCode and falls into the catch, which only logs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeExaminationDetail()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDetailIn EmployeeDetailIn = new EmployeeDetailIn();
            EmployeeDetail result = new EmployeeDetail();
            try
            {
                string requestContent;
                using (var reader = new StreamReader(Request.Body))
                {
                    requestContent = await reader.ReadToEndAsync();
                    EmployeeDetailIn = JsonConvert.DeserializeObject<EmployeeDetailIn>(requestContent.ToString());
                }

                var data = await EmployeeExaminationServiceClient.GetEmployeeExaminationDetail(EmployeeDetailIn);
                result = data;
                CommonDataOutObj.StatusCode = result.StatusCode;
                CommonDataOutObj.StatusMessage = result.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Passes the posted NotificationSummaryListIn to NotificationSummaryListGetNg and returns
        /// its result encrypted in Data, with its status copied out.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NotificationSummaryLogNg()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                NotificationSummaryListIn obj = new NotificationSummaryListIn();
                string bodyString;
                using (var reader = new StreamReader(Request.Body))
                {
                    bodyString = await reader.ReadToEndAsync();
                    obj = JsonConvert.DeserializeObject<NotificationSummaryListIn>(bodyString);
                }
                NotificationSummaryList result = await NotificationLogServiceClient.NotificationSummaryListGetNg(obj);
                commonDataOutObj.StatusCode = result.StatusCode;
                commonDataOutObj.StatusMessage = result.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
    }
}
