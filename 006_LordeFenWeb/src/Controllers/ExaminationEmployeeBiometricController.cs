/*
 * Serves five authenticated POST actions that each read a JSON request body, deserialize it into
 * the matching In type, pass it to ExaminationEmployeeBiometricService and wrap the service's Out
 * result in a CommonDataOut. The constructor picks the connection settings once from the OrgId
 * request header, and every action builds a fresh service over them. On success the serialized
 * result goes through Common.EncryptAPIData_unicode into Data, and the service's own status code
 * and message are copied out. Any exception is logged and turned into status 0 with "Please try
 * again" and no Data.
 */
#region NameSpaces
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FrontOfficeBE;
using Serilog;
using LordeFen.Portal.Portal.Service;
using LordeFen.Portal.Portal.Entity;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Asp.Versioning;
#endregion

namespace LordeFen.Web.Controllers
{

    [ApiController]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationEmployeeBiometricController : ControllerBase
    {
        /// <summary>
        /// Connection settings chosen per request from the OrgId header; every service instance
        /// this controller builds uses them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _configuration;

        public ExaminationEmployeeBiometricController(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            this._configuration = configuration;
            // The header value converts to a string and int.Parse turns it into the organisation
            // id, so a request without a numeric OrgId header throws here and the controller is
            // never created; for example, OrgId "4" selects the settings for organisation 4.
            this._strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _configuration);
        }

        /// <summary>
        /// Builds a new service on each read of the property; each action reads it once, so every
        /// call gets its own instance over the same connection settings.
        /// </summary>
        private ExaminationEmployeeBiometricService _examinationEmployeeBiometricService => new ExaminationEmployeeBiometricService(_strConnectionString);

        #region GetDropdownList
        /// <summary>
        /// get Dropdown List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDropdownList()
        {
            // Everything from reading the body to building the response is inside the try, so a
            // bad body, a service failure or a null result all end in the generic failure response
            // below.
            try
            {
                GetDropdownListIn _enquiryDetail; GetDropdownListOut _output;

                // The body stream is read to the end once; disposing the reader also disposes
                // Request.Body, which is not read again afterwards.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // An empty body or the literal null deserializes to null, which is then passed
                    // on to the service unchanged.
                    _enquiryDetail = JsonConvert.DeserializeObject<GetDropdownListIn>(content.ToString());
                }
                var outPut = await _examinationEmployeeBiometricService.GetDropdownList(_enquiryDetail);
                _output = outPut;

                // Data carries the whole output object serialized to JSON and passed through
                // Common.EncryptAPIData_unicode, while StatusCode and StatusMessage are copied
                // from that same object so the outcome also appears outside Data.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                    StatusCode = _output.StatusCode,
                    StatusMessage = _output.StatusMessage
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after the catch: status 0 with a fixed retry message and Data left
            // unset, whatever the service would have reported.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetRoundList
        /// <summary>
        /// get round list
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetRoundList()
        {
            try
            {
                // Same flow as GetDropdownList: the body becomes a GetRoundListIn, the service's
                // GetRoundList result is returned with its own status, and failures fall through
                // to status 0.
                GetRoundListIn _enquiryDetail; GetRoundListOut _output;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    _enquiryDetail = JsonConvert.DeserializeObject<GetRoundListIn>(content.ToString());
                }

                GetRoundListOut outPut = await _examinationEmployeeBiometricService.GetRoundList(_enquiryDetail);
                _output = outPut;

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                    StatusCode = _output.StatusCode,
                    StatusMessage = _output.StatusMessage
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetEmployeeBiometricDetails

        /// <summary>
        /// Get Employee Biometric Details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeBiometricDetails()
        {
            try
            {
                GetEmployeeBiometricDetailsIn _enquiryDetail; GetEmployeeBiometricDetailsOut _output;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    _enquiryDetail = JsonConvert.DeserializeObject<GetEmployeeBiometricDetailsIn>(content.ToString());
                }

                GetEmployeeBiometricDetailsOut outPut = await _examinationEmployeeBiometricService.GetEmployeeBiometricDetails(_enquiryDetail);
                _output = outPut;

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                    StatusCode = _output.StatusCode,
                    StatusMessage = _output.StatusMessage
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Fallback for any exception in this action, including a null
            // GetEmployeeBiometricDetailsOut whose StatusCode cannot be read.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region AddEmployeeBiometricDetails
        /// <summary>
        /// add Employee BiometricDetails
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> AddEmployeeBiometricDetails()
        {
            try
            {
                AddEmployeeBiometricDetailsIn _enquiryDetail; AddEmployeeBiometricDetailsOut _output;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // The deserialized AddEmployeeBiometricDetailsIn is passed to the service
                    // exactly as received; no field is checked here before the add.
                    _enquiryDetail = JsonConvert.DeserializeObject<AddEmployeeBiometricDetailsIn>(content.ToString());
                }

                AddEmployeeBiometricDetailsOut outPut = await _examinationEmployeeBiometricService.AddEmployeeBiometricDetails(_enquiryDetail);
                _output = outPut;

                // A completed call always produces this response, so whether the add took effect
                // is known only from the service's StatusCode and StatusMessage.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                    StatusCode = _output.StatusCode,
                    StatusMessage = _output.StatusMessage
                };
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
        #endregion
        #region DeleteEmployeeBiometricDetails
        /// <summary>
        /// Delete Employee Biometric Details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteEmployeeBiometricDetails()
        {
            try
            {
                DeleteEmployeeBiometricDetailsIn _enquiryDetail; DeleteEmployeeBiometricDetailsOut _output;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // The delete request is deserialized the same way, and which record is removed
                    // depends entirely on how the service reads DeleteEmployeeBiometricDetailsIn.
                    _enquiryDetail = JsonConvert.DeserializeObject<DeleteEmployeeBiometricDetailsIn>(content.ToString());
                }

                DeleteEmployeeBiometricDetailsOut outPut = await _examinationEmployeeBiometricService.DeleteEmployeeBiometricDetails(_enquiryDetail);
                _output = outPut;

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                    StatusCode = _output.StatusCode,
                    StatusMessage = _output.StatusMessage
                };
            }
            catch (Exception ex)
            {
                // Logs the exception with its message; the caller only sees status 0 and the retry
                // text returned after the catch.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
    }
}
