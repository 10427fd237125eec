/*
 * Bearer-authenticated POST endpoints serve the unfit-listing screens: two fixed dropdowns, a
 * round dropdown filtered by a main type, an examination search and a bulk "mark as fit" save. The
 * constructor chooses a per-organisation connection string. Each action creates its data object
 * from that string, calls it and wraps the outcome in a CommonDataOut whose Data holds encrypted
 * JSON. Status 1 means data or success, 0 means nothing found or failure, and -1 is used by
 * SetBulkFit when the save reports something other than 1. Exceptions are logged and turned into
 * status 0 with "Please try again".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class UnfitListingController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IConfiguration _Configuration;
        public UnfitListingController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration Configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = Configuration;
            // The organisation comes from the session profile when one exists, otherwise from the
            // "OrgId" request header; with no profile, a missing or non-numeric header makes
            // Int32.Parse throw, so the controller cannot be constructed.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// A new UnfitListingDB is created on each access, all of them sharing the organisation
        /// connection string chosen in the constructor.
        /// </summary>
        public UnfitListingDB unfitListingService => new UnfitListingDB(strConnectionString);

        #region UnfitListing-------------~
        [HttpPost]
        public async Task<CommonDataOut> GetFitnessStatusDropDownList()
        {
            try
            {
                // A non-empty list gives status 1 with the list encrypted into Data, while an
                // empty list gives status 0, "No record found!!!" and null Data; a null list would
                // throw on Count and end in the catch.
                List<DDlRoundDropDownList> list = await unfitListingService.GetFitnessStatusDropDownList();
                return new CommonDataOut
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetUnfitTypeDropDownList()
        {
            try
            {
                // This uses the same list-to-status mapping as the fitness status dropdown above.
                List<DDlRoundDropDownList> list = await unfitListingService.GetUnfitTypeDropDownList();
                return new CommonDataOut
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetRoundDropDownList()
        {
            try
            {
                Examination examinationBE;
                string body;
                using (StreamReader sr = new(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    // The body is parsed directly as an Examination, and only its MainTypeId is
                    // used; a body of "null" leaves examinationBE null, and the member access
                    // below then lands in the catch.
                    examinationBE = JsonConvert.DeserializeObject<Examination>(body);
                }
                
                List<DDlRoundDropDownList> list = await unfitListingService.GetRoundDropDownList(examinationBE.MainTypeId);
                return new CommonDataOut
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion UnfitListing-------------~

        #region UnfitNotification
        [HttpPost]
        public async Task<CommonDataOut?> GetSearchList()
        {
            try
            {
                Examination examinationBE;
                string body;
                using (StreamReader sr = new(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    examinationBE = JsonConvert.DeserializeObject<Examination>(body);
                    // Whatever LocationId the client sent is replaced with the session user's
                    // location, so the search is limited to that location.
                    examinationBE.LocationId = SecuritySession.UserProfile.LocationId;
                }

                ExaminationDB examination = new(strConnectionString, appSettingsProperties);
                // The search is run through ExaminationDB, not UnfitListingDB, and needs the app
                // settings as well as the connection string.
                List<Examination> list = await examination.GetUnfitlistingExaminationSearchList(examinationBE);
                return new CommonDataOut
                {
                    Data = list != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list != null ? 1 : 0,
                    StatusMessage = list != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut?> SetBulkFit()
        {
            CommonDataOut commonDataOut = new();
            List<long> examinationIds = new();
            try
            {
                using (StreamReader sr = new(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    // The body is expected to be a JSON array of examination ids, for example
                    // [101, 102].
                    examinationIds = JsonConvert.DeserializeObject<List<long>>(body);
                }

                // An empty array skips the save and falls through to the generic status 0 reply at
                // the end of the method.
                if (examinationIds.Count > 0)
                {
                    object result = await unfitListingService.SaveBulkAsFit(examinationIds);
                    // The save result is accepted only when its text parses as the integer 1: a
                    // result of "1" gives status 1 with Result "1" in the payload, while "0", "2"
                    // or non-numeric text goes to the error branch.
                    if (int.TryParse(result?.ToString(), out int mode) && mode == 1)
                    {
                        Dictionary<string, string> dictionary = new()
                        {
                            { "Result", result.ToString() },
                            { "StatusMessage", "Saved Successfully." }
                        };
                        commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dictionary));
                        commonDataOut.StatusCode = mode;
                        commonDataOut.StatusMessage = "Success";
                    }
                    else
                    {
                        Dictionary<string, string> dictionary = new()
                        {
                            { "Result", "-1" },
                            { "StatusMessage", "Something went Wrong!." }
                        };
                        commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dictionary));
                        // Failures report -1 both on the envelope and inside the encrypted
                        // payload, and the raw result is written to the log.
                        commonDataOut.StatusCode = -1;
                        commonDataOut.StatusMessage = "Error";
                        Log.Error(result.ToString());
                    }
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This is reached both after an exception and when the id list is empty, and the
            // client cannot tell these two cases apart.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion UnfitNotification
    }
}
