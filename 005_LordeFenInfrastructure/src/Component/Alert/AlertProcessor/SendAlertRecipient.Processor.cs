using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    public partial class SendAlertRecipient
    {
        /// <summary>
        /// Sends one recipient's scheduled alert now. The procedure (its name written from this
        /// method's) gives the messages of the recipient's event for its frequency; they go out by
        /// SMS and by e-mail as the recipient's flags ask. No rows, nothing is sent.
        /// </summary>
        public async Task SendAlertProcessor(int OrgId, long UserId, string UserName, short UserSourceTypeId, short EventId, short FrequencyId,
            bool IsSMS, bool IsEmail, int RecureOn, int Daily, int Weekly, int Monthly, int WeeklyRecurOn, int MonthlyRecurOn)
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sAlert].[pSendAlertProcessor]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, UserName),
                clConnObj.GetSqlParam("@rUserSourceTypeId", SqlDbType.SmallInt, UserSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rEventId", SqlDbType.SmallInt, EventId.ToString()),
                clConnObj.GetSqlParam("@rFrequencyId", SqlDbType.SmallInt, FrequencyId.ToString()),
                clConnObj.GetSqlParam("@rRecureOn", SqlDbType.Int, RecureOn.ToString()),
                clConnObj.GetSqlParam("@rDaily", SqlDbType.Int, Daily.ToString()),
                clConnObj.GetSqlParam("@rWeekly", SqlDbType.Int, Weekly.ToString()),
                clConnObj.GetSqlParam("@rMonthly", SqlDbType.Int, Monthly.ToString()),
                clConnObj.GetSqlParam("@rWeeklyRecurOn", SqlDbType.Int, WeeklyRecurOn.ToString()),
                clConnObj.GetSqlParam("@rMonthlyRecurOn", SqlDbType.Int, MonthlyRecurOn.ToString()));
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                return;
            }
            if (IsSMS)
            {
                await SendSMS(ds, "AutoAlertList");
            }
            if (IsEmail)
            {
                await SendEmail(ds, "AutoAlertList", EventId);
            }
        }
    }
}
