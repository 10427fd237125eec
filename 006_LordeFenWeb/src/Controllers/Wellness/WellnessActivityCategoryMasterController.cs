/*
 * Provides Bearer-protected POST endpoints to list, fetch, save and delete wellness activity
 * category records through WellnessActivityCategoryMasterDA. Each action deserializes the request
 * body into a WellnessActivityCategoryMaster and uses it as search criteria, as a carrier for the
 * Id, or as the record to save. The reply is a CommonDataOut whose Data is passed through
 * Common.EncryptAPIData_unicode. Saving and deleting first ask IsReffered whether the record is
 * still referenced, and a referenced record cannot be marked obsolete or deleted. Errors are
 * logged and answered with StatusCode 0 and a request-failure message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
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
using Serilog;

namespace LordeFen.Web.Controllers.Wellness
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class WellnessActivityCategoryMasterController : ControllerBase
    {
        /// <summary>
        /// Only connection strings and configuration are injected: the data-access object is built
        /// from the connection strings alone, and CommonFunction from both.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public WellnessActivityCategoryMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }
        /// <summary>
        /// Private and rebuilt on each access, so every call below works against a new
        /// WellnessActivityCategoryMasterDA.
        /// </summary>
        private WellnessActivityCategoryMasterDA WellnessActivityCategoryMasterDA
        {
            get { return new WellnessActivityCategoryMasterDA(_strConnectionString); }
        }
        public CommonFunction CommonFunction
        {
            get { return new CommonFunction(_strConnectionString, _Configuration); }
        }


        [HttpPost]
        public async Task<CommonDataOut> GetActivityCategoryMasterList()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster searchInput = JsonConvert.DeserializeObject<Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster>(data.ToString());
                // The body serves as search criteria. Only a null result gives StatusCode 0; an
                // empty list still counts as a success with StatusCode 1.
                List<Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster> lstSearchResults = await WellnessActivityCategoryMasterDA.GetActivityCategoryMasterList(searchInput);
                oCommonDataOut = new CommonDataOut
                {
                    Data = lstSearchResults != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstSearchResults)) : null,

                    StatusCode = lstSearchResults != null ? 1 : 0,
                    StatusMessage = lstSearchResults != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return oCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetActivityCategoryMaster()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster WellnessActivityCategoryMaster = JsonConvert.DeserializeObject<Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster>(data.ToString());
                // Only the Id of the posted object is used, because the variable is then replaced
                // by the fetched record, and a null fetch gives StatusCode 0 with "No record
                // found!!!"; a body that deserializes to null makes the Id access throw, which
                // ends in the catch.
                WellnessActivityCategoryMaster = await WellnessActivityCategoryMasterDA.GetActivityCategoryMaster(WellnessActivityCategoryMaster.Id);
                oCommonDataOut = new CommonDataOut
                {
                    Data = WellnessActivityCategoryMaster != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(WellnessActivityCategoryMaster)) : null,

                    StatusCode = WellnessActivityCategoryMaster != null ? 1 : 0,
                    StatusMessage = WellnessActivityCategoryMaster != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return oCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateOrUpdateActivityCategoryMaster()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster WellnessActivityCategoryMaster = JsonConvert.DeserializeObject<Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster>(data.ToString());


                bool IsInactivateFuture = false;

                // The reference check applies only when an existing record (Id above zero) is
                // being marked obsolete; new records, and updates that do not set IsObsolete to
                // true, go straight to the save.
                if (WellnessActivityCategoryMaster.Id > 0 && WellnessActivityCategoryMaster.IsObsolete == true)
                {
                    if (await WellnessActivityCategoryMasterDA.IsReffered(WellnessActivityCategoryMaster))
                    {
                        IsInactivateFuture = true;
                    }
                    if (IsInactivateFuture == true)
                    {
                        // A referenced record is refused before any save, with -104 returned both
                        // as StatusCode and serialized inside Data.
                        return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)), StatusCode = -104, StatusMessage = "Referred Record Cannot be InActive" };
                    }
                }

                // The save returns a pair: the first item becomes both StatusCode and the Data
                // payload, and the second is the message, so the status codes here come from the
                // data layer rather than from this controller.
                var RetValue = await WellnessActivityCategoryMasterDA.CreateorUpdateActivityCategoryMaster(WellnessActivityCategoryMaster);

                oCommonDataOut = new CommonDataOut
                {

                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RetValue.Item1)),
                    StatusCode = RetValue.Item1,
                    StatusMessage = RetValue.Item2,
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return oCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteActivityCategoryMaster()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster WellnessActivityCategoryMaster = JsonConvert.DeserializeObject<Core.Business.WellnessBE.ProgramBE.WellnessActivityCategoryMaster>(data.ToString());
                // Delete checks references on every request, not only for obsolete records. Only
                // an unreferenced record reaches DeleteActivityCategoryMaster, whose result pair
                // is mapped as in the save action, while a referenced one returns StatusCode 0
                // with -103 serialized in Data.
                var IsReffered = await WellnessActivityCategoryMasterDA.IsReffered(WellnessActivityCategoryMaster);
                if (IsReffered == false)
                {
                    var RetValue = await WellnessActivityCategoryMasterDA.DeleteActivityCategoryMaster(WellnessActivityCategoryMaster.Id);
                    return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RetValue.Item1)), StatusCode = RetValue.Item1, StatusMessage = RetValue.Item2 };
                }
                else
                    oCommonDataOut = new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return oCommonDataOut;
        }
    }
}
