/*
 * Exposes POST endpoints that list, fetch, create or update, and delete accommodation type
 * records, and delete accommodation type responsible entries. Each action reads the raw request
 * body as JSON into an entity and passes the needed fields to the one AccomTypeMasterDB instance
 * built in the constructor. The outcome is serialized to JSON and then put through
 * Common.EncryptAPIData_unicode into CommonDataOut.Data, while StatusCode and StatusMessage travel
 * in clear beside it. An exception inside an action is logged through Serilog and becomes status 0
 * with a fixed failure message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.AccommodationDA;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using Serilog;
using LordeFen.Core.Business.Support.AccommodationBE;
using Microsoft.AspNetCore.Http;
using Asp.Versioning;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Callers need a bearer token, and the route gives each action its own path: a request to
    /// api/v1.0/AccommodationTypeMaster/DeleteAccommodationTypeMaster reaches
    /// DeleteAccommodationTypeMaster.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class AccommodationTypeMasterController : CommonBaseController
    {
        /// <summary>
        /// Every action uses this one data-access object, which is created for each controller
        /// instance from the connection string the base class holds.
        /// </summary>
        private readonly AccomTypeMasterDB AccomTypeMasterDBObj;
        /// <summary>
        /// The base constructor runs before this body, so _strConnectionString is already set when
        /// the data-access object is built.
        /// </summary>
        public AccommodationTypeMasterController(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context, IConfiguration Configuration) : base(strConnectionString, context, Configuration)
        {
            //These are the DB methods.
            AccomTypeMasterDBObj = new AccomTypeMasterDB(_strConnectionString);
        }
        /// <summary>
        /// Returns the records matching the posted AccommodationTypeMaster. A null list from the
        /// data layer gives status 0, Data null and "No record found!!!", while any list, even an
        /// empty one, gives status 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationTypeMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                AccommodationTypeMaster reqobj = new AccommodationTypeMaster();
                string requestContent;
                // Disposing the reader also disposes Request.Body, so each action reads the body
                // only once.
                using (var sr = new StreamReader(Request.Body))
                {
                    requestContent = await sr.ReadToEndAsync();
                    // The default instance created above is always replaced here, so only the
                    // deserialized value, which is null for a JSON null body, reaches the data
                    // layer.
                    reqobj = JsonConvert.DeserializeObject<AccommodationTypeMaster>(requestContent.ToString());
                }
                List<AccommodationTypeMaster> result = await AccomTypeMasterDBObj.GetAccommodationTypeMasterList(reqobj);
                // The list is serialized to JSON first and then encrypted, so clients must decrypt
                // Data before parsing it.
                commonDataOutObj.Data = result != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null;
                commonDataOutObj.StatusCode = result != null ? 1 : 0; ;
                commonDataOutObj.StatusMessage = result != null ? "Success" : "No record found!!!";
            }
            catch (Exception ex)
            {
                // The exception is attached so its stack trace is logged, and the client gets only
                // the generic text below.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Looks up one record by the Id, OrgId and StoreLocationId of the posted body. A null body
        /// makes reqobj null, so reading reqobj.Id throws and the catch returns status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAccommodationTypeMaster()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                AccommodationTypeMaster reqobj = new AccommodationTypeMaster();
                string requestContent;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestContent = await sr.ReadToEndAsync();
                    reqobj = JsonConvert.DeserializeObject<AccommodationTypeMaster>(requestContent.ToString());
                }
                AccommodationTypeMaster result = await AccomTypeMasterDBObj.GetAccommodationTypeMaster(reqobj.Id, (int)reqobj.OrgId, reqobj.StoreLocationId);
                // reqobj is reused to hold the fetched record, so the checks below test the lookup
                // result, not the request.
                reqobj = result;
                commonDataOutObj.Data = reqobj != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(reqobj)) : null;
                commonDataOutObj.StatusCode = reqobj != null ? 1 : 0; ;
                commonDataOutObj.StatusMessage = reqobj != null ? "Success" : "No record found!!!";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Saves the posted record. The data layer returns a pair: its first item becomes
        /// StatusCode and its second becomes StatusMessage unchanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateAccommodationTypeMaster()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                AccommodationTypeMaster reqobj = new AccommodationTypeMaster();
                string requestContent;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestContent = await sr.ReadToEndAsync();
                    reqobj = JsonConvert.DeserializeObject<AccommodationTypeMaster>(requestContent.ToString());
                }
                var result = await AccomTypeMasterDBObj.CreateorUpdateAccomTypeMaster(reqobj);
                
                // Data is filled only when the first item is positive. For example, 12 gives
                // encrypted JSON "12" and StatusCode 12, while 0 or a negative value leaves Data
                // null but still becomes StatusCode.
                commonDataOutObj.Data = result.Item1 > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)) : null;
                commonDataOutObj.StatusCode = result.Item1;
                commonDataOutObj.StatusMessage = result.Item2;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteAccommodationTypeMaster()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                AccommodationTypeMaster reqobj = new AccommodationTypeMaster();
                string requestContent;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestContent = await sr.ReadToEndAsync();
                    reqobj = JsonConvert.DeserializeObject<AccommodationTypeMaster>(requestContent.ToString());
                }
                var result = await AccomTypeMasterDBObj.DeleteAccomTypeMaster(reqobj.Id, (int)reqobj.OrgId, reqobj.StoreLocationId);

                // Unlike the create path, Data is always set here, so a result of 0 still arrives
                // as encrypted JSON "0".
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1));
                commonDataOutObj.StatusCode = result.Item1;
                commonDataOutObj.StatusMessage = result.Item2;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Removes one responsible entry, found by its own Id together with the TypeId of its
        /// accommodation type, and reads an AccommodationTypeResponsible body instead of an
        /// AccommodationTypeMaster.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteAccommodationTypeResponsible()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                AccommodationTypeResponsible reqobj = new AccommodationTypeResponsible();
                string requestContent;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestContent = await sr.ReadToEndAsync();
                    reqobj = JsonConvert.DeserializeObject<AccommodationTypeResponsible>(requestContent.ToString());
                }
                var result = await AccomTypeMasterDBObj.DeleteAccomTypeResponsible(reqobj.Id, reqobj.TypeId);

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1));
                commonDataOutObj.StatusCode = result.Item1;
                commonDataOutObj.StatusMessage = result.Item2;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }
    }
}
