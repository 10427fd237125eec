/*
 * Exposes provider/member master records through versioned, bearer-authenticated POST endpoints.
 * Each endpoint reads the whole request body as JSON, hands the deserialized value to a
 * ProviderMemberMasterDB call and wraps the outcome in a CommonDataOut. Every action has the same
 * shape: the DB call's result or status is serialized and passed through
 * Common.EncryptAPIData_unicode into Data, then paired with a StatusCode and StatusMessage chosen
 * from that result. Nothing is kept between calls except the injected options and configuration,
 * because a fresh ProviderMemberMasterDB is built for each request. Any exception is logged
 * through Serilog and becomes a generic BAD_REQUEST response with no Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route template resolves per action, so CreateProviderMember is reached at
    /// api/v1.0/ProviderMemberMaster/CreateProviderMember. Every action is POST, so even the read
    /// endpoints take their filter or id in the body.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    /// <summary>
    /// Controller for managing provider/Member Master
    /// </summary>
    /// <seealso cref="Microsoft.AspNetCore.Mvc.ControllerBase" />
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 5, 4, 10 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProviderMemberMasterController : ControllerBase
    {
        // Private fields to hold injected dependencies
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        // Dependencies arrive through ASP.NET Core injection; the connection strings and
        // configuration are what the DB helper below is built from.
        public ProviderMemberMasterController(
         IOptions<ConnectionStrings> _strConnectionString,
         IOptions<AppSettings> _appSettingsProperties,
         IHttpContextAccessor context,
          IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
        }

        // This is an expression-bodied property, so each read constructs a new
        // ProviderMemberMasterDB. Each action reads it once, which gives one helper per request.
        private ProviderMemberMasterDB providerMemberMasterDB => new(strConnectionString, _Configuration);

        /// <summary>
        /// Creates the provider/member master record.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateProviderMember()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderMemberMaster objUser;

                // Read and deserialize request
                using (var sr = new StreamReader(Request.Body))
                {
                    // The body is read to the end in one go, which consumes the stream. Disposing
                    // the StreamReader at the end of the using block also disposes Request.Body.
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    // A JSON body of null deserializes to a null object, which is passed on
                    // unchanged to the DB call.
                    objUser = JsonConvert.DeserializeObject<ProviderMemberMaster>(jsonString.ToString());
                }

                // The StatusCode and StatusMessage of the save result are reused as they are in
                // the response.
                CommonDataOut objResult = await providerMemberMasterDB.SaveProviderMember(objUser);

                // Data holds only the serialized status code, not the saved record; for example, a
                // code value of 1 becomes the JSON text 1 before encoding.
                var Result = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult.StatusCode)),
                    StatusCode = objResult.StatusCode,
                    StatusMessage = objResult.StatusMessage
                };

                return Result;
            }
            catch (Exception ex)
            {
                // Exceptions from reading, deserializing or the DB call are logged and swallowed,
                // and control falls through to the generic failure below.
                Log.Error(ex, ex.Message);
            }

            // This is reached only after an exception. The response carries no Data, so callers
            // must rely on StatusCode.
            return new CommonDataOut()
            {
                StatusCode = (int)ResponseStatus.BAD_REQUEST,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Update the provider member master record.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateProviderMemberMaster()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderMemberMaster objUser;

                // Read and deserialize request
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    objUser = JsonConvert.DeserializeObject<ProviderMemberMaster>(jsonString.ToString());
                }

                // The flow matches CreateProviderMember but goes through UpdateProviderMember;
                // Data again carries only the status code.
                CommonDataOut objResult = await providerMemberMasterDB.UpdateProviderMember(objUser);

                var Result = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult.StatusCode)),
                    StatusCode = objResult.StatusCode,
                    StatusMessage = objResult.StatusMessage
                };

                return Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = (int)ResponseStatus.BAD_REQUEST,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Delete the provider member master record.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteProviderMemberMaster()
        {
            try
            {
                string jsonString, JsonEncrypt;
                int Id;

                // Read and deserialize request
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    // The body must be a bare JSON number such as 42, not an object. A body such
                    // as {"Id":42} fails to deserialize to int and ends in the catch block.
                    Id = JsonConvert.DeserializeObject<int>(jsonString.ToString());
                }

                // The returned number decides the status, and the raw number is also what Data
                // carries. For example, 1 maps to Success, while 0 or a negative value maps to
                // BAD_REQUEST.
                int result = await providerMemberMasterDB.DeleteProviderMemberMaster(Id);

                var Result = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? (int)ResponseStatus.Success : (int)ResponseStatus.BAD_REQUEST,
                    StatusMessage = result > 0 ? "Success" : "Request failure, please contact to system administrator."
                };

                return Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = (int)ResponseStatus.BAD_REQUEST,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Get the provider member master list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetProviderMemberMaster()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderMemberMaster objUser;

                // Read and deserialize request
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    objUser = JsonConvert.DeserializeObject<ProviderMemberMaster>(jsonString.ToString());
                }

                // The whole deserialized object is forwarded as the filter, and the list that
                // comes back decides the status.
                List<ProviderMemberMaster> objResult = await providerMemberMasterDB.GetProviderMemberMasterList(objUser);

                // An empty list yields NoRecordFound, yet Data still holds the encoded empty array
                // "[]". By contrast, GetProviderMasterList sends null Data when nothing is found.
                var Result = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)),
                    StatusCode = objResult.Count > 0 ? (int)ResponseStatus.Success : (int)ResponseStatus.NoRecordFound,
                    StatusMessage = objResult.Count > 0 ? "Success" : "No record found!!!"
                };

                return Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = (int)ResponseStatus.BAD_REQUEST,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Get the provider member record by id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetProviderMemberMasterById()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderMemberMaster objUser;

                // Read and deserialize request
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    objUser = JsonConvert.DeserializeObject<ProviderMemberMaster>(jsonString.ToString());
                }

                ProviderMemberMaster objResult = await providerMemberMasterDB.GetProviderMemberById(objUser);

                // A null record gives NoRecordFound, while Data holds the encoded JSON text null
                // rather than being left null.
                var Result = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)),
                    StatusCode = objResult != null ? (int)ResponseStatus.Success : (int)ResponseStatus.NoRecordFound,
                    StatusMessage = objResult != null ? "Success" : "No record found!!!"
                };

                return Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = (int)ResponseStatus.BAD_REQUEST,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Get the provider member list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetProviderMasterList()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderMemberMaster objUser;

                // Read and deserialize request
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    objUser = JsonConvert.DeserializeObject<ProviderMemberMaster>(jsonString.ToString());
                }

                var dropDownListData = await providerMemberMasterDB.GetProviderDropdownList(objUser);

                // Only a null result counts as not found here, and in that case Data is left null.
                // Any non-null result is encoded and reported as Success.
                var Result = new CommonDataOut()
                {
                    Data = dropDownListData != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dropDownListData)) : null,
                    StatusCode = dropDownListData != null ? (int)ResponseStatus.Success : (int)ResponseStatus.NoRecordFound,
                    StatusMessage = dropDownListData != null ? "Success" : "No record found!!!"
                };

                return Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = (int)ResponseStatus.BAD_REQUEST,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
    }
}
