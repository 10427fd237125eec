/*
 * Exposes calendar-event master data as Bearer-authenticated, versioned POST endpoints. Most of
 * them read a JSON CalenderEventMaster from the raw request body, pass it to
 * CalenderEventMasterDB, and wrap the result in a CommonDataOut whose Data is the JSON-serialised
 * result encrypted by Common.EncryptAPIData_unicode. The constructor picks the organisation
 * connection string once per request, from the OrgId header or the signed-in profile, and both
 * data-access helpers are rebuilt from it on every property read. Save and delete first check
 * whether the record is referenced elsewhere before anything is written. Outcomes are reported
 * through numeric StatusCode values rather than HTTP status: 1 means success, 3 means no record,
 * and 0 or a negative value means failure or rejection.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Support.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Support.CommunicationDA;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Asp.Versioning;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action needs a Bearer token and is routed by action name under the version segment,
    /// for example api/v1/CalenderEventMaster/GetCalenderEventMasterList. The DecryptAPIRequest
    /// attribute, with its three arguments as given, applies to every action in the class.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class CalenderEventMasterController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the caller's organisation. They are chosen in the constructor
        /// and stay fixed for the life of this per-request controller instance.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IOptions<AppSettings> appSettingsProperties;
        public IHttpContextAccessor? _context;
        private readonly IConfiguration? _Configuration;
        public IOptions<AppSettings> Options { get; }
        private readonly IWebHostEnvironment? hostingEnvironment;
        /// <summary>
        /// Organisation, store location and user copied from the session profile. They keep their
        /// default 0 when no profile is present.
        /// </summary>
        public int cOrgId;
        public int cStoreLocationId;
        public long cUserId;
        /// <summary>
        /// Both AppSettings parameters are stored separately. They reach CalenderEventMasterDB as
        /// its second and third arguments.
        /// </summary>
        public CalenderEventMasterController(IHttpContextAccessor context, IConfiguration configuration, IWebHostEnvironment hostingEnvironment, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options)
        {
            _context = context;
            _Configuration = configuration;
            appSettingsProperties = _appSettingsProperties;
            Options = options;
            this.hostingEnvironment = hostingEnvironment;
            // The OrgId header is used only when there is no session profile, so a profile's OrgId
            // wins even if the header is also sent. int.Parse throws on a non-numeric header,
            // which fails controller construction before any action's try block can catch it.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            }

            if (SessionHelper.SecuritySession.UserProfile != null)
            {
                cOrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                cUserId = SessionHelper.SecuritySession.UserProfile.UserId;
            }
        }

        /// <summary>
        /// Each read of this property creates a new data-access object. Every call inside an action
        /// therefore gets its own instance, all built from the same connection string.
        /// </summary>
        public CalenderEventMasterDB _CalenderEventMasterDB => new CalenderEventMasterDB(strConnectionString, appSettingsProperties, Options, _Configuration);
        public CommonFunction CommonFunction => new CommonFunction(strConnectionString, _Configuration);

        /// <summary>
        /// Returns event types for a dropdown. A null or empty list gives StatusCode 3 with null
        /// Data, and a non-empty list gives 1 with encrypted JSON. Any exception, including one
        /// from malformed JSON, is logged and answered with -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCalenderEventTypeDropdownList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                CalenderEventMaster CalenderEventMasterObj;

                // The body is read by hand instead of through model binding. Disposing the reader
                // also disposes Request.Body, so it can be read only once per action.
                using (var sr = new System.IO.StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string JSONbody = body;
                    // A body of literal JSON null yields a null object, which is passed to the
                    // data layer unchanged.
                    CalenderEventMasterObj = JsonConvert.DeserializeObject<CalenderEventMaster>(JSONbody.ToString());
                }

                List<CommonSourceTypeResponse> CalenderEventMasterList = await _CalenderEventMasterDB.GetCalenderEventTypeDropdownList(CalenderEventMasterObj);

                commonDataOutObj = new CommonDataOut
                {
                    Data = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CalenderEventMasterList)) : null,
                    StatusCode = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? 1 : 3,
                    StatusMessage = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }


        /// <summary>
        /// Follows the same response rules as the event-type list. The difference is that the data
        /// layer returns SelectListItem entries, so the encrypted JSON carries serialised
        /// SelectListItem objects.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSourceTypeDropdownList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                CalenderEventMaster CalenderEventMasterObj;

                using (var sr = new System.IO.StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string JSONbody = body;
                    CalenderEventMasterObj = JsonConvert.DeserializeObject<CalenderEventMaster>(JSONbody.ToString());
                }

                List<SelectListItem> CalenderEventMasterList = await _CalenderEventMasterDB.GetSourceTypeDropdownList(CalenderEventMasterObj);

                commonDataOutObj = new CommonDataOut
                {
                    Data = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CalenderEventMasterList)) : null,
                    StatusCode = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? 1 : 3,
                    StatusMessage = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }


        /// <summary>
        /// Unlike the lists above, this answers StatusCode 1 with encrypted Data whenever the query
        /// returns, even for an empty result, which serialises as []. A failure gives StatusCode 0
        /// and "Please try again" rather than -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SourceTypeLocationDropDownList()
        {
            List<CommonSourceTypeResponse> SourceTypeObj = new List<CommonSourceTypeResponse>();
            CommonDataOut commonDataOutObj;
            try
            {
                CalenderEventMaster CalenderEventMasterObj;

                using (var sr = new System.IO.StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string JSONbody = body;
                    CalenderEventMasterObj = JsonConvert.DeserializeObject<CalenderEventMaster>(JSONbody.ToString());
                }

                SourceTypeObj = await _CalenderEventMasterDB.SourceTypeLocationDropDownList(CalenderEventMasterObj);

                commonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SourceTypeObj)),
                    StatusCode = 1,
                    StatusMessage = "Success"

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Uses the same pattern and status codes as the location list, passing the posted object
        /// to the department query instead.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SourceTypeDepartmentDropDownList()
        {
            List<CommonSourceTypeResponse> SourceTypeObj = new List<CommonSourceTypeResponse>();
            CommonDataOut commonDataOutObj;
            try
            {
                CalenderEventMaster CalenderEventMasterObj;

                using (var sr = new System.IO.StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string JSONbody = body;
                    CalenderEventMasterObj = JsonConvert.DeserializeObject<CalenderEventMaster>(JSONbody.ToString());
                }

                SourceTypeObj = await _CalenderEventMasterDB.SourceTypeDepartmentDropDownList(CalenderEventMasterObj);

                commonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SourceTypeObj)),
                    StatusCode = 1,
                    StatusMessage = "Success"

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Reads no request body, because the organisation list query takes no arguments. The
        /// result depends only on the connection string chosen in the constructor.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SourceTypeOrganizationDropDownList()
        {
            List<CommonSourceTypeResponse> SourceTypeObj = new List<CommonSourceTypeResponse>();
            CommonDataOut commonDataOutObj;
            try
            {
                SourceTypeObj = await _CalenderEventMasterDB.SourceTypeOrganizationDropDownList();

                commonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SourceTypeObj)),
                    StatusCode = 1,
                    StatusMessage = "Success"

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Saves a new event when Id &lt;= 0 or updates an existing one, then saves its assignment
        /// sources. The reply's Data is the encrypted id or code returned by the event save.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateCalenderEvent()
        {

            CommonDataOut commonDataOutObj;
            try
            {
                CalenderEventMaster CalenderEventMasterObj;
                using (StreamReader reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string JSONbody = body;
                    CalenderEventMasterObj = JsonConvert.DeserializeObject<CalenderEventMaster>(JSONbody.ToString());
                }
                int statusCode = 0;
                string statusMessage = string.Empty;
                //Check Reference
                bool value = false;
                // Only an update that marks the record obsolete triggers the reference check. A
                // referenced record is rejected with -104 before anything is written, so the
                // inactivation never partly applies.
                if (CalenderEventMasterObj.Id > 0 && CalenderEventMasterObj.IsObsolete == true)
                {
                    value = await CommonFunction.IsReferedInTransaction(CalenderEventMasterObj.Id, TableEnum.sSupport_tCalenderEventMaster, true);
                    if (value == true)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                            StatusCode = -104,
                            StatusMessage = "Record referred cannot be InActive",
                        };
                    }
                }
                // A positive result is the saved event's id. -103 maps to StatusCode 3, -101 maps
                // to 0 with a duplicate-title message, and any other non-positive value maps to
                // -1. For example, an update of Id 12 that returns 12 gives StatusCode 1 with
                // "Updated Successfully" and Data holding the encrypted 12.
                int CalenderEventId = await _CalenderEventMasterDB.CreateorUpdateCalenderEvent(CalenderEventMasterObj);
                if (CalenderEventId > 0)
                {
                    // Assignment sources are written only after the event save succeeds, because
                    // each one needs the event id. A null or empty list skips this step.
                    if (CalenderEventMasterObj.CalenderAssignmentSourceList != null && CalenderEventMasterObj.CalenderAssignmentSourceList.Count > 0)
                    {
                        List<CalenderAssignmentSource> ObjCalenderAssignmentSourceList = CalenderEventMasterObj.CalenderAssignmentSourceList;
                        foreach (CalenderAssignmentSource calenderAssignmentSource in ObjCalenderAssignmentSourceList)
                        {
                            // Stamps the returned event id on every source, so sources of a newly
                            // inserted event link to its new id.
                            calenderAssignmentSource.CalenderEventMasterId = CalenderEventId;
                        }
                        // Title, dates, OrgId and IsSendMail are passed along with the sources.
                        // The reply's status is built only from the event save's result, not from
                        // this call.
                        await _CalenderEventMasterDB.CreateorUpdateCalenderEventAssignmentSource(ObjCalenderAssignmentSourceList, CalenderEventMasterObj.Title, CalenderEventMasterObj.StartDate, CalenderEventMasterObj.EndDate, CalenderEventMasterObj.OrgId, CalenderEventMasterObj.IsSendMail);
                    }

                    // The message is chosen from the posted Id, not the returned one. A new record
                    // therefore reads "Saved Successfully" even though the result is its freshly
                    // assigned id.
                    if (CalenderEventMasterObj.Id <= 0)
                    {
                        statusMessage = "Saved Successfully";
                    }
                    else
                    {
                        statusMessage = "Updated Successfully";
                    }
                    statusCode = 1;
                }
                else if (CalenderEventId == -103)
                {
                    statusCode = 3;
                    statusMessage = "No record found!!!";
                }
                else if (CalenderEventId == -101)
                {
                    statusCode = 0;
                    statusMessage = "Title already exist";
                }
                else
                {
                    if (CalenderEventMasterObj.Id <= 0)
                    {
                        statusMessage = "Error in Saving";
                    }
                    else
                    {
                        statusMessage = "Error in Updation";
                    }
                    statusCode = -1;
                }
                commonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CalenderEventId)),
                    StatusCode = statusCode,
                    StatusMessage = statusMessage
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Uses the same empty-or-null rule as the dropdown lists: 3 with null Data when nothing is
        /// found, 1 with encrypted JSON otherwise, and -1 on any exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCalenderEventMasterList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                CalenderEventMaster CalenderEventMasterObj;
                using (var reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string JSONbody = body;
                    CalenderEventMasterObj = JsonConvert.DeserializeObject<CalenderEventMaster>(JSONbody.ToString());
                }

                List<CalenderEventMaster> CalenderEventMasterList = await _CalenderEventMasterDB.GetCalenderEventMasterList(CalenderEventMasterObj);

                commonDataOutObj = new CommonDataOut
                {
                    Data = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CalenderEventMasterList)) : null,
                    StatusCode = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? 1 : 3,
                    StatusMessage = CalenderEventMasterList != null && CalenderEventMasterList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Handles a single object rather than a list. A null result gives StatusCode 3 and
        /// anything else gives 1; there is no empty-collection case.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCalenderEventMasterById()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                CalenderEventMaster CalenderEventMasterObj;
                using (var reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string JSONbody = body;
                    CalenderEventMasterObj = JsonConvert.DeserializeObject<CalenderEventMaster>(JSONbody.ToString());
                }

                CalenderEventMaster CalenderEventMasterList = await _CalenderEventMasterDB.GetCalenderEventMasterById(CalenderEventMasterObj);

                commonDataOutObj = new CommonDataOut
                {
                    Data = CalenderEventMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CalenderEventMasterList)) : null,
                    StatusCode = CalenderEventMasterList != null ? 1 : 3,
                    StatusMessage = CalenderEventMasterList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Runs the reference check before deleting. A referenced record is refused with -104
        /// without the delete ever being called.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteCalenderEventMaster()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                CalenderEventMaster CalenderEventMasterObj;

                using (var sr = new System.IO.StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    string JSONbody = body;
                    CalenderEventMasterObj = JsonConvert.DeserializeObject<CalenderEventMaster>(JSONbody.ToString());
                }

                bool IsRefered = await _CalenderEventMasterDB.IsReffered(CalenderEventMasterObj);

                if (IsRefered == false)
                {
                    int statuscode = 0;
                    string StatusMessage = string.Empty;
                    int RetVal = await _CalenderEventMasterDB.DeleteCalenderEventMaster(CalenderEventMasterObj);
                    // StatusCode starts as the raw result, so a positive value passes through
                    // unchanged. A result of 1 gives StatusCode 1, while a result of 7 gives
                    // StatusCode 7, both with "Success".
                    statuscode = RetVal;
                    if (RetVal > 0)
                    {
                        StatusMessage = "Success";
                    }
                    else if (RetVal == -101)
                    {
                        // Here -101 means no record, unlike the save path, where the same code
                        // means a duplicate title.
                        statuscode = -101;
                        StatusMessage = "No record found!!!";
                    }
                    else if (RetVal == -104)
                    {
                        statuscode = -104;
                        StatusMessage = "Referral record Cannot be Deleted";
                    }
                    else
                    {
                        // Any other non-positive result, including 0, is collapsed into -1.
                        statuscode = -1;
                        StatusMessage = "Error in Deleting";
                    }
                    commonDataOutObj = new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statuscode)),
                        StatusCode = statuscode,
                        StatusMessage = StatusMessage
                    };
                }
                else
                {
                    // Gives the same reply as a -104 from the delete itself, so callers see one
                    // code for a referenced record whichever check caught it.
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                        StatusCode = -104,
                        StatusMessage = "Referral record Cannot be Deleted",
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut()
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }
    }
}
