/*
 * Returns a Zoom meeting redirect result by deserializing the posted body into
 * ZoomMeetingRedirectIn and handing it to ZoomMeetingService, whose CommonDataOut goes back to the
 * client unchanged. The service is built on each access from connection strings chosen by the
 * OrgId request header, plus configuration and app settings.
 */
using Asp.Versioning;
using JsonConvertAlias = Newtonsoft.Json.JsonConvert;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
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
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2,10,4)]
    public class ZoomMeetingController : ControllerBase
    {
        public readonly IConfiguration configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IHttpContextAccessor _context;
        private readonly IWebHostEnvironment _env;
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }
        public ZoomMeetingController(
            IConfiguration _configuration,
            IHttpContextAccessor context,
            IOptions<AppSettings> _appSettings,
            IWebHostEnvironment env)
        {
            configuration = _configuration;
            appSettings = _appSettings;
            // The OrgId header is read while the controller is constructed, outside any try block;
            // a missing header converts to a null string and int.Parse throws, so the request
            // fails before the action runs, as it also does for a non-numeric value.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), configuration);
            _context = context;
            _env = env;
            // Static values shared across the process, rewritten from configuration by every new
            // instance.
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
        }
        public ZoomMeetingService zoomMeetingService => new ZoomMeetingService(strConnectionString, configuration, appSettings);
        [HttpPost]
        public async Task<CommonDataOut> GetZoomMeetingRedirectUrl()
        {
            // A failure while reading or deserializing skips the service call and goes to the
            // catch; a literal null body deserializes to null and is passed on as is.
            ZoomMeetingRedirectIn obj = new ZoomMeetingRedirectIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    string input = request;
                    obj = JsonConvertAlias.DeserializeObject<ZoomMeetingRedirectIn>(input);
                }
                commonDataOutObj = await zoomMeetingService.GetZoomMeetingRedirectUrl(obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Errors are reported with status -1 on the same CommonDataOut instance, rather
                // than the 0 or -101 codes the other controllers use.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }
    }
}
