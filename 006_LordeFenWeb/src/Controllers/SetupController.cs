/*
 * Exposes three POST endpoints that read a JSON body, pass it to a SetupService built on the
 * organisation's connection string, and return the result. The connection string is chosen once
 * per controller instance from the numeric OrgId request header, so every request must carry that
 * header. Two endpoints wrap the service result in CommonDataOut: they copy its status and put the
 * whole serialized result, encrypted by Common.EncryptAPIData_unicode, into Data. The version
 * check returns a bare bool instead.
 */
using System;
using System.IO;
using System.Threading.Tasks;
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

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class SetupController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        /// <summary>
        /// This runs for each request, and Int32.Parse throws if the OrgId header is missing or is
        /// not a whole number, so construction fails before any action runs.
        /// </summary>
        public SetupController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration, IHttpContextAccessor context)
        {
            _Configuration = Configuration;
            this.strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]),_Configuration!);
        }
        /// <summary>
        /// Each access builds a fresh SetupService over the resolved connection strings, so no
        /// service instance is shared between calls.
        /// </summary>
        private SetupService OrgGroupMasterServiceClient
        {
            get
            {
                return new SetupService(strConnectionString!);
            }
        }

        [ActionName("orgidcheck")]
        [HttpPost]
        public async Task<CommonDataOut> GetOrgGroupListv2()
        {
            OrgIdIn objFileIn = new OrgIdIn();
            OrgIdOut objFileOut = new OrgIdOut();
            // If reading, deserializing or the service call fails, the catch only logs, and the
            // caller gets this CommonDataOut with none of its fields set.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var req = body;
                    objFileIn = JsonConvert.DeserializeObject<OrgIdIn>(req.ToString());
                }
                var serResponse = await OrgGroupMasterServiceClient.GetOrgIdListApiv2(objFileIn);
                objFileOut = serResponse;
                CommonDataOutObj.StatusCode = objFileOut.StatusCode;
                CommonDataOutObj.StatusMessage = objFileOut.StatusMessage;
                // Data carries the entire OrgIdOut, status fields included, as encrypted JSON,
                // while StatusCode and StatusMessage are also exposed unencrypted for the client
                // to check first.
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objFileOut));
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return CommonDataOutObj;

        }

        [ActionName("apihosturlget")]
        [HttpPost]
        public async Task<CommonDataOut> Getapi()
        {
            // This follows the same flow as orgidcheck, with ApiListIn and ApiListOut passed
            // through SetupService.Getapiapi.
            ApiListIn objFileIn = new ApiListIn();
            ApiListOut objFileOut = new ApiListOut();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var req = body;
                    objFileIn = JsonConvert.DeserializeObject<ApiListIn>(req.ToString());
                }
                var serResponse = await OrgGroupMasterServiceClient.Getapiapi(objFileIn);
                objFileOut = serResponse;
                CommonDataOutObj.StatusCode = objFileOut.StatusCode;
                CommonDataOutObj.StatusMessage = objFileOut.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objFileOut));
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return CommonDataOutObj;

        }

        [ActionName("mobileappversioncheck")]
        [HttpPost]
        public async Task<bool> GetMobileAppVersionCheck()
        {
            AppVersion AppVersionIn = new AppVersion();
            try
            {

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var req = body;
                    AppVersionIn = JsonConvert.DeserializeObject<AppVersion>(req.ToString());
                }
                var serResponse = await OrgGroupMasterServiceClient.GetMobileAppVersionCheckApi(AppVersionIn);
                return serResponse;
            }
            catch (Exception Ex)
            {
                // On any exception the check is run again with whatever AppVersionIn holds at that
                // point, which is the empty default instance if the body could not be read or
                // parsed. An exception from this second call is not caught here and leaves the
                // action.
                Log.Error(Ex, Ex.Message);
                var serResponse = await OrgGroupMasterServiceClient.GetMobileAppVersionCheckApi(AppVersionIn);
                return serResponse;
            }

        }
    }
}
