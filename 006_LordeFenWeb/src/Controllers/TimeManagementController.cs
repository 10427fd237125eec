/*
 * Exposes HTTP POST endpoints for leave requests, leave types, leave balances, shift change
 * requests, shift rosters, an Excel roster import and shift communication logs. Most actions read
 * a JSON body from the raw request stream, deserialize it with Newtonsoft.Json and pass it to a
 * TimeManagementService. That service is built on the connection settings the constructor picked
 * from the numeric OrgId header, so every call in a request runs against that header's tenant.
 * Results are serialized, passed through Common.EncryptAPIData_unicode into CommonDataOut.Data,
 * and StatusCode and StatusMessage report the outcome. Dropdown lookups are memoized in a
 * LazyCache store under keys that include the OrgId, and each action logs its exceptions with
 * Serilog and returns a failure reply instead of rethrowing.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Newtonsoft.Json;
using Asp.Versioning;
using LazyCache;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Localization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.FileProviders;

using Serilog;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Time management API controller responsible for leave and shift services
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    [DecryptAPIRequest(2,4,5)]
    public class TimeManagementController : ControllerBase
    {
        /// <summary>
        /// Connection settings chosen once per request in the constructor from the OrgId header.
        /// They are handed to every TimeManagementService this controller builds, to the Common
        /// helper used by ImportClicked, and to ImportClickValidate.
        /// </summary>
        private IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Kept mainly to pass to the service constructor. The controller's own constructor also
        /// reads the OrgId header through it before any action runs.
        /// </summary>
        public IHttpContextAccessor _context;
        /// <summary>
        /// Configuration is read twice: by GetConnectionStringByOrgId during construction, and
        /// again by each service instance.
        /// </summary>
        IConfiguration _Configuration;
        /// <summary>
        /// Passed through to the service unchanged. No action reads these settings itself.
        /// </summary>
        IOptions<AppSettings> _appSetting;
        /// <summary>
        /// Host environment, read only by ImportClicked to find the web root, where the upload
        /// folder lives.
        /// </summary>
        IWebHostEnvironment Environment;

        /// <summary>
        /// Cache behind the dropdown actions. Each key starts with the action name followed by the
        /// OrgId header value, so two tenants asking for the same list get separate entries. The
        /// factory delegate given to GetOrAddAsync runs only when the key has no entry yet.
        /// </summary>
        private IAppCache cache = new CachingService();

        /// <summary>
        /// ASP.NET Core creates a controller per request, so this runs for every call. Because the
        /// header is parsed with int.Parse, a missing or non-numeric OrgId header throws here,
        /// outside every action's try block, and none of the actions' own error replies cover that
        /// case.
        /// </summary>
        public TimeManagementController(IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSetting, IWebHostEnvironment webHostEnvironment)
        {
            _context = context;
            _Configuration = configuration;
            _appSetting = appSetting;
            // For example, header OrgId "3" becomes the integer 3. It is passed with the
            // configuration to GetConnectionStringByOrgId, and the result becomes the connection
            // settings for every service call in this request.
            _strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration); //Dynamic MultiTenancy
            Environment = webHostEnvironment;
        }
        /// <summary>
        /// Expression-bodied property: each read builds a new service from the four stored values.
        /// An action that reads it twice, such as ImportClicked, works with two separate instances,
        /// and instance state from one call is not seen by the next.
        /// </summary>
        private TimeManagementService timeManagementService => new TimeManagementService(_strConnectionString, _context, _Configuration, _appSetting);
        /// <summary>
        /// Add and Update Leave Request 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> AddUpdateLeaveRequest()
        {
            // Save path for a leave request. The service decides StatusCode and StatusMessage. The
            // reply's Data is then replaced with the encrypted JSON of the request object exactly
            // as it was deserialized here.
            LeaveRequestIn leaveRequestIn = new LeaveRequestIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // Disposing this StreamReader also disposes Request.Body, so the body can be read
                // once per action. The same read-then-deserialize pattern is repeated in most
                // actions below.
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    // An empty body makes DeserializeObject return null, and that null is passed
                    // to the service as is. Malformed JSON throws and goes to the catch below with
                    // the fresh CommonDataOut.
                    leaveRequestIn = JsonConvert.DeserializeObject<LeaveRequestIn>(body);
                }
                // The CommonDataOut returned by the service becomes the reply object, so the
                // status fields it sets reach the caller unchanged.
                commonDataOutObj = await timeManagementService.AddUpdateLeaveRequest(leaveRequestIn);
                // Whatever Data the service put on the reply is overwritten with the encrypted
                // request.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(leaveRequestIn).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // StatusCode -1 with "Please try again" is the failure reply most actions here
                // share. If the exception happens after the service call, this overwrites the
                // status the service had set.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetLeaveRequest()
        {
            // List query for leave requests. StatusCode is 1 on any call that does not throw. Only
            // StatusMessage tells "Success" from "No Record Found", so callers must check the
            // message or the decrypted list length.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<LeaveRequestIn> LeaveRequestInList = new List<LeaveRequestIn>();
                LeaveRequestIn leaveRequestIn = new LeaveRequestIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    leaveRequestIn = JsonConvert.DeserializeObject<LeaveRequestIn>(body.ToString());
                }
                LeaveRequestInList = await timeManagementService.GetLeaveRequest(leaveRequestIn);
                commonDataOutObj.StatusCode = 1;
                // For example, a null list or zero items gives "No Record Found", and three items
                // give "Success". The null check comes first, so Count is never read on null.
                commonDataOutObj.StatusMessage = LeaveRequestInList != null && LeaveRequestInList.Count > 0 ? "Success" : "No Record Found";
                // A null list serializes to the JSON text null and an empty one to [], and either
                // is then encrypted into Data.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LeaveRequestInList).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadLeaveRequestStatusDropDown()
        {
            // Status dropdown that reads no request body. The list is cached per OrgId header
            // value: header 3 uses the key "LoadLeaveRequestStatusDropDown_3".
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // Later calls for the same tenant get the cached list without reaching the
                // service. Changes to the underlying statuses show up only after this entry leaves
                // the cache.
                var dDLList = await cache.GetOrAddAsync("LoadLeaveRequestStatusDropDown_" + Request.Headers["OrgId"].ToString(), async () =>
                {
                    var result = await timeManagementService.LoadLeaveRequestStatusDropDown();
                    return result;
                });
                // Unlike the list actions, an empty list here gives StatusCode 0 with "No record
                // found!!!". The success path returns directly, so commonDataOutObj is returned
                // only after the catch has run.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dDLList).ToString()),
                    StatusCode = dDLList.Count > 0 ? 1 : 0,
                    StatusMessage = dDLList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Also reached if the cached value is null, because Count is read without a null
                // check.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Api to delete Leave Request
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteLeaveRequest()
        {
            // Deletion of a leave request. The service's CommonDataOut is returned as is, and
            // nothing is encrypted in this action, so any Data the service sets goes out as the
            // service left it.
            LeaveRequestIn leaveRequestIn = new LeaveRequestIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    leaveRequestIn = JsonConvert.DeserializeObject<LeaveRequestIn>(body);
                }
                // If the service throws, commonDataOutObj is still the fresh object created above,
                // and the catch fills in -1.
                commonDataOutObj = await timeManagementService.DeleteLeaveRequest(leaveRequestIn);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Get Leave Period By Employee
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetLeavePeriodDropDown()
        {
            // Leave period lookup using the same read-list-reply pattern as GetLeaveRequest. The
            // LeavePeriodIn filter from the body goes to the service, and StatusCode is 1 on any
            // call that does not throw. It is not cached, unlike the Load*DropDown actions, so
            // every call reaches the service.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<LeavePeriodOut> LeavePeriodOutList = new List<LeavePeriodOut>();
                LeavePeriodIn leavePeriodIn = new LeavePeriodIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    leavePeriodIn = JsonConvert.DeserializeObject<LeavePeriodIn>(body.ToString());
                }
                LeavePeriodOutList = await timeManagementService.GetLeavePeriodDropDown(leavePeriodIn);
                commonDataOutObj.StatusCode = 1;
                // For example, two periods give "Success", while null or none gives "No Record
                // Found". The StatusCode stays 1 in both cases.
                commonDataOutObj.StatusMessage = LeavePeriodOutList != null && LeavePeriodOutList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LeavePeriodOutList).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        ////End Leave Request
        /// <summary>
        ///Save Leave Type 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveLeaveTypeMaster()
        {
            // Save of a leave type record. The service's CommonDataOut, with its status and Data,
            // is returned without further encryption.
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                LeaveTypeMasterEntity LeaveTypeMasterEntityObj = new LeaveTypeMasterEntity();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    LeaveTypeMasterEntityObj = JsonConvert.DeserializeObject<LeaveTypeMasterEntity>(body.ToString());
                }
                // On an exception thrown by the service, commonDataOut is still the fresh object,
                // and the catch gives it -1.
                commonDataOut = await timeManagementService.SaveLeaveTypeMaster(LeaveTypeMasterEntityObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Please try again";
            }
            return commonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetLeaveTypeMaster()
        {
            // Leave type query. The same LeaveTypeMasterEntity type serves both as the filter read
            // from the body and as the row type of the returned list.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<LeaveTypeMasterEntity> LeaveTypeMasterList = new List<LeaveTypeMasterEntity>();
                LeaveTypeMasterEntity leaveTypeMaster = new LeaveTypeMasterEntity();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    leaveTypeMaster = JsonConvert.DeserializeObject<LeaveTypeMasterEntity>(body.ToString());
                }
                LeaveTypeMasterList = await timeManagementService.GetLeaveTypeMaster(leaveTypeMaster);
                commonDataOutObj.StatusCode = 1;
                // StatusCode stays 1 whether the list is empty or not, and only this message
                // changes.
                commonDataOutObj.StatusMessage = LeaveTypeMasterList != null && LeaveTypeMasterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LeaveTypeMasterList).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> DeleteLeaveTypeMaster()
        {
            // Deletion of a leave type. The whole LeaveTypeMasterEntity from the body is passed to
            // the service, which decides which of its fields identify the record. Its
            // CommonDataOut is returned unchanged.
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                LeaveTypeMasterEntity LeaveTypeMasterEntityObj = new LeaveTypeMasterEntity();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    LeaveTypeMasterEntityObj = JsonConvert.DeserializeObject<LeaveTypeMasterEntity>(body.ToString());
                }
                commonDataOut = await timeManagementService.DeleteLeaveTypeMaster(LeaveTypeMasterEntityObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Please try again";
            }
            return commonDataOut;
        }
        /// <summary>
        /// Add and Update Shift Change Request 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> AddUpdateShiftChangeRequest()
        {
            // Here the service returns a ShiftChangeRequestOut rather than a CommonDataOut. Its
            // status fields are copied onto the reply, and the whole output object is encrypted
            // into Data.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ShiftChangeRequestIn RequestIn = new ShiftChangeRequestIn();
            ShiftChangeRequestOut ServiceRequestsOut = new ShiftChangeRequestOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RequestIn = JsonConvert.DeserializeObject<ShiftChangeRequestIn>(body);
                }
                ServiceRequestsOut = await timeManagementService.AddUpdateShiftChangeRequest(RequestIn);
                commonDataOutObj.StatusCode = ServiceRequestsOut.StatusCode;
                commonDataOutObj.StatusMessage = ServiceRequestsOut.StatusMessage;
                // Data carries the service output, including its StatusCode and StatusMessage, not
                // the request that was sent.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ServiceRequestsOut).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";

            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Get Shift Change Request Data
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetShiftChangeRequest()
        {
            // Shift change request query in the same list pattern. StatusCode is 1 for any call
            // that does not throw, and the message reports whether rows came back.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<ShiftChangeRequestOut> ServiceRequestsOutList = new List<ShiftChangeRequestOut>();
                ShiftChangeRequestIn serviceRequestsIn = new ShiftChangeRequestIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    serviceRequestsIn = JsonConvert.DeserializeObject<ShiftChangeRequestIn>(body.ToString());
                }
                ServiceRequestsOutList = await timeManagementService.GetShiftChangeRequest(serviceRequestsIn);
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = ServiceRequestsOutList != null && ServiceRequestsOutList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ServiceRequestsOutList).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// To Update Shift Change Request
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> UpdateShiftChangeRequestStatus()
        {
            // Status update for a shift change request. The reply's status comes from the service
            // output, but Data carries the encrypted request, so the caller gets back what it
            // sent, not what the service returned.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ShiftChangeRequestIn RequestIn = new ShiftChangeRequestIn();
            ShiftChangeRequestOut ServiceRequestsOut = new ShiftChangeRequestOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RequestIn = JsonConvert.DeserializeObject<ShiftChangeRequestIn>(body);
                }
                ServiceRequestsOut = await timeManagementService.UpdateShiftChangeRequestStatus(RequestIn);
                commonDataOutObj.StatusCode = ServiceRequestsOut.StatusCode;
                commonDataOutObj.StatusMessage = ServiceRequestsOut.StatusMessage;
                // The request object is serialized here, not ServiceRequestsOut, unlike in
                // AddUpdateShiftChangeRequest.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RequestIn).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// To Cancel Shift Change Request
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> CancelShiftChangeRequest()
        {
            // Cancellation works the same way as UpdateShiftChangeRequestStatus: status and
            // message come from the service output, and the request goes back as Data.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ShiftChangeRequestIn RequestIn = new ShiftChangeRequestIn();
            ShiftChangeRequestOut ServiceRequestsOut = new ShiftChangeRequestOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RequestIn = JsonConvert.DeserializeObject<ShiftChangeRequestIn>(body);
                }
                ServiceRequestsOut = await timeManagementService.CancelShiftChangeRequest(RequestIn);
                commonDataOutObj.StatusCode = ServiceRequestsOut.StatusCode;
                commonDataOutObj.StatusMessage = ServiceRequestsOut.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RequestIn).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Api to delete Shift Change Request
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteShiftChangeRequest()
        {
            // Deletion of a shift change request. As in DeleteLeaveRequest, the service's
            // CommonDataOut is returned as is, with no encryption in this action.
            ShiftChangeRequestIn RequestIn = new ShiftChangeRequestIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    RequestIn = JsonConvert.DeserializeObject<ShiftChangeRequestIn>(body);
                }
                commonDataOutObj = await timeManagementService.DeleteShiftChangeRequest(RequestIn);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        ///End Shift Change Request
        /// <summary>
        /// Get Shift Based On User Id
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetShiftRoasterDataById()
        {
            // Roster query by id. It calls the service method GetShiftRosterById, which is spelled
            // "Roster", while the action name uses "Roaster". The list reply follows the usual
            // pattern.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<ShiftRoasterOut> shiftRoasterOuts = new List<ShiftRoasterOut>();
                ShiftRoasterIn shiftRoasterIn = new ShiftRoasterIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    shiftRoasterIn = JsonConvert.DeserializeObject<ShiftRoasterIn>(body.ToString());
                }
                shiftRoasterOuts = await timeManagementService.GetShiftRosterById(shiftRoasterIn);
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = shiftRoasterOuts != null && shiftRoasterOuts.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(shiftRoasterOuts).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Get Shift Based On User Id
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetShiftRoasterData()
        {
            // Takes the same ShiftRoasterIn input and returns the same ShiftRoasterOut list as
            // GetShiftRoasterDataById. Only the service method called differs.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<ShiftRoasterOut> shiftRoasterOuts = new List<ShiftRoasterOut>();
                ShiftRoasterIn shiftRoasterIn = new ShiftRoasterIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    shiftRoasterIn = JsonConvert.DeserializeObject<ShiftRoasterIn>(body.ToString());
                }
                shiftRoasterOuts = await timeManagementService.GetShiftRoasterData(shiftRoasterIn);
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = shiftRoasterOuts != null && shiftRoasterOuts.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(shiftRoasterOuts).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }

            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetShiftRoasterWeeklyDataByWeekIndex()
        {
            // Weekly roster view. The weekly output object carries its own StatusCode and
            // StatusMessage, which are copied onto the reply, and the whole object is then
            // encrypted as Data.
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                ShiftRoasterWeeklyIn ShiftRoasterWeeklyIn = new ShiftRoasterWeeklyIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ShiftRoasterWeeklyIn = JsonConvert.DeserializeObject<ShiftRoasterWeeklyIn>(body.ToString());
                }
                ShiftRoasterWeeklyOut ShiftRoasterWeekly = new ShiftRoasterWeeklyOut();
                ShiftRoasterWeekly = await timeManagementService.GetShiftRoasterWeeklyDataByWeekIndex(ShiftRoasterWeeklyIn);
                CommonDataOut.StatusCode = ShiftRoasterWeekly.StatusCode;
                CommonDataOut.StatusMessage = ShiftRoasterWeekly.StatusMessage;
                CommonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ShiftRoasterWeekly).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -1;
                CommonDataOut.StatusMessage = "Please try again";
            }
            return CommonDataOut;
        }
        /// <summary>
        /// Api For Add Shift Master Data
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> AddShiftRoasterData()
        {
            // Adds a roster entry. The service returns an int code, and the branches below turn
            // that code into a status, a message and Data.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            ShiftRoasterIn ShiftRoasterInObj = new ShiftRoasterIn();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ShiftRoasterInObj = JsonConvert.DeserializeObject<ShiftRoasterIn>(body.ToString());
                }

                int result = await timeManagementService.AddShiftRoasterData(ShiftRoasterInObj);
                // Any positive value counts as success. For example, 42 gives StatusCode 1,
                // message "Sucess" and Data holding the encrypted text "42".
                if (result > 0)
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
                }
                else if (result == -2)
                {
                    // A result of -2 becomes StatusCode -1 with "Already Exists". The encrypted -2
                    // is still sent as Data, so the caller can tell this case apart from other -1
                    // replies.
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "Already Exists";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
                }
                else if (result == -102)
                {
                    // A result of -102 gives the time-slot clash message, also with StatusCode -1
                    // and the code itself in Data.
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "TimeSlot already exists for given Time";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
                }
                else
                {
                    // Every other result, such as 0 or an unlisted negative like -5, is reported
                    // as -1. Data then holds the encrypted -1, not the actual code.
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "Error in Saving Data";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-1).ToString());
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                // This catch also clears Data to an empty string and uses a different message from
                // the "Please try again" of the list actions.
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;
            }
            return CommonDataOutObj;
        }
        /// <summary>
        ///  Api For Delete Shift Roaster Master Data
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteShiftRoster()
        {
            // Deletes a roster entry by int code: a positive result means success, and -101 has
            // its own reply. Compare DeleteShiftRoaster further down, which takes a string
            // dictionary instead of a ShiftRoasterIn.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            ShiftRoasterIn ShiftRoasterIn = new ShiftRoasterIn();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ShiftRoasterIn = JsonConvert.DeserializeObject<ShiftRoasterIn>(body.ToString());
                }


                int result = await timeManagementService.DeleteShiftRoster(ShiftRoasterIn);

                if (result > 0)
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
                }
                else if (result == -101)
                {
                    // -101 is passed through as the StatusCode itself rather than folded into -1,
                    // so callers can tell a still-referenced record apart from other failures.
                    CommonDataOutObj.StatusCode = -101;
                    CommonDataOutObj.StatusMessage = "Record referred can not be deleted";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-101).ToString());
                }
                else
                {
                    // Any other value, 0 included, becomes -1 with "Error in Saving Data" and
                    // encrypted -1 as Data, even though this action deletes.
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "Error in Saving Data";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-1).ToString());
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
        [HttpPost]
        public async Task<CommonDataOut> AddShiftRoasterBulk()
        {
            // Bulk roster insert. Any positive result counts as success. Everything else gives
            // StatusCode 3 with empty Data, which keeps a rejected save distinct from the -1 used
            // for exceptions.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            ShiftRoasterIn ShiftRoasterIn = new ShiftRoasterIn();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ShiftRoasterIn = JsonConvert.DeserializeObject<ShiftRoasterIn>(body.ToString());
                }

                // The result is only compared with zero. For example, 12 gives StatusCode 1 and
                // the encrypted "12", while 0 or -4 gives StatusCode 3.
                var result = await timeManagementService.AddShiftRoasterDataBulk(ShiftRoasterIn);
                if (result > 0)
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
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
        [HttpPost]
        public async Task<CommonDataOut> ImportClicked()
        {
            // Excel roster import from a multipart form rather than a JSON body. The first
            // uploaded file is saved under the web root's Upload folder and read into a DataSet.
            // It is then checked for row count, columns and row contents, and finally passed to
            // the service for validation against the database.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            CommonDataOut commonDataOutInfo = new CommonDataOut();
            try
            {
                Dictionary<string, string> inData = new Dictionary<string, string>();
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // Without any uploaded file, the method skips straight to the generic StatusCode 0
                // reply at the end.
                if (Request.Form.Files.Count > 0)
                {
                    String NoFilecontent = "Upload";

                    var webRootPath = Environment.WebRootPath;
                    // For example, a web root of /app/wwwroot gives the folder
                    // /app/wwwroot/Upload.
                    var newPath = Path.Combine(webRootPath, NoFilecontent);
                    // Only the first file in the form is processed, and any further files are
                    // ignored.
                    var file = Request.Form.Files[0];
                    // A Common instance built with the tenant's connection settings and a null
                    // second argument, used here only for the upload call.
                    LordeFen.Core.Common.Common dcFileShare = new LordeFen.Core.Common.Common(_strConnectionString, null);
                    // Path.GetFileName keeps only the last segment of the client's file name, so
                    // any directory part the client sent is dropped before the name is used in the
                    // Upload folder.
                    await dcFileShare.UploadImage(Path.GetFileName(file.FileName), file, newPath);
                    var parsedContentDisposition = ContentDispositionHeaderValue.Parse(file.ContentDisposition);
                    // The name is taken again from the Content-Disposition header, with quotes
                    // trimmed and directories dropped, to build the path where the uploaded file
                    // is expected.
                    var filename = Path.GetFileName(parsedContentDisposition.FileName.Trim('"'));
                    string fullPath = Path.Combine(newPath, filename);


                    // If no file is found at that path, no validation runs and the generic reply
                    // at the end is returned.
                    var doesExist = System.IO.File.Exists(fullPath);

                    if (doesExist)
                    {
                        string MandatoryFields = "";
                        // The workbook is read into a DataSet. Only its first table is used for
                        // the row checks, and reading Tables[0] throws into the catch if the
                        // workbook yields no tables.
                        ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
                        dt = ds.Tables[0];
                        // Row limits: 0 rows gives "File Data not found", 1 to 500 rows pass, and
                        // 501 rows gives "More than 500 records cannot be imported". Both refusals
                        // use StatusCode 0.
                        if (dt.Rows.Count < 1)
                        {
                            return new CommonDataOut { StatusCode = 0, StatusMessage = "File Data not found" };
                        }
                        else if (dt.Rows.Count > 500)
                        {
                            return new CommonDataOut { StatusCode = 0, StatusMessage = string.Format("More than {0} records cannot be imported", 500) };
                        }

                        MandatoryFields = "";
                        // Field definitions fetched from the service drive the column check.
                        // ValidateImportFields compares them with the workbook and returns either
                        // a marker or a message.
                        DataSet dsImportFields = await timeManagementService.GetImportField();
                        MandatoryFields = ExportToExcelCommon.ValidateImportFields(dsImportFields, ds);
                        if (MandatoryFields == "Invalid File")
                        {
                            // The "Invalid File" marker is replaced with a readable count message.
                            // For example, 7 sheet columns against 9 field-definition rows gives
                            // "Columns In Excel ( 7 ) is not matching with the expected Columns (
                            // 9 )". The expected count is the number of rows in the field set's
                            // first table.
                            MandatoryFields = "Columns In Excel ( " + ds.Tables[0].Columns.Count.ToString() + " ) is not matching with the expected Columns ( " + dsImportFields.Tables[0].Rows.Count.ToString() + " )";
                        }
                        // Row-level validation text is appended, so the caller can receive the
                        // column message and row messages together. An empty string means both
                        // checks passed.
                        MandatoryFields += ExportToExcelCommon.ValidateImportFile(dt);
                        if (MandatoryFields == "")
                        {
                            // The whole DataSet and the tenant's connection settings go to
                            // ImportClickValidate, which returns a DataSet.
                            DataSet ValidateData = await timeManagementService.ImportClickValidate(ds, _strConnectionString);
                            // When Common.CheckDsIsNull returns true for that DataSet, it is
                            // serialized, encrypted and returned with StatusCode 1.
                            if (Common.CheckDsIsNull(ValidateData))
                            {
                                return new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ValidateData).ToString()) };
                            }
                        }
                        else
                        {
                            // Any validation text is returned as StatusMessage, with StatusCode 0
                            // and empty Data.
                            return new CommonDataOut { StatusCode = 0, StatusMessage = MandatoryFields, Data = "" };
                        }

                        // This line runs only when the validation text was empty and CheckDsIsNull
                        // returned false. The method then falls through to the generic reply.
                        System.IO.File.Delete(fullPath);

                    }
                }
            }
            catch (Exception ex)
            {
                // Here exceptions are only logged. The reply is the same generic StatusCode 0 used
                // by the other paths that end without an answer.
                Log.Error(ex, ex.Message);
            }
            // Shared reply for: no file, no file at the expected path, CheckDsIsNull false, or an
            // exception.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again", Data = "" };
        }
        /// <summary>
        /// To Get Shift Roaster List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetShiftRoasterListData()
        {
            // Roster list query in the usual pattern: StatusCode 1 unless an exception occurs, the
            // message reports whether rows came back, and Data carries the encrypted list, null or
            // empty included.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<ShiftRoasterOut> shiftRoasterOuts = new List<ShiftRoasterOut>();
                ShiftRoasterIn shiftRoasterIn = new ShiftRoasterIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    shiftRoasterIn = JsonConvert.DeserializeObject<ShiftRoasterIn>(body.ToString());
                }
                shiftRoasterOuts = await timeManagementService.GetShiftRoasterListData(shiftRoasterIn);
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = shiftRoasterOuts != null && shiftRoasterOuts.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(shiftRoasterOuts).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }

            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadLocationDropDown()
        {
            try
            {
                // Location dropdown whose filter comes from the body. Unlike the other cached
                // dropdowns, the filter also becomes part of the cache key.
                ShiftRoasterIn ShiftRoasterInObj = new ShiftRoasterIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ShiftRoasterInObj = JsonConvert.DeserializeObject<ShiftRoasterIn>(body.ToString());
                }
                // With header 3, the key is "LoadLocationDropDown_3_" followed by the JSON of the
                // deserialized ShiftRoasterIn. Because the object is re-serialized, bodies that
                // differ only in whitespace or key order share an entry, while any different
                // property value gets its own entry.
                var dDLList = await cache.GetOrAddAsync("LoadLocationDropDown_" + Request.Headers["OrgId"].ToString() + "_" + JsonConvert.SerializeObject(ShiftRoasterInObj), async () =>
                {
                    // The filter object is captured by the delegate, which runs only on a cache
                    // miss for that key.
                    var result = await timeManagementService.LoadLocationDropDown(ShiftRoasterInObj);
                    return result;
                });
                // An empty list gives StatusCode 0 and "No record found!!!". A non-empty list
                // gives 1 and "Success".
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dDLList).ToString()),
                    StatusCode = dDLList.Count > 0 ? 1 : 0,
                    StatusMessage = dDLList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // After logging, control falls to the reply below, which uses StatusCode 0 rather
                // than the -1 used by the list actions.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadLeaveTypeDropDown()
        {
            try
            {
                // Leave type dropdown with no request body, cached per OrgId header value only.
                // Every user of a tenant gets the same cached list.
                var dDLList = await cache.GetOrAddAsync("LoadLeaveTypeDropDown_" + Request.Headers["OrgId"].ToString(), async () =>
                {
                    var result = await timeManagementService.LoadLeaveTypeDropDown();
                    return result;
                });
                // The StatusCode depends on the list size: 0 when empty, 1 otherwise.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dDLList).ToString()),
                    StatusCode = dDLList.Count > 0 ? 1 : 0,
                    StatusMessage = dDLList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadLeaveYearDropDown()
        {

            try
            {
                // Leave year dropdown with no request body. Like LoadLeaveTypeDropDown, it is
                // cached under the action name plus the OrgId header value.
                var dDLList = await cache.GetOrAddAsync("LoadLeaveYearDropDown_" + Request.Headers["OrgId"].ToString(), async () =>
                {
                    var result = await timeManagementService.LoadLeaveYearDropDown();
                    return result;
                });
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dDLList).ToString()),
                    StatusCode = dDLList.Count > 0 ? 1 : 0,
                    StatusMessage = dDLList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetLeaveYear()
        {

            // Current leave year lookup with no body and no cache. A null result still serializes,
            // to the text null, and is sent with StatusCode 0.
            try
            {
                LeaveYearOut LeaveYear = new LeaveYearOut();
                // The object created on the previous line is replaced by the service result before
                // it is used.
                LeaveYear = await timeManagementService.GetLeaveYear();
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LeaveYear).ToString()),
                    StatusCode = LeaveYear != null ? 1 : 0,
                    StatusMessage = LeaveYear != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
       
        [HttpPost]
        public async Task<CommonDataOut> LoadEmployeeDataList()
        {
            // Despite the action name, the service call is GetEmployeeDataList with a
            // LeaveBalanceIn filter, and the rows are LeaveBalanceOut.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                LeaveBalanceIn LeaveBalanceInObj = new LeaveBalanceIn();
                List<LeaveBalanceOut> EmployeeDataOutObjList = new List<LeaveBalanceOut>();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    LeaveBalanceInObj = JsonConvert.DeserializeObject<LeaveBalanceIn>(body.ToString());
                }
                EmployeeDataOutObjList = await timeManagementService.GetEmployeeDataList(LeaveBalanceInObj);

                // StatusCode 1 is set on any call that does not throw, and the message reports
                // whether rows came back.
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = EmployeeDataOutObjList != null && EmployeeDataOutObjList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeDataOutObjList).ToString());

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
                // On failure, this action also clears Data, unlike most list actions, which leave
                // it unset.
                commonDataOutObj.Data = string.Empty;
            }
            return commonDataOutObj;
        }
        /// <summary>
        ///Save Leave Balance 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveLeaveBalanceBulk()
        {
            // Bulk leave balance save. Unlike AddShiftRoasterBulk, only a result of exactly 1
            // counts as success.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            LeaveBalanceIn leaveBalanceInObj = new LeaveBalanceIn();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    leaveBalanceInObj = JsonConvert.DeserializeObject<LeaveBalanceIn>(body.ToString());
                }

                int result = await timeManagementService.SaveLeaveBalanceBulk(leaveBalanceInObj);
                // For example, 1 gives StatusCode 1 and the encrypted "1", while 2, 0 or -1 all
                // give StatusCode 3 with "Error in Saving Data" and empty Data.
                if (result == 1)
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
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
        [HttpPost]
        public async Task<CommonDataOut> GetLeaveManageData()
        {
            // Leave management grid query in the standard list pattern, with a LeaveManageIn
            // filter and LeaveManageOut rows.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<LeaveManageOut> LeaveManageOutList = new List<LeaveManageOut>();
                LeaveManageIn leaveManageIn = new LeaveManageIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    leaveManageIn = JsonConvert.DeserializeObject<LeaveManageIn>(body.ToString());
                }
                LeaveManageOutList = await timeManagementService.GetLeaveManageData(leaveManageIn);
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = LeaveManageOutList != null && LeaveManageOutList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LeaveManageOutList).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> UpdateLeaveManageData()
        {
            // Leave management update. The service returns a string-to-string dictionary, which is
            // sent back as a JSON object.
            List<LeaveManageOut> ServiceRequestsOutList = new List<LeaveManageOut>();
            LeaveManageIn LeaveManageInObj = new LeaveManageIn();
            Dictionary<string, string> EmployeeLeaveManages = new Dictionary<string, string>();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    LeaveManageInObj = JsonConvert.DeserializeObject<LeaveManageIn>(body.ToString());
                }

                // Whatever the dictionary holds, even an empty one, the reply below reports
                // StatusCode 1 and "Success". Only an exception changes the status.
                EmployeeLeaveManages = await timeManagementService.UpdateLeaveManageData(LeaveManageInObj);

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeLeaveManages).ToString());

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// API To Get Employee Leave Balance Data
        /// </summary>
        /// <returns></returns>

        [HttpPost]
        public async Task<CommonDataOut> GetLeaveBalance()
        {
            // Employee leave balance query. It reuses the LeaveManageIn and LeaveManageOut types
            // from the leave management actions and calls GetLeaveBalanceDataByEmployeeId.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<LeaveManageOut> Balance = new List<LeaveManageOut>();
                LeaveManageIn leaveManageIn = new LeaveManageIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    leaveManageIn = JsonConvert.DeserializeObject<LeaveManageIn>(body.ToString());
                }
                Balance = await timeManagementService.GetLeaveBalanceDataByEmployeeId(leaveManageIn);
                commonDataOutObj.StatusCode = 1;
                // As in the other list actions, StatusCode stays 1 for an empty result, and only
                // the message differs.
                commonDataOutObj.StatusMessage = Balance != null && Balance.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Balance).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }


        [HttpPost]
        public async Task<CommonDataOut> DeleteShiftRoaster()
        {
            // Generic delete driven by a flat string dictionary that must hold the keys OrgId, Id
            // and TableName.
            try
            {
                Dictionary<string, string> parms = new Dictionary<string, string>();
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    // A missing key throws KeyNotFoundException on lookup below, and a non-numeric
                    // OrgId or Id throws FormatException in Convert. Both are caught and give
                    // StatusCode 0 "Please try again".
                    parms = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                // The OrgId passed here comes from the body, while the connection settings were
                // picked from the header in the constructor. Both values reach the service
                // independently.
                int result = await timeManagementService.DeleteShiftRoaster(Convert.ToInt32(parms["OrgId"]), Convert.ToInt64(parms["Id"]), parms["TableName"]);
                // Code mapping: -101 gives -101 with "Record referred can not be deleted", and 0
                // gives -1 with "Error in loading data". Any other value, positive or negative,
                // gives 1 with "Success". Data always carries the encrypted raw result.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString()),
                    StatusCode = result == -101 ? -101 : result == 0 ? -1 : 1,
                    StatusMessage = result == -101 ? "Record referred can not be deleted" : result == 0 ? "Error in loading data" : "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// API for get staff shift roter list
        /// </summary>
        /// <returns></returns>
        /// 
        [HttpPost]
        public async Task<CommonDataOut> StaffShiftManagementGet()
        {
            // Staff shift list query. It takes the ShiftRoasterIn filter from the body and returns
            // StaffShiftManagementList rows in the usual list reply.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<StaffShiftManagementList> staffShiftManagements = new List<StaffShiftManagementList>();
                ShiftRoasterIn shiftRoasterIn = new ShiftRoasterIn();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    shiftRoasterIn = JsonConvert.DeserializeObject<ShiftRoasterIn>(body.ToString());
                }
                // The list from the service decides only the message; StatusCode is set to 1 below
                // on any call that does not throw.
                staffShiftManagements = await timeManagementService.StaffShiftManagementGet(shiftRoasterIn);

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = staffShiftManagements != null && staffShiftManagements.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(staffShiftManagements).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// API for get employee shift roter data based on employee id and store location id and communication date
        /// </summary>
        /// <returns></returns>
        /// 
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeShiftList()
        {
            try
            {
                // The body is read as a loosely typed dictionary. Newtonsoft stores JSON integers
                // as long and, with its default settings, ISO-formatted date strings as DateTime,
                // and the Convert calls below accept both forms.
                Dictionary<string, object> parms;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    parms = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                // Each lookup throws KeyNotFoundException if its key is absent, and the catch then
                // returns StatusCode 0.
                int OrgId = Convert.ToInt32(parms["OrgId"]);
                int StoreLocationId = Convert.ToInt32(parms["StoreLocationId"]);
                Int64 EmployeeId = Convert.ToInt64(parms["EmployeeId"]);
                // A value Newtonsoft already turned into a DateTime passes through unchanged. A
                // string it left as text is parsed using the current culture.
                DateTime CommunicationDate = Convert.ToDateTime(parms["CommunicationDate"]);

                // The four values go to the service separately, not as an entity object.
                DataSet dsShiftData = await timeManagementService.GetEmployeeShiftList(OrgId, StoreLocationId, EmployeeId, CommunicationDate);
                // The status comes from the row count of the first table only. The whole DataSet,
                // with every table, is serialized into Data.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsShiftData).ToString()),
                    StatusCode = dsShiftData.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dsShiftData.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// To Save Shift Communication log
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> AddShiftCommunicationLogData()
        {
            // Saves a communication log entry. The result codes map exactly as in
            // AddShiftRoasterData: positive means success, -2 and -102 have their own messages,
            // and anything else becomes -1.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            CommunicationLogList CommunicationLogInObj = new CommunicationLogList();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    CommunicationLogInObj = JsonConvert.DeserializeObject<CommunicationLogList>(body.ToString());
                }

                int result = await timeManagementService.AddShiftCommunicationLogData(CommunicationLogInObj);
                // For example, 17 gives StatusCode 1, "Sucess" and the encrypted "17".
                if (result > 0)
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
                }
                else if (result == -2)
                {
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "Already Exists";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
                }
                else if (result == -102)
                {
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "TimeSlot already exists for given Time";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString());
                }
                else
                {
                    // An unlisted code such as 0 is reported as -1, with encrypted -1 in Data in
                    // place of the actual code.
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "Error in Saving Data";
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-1).ToString());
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
        /// API to Get Shift Communication log
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetCommunicationLogSearchList()
        {
            // Communication log search. The CommunicationLogList type serves as both the filter
            // and the row type, and the reply follows the standard list pattern.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<CommunicationLogList> CommunicationLogSearchList = new List<CommunicationLogList>();
                CommunicationLogList CommunicationLogInList = new CommunicationLogList();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    CommunicationLogInList = JsonConvert.DeserializeObject<CommunicationLogList>(body.ToString());
                }
                CommunicationLogSearchList = await timeManagementService.GetCommunicationLogSearchList(CommunicationLogInList);
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = CommunicationLogSearchList != null && CommunicationLogSearchList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CommunicationLogSearchList).ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please try again";
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// API To Delete Shift Communication Log
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteCommunicationLog()
        {
            try
            {
                // Only the Id from the deserialized log object is used. A null body leaves this
                // variable null, so reading Id throws and the catch below replies.
                CommunicationLogList CommunicationLogInList;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    CommunicationLogInList = JsonConvert.DeserializeObject<CommunicationLogList>(body.ToString());
                }
                // The service receives just the record id. Which tenant is used comes solely from
                // the connection settings chosen in the constructor.
                int result = await timeManagementService.DeleteCommunicationLog(CommunicationLogInList.Id);
                // Same code mapping as DeleteShiftRoaster: -101 stays -101, 0 becomes -1, and
                // every other value becomes 1 with "Success".
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result).ToString()),
                    StatusCode = result == -101 ? -101 : result == 0 ? -1 : 1,
                    StatusMessage = result == -101 ? "Record referred can not be deleted" : result == 0 ? "Error in loading data" : "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The fallback message here is the administrator text, not the "Please try again" used
            // by DeleteShiftRoaster.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
    }
}
