/*
 * Exposes authenticated POST endpoints for an employee calendar: listing events, registering for
 * an event and updating an event task's status. Each action deserialises its JSON body into a
 * calendar entity and passes it to a CalenderDB created per use from the organisation's connection
 * string. It returns a CommonDataOut with encrypted JSON Data. The constructor chooses the
 * connection string and copies the session's organisation, store location and user ids into public
 * fields. Exceptions are logged and answered with the FAILURE status and failure message.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Support.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.CommunicationDA;
using LordeFen.Portal.Portal.Entity;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a Bearer token and is routed by controller and action name under the
    /// versioned api/v{version} prefix.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class CalenderController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment hostingEnvironment;
        /// <summary>
        /// These three ids are filled from the session profile in the constructor and stay 0 when
        /// there is no profile.
        /// </summary>
        public int cOrgId;
        public int cStoreLocationId;
        public Int64 cUserId;
        public CalenderController(IHttpContextAccessor context, IConfiguration configuration, IWebHostEnvironment hostingEnvironment)
        {
            _context = context;
            _Configuration = configuration;
            this.hostingEnvironment = hostingEnvironment;
            // The header path is taken only when the OrgId header is non-empty and there is no
            // session profile. In every other case, the session profile's OrgId selects the
            // connection string.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cUserId = SecuritySession.UserProfile.UserId;
            }
        }

        /// <summary>
        /// Each access returns a new CalenderDB on the resolved connection string, so no instance
        /// is shared between actions.
        /// </summary>
        private CalenderDB _CalenderDB
        {
            get
            {
                return new CalenderDB(strConnectionString);
            }
        }

        #region EmployeeCalenderEventList

        /// <summary>
        /// Returns the events that match the deserialised CalenderEventMaster filter.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeCalenderEventList()
        {
            try
            {
                CalenderEventMaster request;
                using (StreamReader reader = new StreamReader(Request.Body))
                    request = JsonConvert.DeserializeObject<CalenderEventMaster>(await reader.ReadToEndAsync());

                var CalenderEvent = await _CalenderDB.EmployeeCalenderEventList(request);
                // A null or empty list gives null Data and NO_RECORD_FOUND, not FAILURE, so
                // callers can tell "nothing found" apart from an error.
                return new CommonDataOut()
                {
                    Data = (CalenderEvent != null && CalenderEvent.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CalenderEvent)) : null,
                    StatusCode = (CalenderEvent != null && CalenderEvent.Count > 0) ? (int)LordeFen.Web.Controllers.StatusCode.SUCCESS : (int)LordeFen.Web.Controllers.StatusCode.NO_RECORD_FOUND,
                    StatusMessage = (CalenderEvent != null && CalenderEvent.Count > 0) ? Constants.Message_Ses_Success : Constants.Message_NO_RECORD_FOUND,
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only when the try block threw, since every normal path returns inside it.
            return new CommonDataOut()
            {
                StatusCode = (int)LordeFen.Web.Controllers.StatusCode.FAILURE,
                StatusMessage = Constants.Message_Ses_Failure
            };
        }

        #endregion

        #region Register Calender Event

        [HttpPost]
        public async Task<CommonDataOut> RegisterCalenderEvent()
        {
            try
            {
                CalenderRegistration request;
                using (StreamReader reader = new StreamReader(Request.Body))
                    request = JsonConvert.DeserializeObject<CalenderRegistration>(await reader.ReadToEndAsync());

                int result = 0;
                string statusMessage = string.Empty;
                int id = await _CalenderDB.RegisterCalenderEvent(request);
                // A positive id from the data layer counts as a successful registration; zero or
                // negative gives FAILURE with "Error in Saving".
                if (id > 0)
                {
                    statusMessage = "Registered Successfully";
                    result = (int)LordeFen.Web.Controllers.StatusCode.SUCCESS;
                }
                else
                {
                    statusMessage = "Error in Saving";
                    result = (int)LordeFen.Web.Controllers.StatusCode.FAILURE;
                }
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = result,
                    StatusMessage = statusMessage,
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = (int)LordeFen.Web.Controllers.StatusCode.FAILURE,
                StatusMessage = Constants.Message_Ses_Failure
            };
        }

        #endregion

        #region Update Calender Event

        [HttpPost]
        public async Task<CommonDataOut> UpdateEventTaskStatus()
        {
            try
            {
                CalenderAssignmentSource request;
                using (StreamReader reader = new StreamReader(Request.Body))
                    request = JsonConvert.DeserializeObject<CalenderAssignmentSource>(await reader.ReadToEndAsync());

                int result = 0;
                string statusMessage = string.Empty;
                // The update reports success the same way registration does: a positive returned
                // id means success, and any other value gives FAILURE with "Error in Updating",
                // while the id is still sent back encrypted.
                int id = await _CalenderDB.UpdateEventTaskStatus(request);
                if (id > 0)
                {
                    statusMessage = "Updated Successfully";
                    result = (int)LordeFen.Web.Controllers.StatusCode.SUCCESS;
                }
                else
                {
                    statusMessage = "Error in Updating";
                    result = (int)LordeFen.Web.Controllers.StatusCode.FAILURE;
                }
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(id)),
                    StatusCode = result,
                    StatusMessage = statusMessage,
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = (int)LordeFen.Web.Controllers.StatusCode.FAILURE,
                StatusMessage = Constants.Message_Ses_Failure
            };
        }

        #endregion
    }
}
