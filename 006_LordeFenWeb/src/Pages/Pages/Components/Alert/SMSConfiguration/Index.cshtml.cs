/*
 * Backs a Razor page where an organisation views and edits its SMS gateway settings and sends a
 * test SMS. CommonSMSConfigurationMaster wraps the data-access class: it reads the settings row
 * for the signed-in user's organisation and saves a posted row, writing an audit entry when the
 * save returns a positive id. IndexModel uses it on GET to fill the bound Configuration and on
 * POST to save. Its SendSMS handler builds a one-table DataSet of recipients and passes it to
 * AlertNotification. Every handler ends by reloading the settings from the store, so the
 * redisplayed form shows the stored row rather than the posted values.
 */
namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSConfiguration
{
    using LordeFen.Infrastructure.Component.Alert.AlertNotification;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Components.AlertBE;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Core.Framework.UtilityBE;
    using LordeFen.Infrastructure.Component.AlertDA;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
    using Serilog;
    using System;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Per-request helper around SMSConfigurationDB that holds only the connection-string options,
    /// so it can be created on demand as IndexModel does.
    /// </summary>
    public class CommonSMSConfigurationMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonSMSConfigurationMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new data-access object on every read, so no connection state is kept between
        /// calls here.
        /// </summary>
        public SMSConfigurationDB configurationDB
        {
            get
            {
                return new SMSConfigurationDB(strConnectionString);
            }
        }

        /// <summary>
        /// Returns the first configuration row for the session's organisation, or null when no row
        /// exists or the lookup throws. The exception is logged and swallowed so the page can fall
        /// back to blank defaults.
        /// </summary>
        public async Task<SMSConfiguration?> GetCurrentSMSConfigurationDetail()
        {
            try
            {
                SMSConfiguration configurationBE = new SMSConfiguration();
                // OrgId is converted through its string form so it ends up as an int. A value
                // outside int range makes Parse throw, which lands in the catch and yields null.
                configurationBE.OrgId = int.Parse(SecuritySession.UserProfile.OrgId.ToString());
                var results = await this.configurationDB.GetSMSConfigurationList(configurationBE);
                return results.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns the id from CreateSMSConfiguration as an int, or 0 on any exception; callers
        /// treat a positive value as success.
        /// </summary>
        public async Task<int> SaveSMSConfiguration(SMSConfiguration configurationBE)
        {
            try
            {
                long result = await this.configurationDB.CreateSMSConfiguration(configurationBE);
                // An audit record is written only for a positive result, so a save reporting 0 or
                // less leaves no audit entry.
                if (result > 0)
                {
                    //Creating Audit
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ComponentsScreenId.Alert.SMSConfiguration, "Save", 0, "", (int)PermissionType.Write, 2023, false, false, null);
                }

                // An id larger than int.MaxValue makes Convert.ToInt32 throw, which the catch
                // turns into a return of 0.
                return System.Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return 0;
        }
    }

    /// <summary>
    /// Page model whose constructor resolves the connection string, sets the screen title and
    /// computes the edit permission before any handler runs.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IConfiguration configuration;

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration _configuration, IOptions<AppSettings> _appSettings)
            : base(httpContextAccessor, _strConnectionString)
        {
            // From here on the page uses the connection string from getconnectionstring; the
            // injected options are only handed to the base constructor.
            this.strConnectionString = this.getconnectionstring(_configuration);
            // SetScreenTitle takes the connection string, so this line must follow the assignment
            // above.
            this.ScreenName = this.SetScreenTitle(ComponentsScreenId.Alert.SMSConfiguration, strConnectionString);

            this.appSettings = _appSettings;
            this.configuration = _configuration;
            GetPermission();
        }

        public CommonSMSConfigurationMaster CommonSMSConfiguration
        {
            get
            {
                return new CommonSMSConfigurationMaster(strConnectionString);
            }
        }

        /// <summary>
        /// A new AlertNotification is built on each access, using the page's connection string,
        /// configuration and app settings.
        /// </summary>
        public AlertNotification AlertNotification
        {
            get
            {
                return new AlertNotification(strConnectionString, configuration, appSettings);
            }
        }
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Bound from the form on POST; GetCurrentSMSConfiguration later replaces it with the
        /// stored row, or with defaults.
        /// </summary>
        [BindProperty]
        public SMSConfiguration? Configuration { get; set; }

        [BindProperty]
        public string OrgCode { get; set; }

        public string DisplayTitle { get; set; }

        public string Organization { get; set; }

        [BindProperty]
        public string? TestSMSMessage { get; set; }

        [BindProperty]
        public string? TestSMSMobileNumbers { get; set; }

        public int MessageCharCount { get; set; }

        public int MessageCount { get; set; }

        public void GetPermission()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.SMSConfiguration, PermissionType.Write);
        }

        public async Task OnGet()
        {
            try
            {
                await this.GetCurrentSMSConfiguration();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Fills the display fields from the session profile and loads the stored settings. When
        /// none exist it substitutes an empty configuration for the organisation, so the form
        /// always has a non-null model. It also resets the test message text, discarding whatever
        /// was posted.
        /// </summary>
        private async Task GetCurrentSMSConfiguration()
        {
            this.OrgCode = (SecuritySession.UserProfile.OrgId).ToString();
            this.DisplayTitle = SecuritySession.UserProfile.DisplayTitle;
            this.Organization = SecuritySession.UserProfile.DisplayTitle;

            Configuration = await CommonSMSConfiguration.GetCurrentSMSConfigurationDetail();

            if (Configuration == null)
            {
                Configuration = new SMSConfiguration
                {
                    SMSURL = string.Empty,
                    SMSXMLURL = string.Empty,
                    SMSCreditURL = string.Empty,
                    SMSUnicodeURL = string.Empty,
                    OrgId = int.Parse(this.OrgCode),
                    IsAllOrg = false,
                    LoginId = string.Empty,
                    LoginPassword = string.Empty,
                    LoginSenderId = string.Empty,
                    VendorId = 0,
                };
            }

            this.TestSMSMessage = "Lordefen SMS Service activated.";
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                int result = 0;
                // The posted OrgId is replaced with the session's organisation, so the saved row
                // is tied to the signed-in user's organisation whatever the form sent.
                if (this.Configuration != null)
                {
                    this.Configuration.OrgId = int.Parse(SecuritySession.UserProfile.OrgId.ToString());
                }

                // SaveSMSConfiguration already returns an int and reports 0 for any failure, which
                // leads to the error message below.
                result = System.Convert.ToInt32(await CommonSMSConfiguration.SaveSMSConfiguration(this.Configuration));
                if (result > 0)
                {
                    TempData["Message"] = "Saved Successfully";
                    await GetCurrentSMSConfiguration();
                }
                else
                {
                    TempData["ErrorMessage"] = "Error In Saving";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Runs on every path, including after the reload in the success branch, so the page is
            // always rendered from stored data.
            await GetCurrentSMSConfiguration();

            return Page();
        }


        /// <summary>
        /// Sends the test message to each comma-separated number in TestSMSMobileNumbers through
        /// AlertNotification.SendSMS and reports the outcome in TempData.
        /// </summary>
        public async Task<IActionResult> OnPostSendSMS()
        {
            try
            {
                StatusInfo oStatusInfo;

                DataSet dsEmail = new DataSet();

                DataTable dtMessage = new DataTable();
                // These columns make up the row layout passed to SendSMS; the Subject and EmailId
                // columns are left empty for SMS rows.
                dtMessage .Columns.Add("MobileNo", typeof(string));
                dtMessage .Columns.Add("MsgText", typeof(string));
                dtMessage .Columns.Add("Subject", typeof(string));
                dtMessage .Columns.Add("EmailId", typeof(string));
                if (!string.IsNullOrEmpty(TestSMSMobileNumbers))
                {
                    // Example: "9000000001, 9000000002" splits into two entries, trimmed into two
                    // rows with the same message text. An empty entry, such as from a trailing
                    // comma, still becomes a row with an empty number.
                    string[] numbers = this.TestSMSMobileNumbers.Split(',');
                    for (int i = 0; i < numbers.Length; i++)
                    {
                        var Row = dtMessage .NewRow();
                        if (i < numbers.Length)
                        {
                            Row["MobileNo"] = numbers[i].Trim();
                        }
                        else
                        {
                            Row["MobileNo"] = string.Empty;
                        }
                        Row["MsgText"] = this.TestSMSMessage;
                        Row["Subject"] = string.Empty;
                        Row["EmailId"] = string.Empty;
                        dtMessage .Rows.Add(Row);
                    }
                }

                dsEmail.Tables.Add(dtMessage );
                // The table is always added just above, so this branch runs even when no numbers
                // were given and the table has no rows.
                if (dsEmail .Tables.Count > 0)
                {
                    long singleAppUserId = SecuritySession.UserProfile.UserId;
                    oStatusInfo = await AlertNotification.SendSMS(dsEmail, "Excel", (int)AlertMode.SMS, int.Parse(SecuritySession.UserProfile.OrgId.ToString()), singleAppUserId);
                    // StatusId 1 means success and 0 means failure; any other value sets no
                    // message.
                    if (oStatusInfo.StatusId == 1)
                    {
                        TempData["Message"] = "Successfully Sent";
                    }
                    else if (oStatusInfo.StatusId == 0)
                    {
                        TempData["ErrorMessage"] = "Error in SMS sending";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // An exception is both logged and shown to the user as a send failure.
                TempData["ErrorMessage"] = "Error in SMS sending";
            }
            // Reloading resets TestSMSMessage to the default text and reloads the saved
            // configuration for redisplay.
            await this.GetCurrentSMSConfiguration();
            return Page();
        }
    }
}
