/*
 * Four POST actions share one path: read the raw request body as JSON, deserialize it into a
 * filter object, run one ProviderAppointmentDB query, and return the JSON-serialized result passed
 * through Common.EncryptAPIData_unicode inside a CommonDataOut. Each action builds its database
 * helper from the injected connection strings through the providerAppointmentDB property.
 * StatusCode is 1 when the result counts as non-empty and 0 otherwise. Any exception is logged
 * with Serilog and answered with StatusCode 0, "Please try again" and no Data.
 */
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework;
using SkiaSharp;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Portal.Portal.Entity;
using Quartz;
using System.Data;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Framework.HealthCheckupDA;
using Asp.Versioning;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProviderAppointmentDashboardController : ControllerBase
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IConfiguration configuration;
        public ProviderAppointmentDashboardController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration)
        {
            configuration = _configuration;
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Every get builds a new ProviderAppointmentDB, so nothing is shared between requests;
        /// each action reads the property once per call.
        /// </summary>
        public ProviderAppointmentDB providerAppointmentDB
        {
            get
            {
                return new ProviderAppointmentDB(strConnectionString);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetProviderDashboardList()
        {
            try
            {
                ProviderAppointmentFilter providerAppointmentFilter;
                // The body is read by hand instead of through model binding. Disposing the
                // StreamReader also disposes Request.Body, so the body can be read only once in
                // this action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    providerAppointmentFilter = JsonConvert.DeserializeObject<ProviderAppointmentFilter>(body.ToString());
                }
                // The list from ProviderDashboardListGet is what gets serialized and returned.
                List<ProviderAppointmentDTO> listData = await providerAppointmentDB.ProviderDashboardListGet(providerAppointmentFilter);
                // An empty list still goes out in Data as serialized "[]", with StatusCode 0 and
                // "No record found!!!". A list of 3 items gives StatusCode 1 and "Success".
                return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(listData)),
                        StatusCode = listData.Count > 0 ? 1 : 0,
                        StatusMessage = listData.Count > 0 ? "Success" : "No record found!!!"
                    };
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // This line runs only after the catch block, because every path through the try block
            // returns earlier.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadSearchCount()
        {
            try
            {
                AHCDashboard pagination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    pagination = JsonConvert.DeserializeObject<AHCDashboard>(body.ToString());
                }
                // LoadSearchCount returns a whole DataSet. Every table in it is serialized into
                // Data.
                DataSet data = await providerAppointmentDB.LoadSearchCount(pagination);
                // Success here depends on how many tables the DataSet has, not on rows. A DataSet
                // holding one empty table still reports StatusCode 1.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                    StatusCode = data.Tables.Count > 0 ? 1 : 0,
                    StatusMessage = data.Tables.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetProviderEmployeeList()
        {
            try
            {
                ProviderAppointmentFilter providerAppointmentFilter;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    providerAppointmentFilter = JsonConvert.DeserializeObject<ProviderAppointmentFilter>(body.ToString());
                }
                // The filter is built the same way as in GetProviderDashboardList, but the query
                // is GetProviderEmployeeList.
                List<ProviderAppointmentDTO> listData = await providerAppointmentDB.GetProviderEmployeeList(providerAppointmentFilter);
                // The status rule matches GetProviderDashboardList: a non-empty list gives 1 and
                // "Success", and an empty list gives 0 with "[]" as the payload.
                return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(listData)),
                        StatusCode = listData.Count > 0 ? 1 : 0,
                        StatusMessage = listData.Count > 0 ? "Success" : "No record found!!!"
                    };
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetMissingParameterTestList()
        {
            try
            {
                ExaminationDiagnosis examinationDiagnosis;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    // The body string is passed straight to the deserializer. The other actions
                    // call ToString on it first, which gives the same string.
                    examinationDiagnosis = JsonConvert.DeserializeObject<ExaminationDiagnosis>(body);
                }
                DataSet dataSet = await providerAppointmentDB.GetMissingParameterTestList(examinationDiagnosis);
                // Only the first table's row count sets the status, even though the whole DataSet
                // is serialized. If the DataSet has no tables, Tables[0] throws, and the catch
                // block turns that into the generic StatusCode 0 response.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)),
                    StatusCode = dataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
