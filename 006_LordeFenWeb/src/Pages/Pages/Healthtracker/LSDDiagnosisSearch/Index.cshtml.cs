/*
 * Backs a health-tracker diagnosis search screen whose Razor Page handlers answer AJAX posts with
 * JSON. Most handlers run a stored procedure through a fresh clConn, scoped by the session user's
 * OrgId, and return the first result table as JSON. Request bodies come in as untyped objects and
 * are read by name through GetBodyValue. The send handler loads employees from an id list and
 * saves one circular and one event per employee. It then pushes mobile notifications and folds the
 * outcome into a one-row status table through GetMessage. Two upload handlers store a posted file
 * under a per-organisation folder with a timestamped name.
 */
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options, which go only to the base class; every clConn, CircularDB,
        /// AlertNotification, Common and NotificationService built here is given this value.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed on, together with _Configuration, to AlertNotification and NotificationService,
        /// the two services that need both configuration sources.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSetting;
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _ContextAccessor;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        public readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment environment;

        /// <summary>
        /// These bound properties are filled by model binding on POST requests only, since no
        /// SupportsGet is set; the JSON handlers below read their filters from the request body
        /// instead.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string EmpCode { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string EmpFName { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string EmpLName { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> ExaminationTypeList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> TypeList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> SubLocList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> RoundList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> RoundGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int ExaminationTypeId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int TypeId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int SubLocId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int RoundId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int RoundGroupId { get; set; }

        /// <summary>
        /// FromDate, DOJFromDate, ToDate and DOJToDate are bound as strings, so no date parsing
        /// happens at binding time.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string FromDate {  get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string DOJFromDate { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string ToDate { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string DOJToDate{ get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int SubLocationId {  get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public bool IsActiveHealth { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public bool OPDSetup { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> DignosisTracker { get; set; }

        /// <summary>
        /// Array form of the diagnosis selection, so a multi-select can post several ids at once.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int[] DignosisTrackerId { get; set; }

        /// <summary>
        /// Set once in the constructor from SetScreenTitle; it is not bound from the request.
        /// </summary>
        public string ScreenName {  get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> SubLocationList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> Condition { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int BussinessId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int ConditionId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> ddlCondition { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> TargetGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int TargetGroupId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> BussinessList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int VericalId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> VerticalList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int CompanyGroupId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> CompanyGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int CompanyId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> CompanyList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int LocationMainId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> LocationMainList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int LocSubGroupId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> LocSubGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int LocationId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> LocationList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int FunctionId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> FunctionList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int DepartmentGroupId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> DepartmentGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int DepartmentId { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public bool IsOtherFilter { get; set; }

        /// <summary>
        /// The injected connection options go only to the base class, while this page keeps its own
        /// options built from configuration.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.AspNetCore.Hosting.IWebHostEnvironment env, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _app) :
          base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which reads the strConnectionString field to resolve
            // the title.
            strConnectionString = getconnectionstring(configuration);
            _Configuration = configuration;
            ScreenName = SetScreenTitle(MISScreenId.MIS__HealthTracker_LSD_DIagnosisSearch, strConnectionString);
            appSetting = _app;
            environment = env;
            _ContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Each access builds a new clConn, so one handler calling clConnObj several times works on
        /// several separate instances that share only the connection string.
        /// </summary>
        LordeFen.Core.Common.clConn clConnObj { get { return new LordeFen.Core.Common.clConn(strConnectionString); } }
        LordeFen.Infrastructure.Business.Communication.CommunicationDA.CircularDB CircularServiceClient { get { return new LordeFen.Infrastructure.Business.Communication.CommunicationDA.CircularDB(strConnectionString); } }

        /// <summary>
        /// Like the two properties above, it returns a new instance on every access rather than
        /// caching one.
        /// </summary>
        public LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification SMSHelperObject
        { get { return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _Configuration, appSetting); } }

        /// <summary>
        /// Returns the organisation id as a string, or "0" when no user profile is in the session.
        /// </summary>
        public Microsoft.AspNetCore.Mvc.JsonResult OnPostOrgId()
        {
            // This is the only handler that checks UserProfile for null; the others dereference it
            // directly and so assume a logged-in user.
            return new Microsoft.AspNetCore.Mvc.JsonResult(LordeFen.SessionHelper.SecuritySession.UserProfile != null ? LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() : "0");
        }

        /// <summary>
        /// Runs four checks against the same task id, one per permission type, so the client can
        /// enable or disable view, create, modify and delete together.
        /// </summary>
        public Microsoft.AspNetCore.Mvc.JsonResult OnPostLoadPermissions()
        {
            var picker = new
            {
                IsView = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS__HealthTracker_LSD_DIagnosisSearch, PermissionType.Read),
                IsCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS__HealthTracker_LSD_DIagnosisSearch, PermissionType.Create),
                IsModify = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS__HealthTracker_LSD_DIagnosisSearch, PermissionType.Update),
                IsDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS__HealthTracker_LSD_DIagnosisSearch, PermissionType.Delete),
            };
            return new Microsoft.AspNetCore.Mvc.JsonResult(picker);
        }

        /// <summary>
        /// Lists examination main types for the current organisation and user; UserId goes as
        /// BigInt while OrgId goes as Int.
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostBindDropDowns()
        {
            DataSet dataSetObj = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure,
                                            new SqlParameter[] {
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rUserId",  SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                                            });

            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSON(dataSetObj.Tables[0]));
        }

        /// <summary>
        /// With the Newtonsoft input formatter, a body bound to object arrives as a JObject, so
        /// that path returns the token's text or null when the key is missing or JSON null. For
        /// example, {"RoundGroupIds":"3,5"} gives "3,5". Any other object is read by reflection, so
        /// it must have a public property with exactly that name.
        /// </summary>
        private static object GetBodyValue(object body, string name)
        {
            if (body is Newtonsoft.Json.Linq.JObject element)
                return element.TryGetValue(name, out Newtonsoft.Json.Linq.JToken value) && value.Type != Newtonsoft.Json.Linq.JTokenType.Null ? value.ToString() : null;
            // If the property does not exist, GetProperty returns null and this line throws.
            return body.GetType().GetProperty(name).GetValue(body, null);
        }

        /// <summary>
        /// Callers here chain .ToString() on GetBodyValue, so the body must contain RoundGroupIds;
        /// a missing or null value throws before the procedure runs.
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostBindRoundsByRoundGroup([Microsoft.AspNetCore.Mvc.FromBody] object _str)
        {
            // The value goes to the procedure as SqlDbType.Int, so the client should send a single
            // id here.
            DataSet dataSetObj = await clConnObj.getDataSetAsync(StoredProceduresConstants.pHealthCheckupRoundGetByRoundGroup, CommandType.StoredProcedure,
                                            new SqlParameter[] {
                                            clConnObj.GetSqlParam(ParameterConstants.RoundGroupId,SqlDbType.Int, GetBodyValue(_str, "RoundGroupIds").ToString()),
                                            clConnObj.GetSqlParam(ParameterConstants.rOrgId,SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                            });

            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSON(dataSetObj.Tables[0]));
        }

        /// <summary>
        /// Loads the locations of one location sub-group. The body must carry LocSubGroupIds,
        /// because the result is dereferenced with .ToString().
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostBindLocationSubGroup([Microsoft.AspNetCore.Mvc.FromBody] object _str)
        {
            DataSet dataSetObj = await clConnObj.getDataSetAsync(StoredProceduresConstants.pLocationSubGroupBindLocations, CommandType.StoredProcedure,
                                            new SqlParameter[] {
                                            clConnObj.GetSqlParam("@rLocSubGroupId",SqlDbType.Int, GetBodyValue(_str, "LocSubGroupIds").ToString()),
                                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                            });
            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSON(dataSetObj.Tables[0]));
        }
        /// <summary>
        /// Only the session OrgId reaches the procedure; the posted body is not read.
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostBindSectorData([Microsoft.AspNetCore.Mvc.FromBody] object _str)
        {
            DataSet dataSetObj = await clConnObj.getDataSetAsync(StoredProceduresConstants.pSelectSectorWithOrg, CommandType.StoredProcedure,
                                         new SqlParameter[] {
                                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                         });
            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSON(dataSetObj.Tables[0]));
        }
        /// <summary>
        /// Runs the main employee search. ExaminationTypeIds, TypeIds and SubLocIds are
        /// dereferenced, so they must be present. The remaining filters go to GetSqlParam as
        /// returned, so they may be null.
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostSearchDiagnosisTrackerEmployee([Microsoft.AspNetCore.Mvc.FromBody] object _str)
        {
            // rRoundId is always sent as 0, so rounds are filtered only through the rRoundGroupIds
            // list.
            DataSet dataSetObj = await clConnObj.getDataSetAsync("sMisc.pDiagnosisSearchTempEmployeeGet", CommandType.StoredProcedure,
                                     new SqlParameter[] {
                                           clConnObj.GetSqlParam("rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                           clConnObj.GetSqlParam("rExaminationTypeId", SqlDbType.Int,GetBodyValue(_str, "ExaminationTypeIds").ToString()),
                                           clConnObj.GetSqlParam("rTypeId", SqlDbType.Int, GetBodyValue(_str, "TypeIds").ToString()),
                                           clConnObj.GetSqlParam("rSubLocId", SqlDbType.Int, GetBodyValue(_str, "SubLocIds").ToString()),
                                           clConnObj.GetSqlParam("rRoundId", SqlDbType.Int, 0),
                                           clConnObj.GetSqlParam("rRoundGroupIds", SqlDbType.NVarChar, GetBodyValue(_str, "RoundGroupIds")),
                                           clConnObj.GetSqlParam("rFromDate", SqlDbType.Date, GetBodyValue(_str, "FromDate")),
                                           clConnObj.GetSqlParam("rToDate", SqlDbType.Date,GetBodyValue(_str, "ToDate")),
                                           clConnObj.GetSqlParam("rSubLocationId", SqlDbType.Int, GetBodyValue(_str, "SubLocationIds")),
                                           clConnObj.GetSqlParam("@rDepartmentLocationIds", SqlDbType.NVarChar, GetBodyValue(_str, "DepartmentLocationIds")),
                                           clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, GetBodyValue(_str, "DepartmentGroupIds")),
                                           clConnObj.GetSqlParam("@rGroupCompanyIds", SqlDbType.NVarChar, GetBodyValue(_str, "GroupCompanyIds")),
                                           clConnObj.GetSqlParam("@rCompanyIds", SqlDbType.NVarChar, GetBodyValue(_str, "CompanyIds")),
                                           clConnObj.GetSqlParam("@rFunctionIds", SqlDbType.NVarChar, GetBodyValue(_str, "FunctionIds")),
                                           clConnObj.GetSqlParam("@DOJFromDate", SqlDbType.Date, GetBodyValue(_str, "DOJFromDate")),
                                           clConnObj.GetSqlParam("@DOJToDate", SqlDbType.Date, GetBodyValue(_str, "DOJToDate")),

                                        });
            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSON(dataSetObj.Tables[0]));
        }
        /// <summary>
        /// Sends a title and message to the employees in EmployeeIdList. A circular and event are
        /// saved per employee, then a mobile push is tried, and only the mobile status is shown to
        /// the client.
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostSendDiagnosisParameterTips([Microsoft.AspNetCore.Mvc.FromBody] object str)
        {
            StatusInfo SMSStatus = new StatusInfo();
            StatusInfo EMLStatus = new StatusInfo();
            StatusInfo MblStatus = new StatusInfo();
            // Convert.ToString turns a missing or null value into an empty string, so message,
            // MessageTitle and EmployeeIdList are never null.
            string message = Convert.ToString(GetBodyValue(str, "Message"));
            string MessageTitle = Convert.ToString(GetBodyValue(str, "MessageTitle"));
            // A missing CircularId becomes 0 through Convert.ToInt32(null); the value is used only
            // as the event SourceId and the push notification's circular id.
            int CircularId = Convert.ToInt32(GetBodyValue(str, "CircularId"));
            // Per-user configuration switch. When it is false, nothing is saved or sent and the
            // handler falls through to the status branch below.
            bool IsActivateDiagnosisNotification = Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivateDiagnosisSearchNotification"));
            List<Circular> CircularList = new List<Circular>();
            List<LordeFen.Core.Business.CommunicationBE.Event> lstEvent = new List<LordeFen.Core.Business.CommunicationBE.Event>();
            string EmployeeIdList = Convert.ToString(GetBodyValue(str, "EmployeeIdList"));
            // With an empty id list no query runs, CircularList stays empty and the response
            // reports that contact details were not found.
            if (!string.IsNullOrEmpty(EmployeeIdList))
            {
                DataSet EmployeeListDataSet = new DataSet();
                // This opens its own SqlConnection from clConnObj's connection string rather than
                // using a clConn helper. The using block closes it after the fill and the row
                // loop.
                using (SqlConnection connection = new SqlConnection(clConnObj.ConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand("sMisc.pDiagnosisSearchTempEmployeeGetFromId", connection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add("@IdList", SqlDbType.NVarChar).Value = EmployeeIdList;

                        SqlDataAdapter adapter = new SqlDataAdapter(command);
                        // The table is added and named before Fill, so the rows land in Tables[0]
                        // under the name "data".
                        EmployeeListDataSet.Tables.Add("data");
                        adapter.Fill(EmployeeListDataSet, "data");
                    }
                    if (EmployeeListDataSet != null && EmployeeListDataSet.Tables[0] != null && EmployeeListDataSet.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in EmployeeListDataSet.Tables[0].Rows)
                        {
                            // One Circular per returned row. SourceId is the employee's EmpId,
                            // read through CheckNullLongValue, and SourceTypeId is fixed at 20.
                            CircularList.Add(new Circular { OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, SourceTypeId = 20, SourceId = LordeFen.Core.Common.Common.CheckNullLongValue(row["EmpId"]) });
                        }
                    }
                }
            }

            // Sending needs the switch on and at least one employee found. The empty-message check
            // exists only in the else branch, so an empty message is still sent when both
            // conditions hold.
            if (IsActivateDiagnosisNotification && CircularList != null && CircularList.Count > 0)
            {
                #region Notify Employees
                foreach (Circular circularobj in CircularList)
                {
                    List<CircularDestination> CircularDestinationList = new List<CircularDestination>();
                    CircularDestination circularDestinationObj = new CircularDestination();
                    circularDestinationObj.SourceId = circularobj.SourceId;
                    CircularDestinationList.Add(circularDestinationObj);
                    // Looks up the employee's email configuration with mode 'E'; the first row's
                    // EmailAddress is used, and the address stays empty when nothing is returned.
                    DataSet dataSetObj = clConnObj.GetEmailConfigurations(null, circularobj.SourceId, string.Empty, string.Empty, 'E');
                    string emailaddress = string.Empty;
                    if (dataSetObj != null && dataSetObj.Tables[0].Rows.Count > 0)
                    {
                        emailaddress = clConnObj.CheckNullString(dataSetObj.Tables[0].Rows[0]["EmailAddress"]);
                    }
                    // A fresh destination list holding only this employee, so each circular
                    // targets exactly one recipient.
                    circularobj.Destination = new List<CircularDestination>();
                    Event objEvents = new LordeFen.Core.Business.CommunicationBE.Event();
                    circularobj.EventId = 1007;
                    circularobj.EventAlertIds = 4;
                    circularobj.CircularDescription = MessageTitle + "\n" + message;
                    circularobj.Destination.Add(circularDestinationObj);
                    circularobj.AddedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    circularobj.UserSourceTypeId = 95;
                    // The circular is saved before the event fields are copied from it.
                    // IsEmailPrepared, CircularStatusId, CircularAttachmentPath and CircularId are
                    // read after the save, and the returned response is not inspected.
                    CircularResponse objEmailResult = await CircularServiceClient.SaveCircularAsync(circularobj);
                    objEvents.EmailIds = emailaddress;
                    objEvents.UserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    objEvents.UserSourceTypeId = 95;
                    objEvents.EventId = 1007;
                    // The event's SourceId is the CircularId from the request body. The employee
                    // is carried in SourceUserId, and the saved circular's own id goes to
                    // objEvents.CircularId.
                    objEvents.SourceId = CircularId;
                    objEvents.SourceTypeId = 7;
                    objEvents.SourceUserTypeId = 8;
                    objEvents.SourceUserId = circularobj.SourceId;
                    objEvents.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    objEvents.AddedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    objEvents.AddedDate = DateTime.Now;
                    objEvents.CultureId = 0;
                    objEvents.EventAlertText = MessageTitle + "\n" + message;
                    objEvents.IsEmailPrepared = circularobj.IsEmailPrepared;
                    objEvents.IsSMSPrepared = circularobj.IsSMSPrepared;
                    objEvents.EventAlertSubject = MessageTitle;
                    objEvents.AttachmentPath = circularobj.CircularAttachmentPath;
                    objEvents.EventStatusId = circularobj.CircularStatusId;
                    // AlertModeId mirrors EventAlertIds, set to 4 above, so circular and event
                    // share the same alert mode.
                    objEvents.AlertModeId = circularobj.EventAlertIds;
                    objEvents.CircularId = circularobj.CircularId;
                    lstEvent.Add(objEvents);
                }
                // Events are saved in one batch after the loop, one per employee, rather than one
                // call per circular.
                if (IsActivateDiagnosisNotification && lstEvent != null && lstEvent.Count > 0)
                {
                    await CircularServiceClient.SaveEvents(lstEvent);
                }
            #endregion
            #region Notify Mobile
                if (IsActivateDiagnosisNotification)
                {
                    // Both values are read as strings; SendMobileNotification turns the group into
                    // an int with CheckNullInt.
                    string NotificationTemplate = Convert.ToString(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.FCMNotificationTemplateForHealthCheckup"));
                    string NotificationGroup = Convert.ToString(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.FCMGroupForHealthCheckup"));
                    // Only this push result reaches GetMessage, so the response reports the mobile
                    // outcome even though circulars and events were already saved.
                    MblStatus = await SendMobileNotification(CircularList, MessageTitle, message, CircularId, NotificationTemplate, NotificationGroup);
                }
            #endregion
            }
            else
            {
                // Empty message is checked first. When the switch is off but both message and
                // employees are present, all three statuses keep their defaults and GetMessage
                // falls back to its generic text.
                if (string.IsNullOrEmpty(message))
                {
                    EMLStatus.StatusId = -1;
                    EMLStatus.StatusText = "Please Enter Message";
                    SMSStatus.StatusId = -1;
                    SMSStatus.StatusText = "Please Enter Message";
                    MblStatus.StatusId = -1;
                    MblStatus.StatusText = "Please Enter Message";
                }
                else if (CircularList == null || CircularList.Count <= 0)
                {
                    EMLStatus.StatusId = -1;
                    EMLStatus.StatusText = "Contact Details Not Found";
                    SMSStatus.StatusId = -1;
                    SMSStatus.StatusText = "Contact Details Not Found";
                    MblStatus.StatusId = -1;
                    MblStatus.StatusText = "Contact Details Not Found";
                }
            }
            // IsSMS and IsMail are false, so only MblStatus shapes the returned row.
            return new Microsoft.AspNetCore.Mvc.JsonResult(GetMessage(SMSStatus, EMLStatus, MblStatus, false, false, true));
        }
        /// <summary>
        /// Returns a -1 status without sending when push is switched off or the list is empty. It
        /// does the same when the organisation has no auto-send template for event 17 with alert
        /// mode 3. Otherwise it returns whatever SendNotificationFCM reports.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle, string Message, long CircularId, string NotificationTemplate, string NotificationGroup)
        {

            StatusInfo Status = new StatusInfo();
            if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification")) && CircularList != null && CircularList.Count > 0)
            {
                // OrgId goes in as a SQL parameter; the event id and alert mode are fixed in the
                // query text, matching the 17 later passed to SendNotificationFCM.
                DataSet dautoalert = this.clConnObj.pgetDataSet("SELECT EventId FROM sAlert.tEventTemplate WHERE IsAutoSend = 1 AND OrgId = @rOrgId AND EventId = 17 AND AlertModeId in (3)",
                                                new SqlParameter[] {
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                                });
                if (dautoalert == null || dautoalert.Tables[0] == null || dautoalert.Tables[0].Rows.Count <= 0)
                {

                    Status.StatusId = -1;
                    Status.StatusText = "Auto alert for Send Mobile Notification Not Found";
                    return Status;
                }
                NotificationDetail notificationDetail = new NotificationDetail();
                List<Notification> _CircularNotifications = new List<Notification>();
                // One Notification per circular, addressed to the employee through SourceId and
                // SourceTypeId, with the sender taken from the session user.
                for (int i = 0; i < CircularList.Count; i++)
                {
                    Notification obj = new Notification();
                    obj.SourceId = CircularList[i].SourceId;
                    obj.SourceTypeId = CircularList[i].SourceTypeId;
                    obj.UserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    obj.UserSourceTypeId = 95;
                    obj.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    _CircularNotifications.Add(obj);
                }
                // The service is created per call and gets this page's connection string,
                // configuration and app settings.
                NotificationService _notificationService = new NotificationService(strConnectionString, _Configuration, appSetting);
                // The int CircularId from the caller widens to the long parameter. A
                // NotificationGroup that CheckNullInt cannot read is passed as whatever that
                // helper returns for it.
                StatusInfo objStatus = await _notificationService.SendNotificationFCM(17, 1, MessageTitle, Message, _CircularNotifications, notificationDetail, CircularId, NotificationTemplate, LordeFen.Core.Common.Common.CheckNullInt(NotificationGroup));
                Status = objStatus;
            }
            else
            {
                Status.StatusId = -1;
                Status.StatusText = "Not Activate Push Notification for Mobile..!";
                return Status;
            }
            return Status;

        }
        /// <summary>
        /// Builds the one-row table the client reads. dtStatus is 1 when any enabled channel has
        /// StatusId 1, otherwise 0. dtMessage joins the enabled channels' texts in SMS, Email,
        /// Mobile order, each success prefixed with its channel name.
        /// </summary>
        public static DataTable GetMessage(StatusInfo SMSStatus, StatusInfo EMLStatus, StatusInfo MblStatus, bool IsSMS, bool IsMail, bool IsMobileApp)
        {
            DataTable dt = new DataTable();
            DataColumn dtBool = new DataColumn("dtStatus", typeof(int));
            dtBool.DefaultValue = 0;
            DataColumn dtSms = new DataColumn("dtMessage", typeof(string));
            dtSms.DefaultValue = string.Empty;
            dt.Columns.Add(dtBool);
            dt.Columns.Add(dtSms);
            DataRow dr = dt.NewRow();
            int bln = 0;
            string dtMessage = string.Empty;
            // A channel counts only when its flag is set and its status is not null; a disabled
            // channel adds nothing to either column.
            if (IsSMS && SMSStatus != null)
            {
                if (SMSStatus.StatusId == 1)
                {
                    bln = 1;
                    dtMessage = "SMS " + SMSStatus.StatusText + ",";
                }
                else
                    dtMessage = SMSStatus.StatusText + ",";
            }
            if (IsMail && EMLStatus != null)
            {
                if (EMLStatus.StatusId == 1)
                {
                    bln = 1;
                    dtMessage = dtMessage + "Email " + EMLStatus.StatusText + ",";
                }
                else
                    dtMessage = dtMessage + EMLStatus.StatusText + ",";
            }

            if (IsMobileApp && MblStatus != null)
            {
                if (MblStatus.StatusId == 1)
                {
                    bln = 1;
                    // A successful mobile status is appended without a trailing comma, while a
                    // failed one ends with ",". For example, StatusId 1 with text "Sent" gives
                    // "Mobile Sent", and StatusId -1 with "Contact Details Not Found" gives
                    // "Contact Details Not Found,".
                    dtMessage = dtMessage + "Mobile " + MblStatus.StatusText;
                }
                else
                    dtMessage = dtMessage + MblStatus.StatusText + ",";
            }

            // Catches a message that is little more than separators. A status whose StatusText is
            // null or empty leaves just "," (length 1), so the generic helpdesk text is used
            // instead.
            if (dtMessage.Length <= 3)
            {

                dtMessage = "An unexpected error occurred. Please call Helpdesk.";
            }
            dr["dtStatus"] = bln;
            dr["dtMessage"] = dtMessage;
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// Loads tips for the same examination, type, sub-location and round-group filters as the
        /// employee search. The first three keys must be present because they are dereferenced with
        /// .ToString().
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostDiagnosisTrackerTipsBind([Microsoft.AspNetCore.Mvc.FromBody] object str)
        {
            DataSet dataSetObj = await clConnObj.getDataSetAsync("sMisc.pDiagnosisSearchTempTipsGet", CommandType.StoredProcedure,
                                             new SqlParameter[] {
                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                             clConnObj.GetSqlParam("@rExaminationTypeId",SqlDbType.Int,GetBodyValue(str, "ExaminationTypeIds").ToString()),
                                             clConnObj.GetSqlParam("@rTypeId",SqlDbType.Int,GetBodyValue(str, "TypeIds").ToString()),
                                             clConnObj.GetSqlParam("@rSubLocId",SqlDbType.Int,GetBodyValue(str, "SubLocIds").ToString()),
                                             clConnObj.GetSqlParam("@rRoundId",SqlDbType.Int, 0),
                                             clConnObj.GetSqlParam("@rRoundGroupIds",SqlDbType.NVarChar,GetBodyValue(str, "RoundGroupIds"))
                                             });
            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSON(dataSetObj.Tables[0]));
        }

        /// <summary>
        /// Stores one uploaded file for the notification screen. It returns Status 1 with the
        /// stored name on success, 101 when the extension fails validation, and -1 when the upload
        /// fails or anything throws.
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostUploadExcel()
        {
            try
            {
                // Only the first posted file is used. A request with no file throws here and ends
                // in the catch block with Status -1.
                var file = Request.Form.Files[0];
                string fileName = file.FileName;
                if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName))
                {
                    string strstudentpicture = "";
                    // Folder is relative to the process working directory and built with backslash
                    // separators, one folder per organisation.
                    string uploadpath = "wwwroot\\Content\\" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "\\";

                    LordeFen.Core.Common.Common common = new LordeFen.Core.Common.Common(strConnectionString, null);
                    // The stored name is "SendMobileNotification_" plus month, day, four-digit
                    // year, 12-hour clock, seconds, seven fractional-second digits and the AM/PM
                    // designator, then the original extension. With hh being 12-hour, tt is what
                    // keeps morning and afternoon names apart.
                    strstudentpicture = "SendMobileNotification_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + System.IO.Path.GetExtension(file.FileName);
                    bool res = await common.UploadImage(strstudentpicture, file, uploadpath);
                    if (res)
                    {
                        var o = new
                        {
                            Status = 1,
                            Message = "File Uploaded Successfully",
                            filename = strstudentpicture
                        }; return new Microsoft.AspNetCore.Mvc.JsonResult(o);

                    }
                    else
                    {

                        var o = new
                        {
                            Status = -1,
                            Message = "Error in file Uploading",
                        }; return new Microsoft.AspNetCore.Mvc.JsonResult(o);
                    }
                }
                else
                {
                    var o = new
                    {
                        Status = 101,
                        Message = "File is not valid",
                    }; return new Microsoft.AspNetCore.Mvc.JsonResult(o);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, but the client receives only the generic upload error.
                Serilog.Log.Error(ex, ex.Message);
                var o = new
                {
                    Status = -1,
                    Message = "Error in file Uploading",
                }; return new Microsoft.AspNetCore.Mvc.JsonResult(o);
            }

        }

        /// <summary>
        /// Stores one diagnosis-tips file under a template subfolder named by a form field. Unlike
        /// UploadExcel, an invalid extension returns Status -1, not 101.
        /// </summary>
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostUploadFiles()
        {
            try
            {
                string TemplateID = string.Empty;
                // Each form field overwrites TemplateID, so the last field enumerated wins. With
                // no non-file fields it stays empty and the file goes straight into DiagnosisTemp.
                foreach (var items in Request.Form)
                {
                    TemplateID = items.Value.ToString();
                }
                var file = Request.Form.Files[0];
                string fileName = file.FileName;
                if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName))
                {
                    string strstudentpicture = "";
                    string injuryName = string.Empty;
                    // Derives a short name from the uploaded file: underscores and spaces are
                    // removed and the text before the first dot is kept. For example, "Blood
                    // Sugar_v2.xlsx" becomes "BloodSugarv2".
                    string[] splitvalues = System.IO.Path.GetFileName(fileName).Replace("_", "").Replace(" ", "").Split('.');
                    if (splitvalues.Length > 0)
                    {
                        injuryName = splitvalues[0];
                    }
                    string templateBasePath = "wwwroot\\Content\\" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "\\DiagnosisTemp\\";
                    // Both paths are resolved against the working directory so the containment
                    // test compares absolute forms.
                    string fullTemplateBasePath = System.IO.Path.GetFullPath(templateBasePath);
                    string fullTemplatePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(fullTemplateBasePath, TemplateID));
                    // Rejects a TemplateID that resolves outside DiagnosisTemp. For example,
                    // "..\\..\\other" climbs above the base folder, fails the StartsWith test and
                    // returns Status -1.
                    if (!fullTemplatePath.StartsWith(fullTemplateBasePath, StringComparison.OrdinalIgnoreCase))
                    {
                        var invalid = new
                        {
                            Status = -1,
                            Message = "File is not valid",
                        }; return new Microsoft.AspNetCore.Mvc.JsonResult(invalid);
                    }
                    // The upload folder is built from the unresolved base and TemplateID, the same
                    // location the check above resolved.
                    string uploadpath = templateBasePath + TemplateID + "\\";

                    LordeFen.Core.Common.Common common = new LordeFen.Core.Common.Common(strConnectionString, null);
                    // Name is the derived short name, "_DiagnosisTips", the same timestamp format
                    // as UploadExcel, and the original extension.
                    strstudentpicture = injuryName + "_DiagnosisTips" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + System.IO.Path.GetExtension(file.FileName);
                    bool res = await common.UploadImage(strstudentpicture, file, uploadpath);
                    if (res)
                    {
                        var o = new
                        {
                            Status = 1,
                            Message = "File Imported Successfully",
                            filename = strstudentpicture
                        }; return new Microsoft.AspNetCore.Mvc.JsonResult(o);

                    }
                    else
                    {

                        var o = new
                        {
                            Status = -1,
                            Message = "Error in file uploading",
                        }; return new Microsoft.AspNetCore.Mvc.JsonResult(o);
                    }
                }
                else
                {
                    var o = new
                    {
                        Status = -1,
                        Message = "File is not valid",
                    }; return new Microsoft.AspNetCore.Mvc.JsonResult(o);
                }
            }
            catch (Exception ex)
            {
                // As in UploadExcel, the exception is logged and the client receives only a
                // generic -1 error.
                Serilog.Log.Error(ex, ex.Message);
                var o = new
                {
                    Status = -1,
                    Message = "Error in file uploading",
                }; return new Microsoft.AspNetCore.Mvc.JsonResult(o);
            }
        }
    }
}
