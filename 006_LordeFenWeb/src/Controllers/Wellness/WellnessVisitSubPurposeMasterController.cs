/*
 * Serves sub-purpose master data over POST: listing and fetching sub-purpose records, two dropdown
 * lookups, saving and deleting, all wrapped in CommonDataOut. Each action reads the raw request
 * body once and deserializes it with Newtonsoft.Json. It then calls a freshly built
 * WellnessVisitSubPurposeMasterDA and puts the JSON of the result through
 * Common.EncryptAPIData_unicode into Data. Saving an obsolete record and deleting any record both
 * pass through a reference check that returns early with a fixed code. Exceptions are logged via
 * Serilog and reported as a StatusCode 0 envelope, never rethrown to the client.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// Uses the same route shape as the purpose controller, e.g.
    /// api/v1.0/WellnessVisitSubPurposeMaster/GetWellnessVisitPurposeDropdown, behind Bearer
    /// authentication.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class WellnessVisitSubPurposeMasterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public WellnessVisitSubPurposeMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        /// <summary>
        /// Each property read creates a new data-access instance, so nothing is cached between
        /// actions or between calls within one action.
        /// </summary>
        private WellnessVisitSubPurposeMasterDA _visitSubPurposeMasterDA => new WellnessVisitSubPurposeMasterDA(_strConnectionString);
        /// <summary>
        /// Built on each access from the same connection strings and configuration; only the save
        /// action's reference check uses it.
        /// </summary>
        public CommonFunction CommonFunction
        {
            get
            {
                return new CommonFunction(_strConnectionString, _Configuration);
            }
        }

        /// <summary>
        /// The deserialized WellnessVisitSubPurposeMaster is the argument of the list query. A body
        /// that deserializes to null is passed on as null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVisitSubPurposeMasterList()
        {
            try
            {
                var _getWellnessVisitReasonMasterList = new WellnessVisitSubPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _getWellnessVisitReasonMasterList = JsonConvert.DeserializeObject<WellnessVisitSubPurposeMaster>(requestBody.ToString());
                }
                var visitReasonMasterList = await _visitSubPurposeMasterDA.GetVisitSubPurposeMasterList(_getWellnessVisitReasonMasterList);
                // A null result from the data layer gives StatusCode 0, null Data and "No record
                // found!!!". Any other value, whatever it contains, is encrypted and reported as
                // StatusCode 1 "Success".
                return new CommonDataOut { Data = visitReasonMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(visitReasonMasterList)) : null, StatusCode = visitReasonMasterList != null ? 1 : 0, StatusMessage = visitReasonMasterList != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Reads the sub-purpose entity from the body but asks the data layer for the purpose
        /// dropdown, so its request shape matches the other sub-purpose actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessVisitPurposeDropdown()
        {
            try
            {
                var _getWellnessVisitSubPurposeMasterList = new WellnessVisitSubPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _getWellnessVisitSubPurposeMasterList = JsonConvert.DeserializeObject<WellnessVisitSubPurposeMaster>(requestBody.ToString());
                }
                var VisitPurposeMasterList = await _visitSubPurposeMasterDA.GetWellnessVisitPurposeDropdown(_getWellnessVisitSubPurposeMasterList);
                return new CommonDataOut { Data = VisitPurposeMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(VisitPurposeMasterList)) : null, StatusCode = VisitPurposeMasterList != null ? 1 : 0, StatusMessage = VisitPurposeMasterList != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Follows the purpose dropdown action step for step and differs only in which data-layer
        /// method it calls.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessVisitSubPurposeDropdown()
        {
            try
            {
                var _getWellnessVisitSubPurposeMasterList = new WellnessVisitSubPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _getWellnessVisitSubPurposeMasterList = JsonConvert.DeserializeObject<WellnessVisitSubPurposeMaster>(requestBody.ToString());
                }
                var VisitPurposeMasterList = await _visitSubPurposeMasterDA.GetWellnessVisitSubPurposeDropdown(_getWellnessVisitSubPurposeMasterList);
                return new CommonDataOut { Data = VisitPurposeMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(VisitPurposeMasterList)) : null, StatusCode = VisitPurposeMasterList != null ? 1 : 0, StatusMessage = VisitPurposeMasterList != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetVisitSubPurposeMaster()
        {
            try
            {
                // This action deserializes the body as a WellnessVisitPurposeMaster, not the
                // sub-purpose type, and uses only its Id. Under Newtonsoft's default settings,
                // JSON properties with no matching member are ignored, so a sub-purpose payload
                // still supplies Id.
                var _getWellnessVisitReasonMaster = new WellnessVisitPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _getWellnessVisitReasonMaster = JsonConvert.DeserializeObject<WellnessVisitPurposeMaster>(requestBody.ToString());
                }
                // A body of null deserializes to null, and reading Id then throws, which ends in
                // the generic failure envelope.
                var visitReasonMaster = await _visitSubPurposeMasterDA.GetVisitSubPurposeMaster(_getWellnessVisitReasonMaster.Id);
                return new CommonDataOut { Data = visitReasonMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(visitReasonMaster)) : null, StatusCode = visitReasonMaster != null ? 1 : 0, StatusMessage = visitReasonMaster != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateOrUpdateVisitSubPurposeMaster()
        {
            try
            {
                var _WellnessVisitSubPurposeMaster = new WellnessVisitSubPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _WellnessVisitSubPurposeMaster = JsonConvert.DeserializeObject<WellnessVisitSubPurposeMaster>(requestBody.ToString());
                }

                bool ReferedExists = false;
                // Only a positive Id marked obsolete triggers the reference check. Saves with Id 0
                // or IsObsolete false skip it.
                if (_WellnessVisitSubPurposeMaster.Id > 0 && _WellnessVisitSubPurposeMaster.IsObsolete)
                {
                    // Passes the sub-purpose table entry to the shared reference check; the
                    // purpose controller passes its own table entry to the same call.
                    bool result = await CommonFunction.IsReferedInTransaction(_WellnessVisitSubPurposeMaster.Id, TableEnum.WellnessVisitSubPurposeMaster, true);

                    ReferedExists = result;
                    if (ReferedExists)
                    {
                        // When the record is obsolete and still referenced, -104 goes into both
                        // StatusCode and the encrypted Data, and the save below is skipped.
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)), StatusCode = -104, StatusMessage = "Referred Record Cannot be InActive" };

                    }
                }
                // Item1 of the returned tuple becomes both StatusCode and the encrypted Data, and
                // Item2 becomes StatusMessage.
                var result1 = await _visitSubPurposeMasterDA.CreateorUpdateVisitSubPurposeMaster(_WellnessVisitSubPurposeMaster);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result1.Item1)), StatusCode = result1.Item1, StatusMessage = result1.Item2 };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteVisitSubPurposeMaster()
        {

            try
            {
                var _wellnessVisitSubPurposeMaster = new WellnessVisitSubPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _wellnessVisitSubPurposeMaster = JsonConvert.DeserializeObject<WellnessVisitSubPurposeMaster>(requestBody.ToString());
                }

                // The delete check goes through the data layer, not CommonFunction, and applies to
                // every delete request whatever IsObsolete holds.
                bool isRefered = await _visitSubPurposeMasterDA.IsReffered(_wellnessVisitSubPurposeMaster);
                if (!isRefered)
                {
                    var result = await _visitSubPurposeMasterDA.DeleteVisitSubPurposeMaster(_wellnessVisitSubPurposeMaster.Id);
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)), StatusCode = result.Item1, StatusMessage = result.Item2 };
                }
                // A referenced record returns StatusCode 0, the same code as a failure, with -103
                // only inside the encrypted Data. Callers can tell the two cases apart only by
                // Data or StatusMessage.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after a caught exception, and Data is left unset.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

    }
}
