/*
 * Exposes five POST lookups for health insurance data: states, cities, hospitals, categories and a
 * blacklisted-hospital list. Each action returns the CommonDataOut that HealthInsuranceService
 * produces, without changing it. The constructor picks a connection string from the OrgId header
 * and keeps the configuration, and the HealthInsuranceServiceobj property builds a new service
 * from both on each access. Only the city and hospital actions pass a deserialized body to the
 * service. Each action logs any exception it catches and answers with StatusCode -1 and a fixed
 * message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Health Insurance
    /// </summary>
    [ApiController]

    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HealthInsuranceController : ControllerBase
    {
        /// <summary>
        /// Connection options chosen from the request's OrgId; they are resolved before any action
        /// runs.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Kept so the service receives the same configuration that was used to resolve the
        /// connection string.
        /// </summary>
        public readonly IConfiguration _Configuration;
        #region Methods
        public HealthInsuranceController(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,  IHttpContextAccessor context, IConfiguration Configuration)
        {            
            _Configuration = Configuration;            
            // Int32.Parse throws when the OrgId header is missing or not an integer, so
            // construction fails before any action runs and none of the catch blocks below
            // applies.
            strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        private HealthInsuranceService HealthInsuranceServiceobj
        {
            get
            {
                // Builds a new service on every access, passing both the organisation's connection
                // options and the configuration.
                return new HealthInsuranceService(this.strConnectionString, this._Configuration);
            }
        }
        #endregion
        #region Httppost methods
        /// <summary>
        /// Gets Health Insurance State
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GethealthInsuranceState()
        {
            // On success this object is replaced by the service's envelope. If the service call
            // throws, that assignment never happens, so the catch writes -1 onto this fresh
            // object.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            healthInsuranceIn healthInsuranceInObj = new healthInsuranceIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                }
                // The service builds the whole envelope, including status and data, so this action
                // adds nothing of its own.
                commonDataOutObj = await HealthInsuranceServiceobj.HealthInsuranceStateGetWithheaderapi();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }            
            return commonDataOutObj;
        }

        /// <summary>
        /// Gets Health Insurance City
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GethealthInsuranceCity()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            healthInsuranceCityIn healthInsuranceInObj = new healthInsuranceCityIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                    // The city filter comes from the body, and a body that does not match
                    // healthInsuranceCityIn throws into the catch.
                    healthInsuranceInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<healthInsuranceCityIn>(strBody.ToString());
                }
                // The deserialized city input is forwarded as it is; a JSON body of null reaches
                // the service as null.
                commonDataOutObj = await HealthInsuranceServiceobj.HealthInsuranceCityGetWithHeaderApi(healthInsuranceInObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }           
            return commonDataOutObj;
        }

        /// <summary>
        /// Gets Health Insurance Hospital
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GethealthInsuranceHospital()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            healthInsuranceHospitalIn healthInsuranceInObj = new healthInsuranceHospitalIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                    // Hospital lookups depend on the body's contents, the same way as the city
                    // action.
                    healthInsuranceInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<healthInsuranceHospitalIn>(strBody.ToString());
                }
                commonDataOutObj = await HealthInsuranceServiceobj.HealthInsuranceHospitalGetwithHeaderApi(healthInsuranceInObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }            
            return commonDataOutObj;
        }

        /// <summary>
        /// Gets Health Insurance Category
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GethealthInsuranceCategory()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            healthInsuranceIn healthInsuranceInObj = new healthInsuranceIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                    healthInsuranceInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<healthInsuranceIn>(strBody.ToString());
                }
                // This service call is synchronous, so the only awaited step in this action is the
                // body read.
                commonDataOutObj = HealthInsuranceServiceobj.HealthInsuranceCategoryGet();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }            
            return commonDataOutObj;
        }

        /// <summary>
        /// Gets Health Insurance Blacklist Hospital List
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GethealthInsuranceBlacklistHospitalList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            healthInsuranceIn healthInsuranceInObj = new healthInsuranceIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                }
                // The blacklist lookup takes no input from the request.
                commonDataOutObj = await HealthInsuranceServiceobj.HealthInsuranceBlacklistHospitalListGet();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                // The same fixed message as the other actions, so callers can match all failures
                // from this controller on StatusCode -1.
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }           
            return commonDataOutObj;
        }
        #endregion
    }
}
