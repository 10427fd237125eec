/*
 * Handles workplace accommodation requests: searching them, loading dropdown data, changing a
 * request's status and reading its logs and documents. Every action reads the raw body and
 * deserializes it with Newtonsoft into the shape that action expects. It then calls one
 * AccommodationDB method on a freshly built instance and returns the JSON-serialized, encrypted
 * result in a CommonDataOut. Success is judged differently per action: a non-null result for most,
 * the data layer's own code for the status change, and rows in the first table for documents.
 * Exceptions are logged, swallowed and replaced by a status 0 failure response.
 */
using Asp.Versioning;
using JsonConvertAlias = Newtonsoft.Json.JsonConvert;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.AccommodationDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

 

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2,4,5)]
    public class WorkPlaceAccomodationController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment env;
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Static, so the value is shared by every instance and request in the process and is
        /// rewritten from appSettings:StorageConnection each time a controller is constructed;
        /// DocumentPath below behaves the same way with its own key.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }
        public WorkPlaceAccomodationController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration)
        {
            _strConnectionString = strConnectionString;
            env = webHostEnvironment;
            _context = context;
            _Configuration = Configuration;

            StorageConnection = _Configuration["appSettings:StorageConnection"];
            DocumentPath = _Configuration["appSettings:DocumentPath"];
        }
        /// <summary>
        /// Each of these properties creates a new object on every access, all sharing the
        /// connection options injected into this controller.
        /// </summary>
        private AccommodationDB AccomRequestDBObj => new AccommodationDB(_strConnectionString);
        private clConn clConnObj => new clConn(_strConnectionString);
        /// <summary>
        /// Builds a CommonDocumentUploadController directly with this controller's own
        /// dependencies, outside the framework's controller activation.
        /// </summary>
        public CommonDocumentUploadController _CommonUploadObj => new CommonDocumentUploadController(env, _strConnectionString, _context, _Configuration);

        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationSearchList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    Accommodation obj = JsonConvertAlias.DeserializeObject<Accommodation>(input.ToString());
                    DataSet output = await AccomRequestDBObj.GetAccommodationSearchList(obj);
                    // Success here means only that a DataSet came back; a DataSet whose tables
                    // have no rows still reports status 1 with Success.
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = (output != null ? Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output)) : null),
                        StatusCode = (output != null ? 1 : 0),
                        StatusMessage = (output != null ? "Success" : "No record found!!!")
                    };
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after a caught exception; the message differs from the try-again text
            // used by the documents action.
            commonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationDropdownGet()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    AccommodationRequest obj = JsonConvertAlias.DeserializeObject<AccommodationRequest>(input.ToString()); 
                    // Same non-null rule as the search action, with the body deserialized as
                    // AccommodationRequest instead of Accommodation.
                    DataSet output = await AccomRequestDBObj.GetAccommodationDropdownGet(obj);
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = (output != null ? Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output)) : null),
                        StatusCode = (output != null ? 1 : 0),
                        StatusMessage = (output != null ? "Success" : "No record found!!!")
                    };
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            commonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> ChangeStatusAccommodationRequest()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    AccommodationRequest obj = JsonConvertAlias.DeserializeObject<AccommodationRequest>(input.ToString()); 
                    // The data layer's tuple is passed through: Item1 becomes the status code and
                    // Item2 the message unchanged. Data is set only when Item1 is positive and
                    // then holds Item1 itself, so (5, msg) gives status 5 and encrypted text 5,
                    // while (-1, msg) gives status -1 and no Data.
                    Tuple<int, string> output = await AccomRequestDBObj.ChangeStatusAccommodationRequest(obj);
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = (output.Item1 > 0 ? Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output.Item1)) : null),
                        StatusCode = output.Item1,
                        StatusMessage = (output.Item2)
                    };
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            commonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationLogs()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    AccommodationLog obj = JsonConvertAlias.DeserializeObject<AccommodationLog>(input.ToString());
                    // Only AccommodationId is taken from the body; if the body is the literal
                    // null, obj is null and the member access throws, which ends in the failure
                    // response.
                    List<AccommodationLog> output = await AccomRequestDBObj.GetAccommodationLogs((long)obj.AccommodationId);
                    // An empty log list is still non-null and reports Success.
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = (output != null ? Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output)) : null),
                        StatusCode = (output != null ? 1 : 0),
                        StatusMessage = (output != null ? "Success" : "No record found!!!")
                    };
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            commonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationDocuments()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    // The body is read as a flat string-to-string map, so both values arrive as
                    // strings and are converted here: AccommodationId "42" and OrgId "3" give 42
                    // and 3. A missing key throws KeyNotFoundException and a non-numeric value
                    // throws FormatException; each ends in the failure response.
                    var getDocuments = JsonConvertAlias.DeserializeObject<Dictionary<string, string>>(input);
                    long AccommodationId = Convert.ToInt64(getDocuments["AccommodationId"]);
                    var description = Convert.ToInt32(getDocuments["OrgId"]);
                    // The OrgId value from the body is passed as the second argument.
                    DataSet output = await AccomRequestDBObj.GetAccommodationDocuments(AccommodationId, description);
                    // Data is always serialized and encrypted, even when output is null; status 1
                    // needs at least one row in the first table. A DataSet with no tables makes
                    // Tables[0] throw, which lands in the catch and returns the try-again message.
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output)),
                        StatusCode = (output == null || output.Tables[0].Rows.Count <= 0) ? 0 : 1,
                        StatusMessage = (output != null && output.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                    };
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            commonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return commonDataOutObj;
        }

        
    }
}
