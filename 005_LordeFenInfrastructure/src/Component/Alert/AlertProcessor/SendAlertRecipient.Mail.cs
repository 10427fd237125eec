using System.Data;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Component.Alert.AlertScheduler;
using Microsoft.Identity.Client;

namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    public partial class SendAlertRecipient
    {
        /// <summary>
        /// Sends one mail through the organisation's mail configuration: Flag is its mail type
        /// (1, 2 SMTP, 3 SendGrid, 4 MailKit SMTP, 5 Microsoft Graph).
        /// </summary>
        public Task SendExternalEmail(int Flag, string ToEmail, string FromEmail, string Subject, string MaiBody, string strCC, string strBcc, string Attachment,
            string APIKey, string SecretKey, int SMTPPort, string SMTPServer, string SendPassword, bool isFolder, bool IsEnable, string SendUserName)
        {
            return SendEmailGraph(ToEmail, FromEmail, MaiBody, Flag, SMTPServer, SMTPPort, strCC, strBcc, Subject, Attachment, isFolder, SendPassword, IsEnable, APIKey, SecretKey, SendUserName);
        }

        /// <summary>
        /// Sends one mail with several attachments: the files are gathered in a folder of their own
        /// that the chosen route attaches whole.
        /// </summary>
        public async Task SendExternalEmailattchments(int Flag, string ToEmail, string FromEmail, string Subject, string MaiBody, string _emailCcCommon, string _emailBccCommon, List<string> attachmentPaths,
            string APIKey, string SecretKey, int SMTPPort, string SMTPServer, string SendPassword, bool isFolder, bool IsEnable, string SendUserName)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                foreach (string path in attachmentPaths.Where(File.Exists))
                    File.Copy(path, Path.Combine(folder, Path.GetFileName(path)), true);
                await SendEmailGraph(ToEmail, FromEmail, MaiBody, Flag, SMTPServer, SMTPPort, _emailCcCommon, _emailBccCommon, Subject, folder, true, SendPassword, IsEnable, APIKey, SecretKey, SendUserName);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        public Task<StatusInfo> SendEmail(DataSet ds1, string SourceEvent, int EventId)
        {
            return new SendAlertRequest(strConnectionString, appSetting).SendEmail(ds1, SourceEvent, EventId);
        }

        /// <summary>
        /// Any '&lt;' followed later by '&gt;' counts as a tag.
        /// </summary>
        public static bool ContainsHtml(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return false;
            return Regex.IsMatch(input, "<[^>]+>");
        }

        private static string ReplaceSpecialCharstatic(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }

        private static string ReverseReplaceSpecialChar(string str)
        {
            str = str.Replace("#amp;", "&");
            str = str.Replace("#gt;", ">");
            str = str.Replace("#quot;", "\"");
            str = str.Replace("#lt;", "<");
            str = str.Replace("#39;", "'");
            return str;
        }

        /// <summary>
        /// An application token for Microsoft Graph (client-credentials flow): tenant, client id and
        /// client secret as stored in the organisation's mail configuration.
        /// </summary>
        private static async Task<string> GetGraphTokenAsync(string tenantId, string clientId, string clientSecret)
        {
            var app = ConfidentialClientApplicationBuilder.Create(clientId)
                .WithClientSecret(clientSecret)
                .WithAuthority($"https://login.microsoftonline.com/{tenantId}", true)
                .Build();
            var result = await app.AcquireTokenForClient(new[] { "https://graph.microsoft.com/.default" }).ExecuteAsync();
            return result.AccessToken;
        }
    }
}
