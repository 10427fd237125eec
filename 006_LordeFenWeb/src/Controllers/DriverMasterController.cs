/*
 * Offers list, fetch, save and delete operations on driver master records as versioned POST
 * actions for Bearer-authenticated callers. Each action reads the raw request body as JSON into a
 * DriverMaster and calls a new DriverMasterDB built from the injected connection strings; saves
 * also use CommonFunction. The outcome is wrapped in a CommonDataOut whose Data is the JSON result
 * passed through Common.EncryptAPIData_unicode. Exceptions inside an action are logged and
 * answered with StatusCode 0 and a generic failure message instead of being rethrown.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.DriverBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.DriverDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using LordeFen.Core.Framework.DatabaseBE;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// These attributes apply to every action, and the route ends in the action name, so each
    /// method below is its own POST endpoint.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class DriverMasterController : ControllerBase
    {
        /// <summary>
        /// Used to build DriverMasterDB and CommonFunction on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public DriverMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        #region Database Properties
        /// <summary>
        /// Each access builds a new instance, so calls within one request share no state through
        /// these properties.
        /// </summary>
        private DriverMasterDB DriverMasterDB { get { return new DriverMasterDB(_strConnectionString); } }
        public CommonFunction CommonFunction { get { return new CommonFunction(_strConnectionString, _Configuration); } }
        #endregion

        #region DriverMaster

        /// <summary>
        /// GetDriverMasterList
        /// </summary>
        /// <returns>CommonDataOut containing status,message & result</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDriverMasterList()
        {
            try
            {
                DriverMaster DriverMaster;
                // The whole body is read as text and deserialized with Json.NET. An empty body
                // yields a null DriverMaster, which is passed on as is.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    DriverMaster = JsonConvert.DeserializeObject<DriverMaster>(body.ToString());
                }

                List<DriverMaster> listData = await DriverMasterDB.GetDriverMasterList(DriverMaster);

                // A null list means no record and returns StatusCode 0 with no Data; an empty list
                // still counts as success.
                return new CommonDataOut
                {
                    Data = (listData != null) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(listData)) : null,
                    StatusCode = (listData != null) ? 1 : 0,
                    StatusMessage = (listData != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };

        }

        /// <summary>
        /// GetDriverMaster
        /// </summary>
        /// <returns>CommonDataOut containing status,message & result</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDriverMaster()
        {
            try
            {
                DriverMaster DriverMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    DriverMaster = JsonConvert.DeserializeObject<DriverMaster>(body.ToString());
                }

                // Only Id and OrgId from the body are used, each cast to int, and the fetched
                // object replaces the parsed one. A null body throws here, which ends in the
                // generic failure response.
                DriverMaster = await DriverMasterDB.GetDriverMaster((int)DriverMaster.Id, (int)DriverMaster.OrgId);

                return new CommonDataOut
                {
                    Data = (DriverMaster != null) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DriverMaster)) : null,
                    StatusCode = (DriverMaster != null) ? 1 : 0,
                    StatusMessage = (DriverMaster != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// CreateorUpdateDriverMaster
        /// </summary>
        /// <returns>CommonDataOut containing status,message & result</returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateDriverMaster()
        {
            try
            {
                DriverMaster DriverMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    DriverMaster = JsonConvert.DeserializeObject<DriverMaster>(body.ToString());
                }

                bool isReferedInTransaction = false;
                // The reference check runs only when an existing record (Id above 0) is being
                // marked obsolete; new records and updates that stay active skip it.
                if (DriverMaster.Id > 0 && DriverMaster.IsObsolete) //Vaiadate For IsReferedInTransaction When IsObsolete = true
                {
                    isReferedInTransaction = await CommonFunction.IsReferedInTransaction(DriverMaster.Id, TableEnum.sSupport_tDriverMaster, true);
                    if (isReferedInTransaction)
                    {
                        // Returns -104 both as StatusCode and as the encrypted Data, without
                        // saving anything.
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                            StatusCode = -104,
                            StatusMessage = "Record referred cannot be InActive"
                        };
                    }
                }

                // Item1 becomes both StatusCode and the encrypted Data, and Item2 becomes the
                // message, so DriverMasterDB decides what each code means.
                Tuple<int, string> output = await DriverMasterDB.CreateorUpdateDriverMaster(DriverMaster);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output.Item1)),
                    StatusCode = output.Item1,
                    StatusMessage = output.Item2
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// DeleteDriverMaster
        /// </summary>
        /// <returns>CommonDataOut containing status,message & result</returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteDriverMaster()
        {
            try
            {
                DriverMaster DriverMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    DriverMaster = JsonConvert.DeserializeObject<DriverMaster>(body.ToString());
                }

                // The delete path checks references through DriverMasterDB.IsReffered with the
                // whole parsed object, not through CommonFunction as the save path does.
                var isReferedInTransaction = await DriverMasterDB.IsReffered(DriverMaster);
                
                if (isReferedInTransaction == false)
                {
                    // Id and OrgId are cast to int before the delete call.
                    Tuple<int, string> output = await DriverMasterDB.DeleteDriverMaster((int)DriverMaster.Id, (int)DriverMaster.OrgId);
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output.Item1)),
                        StatusCode = output.Item1,
                        StatusMessage = output.Item2
                    };
                }
                else
                {
                    // A referenced record returns StatusCode 0, the same as a failure, and -103
                    // appears only inside the encrypted Data, so callers must decrypt Data to tell
                    // the two apart.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };
                }
                
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // Reached only after an exception; this response carries no Data.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };

        }
        #endregion
    }
}
