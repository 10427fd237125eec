/*
 * Serves versioned POST endpoints for wellness activity master records: a category dropdown,
 * create or update, list, single fetch, delete and assigned activities. Most actions read the raw
 * request body to a string, deserialize it with Newtonsoft.Json and call a
 * WellnessActivityMasterDA that is built fresh from the injected connection strings. The result is
 * serialized, passed through Common.EncryptAPIData_unicode into the Data field of a CommonDataOut,
 * and given a status code and message. Create or update and delete first ask whether the record is
 * referenced elsewhere, and they refuse the change when it is. Exceptions are logged with Serilog
 * and returned as a failure status instead of being rethrown.
 */
using Asp.Versioning;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Newtonsoft.Json;
using Serilog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Auth;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// Every action is an HTTP POST, reads included, and needs a bearer token; the route puts the
    /// API version in the path and ends with the action name.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class WellnessActivityMasterController : ControllerBase
    {
        /// <summary>
        /// Kept only so that the data-access object and the helper object below can be built on
        /// each call.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public WellnessActivityMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        /// <summary>
        /// Each access returns a new WellnessActivityMasterDA, so every call in this class works on
        /// its own instance and no DA state carries over between calls.
        /// </summary>
        private WellnessActivityMasterDA WellnessActivityMasterDA
        {
            get { return new WellnessActivityMasterDA(_strConnectionString); }
        }

        /// <summary>
        /// Also rebuilt on every access, from both the connection strings and the configuration; in
        /// this class it is used only for the referral check.
        /// </summary>
        public CommonFunction CommonFunction { get { return new CommonFunction(_strConnectionString,_Configuration); } }

        [HttpPost]
        public async Task<CommonDataOut> LoadActivityCategoryMasterListDropDown()
        {
            try
            {

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    var inputParam = JsonConvert.DeserializeObject<Auditory>(data.ToString());
                }
                var ActivityCategoryDropDownList = await WellnessActivityMasterDA.GetActivityCategoryMasterList();
                // The status depends on Count, so an empty list gives StatusCode 0 and "No record
                // found!!!" while Data still holds the serialized empty list; a null list throws
                // here and ends in the catch.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ActivityCategoryDropDownList)),
                    StatusCode = ActivityCategoryDropDownList.Count > 0 ? 1 : 0,
                    StatusMessage = ActivityCategoryDropDownList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This is reached only after an exception has been logged, and Data is left unset.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// To Add or Update Wellness Activity
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateOrUpdateActivityMaster()
        {
            try
            {
                WellnessActivityMaster WellnessActivityMaster = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    WellnessActivityMaster = JsonConvert.DeserializeObject<WellnessActivityMaster>(data.ToString());
                }


                bool IsReferal = false;

                // The referral check runs only when an existing record (ActivityId > 0) is being
                // marked obsolete; for example, ActivityId 12 with IsObsolete true is checked,
                // while ActivityId 0 goes straight to the save.
                if (WellnessActivityMaster.ActivityId > 0 && WellnessActivityMaster.IsObsolete)
                {
                    IsReferal = await CommonFunction.IsReferedInTransaction(WellnessActivityMaster.ActivityId, TableEnum.WellnessActivityMaster, true);

                    if (IsReferal)
                    {
                        // A referenced record is not saved, and -104 is returned as both the Data
                        // payload and the StatusCode.
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                            StatusCode = -104,
                            StatusMessage = "Referred Record Cannot be InActive"
                        };
                    }
                }


                // Item1 becomes both the StatusCode and the Data payload, and Item2 becomes the
                // message, so the data-access layer decides which codes and texts the client sees.
                Tuple<int, string> RetVal = await WellnessActivityMasterDA.CreateorUpdateActivityMaster(WellnessActivityMaster);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RetVal.Item1)),
                    StatusCode = RetVal.Item1,
                    StatusMessage = RetVal.Item2
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Any exception during parsing, the referral check or the save ends here, with Data
            // unset.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }



        /// <summary>
        /// To Get Wellness Activity List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetActivityMasterList()
        {
            try
            {
                WellnessActivityMaster WellnessActivityMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    WellnessActivityMaster = JsonConvert.DeserializeObject<WellnessActivityMaster>(data.ToString());
                }

                // Only a null result counts as "No record found!!!"; an empty list is reported as
                // Success with an empty serialized array.
                var WellnessActivityMasterList = await WellnessActivityMasterDA.GetActivityMasterList(WellnessActivityMaster);

                return new CommonDataOut
                {
                    Data = WellnessActivityMasterList != null
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(WellnessActivityMasterList))
                        : null,
                    StatusCode = WellnessActivityMasterList != null ? 1 : 0,
                    StatusMessage = WellnessActivityMasterList != null ? "Success" : "No record found!!!"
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
        /// To Edit Wellness Activity
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetActivityMaster()
        {
            try
            {
                WellnessActivityMaster WellnessActivityMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    WellnessActivityMaster = JsonConvert.DeserializeObject<WellnessActivityMaster>(data.ToString());
                }
                // Only ActivityId is read from the body, and the variable is then replaced by the
                // fetched record, where null means not found.
                WellnessActivityMaster = await WellnessActivityMasterDA.GetActivityMaster(WellnessActivityMaster.ActivityId);


                return new CommonDataOut
                {
                    Data = WellnessActivityMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(WellnessActivityMaster)) : null,
                    StatusCode = WellnessActivityMaster != null ? 1 : 0,
                    StatusMessage = WellnessActivityMaster != null ? "Success" : "No record found!!!"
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


       
        [HttpPost]
        public async Task<CommonDataOut> DeleteActivityMaster()
        {
            try
            {
                WellnessActivityMaster WellnessActivityMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    WellnessActivityMaster = JsonConvert.DeserializeObject<WellnessActivityMaster>(data.ToString());
                }

                // The referral check receives the whole deserialized object, but the delete below
                // uses only its ActivityId.
                var IsReffered = await WellnessActivityMasterDA.IsReffered(WellnessActivityMaster);
                if (!IsReffered)
                {
                    var result = await WellnessActivityMasterDA.DeleteActivityMaster(WellnessActivityMaster.ActivityId);
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)),
                        StatusCode = result.Item1,
                        StatusMessage = result.Item2
                    };
                }
                else
                {
                    // For a referenced record, Data carries -103 while StatusCode is 0, so a
                    // client has to read Data or the message to tell this case apart from a
                    // general failure.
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

        [HttpPost]
        public async Task<CommonDataOut> GetAssignedActivityList()
        {
            // The output is created before the try so that the catch can fill it in; unlike the
            // other actions, failures here report -101 and a null or empty list reports -103.
            CommonDataOut output = new();
            try
            {
                ActivityDetailIn parameters;
                using (StreamReader reader = new(Request.Body))
                {
                    var data = await reader.ReadToEndAsync();
                    parameters = JsonConvert.DeserializeObject<ActivityDetailIn>(data.ToString());
                }
                var activityList = await WellnessActivityMasterDA.GetAssignedActivityList(parameters);
                if (activityList == null || activityList.Count == 0)
                {
                    output.StatusCode = -103;
                    output.StatusMessage = "No record found";
                    output.Data = null;
                    return output;
                }
                output.StatusCode = 1;
                output.StatusMessage = "Success";
                // Data is encrypted only on success; the empty and error paths leave it null.
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(activityList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                output.StatusCode = -101;
                output.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return output;
        }
    }
}
