/*
 * Serves diagnosis-count reports and dropdown lists as versioned, Bearer-authorized API actions
 * for one organization, chosen by the request's OrgId header. The constructor resolves that
 * organization's connection settings once per request, and each action builds a fresh
 * BusinessDiagnosisCountService from them. Every POST action follows the same path. It reads the
 * raw body and deserializes it with Newtonsoft into its input type, then calls the matching
 * service method. It copies StatusCode and StatusMessage onto a CommonDataOut and fills Data with
 * the whole service result, serialized to JSON and passed through Common.EncryptAPIData_unicode.
 * Exceptions are logged with Serilog and never rethrown, so callers always get a CommonDataOut
 * back.
 */
using Asp.Versioning;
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
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The DecryptAPIRequest filter and the Bearer scheme apply to every action in the class. Each
    /// action's route carries the API version segment and the action's own name, e.g.
    /// .../DiagnosisCount/SectorwiseDiagnosisCount.
    /// </summary>
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiVersion("1.0")]
    public class DiagnosisCountController : ControllerBase
    {
        /// <summary>
        /// Holds the settings picked by OrgId in the constructor. Every service instance this
        /// controller creates shares them, so all actions in one request hit the same
        /// organization's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IConfiguration _Configuration;

        /// <summary>
        /// Runs once per request. int.Parse throws when the OrgId header is missing or not an
        /// integer, so such a request fails before any action's try/catch can catch it.
        /// </summary>
        public DiagnosisCountController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        /// <summary>
        /// Expression-bodied, so each read constructs a new service. Every action reads it exactly
        /// once, so each call gets its own instance, with nothing carried over between actions.
        /// </summary>
        private BusinessDiagnosisCountService BusinessDiagnosisCountServiceClient => new BusinessDiagnosisCountService(strConnectionString);

        /// <summary>
        /// GET with no body. The service call takes no input, and its result is carried as a
        /// StoreLocationList, the same type the dropdown actions return.
        /// </summary>
        [HttpGet]
        public async Task<CommonDataOut> DiagnosisOrderWise()
        {
            var InputData = new DiagnosisCountAllIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new StoreLocationList();
            try
            {
                outDataObj = await this.BusinessDiagnosisCountServiceClient.DiagnosisOrderWise();
                // Status is copied before Data is built. If serialization or encryption then
                // throws, the response still carries the service's status but with Data left
                // unset.
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                // Data holds the full serialized result object, status fields included, not just
                // its list. Clients must decode it before reading any rows.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging. The caller gets whatever fields were
                // set before the failure, or a default CommonDataOut if the service call itself
                // threw.
                Log.Error(ex, ex.Message);
            }
            // On both the success and the failure path the action returns this object itself, not
            // an error result. Callers can tell failures apart only by the fields inside it.
            return commonDataOutObj;
        }
        /// <summary>
        /// The body is a JSON DiagnosisCountAllIn, and the result comes back as a
        /// DiagnosisCountAllList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DiagnosisCountAll()
        {
            var InputData = new DiagnosisCountAllIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new DiagnosisCountAllList();
            try
            {
                // Disposing the reader also disposes Request.Body, so the body is consumed exactly
                // once in each action. Nothing later in the action may try to read it again.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    // An empty body makes DeserializeObject return null, and that null is passed
                    // to the service unchanged. Malformed JSON throws here and lands in the catch
                    // with all output fields unset.
                    InputData = JsonConvert.DeserializeObject<DiagnosisCountAllIn>(body.ToString());
                }
                // Awaited so that service failures surface inside this try block and are logged
                // rather than escaping the action.
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetDiagnosisCountAllList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Same flow as DiagnosisCountAll, with DiagnosisCountSectorIn as the request shape and
        /// DiagnosisCountSectorList as the encrypted result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SectorwiseDiagnosisCount()
        {
            var InputData = new DiagnosisCountSectorIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new DiagnosisCountSectorList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<DiagnosisCountSectorIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetSectorwiseDiagnosisCountList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Same flow, using DiagnosisCountVerticalIn and DiagnosisCountVerticalList. Only the input
        /// type and service method set it apart from the sector variant.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> VerticalwiseDiagnosisCount()
        {
            var InputData = new DiagnosisCountVerticalIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new DiagnosisCountVerticalList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<DiagnosisCountVerticalIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetVerticalwiseDiagnosisCountList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Same flow, using DiagnosisCountLocationIn and DiagnosisCountLocationList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LocationwiseDiagnosisCount()
        {
            var InputData = new DiagnosisCountLocationIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new DiagnosisCountLocationList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<DiagnosisCountLocationIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetLocationwiseDiagnosisCountList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Same flow, using DiagnosisCountEmployeeIn and DiagnosisCountEmployeeList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeewiseDiagnosisCount()
        {
            var InputData = new DiagnosisCountEmployeeIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new DiagnosisCountEmployeeList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<DiagnosisCountEmployeeIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetEmployeewiseDiagnosisCountList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// StoreLocationIn and StoreLocationList are also the input and output types of
        /// BusinessDropDownList, SubBusinessDropDownList and StateDropDownList. Only the service
        /// method differs, so changing these types changes all four request and response shapes.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> StoreLocationDropDownList()
        {
            var InputData = new StoreLocationIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new StoreLocationList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<StoreLocationIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetStoreLocationList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Takes a SetupDropDownIn and returns a SetupDropDownList, with the same read, call, copy
        /// and encrypt order as the count actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SetupDropDownList()
        {
            var InputData = new SetupDropDownIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new SetupDropDownList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<SetupDropDownIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetSetupDropDownList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Takes an ImproveDeteriorateDiagnosisCountIn body and returns an
        /// ImproveDeteriorateDiagnosisCountList through the shared envelope.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImproveDeteriorateDiagnosisCount()
        {
            var InputData = new ImproveDeteriorateDiagnosisCountIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new ImproveDeteriorateDiagnosisCountList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<ImproveDeteriorateDiagnosisCountIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetImproveDeteriorateDiagnosisCountList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// The ImproveDeteriorateEmployeeIn request shape accepted here is also accepted by
        /// ImproveDeteriorateTestParameterGet. Edits to that type affect both actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImproveDeteriorateEmployeeList()
        {
            var InputData = new ImproveDeteriorateEmployeeIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new ImproveDeteriorateEmployeeList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<ImproveDeteriorateEmployeeIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetImproveDeteriorateEmployeeList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Same StoreLocationIn body as the other dropdowns. The service method
        /// GetBusinessDropDownList decides which list comes back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BusinessDropDownList()
        {
            var InputData = new StoreLocationIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new StoreLocationList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<StoreLocationIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetBusinessDropDownList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Shares the StoreLocationIn/StoreLocationList pair and differs only in calling
        /// GetSubBusinessDropDownList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SubBusinessDropDownList()
        {
            var InputData = new StoreLocationIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new StoreLocationList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<StoreLocationIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetSubBusinessDropDownList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Shares the StoreLocationIn/StoreLocationList pair and differs only in calling
        /// GetStateDropDownList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> StateDropDownList()
        {
            var InputData = new StoreLocationIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new StoreLocationList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<StoreLocationIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.GetStateDropDownList(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Reads an ImproveDeteriorateEmployeeIn body but returns an
        /// ImproveDeteriorateTestParameterList. It is the only action whose service method name has
        /// no Get prefix.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImproveDeteriorateTestParameterGet()
        {
            var InputData = new ImproveDeteriorateEmployeeIn();
            var commonDataOutObj = new CommonDataOut();
            var outDataObj = new ImproveDeteriorateTestParameterList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    InputData = JsonConvert.DeserializeObject<ImproveDeteriorateEmployeeIn>(body.ToString());
                }
                outDataObj = await this.BusinessDiagnosisCountServiceClient.ImproveDeteriorateTestParameterGet(InputData);
                commonDataOutObj.StatusCode = outDataObj.StatusCode;
                commonDataOutObj.StatusMessage = outDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
    }
}
