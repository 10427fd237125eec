/*
 * Provides JWT-protected POST actions at api/v1/MediclaimCardManagement/{action} for listing,
 * reading, saving and deleting MediclaimCardManagementBE records. The request body is read in full
 * and deserialized into a MediclaimCardManagementBE. That object is either handed whole to
 * MediclaimCardManagementDB as a filter or record, or used only for its Id and OrgId. The result
 * is wrapped in a CommonDataOut with the data encrypted via EncryptAPIData_unicode. Save (when
 * deactivating) and delete are first vetted through CommonFunction.IsReferedInTransaction against
 * TableEnum.sHealth_tMediclaimCardManagement. Each action catches every exception, logs it with
 * Serilog and returns a StatusCode 0 reply, so callers always receive a CommonDataOut.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Administration.MediclaimCardManagementDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerDefaults.AuthenticationScheme)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    public class MediclaimCardManagementController : ControllerBase
    {

        #region Constructor & Common variables
        /// <summary>
        /// Injected connection options and configuration, stored so each helper can be built when
        /// an action needs it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public MediclaimCardManagementController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }
        /// <summary>
        /// Yields a new MediclaimCardManagementDB per access; nothing is cached, so each action's
        /// database work starts from a fresh object.
        /// </summary>
        MediclaimCardManagementDB MediclaimCardManagementDB
        {
            get
            {
                return new MediclaimCardManagementDB(_strConnectionString);
            }
        }
        /// <summary>
        /// Built anew per access from both the options and the configuration. Only the save and
        /// delete actions call it.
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
        /// GetMediclaimCardManagementList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetMediclaimCardManagementList()
        {
            // Exists before the try so that the post-catch lines can mark it as failed and return
            // it.
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                MediclaimCardManagementBE _MediclaimCardManagement = new MediclaimCardManagementBE();

                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    // Whatever the body contains, including a JSON null, is passed to
                    // GetMediclaimCardManagementList as the filter.
                    _MediclaimCardManagement = JsonConvert.DeserializeObject<MediclaimCardManagementBE>(objJson.ToString());
                }

                var _MediclaimCardManagementList = await MediclaimCardManagementDB.GetMediclaimCardManagementList(_MediclaimCardManagement);

                // The three properties all hinge on whether the list is null. Non-null gives
                // StatusCode 1, "Success" and encrypted data, even for an empty list. Null gives
                // StatusCode 0, "No record found!!!" and null Data.
                _commonDataOut.Data = _MediclaimCardManagementList != null ? JsonConvert.SerializeObject(_MediclaimCardManagementList).EncryptAPIData_unicode() : null; _commonDataOut.StatusCode = _MediclaimCardManagementList != null ? 1 : 0; _commonDataOut.StatusMessage = _MediclaimCardManagementList != null ? "Success" : "No record found!!!";
                return _commonDataOut;
            }
            catch (Exception ex)
            {
                // Logging is the only handling; the method then drops through to the failure
                // status set just below.
                Serilog.Log.Error(ex, ex.Message);
            }
            _commonDataOut.StatusCode = 0; _commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
            return _commonDataOut;
        }

        /// <summary>
        /// GetMediclaimCardManagement
        /// </summary>
        /// <returns></returns>

        [HttpPost]
        public async Task<CommonDataOut> GetMediclaimCardManagement()
        {
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                MediclaimCardManagementBE _MediclaimCardManagement = new MediclaimCardManagementBE();

                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    _MediclaimCardManagement = JsonConvert.DeserializeObject<MediclaimCardManagementBE>(objJson.ToString());
                }

                // The request object only supplies the key values and is replaced by what the DB
                // returns. If the body was empty, the variable is null and reading Id throws,
                // which the catch turns into the generic failure.
                _MediclaimCardManagement = await MediclaimCardManagementDB.GetMediclaimCardManagement(_MediclaimCardManagement.Id, (int)_MediclaimCardManagement.OrgId);

                // A null lookup result yields StatusCode 0 with "No record found!!!"; a found
                // record yields 1 with its encrypted JSON.
                _commonDataOut.Data = _MediclaimCardManagement != null ? JsonConvert.SerializeObject(_MediclaimCardManagement).EncryptAPIData_unicode() : null; _commonDataOut.StatusCode = _MediclaimCardManagement != null ? 1 : 0; _commonDataOut.StatusMessage = _MediclaimCardManagement != null ? "Success" : "No record found!!!";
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
        /// CreateorUpdateMediclaimCardManagement
        /// </summary>
        /// <returns></returns>

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateMediclaimCardManagement()
        {
            CommonDataOut _commonDataOut = new CommonDataOut();

            try
            {
                MediclaimCardManagementBE MediclaimCardManagementBE;
                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();
                    MediclaimCardManagementBE = JsonConvert.DeserializeObject<MediclaimCardManagementBE>(objJson.ToString());
                }

                bool isreference = false;
                // The check applies only when an existing record (Id > 0) is being set obsolete.
                // Id 3 with IsObsolete true and a live reference is refused. Id 3 with IsObsolete
                // false, or Id 0, proceeds to the save without a lookup.
                if (MediclaimCardManagementBE.Id > 0 && MediclaimCardManagementBE.IsObsolete)
                {
                    isreference = await CommonFunction.IsReferedInTransaction(MediclaimCardManagementBE.Id, TableEnum.sHealth_tMediclaimCardManagement, true);
                    if (isreference)
                    {
                        // The refusal code -104 is placed in StatusCode as well as in the
                        // encrypted Data.
                        _commonDataOut.Data = JsonConvert.SerializeObject(-104).EncryptAPIData_unicode(); _commonDataOut.StatusCode = -104; _commonDataOut.StatusMessage = "Record referred cannot be InActive";
                        return _commonDataOut;
                    }
                }

                // The returned pair drives the reply: Item1 becomes StatusCode and is also
                // encrypted into Data, and Item2 becomes StatusMessage. Which codes mean success
                // is decided by MediclaimCardManagementDB.
                var _Response = await MediclaimCardManagementDB.CreateorUpdateMediclaimCardManagement(MediclaimCardManagementBE);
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
        /// DeleteMediclaimCardManagement
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteMediclaimCardManagement()
        {
            try
            {
                string objJson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objJson = await sr.ReadToEndAsync();

                    MediclaimCardManagementBE _MediclaimCardManagement = JsonConvert.DeserializeObject<MediclaimCardManagementBE>(objJson.ToString());

                    // Delete always performs the reference check, even for a record not marked
                    // obsolete.
                    var isreference = await CommonFunction.IsReferedInTransaction(_MediclaimCardManagement.Id, TableEnum.sHealth_tMediclaimCardManagement, true);
                    if (!isreference)
                    {
                        // OrgId is cast to int for the call; an exception from the cast or the DB
                        // is caught below.
                        var result = await MediclaimCardManagementDB.DeleteMediclaimCardManagement(_MediclaimCardManagement.Id, (int)_MediclaimCardManagement.OrgId);
                        return new CommonDataOut { Data = JsonConvert.SerializeObject(result.Item1).EncryptAPIData_unicode(), StatusCode = result.Item1, StatusMessage = result.Item2 };
                    }
                    else
                    {
                        // The returned StatusCode is 0, matching the generic failure reply. Only
                        // the encrypted Data value of -103 and the message identify a refusal
                        // caused by existing references.
                        return new CommonDataOut { Data = JsonConvert.SerializeObject(-103).EncryptAPIData_unicode(), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // A new object is created here because this action keeps no shared result; Data is
            // left unset.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
    }
}
