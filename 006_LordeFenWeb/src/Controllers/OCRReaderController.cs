/*
 * Accepts OCR status updates and serves static parameter ranges, passing both to an OCRReaderDB
 * built from the injected connection strings, app settings and configuration. Requests are
 * model-bound from the body, and replies are returned as plain values without the encrypted
 * CommonDataOut wrapper.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Web.Hubs;
using Serilog;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class OCRReaderController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettings;
        private readonly IHubContext<ChatHub> _hubContext;
        private readonly IConfiguration _configuration;
        private readonly IHttpContextAccessor _context;
        public OCRReaderController(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> appSettings, IHubContext<ChatHub> hubContext, IConfiguration configuration, IHttpContextAccessor context)
        {
            _strConnectionString = strConnectionString;
            _appSettings = appSettings;
            _configuration = configuration;
            _context = context;
            _hubContext = hubContext;
        }
        /// <summary>
        /// A new OCRReaderDB is created on every access, so nothing is held between requests.
        /// </summary>
        public OCRReaderDB _OCRReaderDB
        {
            get
            {
                return new OCRReaderDB(_strConnectionString, _appSettings,_configuration);
            }
        }

        [HttpPost]
        public async Task<int> UpdateStatus([FromBody] UpdateOCRData updateOCRData)
        {
            // Stays 0 if any step throws. The exception is logged, not rethrown, so callers see
            // only the number.
            int result = 0;
            try
            {
                // JsonData is turned into text and parsed as a JObject, then re-serialized with
                // ToString, so the stored text is Json.NET's formatted JSON. Invalid JSON throws
                // and is caught below.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(updateOCRData.JsonData.ToString());
                LordeFen.Core.Business.ClinicalInformationBE.OcrBE.UpdateOCRData _updateOCRData = new LordeFen.Core.Business.ClinicalInformationBE.OcrBE.UpdateOCRData();
                _updateOCRData.UpdateType = updateOCRData.UpdateType;
                _updateOCRData.RequestId = updateOCRData.RequestId;
                _updateOCRData.JsonData = jsonObject.ToString();
                result = await _OCRReaderDB.UpdateOCRData(_updateOCRData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        [HttpGet]
        public async Task<string> StaticParameterWithRange()
        {
            // There is no try/catch here, so a database error propagates to the ASP.NET Core
            // pipeline instead of becoming a value.
            string result = await _OCRReaderDB.ExportStaticParameterWithRange();
            return result;
        }

    }
}
