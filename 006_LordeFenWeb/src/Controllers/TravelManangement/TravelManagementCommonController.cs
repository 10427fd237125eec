/*
 * Serves two authenticated, versioned POST endpoints that return selection lists, one of countries
 * and one of vaccinations. Each action reads the raw request body as text and deserializes it with
 * Newtonsoft.Json into a TravelManagementCommon filter. It passes that filter to a
 * TravelManagementCommonDA built from the injected connection strings. It then serializes the
 * returned list and wraps it in a CommonDataOut whose Data has gone through
 * Common.EncryptAPIData_unicode. Exceptions are logged through Serilog and turned into a generic
 * failure reply instead of propagating to the caller.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Headers;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Portal.Portal.Entity;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.Support.TravalManagement;
using LordeFen.Core.Business.Support.TravelManagement;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Common;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Microsoft.Extensions.Primitives;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.TravelManangement
{
    /// <summary>
    /// The route template fills [controller] and [action] from the class and method names, so
    /// actions sit under api/v{version}/TravelManagementCommon/ListCountry and .../ListVaccination
    /// with the version bound to 1.0. Every call needs a Bearer-scheme token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    public class TravelManagementCommonController : Controller
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        public IHttpContextAccessor _accessor;
        private readonly IHttpContextAccessor _context;
        #region Constructor

        public TravelManagementCommonController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment,
            IHttpContextAccessor context, IHttpContextAccessor accessor, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
            _appSettingsProperties = appSettingsProperties;
            _context = context;
            _accessor = accessor;
        }

        #endregion
        #region Variables
        /// <summary>
        /// Each read of this property constructs a new data-access object from
        /// _strConnectionString, so no instance is kept between calls or shared across actions.
        /// </summary>
        public TravelManagementCommonDA _travelManagementCommonDA { get { return new TravelManagementCommonDA(_strConnectionString); } }
        #endregion
        #region Methods
        [HttpPost]
        public async Task<CommonDataOut> ListCountry()
        {
            try
            {
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> objM = null;
                string htmldata = string.Empty; TravelManagementCommon objReport = null;
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only once, here.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    // The whole body is buffered as a string and then deserialized. Malformed JSON
                    // throws and ends in the catch block.
                    htmldata = await sr.ReadToEndAsync(); objReport = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelManagementCommon>(htmldata.ToString());
                }
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> objDs = await _travelManagementCommonDA.ListCountry(objReport);
                objM = objDs;
                // StatusCode is 1 with "Success" when at least one item came back, otherwise 0
                // with "No record found!!!". Data is encrypted in both cases; an empty list
                // serializes to [] before encryption.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objM)), StatusCode = objM.Count > 0 ? 1 : 0, StatusMessage = objM.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                // Any exception lands here, whether from reading the body, from deserializing,
                // from the data layer or from reading Count. It is logged, and control falls
                // through to the reply below.
                Log.Error(ex, ex.Message);
            }
            // Only reached after an exception, because the try block always returns.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ListVaccination()
        {
            try
            {
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> objM = null;
                string htmldata = string.Empty; TravelManagementCommon objReport = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync(); objReport = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelManagementCommon>(htmldata.ToString());
                }
                // The request and reply shape match ListCountry; only the data-access call
                // differs.
                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> objDs = await _travelManagementCommonDA.ListVaccination(objReport);
                objM = objDs;
                // The same rule applies: StatusCode 1 only for a non-empty list, and the encrypted
                // list is returned either way.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objM)), StatusCode = objM.Count > 0 ? 1 : 0, StatusMessage = objM.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion
    }
}
