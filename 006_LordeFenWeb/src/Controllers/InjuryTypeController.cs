/*
 * Offers authenticated POST actions under api/v1/InjuryType/{action} to list, read, save and
 * delete InjuryType records. Every action parses the raw request body as an InjuryType, calls a
 * freshly created InjuryTypeDB, and returns a CommonDataOut carrying the encrypted JSON result
 * with a numeric status and message. Deactivating an existing record and deleting one are both
 * blocked while CommonFunction reports that the record is referenced under
 * TableEnum.sSafety_tHiraInjuryType. A thrown exception never leaves an action; it is logged and
 * answered with StatusCode 0.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InjuryTypeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Safety.InjuryTypeDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerDefaults.AuthenticationScheme)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    public class InjuryTypeController : ControllerBase
    {

        #region Constructor & Common variables
        /// <summary>
        /// These injected options are the only state kept between requests; both helper properties
        /// are built from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public InjuryTypeController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }
        /// <summary>
        /// Each read of this property creates a new InjuryTypeDB, so no database helper is shared
        /// across actions or calls.
        /// </summary>
        InjuryTypeDB InjuryTypeDB
        {
            get
            {
                return new InjuryTypeDB(_strConnectionString);
            }
        }
        /// <summary>
        /// Each read also creates a new CommonFunction. It is used solely for the reference lookups
        /// in save and delete.
        /// </summary>
        public CommonFunction CommonFunction
        {
            get
            {
                return new CommonFunction(_strConnectionString, _Configuration);
            }
        }
        #endregion

        /// <summary>
        /// GetInjuryTypeList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetInjuryTypeList()
        {
            // Declared outside the try so that the code after the catch can still fill in and
            // return it.
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                InjuryType _InjuryType = new InjuryType();

                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    // Deserialization replaces the empty InjuryType made above, so that initial
                    // instance is never used.
                    _InjuryType = JsonConvert.DeserializeObject<InjuryType>(objJson.ToString());
                }

                var _InjuryTypeList = await InjuryTypeDB.GetInjuryTypeList(_InjuryType);

                // Status depends only on null: a non-null list, even an empty one, yields 1 and
                // "Success", while null yields 0 with no Data.
                _commonDataOut.Data = _InjuryTypeList != null ? JsonConvert.SerializeObject(_InjuryTypeList).EncryptAPIData_unicode() : null; _commonDataOut.StatusCode = _InjuryTypeList != null ? 1 : 0; _commonDataOut.StatusMessage = _InjuryTypeList != null ? "Success" : "No record found!!!";
                return _commonDataOut;
            }
            catch (Exception ex)
            {
                // After logging, execution continues past the catch to the shared failure reply
                // with StatusCode 0.
                Serilog.Log.Error(ex, ex.Message);
            }
            _commonDataOut.StatusCode = 0; _commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
            return _commonDataOut;
        }

        /// <summary>
        /// GetInjuryType
        /// </summary>
        /// <returns></returns>

        [HttpPost]
        public async Task<CommonDataOut> GetInjuryType()
        {
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                InjuryType _InjuryType = new InjuryType();

                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    _InjuryType = JsonConvert.DeserializeObject<InjuryType>(objJson.ToString());
                }

                // Only Id and OrgId from the request matter here; the variable is then overwritten
                // by the lookup result. OrgId is cast to int, and anything thrown on the way is
                // caught below.
                _InjuryType = await InjuryTypeDB.GetInjuryType(_InjuryType.Id, (int)_InjuryType.OrgId);

                _commonDataOut.Data = _InjuryType != null ? JsonConvert.SerializeObject(_InjuryType).EncryptAPIData_unicode() : null; _commonDataOut.StatusCode = _InjuryType != null ? 1 : 0; _commonDataOut.StatusMessage = _InjuryType != null ? "Success" : "No record found!!!";
                return _commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            _commonDataOut.StatusCode = 0; _commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
            return _commonDataOut;
        }

        /// <summary>
        /// CreateorUpdateInjuryType
        /// </summary>
        /// <returns></returns>

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateInjuryType()
        {
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                InjuryType InjuryType;
                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    InjuryType = JsonConvert.DeserializeObject<InjuryType>(objJson.ToString());
                }

                bool isreference = false;
                // Example: Id 12 with IsObsolete true is checked and refused if referenced. Id 0,
                // meaning a new record, or any record not being made obsolete, skips the check and
                // is saved directly.
                if (InjuryType.Id > 0 && InjuryType.IsObsolete)
                {
                    isreference = await CommonFunction.IsReferedInTransaction(InjuryType.Id, TableEnum.sSafety_tHiraInjuryType, true);
                    if (isreference)
                    {
                        // This refusal reports -104 in both Data and StatusCode.
                        _commonDataOut.Data = JsonConvert.SerializeObject(-104).EncryptAPIData_unicode(); _commonDataOut.StatusCode = -104; _commonDataOut.StatusMessage = "Record referred cannot be InActive";
                        return _commonDataOut;
                    }
                }

                // Item1 of the returned pair is copied into StatusCode and also sent encrypted as
                // Data; Item2 supplies the message text.
                var _Response = await InjuryTypeDB.CreateorUpdateInjuryType(InjuryType);
                _commonDataOut.Data = JsonConvert.SerializeObject(_Response.Item1).EncryptAPIData_unicode(); _commonDataOut.StatusCode = _Response.Item1; _commonDataOut.StatusMessage = _Response.Item2;
                return _commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            _commonDataOut.StatusCode = 0; _commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
            return _commonDataOut;
        }

        /// <summary>
        /// DeleteInjuryType
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteInjuryType()
        {
            try
            {
                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();

                    InjuryType _InjuryType = JsonConvert.DeserializeObject<InjuryType>(objJson.ToString());

                    // Delete runs the reference check unconditionally, unlike the save path above.
                    var isreference = await CommonFunction.IsReferedInTransaction(_InjuryType.Id, TableEnum.sSafety_tHiraInjuryType, true);
                    if (!isreference)
                    {
                        var result = await InjuryTypeDB.DeleteInjuryType(_InjuryType.Id, (int)_InjuryType.OrgId);
                        return new CommonDataOut { Data = JsonConvert.SerializeObject(result.Item1).EncryptAPIData_unicode(), StatusCode = result.Item1, StatusMessage = result.Item2 };
                    }
                    else
                    {
                        // StatusCode here is 0, as in a failed request, and the distinguishing
                        // -103 travels only in the encrypted Data.
                        return new CommonDataOut { Data = JsonConvert.SerializeObject(-103).EncryptAPIData_unicode(), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception; the reply has no Data.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
    }
}
