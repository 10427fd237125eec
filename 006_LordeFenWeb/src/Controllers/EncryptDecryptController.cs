/*
 * Reads the raw POST body as JSON and returns it encrypted inside a CommonDataOut. Each action
 * parses the whole body with Newtonsoft into a dynamic token and turns it back into text. It
 * passes that text to an encryption helper on Common and reports StatusCode 1 on success. If any
 * step throws, the exception is logged and StatusCode 0 is returned with a retry message. The two
 * actions differ only in how the token becomes text and which helper encrypts it.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EncryptDecryptController : ControllerBase
    {
        #region --- Get Encrypted String AutoStop ---
        /// <summary>
        /// To Get the Encrypted String of the posted data
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEncryptStringAutoStop()
        {
            try
            {
                // This stays null when the body is empty or is the JSON literal null; the ToString
                // call below then throws, and the catch returns the failure result.
                dynamic data = null;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var postDataJson = body;
                    data = JsonConvert.DeserializeObject<object>(postDataJson.ToString());
                }


                CommonDataOut SingleObj = new CommonDataOut()
                {
                    Data = Common.EncryptString(data.ToString())
                };
                SingleObj.StatusCode = 1;
                SingleObj.StatusMessage = "Success";

                return SingleObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception has been logged.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion


        [HttpPost]
        public async Task<CommonDataOut> GetEncryptStringOCR()
        {
            try
            {
                dynamic data = null;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var postDataJson = body;
                    data = JsonConvert.DeserializeObject<object>(postDataJson.ToString());
                }

                // The parsed token is serialized again, so the encrypted text is compact JSON, not
                // the token's ToString form that AutoStop uses; a null token becomes the text null
                // here instead of throwing.
                CommonDataOut SingleObj = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data))
                };
                SingleObj.StatusCode = 1;
                SingleObj.StatusMessage = "Success";

                return SingleObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
