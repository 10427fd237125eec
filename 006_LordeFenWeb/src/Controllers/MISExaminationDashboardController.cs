/*
 * Serves an examination dashboard through nine POST actions. Each action reads the raw request
 * body as JSON and deserializes it into its own input type. It passes that input to the matching
 * method on MISExaminationDashboardService and wraps the result in a CommonDataOut. The
 * constructor chooses connection strings from the OrgId request header, and every action builds
 * its service through the MISExaminationDashboardServiceClient property, so each query runs
 * against the organization named by that header. StatusCode and StatusMessage are copied in plain
 * form, while the whole result is serialized and passed through Common.EncryptAPIData_unicode into
 * Data; exceptions are logged with Serilog and not rethrown.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a Bearer-authenticated caller and answers POST only. The route is
    /// built from the API version, the controller name MISExaminationDashboard and the method name,
    /// so each public method below is its own endpoint. DecryptAPIRequest applies to all actions
    /// with the arguments shown.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MISExaminationDashboardController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor for the organization in the current request; every service
        /// instance this controller makes is built from it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Kept so the constructor can look up the organization's connection strings; within this
        /// class it is only read there.
        /// </summary>
        public readonly IConfiguration _Configuration;
        public MISExaminationDashboardController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration Configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor context)
        {
            this._Configuration = Configuration;
            // Requires an OrgId header holding an integer. If the header is missing or not
            // numeric, int.Parse throws here, outside every action's try block, so the controller
            // is never built and no action runs. For a header OrgId: 12, the value 12 and the
            // configuration go to Common.GetConnectionStringByOrgId.
            this.strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), this._Configuration);
        }

        private MISExaminationDashboardService MISExaminationDashboardServiceClient
        {
            // Each read creates a fresh service over the same connection strings. Every action
            // reads this property exactly once, so each call gets its own service.
            get { return new MISExaminationDashboardService(strConnectionString); }
        }

        /// <summary>
        /// Reads the body, calls the service and wraps the result; the eight actions below repeat
        /// these steps with their own input and result types. Properties missing from the JSON keep
        /// the defaults of the input type when it is passed to the service.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RoundGroupDropDownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            RoundGroupDropDownList RoundGroupDropDownListObj = new RoundGroupDropDownList();
            RoundGroupDropDownIn RoundGroupDropDownIn = new RoundGroupDropDownIn();

            try
            {
                string requestModel;
                // Disposing the reader also disposes Request.Body, so the body is consumed here
                // and cannot be read again later in the request.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    // Malformed JSON makes Newtonsoft.Json throw here; the catch below logs it,
                    // and the response keeps only the values CommonDataOut sets for itself.
                    RoundGroupDropDownIn = JsonConvert.DeserializeObject<RoundGroupDropDownIn>(requestModel);
                }
                RoundGroupDropDownList detail = await MISExaminationDashboardServiceClient.RoundGroupDropDownList(RoundGroupDropDownIn);
                RoundGroupDropDownListObj = detail;
                // If the service returns null, reading StatusCode throws, and the caller receives
                // the unfilled CommonDataOut.
                commonDataOutObj.StatusCode = RoundGroupDropDownListObj.StatusCode;
                commonDataOutObj.StatusMessage = RoundGroupDropDownListObj.StatusMessage;
                // The status fields are set before this line. If serializing or encrypting throws,
                // the response still carries the service's status but no Data.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RoundGroupDropDownListObj));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the action returns normally with
                // whatever fields were already set. The caller can tell that it failed only from
                // the empty fields.
                Serilog.Log.Error(ex, ex.Message);
            }

            // Returned on both success and failure, so the HTTP response itself does not mark an
            // error.
            return commonDataOutObj;
        }

        /// <summary>
        /// Same steps as RoundGroupDropDownList: StoreLocationDropDownIn is the input, and the
        /// service's StoreLocationDropDownList result is the payload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> StoreLocationDropDownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            StoreLocationDropDownList StoreLocationDropDownListObj = new StoreLocationDropDownList();
            StoreLocationDropDownIn StoreLocationDropDownIn = new StoreLocationDropDownIn();

            try
            {
                string requestModel;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    StoreLocationDropDownIn = JsonConvert.DeserializeObject<StoreLocationDropDownIn>(requestModel);
                }
                StoreLocationDropDownList detail = await MISExaminationDashboardServiceClient.StoreLocationDropDownList(StoreLocationDropDownIn);
                StoreLocationDropDownListObj = detail;
                commonDataOutObj.StatusCode = StoreLocationDropDownListObj.StatusCode;
                commonDataOutObj.StatusMessage = StoreLocationDropDownListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StoreLocationDropDownListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Same steps as RoundGroupDropDownList: RoundDropDownIn is the input, and
        /// RoundDropDownList is the result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RoundDropDownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            RoundDropDownList RoundDropDownListObj = new RoundDropDownList();
            RoundDropDownIn RoundDropDownIn = new RoundDropDownIn();

            try
            {
                string requestModel;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    RoundDropDownIn = JsonConvert.DeserializeObject<RoundDropDownIn>(requestModel);
                }
                RoundDropDownList detail = await MISExaminationDashboardServiceClient.RoundDropDownList(RoundDropDownIn);
                RoundDropDownListObj = detail;
                commonDataOutObj.StatusCode = RoundDropDownListObj.StatusCode;
                commonDataOutObj.StatusMessage = RoundDropDownListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RoundDropDownListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Same steps as RoundGroupDropDownList: PeriodicCountDetailIn is the input, and the
        /// PeriodicCountDetailList result is serialized and encrypted into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PeriodicCountDetailList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            PeriodicCountDetailIn PeriodicCountDetailIn = new PeriodicCountDetailIn();
            PeriodicCountDetailList PeriodicCountDetailListObj = new PeriodicCountDetailList();

            try
            {
                string requestModel;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    PeriodicCountDetailIn = JsonConvert.DeserializeObject<PeriodicCountDetailIn>(requestModel);
                }
                PeriodicCountDetailList detail = await MISExaminationDashboardServiceClient.PeriodicCountDetailList(PeriodicCountDetailIn);
                PeriodicCountDetailListObj = detail;
                commonDataOutObj.StatusCode = PeriodicCountDetailListObj.StatusCode;
                commonDataOutObj.StatusMessage = PeriodicCountDetailListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PeriodicCountDetailListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Same steps as RoundGroupDropDownList: TargetGroupCountDetailIn is the input, and
        /// TargetGroupCountDetailList is the result copied into the response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TargetGroupCountDetailList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            TargetGroupCountDetailList TargetGroupCountDetailListObj = new TargetGroupCountDetailList();
            TargetGroupCountDetailIn TargetGroupCountDetailIn = new TargetGroupCountDetailIn();

            try
            {
                string requestModel;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    TargetGroupCountDetailIn = JsonConvert.DeserializeObject<TargetGroupCountDetailIn>(requestModel);
                }
                TargetGroupCountDetailList detail = await MISExaminationDashboardServiceClient.TargetGroupCountDetailList(TargetGroupCountDetailIn);
                TargetGroupCountDetailListObj = detail;
                commonDataOutObj.StatusCode = TargetGroupCountDetailListObj.StatusCode;
                commonDataOutObj.StatusMessage = TargetGroupCountDetailListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TargetGroupCountDetailListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Same steps as RoundGroupDropDownList: HealthIndexDetailIn is the input, and
        /// HealthIndexDetailList is the result copied into the response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HealthIndexDetailList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexDetailList HealthIndexDetailListObj = new HealthIndexDetailList();
            HealthIndexDetailIn HealthIndexDetailIn = new HealthIndexDetailIn();

            try
            {
                string requestModel;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    HealthIndexDetailIn = JsonConvert.DeserializeObject<HealthIndexDetailIn>(requestModel);
                }
                HealthIndexDetailList detail = await MISExaminationDashboardServiceClient.HealthIndexDetailList(HealthIndexDetailIn);
                HealthIndexDetailListObj = detail;
                commonDataOutObj.StatusCode = HealthIndexDetailListObj.StatusCode;
                commonDataOutObj.StatusMessage = HealthIndexDetailListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HealthIndexDetailListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Same steps as RoundGroupDropDownList: DiagnosisDetailIn is the input, and
        /// DiagnosisDetailList is the result copied into the response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DiagnosisDetailList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            DiagnosisDetailList DiagnosisDetailListObj = new DiagnosisDetailList();
            DiagnosisDetailIn DiagnosisDetailIn = new DiagnosisDetailIn();

            try
            {
                string requestModel;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    DiagnosisDetailIn = JsonConvert.DeserializeObject<DiagnosisDetailIn>(requestModel);
                }
                DiagnosisDetailList detail = await MISExaminationDashboardServiceClient.DiagnosisDetailList(DiagnosisDetailIn);
                DiagnosisDetailListObj = detail;
                commonDataOutObj.StatusCode = DiagnosisDetailListObj.StatusCode;
                commonDataOutObj.StatusMessage = DiagnosisDetailListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DiagnosisDetailListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The route uses this method's name, ExaminationStatusDetailList, but the input and result
        /// types are ExaminationStatusIn and ExaminationStatusList. The service method it calls has
        /// the same name as the action.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExaminationStatusDetailList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ExaminationStatusList ExaminationStatusListObj = new ExaminationStatusList();
            ExaminationStatusIn ExaminationStatusIn = new ExaminationStatusIn();

            try
            {
                string requestModel;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    ExaminationStatusIn = JsonConvert.DeserializeObject<ExaminationStatusIn>(requestModel);
                }
                ExaminationStatusList detail = await MISExaminationDashboardServiceClient.ExaminationStatusDetailList(ExaminationStatusIn);
                ExaminationStatusListObj = detail;
                commonDataOutObj.StatusCode = ExaminationStatusListObj.StatusCode;
                commonDataOutObj.StatusMessage = ExaminationStatusListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationStatusListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Same steps as RoundGroupDropDownList: ExaminationCounselingIn is the input, and
        /// ExaminationCounselingList is the result copied into the response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExaminationCounselingList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ExaminationCounselingList ExaminationCounselingListObj = new ExaminationCounselingList();
            ExaminationCounselingIn ExaminationCounselingIn = new ExaminationCounselingIn();

            try
            {
                string requestModel;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    requestModel = body;
                    ExaminationCounselingIn = JsonConvert.DeserializeObject<ExaminationCounselingIn>(requestModel);
                }
                ExaminationCounselingList detail = await MISExaminationDashboardServiceClient.ExaminationCounselingList(ExaminationCounselingIn);
                ExaminationCounselingListObj = detail;
                commonDataOutObj.StatusCode = ExaminationCounselingListObj.StatusCode;
                commonDataOutObj.StatusMessage = ExaminationCounselingListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationCounselingListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
    }
}
