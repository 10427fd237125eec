/*
 * Serves provider type master records through versioned, bearer-authenticated POST actions. Each
 * action reads a JSON ProviderTypeMaster from the body, calls ProviderTypeMasterDB and answers
 * with a CommonDataOut whose Data is passed through Common.EncryptAPIData_unicode. Writes are
 * guarded by reference checks: marking an existing record obsolete first asks CommonFunction
 * whether it is referred in a transaction, and deletion first asks the DB helper whether it is
 * referred. Either check can stop the write. Both helpers are rebuilt on every property read, so
 * nothing is kept between requests, and exceptions are logged via Serilog and become a generic
 * BAD_REQUEST without Data.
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

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions resolve under api/v1.0/ProviderTypeMaster/{action}, taken from the class name rather
    /// than the file name; for example, api/v1.0/ProviderTypeMaster/DeleteProviderTypeMaster.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    /// <summary>
    /// Class Held for provider type master
    /// </summary>
    /// <seealso cref="Microsoft.AspNetCore.Mvc.ControllerBase" />
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 4, 5, 10 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProviderTypeMasterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;

        public ProviderTypeMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        // This helper is built anew on each read from the connection strings alone; the
        // configuration is passed only to commonFunction.
        private ProviderTypeMasterDB _ProviderTypeMatserDB => new(_strConnectionString);

        // This helper is also rebuilt on each read. It is used only for the obsolete-record
        // reference check in CreateorUpdateProviderTypeMaster.
        public CommonFunction commonFunction => new(_strConnectionString, _Configuration);


        [HttpPost]
        /// <summary>
        /// Get the list of provider type master.
        /// </summary>
        public async Task<CommonDataOut> GetProviderTypeMasterList()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderTypeMaster ProvidertypeMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    // The same body object serves as the list filter and is passed to the DB
                    // helper unchanged.
                    ProvidertypeMaster = JsonConvert.DeserializeObject<ProviderTypeMaster>(jsonString.ToString());
                }

                var objProviderTypeMasterList = await _ProviderTypeMatserDB.GetProviderTypeMasterList(ProvidertypeMaster);
                // Only null counts as not found here; any non-null result is encoded and reported
                // as Success.
                var Result = new CommonDataOut()
                {
                    Data = objProviderTypeMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objProviderTypeMasterList)) : null,
                    StatusCode = objProviderTypeMasterList != null ? (int)ResponseStatus.Success : (int)ResponseStatus.NoRecordFound,
                    StatusMessage = objProviderTypeMasterList != null ? "Success" : "No record found!!!"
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
        /// Get the provider type master.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetProviderTypeMaster()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderTypeMaster ProvidertypeMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    ProvidertypeMaster = JsonConvert.DeserializeObject<ProviderTypeMaster>(jsonString.ToString());
                }

                // Only Id and OrgId are taken from the body, with OrgId explicitly cast to int. A
                // null body object makes the property read throw, which the catch block turns into
                // the generic failure.
                var objProviderTypeMaster = await _ProviderTypeMatserDB.GetProviderTypeMaster(ProvidertypeMaster.Id, (int)ProvidertypeMaster.OrgId);
                var Result = new CommonDataOut()
                {
                    Data = objProviderTypeMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objProviderTypeMaster)) : null,
                    StatusCode = objProviderTypeMaster != null ? (int)ResponseStatus.Success : (int)ResponseStatus.NoRecordFound,
                    StatusMessage = objProviderTypeMaster != null ? "Success" : "No record found!!!"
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
        /// Creates the orupdate provider type master.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateProviderTypeMaster()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderTypeMaster ProvidertypeMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    ProvidertypeMaster = JsonConvert.DeserializeObject<ProviderTypeMaster>(jsonString.ToString());
                }

                // If to be Inactivated
                var isReferedInTransaction = false;
                // The reference check runs only when an existing record (Id above 0) is being set
                // obsolete. New records, and updates whose IsObsolete is anything but true, go
                // straight to the save. For example, Id 7 with IsObsolete true is checked, while
                // Id 0 with IsObsolete true is not.
                if (ProvidertypeMaster.Id > 0 && ProvidertypeMaster.IsObsolete == true)
                {
                    // TableEnum.sSupport_tProviderTypeMaster identifies the table the Id belongs
                    // to, so the lookup is made against provider type records.
                    isReferedInTransaction = await commonFunction.IsReferedInTransaction(ProvidertypeMaster.Id, TableEnum.sSupport_tProviderTypeMaster, true);

                    // A referenced record is rejected before any save, with
                    // RecordReferedInTransaction used both as the encoded Data and as the
                    // StatusCode.
                    if (isReferedInTransaction == true)
                    {
                        return new CommonDataOut()
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((int)ResponseStatus.RecordReferedInTransaction)),
                            StatusCode = (int)ResponseStatus.RecordReferedInTransaction,
                            StatusMessage = "Record referred cannot be InActive"
                        };
                    }
                }

                // Item1 is a status code and Item2 its message, and both are copied straight into
                // the response; Data again carries only the code.
                Tuple<int, string> res = await _ProviderTypeMatserDB.CreateorUpdateProviderTypeMaster(ProvidertypeMaster);

                var Result = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(res.Item1)),
                    StatusCode = res.Item1,
                    StatusMessage = res.Item2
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
        /// Delete the provider type master.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteProviderTypeMaster()
        {
            try
            {
                string jsonString, JsonEncrypt;
                ProviderTypeMaster _ProviderTypeMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    JsonEncrypt = await sr.ReadToEndAsync();
                    jsonString = JsonEncrypt;
                    _ProviderTypeMaster = JsonConvert.DeserializeObject<ProviderTypeMaster>(jsonString.ToString());
                }

                // Deletion goes ahead only when IsReffered reports false. The whole body object is
                // passed to the check, while the delete itself uses just Id and OrgId.
                var isReferred = await _ProviderTypeMatserDB.IsReffered(_ProviderTypeMaster);
                if (!isReferred)
                {
                    Tuple<int, string> res = await _ProviderTypeMatserDB.DeleteProviderTypeMaster(_ProviderTypeMaster.Id, (int)_ProviderTypeMaster.OrgId);

                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(res.Item1)),
                        StatusCode = res.Item1,
                        StatusMessage = res.Item2
                    };
                }


                // Referred records are refused here. Data carries the encoded
                // RecordCannotBeDeleted code while StatusCode is BAD_REQUEST, so the specific
                // reason is found only in Data.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((int)ResponseStatus.RecordCannotBeDeleted)),
                    StatusCode = (int)ResponseStatus.BAD_REQUEST,
                    StatusMessage = "Referral record Cannot be Deleted"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


            // This is reached only after an exception in any step above, including the reference
            // check.
            return new CommonDataOut()
            {
                StatusCode = (int)ResponseStatus.BAD_REQUEST,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
    }
}
