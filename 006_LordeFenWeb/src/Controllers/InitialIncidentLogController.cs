/*
 * Serves the versioned, bearer-authenticated API for initial incident reports: saving and listing
 * incident logs, loading one log with its injured people, saving and reading injured-person
 * records, and returning the dropdown lists the entry screens need. Each action reads the raw JSON
 * body itself, deserializes it with Newtonsoft, copies OrgId, StoreLocationId, UserId and similar
 * headers into the controller's fields, and calls data-access helpers built from the connection
 * string chosen in the constructor. Results come back in a CommonDataOut whose StatusCode is 1 for
 * success, 3 for no data, 0 for a duplicate log and -1 for errors. The Data payload is JSON passed
 * through Common.EncryptAPIData_unicode. AddDepartmentHeadInTeam runs only after a successful log
 * save and reads the fields that save action has just set.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Data.SqlTypes;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// InitialIncidentLogController
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class InitialIncidentLogController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor; every data-access property below builds its helper from
        /// this value, so all calls in one request go to the same organisation's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// These fields start from SecuritySession.UserProfile when a profile exists. Most actions
        /// then overwrite them from request headers, so within an action the header values win over
        /// the session values.
        /// </summary>
        public int cOrgId;
        public int cLocationId;
        public int cStoreLocationId;
        public long cUserSourceId;
        public long cUserId;
        public string cSessionId;

        /// <summary>
        /// Chooses the connection string by organisation. The OrgId header is used only when it is
        /// non-empty and there is no session profile; otherwise the profile's OrgId is used.
        /// Example: header "7" with no profile selects org 7, while header "7" with a profile for
        /// org 3 selects org 3.
        /// </summary>
        public InitialIncidentLogController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            this._context = context;
            this._Configuration = configuration;

            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse runs in the constructor, outside any action's try/catch, so a
                // non-numeric OrgId header throws FormatException before an action can build its
                // error response.
                this.strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), this._Configuration);
            }
            else
            {
                this.strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, this._Configuration);
            }

            // Without a profile these fields keep their defaults (0 or null) until an action
            // assigns them from headers.
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cLocationId = SecuritySession.UserProfile.LocationId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cUserSourceId = SecuritySession.UserProfile.UserSourceId;
                cUserId = SecuritySession.UserProfile.UserId;
                cSessionId = SecuritySession.UserProfile.SessionId;
            }
        }

        /// <summary>
        /// Each read of this property creates a new InitialIncidentLogDB, so two calls in one
        /// action use two separate instances; the controller keeps no data-access state between
        /// calls.
        /// </summary>
        private InitialIncidentLogDB IncidentLogDB
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }
        private InitialIncidentTeamFormationDB incidentTeamFormationDB
        {
            get { return new InitialIncidentTeamFormationDB(strConnectionString); }
        }
        public CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }

        /// <summary>
        /// Unlike the DB helpers, CommonFunction also receives the configuration and the HTTP
        /// context accessor.
        /// </summary>
        private CommonFunction _CommonFunction
        {
            get { return new CommonFunction(strConnectionString, _Configuration, _context); }
        }

        /// <summary>
        /// API to save or update incident log details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateInitialIncidentLog()
        {
            // Updates when the body's Id is above 0. Otherwise it first checks by IIRNo and
            // IncidentId within the header org and store, and returns StatusCode 0 if a match
            // exists. A positive "Id" from the save counts as success; the log's department head
            // is then added as a team and the new or updated id is returned.
            CommonDataOut CommonData = new CommonDataOut();
            try
            {
                int initialIncidentId = 0;
                Dictionary<string, string> resultKeyValuePair = new Dictionary<string, string>();
                InitialIncidentLogDetail requestParam;
                // The actions take no parameters, so the body is read by hand. Disposing the
                // StreamReader also disposes Request.Body, so the body cannot be read again later
                // in the request.
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    requestParam = JsonConvert.DeserializeObject<InitialIncidentLogDetail>(body.ToString());
                }
                // StringValues.ToString() gives "" for a missing header, and Convert.ToInt32("")
                // throws FormatException. That lands in the catch block with status -1.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                // With a body of "null", the dictionary stays empty but non-null, so the ["Id"]
                // lookup below throws KeyNotFoundException and the request ends in the catch block
                // with -1.
                if (requestParam != null)
                {
                    if (requestParam.Id > 0)
                    {
                        // Argument order here is store location, org, user; the injured-people
                        // save further down passes org before store location.
                        resultKeyValuePair = await IncidentLogDB.InitialIncidentLogAddUpdate(requestParam, cStoreLocationId, cOrgId, cUserId);
                    }
                    else
                    {
                        bool isIIRExists = await IncidentLogDB.CheckIfIIRExists(requestParam.IIRNo, requestParam.IncidentId, cOrgId, cStoreLocationId);
                        if (!isIIRExists)
                        {
                            resultKeyValuePair = await IncidentLogDB.InitialIncidentLogAddUpdate(requestParam, cStoreLocationId, cOrgId, cUserId);
                        }
                        else
                        {
                            CommonData.StatusCode = 0;
                            CommonData.StatusMessage = "Record already exists";
                            return CommonData;
                        }
                    }
                }

                if (resultKeyValuePair != null)
                {
                    // This branch is reached after either an insert or an update, so the same "Id"
                    // key carries the new id or the updated one.
                    initialIncidentId = Convert.ToInt32(resultKeyValuePair["Id"].ToString());

                    if (Convert.ToInt32(resultKeyValuePair["Id"].ToString()) > 0)
                    {
                        //To Insert department head to involved person list and Auto enter supervisor/manager (Department Head) as the first person when the department is selected
                        if (requestParam.DepartmentId.HasValue)
                        { await AddDepartmentHeadInTeam(Convert.ToInt32(resultKeyValuePair["Id"].ToString()), requestParam.DepartmentId.Value); }

                        CommonData.StatusCode = 1;
                        CommonData.StatusMessage = "Success";
                        // An id of 42 serializes to the JSON text "42" before encryption.
                        CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(initialIncidentId));
                    }
                    else
                    {
                        CommonData.StatusCode = -1;
                        // The message depends on the returned id, not on the request. A returned
                        // "0" gives "Error on saving", and a returned "-1" gives "Error on
                        // updation".
                        CommonData.StatusMessage = initialIncidentId == 0 ? "Error on saving" : "Error on updation";
                        return CommonData;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including bad headers and missing keys, is logged through
                // Serilog and mapped to the same generic -1 message.
                Log.Error(ex, ex.Message);
                CommonData.StatusCode = -1;
                CommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return CommonData;
        }

        /// <summary>
        /// Add department Head in team formation View
        /// </summary>
        /// <param name="incidentLogId"></param>
        /// <param name="departmentId"></param>
        /// <returns></returns>
        private async Task AddDepartmentHeadInTeam(int incidentLogId, int departmentId)
        {
            // Looks up the department's head, and a result of 0 means no head, so no team is
            // created. Otherwise it inserts a team header with the head as leader, then one detail
            // row for the same employee under the returned header id. Exceptions are logged and
            // swallowed so the caller's save still succeeds.
            try
            {
                long departmentHeadId = await incidentTeamFormationDB.GetIncidentLogDepartmentHead(departmentId);
                if (departmentHeadId != 0)
                {
                    // The company id is fetched separately because the detail row records the
                    // employee's company alongside the department.
                    int companyId = await incidentTeamFormationDB.GetEmployeeCompanyId(departmentHeadId);
                    InitialIncidentTeamFormation requestParam = new InitialIncidentTeamFormation
                    {
                        IncidentId = incidentLogId,
                        TeamLeaderId = departmentHeadId,
                        OrgId = cOrgId,
                        StoreLocationId = cStoreLocationId,
                        IsObsolete = false,
                        InitialTeamFormationDetailsList = new List<InitialTeamFormationDetail>()
                        {
                            new InitialTeamFormationDetail()
                            {
                                // TeamFormationId stays 0 in the object; the header id returned by
                                // IncidentTeamFormationAdd is passed to TeamFormationDetailAdd as
                                // its own argument.
                                TeamFormationId = 0,
                                EmployeeId = departmentHeadId,
                                DepartmentId = departmentId,
                                CompanyId = companyId,
                                OrgId = cOrgId,
                                StoreLocationId = cStoreLocationId,
                                IsObsolete = false
                            }
                        },
                        InitialTeamFormationReviewerList = new List<InitialTeamFormationReviewer>()
                    };
                    // UserId and OrgId are read again from headers, but cStoreLocationId is not;
                    // it keeps the value set by the calling action. The OrgId fields in
                    // requestParam were filled from cOrgId before this re-read.
                    cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                    cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                    long inserted = await incidentTeamFormationDB.IncidentTeamFormationAdd(requestParam, cOrgId, cUserId);
                    // The details list is built above with exactly one entry, so the count test
                    // holds whenever the header insert returns a positive id.
                    if (inserted > 0 && requestParam.InitialTeamFormationDetailsList.Count > 0)
                    {
                        await incidentTeamFormationDB.TeamFormationDetailAdd(requestParam.InitialTeamFormationDetailsList, inserted, cOrgId, cUserId);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// API to get incidentlog list
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetInitialIncidentLogList()
        {
            // Fills in an open date range where the client sent none, reads four headers, and
            // fetches the matching logs. For each row it then queries the completed-screen state
            // to set IsInvestigationStarted before the list is returned.
            CommonDataOut CommonData = new CommonDataOut();
            try
            {
                InitialIncidentLogDetail requestParam;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    requestParam = JsonConvert.DeserializeObject<InitialIncidentLogDetail>(body.ToString());
                }
                if (!string.IsNullOrEmpty(requestParam.SearchFromDate))
                {
                    // Convert.ToDateTime parses with the current culture; text it cannot parse
                    // throws and the request returns -1.
                    requestParam.FromDate = Convert.ToDateTime(requestParam.SearchFromDate);
                }
                else
                {
                    // The lower bound is SqlDateTime.MinValue, the smallest value SQL Server's
                    // datetime type accepts, round-tripped through its string form with the
                    // current culture.
                    requestParam.FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString());
                }
                if (!string.IsNullOrEmpty(requestParam.SearchToDate))
                {
                    requestParam.ToDate = Convert.ToDateTime(requestParam.SearchToDate);
                }
                else
                {
                    requestParam.ToDate = DateTime.MaxValue;
                }
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                // This action also requires the UserSourceId header; the save actions do not read
                // it.
                cUserSourceId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserSourceId"].ToString());
                List<InitialIncidentLogDetail> InitialIncidentLogList = await IncidentLogDB.InitialIncidentLogGet(requestParam, cUserSourceId, cStoreLocationId, cOrgId, cUserId);
                // One InvestigationView is reused for every row with only IncidentId changed, so
                // each log row costs one extra database call.
                InvestigationView investigation = new InvestigationView();
                investigation.OrgId = cOrgId;
                investigation.StoreLocationId = cStoreLocationId;
                if (InitialIncidentLogList != null && InitialIncidentLogList.Count > 0)
                {
                    //isInvestigationStarted
                    foreach (InitialIncidentLogDetail result in InitialIncidentLogList)
                    {
                        investigation.IncidentId = result.Id;
                        List<CompletedScreens> getCompletedScreenClass = await IncidentLogDB.GetSetCompletedScreenClass(investigation);
                        // Takes Completed from the first CompletedScreens entry. If the list comes
                        // back empty, FirstOrDefault returns null, and the exception sends the
                        // whole request to the catch block with -1.
                        result.IsInvestigationStarted = getCompletedScreenClass.FirstOrDefault().Completed;
                    }
                }
                else
                {
                    CommonData.StatusCode = 3;
                    CommonData.StatusMessage = "Data Not Found";
                    return CommonData;
                }

                CommonData.StatusCode = 1;
                CommonData.StatusMessage = "Success";
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InitialIncidentLogList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonData.StatusCode = -1;
                CommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return CommonData;
        }

        /// <summary>
        /// GetIncidentLogDetails
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetIncidentLogDetails()
        {
            // Reuses the list query but clears the IIR number, location and type filters and opens
            // the date range, so only the other fields from the body narrow the result. The first
            // matching log is returned with its injured people.
            CommonDataOut CommonData = new CommonDataOut();
            try
            {
                InitialIncidentLogDetail requestParam;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    requestParam = JsonConvert.DeserializeObject<InitialIncidentLogDetail>(body.ToString());
                }

                // A "null" body leaves requestParam null, so this assignment throws and the
                // response is -1.
                requestParam.IIRNo = string.Empty;
                requestParam.IncidentLocationId = 0;
                requestParam.IncidentTypeId = 0;
                requestParam.FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString());
                requestParam.ToDate = DateTime.MaxValue;
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                cUserSourceId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserSourceId"].ToString());
                List<InitialIncidentLogDetail> InitialIncidentLog = await IncidentLogDB.InitialIncidentLogGet(requestParam, cUserSourceId, cStoreLocationId, cOrgId, cUserId);
                if (InitialIncidentLog == null || InitialIncidentLog.Count == 0)
                {
                    CommonData.StatusCode = 3;
                    CommonData.StatusMessage = "Data Not Found";
                    return CommonData;
                }
                InitialIncidentLogDetail IncidentDetails = InitialIncidentLog.FirstOrDefault();
                // The victim lookup gets 0 as its first argument and the log's Id as its second,
                // the same positions GetInjuredPeopleDetails uses for the victim Id and
                // IncidentId.
                List<InitialIncidentVictim> injuredPeopleDetails = await IncidentLogDB.InitialIncidentInjuredPeopleGet(0, IncidentDetails.Id, cOrgId, cStoreLocationId);
                // Wraps the log and its victims so the client gets one JSON object with
                // InitialIncidentLogDetail and IncidentVictims keys.
                IncidentLogDetails v = new IncidentLogDetails { InitialIncidentLogDetail = IncidentDetails, IncidentVictims = injuredPeopleDetails };
                CommonData.StatusCode = 1;
                CommonData.StatusMessage = "Success";
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(v));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonData.StatusCode = -1;
                CommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return CommonData;
        }

        /// <summary>
        /// API to save or update injured people details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateInjuredPeople()
        {
            // Saves one injured-person record with a single data-access call and no duplicate
            // check. A positive returned "Id" is sent back encrypted; otherwise the error message
            // depends on the Id in the request.
            CommonDataOut CommonData = new CommonDataOut();
            try
            {
                Dictionary<string, string> resultKeyValuePair = new Dictionary<string, string>();
                InitialIncidentVictim incidentVictimDetails;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    incidentVictimDetails = JsonConvert.DeserializeObject<InitialIncidentVictim>(body.ToString());
                }
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                cUserId = Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                // A "null" body leaves the dictionary empty, so the ["Id"] lookup throws
                // KeyNotFoundException and the response is -1.
                if (incidentVictimDetails != null)
                {
                    resultKeyValuePair = await IncidentLogDB.InitialIncidentInjuredPeopleAddUpdate(incidentVictimDetails, cOrgId, cStoreLocationId, cUserId);
                }

                if (resultKeyValuePair != null)
                {
                    int InjuredPeopleId = Convert.ToInt32(resultKeyValuePair["Id"].ToString());

                    if (Convert.ToInt32(resultKeyValuePair["Id"].ToString()) > 0)
                    {
                        CommonData.StatusCode = 1;
                        CommonData.StatusMessage = "Success";
                        CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InjuredPeopleId));
                    }
                    else
                    {
                        CommonData.StatusCode = -1;
                        // Here the message follows the incoming Id. Id 0 gives "Error on saving",
                        // and any other Id gives "Error on updation".
                        CommonData.StatusMessage = incidentVictimDetails.Id == 0 ? "Error on saving" : "Error on updation";
                        return CommonData;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonData.StatusCode = -1;
                CommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return CommonData;
        }


        /// <summary>
        /// API to get InitialInjuredPeopleDetails
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetInjuredPeopleDetails()
        {
            // Queries injured people by the body's Id and IncidentId. When IncidentId is positive,
            // the result is narrowed again in memory. An empty or "null" body yields status 3,
            // because the list stays empty and the headers are never read.
            CommonDataOut CommonData = new CommonDataOut();
            InitialIncidentVictim data;
            List<InitialIncidentVictim> InitialIncidentHeaderList;
            try
            {
                InitialIncidentVictim filterData = new InitialIncidentVictim();
                data = new InitialIncidentVictim();
                string body;
                using (var reader = new StreamReader(Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                    filterData = JsonConvert.DeserializeObject<InitialIncidentVictim>(body.ToString());
                }

                InitialIncidentHeaderList = new List<InitialIncidentVictim>();
                if (filterData != null)
                {
                    cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                    cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                    InitialIncidentHeaderList = await IncidentLogDB.InitialIncidentInjuredPeopleGet(filterData.Id, filterData.IncidentId, cOrgId, cStoreLocationId);
                    if (InitialIncidentHeaderList != null && InitialIncidentHeaderList.Count > 0 && filterData.IncidentId > 0)
                    {
                        // Example: for IncidentId 12, rows returned for incidents 12 and 15 are
                        // cut down to the rows for 12.
                        InitialIncidentHeaderList = InitialIncidentHeaderList.AsEnumerable().Where(e => e.IncidentId == filterData.IncidentId).ToList();
                    }
                }
                if (InitialIncidentHeaderList == null || InitialIncidentHeaderList.Count == 0)
                {
                    CommonData.StatusCode = 3;
                    CommonData.StatusMessage = "Data Not Found";
                    return CommonData;
                }

                CommonData.StatusCode = 1;
                CommonData.StatusMessage = "Success";
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InitialIncidentHeaderList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonData.StatusCode = -1;
                CommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return CommonData;
        }

        /// <summary>
        /// GetDropDownsList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDropdownsList()
        {
            // Needs positive LocationId and OrgId headers. Otherwise CommonData is returned
            // without any StatusCode, StatusMessage or Data being set. The nine lists are loaded
            // one after another, each awaited before the next.
            CommonDataOut CommonData = new CommonDataOut();
            Dropdwons dropdwonList = new Dropdwons();
            try
            {
                cLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["LocationId"].ToString());
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                if (cLocationId > 0 && cOrgId > 0)
                {
                    // The company list is the only one filtered by location as well as org; the
                    // others use the org alone.
                    dropdwonList.DepartmentList = await _CommonFunction.LoadMobDropDownsDepartmentMaster(cOrgId);
                    dropdwonList.CompanyList = await _CommonFunction.LoadMobDropDownsEmployeeCompanyMaster(cOrgId, cLocationId);
                    dropdwonList.ShiftList = await IncidentLogDB.GetShiftList(cOrgId);
                    dropdwonList.LocationList = await IncidentLogDB.GetIncidentLocationList(cOrgId);
                    dropdwonList.TypeList = await IncidentLogDB.GetIncidentTypeList(cOrgId);
                    dropdwonList.BodyPartList = await IncidentLogDB.GetBodyPartList(cOrgId);
                    dropdwonList.ReportTypeList = await IncidentLogDB.GetIncidentReportTypeList(cOrgId);
                    dropdwonList.SeverityTypeList = await IncidentLogDB.GetSeverityTypeList(cOrgId);
                    dropdwonList.FrequencyTypeList = await IncidentLogDB.GetFrequencyTypeList(cOrgId);
                    CommonData.StatusCode = 1;
                    CommonData.StatusMessage = "Success";
                    CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dropdwonList));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonData.StatusCode = -1;
                CommonData.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return CommonData;
        }

        /// <summary>
        /// IncidentLogDetails
        /// </summary>
        private class IncidentLogDetails
        {
            /// <summary>
            /// Exists only as the JSON shape returned by GetIncidentLogDetails; the property names
            /// become the response keys.
            /// </summary>
            public InitialIncidentLogDetail InitialIncidentLogDetail { get; set; }
            public List<InitialIncidentVictim> IncidentVictims { get; set; }
        }

        /// <summary>
        /// Dropdwons
        /// </summary>
        private class Dropdwons
        {
            /// <summary>
            /// Used only to serialize GetDropdownsList's response; each property name becomes a
            /// JSON key holding a SelectListItem list.
            /// </summary>
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> DepartmentList { get; set; }
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> CompanyList { get; set; }
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> LocationList { get; set; }
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> TypeList { get; set; }
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> BodyPartList { get; set; }
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ShiftList { get; set; }
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ReportTypeList { get; set; }
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> SeverityTypeList { get; set; }
            public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> FrequencyTypeList { get; set; }
        }
    }
}
