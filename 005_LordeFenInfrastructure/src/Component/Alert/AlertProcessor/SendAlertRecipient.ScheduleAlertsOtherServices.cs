/*
 * Sends scheduled calendar alert emails for daily, weekly and monthly schedules. The weekly and
 * monthly methods take the subject from the frequency row and the sender address from the company
 * detail. They then pass the recipient, a date range and the subject to SendMailToEmployee, along
 * with 2 for weekly or 3 for monthly. The weekly path mails a recipient only when their calendar
 * holds events in the current week, while the monthly path mails without that check.
 */
using LordeFen.Core.Framework.UtilityBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    public partial class SendAlertRecipient
    {
        #region Schedule

        /// <summary>
        /// Completes at once: no data is read and no mail is sent for daily schedules.
        /// </summary>
        public async Task SendScheduleDailyAlert(long UserId, int AlertOrgId, short UserSourceTypeId, bool IsSMS, bool IsEmail, short EventId, int DailyFrequencyId, string UserName)
        {
            await Task.CompletedTask;
        }

        public async Task SendScheduleWeeklyAlert(long UserId, int AlertOrgId, short UserSourceTypeId, bool IsSMS, bool IsEmail, short EventId, int WeeklyFrequencyId, int WeeklyRecureOn, string UserName)
        {
            // All later steps sit inside the row check, so a missing or empty frequency result
            // ends the method without sending.
            DataSet ds = await _dataProvider.GetWeeklyAlertFrequency(WeeklyFrequencyId);

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                string IsTriggered = ds.Tables[0].Rows[0][6].ToString();
                string AlertTypeCode = "SCA_CAL_WEEK";
                // Column 1 of the frequency row gives the subject; ds is then replaced by the
                // company detail, so frequency values must be read first.
                string Subject = ds.Tables[0].Rows[0][1].ToString();
                ds = await _dataProvider.GetCompanyDetail(AlertOrgId);
                string CompanyEmail = Convert.ToString(ds.Tables[0].Rows[0]["FirstPRIMDocValue"]);

                // UTC now is converted to the application's default time zone before taking the
                // Sunday-based week start, so the week follows that zone rather than the server
                // clock; ToDate is six days later, giving seven days inclusive, e.g. day 5 through
                // day 11.
                var FromDate = TimeZoneInfo.ConvertTime(DateTime.UtcNow, LordeFenApplication.DefaultTimezoneInfo).StartOfWeek(DayOfWeek.Sunday);
                var ToDate = FromDate.AddDays(6);
               
                // A source type of 3 checks and mails only the given user; any other type fans out
                // to every user subscribed to the SCA_CAL_WEEK alert code.
                if (UserSourceTypeId == 3)
                {
                    // send this email to the employee

                    SchedulesCalendarFilter schedulesCalendarFilter = new SchedulesCalendarFilter();
                    schedulesCalendarFilter.OrgId = AlertOrgId;
                    // The filter uses the application date format, while the mail receives the
                    // same two days as dd-MMM-yyyy strings.
                    schedulesCalendarFilter.FromDate = FromDate.ToString(Core.Helper.GetAppDateFormat());
                    schedulesCalendarFilter.ToDate = ToDate.ToString(Core.Helper.GetAppDateFormat());

                    List<Types.DateEvent> ScheduleCalendar = await _dataProvider.ScheduleCalendar(UserId, schedulesCalendarFilter);
                    // Mail goes out only when the week holds at least one calendar event for this
                    // user.
                    if (ScheduleCalendar.Count > 0)
                    {
                        await SendMailToEmployee(AlertOrgId, UserId, CompanyEmail, 2, FromDate.ToString("dd-MMM-yyyy"), ToDate.ToString("dd-MMM-yyyy"), Subject);
                    }
                }
                else
                {
                    //Load Users
                    DataSet dsUsers = await _dataProvider.SendAlert_GetUserAlerts(AlertOrgId, AlertTypeCode);
                    if (dsUsers.Tables.Count > 0 && dsUsers.Tables[0].Rows.Count > 0)
                    {
                        for (int j = 0; j < dsUsers.Tables[0].Rows.Count; j++)
                        {
                            var UserRefId = Core.Helper.GetLong(dsUsers.Tables[0].Rows[j]["UserRefId"].ToString(), 1);
                            var UserSourceType = Enumerations.GetEnum<Enumerations.OrgUserSourceType>(dsUsers.Tables[0].Rows[j]["UserSourceTypeId"].ToString());

                            SchedulesCalendarFilter schedulesCalendarFilter = new SchedulesCalendarFilter();
                            schedulesCalendarFilter.OrgId = AlertOrgId;
                            schedulesCalendarFilter.FromDate = FromDate.ToString(Core.Helper.GetAppDateFormat());
                            schedulesCalendarFilter.ToDate = ToDate.ToString(Core.Helper.GetAppDateFormat());

                            // Each row's lookup passes the row's UserRefId, so every subscribed
                            // user is sent only after checking their own calendar; UserRefId is
                            // also the mail recipient.
                            List<Types.DateEvent> ScheduleCalendar = await _dataProvider.ScheduleCalendar(UserRefId, schedulesCalendarFilter);
                            if (ScheduleCalendar.Count > 0)
                            {
                                // Unlike the single-user branch, this call passes an extra true
                                // argument.
                                await SendMailToEmployee(AlertOrgId, UserRefId, CompanyEmail, 2, FromDate.ToString("dd-MMM-yyyy"), ToDate.ToString("dd-MMM-yyyy"), Subject, true);
                            }

                        }
                    }

                }


                return;

            }
        }

        public async Task SendScheduleMonthlyAlert(long UserId, int AlertOrgId, short UserSourceTypeId, bool IsSMS, bool IsEmail, short EventId, int MonthlyFrequencyId, int MonthlyRecureOn, string UserName)
        {
            // As in the weekly path, an absent or empty frequency result skips sending.
            DataSet ds = await _dataProvider.GetMonthlyAlertFrequency(MonthlyFrequencyId);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                string IsTriggered = ds.Tables[0].Rows[0][5].ToString();
                string AlertTypeCode = "SCA_CAL_MON";

                #region calculate current date and new date

                // DateTime.Now is the server's local time, unlike the weekly path, which converts
                // UTC to the default time zone.
                DateTime currentDate = DateTime.Now;
                DateTime newDate;

                // MonthlyFrequencyId serves as a count: with an id of 3, MonthlyRecureOn 1 puts
                // the end date three days ahead, and any other value puts it three months ahead.
                if (MonthlyRecureOn == 1)
                {
                    newDate = currentDate.AddDays(MonthlyFrequencyId);
                }
                else
                {
                    newDate = currentDate.AddMonths(MonthlyFrequencyId);
                }

                #endregion


                string Subject = ds.Tables[0].Rows[0][1].ToString();
                ds = await _dataProvider.GetCompanyDetail(AlertOrgId);
                string CompanyEmail = Convert.ToString(ds.Tables[0].Rows[0]["FirstPRIMDocValue"]);


                // Sent with no calendar check, with yyyy-MM-dd dates and the subject prefixed by
                // "Monthly ".
                await SendMailToEmployee(AlertOrgId, UserId, CompanyEmail, 3, currentDate.ToString("yyyy-MM-dd"), newDate.ToString("yyyy-MM-dd"), "Monthly " + Subject);

            }
        }

        #endregion
    }
}
