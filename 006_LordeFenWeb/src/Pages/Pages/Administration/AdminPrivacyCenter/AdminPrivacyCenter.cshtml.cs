/*
 * Serves an HR-side privacy administration screen as Razor Page handlers. Most handlers return
 * JSON: they create and answer privacy requests, list or fetch privacy notices and consents, and
 * save notices and consents. The constructor resolves the connection string, the screen title and
 * the navigation id for every request. OnGet only fills the four permission flags. Each data
 * handler writes an audit entry, calls a PrivacyRequestManagementDA, and turns the first DataTable
 * of the result into a JSON array string through DataTableToJSONArray. Save handlers answer with
 * numeric codes, and request saves also add a log row keyed by the id the data layer returns.
 * Exceptions are logged with Serilog and replaced by a fallback JSON reply.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Administration.PrivacyCenter;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages;
using System.Data;


namespace LordeFen.Web.Pages.Pages.Administration.AdminPrivacyCenter
{
    /// <summary>
    /// Page model for the privacy center. The injected options go only to the base class, while the
    /// connection string this class uses comes from getconnectionstring(configuration) in the
    /// constructor.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
      
        public string? ScreenName { get; set; }


        /// <summary>
        /// Read from the query string in the constructor, so it holds a value for every handler,
        /// not just for a posted form.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// The four permission flags start false and are set only by GetPermission. Only OnGet
        /// calls it, so in the JSON handlers they stay false.
        /// </summary>
        public bool AllowCreate { get; private set; }
        public bool AllowEdit { get; private set; }
        public bool AllowDelete { get; private set; }
        public bool AllowRead { get; private set; }

        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Razor Pages builds a new page model per request, so this constructor runs its title
        /// lookup and query read on every handler call, including the JSON ones.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor , Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            // The title is looked up by screen id with the connection string resolved on the line
            // above, so that assignment has to stay first.
            ScreenName = SetScreenTitle(Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), strConnectionString);
            // Reads hdnNavId from the current request's query string through the accessor the base
            // class keeps.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

        }
        public void OnGet()
        {
            try
            {

                // GetPermission catches its own exceptions, so a failed permission lookup leaves
                // some or all flags false and the page still renders.
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public void GetPermission()
        {
            try
            {
                // All four checks use the same task id and differ only by permission type. If one
                // call throws, the flags after it keep their default of false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Administration.PrivacyCenterAdmin), PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Administration.PrivacyCenterAdmin), PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Administration.PrivacyCenterAdmin), PermissionType.Delete);
                AllowRead = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Administration.PrivacyCenterAdmin), PermissionType.Read);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #region Business
        /// <summary>
        /// Builds a new data-access object on every read, so each use within one handler works on a
        /// separate instance built from the same connection string.
        /// </summary>
        PrivacyRequestManagementDA _PrivacyRequestManagementDA { get { return (new PrivacyRequestManagementDA(strConnectionString)); } }
        #endregion
        /// <summary>
        /// GET handler that creates or edits a privacy request. Checks run in order: non-positive
        /// type gives -102; a data request with no DataRequestType gives -105; a blank description
        /// gives -103. Only then is the record saved. Replies are 1 when both the request and its
        /// log row are stored, -101 for a duplicate, and -104 for anything else. For example, a
        /// DataDeletion request with a whitespace description returns -103 with "Please add data
        /// deletion request description."
        /// </summary>
        public async Task<ActionResult> OnGetSavePrivacyCenterRequest(short type, string requestDescription, int Id = 0 , short DataRequestType = 0)
        {
            //type - 1) Request , 2)Deletion , 3)Grievance
            int result = 0;
            int recordResult = 0;
            string successMessage = string.Empty;
            try
            {
                if (type <= 0)
                {
                    return new JsonResult(new { code = -102, msg = "Something went wrong" });
                }
                // Only the DataRequest type needs a sub-type. The other types pass DataRequestType
                // through as its default of 0.
                if (type == (short)PrivacyRequestType.DataRequest)
                {
                    if (DataRequestType == 0)
                        return new JsonResult(new { code = -105, msg = "Please select data request type" });
                } 

                // The type-specific wording below lets the client show the message as it is. A
                // type outside the three known ones gets the generic text.
                if (string.IsNullOrWhiteSpace(requestDescription))
                {
                    string msg = string.Empty;
                    switch (type)
                    {
                        case (short)PrivacyRequestType.DataRequest:
                            msg = "Please add data request description.";
                            break;
                        case (short)PrivacyRequestType.DataDeletion:
                            msg = "Please add data deletion request description.";
                            break;
                        case (short)PrivacyRequestType.Grievance:
                            msg = "Please add grievance description.";
                            break;
                        default:
                            msg = "Please add request description.";
                            break;
                    }
                    return new JsonResult(new { code = -103, msg });
                }
                // The record takes org, participant source and user from the session, not from the
                // caller, so a request is always filed under the signed-in profile. Status is set
                // to PENDING whether Id is 0 or an existing id.
                PrivacyRequestManagement privacyRequestManagement = new PrivacyRequestManagement();
                privacyRequestManagement.Id = Id;
                privacyRequestManagement.OrgId = (short)SecuritySession.UserProfile.OrgId;
                privacyRequestManagement.RequestType = type;
                privacyRequestManagement.ParticipantSourceId = SecuritySession.UserProfile.UserSourceId;
                privacyRequestManagement.ParticipantSourceTypeId = (short)SecuritySession.UserProfile.UserSourceTypeId;
                privacyRequestManagement.RequestDescription = requestDescription;
                privacyRequestManagement.RequestStatus = (short)PrivacyRequestStatus.PENDING;
                privacyRequestManagement.DataRequestTypeId = DataRequestType;
                privacyRequestManagement.UserId = SecuritySession.UserProfile.UserId;
                // The positive result is later used as the log's PrivacyRequestId, so on success
                // the data layer returns the request's id. The value -101 is reported as a
                // duplicate, and any other non-positive value falls through to -104.
                result = await _PrivacyRequestManagementDA.AddOrUpdatePrivacyRequestManagement(privacyRequestManagement);
                // The success text is chosen before the result is checked. For a type outside the
                // three known ones it stays empty.
                if (type == (short)PrivacyRequestType.DataRequest)
                    successMessage = "Data correction submitted successfully.";
                if (type == (short)PrivacyRequestType.DataDeletion)
                    successMessage = "Data deletion submitted successfully.";

                if (type == (short)PrivacyRequestType.Grievance)
                    successMessage = "Grievance submitted successfully.";

                if (result > 0)
                {
                    // The audit entry is written before the log row. If the log insert then
                    // returns 0 or less, the audit entry remains but the caller gets -104.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.Update.ToString(), 0,
                      successMessage, 3, 2023);


                    PrivacyRequestManagementLog privacyRequestManagementLog = new PrivacyRequestManagementLog();
                    privacyRequestManagementLog.Id = 0;
                    privacyRequestManagementLog.PrivacyRequestId = result;
                    privacyRequestManagementLog.Remark = requestDescription;
                    // The history row tells edits (Id > 0) from new submissions, even though the
                    // request itself was saved as PENDING in both cases.
                    privacyRequestManagementLog.RequestStatusId = Id > 0 ? (short)PrivacyRequestStatus.EDIT : (short)PrivacyRequestStatus.PENDING;
                    // Log rows written from this screen are always marked with the HR user type,
                    // which the list and notice queries also filter on.
                    privacyRequestManagementLog.UserTypeId = (short)PrivacyLogUserType.HR;
                    privacyRequestManagementLog.UserId = SecuritySession.UserProfile.UserId;
                    recordResult = await _PrivacyRequestManagementDA.AddPrivacyRequestManagementLog(privacyRequestManagementLog);
                    if (recordResult > 0)
                        return new JsonResult(new { code = 1, msg = successMessage });
                }
                else if (result == -101)
                {
                    return new JsonResult(new { code = -101, msg = "Same request already exist." });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached on any exception, on a data-layer result other than a positive id or -101,
            // and when the log insert fails.
            return new JsonResult(new { code = -104, msg = "Something went wrong." });
        }

        /// <summary>
        /// Lists privacy requests for the session's participant source. The audit action is Search
        /// when a status filter is given and View otherwise. For example, statusId 0 records "View
        /// list privacy request" and statusId 2 records "Search list privacy request".
        /// </summary>
        public async Task<ActionResult> OnGetListPrivacyRequest(short privacyRequestType,short statusId, string requestId)
        {
            string privacyRequestList = string.Empty;

            var operationType = statusId > 0 ? AuditActions.Search.ToString() : AuditActions.View.ToString();
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), operationType,
                      0, operationType + " list privacy request", 3, 2023);



                PrivacyRequestSearch privacyRequestSearch = new PrivacyRequestSearch();
                // A missing requestId is sent as an empty string, so the search always receives a
                // non-null id filter.
                privacyRequestSearch.RequestId = requestId == null ? string.Empty:requestId;
                privacyRequestSearch.UserTypeId = (short)PrivacyLogUserType.HR;
                privacyRequestSearch.PrivacyRequestType = privacyRequestType;
                privacyRequestSearch.RequestStatusId = statusId;
                privacyRequestSearch.ParticipantSourceId = SecuritySession.UserProfile.UserSourceId;
                privacyRequestSearch.ParticipantSourceTypeId = (short)SecuritySession.UserProfile.UserSourceTypeId;
                DataSet dsprivacyRequest = await _PrivacyRequestManagementDA.ListPrivacyRequest(privacyRequestSearch);
                // With no DataSet or no tables, data stays an empty string rather than "[]", so
                // the client must accept both.
                if (dsprivacyRequest != null && dsprivacyRequest.Tables.Count > 0)
                {
                    privacyRequestList = DataTableToJSONArray(dsprivacyRequest.Tables[0], true);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // data holds an already serialized JSON string inside the JSON reply, so the client
            // has to parse it a second time.
            return new JsonResult(new { data = privacyRequestList });
        }

        /// <summary>
        /// Lists privacy notices for the HR user type within the session's organisation. The reply
        /// has the same string-in-JSON shape as the request list.
        /// </summary>
        public async Task<ActionResult> OnGetListPrivacyNotice()
        {
            string privacyRequestList = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.View.ToString(),
                      0, "View list privacy notice", 3, 2023);



                // Only the first table of the DataSet is used. Any other tables returned are
                // ignored.
                DataSet dsprivacyRequest = await _PrivacyRequestManagementDA.ListPrivacyNotice((short)PrivacyLogUserType.HR, (short)SecuritySession.UserProfile.OrgId);
                if (dsprivacyRequest != null && dsprivacyRequest.Tables.Count > 0)
                {
                    privacyRequestList = DataTableToJSONArray(dsprivacyRequest.Tables[0], true);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(new { data = privacyRequestList });
        }
        /// <summary>
        /// Lists privacy consents, scoped the same way as notices by HR user type and the session's
        /// organisation.
        /// </summary>
        public async Task<ActionResult> OnGetListPrivacyConsent()
        {
            string privacyConsentList = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.View.ToString(),
                      0, "View list  privacy consent", 3, 2023);



                DataSet dsprivacyConsent = await _PrivacyRequestManagementDA.ListPrivacyConsent((short)PrivacyLogUserType.HR, (short)SecuritySession.UserProfile.OrgId);
                if (dsprivacyConsent != null && dsprivacyConsent.Tables.Count > 0)
                {
                    privacyConsentList = DataTableToJSONArray(dsprivacyConsent.Tables[0], true);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(new { data = privacyConsentList });
        }

        /// <summary>
        /// Fetches one notice by Id, restricted to the session's organisation. It returns a JSON
        /// array string, which is empty when no row matches.
        /// </summary>
        public async Task<ActionResult> OnGetGetPrivacyNotice(int Id)
        {
            string privacyRequestList = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.View.ToString(),
                      0, "View privacy notice", 3, 2023);



                DataSet dsprivacyRequest = await _PrivacyRequestManagementDA.GetPrivacyNotice(Id, (short)SecuritySession.UserProfile.OrgId);
                if (dsprivacyRequest != null && dsprivacyRequest.Tables.Count > 0)
                {
                    privacyRequestList = DataTableToJSONArray(dsprivacyRequest.Tables[0], true);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(new { data = privacyRequestList });
        }
        /// <summary>
        /// Fetches one consent by Id within the session's organisation, in the same reply shape as
        /// OnGetGetPrivacyNotice.
        /// </summary>
        public async Task<ActionResult> OnGetGetPrivacyConsent(int Id)
        {
            string privacyConsentList = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.View.ToString(),
                      0, "View privacy consent", 3, 2023);



                DataSet dsprivacyConsent = await _PrivacyRequestManagementDA.GetPrivacyConsent(Id, (short)SecuritySession.UserProfile.OrgId);
                if (dsprivacyConsent != null && dsprivacyConsent.Tables.Count > 0)
                {
                    privacyConsentList = DataTableToJSONArray(dsprivacyConsent.Tables[0], true);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(new { data = privacyConsentList });
        }

        /// <summary>
        /// Returns a request's detail and its history. The first table becomes data and the second
        /// becomes privacyLog. If the DataSet has only one table, reading Tables[1] throws after
        /// the detail is already set. The catch then logs it, and the reply carries the detail with
        /// an empty privacyLog.
        /// </summary>
        public async Task<ActionResult> OnGetGetPrivacyRequestDetailById(int Id)
        {
            string privacyRequestDetail = string.Empty;
            string privacyRequestLog = string.Empty;
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.View.ToString(),
                      0, "View privacy center request", 3, 2023);



                DataSet dsPrivacyRequestDetail = await _PrivacyRequestManagementDA.GetPrivacyRequestDetail(Id, (short)SecuritySession.UserProfile.OrgId);
                if (dsPrivacyRequestDetail != null && dsPrivacyRequestDetail.Tables.Count > 0)
                {
                    privacyRequestDetail = DataTableToJSONArray(dsPrivacyRequestDetail.Tables[0], true);
                    privacyRequestLog = DataTableToJSONArray(dsPrivacyRequestDetail.Tables[1], true);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(new { data = privacyRequestDetail, privacyLog = privacyRequestLog });
        }

        /// <summary>
        /// POST handler with a JSON body. Checks run in order: an invalid model state gives -101,
        /// then a non-positive consent type -102, a missing version -103, a non-positive version
        /// -104, and a blank detail -105. After that the data layer's result is returned as the
        /// code, and it is audited only when it is positive.
        /// </summary>
        public async Task<ActionResult> OnPostSavePrivacyConsent([FromBody] PrivacyConsent privacyConsent)
        {
            int result = 0;
            try
            {
                if (privacyConsent is not null &&
                    ModelState.IsValid == false)
                {
                    return new JsonResult(new { code = -101 });
                }
                if (privacyConsent.ConsentTypeId <= 0)
                    return new JsonResult(new { code = -102 });
                if (privacyConsent.ConsentVersion == null)
                    return new JsonResult(new { code = -103 });
                if (privacyConsent.ConsentVersion <= 0)
                    return new JsonResult(new { code = -104 });
                if (string.IsNullOrWhiteSpace(privacyConsent.ConsentDetail))
                    return new JsonResult(new { code = -105 });

                // Org and user come from the session and overwrite whatever the client sent in
                // those fields.
                privacyConsent.OrgId = (short)SecuritySession.UserProfile.OrgId;
                privacyConsent.UserId = SecuritySession.UserProfile.UserId;
                // The stored flag is the inverse of the flag in the body. A client sending
                // IsObsolete true saves false.
                privacyConsent.IsObsolete = !privacyConsent.IsObsolete;
               result = await _PrivacyRequestManagementDA.AddOrUpdatePrivacyConsent(privacyConsent);
                if (result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.Save.ToString(),
                      0, "Privacy consent saved successfully", 3, 2023);
                }
                // The code passed back is whatever the data layer returned, so 0 or its own
                // negative values reach the client unchanged.
                return new JsonResult(new { code = result });
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception. result is still 0 unless the exception came from
            // the audit call after a successful save.
            return new JsonResult(new { code = result });
        }

        /// <summary>
        /// Saves a notice with checks in this order: an invalid model state gives -101, a blank
        /// title -102, no effective date -103, an effective date before today -104, no version
        /// -105, a non-positive version -106, and a blank detail -107. On success the data layer's
        /// result comes back as the code, and a positive result is audited.
        /// </summary>
        public async Task<ActionResult> OnPostSavePrivacyNotice([FromBody] PrivacyNotice privacyNotice)
        {
            int result = 0;
            try
            {
                if (privacyNotice is not null &&
                    ModelState.IsValid == false)
                {
                    return new JsonResult(new { code = -101 });
                }
                if (string.IsNullOrWhiteSpace(privacyNotice.Title))
                    return new JsonResult(new { code = -102 });
                if (privacyNotice.EffectiveDate is null)
                    return new JsonResult(new { code = -103 });
                // Only the date part is compared, so an effective date of today at any hour
                // passes. Yesterday at any hour gives -104.
                if (privacyNotice.EffectiveDate.Value.Date < DateTime.Today) // Compare only the Date part
                    return new JsonResult(new { code = -104 });
                if (privacyNotice.Version == null)
                    return new JsonResult(new { code = -105 });
                if (privacyNotice.Version <= 0)
                    return new JsonResult(new { code = -106 });
                if (string.IsNullOrWhiteSpace(privacyNotice.Detail))
                    return new JsonResult(new { code = -107 });

                // As with consents, org and user are taken from the session, not from the body.
                privacyNotice.OrgId = (short)SecuritySession.UserProfile.OrgId;
                privacyNotice.UserId = SecuritySession.UserProfile.UserId;
                result = await _PrivacyRequestManagementDA.AddOrUpdatePrivacyNotice(privacyNotice);
                if (result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.Save.ToString(),
                      0, "Privacy notice saved successfully", 3, 2023);
                }
                return new JsonResult(new { code = result });
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { code = result });
        }

        /// <summary>
        /// Records an HR response to an existing request. A non-positive Id gives -102 and a blank
        /// remark gives -103. The request is then saved with status RESPONSE_CREATED and the remark
        /// as its description. A log row follows, and both must succeed for code 1.
        /// </summary>
        public async Task<ActionResult> OnPostUpdatePrivacyDetail([FromBody] UpdatePrivacyRequest updatePrivacyRequest)
        {
            int result = 0;
            int recordResult = 0;
            string successMessage = string.Empty;
            try
            {
                if (updatePrivacyRequest.Id <= 0)
                {
                    return new JsonResult(new { code = -102, msg = "Something went wrong" });
                }

                if (string.IsNullOrWhiteSpace(updatePrivacyRequest.ResponseRemark))
                {
                    return new JsonResult(new { code = -103, msg = "Response is required" });
                }
                PrivacyRequestManagement privacyRequestManagement = new PrivacyRequestManagement();
                privacyRequestManagement.Id = updatePrivacyRequest.Id;
                privacyRequestManagement.OrgId = (short)SecuritySession.UserProfile.OrgId;
                // RequestType is sent as 0 here. The request's real type arrives separately as
                // RequestTypeId and is used only for the audit text below.
                privacyRequestManagement.RequestType = 0;
                privacyRequestManagement.ParticipantSourceId = SecuritySession.UserProfile.UserSourceId;
                privacyRequestManagement.ParticipantSourceTypeId = (short)SecuritySession.UserProfile.UserSourceTypeId;
                privacyRequestManagement.RequestDescription = updatePrivacyRequest.ResponseRemark;
                privacyRequestManagement.RequestStatus = (short)PrivacyRequestStatus.RESPONSE_CREATED;
                privacyRequestManagement.UserId = SecuritySession.UserProfile.UserId;
                // Goes through the same add-or-update call as submissions. The positive result is
                // the id that links the log row.
                result = await _PrivacyRequestManagementDA.AddOrUpdatePrivacyRequestManagement(privacyRequestManagement);

                if (result > 0)
                {
                    string typeFormat;
                    // Builds the label for the audit message. For example, Id 42 with the
                    // Grievance type records "Updated Grievance Request successfully. Id: 42", and
                    // an unknown type uses "Privacy Request".
                    switch (updatePrivacyRequest.RequestTypeId)
                    {
                        case (short)PrivacyRequestType.DataRequest:
                            typeFormat = "Data Request";
                            break;
                        case (short)PrivacyRequestType.DataDeletion:
                            typeFormat = "Data Correction";
                            break;
                        case (short)PrivacyRequestType.Grievance:
                            typeFormat = "Grievance Request";
                            break;
                        default:
                            typeFormat = "Privacy Request";
                            break;
                    }
                    var message = @$"Updated {typeFormat} successfully. Id: {updatePrivacyRequest.Id}";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseframeworkScreenId.Administration.PrivacyCenterAdmin), AuditActions.Update.ToString(),
                      0, message, 3, 2023);


                    PrivacyRequestManagementLog privacyRequestManagementLog = new PrivacyRequestManagementLog();
                    privacyRequestManagementLog.Id = 0;
                    // Links the history row to the id returned by the data layer rather than to
                    // the id in the body.
                    privacyRequestManagementLog.PrivacyRequestId = result;
                    privacyRequestManagementLog.Remark = updatePrivacyRequest.ResponseRemark;
                    // The log status matches the status just saved on the request, so the history
                    // shows when the response was created.
                    privacyRequestManagementLog.RequestStatusId = (short)PrivacyRequestStatus.RESPONSE_CREATED;
                    privacyRequestManagementLog.UserTypeId = (short)PrivacyLogUserType.HR;
                    privacyRequestManagementLog.UserId = SecuritySession.UserProfile.UserId;
                    recordResult = await _PrivacyRequestManagementDA.AddPrivacyRequestManagementLog(privacyRequestManagementLog);
                    if (recordResult > 0)
                        return new JsonResult(new { code = 1, msg = successMessage });
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached on any exception, on a non-positive save result, or when the log insert
            // fails.
            return new JsonResult(new { code = -104, msg = "Something went wrong." });
        }

        #region helper
        /// <summary>
        /// Turns each row into a dictionary keyed by column name and serializes the list with
        /// Newtonsoft. An empty table yields "[]". DateTime values become text, and byte arrays
        /// become base64. Passing null for isAllowDateTime acts like false, because
        /// Convert.ToBoolean(null) returns false.
        /// </summary>
        public string DataTableToJSONArray(DataTable table, bool? isAllowDateTime = false)
        {

            var list = new List<Dictionary<string, object>>();
            foreach (DataRow row in table.Rows)
            {
                var dict = new Dictionary<string, object>();
                foreach (DataColumn col in table.Columns)
                {
                    // Columns are matched by type name, so only DateTime and Byte[] columns get
                    // special handling. Every other type is passed through as it is.
                    if (col.DataType.Name == "DateTime")
                    {
                        // Database nulls are kept as DBNull instead of being formatted, since
                        // Convert.ToDateTime would throw on them.
                        if (Convert.IsDBNull(row[col]))
                        {
                            dict.Add(col.ColumnName, row[col]);
                        }
                        else if (Convert.ToBoolean(isAllowDateTime))
                        {
                            // Keeps the date, hours and minutes but drops seconds. Every handler
                            // here passes true, so this branch is the one used.
                            dict.Add(col.ColumnName, Convert.ToDateTime(row[col]).ToString("yyyy-MM-dd HH:mm"));
                        }
                        else
                        {
                            // Date-only format, used when isAllowDateTime is false or null.
                            dict.Add(col.ColumnName, Convert.ToDateTime(row[col]).ToString("yyyy-MM-dd"));
                        }
                    }
                    else if (col.DataType.Name == "Byte[]")
                    {
                        if (!Convert.IsDBNull(row[col]))
                        {
                            // Binary columns are sent as base64 text so the reply stays valid JSON
                            // text.
                            dict.Add(col.ColumnName, Convert.ToBase64String((Byte[])row[col]));
                        }
                        else
                        {
                            dict.Add(col.ColumnName, row[col]);
                        }
                    }

                    else
                    {
                        dict.Add(col.ColumnName, row[col]);

                    }
                }
                list.Add(dict);
            }
            // The result is a JSON string, which the handlers then wrap inside another JSON
            // object.
            return JsonConvert.SerializeObject(list);

        }
        #endregion
    }
}
