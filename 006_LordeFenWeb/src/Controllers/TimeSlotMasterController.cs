/*
 * Exposes four POST endpoints for time-slot master data. Each endpoint works through a fresh
 * TimeSlotDB bound to the connection string chosen from the caller's OrgId header. Three actions
 * read the raw request body as JSON, deserialize it into one TimeSlot or a list of them, and call
 * the matching TimeSlotDB method. Each action copies the returned StatusCode and StatusMessage
 * into a CommonDataOut whose Data holds the serialized payload passed through
 * EncryptAPIData_unicode. Exceptions are logged through Serilog and turned into a fallback
 * response instead of propagating to the caller.
 */
using Newtonsoft.Json;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using static LordeFen.Core.Common.Common;
using LordeFen.SessionHelper;
using LordeFen.Portal.Portal.Entity;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a Bearer token and runs under the DecryptAPIRequest attribute; routes
    /// take the form api/v1/TimeSlotMaster/{action}, for example
    /// api/v1/TimeSlotMaster/CreateTimeSlotMaster.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class TimeSlotMasterController : ControllerBase
    {
        /// <summary>
        /// Holds the connection settings for the organisation named in the current request's OrgId
        /// header, fixed for the lifetime of this controller instance.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        public TimeSlotMasterController(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor context, IConfiguration configuration)
        {
            this._Configuration = configuration;
            // int.Parse throws if the OrgId header is absent or not an integer, so the controller
            // cannot be constructed and no action runs; a header OrgId: 12 selects the connection
            // string for organisation 12.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }

        /// <summary>
        /// Builds a new TimeSlotDB on every access, so each call gets its own instance over the
        /// same connection settings.
        /// </summary>
        private TimeSlotDB TimeSlotServiceClient
        { get { return new TimeSlotDB(strConnectionString); } }

        [HttpPost]

        public async Task<Portal.Portal.Entity.CommonDataOut> GetTimeSlotMasterList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                // Disposing the reader also disposes Request.Body, so the body is read exactly
                // once in this action.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    // The body must be a single TimeSlot object in JSON; malformed JSON throws and
                    // ends in the fallback response below.
                    TimeSlot reqObject = JsonConvert.DeserializeObject<TimeSlot>(json.ToString());
                    TimeSlotList statusResult = await TimeSlotServiceClient.GetTimeSlotMasterList(reqObject);
                    // Only TimeSlotOut goes into Data, while the status fields come straight from
                    // the data layer, so a failure it reports still reaches the client with its
                    // own code and message.
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusResult.TimeSlotOut)),
                        StatusCode = statusResult.StatusCode,
                        StatusMessage = statusResult.StatusMessage
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception; StatusCode 0 with a generic message tells the
            // client to retry, and Data stays unset.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]

        public async Task<Portal.Portal.Entity.CommonDataOut> CreateTimeSlotMaster()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    TimeSlot reqObject = JsonConvert.DeserializeObject<TimeSlot>(json.ToString());
                    // Unlike the list action, the response carries StatusResult rather than
                    // TimeSlotOut.
                    TimeSlotList statusResult = await TimeSlotServiceClient.CreateTimeSlotMaster(reqObject);
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusResult.StatusResult)),
                        StatusCode = statusResult.StatusCode,
                        StatusMessage = statusResult.StatusMessage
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
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]

        public async Task<Portal.Portal.Entity.CommonDataOut> CreateTimeSlotMasterBulk()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    // Expects a JSON array of TimeSlot objects, which is handed to the data layer
                    // in a single call rather than one call per slot.
                    List<TimeSlot> reqObject = JsonConvert.DeserializeObject<List<TimeSlot>>(json.ToString());
                    TimeSlotList statusResult = await TimeSlotServiceClient.CreateTimeSlotMasterBulk(reqObject);
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusResult.StatusResult)),
                        StatusCode = statusResult.StatusCode,
                        StatusMessage = statusResult.StatusMessage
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
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]

        public async Task<Portal.Portal.Entity.CommonDataOut> GetTimeSlotSetup()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // Takes no request body, so the setup is loaded without any caller-supplied
                // filter.
                TimeSlotList statusResult = await TimeSlotServiceClient.GetTimeSlotSetup();
                CommonDataOut commonDataOut = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusResult.TimeSlotOut)),
                    StatusCode = statusResult.StatusCode,
                    StatusMessage = statusResult.StatusMessage
                };
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // On an exception this returns a CommonDataOut holding only default values, unlike the
            // other actions, which return the Please try again message.
            return commonDataOutObj;
        }
    }
}
