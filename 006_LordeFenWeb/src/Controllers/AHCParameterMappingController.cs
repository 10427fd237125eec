/*
 * Exposes create, list and delete actions for AHC parameter mappings. Each action reads the raw
 * JSON body, deserializes it into a request type and hands it to a fresh AHCParameterMappingDB
 * built from the injected connection strings, configuration and app settings. Unlike the dashboard
 * and tracking controllers, the database is not chosen by OrgId; the injected connection strings
 * are used as they are. Results are serialized, encrypted with Common.EncryptAPIData_unicode and
 * wrapped in a CommonDataOut. Exceptions are logged and reported as StatusCode 0 with a fixed
 * failure message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Requests reach api/v{version}/AHCParameterMapping/{method name} and require a Bearer token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    public class AHCParameterMappingController : ControllerBase
    {
        #region --- Initialization ---
        readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        readonly IOptions<LordeFen.Core.AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<LordeFen.Core.AppSettings> appSettings;
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Static, so one value is shared by every instance and is rewritten from configuration
        /// each time the controller is constructed.
        /// </summary>
        public static string StorageConnection { get; private set; }

        public AHCParameterMappingController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IOptions<LordeFen.Core.AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration, IOptions<LordeFen.Core.AppSettings> _appSettings, IWebHostEnvironment webHostEnvironment)
        {
            _context = context;
            _Configuration = configuration;

            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            // Reads the key StorageConnection nested under the appSettings section; if the key is
            // absent, the indexer yields null.
            StorageConnection = configuration["appSettings:StorageConnection"];
            appSettings = _appSettings;
        }
        #endregion

        /// <summary>
        /// Each read creates a new AHCParameterMappingDB, and every action below reads it exactly
        /// once.
        /// </summary>
        private AHCParameterMappingDB aHCCounselling => new(strConnectionString, _Configuration, appSettings);

        private clConn clConnObj => new(strConnectionString);

        [HttpPost]
        public async Task<CommonDataOut> SaveAHCParameterMapping()
        {
            CommonDataOut dataOut;
            try
            {
                string strJson;
                using (var sr = new StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                // An empty body deserializes to null, which is passed to the save call unchanged.
                AHCParameterMapping data = JsonConvert.DeserializeObject<AHCParameterMapping>(strJson.ToString());

                AHCParameterMapping obj = await aHCCounselling.SaveAHCParameterMapping(data);
                // StatusCode is narrowed to 1 or 0. A returned object with StatusCode 2 gives 0,
                // yet its Data and StatusMessage are still sent so the caller can read why.
                dataOut = new CommonDataOut()
                {
                    Data = obj != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(obj)) : null,
                    StatusCode = (obj != null && obj.StatusCode == 1) ? 1 : 0,
                    StatusMessage = obj != null ? obj.StatusMessage : "Request failure, please contact to system administrator.",
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return dataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAHCParameterMappingList()
        {
            CommonDataOut dataOut;
            try
            {
                string strJson;
                using (var sr = new StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                AHCParameterMappingFilter filter = JsonConvert.DeserializeObject<AHCParameterMappingFilter>(strJson.ToString());

                List<AHCParameterMappingListItem> list = await aHCCounselling.GetAHCParameterMappingList(filter);
                // Success depends only on the list being non-null, so an empty list still returns
                // StatusCode 1 with the encrypted JSON [].
                dataOut = new CommonDataOut()
                {
                    Data = list != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list != null ? 1 : 0,
                    StatusMessage = list != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return dataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteAHCParameterMapping()
        {
            CommonDataOut dataOut;
            try
            {
                string strJson;
                using (var sr = new StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                AHCParameterMappingDeleteFilter filter = Newtonsoft.Json.JsonConvert.DeserializeObject<AHCParameterMappingDeleteFilter>(strJson);

                // An empty body, a JSON null or an Id of 0 or less is rejected here before any
                // database call. For example, {"Id": 0} returns StatusCode 0 with the validation
                // message and leaves the try block directly.
                if (filter == null || filter.Id <= 0)
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "A valid mapping ID is required."
                    };
                }

                AHCParameterMappingDeleteResult result = await aHCCounselling.DeleteAHCParameterMapping(filter);

                // Unlike the save action, this passes the data layer's StatusCode through
                // unchanged, so any value it returns reaches the caller. A null result is reported
                // with no Data and the not-found message.
                dataOut = new CommonDataOut()
                {
                    Data = result != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result != null ? result.StatusCode : 0,
                    StatusMessage = result != null ? result.StatusMessage : "Mapping not found or already inactive."
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return dataOut;
        }
    }
}
