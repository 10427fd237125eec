/*
 * Serves versioned POST endpoints for wellness activity tasks: add or update, list, fetch by id,
 * delete and a dropdown list. Every action except the dropdown reads the request body as JSON into
 * a WellnessActivityTaskMaster. Each action calls a WellnessActivityTaskMasterDA, which is built
 * fresh from the connection strings, the host environment and the configuration. The result is
 * returned in a CommonDataOut whose Data is serialized and passed through
 * Common.EncryptAPIData_unicode. Deletion is allowed only after a referral check, and exceptions
 * are logged through Serilog and reported as status 0 with a generic message.
 */
using Asp.Versioning;
using ITfoxtec.Identity.Saml2.Schemas.Metadata;
using ITfoxtec.Identity.Saml2.Util;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Newtonsoft.Json;
using Serilog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// Every action is an HTTP POST behind bearer authentication, and the route ends with the
    /// action name after a versioned path segment.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class WellnessActivityTaskController : ControllerBase
    {
        /// <summary>
        /// These are injected once per controller instance; the connection strings, host
        /// environment and configuration are handed to each new data-access object.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        public WellnessActivityTaskController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration,IOptions<AppSettings>appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }

        /// <summary>
        /// Each access builds a new WellnessActivityTaskMasterDA, so the calls in one action each
        /// get a separate instance.
        /// </summary>
        public WellnessActivityTaskMasterDA _wellnessActivityTaskMaster { get { return new WellnessActivityTaskMasterDA(_strConnectionString, _webHostEnvironment, _configuration); } }

        /// <summary>
        /// To Add or Update Wellness Activity
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateActivityTask()
        {

            // The id is declared outside the try, but it is read only inside it; the catch path
            // does not report it.
            long id = 0;
            try
            {
                WellnessActivityTaskMaster _wellnessActivityTask = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _wellnessActivityTask = JsonConvert.DeserializeObject<WellnessActivityTaskMaster>(data);
                }

                // The stored id becomes the encrypted payload, e.g. 57 is sent as "57". Whether
                // the id is positive selects the status code and the message text.
                id = await _wellnessActivityTaskMaster.AddOrUpdateActivityTask(_wellnessActivityTask);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = id > 0 ? 1 : 0,
                    StatusMessage = id > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The failure reply here says "Please try again", where the other actions in this
            // class use the administrator message, and Data stays unset.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        /// <summary>
        /// To Get Wellness Activity Task List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessActivityTaskMasterList()
        {
            try
            {
                WellnessActivityTaskMaster WellnessActivityTaskMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    WellnessActivityTaskMaster = JsonConvert.DeserializeObject<WellnessActivityTaskMaster>(data.ToString());
                }

                // Only a null list counts as "No record found!!!"; an empty list comes back as
                // Success.
                var wellnessActivityTaskList = await _wellnessActivityTaskMaster.GetWellnessActivityTaskMasterList(WellnessActivityTaskMaster);

                return new CommonDataOut
                {
                    Data = wellnessActivityTaskList != null
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(wellnessActivityTaskList))
                        : null,
                    StatusCode = wellnessActivityTaskList != null ? 1 : 0,
                    StatusMessage = wellnessActivityTaskList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Parsing errors and data-access errors both end here and lead to the generic
                // failure below.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// To Get Wellness Activity Task list by Id
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessActivityTaskMasterById()
        {
            try
            {
                WellnessActivityTaskMaster WellnessActivityTaskMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    WellnessActivityTaskMaster = JsonConvert.DeserializeObject<WellnessActivityTaskMaster>(data.ToString());
                }
                // Only Id is taken from the body, and the variable is then replaced by the
                // looked-up record, with null meaning not found.
                WellnessActivityTaskMaster = await _wellnessActivityTaskMaster.GetWellnessActivityTaskMasterById(WellnessActivityTaskMaster.Id);


                return new CommonDataOut
                {
                    Data = WellnessActivityTaskMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(WellnessActivityTaskMaster)) : null,
                    StatusCode = WellnessActivityTaskMaster != null ? 1 : 0,
                    StatusMessage = WellnessActivityTaskMaster != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// To Delete Wellness Activity Task List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteWellnessActivityTaskMaster()
        {
            try
            {
                WellnessActivityTaskMaster _wellnessActivityTask;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _wellnessActivityTask = JsonConvert.DeserializeObject<WellnessActivityTaskMaster>(data.ToString());
                }

                // The whole deserialized task is passed to the referral check, while the delete
                // that follows uses only its Id.
                var IsReffered = await _wellnessActivityTaskMaster.IsReffered(_wellnessActivityTask);
                if (!IsReffered)
                {
                    var result = await _wellnessActivityTaskMaster.DeleteWellnessActivityTaskMaster(_wellnessActivityTask.Id);
                    // The DA tuple sets the reply: Item1 is both the StatusCode and the Data
                    // payload, and Item2 is the message.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)),
                        StatusCode = result.Item1,
                        StatusMessage = result.Item2
                    };
                }
                else
                {
                    // A referenced task is kept, with Data set to -103 and StatusCode set to 0, so
                    // a client tells this apart from a failure by Data or the message.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// To Get Dropdown list of Task
        /// </summary>
        /// <returns></returns>

        [HttpPost]       
        public async Task<CommonDataOut> GetWellnessActivityDropdownList()
        {
            try
            {
                // This action does not read the request body and calls the data-access method with
                // no arguments.
                var lstWellnessAct = await _wellnessActivityTaskMaster.GetWellnessActivityDropdownList();

                // As with the other lists, only null reports "No record found!!!", and an empty
                // list is encrypted and returned as Success.
                return new CommonDataOut
                {
                    Data = lstWellnessAct != null
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstWellnessAct))
                        : null,
                    StatusCode = lstWellnessAct != null ? 1 : 0,
                    StatusMessage = lstWellnessAct != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This is reached only after an exception from the data-access call or from
            // serialization has been logged.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
    }
}
