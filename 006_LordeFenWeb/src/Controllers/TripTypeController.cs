/*
 * Handles versioned, bearer-authenticated POST requests that list, fetch, create or update, and
 * delete trip type records. Each action reads the JSON body into a TripType, calls a TripTypeDB
 * built on access from the injected connection strings, and encrypts the serialized result into a
 * CommonDataOut. Writes are guarded by reference checks: an existing trip type cannot be marked
 * obsolete while IsReferedInTransaction reports it in use, and it cannot be deleted while
 * TripTypeDB.IsReffered is true. Errors are logged and answered with status 0 and no Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Support.HealthCheckupBE;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 4, 5, 10 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class TripTypeController : ControllerBase
    {
        // Connection string options, shared by every TripTypeDB and CommonFunction instance this
        // controller creates.
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public TripTypeController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        // A new TripTypeDB on each access, so no connection or cache object outlives a single
        // call.
        private TripTypeDB _TripTypeDB
        {
            get
            {
                return new TripTypeDB(_strConnectionString);
            }
        }

        // Built on each access; CreateorUpdateTripType uses it for the in-transaction reference
        // check.
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(_strConnectionString, _Configuration);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTripTypeList()
        {
            CommonDataOut outdata;
            try
            {

                TripType _TripType;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _TripType = JsonConvert.DeserializeObject<TripType>(data.ToString());
                }

                // The posted TripType acts as the filter; only a null result gives status 0, while
                // an empty list still reports "Success".
                List<TripType> _TripTypeList = await _TripTypeDB.GetTripTypeList(_TripType);

                outdata = new CommonDataOut
                {
                    Data = _TripTypeList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_TripTypeList)) : null,
                    StatusCode = _TripTypeList != null ? 1 : 0,
                    StatusMessage = _TripTypeList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The exception detail stays in the log; the client sees a fixed message with
                // status 0.
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTripType()
        {
            CommonDataOut outdata;
            try
            {

                TripType _TripType;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _TripType = JsonConvert.DeserializeObject<TripType>(data.ToString());
                }

                // Only Id and OrgId are taken from the body, and the fetched record replaces the
                // request object, so a missing record gives null and "No record found!!!".
                _TripType = await _TripTypeDB.GetTripType(_TripType.Id, (int)_TripType.OrgId);

                outdata = new CommonDataOut
                {
                    Data = _TripType != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_TripType)) : null,
                    StatusCode = _TripType != null ? 1 : 0,
                    StatusMessage = _TripType != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateTripType()
        {
            CommonDataOut outdata;
            try
            {
                TripType TripType;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    TripType = JsonConvert.DeserializeObject<TripType>(data.ToString());
                }
                bool IsReferred = false;

                // With Id 0 the record is treated as new, and the obsolete check is skipped.
                if (TripType.Id > 0)
                {
                    if (TripType.IsObsolete)
                    {
                        // Example: Id 3 with IsObsolete true and existing transaction references
                        // gives -104 in both Data and StatusCode, and CreateorUpdateTripType is
                        // not called.
                        IsReferred = await commonFunction.IsReferedInTransaction(TripType.Id, TableEnum.sSupport_tTripType, true);
                        if (IsReferred)
                        {
                            return new CommonDataOut
                            {
                                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                                StatusCode = -104,
                                StatusMessage = "Record referred cannot be InActive"
                            };
                        }
                    }
                }

                // The data layer's tuple drives the response: Item1 is both the encrypted Data and
                // the StatusCode, and Item2 is the message.
                Tuple<int, string> statuscode = await _TripTypeDB.CreateorUpdateTripType(TripType);

                outdata = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statuscode.Item1)),
                    StatusCode = statuscode.Item1,
                    StatusMessage = statuscode.Item2
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteTripType()
        {
            CommonDataOut outdata;
            try
            {
                TripType _TripType;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _TripType = JsonConvert.DeserializeObject<TripType>(data.ToString());
                }
                bool IsReferred = false;
                // The delete guard asks TripTypeDB directly with the whole posted object, unlike
                // the update guard, which uses CommonFunction.
                IsReferred = await _TripTypeDB.IsReffered(_TripType);
// When referenced, Data carries -103 while StatusCode is 0, so callers must read Data or the
// message to tell this apart from an exception.
if (IsReferred==false)
{                
                    // The delete uses only Id and OrgId; the outcome code and message come from
                    // the data layer.
                    Tuple<int, string> statuscode = await _TripTypeDB.DeleteTripType(_TripType.Id, (int)_TripType.OrgId);

                    outdata = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statuscode.Item1)),
                        StatusCode = statuscode.Item1,
                        StatusMessage = statuscode.Item2
                    };

                    return outdata;
                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            // This is reached only after an exception, since every path inside the try returns
            // directly.
            return outdata;
        }

    }
}
