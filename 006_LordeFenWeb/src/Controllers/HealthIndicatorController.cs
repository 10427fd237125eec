/*
 * Serves five chart and list endpoints for health indicators, plus one that returns indicator
 * configuration. Every endpoint is a POST that answers with a CommonDataOut whose Data holds an
 * encrypted JSON payload. The constructor picks a connection string from the request's OrgId
 * header, and each action builds a HealthIndicatorService from it through
 * HealthIndicatorServiceClient. The five graph and list actions share one path: read the raw body,
 * deserialize it into the action's input type, call the service, copy its status onto the
 * envelope, then serialize and encrypt the whole result into Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Health Indicator
    /// </summary>
    [ApiController]

    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HealthIndicatorController : ControllerBase
    {
        /// <summary>
        /// Connection options for the calling organisation, set once when the controller is
        /// constructed; ASP.NET Core creates controllers per request by default, so each request
        /// resolves its own.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        #region Method
        public HealthIndicatorController(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration, IHttpContextAccessor context)
        {
            // The OrgId header must hold an integer, because Int32.Parse throws if it is missing
            // or not numeric, and then the controller is never built and no action runs. For
            // example, "OrgId: 7" passes 7 to GetConnectionStringByOrgId along with the
            // configuration.
            strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), Configuration);
        }
        private HealthIndicatorService HealthIndicatorServiceClient
        {
            get
            {
                // Builds a new service on every read; each action reads this property only once
                // per request.
                return new HealthIndicatorService(this.strConnectionString);
            }
        }
        #endregion
        #region HTTP Method
        /// <summary>
        /// Health Indicator Graph 1
        /// </summary>
        /// <returns>Response List</returns>
        [HttpPost]
        public async Task<CommonDataOut> HealthIndexTreandGraph()
        {
            // If anything in the try block throws, this object is returned unchanged, so the
            // caller gets an envelope with no status or data set by this action.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexTrendList healthIndexTrendListObj = new HealthIndexTrendList();
            HealthIndexTrendIn healthIndexTrendInObj = new HealthIndexTrendIn();
            try
            {
                string strBody = "";
                // Disposing the StreamReader also disposes the request body stream it wraps, so
                // the body is read here and nowhere else in the action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                    // A body that is not valid JSON for this type makes Newtonsoft throw, and
                    // control goes to the catch with the empty envelope.
                    healthIndexTrendInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<HealthIndexTrendIn>(strBody.ToString());
                }
                healthIndexTrendListObj = await HealthIndicatorServiceClient.GetSectorwiseHealthIndicatorList(healthIndexTrendInObj);
                // Status is copied to the envelope in plain form, so callers can branch on it
                // without decrypting Data.
                commonDataOutObj.StatusCode = healthIndexTrendListObj.StatusCode;
                commonDataOutObj.StatusMessage = healthIndexTrendListObj.StatusMessage;
                // Data carries the entire result object, its status fields included, first
                // serialized to JSON and then encrypted; a caller must decrypt before parsing.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(healthIndexTrendListObj));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the action still returns the envelope
                // as a normal response rather than an error status.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Health Indicator Sector Graph 2
        /// </summary>
        /// <returns>Response List</returns>
        [HttpPost]
        public async Task<CommonDataOut> HealthIndicatorSectorGraph()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndicatorSectorList healthIndicatorSectorListObj = new HealthIndicatorSectorList();
            HealthIndicatorSectorIn healthIndicatorSectorInObj = new HealthIndicatorSectorIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                    // Same read-then-deserialize step as the trend graph, but into the sector
                    // input type.
                    healthIndicatorSectorInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<HealthIndicatorSectorIn>(strBody.ToString());
                }
                healthIndicatorSectorListObj = await HealthIndicatorServiceClient.GetSectorwiseHealthIndicatorList(healthIndicatorSectorInObj);
                commonDataOutObj.StatusCode = healthIndicatorSectorListObj.StatusCode;
                commonDataOutObj.StatusMessage = healthIndicatorSectorListObj.StatusMessage;
                // Serialization happens after the status copy, so Data and the plain status fields
                // describe the same result.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(healthIndicatorSectorListObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Health Indicator Vertical Graph 3
        /// </summary>
        /// <returns>Response List</returns>
        [HttpPost]
        public async Task<CommonDataOut> HealthIndicatorVerticalGraph()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndicatorVerticalList healthIndicatorVerticalListObj = new HealthIndicatorVerticalList();
            HealthIndicatorVerticalIn healthIndicatorVerticalInObj = new HealthIndicatorVerticalIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                    // Any failure from here to the service call leaves the envelope built at the
                    // top of the method as the response.
                    healthIndicatorVerticalInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<HealthIndicatorVerticalIn>(strBody.ToString());
                }
                // The vertical-wise list comes back with its own StatusCode and StatusMessage,
                // which the next two lines lift onto the envelope.
                healthIndicatorVerticalListObj = await HealthIndicatorServiceClient.GetVerticalwiseHealthIndicatorList(healthIndicatorVerticalInObj);
                commonDataOutObj.StatusCode = healthIndicatorVerticalListObj.StatusCode;
                commonDataOutObj.StatusMessage = healthIndicatorVerticalListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(healthIndicatorVerticalListObj));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Health Indicator Location Graph 4
        /// </summary>
        /// <returns>Response List</returns>
        [HttpPost]
        public async Task<CommonDataOut> HealthIndicatorLocationGraph()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndicatorLocationList healthIndicatorLocationListObj = new HealthIndicatorLocationList();
            HealthIndicatorLocationIn healthIndicatorLocationInObj = new HealthIndicatorLocationIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                    // Location filters arrive only through the body, so the service sees whatever
                    // the caller serialized.
                    healthIndicatorLocationInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<HealthIndicatorLocationIn>(strBody.ToString());
                }
                healthIndicatorLocationListObj = await HealthIndicatorServiceClient.GetLocationwiseHealthIndicatorList(healthIndicatorLocationInObj);
                commonDataOutObj.StatusCode = healthIndicatorLocationListObj.StatusCode;
                commonDataOutObj.StatusMessage = healthIndicatorLocationListObj.StatusMessage;
                // The payload is encrypted after serialization, so its size follows the JSON
                // length of the location list.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(healthIndicatorLocationListObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Health Indicator Employee List  5
        /// </summary>
        /// <returns>Response List</returns>
        [HttpPost]
        public async Task<CommonDataOut> HealthIndicatorEmployeeList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndicatorEmployeeList healthIndicatorEmployeeListObj = new HealthIndicatorEmployeeList();
            HealthIndicatorEmployeeIn healthIndicatorEmployeeInObj = new HealthIndicatorEmployeeIn();
            try
            {
                string strBody = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strBody = await sr.ReadToEndAsync();
                    // The employee input is deserialized like the other inputs, and a malformed
                    // body ends in the catch below.
                    healthIndicatorEmployeeInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<HealthIndicatorEmployeeIn>(strBody.ToString());
                }
                healthIndicatorEmployeeListObj = await HealthIndicatorServiceClient.GetEmployeewiseHealthIndicatorList(healthIndicatorEmployeeInObj);
                commonDataOutObj.StatusCode = healthIndicatorEmployeeListObj.StatusCode;
                commonDataOutObj.StatusMessage = healthIndicatorEmployeeListObj.StatusMessage;
                // As in the other list actions, the whole employee list object is encrypted into
                // Data.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(healthIndicatorEmployeeListObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Bind the indicator configuration details (Key, values) from DB
        /// </summary>
        /// <returns> the list of indicator configuration </returns>
        [HttpPost]
        public async Task<CommonDataOut> BindIndicatorConfigurationDetails()
        {
            // Declared without a value because both the try and the catch branch assign it.
            CommonDataOut commonDataOutObj;
            try
            {
                // This call takes no input, so the request body is never read here.
                List<IndicatorConfiguration> indicatorConfigurations = await HealthIndicatorServiceClient.BindIndicatorConfigurationDetails();
                // A null list gives StatusCode 0, "No record found!!!" and null Data. A non-null
                // list gives 1 and "Success", even when it is empty, in which case Data is the
                // encrypted "[]".
                commonDataOutObj = new CommonDataOut
                {
                    Data = indicatorConfigurations != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(indicatorConfigurations)) : null,
                    StatusCode = indicatorConfigurations != null ? 1 : 0,
                    StatusMessage = indicatorConfigurations != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex) // Catch all other exceptions
            {
                Log.Error(ex, ex.Message);
                // A failure also reports StatusCode 0, so a caller cannot tell it apart from "no
                // record" by the code alone; only the message differs.
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return commonDataOutObj;
        }
        #endregion
    }
}
