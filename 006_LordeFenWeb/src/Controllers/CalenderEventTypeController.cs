/*
 * Serves POST endpoints at api/v1/CalenderEventType/{action}, guarded by JWT bearer
 * authentication, that list, fetch, save and delete CalenderEventType records. Each action reads
 * the whole request body as JSON into a CalenderEventType and passes it to a CalenderEventTypeDB
 * built for that call. The outcome is wrapped in a CommonDataOut whose Data is the result
 * serialized to JSON and passed through EncryptAPIData_unicode. Save and delete first ask
 * CommonFunction.IsReferedInTransaction whether the record is used elsewhere, and refuse to
 * deactivate or delete it if so. Exceptions are logged through Serilog and become a StatusCode 0
 * reply rather than an HTTP error.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CalenderEventTypeBE;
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
    public class CalenderEventTypeController : ControllerBase
    {

        #region Constructor & Common variables
        /// <summary>
        /// The connection options and configuration are kept so the helper properties below can
        /// build their objects on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public CalenderEventTypeController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }
        /// <summary>
        /// Returns a new CalenderEventTypeDB on every access, so each call within an action gets
        /// its own instance built from the same connection options.
        /// </summary>
        CalenderEventTypeDB CalenderEventTypeDB
        {
            get
            {
                return new CalenderEventTypeDB(_strConnectionString);
            }
        }
        /// <summary>
        /// Also builds a new instance per access, this time with the configuration as well. Only
        /// the save and delete actions use it, for the reference check.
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
        /// GetCalenderEventTypeList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetCalenderEventTypeList()
        {
            // Created before the try so that the fallback lines after the catch can set the
            // failure status on this same object.
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                CalenderEventType _CalenderEventType = new CalenderEventType();

                string objJson;
                // A body that deserializes to null is passed to the DB method unchanged as the
                // filter.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    _CalenderEventType = JsonConvert.DeserializeObject<CalenderEventType>(objJson.ToString());
                }

                var _CalenderEventTypeList = await CalenderEventTypeDB.GetCalenderEventTypeList(_CalenderEventType);

                // A null result gives StatusCode 0 with "No record found!!!" and null Data. An
                // empty but non-null list still counts as found and returns StatusCode 1 with its
                // encrypted serialization.
                _commonDataOut.Data = _CalenderEventTypeList != null ? JsonConvert.SerializeObject(_CalenderEventTypeList).EncryptAPIData_unicode() : null; _commonDataOut.StatusCode = _CalenderEventTypeList != null ? 1 : 0; _commonDataOut.StatusMessage = _CalenderEventTypeList != null ? "Success" : "No record found!!!";
                return _commonDataOut;
            }
            catch (Exception ex)
            {
                // The exception is only logged here. Control then falls through to the generic
                // failure reply below, with Data left null.
                Serilog.Log.Error(ex, ex.Message);
            }
            _commonDataOut.StatusCode = 0; _commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
            return _commonDataOut;
        }

        /// <summary>
        /// GetCalenderEventType
        /// </summary>
        /// <returns></returns>

        [HttpPost]
        public async Task<CommonDataOut> GetCalenderEventType()
        {
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                CalenderEventType _CalenderEventType = new CalenderEventType();

                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    _CalenderEventType = JsonConvert.DeserializeObject<CalenderEventType>(objJson.ToString());
                }

                // The deserialized object only carries Id and OrgId, and is then replaced by the
                // stored record, or by null when nothing matches. An empty body makes it null, so
                // reading Id throws and ends in the catch.
                _CalenderEventType = await CalenderEventTypeDB.GetCalenderEventType(_CalenderEventType.Id, (int)_CalenderEventType.OrgId);

                _commonDataOut.Data = _CalenderEventType != null ? JsonConvert.SerializeObject(_CalenderEventType).EncryptAPIData_unicode() : null; _commonDataOut.StatusCode = _CalenderEventType != null ? 1 : 0; _commonDataOut.StatusMessage = _CalenderEventType != null ? "Success" : "No record found!!!";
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
        /// CreateorUpdateCalenderEventType
        /// </summary>
        /// <returns></returns>

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateCalenderEventType()
        {
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                CalenderEventType CalenderEventType;
                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    CalenderEventType = JsonConvert.DeserializeObject<CalenderEventType>(objJson.ToString());
                }

                bool isreference = false;
                // The check runs only for an existing record (Id > 0) that is being marked
                // obsolete. Id 0 with IsObsolete true, or Id 7 with IsObsolete false, goes
                // straight to the save. Id 7 with IsObsolete true that is still referenced stops
                // here.
                if (CalenderEventType.Id > 0 && CalenderEventType.IsObsolete)
                {
                    isreference = await CommonFunction.IsReferedInTransaction(CalenderEventType.Id, TableEnum.sSupport_tCalenderEventTypeMaster, true);
                    if (isreference)
                    {
                        // Here -104 is both the encrypted Data and the StatusCode, unlike the
                        // delete refusal further down.
                        _commonDataOut.Data = JsonConvert.SerializeObject(-104).EncryptAPIData_unicode(); _commonDataOut.StatusCode = -104; _commonDataOut.StatusMessage = "Record referred cannot be InActive";
                        return _commonDataOut;
                    }
                }

                // The DB returns a pair: Item1 becomes both StatusCode and the encrypted Data, and
                // Item2 becomes the message. The meaning of each code therefore comes from
                // CalenderEventTypeDB.
                var _Response = await CalenderEventTypeDB.CreateorUpdateCalenderEventType(CalenderEventType);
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
        /// DeleteCalenderEventType
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteCalenderEventType()
        {
            try
            {
                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();

                    CalenderEventType _CalenderEventType = JsonConvert.DeserializeObject<CalenderEventType>(objJson.ToString());

                    // Unlike the save path, delete checks references on every request, whatever
                    // the Id or IsObsolete values.
                    var isreference = await CommonFunction.IsReferedInTransaction(_CalenderEventType.Id, TableEnum.sSupport_tCalenderEventTypeMaster, true);
                    if (!isreference)
                    {
                        var result = await CalenderEventTypeDB.DeleteCalenderEventType(_CalenderEventType.Id, (int)_CalenderEventType.OrgId);
                        return new CommonDataOut { Data = JsonConvert.SerializeObject(result.Item1).EncryptAPIData_unicode(), StatusCode = result.Item1, StatusMessage = result.Item2 };
                    }
                    else
                    {
                        // The refusal puts -103 only inside Data while StatusCode is 0, the same
                        // status as the generic failure, so a client must read Data or the message
                        // to tell the two apart.
                        return new CommonDataOut { Data = JsonConvert.SerializeObject(-103).EncryptAPIData_unicode(), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Built here because this action keeps no shared result object; Data stays unset.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

    }
}
