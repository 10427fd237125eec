/*
 * Two POST endpoints carry a two-factor step over an encrypted envelope: each reads a JSON string
 * from the request body, decrypts it with Common.DecryptAPIString_unicode and deserializes the
 * result into a TwoFactor request. authorizeuser passes that request to
 * TwoFactorAuthenticationService.AuthorizeUser, and validatepin passes it to ValidateTwoFactorPIN.
 * The service's StatusCode and StatusMessage are copied onto a CommonDataOut, and the whole
 * service result is serialized and encrypted into Data. Any exception is logged and answered with
 * status 0 and "Invalid input data", leaving Data unset.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System.Transactions;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class TwoFactorAuthenticationController : CommonBaseController
    {
        /// <summary>
        /// Application settings are kept only so that each service instance built by
        /// ActivityServiceClient can be given them.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;

        public TwoFactorAuthenticationController(IOptions<AppSettings> _appSettingsProperties, IOptions<ConnectionStrings> _ctrstrConnectionString, IConfiguration Configuration, IHttpContextAccessor context) : base(_ctrstrConnectionString, context, Configuration)
        {
            this.appSettingsProperties = _appSettingsProperties;

        }
        /// <summary>
        /// Every read of this property builds a fresh service from the settings and the connection,
        /// context and configuration fields set up by the base constructor, so no service state
        /// carries over between calls.
        /// </summary>
        private TwoFactorAuthenticationService ActivityServiceClient
        {
            get { return new TwoFactorAuthenticationService(appSettingsProperties, _strConnectionString, _context, _configuration); }
        }


        [HttpPost]
        public async Task<CommonDataOut?> authorizeuser()
        {
            TwoFactor TwoFactorObj = new TwoFactor();
            TwoFactorOut TwoFactorOutObj = new TwoFactorOut();

            CommonDataOut? CommonDataOutObj = new CommonDataOut();
            try
            {
                // The body must be a JSON string literal holding encrypted text, because it is
                // deserialized as a string, decrypted and then parsed as TwoFactor; a bare object
                // body fails the first step and ends in the catch below.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string stuff = JsonConvert.DeserializeObject<string>(body);

                    string empObj = Common.DecryptAPIString_unicode(stuff);
                    TwoFactorObj = JsonConvert.DeserializeObject<TwoFactor>(empObj.ToString());
                }
                TwoFactorOut results = await ActivityServiceClient.AuthorizeUser(TwoFactorObj);
                TwoFactorOutObj = results;

                CommonDataOutObj.StatusCode = TwoFactorOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = TwoFactorOutObj.StatusMessage;

                // The whole TwoFactorOut is encrypted into Data, so the client gets the status in
                // clear on the envelope and again inside the encrypted payload.
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TwoFactorOutObj));
            }
            catch (Exception ex)
            {

                // Decoding, decryption and service failures all land here, so the client sees the
                // same status 0 message whatever failed.
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Invalid input data";
            }

            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut?> validatepin()
        {
            TwoFactor TwoFactorObj = new TwoFactor();
            TwoFactorOut TwoFactorOutObj = new TwoFactorOut();

            CommonDataOut? CommonDataOutObj = new CommonDataOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();

                    string stuff = JsonConvert.DeserializeObject<string>(body);

                    string empObj = Common.DecryptAPIString_unicode(stuff);
                    TwoFactorObj = JsonConvert.DeserializeObject<TwoFactor>(empObj.ToString());
                }
                TwoFactorOutObj = ActivityServiceClient.ValidateTwoFactorPIN(TwoFactorObj);

                CommonDataOutObj.StatusCode = TwoFactorOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = TwoFactorOutObj.StatusMessage;
                // UniqueId is copied back from the request only after a successful check
                // (StatusCode 1), so failed validations return no identifier.
                if(TwoFactorOutObj.StatusCode == 1)
                {
                    TwoFactorOutObj.UniqueId = TwoFactorObj.UniqueId;
                }

                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TwoFactorOutObj));
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Invalid input data";
            }

            return CommonDataOutObj;
        }
    }
}
