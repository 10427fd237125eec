/*
 * Page model that loads, shows and saves an organisation's WhatsApp gateway settings and sends a
 * test message. The constructor resolves the connection strings, the screen title and the user's
 * edit permission before any handler runs. OnGet and both post handlers end by reloading the
 * stored configuration through GetCurrentWhatsappConfiguration, which also resets the test message
 * text. Saves go through WhatsappConfigurationDB. Test sends build a one-table DataSet of
 * recipients and hand it to AlertNotification.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components;
using AlertBE = LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Component;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Components.Alert.WhatsappConfiguration
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IConfiguration configuration;
        [BindProperty]
        public AlertBE.WhatsAppConfiguration Configuration { get; set; }
        [BindProperty]
        public string TestWhatsappMessage { get; set; }
        [BindProperty]
        public string TestWhatsappMobileNumbers { get; set; }
        public int MessageCharCount { get; set; }
        public int MessageCount { get; set; }
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString
            , IHttpContextAccessor httpContextAccessor
            , IConfiguration _configuration
            , IOptions<AppSettings> _appSettings) :
            base(httpContextAccessor, _strConnectionString)
        {
            // The page's own database calls use the options returned by
            // getconnectionstring(_configuration), not the injected options passed to the base
            // constructor.
            strConnectionString = getconnectionstring(_configuration);
            this.ScreenName = SetScreenTitle(ComponentsScreenId.Alert.WhatsappConfiguration, strConnectionString);
            this.appSettings = _appSettings;
            this.configuration = _configuration;
            // AllowEdit is computed once, at construction, from the WhatsappConfiguration task's
            // edit permission.
            GetPermission();
        }

        /// <summary>
        /// Each access creates a new WhatsappConfigurationDB, and the AlertNotification property
        /// below likewise creates a new instance; both use the page's connection strings.
        /// </summary>
        public WhatsappConfigurationDB _configurationDB
        {
            get
            {
                return new WhatsappConfigurationDB(strConnectionString);
            }
        }
        public AlertNotification AlertNotification
        {
            get
            {
                return new AlertNotification(strConnectionString, configuration, appSettings);
            }
        }

        public void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.WhatsappConfiguration, PermissionType.AllowEdit);
        }

        public async Task OnGet()
        {
            try
            {
                await GetCurrentWhatsappConfiguration();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads the stored settings for the user's organisation. When none exist, it substitutes a
        /// blank configuration with VendorId 0 so the form binds to non-null fields.
        /// </summary>
        private async Task GetCurrentWhatsappConfiguration()
        {
            var OrgCode = SecuritySession.UserProfile.OrgId.ToString();
            Configuration = await _configurationDB.GetWhatsAppConfigurationList(Convert.ToInt32(OrgCode));
            if (Configuration == null)
            {
                Configuration = new AlertBE.WhatsAppConfiguration
                {
                    URL = string.Empty,
                    Username = string.Empty,
                    AdminPassword = string.Empty,
                    ContactNo = string.Empty,
                    WhatsappNamespace = string.Empty,
                    OrgId = int.Parse(OrgCode),
                    VendorId = 0
                };
            }
            // This runs on every load, so after any post the test message box shows this default
            // text rather than what the user typed.
            TestWhatsappMessage = "Lordefen WhatsApp Service activated.";
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                // The organisation id is taken from the session and overwrites any OrgId that came
                // in with the posted form.
                if (Configuration != null)
                {
                    Configuration.OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId.ToString());
                }
                var result = await _configurationDB.CreateWhatsAppConfiguration(Configuration);
                // Any positive result counts as saved; zero or a negative value shows the error
                // message instead.
                if (result > 0)
                {
                    TempData["Message"] = "Saved Successfully";
                    await GetCurrentWhatsappConfiguration();
                }
                else
                {
                    TempData["ErrorMessage"] = "Error In Saving";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            await GetCurrentWhatsappConfiguration();
            return Page();
        }

        /// <summary>
        /// Each comma-separated number becomes one row. For "123, 456", two rows are built with
        /// "123" and "456", both with the same message and an empty subject.
        /// </summary>
        public async Task<IActionResult> OnPostSendWhatsapp()
        {
            try
            {
                DataSet ds = new DataSet();
                var dt = new DataTable();
                dt.Columns.Add("WhatsAppContactNo", typeof(string));
                dt.Columns.Add("MsgText", typeof(string));
                dt.Columns.Add("Subject", typeof(string));

                if (!string.IsNullOrEmpty(TestWhatsappMobileNumbers))
                {
                    var whatsAppNumbers = TestWhatsappMobileNumbers.Split(',');
                    for (int i = 0; i < whatsAppNumbers.Length; i++)
                    {
                        DataRow dr = dt.NewRow();
                        if (whatsAppNumbers.Length > i)
                            dr["WhatsAppContactNo"] = whatsAppNumbers[i].Trim();
                        else
                            dr["WhatsAppContactNo"] = string.Empty;
                        dr["MsgText"] = TestWhatsappMessage;
                        dr["Subject"] = "";
                        dt.Rows.Add(dr);
                    }

                }
                // The table is added even when no numbers were entered, so Tables.Count is 1 and
                // the send is still called with an empty table.
                ds.Tables.Add(dt);
                if (ds.Tables.Count > 0)
                {
                    long UpdatedUserId = SecuritySession.UserProfile.UserId;
                    var result = await AlertNotification.SendWhatsAppAlertWithoutTemplate(ds, "Excel", 29, int.Parse(SecuritySession.UserProfile.OrgId.ToString()), UpdatedUserId, "", false);
                    // A result of 1 means sent and -1 means the numbers were rejected as invalid;
                    // any other value is reported as a send error.
                    if (result == 1)
                    {
                        TempData["Message"] = "Successfully Sent";
                    }
                    else if (result == -1)
                    {
                        TempData["ErrorMessage"] = "Contact No/s is/are not valid";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error sending in whatsapp";
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Exceptions set their own error message, separate from the result-code messages
                // above.
                TempData["ErrorMessage"] = "Error in SMS sending";
            }
            await GetCurrentWhatsappConfiguration();
            return Page();
        }
    }
}
