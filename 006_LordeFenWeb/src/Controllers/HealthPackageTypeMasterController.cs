/*
 * Exposes authenticated, versioned POST endpoints to list, fetch, create or update, and delete
 * health package type records. Each action deserializes the JSON request body into a
 * HealthPackageTypeMaster, calls a freshly built HealthPackageTypeMasterDB, and returns a
 * CommonDataOut with encrypted JSON Data. Two actions check for references before they write.
 * Create or update calls CommonFunction.IsReferedInTransaction before it marks an existing record
 * obsolete. Delete calls the DB helper's IsReffered before it deletes. Exceptions are logged and
 * become a generic StatusCode 0 response.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Web.Controllers;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Support.HealthCheckupBE;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using LordeFen.Web.Pages.Pages.Common;





namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HealthPackageTypeMasterController : ControllerBase
    {

        /// <summary>
        /// Shared by the DB helper and CommonFunction, which are both rebuilt from it on each
        /// property read.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Needed only to build CommonFunction, which takes both the connection options and the
        /// configuration.
        /// </summary>
        private readonly IConfiguration _Configuration;
       
        public HealthPackageTypeMasterController(IOptions<ConnectionStrings> strConnectionString
            , IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
            
        }
        /// <summary>
        /// A new HealthPackageTypeMasterDB is built on each read, so the reference check and the
        /// delete in one request use separate instances.
        /// </summary>
        private HealthPackageTypeMasterDB _HealthPackageTypeMasterDB
        {
            get { return new HealthPackageTypeMasterDB(_strConnectionString); }
        }
        /// <summary>
        /// Also built anew on each read; only the obsolete check in create or update uses it.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(_strConnectionString, _Configuration);
            }
        }
        /// <summary>
        /// The full criteria object goes to the list query. Only a null result counts as "No record
        /// found!!!"; an empty list returns StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthPackageTypeMasterList()
        {
            CommonDataOut dataOut;
            try
            {
                HealthPackageTypeMaster Criteria;
             
                string body;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    // A JSON null body yields a null Criteria, which is passed on unchanged.
                    Criteria = JsonConvert.DeserializeObject<HealthPackageTypeMaster>(body.ToString());
                }
                List<HealthPackageTypeMaster> List = await _HealthPackageTypeMasterDB.GetHealthPackageTypeMasterList(Criteria);
                dataOut = new CommonDataOut
                {
                    Data = List != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List != null ? 1 : 0,
                    StatusMessage = List != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                // Jumps to the Error label below, which overwrites dataOut with the generic
                // failure response.
                goto Error;
            }
            return dataOut;
        Error:
            dataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return dataOut;
        }



        [HttpPost]
        public async Task<CommonDataOut> GetHealthPackageTypeMaster()
        {
            CommonDataOut dataOut;
            try
            {
                HealthPackageTypeMaster Criteria;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    Criteria = JsonConvert.DeserializeObject<HealthPackageTypeMaster>(body.ToString());
                }
                // Reads Id and the cast OrgId from Criteria, so a null Criteria throws here and
                // ends in the generic failure response.
                HealthPackageTypeMaster Details = await _HealthPackageTypeMasterDB.GetHealthPackageTypeMaster(Criteria.Id, (int)Criteria.OrgId);
                dataOut = new CommonDataOut
                {
                    Data = Details != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Details)) : null,
                    StatusCode = Details != null ? 1 : 0,
                    StatusMessage = Details != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                goto Error;
            }
            return dataOut;
        Error:
            dataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return dataOut;
        }
        /// <summary>
        /// Adds a guard in front of the DB write. An existing record (Id &gt; 0) that the request
        /// marks obsolete is first checked for references. If it is referenced, the action returns
        /// -104 and does not write. New records (Id 0 or below), or requests that do not set
        /// IsObsolete, skip the check and go straight to the DB.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateHealthPackageTypeMaster()
        {
            CommonDataOut dataOut;
            try
            {
                HealthPackageTypeMaster HealthPackageTypeMaster;
                bool status;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    HealthPackageTypeMaster = JsonConvert.DeserializeObject<HealthPackageTypeMaster>(body.ToString());
                }

                // Set to false so that a request skipping the guard goes straight to the save.
                status = false;
                //Check isReferedInTransaction If StatusObsolete is true
                if (HealthPackageTypeMaster.Id > 0 && HealthPackageTypeMaster.IsObsolete)
                {
                    // The Id is checked against the table given by
                    // TableEnum.sSupport_tHealthPackageTypeMaster. The true flag is passed through
                    // as is.
                    status = await commonFunction.IsReferedInTransaction(HealthPackageTypeMaster.Id, TableEnum.sSupport_tHealthPackageTypeMaster, true);
                    if (status)
                    {
                        // Early exit: -104 is sent both as StatusCode and as the encrypted Data.
                        // The database save below is never reached.
                        dataOut = new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                            StatusCode = -104,
                            StatusMessage = "Record referred cannot be InActive"
                        };
                        return dataOut;
                    }


                }
                // Item1 is both the StatusCode and the encrypted Data payload, and Item2 becomes
                // the message.
                var HealthPackageTypeMasterResult = await _HealthPackageTypeMasterDB.CreateorUpdateHealthPackageTypeMaster(HealthPackageTypeMaster);
                dataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HealthPackageTypeMasterResult.Item1)),
                    StatusCode = HealthPackageTypeMasterResult.Item1,
                    StatusMessage = HealthPackageTypeMasterResult.Item2
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                goto Error;
            }
            return dataOut;
        Error:
            dataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return dataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> DeleteHealthPackageTypeMaster()
        {
            CommonDataOut dataOut;
            try
            {
                HealthPackageTypeMaster HealthPackageTypeMaster;
                bool status;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    // A JSON null body leaves this null, and the IsReffered call then decides what
                    // happens.
                    HealthPackageTypeMaster = JsonConvert.DeserializeObject<HealthPackageTypeMaster>(body.ToString());
                }
                // The whole deserialized object is passed to the reference check; delete runs only
                // when it returns false.
                status = await _HealthPackageTypeMasterDB.IsReffered(HealthPackageTypeMaster);
                if (!status)
                {
                    // Deletion uses only Id and the cast OrgId. A cast that throws ends in the
                    // catch block.
                    var HealthPackageTypeMasterResult = await _HealthPackageTypeMasterDB.DeleteHealthPackageTypeMaster(HealthPackageTypeMaster.Id, (int)HealthPackageTypeMaster.OrgId);
                    dataOut = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HealthPackageTypeMasterResult.Item1)),
                        StatusCode = HealthPackageTypeMasterResult.Item1,
                        StatusMessage = HealthPackageTypeMasterResult.Item2
                    };
                }
                else
                {
                    // When the record is referenced, Data carries the encrypted
                    // Library.ManualException value while StatusCode stays 0. Callers reading only
                    // StatusCode cannot tell this apart from other failures, so they must check
                    // the message or the Data.
                    dataOut = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Library.ManualException)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                goto Error;
            }
            return dataOut;
        // Shared exit for every exception in delete, including any thrown by the reference check.
        Error:
            dataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return dataOut;
        }
    }
}
