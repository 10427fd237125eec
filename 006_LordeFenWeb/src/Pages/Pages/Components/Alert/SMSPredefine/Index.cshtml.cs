/*
 * Razor page model for composing a custom message and sending it to chosen employees by SMS, email
 * or both. OnGet fills the event dropdown and sets both dates to today. OnPostSendAlert reads a
 * posted JSON array: element 0 holds the recipients and element 1 holds the message settings. It
 * then validates the input, builds a one-table DataSet with a row for each recipient, and calls
 * AlertNotification's SendSMS and/or SendEmail according to AlertModeId. The reply is JSON where t
 * is 1 for success or 0 for failure and m carries the message.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LordeFen.Infrastructure.Component.AlertDA;
namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSPredefine
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value that getconnectionstring(configuration) returns in the constructor, not
        /// the options injected into the base class; SetScreenTitle, SMSPredefineDB and
        /// AlertNotification all use it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSetting;

        public string ScreenName { get; set; }
        [BindProperty]
        public string SMSCredit { get; set; }

        [BindProperty]
        public string SMSAccount { get; set; }

        /// <summary>
        /// Not bound from the form; OnPostSendAlert sets it from the posted settings. The send
        /// logic treats 1 as email only and 2 as SMS with optional email, and ValidateForSend
        /// rejects 3 together with event 10.
        /// </summary>
        public int AlertModeId { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")] 
        public DateTime FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")] 
        public DateTime ToDate { get; set; }
        [BindProperty]
        public int EventId { get; set; }
        [BindProperty]
        public List<SelectListItem> EventList { get; set; }
        [BindProperty]
        public bool SendAsMail { get; set; }

        [BindProperty]
        public string Template { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Components.AlertBE.SMSPredefine> SMSPredefineList { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> appsettings, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
         : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            appSetting = appsettings;
            // Must run after strConnectionString is assigned, because the title lookup uses it.
            ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.ComponentsScreenId.Alert.Message, strConnectionString);
        }
        /// <summary>
        /// Each access builds a new instance.
        /// </summary>
        public SMSPredefineDB _SMSPredefine
        {
            get
            {
                return new SMSPredefineDB(strConnectionString);
            }
        }
        /// <summary>
        /// Each access builds a new instance, so the SMS and email sends in OnPostSendAlert each
        /// use their own AlertNotification.
        /// </summary>
        public AlertNotification _AlertNotification
        {
            get
            {
                return new AlertNotification(strConnectionString, configuration, appSetting);
            }
        }
        public async Task OnGet()
        {
            try
            {
                // BindEventList and EventDropDown log their own exceptions, so a failed event
                // query leaves EventList empty but still lets the dates below be set.
                await BindEventList();
                FromDate = DateTime.Today;
                ToDate = DateTime.Today;
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private async Task BindEventList()
        {
            try
            {
                EventList = await EventDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// formData must be a JSON array with at least two elements. The values are read through
        /// dynamic binding, so a missing index or a wrong type throws at run time; the catch below
        /// logs it and returns "Error on loading".
        /// </summary>
        public async Task<JsonResult> OnPostSendAlert([FromBody] Object formData)
        {
            try
            {
                LordeFen.Core.Framework.UtilityBE.StatusInfo StatusInfoData1 = new LordeFen.Core.Framework.UtilityBE.StatusInfo();
                LordeFen.Core.Framework.UtilityBE.StatusInfo StatusInfoData2 = new LordeFen.Core.Framework.UtilityBE.StatusInfo();
                dynamic Result = JsonConvert.DeserializeObject(formData.ToString());
                List<EmployeeSearch> EmployeeSearchObj = new List<EmployeeSearch>();
                string Subject = string.Empty;
                foreach (var item in Result[0])
                {
                    EmployeeSearch Obj = new EmployeeSearch();
                    Obj.EmployeeId = item.EmployeeId;
                    Obj.EmailId = item.MailId;
                    Obj.MobileNumber = item.MobileNumber;
                    EmployeeSearchObj.Add(Obj);
                }

                // Each object overwrites the settings, so if element 1 holds several objects, the
                // last one wins.
                foreach (var item in Result[1])
                {
                    Template = item.txtTemplate;
                    AlertModeId = item.AlertModeId;
                    EventId = item.EventId;
                    SendAsMail = item.SendAsMail;
                    Subject = item.Subject;
                }
                // The list holds only failures, and the first one found is returned. The checks
                // run in this order: mobile-app event, subject, message, recipients.
                List<Tuple<bool, string>> Validation = ValidateForSend(EmployeeSearchObj, SendAsMail, Subject);
                bool IsValidate = true;
                foreach (var item in Validation)
                {
                    if (!item.Item1)
                    {
                        return new JsonResult(new { t = 0, m = item.Item2 }); ;
                    }
                }
                if (IsValidate)
                {
                    bool IsSMS = false;
                    bool IsMail = false;
                    // Worked cases: mode 1 sends email only and ignores SendAsMail; mode 2 with
                    // SendAsMail true sends both SMS and email; any other mode, such as 3, sends
                    // nothing and falls to the "Atleast one" reply.
                    if (AlertModeId == 1)
                    {
                        IsMail = true;
                    }
                    else if (AlertModeId == 2)
                    {
                        IsSMS = true;
                        if (SendAsMail)
                        {
                            IsMail = true;
                        }
                    }
                    if (IsSMS || IsMail)
                    {
                        // Every row carries the same Template and Subject; only the mobile number
                        // and email address differ between recipients.
                        DataSet ds = new DataSet();
                        DataTable dataTable = new DataTable();
                        dataTable.Columns.Add("MobileNo");
                        dataTable.Columns.Add("EmailId");
                        dataTable.Columns.Add("MsgText");
                        dataTable.Columns.Add("Subject");
                        foreach (var item in EmployeeSearchObj)
                        {
                            dataTable.Rows.Add(item.MobileNumber, item.EmailId, Template, Subject);
                        }
                        ds.Tables.Add(dataTable);
                        // When this check returns false, nothing is sent and control falls through
                        // to the "Error on loading" reply at the end.
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                        {
                            if (IsSMS)
                                StatusInfoData1 = await _AlertNotification.SendSMS(ds, "Custom", EventId, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                            if (IsMail)
                                StatusInfoData2 = await _AlertNotification.SendEmail(ds, "Custom", EventId, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1);
                            // Each requested channel must report StatusId 1, while a channel that
                            // was not requested is ignored. For example, SMS returning 1 with
                            // email not requested counts as success. If both channels fail, the
                            // SMS error is reported first. A StatusId other than 0 or 1 ends in
                            // "Please try again!".
                            if (((StatusInfoData1.StatusId == 1) || !IsSMS) && ((StatusInfoData2.StatusId == 1) || !IsMail))
                                return new JsonResult(new { t = 1, m = "Successfully Sent" });
                            else if (StatusInfoData1.StatusId == 0 && IsSMS)
                            {
                                return new JsonResult(new { t = 0, m = "Error in SMS sending - " + StatusInfoData1.StatusText });
                            }
                            else if (StatusInfoData2.StatusId == 0 && IsMail)
                            {
                                return new JsonResult(new { t = 0, m = "Error in Email sending - " + StatusInfoData2.StatusText });
                            }
                            else
                            {
                                return new JsonResult(new { t = 0, m = "Please try again!" });
                            }
                        }
                    }
                    else
                    {
                        return new JsonResult(new { t = 0, m = "Atleast one from SMS, Email and Mobile App should be checked" });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after any caught exception, or when the DataSet check fails.
            return new JsonResult(new { t = 0, m = "Error on loading" });
        }
        /// <summary>
        /// Reads AlertModeId, EventId and Template from the properties the caller has just set, but
        /// takes SendAsMail and Subject as parameters. It collects every failure rather than
        /// stopping at the first. Each failure also overwrites TempData["ErrorMessage"], so only
        /// the last failure's text stays there.
        /// </summary>
        private List<Tuple<bool, string>> ValidateForSend(List<EmployeeSearch> EmployeeSearchObj, bool SendAsMail, string Subject)
        {
            List<Tuple<bool, string>> Validation = new List<Tuple<bool, string>>();
            if (AlertModeId == 3 && EventId == 10)
            {
                TempData["ErrorMessage"] = "This Event is not allowed for Mobile App";
                Validation.Add(new Tuple<bool, string>(false, TempData["ErrorMessage"].ToString()));
            }
            // The non-short-circuit | binds tighter than &&, so this reads as (AlertModeId == 1 |
            // SendAsMail) && subject empty. A subject is therefore required whenever email is the
            // mode or SendAsMail is set, even with mode 3.
            if (AlertModeId == 1 | SendAsMail && string.IsNullOrEmpty(Subject))
            {
                TempData["ErrorMessage"] = "Please enter Subject";
                Validation.Add(new Tuple<bool, string>(false, TempData["ErrorMessage"].ToString()));
            }
            if (string.IsNullOrEmpty(Template))
            {
                TempData["ErrorMessage"] = "Please enter Message";
                Validation.Add(new Tuple<bool, string>(false, TempData["ErrorMessage"].ToString()));
            }
            // The null test matters only for other callers, since OnPostSendAlert always passes a
            // list.
            if ((EmployeeSearchObj == null) || (EmployeeSearchObj.Count == 0))
            {
                TempData["ErrorMessage"] = "Please select atleast one employee";
                Validation.Add(new Tuple<bool, string>(false, TempData["ErrorMessage"].ToString()));
            }
            return Validation;
        }
        public async Task<List<SelectListItem>> EventDropDown()
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {
                var Sql = Resource.usp_GetNotificationEvent_S;
                var rIsObsolete = false;
                var rowResults = await clOnnObj.ExecuteSQLAsync<SelectListItem>(Sql, CommandType.Text,
                   clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                   clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                   );
                Result = rowResults.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }
    }
}
