/*
 * Fetches state, city and hospital lists from an external HTTP service and returns them, along
 * with configured hospital categories and a database blacklist, as CommonDataOut replies. The
 * public wrappers only choose the external flag. StateGet, CityGet and HospitalGet build a request
 * body, post it through Call, decode the reply field that holds the list as JSON text, and pass
 * the list to Result, which sets the status and encrypts the data unless the flag is set.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// States, cities and network hospitals from the insurer's (Paramount) web service, whose
    /// address and request headers are settings (HealthInsurance:ApiUrl, HealthInsurance:ExternalApiUrl,
    /// HealthInsurance:Headers). The ...Api calls answer the app with encrypted data, the
    /// ...ExternalApi calls answer other systems with plain JSON.
    /// </summary>
    public class HealthInsuranceService
    {
        /// <summary>
        /// Static, so every service instance reuses one client and its connections; headers are set
        /// on each request message rather than on this shared client.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;

        public HealthInsuranceService(IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration)
        {
            strConnectionString = _strConnectionString;
            _Configuration = Configuration;
        }

        public clConn clOnnObj => new clConn(strConnectionString);

        public Task<CommonDataOut> HealthInsuranceStateGetWithheaderapi()
        {
            return StateGet(false);
        }

        public Task<CommonDataOut> HealthInsuranceStateGetWithheaderExternalapi()
        {
            return StateGet(true);
        }

        public Task<CommonDataOut> HealthInsuranceCityGetWithHeaderApi(healthInsuranceCityIn healthInsuranceCityIn)
        {
            return CityGet(healthInsuranceCityIn, false);
        }

        public Task<CommonDataOut> HealthInsuranceCityGetWithHeaderExternalApi(healthInsuranceCityIn healthInsuranceCityIn)
        {
            return CityGet(healthInsuranceCityIn, true);
        }

        public Task<CommonDataOut> HealthInsuranceHospitalGetwithHeaderApi(healthInsuranceHospitalIn healthInsuranceHospitalIn)
        {
            return HospitalGet(healthInsuranceHospitalIn, false);
        }

        public Task<CommonDataOut> HealthInsuranceHospitalGetwithHeaderExternalApi(healthInsuranceHospitalIn healthInsuranceHospitalIn)
        {
            return HospitalGet(healthInsuranceHospitalIn, true);
        }

        /// <summary>
        /// The hospital categories of the setting HealthInsurance:Categories.
        /// </summary>
        public CommonDataOut HealthInsuranceCategoryGet()
        {
            // A missing section makes Get return null, which is replaced by an empty list, so the
            // reply has status 3 rather than failing. external is false, so the data is encrypted
            // like the app replies.
            List<HealthInsuranceCategory> categories = _Configuration.GetSection("HealthInsurance:Categories").Get<List<HealthInsuranceCategory>>() ?? new List<HealthInsuranceCategory>();
            return Result(categories, categories.Count, false);
        }

        /// <summary>
        /// Uses the configured organisation, not one from the caller. A reply with no result set
        /// becomes an empty table and status 3; database errors are not caught.
        /// </summary>
        public async Task<CommonDataOut> HealthInsuranceBlacklistHospitalListGet()
        {
            DataSet ds = await clOnnObj.getDataSetAsync("[sSupport].[pHealthInsuranceBlacklistHospitalListGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, strConnectionString.Value.OrgId));
            DataTable hospitals = ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
            return Result(hospitals, hospitals.Rows.Count, false);
        }

        private async Task<CommonDataOut> StateGet(bool external)
        {
            // The state method gets an empty JSON object as its body. A null reply or null result
            // string is read as "[]", which gives an empty list and status 3.
            var reply = await Call<StateMasterResultParamount>("GET_STATE_MAST", new { }, external);
            var states = JsonConvert.DeserializeObject<List<HealthInsuranceState_Paramount>>(reply?.GET_STATE_MASTResult ?? "[]") ?? new List<HealthInsuranceState_Paramount>();
            return Result(states, states.Count, external);
        }

        private async Task<CommonDataOut> CityGet(healthInsuranceCityIn healthInsuranceCityIn, bool external)
        {
            var reply = await Call<CityMasterResultParamount>("GET_CITY_MAST_NEW", new healthInsuranceCityIn_Paramount { STATE_CODE = healthInsuranceCityIn.StateCode }, external);
            var cities = JsonConvert.DeserializeObject<List<HealthInsuranceCity_Paramount>>(reply?.GET_CITY_MAST_NEWResult ?? "[]") ?? new List<HealthInsuranceCity_Paramount>();
            return Result(cities, cities.Count, external);
        }

        /// <summary>
        /// Hospitals near the given point when it has one, else the network hospitals of the state
        /// and city.
        /// </summary>
        private async Task<CommonDataOut> HospitalGet(healthInsuranceHospitalIn healthInsuranceHospitalIn, bool external)
        {
            // The nearby method is chosen only when both coordinates are non-empty. With just one
            // of them, the network list by state and city is used, though both coordinates are
            // still sent in the body.
            bool nearby = !string.IsNullOrEmpty(healthInsuranceHospitalIn.Latitude) && !string.IsNullOrEmpty(healthInsuranceHospitalIn.Longitude);
            var request = new healthInsuranceHospitalIn_Paramount
            {
                STATE_CODE = healthInsuranceHospitalIn.StateCode,
                CITY_CODE = healthInsuranceHospitalIn.CityCode,
                PIN_CODE = healthInsuranceHospitalIn.PinCode,
                CATEGORY = healthInsuranceHospitalIn.Category,
                LATITUDE = healthInsuranceHospitalIn.Latitude,
                LONGITUDE = healthInsuranceHospitalIn.Longitude
            };
            var reply = await Call<HospitalMasterResultParamount>(nearby ? "GET_NEARBY_HOSPITAL_LIST" : "GET_NETWORK_HOSPITALS", request, external);
            // The result property has to match the method that was called, because each method
            // answers under its own property name.
            string list = nearby ? reply?.GET_NEARBY_HOSPITAL_LISTResult : reply?.GET_NETWORK_HOSPITALSResult;
            var hospitals = JsonConvert.DeserializeObject<List<HealthInsuranceHospital_Paramount>>(list ?? "[]") ?? new List<HealthInsuranceHospital_Paramount>();
            return Result(hospitals, hospitals.Count, external);
        }

        private async Task<T> Call<T>(string method, object body, bool external)
        {
            // Trailing slashes on the setting are trimmed, so a base ending in "svc/" and one
            // ending in "svc" both give "svc/GET_STATE_MAST".
            string baseUrl = _Configuration[external ? "HealthInsurance:ExternalApiUrl" : "HealthInsurance:ApiUrl"];
            using var request = new HttpRequestMessage(HttpMethod.Post, baseUrl.TrimEnd('/') + "/" + method)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
            // Each child of HealthInsurance:Headers becomes one request header.
            // TryAddWithoutValidation skips format checks and returns false instead of throwing
            // when a header cannot go on the request.
            foreach (IConfigurationSection header in _Configuration.GetSection("HealthInsurance:Headers").GetChildren())
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            using HttpResponseMessage response = await httpClient.SendAsync(request);
            // A non-success status throws HttpRequestException here. No method of this class
            // catches it, so it reaches the caller.
            response.EnsureSuccessStatusCode();
            // The body is read into a wrapper type whose property holds the list as a JSON string,
            // which the calling method deserializes a second time.
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Status is 1 "Success" when count is above zero, else 3 "No Record Found"; there is no
        /// failure code, since errors propagate. Data is the JSON text, encrypted with
        /// EncryptAPIData_unicode unless external is true.
        /// </summary>
        private static CommonDataOut Result(object data, int count, bool external)
        {
            string json = JsonConvert.SerializeObject(data);
            return new CommonDataOut
            {
                StatusCode = count > 0 ? 1 : 3,
                StatusMessage = count > 0 ? "Success" : "No Record Found",
                Data = external ? json : Common.EncryptAPIData_unicode(json)
            };
        }
    }
}
