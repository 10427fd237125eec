/*
 * Exposes POST endpoints that list, fetch, save and delete visit purpose master records, each
 * returning a CommonDataOut envelope. Every action reads the raw request body and deserializes it
 * with Newtonsoft.Json into a WellnessVisitPurposeMaster. It then passes that object, or its Id,
 * to a WellnessVisitPurposeMasterDA and JSON-serializes the result through
 * Common.EncryptAPIData_unicode into Data. Save and delete first check whether the record is
 * referenced elsewhere and return a coded refusal if it is. Any exception is logged through
 * Serilog and becomes a StatusCode 0 failure envelope, not an HTTP error.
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
    /// Each action is reached by its own name, e.g. a POST to
    /// api/v1.0/WellnessVisitPurposeMaster/GetVisitPurposeMaster, and every action requires a
    /// Bearer-authenticated caller.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class WellnessVisitPurposeMasterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public WellnessVisitPurposeMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }
        /// <summary>
        /// Each read of this property builds a new data-access object bound to the injected
        /// connection strings, so nothing is shared between calls.
        /// </summary>
        private WellnessVisitPurposeMasterDA _visitPurposeMasterDA => new WellnessVisitPurposeMasterDA(_strConnectionString);
        /// <summary>
        /// Also built fresh on each access, and used only by the reference check before an obsolete
        /// record is saved.
        /// </summary>
        public CommonFunction CommonFunction
        {
            get
            {
                return new CommonFunction(_strConnectionString, _Configuration);
            }
        }

        /// <summary>
        /// The whole deserialized object goes to the data layer as the argument of the list query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVisitPurposeMasterList()
        {
            try
            {
                var _getWellnessVisitPurposeMasterList = new WellnessVisitPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    // Leaving the using block disposes the reader and with it the request body, so
                    // the body is read once per request.
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _getWellnessVisitPurposeMasterList = JsonConvert.DeserializeObject<WellnessVisitPurposeMaster>(requestBody.ToString());
                }

                var visitReasonMasterList = await _visitPurposeMasterDA.GetVisitPurposeMasterList(_getWellnessVisitPurposeMasterList);
                // Only a null result counts as "No record found!!!", with StatusCode 0 and null
                // Data. The check does not look inside the result, so any non-null value is
                // reported as StatusCode 1 "Success".
                return new CommonDataOut { Data = visitReasonMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(visitReasonMasterList)) : null, StatusCode = visitReasonMasterList != null ? 1 : 0, StatusMessage = visitReasonMasterList != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                // The caller never sees the exception text; control falls through to the generic
                // failure envelope below.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetVisitPurposeMaster()
        {
            try
            {
                var _WellnessVisitPurposeMaster = new WellnessVisitPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _WellnessVisitPurposeMaster = JsonConvert.DeserializeObject<WellnessVisitPurposeMaster>(requestBody.ToString());
                }
                // If the body deserializes to null, reading Id throws, and the catch returns the
                // generic failure envelope.
                var visitReasonMaster = await _visitPurposeMasterDA.GetVisitPurposeMaster(_WellnessVisitPurposeMaster.Id);
                return new CommonDataOut { Data = visitReasonMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(visitReasonMaster)) : null, StatusCode = visitReasonMaster != null ? 1 : 0, StatusMessage = visitReasonMaster != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateOrUpdateVisitPurposeMaster()
        {

            try
            {
                var _WellnessVisitPurposeMaster = new WellnessVisitPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _WellnessVisitPurposeMaster = JsonConvert.DeserializeObject<WellnessVisitPurposeMaster>(requestBody.ToString());
                }

                bool ReferedExists = false;
                // The reference check runs only when Id is greater than zero and IsObsolete is
                // set. Id 0, or IsObsolete false, goes straight to the save.
                if (_WellnessVisitPurposeMaster.Id > 0 && _WellnessVisitPurposeMaster.IsObsolete)
                {
                    bool result = await CommonFunction.IsReferedInTransaction(_WellnessVisitPurposeMaster.Id, TableEnum.sWellness_tWellnessVisitPurposeMaster, true);

                    ReferedExists = result;
                    if (ReferedExists)
                    {
                        // Example: Id 5 with IsObsolete true that is still referenced returns
                        // StatusCode -104 with the encrypted -104 as Data, and the data layer's
                        // save is never called.
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)), StatusCode = -104, StatusMessage = "Referred Record Cannot be InActive" };

                    }
                }
                // The tuple from the data layer supplies the status code (Item1, also encrypted
                // into Data) and the message (Item2) unchanged.
                var result1 = await _visitPurposeMasterDA.CreateorUpdateVisitPurposeMaster(_WellnessVisitPurposeMaster);
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result1.Item1)), StatusCode = result1.Item1, StatusMessage = result1.Item2 };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteVisitPurposeMaster()
        {

            try
            {
                var _WellnessVisitPurposeMaster = new WellnessVisitPurposeMaster();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    requestBody = content;
                    _WellnessVisitPurposeMaster = JsonConvert.DeserializeObject<WellnessVisitPurposeMaster>(requestBody.ToString());
                }

                // The delete path checks references through the data layer itself, not through
                // CommonFunction, and does so whatever the Id or IsObsolete values are.
                bool isRefered = await _visitPurposeMasterDA.IsReffered(_WellnessVisitPurposeMaster);
                if (!isRefered)
                {
                    var result = await _visitPurposeMasterDA.DeleteVisitPurposeMaster(_WellnessVisitPurposeMaster.Id);
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)), StatusCode = result.Item1, StatusMessage = result.Item2 };
                }
                // A referenced record gets StatusCode 0, the same as a failure. The -103 code
                // appears only in the encrypted Data, so the two cases differ only in Data and
                // StatusMessage.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
    }
}
