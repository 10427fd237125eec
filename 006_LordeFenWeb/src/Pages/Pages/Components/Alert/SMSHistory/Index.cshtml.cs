/*
 * Serves a Razor page that lists the organisation's SMS alert history. A form post (OnPost →
 * OnSearchData) or a JSON post (OnPostSearchAlertList) turns the user's filters into an SMSLog
 * search object scoped to the session's OrgId and runs the history query. After each search,
 * AssignValueToControls reads the organisation's SMS configuration and asks the provider for the
 * remaining credit. The event drop-down comes from a raw SQL query. A separate handler, gated by
 * the Update permission read in the constructor, refreshes history statuses and records an audit
 * entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSHistory
{
    public class IndexModel : MasterPageModel
    {

        #region "Global Declaration"

        /// <summary>
        /// Built from IConfiguration in the constructor rather than from the injected option, which
        /// is passed only to the base class; every data-access helper below uses this field.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> appSetting;

        /// <summary>
        /// Alert mode used when a search supplies no positive mode, so searches default to SMS
        /// entries.
        /// </summary>
        private const short SmsAlertModeId = 2;
        /// <summary>
        /// Audit type and screen id passed to the audit log when a status update succeeds.
        /// </summary>
        private const int AuditTypeUpdate = 3;
        private const int SmsHistoryReportScreenId = 2023;
        #endregion
        #region "Property"
        /// <summary>
        /// Set once per request by GetPermission in the constructor; OnPostUpdateStatus rejects the
        /// request when it is false.
        /// </summary>
        public bool AllowUpdate { get; set; }
        public string ScreenName { get; set; }
        [BindProperty]
        public string AlertTypeId { get; set; }
        [BindProperty]
        public short AlertModeId { get; set; }
        [DataType(DataType.DateTime), BindProperty, DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime FromDate { get; set; }
        [DataType(DataType.DateTime), BindProperty, DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime ToDate { get; set; }
        [BindProperty]
        public string UserName { get; set; }
        [BindProperty]
        public string ContactId { get; set; }
        public int UserSourceTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEvent { get; set; }

        [BindProperty]
        public int EventId { get; set; }
        [BindProperty]
        public string SourceEvent { get; set; }

        /// <summary>
        /// Holds either the credit count as text or a user-facing message, as chosen in
        /// AssignValueToControls.
        /// </summary>
        [BindProperty]
        public string SMSCredit { get; set; }
        [BindProperty]
        public string SMSAccount { get; set; }


        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        [BindProperty]
        public int Status { get; set; }
        /// <summary>
        /// Written by checkSMSLogsListIsHtmlOrNot; it is a single flag for the page, not one per
        /// log row.
        /// </summary>
        [BindProperty]
        public bool IsHtml { get; set; }
        #endregion

        /// <summary>
        /// Starts empty and is filled only by OnSearchData, so a plain GET renders no rows.
        /// </summary>
        public List<LordeFen.Core.Components.AlertBE.SMSLog> sMSLogsList = new List<LordeFen.Core.Components.AlertBE.SMSLog>();
        public LordeFen.Core.Components.AlertBE.SMSLog sMSHistoryEntities = new LordeFen.Core.Components.AlertBE.SMSLog();
        #region "Constructor"

        /// <summary>
        /// Screen title and permission are resolved here, so they are available to every handler,
        /// including the update check.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Options.IOptions<AppSettings> appsettings, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            //global declaration
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            appSetting = appsettings;
            //set main class screen name
            ScreenName = SetScreenTitle(ComponentsScreenId.Alert.Alert, strConnectionString);
            GetPermission();
        }
        #endregion
        #region "Get Permission"
        private void GetPermission()
        {
            //user permission
            AllowUpdate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.Alert, PermissionType.Update);
        }
        #endregion
        /// <summary>
        /// Each of these expression-bodied properties builds a new instance on every access, so no
        /// state carries over between calls through them.
        /// </summary>
        private Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);

        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification alertNotification => new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, configuration, appSetting);

        private LordeFen.Infrastructure.Component.Alert.AlertScheduler.SendAlertRequest sendAlertrequest => new LordeFen.Infrastructure.Component.Alert.AlertScheduler.SendAlertRequest(strConnectionString, appSetting);

        public LordeFen.Infrastructure.Component.AlertDA.SMSLogDB sMSHistoryDA => new LordeFen.Infrastructure.Component.AlertDA.SMSLogDB(strConnectionString);
        private LordeFen.Infrastructure.Component.AlertDA.SMSConfigurationDB configurationDb => new(strConnectionString);

        #region "On Get"

        /// <summary>
        /// The first load defaults both dates to today and fills the event list; a failure is only
        /// logged and leaves ddlEvent null.
        /// </summary>
        public async Task OnGet()
        {

            try
            {
                FromDate = DateTime.Today;
                ToDate = DateTime.Today;
                ddlEvent = await LoadDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region "On Post"

        /// <summary>
        /// Exceptions are logged rather than rethrown, so the page still renders after a failed
        /// search.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await OnSearchData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
        #region "SearchData from Grid"
        /// <summary>
        /// The JSON body is re-serialised with ToString and deserialised into an SMSLog; unlike the
        /// other handlers there is no try/catch here, so a bad body or query error propagates.
        /// </summary>
        public async Task<IActionResult> OnPostSearchAlertList([FromBody] object str)
        {
            var obj = JsonConvert.DeserializeObject<Core.Components.AlertBE.SMSLog>(str.ToString());
            // Non-positive ids become 0 and null strings become "", so the stored procedure always
            // receives values; for example AlertModeId 0 becomes 2.
            Core.Components.AlertBE.SMSLog Searchobj = new Core.Components.AlertBE.SMSLog()
            {
                OrgId = SecuritySession.UserProfile.OrgId,
                StatusId = obj.StatusId > 0 ? obj.StatusId : 0,
                ContactId = obj.ContactId ?? "",
                EventId = obj.EventId > 0 ? obj.EventId : 0,
                SourceEvent = obj.SourceEvent ?? "",
                UserName = obj.UserName ?? "",
                AlertModeId = obj.AlertModeId > 0 ? obj.AlertModeId : SmsAlertModeId,
                FromDate = obj.FromDate,
                ToDate = obj.ToDate,
            };

            string sql = "sAlert.pSMSHistoryGet";
            SqlParameter[] param = new[]
            {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Searchobj.OrgId),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int , Searchobj.StatusId),
                clConnObj.GetSqlParam("@rContactId", SqlDbType.NVarChar, Searchobj.ContactId),
                clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, Searchobj.EventId),
                clConnObj.GetSqlParam("@rSourceEvent", SqlDbType.NVarChar, Searchobj.SourceEvent),
                clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, Searchobj.UserName),
                clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.SmallInt, Searchobj.AlertModeId),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, Searchobj.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, Searchobj.ToDate.ToString("yyyy-MM-dd")),
                };

            var SearchResult = await clConnObj.ExecuteSQLAsync<Core.Components.AlertBE.SMSLog>(sql, CommandType.StoredProcedure, param);
            // The returned task is discarded, so the JSON result is sent without waiting for the
            // credit lookup, and its SMSCredit and SMSAccount values are not part of the response.
            _ = AssignValueToControls();
            return new JsonResult(SearchResult);
        }
        #endregion
        #region "Search Data"
        /// <summary>
        /// Same filter normalisation as the JSON handler, but read from the bound form properties
        /// and run through SMSLogDB instead of the stored procedure call built here.
        /// </summary>
        public async Task OnSearchData()
        {
            try
            {
                LordeFen.Core.Components.AlertBE.SMSLog SearchObj = new LordeFen.Core.Components.AlertBE.SMSLog()
                {
                    OrgId = SecuritySession.UserProfile.OrgId,
                    StatusId = Status > 0 ? Status : 0,
                    ContactId = ContactId ?? "",
                    EventId = EventId > 0 ? EventId : 0,
                    SourceEvent = SourceEvent ?? "",
                    UserName = UserName ?? "",
                    AlertModeId = AlertModeId > 0 ? AlertModeId : SmsAlertModeId,
                    FromDate = FromDate,
                    ToDate = ToDate,
                };
                sMSLogsList = await sMSHistoryDA.GetSMSHistoryList(SearchObj);
                await AssignValueToControls();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Outside the try block, so the drop-down is reloaded even when the search or credit
            // lookup fails.
            ddlEvent = await LoadDropDownList();
        }
        #endregion

        /// <summary>
        /// Only the first configuration row is used; an empty list throws on index 0, which is
        /// caught and logged, leaving SMSCredit and SMSAccount unset.
        /// </summary>
        public async Task AssignValueToControls()
        {

            try
            {
                int credit = 0;

                var configuration = new LordeFen.Core.Components.AlertBE.SMSConfiguration();
                configuration.OrgId = SecuritySession.UserProfile.OrgId;

                List<Core.Components.AlertBE.SMSConfiguration> SMSConfigurationList = await configurationDb.GetSMSConfigurationList(configuration);

                // The credit URL template carries [LoginUser] and [UserPassWord] placeholders,
                // which are replaced with the stored login id and password before the request.
                string CreditURL = SMSConfigurationList[0].SMSCreditURL.Replace("[LoginUser]", SMSConfigurationList[0].LoginId);
                CreditURL = CreditURL.Replace("[UserPassWord]", SMSConfigurationList[0].LoginPassword);
                credit = await alertNotification.GetSMSCredit(CreditURL, SMSConfigurationList[0].LoginSenderId);

                // GetSMSCredit's -101 result is shown as a connection message; any other value of
                // zero or below shows the zero-credit message, and a positive value such as 250
                // shows "250".
                if (credit == -101)
                {
                    SMSCredit = "Please check your internet connection";
                }
                else if (credit <= 0)
                {
                    SMSCredit = "You have 0 SMS credit, to recharge your SMS credit please contact Bluefin Messaging Ltd";
                }
                else
                {
                    SMSCredit = credit.ToString();
                }
                SMSAccount = SMSConfigurationList[0].LoginSenderId;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }

        }

        #region "Load Drop Down"
        /// <summary>
        /// Returns an empty list if the query fails, so callers always get a non-null list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownList()
        {
            List<SelectListItem> TypeDropDown = new List<SelectListItem>();
            try
            {
                // The first statement builds a comma-separated pivot column string that is only
                // selected as an extra column; the CROSS APPLY adds value and Label columns, both
                // equal to the event name, so each row maps onto a SelectListItem.
                string sql = @"declare  @pivot_columns1 nvarchar(max) 
                    select  @pivot_columns1 = STUFF((SELECT distinct ',' + QUOTENAME(A.EventName) + CHAR(32) + 'AS' + CHAR(32) + '['+A.EventName+']'
							     FROM lib.Event A, lib.Module M WHERE A.OrgId = @rOrgId
                                 AND A.IsObsolete = @rIsObsolete
                                 AND A.ModuleId = M.ModuleId
                                 AND M.IsActive = 1
                               FOR XML PATH('')),1,1,'')
                    select @pivot_columns1,k.*,q.value,q.Label from (SELECT @pivot_columns1, 
							CASE WHEN E.ParentScreenId  = 0 THEN S.ScreenId +32202
							     ELSE S.ParentScreenId END AS ScreenId, 
							CASE WHEN E.ParentScreenId  = 0 THEN S.ScreenName
							     ELSE PS.ScreenName END AS ScreenName,
                                 A.EventId, A.EventName
                         FROM  lib.[Event] A, lib.Module M, lib.Screen E, lib.Screen S, lib.Screen PS
						 WHERE A.OrgId = @rOrgId
                           AND A.IsObsolete = @rIsObsolete
                           AND A.ModuleId = M.ModuleId
                           AND M.IsActive = 1
						   AND A.ScreenId = S.ScreenId
						   AND S.ParentScreenId = E.ScreenId
						   AND E.ParentScreenId  = PS.ScreenId
                         GROUP BY A.EventName, E.ParentScreenId , S.ScreenId, S.ScreenName,PS.ScreenName, A.EventId, S.ParentScreenId
                         --order by A.EventName
                         ) AS k 
                         CROSS APPLY (select k.EventName as 'value' , k.EventName as 'Label')q";

                // OrgId comes from the session, and obsolete events are excluded by passing false
                // as the bit parameter.
                var dtSMSHistoryList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                TypeDropDown = dtSMSHistoryList.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return TypeDropDown;
        }
        #endregion
        #region "On Post Update Status Data"
        /// <summary>
        /// Returns 403 before doing any work when the user lacks Update permission.
        /// </summary>
        public async Task<ActionResult> OnPostUpdateStatus()
        {
            if (!AllowUpdate)
            {
                return Forbid();
            }
           
            LordeFen.Core.Framework.UtilityBE.StatusInfo StatusInfoObj = await sendAlertrequest.UpdateHistory();

            // StatusId 1 counts as success; only then is an audit record written under the alert
            // screen id with the update audit type.
            if (StatusInfoObj.StatusId == 1)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ComponentsScreenId.Alert.Alert, "Update Status", 0, "", AuditTypeUpdate, SmsHistoryReportScreenId, false, false);

                TempData["Message"] = "Updated Successfully";
            }
            else
            {
                TempData["ErrorMessage"] = "Error in Updating Data";
            }
            // Redirects after the post, so the TempData message shows on the next GET and a
            // browser refresh does not repeat the update.
            return RedirectToPage("./Index");
        }

        #endregion
        #region checkSMSLogsListIsHtmlOrNot
        /// <summary>
        /// Each item overwrites IsHtml, so afterwards it reflects only the last message; an empty
        /// list leaves it unchanged.
        /// </summary>
        public async Task checkSMSLogsListIsHtmlOrNot(List<LordeFen.Core.Components.AlertBE.SMSLog> smshistorylist)
        {
            foreach (var item in smshistorylist)
            {
                if (IsHtmlCheck(item.AlertMessage))
                {
                    IsHtml = true;
                }
                else
                {
                    IsHtml = false;
                }
            }

            await Task.CompletedTask;
        }

        private bool IsHtmlCheck(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return false;

            // Matches any angle-bracketed run such as "<b>", so text like "a <x> b" also counts as
            // HTML; null or whitespace input returns false before the regex runs.
            string pattern = @"<[^>]+>"; 

            return Regex.IsMatch(input, pattern, RegexOptions.IgnoreCase);
        }
        #endregion
    }
}
