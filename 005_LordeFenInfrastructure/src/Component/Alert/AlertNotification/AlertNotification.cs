/*
 * Gives one organisation's alerts a single entry point. SMS, e-mail and template alerts go to a
 * SendAlertRequest built per call for the given organisation id. Mobile pushes go to
 * NotificationService one row at a time. WhatsApp messages and the SMS credit check are sent
 * straight over HTTP. The push and WhatsApp methods read only table 0 and expect the columns they
 * index.
 */
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Component.Alert.AlertScheduler;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Component.Alert.AlertNotification
{
    /// <summary>
    /// Sends the alerts of one organisation: an event's templates (SendAlert) or prepared
    /// recipient rows (MobileNo, EmailId, MsgText, Subject) by SMS or e-mail.
    /// </summary>
    public class AlertNotification
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSettings;

        public AlertNotification(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IOptions<AppSettings> appSettings)
        {
            this.strConnectionString = strConnectionString;
            this.configuration = configuration;
            this.appSettings = appSettings;
        }

        /// <summary>
        /// Builds a new SendAlertRequest per call, bound to the connection options, the app
        /// settings and the given organisation.
        /// </summary>
        private SendAlertRequest AlertRequest(int orgId) => new SendAlertRequest(strConnectionString, appSettings, orgId);

        public Task SendAlert(short EventId, SMSPredefine SMSPredefineData, int OrgId, long UserId)
        {
            // Sets OrgId and UserId on the caller's own object, so the passed SMSPredefine keeps
            // these values after the call.
            SMSPredefineData.OrgId = OrgId;
            SMSPredefineData.UserId = UserId;
            return AlertRequest(OrgId).SendAlert(EventId, SMSPredefineData);
        }

        public Task<StatusInfo> SendSMS(DataSet ds, string SourceEvent, int EventId, int OrgId, long UserId)
        {
            return AlertRequest(OrgId).SendSMS(ds, SourceEvent, EventId);
        }

        /// <summary>
        /// Sends rows whose MsgText is written in another language than English: the gateway takes the text as it stands.
        /// </summary>
        public Task<StatusInfo> SendSMSToOtherLanguage(DataSet ds, string SourceEvent, int EventId, int OrgId, long UserId)
        {
            // Makes the same SendSMS call with the same arguments as SendSMS.
            return AlertRequest(OrgId).SendSMS(ds, SourceEvent, EventId);
        }

        public Task<StatusInfo> SendEmail(DataSet ds, string SourceEvent, int EventId, int OrgId, long UserId)
        {
            return AlertRequest(OrgId).SendEmail(ds, SourceEvent, EventId);
        }

        /// <summary>
        /// Pushes each row's MsgText under its Subject to the app users of SourceId/SourceTypeId.
        /// </summary>
        public async Task<StatusInfo> SendMobileNotification(DataSet ds, int EventId)
        {
            StatusInfo statusInfo = new StatusInfo();
            // A null DataSet, or one without tables, returns a default StatusInfo without
            // contacting any service.
            if (ds == null || ds.Tables.Count == 0)
                return statusInfo;
            var notificationService = new LordeFen.Infrastructure.Business.Communication.CommunicationBL.NotificationService(strConnectionString, configuration, appSettings);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // UserSourceTypeId is filled from the same SourceTypeId column. Convert on a
                // DBNull cell throws InvalidCastException, which is not caught here.
                var notification = new LordeFen.Core.Business.CommunicationBE.Notification
                {
                    SourceId = Convert.ToInt64(row["SourceId"]),
                    SourceTypeId = Convert.ToInt16(row["SourceTypeId"]),
                    UserSourceTypeId = Convert.ToInt16(row["SourceTypeId"]),
                    OrgId = Convert.ToInt32(row["OrgId"]),
                    SourceMessage = row["MsgText"].ToString()
                };
                // Makes one FCM call per row, and each result overwrites statusInfo, so the method
                // returns only the last row's status.
                statusInfo = await notificationService.SendNotificationFCM((short)EventId, 0, row["Subject"].ToString(), row["MsgText"].ToString(),
                    new List<LordeFen.Core.Business.CommunicationBE.Notification> { notification }, new LordeFen.Core.Business.CommunicationBE.NotificationDetail(), 0, string.Empty);
            }
            return statusInfo;
        }

        /// <summary>
        /// Sends each row's MsgText to its WhatsAppContactNo through the organisation's WhatsApp gateway:
        /// 1 when every message went out, -1 when no contact number is valid, 0 otherwise.
        /// </summary>
        public async Task<int> SendWhatsAppAlertWithoutTemplate(DataSet ds, string SourceEvent, int EventId, int OrgId, long UserId, string MediaUrl = "", bool SendMedia = false)
        {
            if (ds == null || ds.Tables.Count == 0)
                return -1;
            // Keeps only the digits of each number and drops results shorter than 8. For example,
            // "(0) 123 456 789" becomes "0123456789" and is kept, while "12-34" becomes "1234" and
            // is dropped; a DBNull cell becomes an empty string.
            var rows = ds.Tables[0].Rows.Cast<DataRow>()
                .Select(r => new { No = new string((r["WhatsAppContactNo"]?.ToString() ?? string.Empty).Where(char.IsDigit).ToArray()), Text = r["MsgText"]?.ToString() })
                .Where(r => r.No.Length >= 8).ToList();
            if (rows.Count == 0)
                return -1;
            // With no configuration, or no URL in it, the method returns 0 before any message is
            // sent.
            var config = await new LordeFen.Infrastructure.Component.AlertDA.WhatsappConfigurationDB(strConnectionString).GetWhatsAppConfigurationList(OrgId);
            if (config == null || string.IsNullOrEmpty(config.URL))
                return 0;
            try
            {
                // One HttpClient serves every row and is disposed when the method leaves the try
                // block.
                using var client = new System.Net.Http.HttpClient();
                foreach (var row in rows)
                {
                    var fields = new Dictionary<string, string>
                    {
                        ["username"] = config.Username ?? string.Empty,
                        ["password"] = config.AdminPassword ?? string.Empty,
                        ["namespace"] = config.WhatsappNamespace ?? string.Empty,
                        ["from"] = config.ContactNo ?? string.Empty,
                        ["to"] = row.No,
                        ["message"] = row.Text ?? string.Empty
                    };
                    // The mediaurl field is posted only when SendMedia is set; MediaUrl alone has
                    // no effect.
                    if (SendMedia)
                        fields["mediaurl"] = MediaUrl ?? string.Empty;
                    var response = await client.PostAsync(config.URL, new System.Net.Http.FormUrlEncodedContent(fields));
                    // The first failed response stops the loop, so messages for earlier rows have
                    // already gone out when 0 is returned.
                    if (!response.IsSuccessStatusCode)
                        return 0;
                }
                return 1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// The SMS credit that the gateway's credit URL answers (the first number in its reply),
        /// or -101 when the gateway cannot be reached.
        /// </summary>
        public async Task<int> GetSMSCredit(string creditUrl, string senderId)
        {
            try
            {
                using var client = new System.Net.Http.HttpClient();
                string reply = await client.GetStringAsync(creditUrl);
                // Takes the first integer in the reply, sign included: "Balance: 1250 credits"
                // gives 1250.
                var number = System.Text.RegularExpressions.Regex.Match(reply ?? string.Empty, @"-?\d+");
                // A reply without digits gives 0. Only HttpRequestException is caught, so an
                // OverflowException from digits beyond the int range reaches the caller.
                return number.Success ? Convert.ToInt32(number.Value) : 0;
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return -101;
            }
        }
    }
}
