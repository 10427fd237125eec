/*
 * Serves notification log requests: each POST action deserializes its own request type from the
 * raw JSON body and forwards it to one NotificationLogService call. It then copies that result's
 * StatusCode and StatusMessage into a CommonDataOut, whose Data is the whole result serialized to
 * JSON and passed through Common.EncryptAPIData_unicode. The constructor chooses the connection
 * for each request from the OrgId header, and every read of the service property builds a fresh
 * NotificationLogService from it. Errors are logged with Serilog, and the reply object is returned
 * in whatever state it had reached, with no separate failure status set.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Only Bearer-authenticated calls reach these actions, under api/v1/NotificationLog/{action},
    /// and the DecryptAPIRequest attribute is applied with the arguments 2 and 10.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 10)]

    public class NotificationLogController : ControllerBase
    {
        /// <summary>
        /// Resolved for the organization in the request's OrgId header rather than taken from the
        /// injected connection options.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Configuration handed to GetConnectionStringByOrgId.
        /// </summary>
        public readonly IConfiguration _Configuration;
        private readonly IOptions<LordeFen.Core.AppSettings> appSettingsProperties;
        /// <summary>
        /// ASP.NET Core creates a controller for each request, so this runs once per request. A
        /// missing OrgId header gives a null string and int.Parse throws ArgumentNullException,
        /// while text such as "abc", or two header values joined with a comma, throws
        /// FormatException. In those cases no action runs and nothing is logged here.
        /// </summary>
        public NotificationLogController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IOptions<LordeFen.Core.AppSettings> _appSettingsProperties, IConfiguration Configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor context)
        {
            _Configuration = Configuration;
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }

        /// <summary>
        /// Builds a new service on each read, sharing the per-organization connection options and
        /// the app settings.
        /// </summary>
        private NotificationLogService NotificationLogServiceClient
        {
            get
            {
                return new NotificationLogService(strConnectionString, appSettingsProperties);
            }
        }



        [HttpPost]
        public async Task<CommonDataOut> NotificationLog()
        {
            // Created before the try so the catch path can return it. If serializing or encrypting
            // fails after the status fields are copied, the caller gets the service's status with
            // no Data.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                 
                NotificationLogListIn notificationLogListIn;

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    // A body holding null leaves the request object null, and it is passed to the
                    // service as it is.
                    notificationLogListIn = JsonConvert.DeserializeObject<NotificationLogListIn>(body);
                }
                // If the service returns null, reading StatusCode throws and the reply goes back
                // as it was constructed.
                NotificationList notificationList = await NotificationLogServiceClient.NotificationListGet(notificationLogListIn); 
                commonDataOutObj.StatusCode = notificationList.StatusCode;
                commonDataOutObj.StatusMessage = notificationList.StatusMessage;
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(notificationList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                // Logged only, and commonDataOutObj is returned below in whatever state it
                // reached.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Sends a DeleteNotificationLogIn to DeleteNotificationLog and wraps the
        /// DeleteNotificationList result in the same envelope.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteNotificationLog()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                 
                DeleteNotificationLogIn notificationRequest;

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    notificationRequest = JsonConvert.DeserializeObject<DeleteNotificationLogIn>(body);
                }
                DeleteNotificationList notificationList = await NotificationLogServiceClient.DeleteNotificationLog(notificationRequest); 
                commonDataOutObj.StatusCode = notificationList.StatusCode;
                commonDataOutObj.StatusMessage = notificationList.StatusMessage;
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(notificationList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Fills the group drop-down reply from NotificationLogDroDownList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NotoficationGroupDropDown()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                 
                NotificationDropDownIn notificationRequest;

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    notificationRequest = JsonConvert.DeserializeObject<NotificationDropDownIn>(body);
                }
                NotificationDropDownList notificationList = await NotificationLogServiceClient.NotificationLogDroDownList(notificationRequest);
                commonDataOutObj.StatusCode = notificationList.StatusCode;
                commonDataOutObj.StatusMessage = notificationList.StatusMessage;
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(notificationList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// NotoficationGroupMaster and NotoficationGroupMasterListCount take the same
        /// NotificationGroupMasterIn and both return a NotificationGroupMasterList. They differ
        /// only in which service method fills it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NotoficationGroupMaster()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                 
                NotificationGroupMasterIn notificationRequest;

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    notificationRequest = JsonConvert.DeserializeObject<NotificationGroupMasterIn>(body);
                }
                NotificationGroupMasterList notificationList = await NotificationLogServiceClient.NotificationGroupMasterList(notificationRequest);
                commonDataOutObj.StatusCode = notificationList.StatusCode;
                commonDataOutObj.StatusMessage = notificationList.StatusMessage;
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(notificationList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Calls NotificationGroupMasterListCount with the same input and wraps the reply exactly
        /// like NotoficationGroupMaster.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NotoficationGroupMasterListCount()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                 
                NotificationGroupMasterIn notificationRequest;

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    notificationRequest = JsonConvert.DeserializeObject<NotificationGroupMasterIn>(body);
                }
                NotificationGroupMasterList notificationList = await NotificationLogServiceClient.NotificationGroupMasterListCount(notificationRequest);
                commonDataOutObj.StatusCode = notificationList.StatusCode;
                commonDataOutObj.StatusMessage = notificationList.StatusMessage;
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(notificationList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// NotificationSummaryLog and NotificationSummaryLogNg share the NotificationSummaryListIn
        /// and NotificationSummaryList types. The first calls NotificationSummaryListGet and the
        /// second calls NotificationSummaryListGetNg.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NotificationSummaryLog()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                 
                NotificationSummaryListIn notificationLogListIn;

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    notificationLogListIn = JsonConvert.DeserializeObject<NotificationSummaryListIn>(body);
                }
                NotificationSummaryList notificationList = await NotificationLogServiceClient.NotificationSummaryListGet(notificationLogListIn);
                commonDataOutObj.StatusCode = notificationList.StatusCode;
                commonDataOutObj.StatusMessage = notificationList.StatusMessage;
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(notificationList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Follows the same flow as NotificationSummaryLog, sent to NotificationSummaryListGetNg.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NotificationSummaryLogNg()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                 
                NotificationSummaryListIn notificationLogListIn;

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    notificationLogListIn = JsonConvert.DeserializeObject<NotificationSummaryListIn>(body);
                }
                NotificationSummaryList notificationList = await NotificationLogServiceClient.NotificationSummaryListGetNg(notificationLogListIn);
                commonDataOutObj.StatusCode = notificationList.StatusCode;
                commonDataOutObj.StatusMessage = notificationList.StatusMessage;
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(notificationList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
    } 
}
