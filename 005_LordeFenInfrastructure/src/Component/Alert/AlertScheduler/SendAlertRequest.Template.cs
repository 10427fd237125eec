using System.Data;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Component.Alert.AlertScheduler
{
    public partial class SendAlertRequest
    {
        /// <summary>
        /// Sends an alert named by its template to one mobile number. The template's text is not in
        /// this repository, so the SMS carries the template's data (JSON) under the template's title.
        /// Only the SMS channel is sent.
        /// </summary>
        public async Task<StatusInfo> sendAlertRequest(string title, string profile, string status, string jsonData, string channel, string application, string action, string mobileNo)
        {
            if (!string.Equals(channel, "SMS", StringComparison.OrdinalIgnoreCase))
                return new StatusInfo();
            var table = new DataTable();
            table.Columns.Add("MobileNo");
            table.Columns.Add("MsgText");
            table.Columns.Add("Subject");
            table.Rows.Add(mobileNo ?? "", jsonData ?? "", title ?? "");
            var ds = new DataSet();
            ds.Tables.Add(table);
            return await SendSMS(ds, title, 0);
        }
    }
}
