/*
 * Serves authenticated POST endpoints that look up employees, affiliated hospitals and doctors,
 * health indicator options, countries and states, cities and hospitals for the organisation named
 * in the request's OrgId header. The constructor resolves that organisation's connection settings
 * once per request, and each action builds a fresh EmployeeSearchService from them through the
 * EmployeeSearchServiceClient property. Most actions read the raw body, deserialize it into a
 * typed input object, await the matching service call and wrap the result in a CommonDataOut. The
 * status code and message are copied out in readable form, while the full result is serialized to
 * JSON and passed through EncryptAPIData_unicode into Data. Any exception is logged and the
 * CommonDataOut is returned as far as it had been filled.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using System.Data;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action is POST-only, routed as api/v1.0/EmployeeSearch/{action name}, and needs a
    /// Bearer token; DecryptAPIRequest runs with the arguments 2 and 10.
    /// </summary>
    [ApiController]
    [DecryptAPIRequest(2, 10)]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class EmployeeSearchController : ControllerBase
    {
        /// <summary>
        /// Set only in the constructor from the OrgId header, so each request sees the connection
        /// settings of its own organisation.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        public EmployeeSearchController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            // The OrgId header is parsed with int.Parse, so a missing or non-numeric header throws
            // here and no action runs; a header of "7" selects the settings for organisation 7.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string?)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
             }
        #region Declaration

        /// <summary>
        /// Each read of this property creates a new service on the per-request connection settings;
        /// every action reads it once, so each call gets its own instance.
        /// </summary>
        private EmployeeSearchService EmployeeSearchServiceClient { get { return new EmployeeSearchService(strConnectionString); } }

        #endregion

        #region Methods
      
        [HttpPost]
        public async Task<CommonDataOut> EmployeeSearchListGet()
        {
            EmployeeSearchIn employeeAddParamIn = new EmployeeSearchIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            EmployeeSearchList employeeListResult = new EmployeeSearchList();
            try
            {
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only in this block.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestFromPost = await reader.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    // The body text is deserialized as read; malformed JSON makes JsonConvert
                    // throw, which lands in the catch below.
                    employeeAddParamIn = JsonConvert.DeserializeObject<EmployeeSearchIn>(stringToDecrypt.ToString());
                }
                EmployeeSearchList objResult = await EmployeeSearchServiceClient.EmployeeSearchGet(employeeAddParamIn);
                EmployeeSearchList serviceResult = objResult;
                // StatusCode and StatusMessage are copied as plain values so a client can check
                // the outcome without decoding Data, which holds the whole serialized result,
                // status fields included.
                commonDataOutObj.StatusCode = serviceResult.StatusCode;
                commonDataOutObj.StatusMessage = serviceResult.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(serviceResult));
                return commonDataOutObj;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;
        }
        /// <summary>
        /// Same read, deserialize, call and wrap sequence as EmployeeSearchListGet, with
        /// AffiliatedHospitalIn as the body shape.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AffiliatedHospitalListGet()
        {
            AffiliatedHospitalIn AffiliatedHospitalIn = new AffiliatedHospitalIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AffiliatedHospitalList AffiliatedHospitalListResult = new AffiliatedHospitalList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestFromPost = await reader.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                     // Replaces the empty instance created above with the deserialized request.
                     AffiliatedHospitalIn = JsonConvert.DeserializeObject<AffiliatedHospitalIn>(stringToDecrypt.ToString());
                }
                AffiliatedHospitalList objResult = await EmployeeSearchServiceClient.AffiliatedHospitalListGet(AffiliatedHospitalIn);
                AffiliatedHospitalList serviceResult = objResult;
                commonDataOutObj.StatusCode = serviceResult.StatusCode;
                commonDataOutObj.StatusMessage = serviceResult.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(serviceResult));
                return commonDataOutObj;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;
        }
        /// <summary>
        /// Reads a body of the AffiliatedHospitalIn shape and returns the service result in the
        /// same CommonDataOut wrapping.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BloodBankDirectoryListGet()
        {
            AffiliatedHospitalIn AffiliatedHospitalIn = new AffiliatedHospitalIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AffiliatedHospitalList AffiliatedHospitalListResult = new AffiliatedHospitalList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestFromPost = await reader.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    AffiliatedHospitalIn = JsonConvert.DeserializeObject<AffiliatedHospitalIn>(stringToDecrypt.ToString());
                }
                AffiliatedHospitalList objResult = await EmployeeSearchServiceClient.AffiliatedHospitalListGet(AffiliatedHospitalIn);
                AffiliatedHospitalList serviceResult = objResult;
                commonDataOutObj.StatusCode = serviceResult.StatusCode;
                commonDataOutObj.StatusMessage = serviceResult.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(serviceResult));
                return commonDataOutObj;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;
        }
        /// <summary>
        /// Follows the same sequence with an AffiliatedDoctorIn body and an AffiliatedDoctorList
        /// result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AffiliatedDoctorListGet()
        {
            AffiliatedDoctorIn affiliatedDoctorIn = new AffiliatedDoctorIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AffiliatedDoctorList AffiliatedDoctorListResult = new AffiliatedDoctorList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestFromPost = await reader.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                     affiliatedDoctorIn = JsonConvert.DeserializeObject<AffiliatedDoctorIn>(stringToDecrypt.ToString());
                }
                AffiliatedDoctorList objResult = await EmployeeSearchServiceClient.AffiliatedDoctorListGet(affiliatedDoctorIn);
                AffiliatedDoctorList serviceResult = objResult;
                commonDataOutObj.StatusCode = serviceResult.StatusCode;
                commonDataOutObj.StatusMessage = serviceResult.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(serviceResult));
                return commonDataOutObj;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;
        }
        /// <summary>
        /// Takes no input: the request body is never read, and the service call has no arguments.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HealthIndicatorDropDownListGet()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndicatorDropDownList HealthIndicatorDropDownListResult = new HealthIndicatorDropDownList();
            try
            {       
                HealthIndicatorDropDownList objResult = await EmployeeSearchServiceClient.HealthIndicatorDropDownListGet();
                HealthIndicatorDropDownList serviceResult = objResult;
                commonDataOutObj.StatusCode = serviceResult.StatusCode;
                commonDataOutObj.StatusMessage = serviceResult.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(serviceResult));
                return commonDataOutObj;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;
        }
        /// <summary>
        /// Deserializes a CountryDropDownIn body and wraps the CountryDropDownList returned by
        /// CountryDropDownListGet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CountryStateDropDownListGet()
        {
            CountryDropDownIn CountryDropDownIn = new CountryDropDownIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            CountryDropDownList CountryDropDownListResult = new CountryDropDownList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestFromPost = await reader.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    CountryDropDownIn = JsonConvert.DeserializeObject<CountryDropDownIn>(stringToDecrypt.ToString());
                }
                CountryDropDownList objResult = await EmployeeSearchServiceClient.CountryDropDownListGet(CountryDropDownIn);
                CountryDropDownList serviceResult = objResult;
                commonDataOutObj.StatusCode = serviceResult.StatusCode;
                commonDataOutObj.StatusMessage = serviceResult.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(serviceResult));
                return commonDataOutObj;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;
        }
        /// <summary>
        /// Uses the same CountryDropDownIn body and CountryDropDownList result as
        /// CountryStateDropDownListGet but calls the service's
        /// CountryStateDropDownListForAppointment.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CountryStateDropDownListForAppointment()
        {
            CountryDropDownIn CountryDropDownIn = new CountryDropDownIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            CountryDropDownList CountryDropDownListResult = new CountryDropDownList();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestFromPost = await reader.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    CountryDropDownIn = JsonConvert.DeserializeObject<CountryDropDownIn>(stringToDecrypt.ToString());
                }
                CountryDropDownList objResult = await EmployeeSearchServiceClient.CountryStateDropDownListForAppointment(CountryDropDownIn);
                CountryDropDownList serviceResult = objResult;
                commonDataOutObj.StatusCode = serviceResult.StatusCode;
                commonDataOutObj.StatusMessage = serviceResult.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(serviceResult));
                return commonDataOutObj;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;

        }
        /// <summary>
        /// Unlike the typed actions above, the service returns a DataSet, so the status is derived
        /// here from the row count instead of being copied from the result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCityList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            System.Data.DataSet dataSet = new System.Data.DataSet();
            try
            {
                CityDropDownIn cityDropDownInObj = new CityDropDownIn();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestFromPost = await sr.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    // The body is deserialized straight into CityDropDownIn, without the ToString
                    // call used in the typed actions.
                    cityDropDownInObj = JsonConvert.DeserializeObject<CityDropDownIn>(stringToDecrypt);
                }
                DataSet objDataset = await EmployeeSearchServiceClient.GetCityList(cityDropDownInObj);
                dataSet = objDataset;
                // Data is set before the status, so a DataSet with no tables throws at Tables[0]
                // below after Data is filled, and the catch returns that object with the status
                // fields still at their defaults.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet));
                // The status depends only on the first table: 3 rows give StatusCode 1 and
                // "Success", 0 rows give 0 and "No record found!!!".
                commonDataOutObj.StatusCode = dataSet.Tables[0].Rows.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = dataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!";
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;
        }
        /// <summary>
        /// Mirrors GetCityList for a HospitalDropDownIn body, with status again taken from the
        /// first table's row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHospitalList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            System.Data.DataSet dataSet = new System.Data.DataSet();
            try
            {
                HospitalDropDownIn healthIndicatorMasterListInObj = new HospitalDropDownIn();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestFromPost = await sr.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    healthIndicatorMasterListInObj = JsonConvert.DeserializeObject<HospitalDropDownIn>(stringToDecrypt);
                }
                DataSet objDataset = await EmployeeSearchServiceClient.GetHospitalList(healthIndicatorMasterListInObj);
                dataSet = objDataset;
                // As in GetCityList, the whole DataSet is serialized and encoded before Tables[0]
                // is touched for the status.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet));
                commonDataOutObj.StatusCode = dataSet.Tables[0].Rows.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = dataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!";
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj;
        }
        #endregion
    }

}
