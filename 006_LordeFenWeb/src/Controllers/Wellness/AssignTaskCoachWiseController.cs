/*
 * Exposes five POST actions under a versioned route that requires Bearer authentication and
 * carries a DecryptAPIRequest attribute: listing coach task assignments, bulk saving them, and
 * filling year, month and coach dropdowns. Each action reads the raw request body as JSON and
 * hands the deserialized value to an AssignTaskCoachWiseDA built from the injected connection
 * strings. The outcome goes into a CommonDataOut whose Data is the JSON result passed through
 * Common.EncryptAPIData_unicode. Any exception is logged with Serilog under a Method_Name property
 * and turned into StatusCode 0 with a generic retry message, so callers get a normal response body
 * rather than an error status.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using static LordeFen.Core.Business.WellnessBE.ProgramBE.AssignTaskCoach;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Collections.Generic;
using System.IO;

namespace LordeFen.Web.Controllers.Wellness
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class AssignTaskCoachWiseController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;

        public AssignTaskCoachWiseController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;

            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }
        /// <summary>
        /// Each read of this property constructs a new data-access object from the connection
        /// string options, so every action call works with its own instance and no state carries
        /// between actions.
        /// </summary>
        public AssignTaskCoachWiseDA _assignTaskCoachWiseDA
        {
            get
            {
                return new AssignTaskCoachWiseDA(_strConnectionString);
            }
        }
        #region GetWellnessCoachTaskAssignmentList
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessCoachTaskAssignmentList()
        {
            CommonDataOut response;
            try
            {
                WellnessCoachTaskAssignmentRequest? request = null;
                List<WellnessCoachTaskAssignmentList> resWellness = new List<WellnessCoachTaskAssignmentList>();
                string requestData;
                // The body is read to the end as text and deserialized in one step. A body that is
                // the JSON literal null yields a null request, which is passed to the data layer
                // unchanged, while malformed JSON throws and lands in the catch block.
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<WellnessCoachTaskAssignmentRequest>(requestData.ToString()); }

                // If the data layer returns null, the Count checks below throw and the caller gets
                // the generic retry response instead of "No record found!!!".
                var wellnessProgramDetails = await this._assignTaskCoachWiseDA.GetWellnessCoachTaskAssignmentList(request);
                resWellness = wellnessProgramDetails;

                // StatusCode is 1 only when at least one row came back; an empty list still fills
                // Data, built from the JSON text [], but with StatusCode 0.
                response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resWellness)),
                    StatusCode = resWellness.Count > 0 ? 1 : 0,
                    StatusMessage = resWellness.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.ForContext("Method_Name", "GetWellnessCoachTaskAssignmentList", false).Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return response;
        }
        #endregion

        #region BulkInsertUpdateWellnessCoachTaskAssignment
        [HttpPost]
        public async Task<CommonDataOut> BulkInsertUpdateWellnessCoachTaskAssignment()
        {
            CommonDataOut response;
            try
            {
                List<WellnessCoachTaskAssignmentModel> request = null;
                int resdata = 0;
                string requestData;
                // The body must be a JSON array of assignment models; a single object instead of
                // an array fails deserialization and falls into the catch block.
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<List<WellnessCoachTaskAssignmentModel>>(requestData.ToString()); }

                var result = await this._assignTaskCoachWiseDA.BulkInsertUpdateWellnessCoachTaskAssignment(request);
                resdata = result;

                // Success means the data layer returned exactly 1; any other value, such as 0 or
                // 2, reports "Failed to save record" while Data still carries that number.
                response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resdata)),
                    StatusCode = resdata == 1 ? 1 : 0,
                    StatusMessage = resdata == 1 ? "Saved successfully" : "Failed to save record"
                };
            }
            catch (Exception exp)
            {
                Log.ForContext("Method_Name", "BulkInsertUpdateWellnessCoachTaskAssignment", false).Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return response;
        }
        #endregion
        #region GetWellnessYearDropdown
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessYearDropdown()
        {
            CommonDataOut response;
            try
            {
                // No request body is read here; the year list depends only on the data layer, and
                // its items are copied into a fresh SelectListItem list before serialization. A
                // null result from GetYearDropdown makes AddRange throw, which reports the retry
                // message.
                var result = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
                var responseRoles = await _assignTaskCoachWiseDA.GetYearDropdown();
                result.AddRange(responseRoles);

                response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.ForContext("Method_Name", "GetWellnessYearDropdown", false).Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return response;
        }
        #endregion
        #region GetWellnessMonthDropdown
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessMonthDropdown()
        {
            CommonDataOut response;
            try
            {
                // Works like the year dropdown: no body is read, an empty result gives StatusCode
                // 0, and a null result throws inside AddRange and is reported as a retry.
                var result = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
                var responseRoles = await _assignTaskCoachWiseDA.GetMonthDropdown();
                result.AddRange(responseRoles);

                response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.ForContext("Method_Name", "GetWellnessMonthDropdown", false).Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return response;
        }
        #endregion
        #region GetWellnessCoachList
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessCoachList()
        {
            List<WellnessCoachList> resRes = null;
            CommonDataOut response;
            try
            {
                int slid = 0;
                string requestData;
                // The body is read as a flat object of integer values, and only the
                // StoreLocationId key is used; a missing key or a non-integer value throws, which
                // returns the retry message. For example {"StoreLocationId": 12} passes 12 to
                // GetCoachDropdownList.
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); var temp = JsonConvert.DeserializeObject<Dictionary<string, int>>(requestData); slid = temp["StoreLocationId"]; }

                var resRoles = await _assignTaskCoachWiseDA.GetCoachDropdownList(slid);
                resRes = resRoles;

                // Unlike the other actions, success here is judged by null alone, so an empty
                // coach list still reports StatusCode 1 and "Success".
                response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resRes)),
                    StatusCode = resRes != null ? 1 : 0,
                    StatusMessage = resRes != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.ForContext("Method_Name", "GetWellnessCoachList", false).Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return response;
        }
        #endregion
    }
}
