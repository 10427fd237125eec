/*
 * Exposes authenticated, versioned POST endpoints to list, fetch, create or update, and delete
 * health package records, and to load a dropdown list. Each action reads the raw request body as
 * JSON and deserializes it into a HealthPackageMaster criteria object. It passes that object to a
 * HealthPackageMasterDB instance built from the injected connection options. It then wraps the
 * result in a CommonDataOut whose Data is encrypted JSON. Any exception is logged and turned into
 * the same generic failure response with StatusCode 0, so callers never receive the exception
 * itself.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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


namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HealthPackageMasterController : ControllerBase
    {
        /// <summary>
        /// Injected connection options; the only state kept per controller, used each time the DB
        /// helper is built.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public HealthPackageMasterController(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Each read constructs a new HealthPackageMasterDB, so no DB helper state carries over
        /// between calls or actions.
        /// </summary>
        private HealthPackageMasterDB _HealthPackageMasterDB
        {
            get { return new HealthPackageMasterDB(_strConnectionString); }
        }
        /// <summary>
        /// Hands the whole deserialized criteria object to the list query. A null result gives
        /// StatusCode 0, null Data and "No record found!!!". An empty but non-null list still
        /// counts as success: StatusCode 1 with an encrypted "[]".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthPackageMasterList()
        {
            CommonDataOut dataOut;
            try
            {
                HealthPackageMaster Criteria;

                string body;

                // Disposing the StreamReader also disposes the underlying request body stream, so
                // the body can be read only once here.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    // If the body is the JSON literal null, Criteria is null.
                    Criteria = JsonConvert.DeserializeObject<HealthPackageMaster>(body.ToString());
                }
                List<HealthPackageMaster> List = await _HealthPackageMasterDB.GetHealthPackageMasterList(Criteria);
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
                // Control moves to the Error label, which replaces dataOut with the generic
                // failure response.
                goto Error;
            }
            // Reached only when the try block finished without an exception.
            return dataOut;
        // Shared failure exit that every caught exception in this action reaches; it carries no
        // Data.
        Error:
            dataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return dataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetHealthPackageMaster()
        {
            CommonDataOut dataOut;
            try
            {
                HealthPackageMaster Criteria;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    Criteria = JsonConvert.DeserializeObject<HealthPackageMaster>(body.ToString());
                }
                // Only Id and the cast OrgId from the criteria are used. A null Criteria, or a
                // cast that throws, ends in the generic failure response through the catch.
                HealthPackageMaster Details = await _HealthPackageMasterDB.GetHealthPackageMaster(Criteria.Id, (int)Criteria.OrgId);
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
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateHealthPackageMaster()
        {
            CommonDataOut dataOut;
            try
            {
                HealthPackageMaster HealthPackageMaster;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    HealthPackageMaster = JsonConvert.DeserializeObject<HealthPackageMaster>(body.ToString());
                }

                // Item1 is an int result code and Item2 its message. Item1 is used as the
                // StatusCode and is also serialized and encrypted as the Data payload; for
                // example, Item1 = 1 sends Data = the encrypted "1" and StatusCode 1.
                var HealthPackageMasterResult = await _HealthPackageMasterDB.CreateorUpdateHealthPackageMaster(HealthPackageMaster);
                dataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HealthPackageMasterResult.Item1)),
                    StatusCode = HealthPackageMasterResult.Item1,
                    StatusMessage = HealthPackageMasterResult.Item2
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
        public async Task<CommonDataOut> DeleteHealthPackageMaster()
        {
            CommonDataOut dataOut;
            try
            {
                HealthPackageMaster HealthPackageMaster;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    HealthPackageMaster = JsonConvert.DeserializeObject<HealthPackageMaster>(body.ToString());
                }
                // Deletion is keyed only by Id and the cast OrgId. The result tuple is mapped
                // exactly as in create or update, with Item1 as both StatusCode and encrypted
                // Data.
                var HealthPackageMasterResult = await _HealthPackageMasterDB.DeleteHealthPackageMaster(HealthPackageMaster.Id,(int)HealthPackageMaster.OrgId);
                dataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HealthPackageMasterResult.Item1)),
                    StatusCode = HealthPackageMasterResult.Item1,
                    StatusMessage = HealthPackageMasterResult.Item2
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
        /// Takes no request body; the DB call has no parameters, and the null and non-null handling
        /// matches the list action.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadHealthPackageMasterDropDown()
        {
          
            CommonDataOut dataOut;
            try
            {
                List<HealthPackageMaster> HealthPackageMasterList = await _HealthPackageMasterDB.HealthPackageTypeDropDownList();
                dataOut = new CommonDataOut
                {
                    Data = HealthPackageMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HealthPackageMasterList)) : null,
                    StatusCode = HealthPackageMasterList != null ? 1 : 0,
                    StatusMessage = HealthPackageMasterList != null ? "Success" : "No record found!!!"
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

    }
}
