/*
 * Razor page model that lists the alert recipients found for a date and lets the user resend or
 * clear the alerts for the rows they check. OnGet loads today's rows into AutoAlertData through a
 * stored procedure. The form posts those rows back, so each POST handler walks the posted list
 * instead of querying again. OnPost hands every checked row to SendAlertRecipient, and
 * OnPostClearButtonClicked deletes the event log for every checked row. Both redirect back,
 * passing their outcome through TempData, which OnGet reads and then clears.
 */
#nullable disable
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure;
using Serilog;
using LordeFen.Web.Pages.Common;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Core.Framework;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Components.Alert
{
    public class AutoAlertListModel : MasterPageModel
    {
        public IOptions<ConnectionStrings> strConnectionStrings;
        private readonly IOptions<AppSettings> appSettings;
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int HiddenID { get; set; }
        [BindProperty]
        public string Message { get; private set; } = "";
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public bool checkes { get; set; }

        [Required]
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime Date { get; set; }


        [BindProperty]
        public List<AutoAlertList> AutoAlertData { get; set; }
        /// <summary>
        /// A new clConn is built on every access, so each use below works on its own instance made
        /// from the injected connection strings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionStrings);
            }
        }
        /// <summary>
        /// The screen title and permissions are set here, before any handler runs.
        /// </summary>
        public AutoAlertListModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.ComponentsScreenId.Alert.AutoAlertList, _strConnectionString);
            strConnectionStrings = _strConnectionString;
            appSettings = _appSettings;
            GetPermission();
        }
        public async Task OnGet()
        {
            // Messages left by a POST handler before its redirect are copied into the bound
            // properties for display and then removed from TempData.
            if (TempData["Message"] != null)
            {
                Message = TempData["Message"].ToString();
                TempData["Message"] = null;
            }
            if (TempData["ErrorMessage"] != null)
            {
                ErrorMessage = TempData["ErrorMessage"].ToString();
                TempData["ErrorMessage"] = null;
            }

            // The time part is stripped, so the list is loaded for the whole current day.
            Date = DateTime.Now.Date;
            await GetAutoAlertList(Date);
        }
        /// <summary>
        /// Writes a view-screen audit entry, then calls the stored procedure with the date
        /// formatted as MM/dd/yyyy and the session's organisation id. On any exception the error is
        /// logged, a TempData error is set and AutoAlertData keeps its previous value, which is
        /// null on a first load. Callers ignore the returned page; the only result that matters is
        /// the AutoAlertData assignment.
        /// </summary>
        private async Task<IActionResult> GetAutoAlertList(DateTime TodayDate)
        {
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (short)BaseFrameworkBE.ComponentsScreenId.Alert.AutoAlertList, "Auto Alert List", 0, "", (short)AuditHelper.ActionType.ViewScreen, 2023, false, false, null);
                var lstData = await clConnObj.ExecuteSQLAsync<AutoAlertList>("sAlert.pAlertRecipientListGet",
                   CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rTodayDate", SqlDbType.Date, TodayDate.ToString("MM/dd/yyyy")),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                   );

                AutoAlertData = lstData.ToList();

            }
            catch (Exception e)
            {
                Log.Error(e.ToString());
                TempData["ErrorMessage"] = "Error on loading data";
            }

            return Page();
        }
        /// <summary>
        /// One recipient row. IsDaily, IsWeekly and IsMonthly are strings that OnPost compares
        /// against "Yes". IsChecked comes from the posted form, not from the query.
        /// </summary>
        public class AutoAlertList
        {
  
            public long UserId { get; set; }
            public int UserSourceTypeId { get; set; }
            public string UserName { get; set; }
            public string UserSourceType { get; set; }
            public string EventName { get; set; }
            public string IsDaily { get; set; }
            public bool IsSMS { get; set; }
            public bool IsEmail { get; set; }
            public string IsWeekly { get; set; }
            public string IsMonthly { get; set; }
            public int RecureOn { get; set; }
            public int MonthlyRecurOn { get; set; }
            public int WeeklyRecurOn { get; set; }
            public int Monthly { get; set; }
            public bool IsChecked { get; set; }
            public int EventId { get; set; }
            public int FrequencyId { get; set; }
            public int Frequency { get; set; }

           
        }
        /// <summary>
        /// Only AllowCreate is computed, so AllowEdit and AllowDelete stay false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Alert.AutoAlertList, BaseFrameworkBE.PermissionType.Create);
        }

        /// <summary>
        /// Runs one delete call for each checked posted row, passing the user and event ids as
        /// BigInt. The success message is set even when no row was checked.
        /// </summary>
        public async Task<IActionResult> OnPostClearButtonClicked()
        {
            foreach (var item in AutoAlertData)
            {
                if (item.IsChecked)
                {
                    var queryParameters = new SqlParameter[]
                     {
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,8, item.UserId.ToString()),
                         clConnObj.GetSqlParam("@rEventId", SqlDbType.BigInt,8, item.EventId.ToString())
                     };

                    await clConnObj.getDataSetAsync("[sAlert].[pDeleteEventLog]", CommandType.StoredProcedure, queryParameters);
                }
            }

            TempData["Message"] = "Cleared Successfully";
            return RedirectToPage("./AutoAlertList");
        }


        public async Task<IActionResult> OnPost()
        {
            // A Date that was never bound keeps DateTime.MinValue. Under a US-style culture its
            // string form is exactly the literal compared here.
            if (Date.ToString() != "01/01/0001 12:00:00 AM")
            {
                int Count = 0;
                foreach (var item in AutoAlertData)
                {
                    if (item.IsChecked)
                    {
                        Count += 1;
                        int OrgId = SecuritySession.UserProfile.OrgId;
                        long UserId = item.UserId;

                        string UserName = item.UserName;
                        // Convert.ToInt16 throws OverflowException for ids outside the short
                        // range, for example 40000.
                        short UserSourceTypeId = Convert.ToInt16(item.UserSourceTypeId);
                        short Event = Convert.ToInt16(item.EventId);
                        short Frequency = Convert.ToInt16(item.FrequencyId);
                        // For event ids 19 to 26, SMS is switched off before sending. Such a row
                        // is then delivered only if IsEmail is true.
                        if(item.EventId == 19 || item.EventId == 20 || item.EventId == 21 || item.EventId == 22 || item.EventId == 23 || item.EventId == 24 || item.EventId == 25 || item.EventId == 26)
                        {
                            item.IsSMS = false;
                        }
                        bool Sms = Convert.ToBoolean(item.IsSMS);
                        bool Email = Convert.ToBoolean(item.IsEmail);
                        int RecureOn = Convert.ToInt32(item.RecureOn);
                        // The match is exact and case-sensitive, so "yes" or null gives 0.
                        int Daily = item.IsDaily == "Yes" ? 1 : 0;
                        int Weekly = item.IsWeekly == "Yes" ? 1 : 0;
                        int Monthly = item.IsMonthly == "Yes" ? 1 : 0;
                        int WeeklyRecurOn = Convert.ToInt32(item.WeeklyRecurOn);
                        int MonthlyRecurOn = Convert.ToInt32(item.MonthlyRecurOn);

                        // A fresh sender is made for each checked row, and the rows are awaited
                        // one after another. An exception ends the loop, and no TempData message
                        // is set.
                        SendAlertRecipient alertRecipient = new SendAlertRecipient(strConnectionStrings, appSettings);
                        await alertRecipient.SendAlertProcessor(OrgId, UserId,UserName, UserSourceTypeId, Event, Frequency, Sms, Email, RecureOn, Daily, Weekly, Monthly, WeeklyRecurOn, MonthlyRecurOn);

                    }

                }
                // Count holds the number of checked rows. With none checked, nothing is sent and
                // the error message is shown after the redirect.
                if (Count == 0)
                {
                    TempData["ErrorMessage"] = "Atleast one record should be checked";
                }
                else
                {
                    TempData["Message"] = "Successfully Sent";
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Date is required";
            }

            return RedirectToPage("./AutoAlertList");
        }
        /// <summary>
        /// Reads Date from a JSON body. An empty string returns a message without reloading.
        /// Otherwise the value is converted with Convert.ToDateTime and the list is reloaded for
        /// that date. Only a JSON string is returned, so the reloaded AutoAlertData is not rendered
        /// in this response. A load failure sets TempData but still returns "Success".
        /// </summary>
        public async Task<IActionResult> OnPostChangedDate([FromBody] object Obj)
        {
            dynamic json = JObject.Parse(Obj.ToString());
            if (json.Date.ToString() == "")
            {
                return new JsonResult("Date is required");
            }

            await GetAutoAlertList(Convert.ToDateTime(json.Date.ToString()));

            return new JsonResult("Success");


        }

    }

}
