/*
 * Lists, saves and deletes event reminders for Bearer-authenticated callers. Each action reads the
 * JSON body into an EventReminder and then works on the connection settings chosen in the
 * constructor. Listing and saving go through EventReminderDB, while deleting runs SQL through
 * clConn. Each result is serialized to JSON, encrypted and returned as Data in a CommonDataOut
 * whose StatusCode encodes the outcome: 1 for success, 3 for an empty list, -101 for a duplicate
 * and -1 for a failure or exception.
 */
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.CheckItemGroupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Serilog;
using Asp.Versioning;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using LordeFen.Web.Pages.Pages;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EventReminderController : ControllerBase
    {
        /// <summary>
        /// This field is assigned once in the constructor and used by every helper property below,
        /// so all actions of one request share the same organisation's settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// These three fields are filled from the session profile when one exists; without a
        /// profile they keep their default of 0.
        /// </summary>
        public int cOrgId;
        public int cStoreLocationId;

        public long cUserId;

        public EventReminderController(IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The OrgId header is used only when it is non-empty and there is no session profile;
            // otherwise the profile's OrgId is used. For example, header 5 with no profile selects
            // org 5, while a profile with OrgId 7 selects org 7 even if the header says 5.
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
        /// Each access builds a new EventReminderDB on the selected connection settings.
        /// </summary>
        private EventReminderDB _EventReminderDB
        {
            get
            {
                return new EventReminderDB(strConnectionString);
            }
        }

        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString,_Configuration);
            }
        }

        /// <summary>
        /// This is a new connection helper per access, used only by the delete action in this
        /// class.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #region --- Get Event Reminder List ---
        ///<summary>
        /// This method is used to Get the event reminder list
        ///</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEventReminderList()
        {
            try
            {
                EventReminder SearchEventReminderObj = new EventReminder();

                using (var reader = new StreamReader(this.Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var postDataJson = body;
                    SearchEventReminderObj = JsonConvert.DeserializeObject<EventReminder>(postDataJson.ToString());
                }

                // A null result and an empty list are treated alike in the response below.
                var CheckGrpDBClient = await _EventReminderDB.GetEventReminderList(SearchEventReminderObj);

                // A non-empty list gives StatusCode 1 with the encrypted list, while a null or
                // empty list gives StatusCode 3 with no Data.
                return new CommonDataOut()
                {
                    Data = (CheckGrpDBClient != null && CheckGrpDBClient.Count > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckGrpDBClient)) : null,
                    StatusCode = (CheckGrpDBClient != null && CheckGrpDBClient.Count > 0) ? 1 : 3,
                    StatusMessage = (CheckGrpDBClient != null && CheckGrpDBClient.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception has been logged.
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion   

        #region --- Insert/Update Event Reminder ---
        /// <summary>
        /// To Insert and update event reminder
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateEventReminder()
        {
            CommonDataOut commonOutObj = new CommonDataOut();
            try
            {
                EventReminder EventReminderObj;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var postDataJson = body;
                    EventReminderObj = JsonConvert.DeserializeObject<EventReminder>(postDataJson.ToString());
                }

                int Status = 0;
                string Message = string.Empty;
                // The integer returned decides the outcome: a positive value means the save
                // succeeded, -101 means the event type and reminder days already exist, and any
                // other value is reported as an error.
                var valDBClient = await _EventReminderDB.CreateorUpdateEventReminder(EventReminderObj);

                int ID = valDBClient;
                if (ID > 0)
                {
                    // The incoming Id, not the returned value, tells an insert from an update. For
                    // example, Id 0 with a returned value of 42 gives Status 1 and "Saved
                    // Successfully", while Id 9 with a returned value of 9 gives "Updated
                    // Successfully".
                    if (EventReminderObj.Id <= 0)
                    {
                        Message = "Saved Successfully";
                    }
                    else
                    {
                        Message = "Updated Successfully";
                    }
                    Status = 1;
                }
                else if (ID == -101)
                {
                    Message = "Event Type and Reminder Days is already exists";
                    Status = -101;
                }
                else
                {
                    // Zero or any negative value other than -101 lands here, and the message again
                    // depends on whether the request carried an existing Id.
                    if (EventReminderObj.Id <= 0)
                    {
                        Message = "Error in Saving";
                    }
                    else
                    {
                        Message = "Error in Updation";
                    }
                    Status = -1;
                }

                // The raw returned value is always sent as Data, even on failure, so callers can
                // read -101 or the new Id directly.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ID)),
                    StatusCode = Status,
                    StatusMessage = Message
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion

        #region --- Delete Event Reminder ---
        /// <summary>
        /// To Delete Event Reminder
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteEventReminder()
        {
            try
            {
                EventReminder eventremObj;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var postDataJson = body;
                    eventremObj = JsonConvert.DeserializeObject<EventReminder>(postDataJson.ToString());
                }

                // The row Id is bound as a SqlParameter, not concatenated into the statement text.
                string strIni = "delete from sSecurity.tEventReminder where Id = @Id";
                var deletegrpClient = await clConnObj.ExecuteDMLSQLAsync(strIni, CommandType.Text, new SqlParameter("@Id", eventremObj.Id));

                // The helper's integer result is passed back to the caller unchanged.
                int Status = deletegrpClient;

                // Only Data is set here, so StatusCode and StatusMessage keep their CommonDataOut
                // defaults on this path.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Status)),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = -1,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion

    }
}
