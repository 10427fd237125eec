/*
 * Exposes versioned, bearer-authenticated POST endpoints for grocery master records and food
 * groups. Each action reads the request body, calls a GroceryMasterDB data layer and wraps the
 * result in a CommonDataOut. The Data of that reply is the result serialized to JSON and then
 * passed through Common.EncryptAPIData_unicode. The constructor picks the organization's
 * connection string from the OrgId request header, and the _Common property builds a fresh
 * GroceryMasterDB from that string on every access. Exceptions raised inside the actions are
 * logged through Serilog and answered with status-only replies instead of propagating.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.DietPlannerDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// GroceryMasterController Class
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    public class GroceryMasterController : Controller
    {
        /// <summary>
        /// Field that Holds the value of strConnectionString
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Field that holds the value of appSettingsPropertyClass
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Field that Holds the value of _context
        /// </summary>
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Constructor of the class GroceryMasterController
        /// </summary>
        /// <param name="_strConnectionString"></param>
        /// <param name="_appSettingsProperties"></param>
        /// <param name="context"></param>
        /// <param name="configuration"></param>
        public GroceryMasterController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The connection string is resolved per request from the OrgId header, so every
            // database call in this controller targets that organization; a missing or non-numeric
            // header makes int.Parse throw here, failing the request before any action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// Property that has the value of GroceryMasterDA
        /// </summary>
        public GroceryMasterDB _Common
        {
            get
            {
                // A new data-layer object is created on each read of this property, so it keeps no
                // state between calls and always uses the connection string chosen in the
                // constructor.
                return new GroceryMasterDB(strConnectionString, appSettingsProperties);
            }
        }
        /// <summary>
        /// To Get Food Group List
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetFoodGroupList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string strObject, encryptedString;
                // The body is read to its end before the query, but the food-group lookup takes no
                // input from it.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptedString = strObject = await sr.ReadToEndAsync();
                }

                var fooddGroupList = await _Common.GetFoodGroupList();

                // Status 1 with encrypted Data only when at least one food group comes back; an
                // empty list gives status 0, null Data and the no-record message.
                return commonDataOutObj = new CommonDataOut()
                {
                    Data = fooddGroupList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(fooddGroupList)) : null,
                    StatusCode = fooddGroupList.Count > 0 ? 1 : 0,
                    StatusMessage = fooddGroupList.Count > 0 ? "Success" : "No record found!!!"
                };


            }
            catch (Exception ex)
            {
                // After an exception the method falls through to the CommonDataOut created at the
                // top, so the caller gets no Data and whatever defaults that type gives its status
                // and message.
                Serilog.Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// To Get GroceryMaster List based on search criteria
        /// </summary>
        /// <returns>List<GroceryMaster> </returns>
        [HttpPost]
        public async Task<CommonDataOut> GetGroceryMasterList()
        {
            Task<GroceryMasterList> GroceryMasterList = null;
            string strObject, encryptedString;
            GroceryMasterList GroceryMaster1 = new GroceryMasterList();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptedString = strObject = await sr.ReadToEndAsync();
                }

                // The body is expected to be the JSON of a GroceryMaster carrying the search
                // criteria; malformed JSON throws and lands in the catch below.
                var data = JsonConvert.DeserializeObject<GroceryMaster>(strObject.ToString());
                GroceryMasterList = _Common.GetGroceryList(data);
                var resultGroceryMasterList = await GroceryMasterList;
                GroceryMaster1 = resultGroceryMasterList;
                // Unlike GetFoodGroupList, success here is decided by a null check only, so an
                // empty but non-null GroceryMasterList still returns status 1 with encrypted Data.
                return new CommonDataOut()
                {
                    Data = GroceryMaster1 != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GroceryMaster1)) : null,
                    StatusCode = GroceryMaster1 != null ? 1 : 0,
                    StatusMessage = GroceryMaster1 != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Failures are reported with status -1, which keeps them apart from the status 0
                // used for a null result.
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut()
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
        }
        /// <summary>
        /// To Create or Update a GroceryMaster record
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateGroceryMaster()
        {
            long outputresult = 0;
            string strObject,  encryptedString;
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptedString = strObject = await sr.ReadToEndAsync();
                }

                var data = JsonConvert.DeserializeObject<GroceryMaster>(strObject.ToString());
                // The data layer's result is taken as a long; any value above zero counts as
                // success, so 42 gives status 1, while 0 or a negative value gives status 0 with
                // the no-record message and the encrypted number still in Data.
                var result = _Common.CreateorUpdateGrocery(data);
                outputresult = await result;

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outputresult)),
                    StatusCode = outputresult > 0 ? 1 : 0,
                    StatusMessage = outputresult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // After an exception the reply is status 0 with no Data, so callers can tell a
                // failure from a non-positive result only by the message and the missing Data.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// To Delete a GroceryMaster record
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteGroceryMaster()
        {
            long outputresult = 0;
            string strObject, encryptedString;
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptedString = strObject = await sr.ReadToEndAsync();
                }

                var data = JsonConvert.DeserializeObject<GroceryMaster>(strObject.ToString());
                // The record is identified by the Id, OrgId and StoreLocationId sent in the body,
                // with OrgId narrowed to short for the data layer; a body that deserializes to
                // null throws on data.Id and is handled by the catch.
                var result = _Common.DeleteRecord(data.Id, (short)data.OrgId, data.StoreLocationId);
                outputresult = await result;

                // Same mapping as create/update: a result above zero is status 1, anything else
                // status 0, with the raw number encrypted into Data either way.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outputresult)),
                    StatusCode = outputresult > 0 ? 1 : 0,
                    StatusMessage = outputresult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
