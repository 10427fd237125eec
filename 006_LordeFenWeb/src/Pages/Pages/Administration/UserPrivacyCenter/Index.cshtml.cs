/*
 * Runs a participant's privacy center page. It reads the current user's task permissions on GET
 * and accepts new or resubmitted privacy requests. Its AJAX handlers return privacy notices,
 * consents, the user's own requests, a request's detail and history log, and the consent form log.
 * Identity (org, user, participant source id and type) always comes from
 * SecuritySession.UserProfile, never from the posted data. Handlers write an audit entry through
 * AuditHelper, call PrivacyRequestManagementDA with the connection string resolved in the
 * constructor, and turn DataSet tables into JSON text with DataTableToJSONArray. Errors caught
 * inside a handler are logged with Serilog and answered with an empty or generic failure payload.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Serilog;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Business.Administration.PrivacyCenter;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework;
using System.Data;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.Administration.UserPrivacyCenter
{
    /// <summary>
    /// Relies on MasterPageModel for _httpContextAccessor, getconnectionstring and SetScreenTitle.
    /// The base constructor receives the injected options, while this class keeps its own
    /// connection strings built from IConfiguration.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Resolved once per page instance from IConfiguration rather than from the injected
        /// options. Every data access object and the screen title lookup use this value.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        /// <summary>
        /// Filled from the hdnNavId query parameter in the constructor, so it is set on every
        /// request to this page, GET or POST alike.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// These four flags stay false unless GetPermission runs, and only OnGet calls it. They
        /// therefore keep their defaults while the AJAX handlers run.
        /// </summary>
        public bool AllowCreate { get; private set; }
        public bool AllowEdit { get; private set; }
        public bool AllowDelete { get; private set; }
        public bool AllowRead { get; private set; }

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which takes the resolved connection strings as an
            // argument.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Administration.PrivacyCenterUser, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }

        public void OnGet()
        {
            try
            {
                // GetPermission catches its own errors, so this outer catch only sees failures
                // that escape it.
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Makes four checks against the same PrivacyCenterUser task, one per permission type. If
        /// one check throws, the flags set before it keep their values and the rest stay false.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Administration.PrivacyCenterUser, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Administration.PrivacyCenterUser, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Administration.PrivacyCenterUser, PermissionType.Delete);
                AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.Administration.PrivacyCenterUser, PermissionType.Read);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    
        /// <summary>
        /// Builds a new data access object on every read of the property. A handler that calls it
        /// twice, such as a save followed by a log insert, works with two separate instances.
        /// </summary>
        private PrivacyRequestManagementDA _PrivacyRequestManagementDA
        {
            get
            {
                return new PrivacyRequestManagementDA(strConnectionString);
            }
        }

        /// <summary>
        /// Reply codes are: -102 for a non-positive type, -105 for a data request with no sub type,
        /// -103 for an empty description, -101 when the store reports a duplicate, 1 on full
        /// success, and -104 otherwise. An Id of 0 creates a new request; a positive Id resubmits
        /// an existing one.
        /// </summary>
        public async Task<ActionResult> OnPostSavePrivacyCenterRequest(short type, string requestDescription, int Id = 0, short DataRequestType = 0)
        {
            int result = 0;
            int requestLogResult = 0;
            string successMessage = string.Empty;
            try
            {
                if (type <= 0)
                {
                    return new JsonResult(new { IsSuccess = -102, Message = "Something went wrong" });
                }

                // Only data requests need a sub type; the other request types are stored with
                // DataRequestTypeId 0.
                if (type == (int)PrivacyRequestType.DataRequest && DataRequestType == 0)
                {
                    return new JsonResult(new { IsSuccess = -105, Message = "Please select data request type" });
                }

                if (string.IsNullOrWhiteSpace(requestDescription))
                {
                    // Chooses the prompt by type. A type that matches none of the three known
                    // values gets the generic prompt.
                    return new JsonResult(new { IsSuccess = -103, Message = type == (int)PrivacyRequestType.DataRequest ? "Please add data request description." : type == (int)PrivacyRequestType.DataDeletion ? "Please add data deletion request description." : type == (int)PrivacyRequestType.Grievance ? "Please add grievance description." : "Please add request description." });
                }

                PrivacyRequestManagement PrivacyRequestManagement = new PrivacyRequestManagement();
                PrivacyRequestManagement.Id = Id;
                // The owner and organisation come from the session, so a caller cannot file a
                // request for someone else. OrgId and the source type are narrowed to short to fit
                // the entity.
                PrivacyRequestManagement.OrgId = (short)SecuritySession.UserProfile.OrgId;
                PrivacyRequestManagement.RequestType = type;
                PrivacyRequestManagement.ParticipantSourceId = SecuritySession.UserProfile.UserSourceId;
                PrivacyRequestManagement.ParticipantSourceTypeId = (short)SecuritySession.UserProfile.UserSourceTypeId;
                PrivacyRequestManagement.RequestDescription = requestDescription;
                // The request row is always stored as Submitted, even on resubmission. The
                // difference between a first submission and a resubmission is recorded only in the
                // log row written below.
                PrivacyRequestManagement.RequestStatus = (short)PrivacyRequestStatus.Submitted;
                PrivacyRequestManagement.DataRequestTypeId = DataRequestType;
                PrivacyRequestManagement.UserId = SecuritySession.UserProfile.UserId;

                // A positive result is the request's id and becomes PrivacyRequestId on the log
                // row. -101 marks a duplicate, and any other value leads to the -104 reply.
                result = await _PrivacyRequestManagementDA.AddOrUpdatePrivacyRequestManagement(PrivacyRequestManagement);

                // If type matches none of these branches, successMessage stays empty, and both the
                // audit entry and the success reply carry that empty text.
                if (type == (int)PrivacyRequestType.DataRequest)
                {
                    successMessage = "Data correction submitted successfully.";
                }
                else if (type == (int)PrivacyRequestType.DataDeletion)
                {
                    successMessage = "Data deletion submitted successfully.";
                }
                else if (type == (int)PrivacyRequestType.Grievance)
                {
                    successMessage = "Grievance submitted successfully.";
                }

                if (result > 0)
                {
                    // The request is already stored when this runs. If the log insert below fails,
                    // the caller still gets -104 even though the request and this audit entry
                    // exist.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.Save.ToString(), 0, successMessage, 3, 2023);
                    PrivacyRequestManagementLog privacyRequestManagementLog = new PrivacyRequestManagementLog();
                    privacyRequestManagementLog.Id = 0;
                    privacyRequestManagementLog.PrivacyRequestId = result;
                    privacyRequestManagementLog.Remark = requestDescription;
                    // For example, Id 0 gives a Submitted log entry, while Id 42 gives a
                    // Re_Submitted one.
                    privacyRequestManagementLog.RequestStatusId = Id > 0 ? (short)PrivacyRequestStatus.Re_Submitted : (short)PrivacyRequestStatus.Submitted;
                    privacyRequestManagementLog.UserTypeId = (short)PrivacyLogUserType.Participant;
                    privacyRequestManagementLog.UserId = SecuritySession.UserProfile.UserId;

                    int getRequestLog = await _PrivacyRequestManagementDA.AddPrivacyRequestManagementLog(privacyRequestManagementLog);

                    requestLogResult = getRequestLog;

                    // A non-positive log result falls through to the generic -104 reply.
                    if (requestLogResult > 0)
                    {
                        return new JsonResult(new { IsSuccess = 1, Message = successMessage });
                    }
                }
                else if (result == -101)
                {
                    // Passes the store's duplicate code straight through to the client.
                    return new JsonResult(new { IsSuccess = -101, Message = "Same request already exist." });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after a caught exception, a failed log insert, or a save result that is
            // neither positive nor -101.
            return new JsonResult(new { IsSuccess = -104, Message = "Something went wrong." });
        }


        /// <summary>
        /// ResponseData holds JSON text, and JsonResult then encodes that text as a string, so the
        /// client must parse it a second time. An empty string means no table came back or an error
        /// was logged.
        /// </summary>
        public async Task<ActionResult> OnGetListPrivacyNotice()
        {
            string Response = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.View.ToString(), 0, "View list privacy notice", 3, 2023);

                // Asks for the PrivacyPolicy notice type, limited to the session user's
                // organisation.
                DataSet result = await _PrivacyRequestManagementDA.ListPrivacyNotice((short)PrivacyPolicyType.PrivacyPolicy, (short)SecuritySession.UserProfile.OrgId);
                if (result != null && result.Tables.Count > 0)
                {
                    Response = DataTableToJSONArray(result.Tables[0], true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { ResponseData = Response });
        }

        /// <summary>
        /// Fetches a single notice by Id, limited to the session organisation. A missing notice
        /// gives an empty ResponseData, just as a failure does.
        /// </summary>
        public async Task<ActionResult> OnGetGetPrivacyNotice(int Id)
        {
            string Response = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.View.ToString(), 0, "View privacy notice", 3, 2023);

                DataSet result = await _PrivacyRequestManagementDA.GetPrivacyNotice(Id, (short)SecuritySession.UserProfile.OrgId);
                if (result != null && result.Tables.Count > 0)
                {
                    Response = DataTableToJSONArray(result.Tables[0], true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { ResponseData = Response });
        }
        /// <summary>
        /// Same flow as OnGetListPrivacyNotice, but reads consents. It passes the same
        /// PrivacyPolicy type value.
        /// </summary>
        public async Task<ActionResult> OnGetListPrivacyConsent()
        {
            string Response = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.View.ToString(), 0, "View list Privacy consent", 3, 2023);

                DataSet result = await _PrivacyRequestManagementDA.ListPrivacyConsent((short)PrivacyPolicyType.PrivacyPolicy, (short)SecuritySession.UserProfile.OrgId);
                if (result != null && result.Tables.Count > 0)
                {
                    Response = DataTableToJSONArray(result.Tables[0], true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { ResponseData = Response });
        }

        /// <summary>
        /// Fetches a single consent by Id within the session organisation. It returns empty text
        /// when nothing is found or an error occurs.
        /// </summary>
        public async Task<ActionResult> OnGetGetPrivacyConsent(int Id)
        {
            string Response = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.View.ToString(), 0, "View privacy consent", 3, 2023);

                DataSet result = await _PrivacyRequestManagementDA.GetPrivacyConsent(Id, (short)SecuritySession.UserProfile.OrgId);
                if (result != null && result.Tables.Count > 0)
                {
                    Response = DataTableToJSONArray(result.Tables[0], true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { ResponseData = Response });
        }

        /// <summary>
        /// The search is always tied to the session participant's source id and type, with status
        /// fixed to All. Only privacy type and request id come from the caller.
        /// </summary>
        public async Task<ActionResult> OnGetListPrivacyRequest(short privacyRequestType, short statusId, string requestId)
        {
            string Response = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.View.ToString(), 0, "View list privacy request", 3, 2023);

                PrivacyRequestSearch privacyRequestSearch = new PrivacyRequestSearch();
                // A missing requestId is sent as an empty string rather than null.
                privacyRequestSearch.RequestId = requestId == null ? string.Empty : requestId;
                privacyRequestSearch.UserTypeId = (short)PrivacyLogUserType.Participant;
                privacyRequestSearch.PrivacyRequestType = privacyRequestType;
                privacyRequestSearch.RequestStatusId = (short)PrivacyRequestStatus.All;
                privacyRequestSearch.ParticipantSourceId = SecuritySession.UserProfile.UserSourceId;
                privacyRequestSearch.ParticipantSourceTypeId = (short)SecuritySession.UserProfile.UserSourceTypeId;

                DataSet result = await _PrivacyRequestManagementDA.ListPrivacyRequest(privacyRequestSearch);
                if (result != null && result.Tables.Count > 0)
                {
                    Response = DataTableToJSONArray(result.Tables[0], true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { ResponseData = Response });
        }

        /// <summary>
        /// Checks that the participant owns the request before loading its detail. The reply
        /// carries two JSON text fields, the request row and its history log.
        /// </summary>
        public async Task<ActionResult> OnGetGetPrivacyRequestDetailById(int Id, short privacyRequestType)
        {
            string PrivacyRequestDetail = string.Empty;
            string PrivacyRequestLog = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.View.ToString(), 0, "View privacy center request", 3, 2023);

                // Only a request that the signed-in participant's own list holds (as OnGetListPrivacyRequest
                // asks for it, of any status) is shown.
                PrivacyRequestSearch privacyRequestSearch = new PrivacyRequestSearch();
                privacyRequestSearch.RequestId = string.Empty;
                privacyRequestSearch.UserTypeId = (short)PrivacyLogUserType.Participant;
                privacyRequestSearch.PrivacyRequestType = privacyRequestType;
                privacyRequestSearch.RequestStatusId = (short)PrivacyRequestStatus.All;
                privacyRequestSearch.ParticipantSourceId = SecuritySession.UserProfile.UserSourceId;
                privacyRequestSearch.ParticipantSourceTypeId = (short)SecuritySession.UserProfile.UserSourceTypeId;
                DataSet ownRequests = await _PrivacyRequestManagementDA.ListPrivacyRequest(privacyRequestSearch);
                // A foreign or unknown Id gets the same empty reply as a request with no data. A
                // null DataSet throws here; the catch logs it and the method still returns the
                // empty reply.
                if (ownRequests.Tables.Count == 0 || !ownRequests.Tables[0].AsEnumerable().Any(row => Convert.ToInt32(row["Id"]) == Id))
                {
                    return new JsonResult(new { PrivacyRequestDetail = PrivacyRequestDetail, PrivacyRequestLog = PrivacyRequestLog });
                }

                // The detail is looked up by Id and session organisation once ownership has been
                // confirmed.
                DataSet PrivacyRequestManagement = await _PrivacyRequestManagementDA.GetPrivacyRequestDetail(Id, (short)SecuritySession.UserProfile.OrgId);
                if (PrivacyRequestManagement != null && PrivacyRequestManagement.Tables.Count > 0)
                {
                    PrivacyRequestDetail = DataTableToJSONArray(PrivacyRequestManagement.Tables[0], true);
                    // Assumes the DataSet holds a second table for the history log. If it holds
                    // only one, the indexer throws, the catch logs it, and the reply has the
                    // detail filled but an empty log.
                    PrivacyRequestLog = DataTableToJSONArray(PrivacyRequestManagement.Tables[1], true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { PrivacyRequestDetail = PrivacyRequestDetail, PrivacyRequestLog = PrivacyRequestLog });
        }


        /// <summary>
        /// Reads its input from the JSON body. A null body throws on the first check and ends in
        /// the -104 reply. Replies use the same codes as the save handler: -102, -103, 1 and -104.
        /// </summary>
        public async Task<ActionResult> OnPostUpdatePrivacyDetail([FromBody] UpdatePrivacyRequest updatePrivacyRequest)
        {
            int result = 0;
            int requestLogResult = 0;
            string successMessage = string.Empty;
            try
            {
                if (updatePrivacyRequest.Id <= 0)
                {
                    return new JsonResult(new { IsSuccess = -102, Message = "Something went wrong" });
                }

                if (string.IsNullOrWhiteSpace(updatePrivacyRequest.ResponseRemark))
                {
                    return new JsonResult(new { IsSuccess = -103, Message = "Response is required" });
                }

                PrivacyRequestManagement PrivacyRequestManagement = new PrivacyRequestManagement();
                PrivacyRequestManagement.Id = updatePrivacyRequest.Id;
                PrivacyRequestManagement.OrgId = (short)SecuritySession.UserProfile.OrgId;
                // The update sends RequestType 0 and leaves DataRequestTypeId unset. Only the Id,
                // owner, status and the new remark are meaningful here.
                PrivacyRequestManagement.RequestType = 0;
                PrivacyRequestManagement.ParticipantSourceId = SecuritySession.UserProfile.UserSourceId;
                PrivacyRequestManagement.ParticipantSourceTypeId = (short)SecuritySession.UserProfile.UserSourceTypeId;
                PrivacyRequestManagement.RequestDescription = updatePrivacyRequest.ResponseRemark;
                PrivacyRequestManagement.RequestStatus = (short)PrivacyRequestStatus.Re_Submitted;
                PrivacyRequestManagement.UserId = SecuritySession.UserProfile.UserId;

                result = await _PrivacyRequestManagementDA.AddOrUpdatePrivacyRequestManagement(PrivacyRequestManagement);

                if (result > 0)
                {
                    // Builds the label for the audit entry only. For example, a Grievance type
                    // with Id 15 gives "Updated Grievance Request successfully. Id: 15"; unknown
                    // types fall back to "Privacy Request".
                    string requestType = updatePrivacyRequest.RequestTypeId == (short)PrivacyRequestType.DataRequest ? "Data Request" : updatePrivacyRequest.RequestTypeId == (short)PrivacyRequestType.DataUpdate ? "Data Correction" : updatePrivacyRequest.RequestTypeId == (short)PrivacyRequestType.Grievance ? "Grievance Request" : "Privacy Request";
                    string successAuditMessage = $"Updated {requestType} successfully. Id: {updatePrivacyRequest.Id}";

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.Update.ToString(), 0, successAuditMessage, 3, 2023);
                    PrivacyRequestManagementLog privacyRequestManagementLog = new PrivacyRequestManagementLog();
                    privacyRequestManagementLog.Id = 0;
                    privacyRequestManagementLog.PrivacyRequestId = result;
                    privacyRequestManagementLog.Remark = updatePrivacyRequest.ResponseRemark;
                    // Every reply from the participant is logged as Re_Submitted, in step with the
                    // status written on the request row above.
                    privacyRequestManagementLog.RequestStatusId = (short)PrivacyRequestStatus.Re_Submitted;
                    privacyRequestManagementLog.UserTypeId = (short)PrivacyLogUserType.Participant;
                    privacyRequestManagementLog.UserId = SecuritySession.UserProfile.UserId;

                    int getRequestLog = await _PrivacyRequestManagementDA.AddPrivacyRequestManagementLog(privacyRequestManagementLog);

                    requestLogResult = getRequestLog;

                    if (requestLogResult > 0)
                    {
                        // successMessage is still string.Empty at this point, so a successful
                        // reply carries IsSuccess 1 and an empty Message.
                        return new JsonResult(new { IsSuccess = 1, Message = successMessage });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { IsSuccess = -104, Message = "Something went wrong." });
        }

        /// <summary>
        /// Returns the consent form log for the session participant as JSON text. It gives an empty
        /// string when no table comes back.
        /// </summary>
        public async Task<ActionResult> OnGetGetConsentFormLogDetail()
        {
            string ConsentFormLogDetail = string.Empty;
            // These session reads sit outside the try block, so an exception raised by them is not
            // caught or logged by this method.
            int OrgId = SecuritySession.UserProfile.OrgId;
            long UserSourceId = SecuritySession.UserProfile.UserSourceId;
            int UserSourceTypeId = SecuritySession.UserProfile.UserSourceTypeId;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Administration.PrivacyCenterUser, AuditActions.View.ToString(), 0, "View privacy center request", 3, 2023);

                DataSet ConsentFormLog = await _PrivacyRequestManagementDA.GetConsentFormLogDetail(OrgId, UserSourceTypeId, UserSourceId);
                if (ConsentFormLog != null && ConsentFormLog.Tables.Count > 0)
                {
                    ConsentFormLogDetail = DataTableToJSONArray(ConsentFormLog.Tables[0], true);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { ConsentFormLogDetail = ConsentFormLogDetail });
        }

        /// <summary>
        /// Turns each row into a dictionary keyed by column name and serialises the list with
        /// Json.NET. The result is a JSON array with one object per row, and an empty table gives
        /// "[]".
        /// </summary>
        public string DataTableToJSONArray(DataTable table, bool? isAllowDateTime = false)
        {
            JsonSerializer jsonSerializer = new JsonSerializer();
            List<Dictionary<string, object>> serializedTable = [];

            foreach (DataRow dataRow in table.Rows)
            {
                Dictionary<string, object> serializedRow = [];
                foreach (DataColumn dataColumn in table.Columns)
                {
                    // Columns are matched by the short name of their type, so DateTime columns are
                    // formatted while types such as DateTimeOffset pass through unchanged.
                    if (dataColumn.DataType.Name == "DateTime")
                    {
                        if (Convert.IsDBNull(dataRow[dataColumn]))
                        {
                            // DBNull is kept as it is, and Json.NET writes it as null.
                            serializedRow.Add(dataColumn.ColumnName, dataRow[dataColumn]);
                        }
                        else if (Convert.ToBoolean(isAllowDateTime))
                        {
                            // With isAllowDateTime true, the value keeps hours and minutes, and
                            // seconds are dropped. A false or null flag converts to false and
                            // takes the date-only branch below.
                            serializedRow.Add(dataColumn.ColumnName, Convert.ToDateTime(dataRow[dataColumn]).ToString("yyyy-MM-dd HH:mm"));
                        }
                        else
                        {
                            serializedRow.Add(dataColumn.ColumnName, Convert.ToDateTime(dataRow[dataColumn]).ToString("yyyy-MM-dd"));
                        }
                    }
                    else if (dataColumn.DataType.Name == "Byte[]")
                    {
                        if (!Convert.IsDBNull(dataRow[dataColumn]))
                        {
                            // Binary columns become Base64 text, so the client receives a string
                            // rather than a numeric array.
                            serializedRow.Add(dataColumn.ColumnName, Convert.ToBase64String((byte[])dataRow[dataColumn]));
                        }
                        else
                        {
                            serializedRow.Add(dataColumn.ColumnName, dataRow[dataColumn]);
                        }
                    }
                    else
                    {
                        serializedRow.Add(dataColumn.ColumnName, dataRow[dataColumn]);
                    }

                }
                serializedTable.Add(serializedRow);
            }
            // Json.NET serialises each dictionary as a JSON object, keeping the column order of
            // the table.
            return JsonConvert.SerializeObject(serializedTable);
        }
    }
}
