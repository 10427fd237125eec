/*
 * Sends employee reminders by email and SMS, using the employee's company email and mobile number
 * read through GetUserInformation. SendAlertToUser sends a fixed test message on each channel that
 * the per-organisation configuration turns on. SendMonthlyAlertToUser fills event templates, adds
 * activity-code details from the alert setup, and sends only when the frequency calculation marks
 * the run as monthly. Each successful send bumps the shared counters on StatusMessage.
 * SendMonthlyAlertToEmployee resolves a mapping id to a user id, sends the monthly alert, and then
 * records the alert as processed.
 */
using LordeFen.Core;
using LordeFen.Core.Framework.UtilityBE;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    public partial class SendAlertRecipient
    {
        /// <summary>
        /// Sends a test message to every contact row returned for the user, but only when both
        /// channels are requested. Each channel is then gated again by its own configuration value.
        /// </summary>
        public async Task SendAlertToUser(long UserId, int AlertOrgId, short UserSourceTypeId, bool IsSMS,bool IsEmail, short EventId)
        {


            // Both IsEmail and IsSMS must be true. With only one flag set, or a source type other
            // than Employee, the method returns without sending anything.
            if (UserSourceTypeId == (short)UserSourceType.Employee
            && IsEmail && IsSMS)
            {


                var userData = await GetUserInformation(UserId, UserSourceTypeId);
                if (userData.Tables.Count > 0 && userData.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < userData.Tables[0].Rows.Count; i++)
                    {
                        var CompanyEmail = userData.Tables[0].Rows[i]["CompanyEmail"].ToString();
                        // The mobile number is the country code joined straight onto the number.
                        // For example, "+44" and "7700900000" give "+447700900000".
                        var CompanyMobile = userData.Tables[0].Rows[i]["CompanyMobileCountryCode"].ToString() + userData.Tables[0].Rows[i]["CompanyMobile"].ToString();
                        // The configuration is fetched again for every row, and only a value of
                        // exactly 1 enables the channel.
                        var sms = await _alertPersistence.GetConfigurationSettingForMail("EmployeeSendSMS", AlertOrgId, EventId);
                        if (sms == 1)
                        {
                            // The organisation passed on is the current user's OrgId, not
                            // AlertOrgId. Both date arguments are the same current UTC time as
                            // text.
                            await _sNS.SendSMSToEmployee(_user.OrgId,
                                 UserId, CompanyMobile.Trim(), UserSourceTypeId, DateTimeHelper.GetUTCDateCurrent().ToString(), DateTimeHelper.GetUTCDateCurrent().ToString(), "TEST");
                        }

                        // Email is checked separately from SMS, so a row can get either channel,
                        // both, or neither.
                        var email = await _alertPersistence.GetConfigurationSettingForMail("EmployeeSendMail", AlertOrgId, EventId);
                        if (email == 1)
                        {
                            await _SendGridEmailClient.SendMailToEmployee(_user.OrgId,
                                    UserId, CompanyEmail, UserSourceTypeId, DateTimeHelper.GetUTCDateCurrent().ToString(), DateTimeHelper.GetUTCDateCurrent().ToString(), "TEST");
                        }
                    }
                }           
        }    
        }
        
        /// <summary>
        /// Sends the monthly email and/or SMS for each contact row of an Employee user. The
        /// frequency arguments are passed to AlertFunc.EmailNotificationTimerCal, which decides
        /// through its IsMonthly flag whether anything is sent.
        /// </summary>
        public async Task SendMonthlyAlertToUser(long UserId, int AlertOrgId, short UserSourceTypeId, bool IsSMS,
                             bool IsEmail, short EventId, int DailyFrequencyId, string? UserName,
                             int WeeklyFrequencyId, int WeeklyRecureOn, int MonthlyFrequencyId, int MonthlyRecureOn, DataSet loggedUser)
        {
            // Users of any other source type are ignored without error.
            if (UserSourceTypeId == (short)UserSourceType.Employee)
            {
                var userData = await GetUserInformation(UserId, UserSourceTypeId);
                if (userData.Tables.Count > 0 && userData.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < userData.Tables[0].Rows.Count; i++)
                    {
                        string CompanyEmail = userData.Tables[0].Rows[i]["CompanyEmail"].ToString();
                        string CompanyMobile = userData.Tables[0].Rows[i]["CompanyMobileCountryCode"].ToString() + userData.Tables[0].Rows[i]["CompanyMobile"].ToString();
                        if (IsEmail)
                        {
                            // A missing email only builds a validation status, worded by whether
                            // loggedUser has rows. Processing continues, and the send below is
                            // skipped by its own non-empty check.
                            if (CompanyEmail == "" || CompanyEmail == null)
                            {
                                SpecialStatusInfo status;
                                // Requires loggedUser to hold at least one table, otherwise
                                // Tables[0] throws.
                                if (loggedUser.Tables[0].Rows.Count > 0)
                                {
                                    status = new SpecialStatusInfo()
                                    {
                                        Caption = "Missing Company Email",
                                        Message = userData.Tables[0].Rows[i]["FirstName"] + " " + userData.Tables[0].Rows[i]["LastName"] + "'s email address is missing in Employee Details. email reminder to him cannot be sent",
                                        DialogType = MessageDialogType.ValidationMessage
                                    };
                                }
                                else
                                {
                                    status = new SpecialStatusInfo()
                                    {
                                        Caption = "Missing Company Email",
                                        Message = "Company Email address is missing in Employee Details. email reminder cannot be sent",
                                        DialogType = MessageDialogType.ValidationMessage
                                    };
                                }

                            }
                            var currentDate = DateTimeHelper.GetLocalCurrentTime();
                            // The email template is looked up with the event id offset by 4. For
                            // example, EventId 10 reads the template for id 14.
                            SMSTemplate templateMail = await _alertPersistence.GetSMSTemplateForAnyEvent(EventId + 4, AlertOrgId);
                            var IsMonthly = false;

                            // Only the IsMonthly flag, set through ref, decides whether this email
                            // branch continues.
                            var newDate = AlertFunc.EmailNotificationTimerCal(currentDate, DailyFrequencyId, WeeklyFrequencyId, WeeklyRecureOn, MonthlyFrequencyId, MonthlyRecureOn, ref IsMonthly);
                            if (IsMonthly == true)
                            {
                                // With no template or an empty address, nothing is sent for this
                                // row and no counter changes.
                                if (templateMail != null && !string.IsNullOrEmpty(CompanyEmail))
                                {
                                    var templateSubject = templateMail.EmailTemplateSubject;
                                    // The template subject is assumed non-null. #UserName# and
                                    // #VERSION# are replaced in the subject before activity
                                    // details are appended.
                                    var emailSubject = templateSubject!.Replace("#UserName#", UserName);
                                    var Subject = emailSubject.Replace("#VERSION#", Constants.APP_VERSION);
                                    var TemplateName = "MailToEmployee_Template.txt";
                                    string emailFileName = TemplateName;
                                    string templatesDir = FileFolder.Templates.ToString();
                                    #region Read the Template
                                    // The outer body comes from the MailToEmployee_Template.txt
                                    // file in the Templates folder. The event template message is
                                    // then inserted into it.
                                    string executionPath = new FileHelper().GetExecutionPath(templatesDir, emailFileName);

                                    string EmailBody = TemplateProperty.GetFileFromExecutionPathEmail(executionPath, ".txt");
                                    var templateBody = templateMail.EmailTemplateMessage;
                                    // The body is inserted first so that placeholders inside the
                                    // event template are also covered by the replacements that
                                    // follow.
                                    EmailBody = EmailBody.Replace("#INSERT_BODY_CONTENT#", templateBody);

                                    EmailBody = EmailBody.Replace("#UserName#", UserName);
                                    EmailBody = EmailBody.Replace("#VERSION#", Constants.APP_VERSION);
                                    #endregion
                                    var alertsetup = await _alertPersistence.GetAlertSetupData(EventId, AlertOrgId);
                                    if (alertsetup.Tables.Count > 0 && alertsetup.Tables[0].Rows.Count > 0)
                                    {
                                        // The setup row is read with the same index i as the user
                                        // row, so the setup table needs at least i+1 rows. A zero
                                        // or negative ActivityCodeId leaves the subject unchanged.
                                        if (Convert.ToInt32(alertsetup.Tables[0].Rows[i]["ActivityCodeId"]) > 0)
                                        {
                                            var ActivityCode = await _alertPersistence.GetActivityCodeData(Convert.ToInt32(alertsetup.Tables[0].Rows[i]["ActivityCodeId"]), AlertOrgId);
                                            // A SpecializationId above zero other than 7 adds the
                                            // specialization name after the activity code and
                                            // description. Any other value adds only the code and
                                            // description.
                                            if (Convert.ToInt32(alertsetup.Tables[0].Rows[i]["SpecializationId"]) > 0 && Convert.ToInt32(alertsetup.Tables[0].Rows[i]["SpecializationId"]) != 7)
                                                Subject = Subject + " -- " + ActivityCode!.ActCode + " " + ActivityCode!.ActDescription + " -- " + _specializationRepository.GetSpecializationName(Convert.ToInt32(alertsetup.Tables[0].Rows[i]["SpecializationId"]));

                                            else 
                                                Subject = Subject + " -- " + ActivityCode!.ActCode + " " + ActivityCode!.ActDescription;
                                        }
                                    }

                                    // The sender organisation is the setup row's OrgId when setup
                                    // data exists, otherwise AlertOrgId. For example, no setup
                                    // rows with AlertOrgId 12 gives "12".
                                    var setupOrgId = (alertsetup.Tables.Count > 0 && alertsetup.Tables[0].Rows.Count > 0) ? Convert.ToString(Convert.ToInt32(alertsetup.Tables[0].Rows[i]["OrgId"])) : Convert.ToString(AlertOrgId);
                                    // The same setupOrgId string is passed twice, and both the
                                    // template name and the folder travel with the message.
                                    var Status = _SendGridEmailClient.CreateMailMessageObject("MonthlyFirstAidTraining", setupOrgId, "alerts.noreply@medicalportal.example", "Medical Portal",
                                        CompanyEmail, Subject, EmailBody, TemplateName,
                                        _user.UserName, false, null, "Medical System", setupOrgId, emailFileName, templatesDir);
                                    // Reading Result waits for the send to finish. Only an OK
                                    // dialog type counts as delivered.
                                    if (Status.Result.DialogType == MessageDialogType.OK)
                                    {
                                        // The email counter lives on StatusMessage and is shared
                                        // across calls. It is read, increased by one and written
                                        // back.
                                        var StatusCount = StatusMessage.SendMessageCount() + 1;
                                        StatusMessage.SetMessageCount(StatusCount);
                                    }
                                }                          
                            }
                        }
                        // The SMS branch runs independently of the email branch, so both may send
                        // for the same row.
                        if (IsSMS)
                        {
                            // A value equal to "0", empty or null counts as a missing mobile
                            // number. This only builds a validation status.
                            if (CompanyMobile == "0" || CompanyMobile == null || CompanyMobile == "")
                            {
                                SpecialStatusInfo status;
                                if (loggedUser.Tables[0].Rows.Count > 0)
                                {
                                    status = new SpecialStatusInfo()
                                    {
                                        Caption = "Missing Company Mobile Number",
                                        Message = userData.Tables[0].Rows[i]["FirstName"] + " " + userData.Tables[0].Rows[i]["LastName"] + "'s moblie number is missing in Employee Details. SMS reminder to him cannot be sent",
                                        DialogType = MessageDialogType.ValidationMessage
                                    };
                                }
                                else
                                {
                                    status = new SpecialStatusInfo()
                                    {
                                        Caption = "Missing Company Mobile Number",
                                        Message = "Company Mobile Number is missing in Employee Details. SMS reminder cannot be sent",
                                        DialogType = MessageDialogType.ValidationMessage
                                    };
                                }
                            }
                            // This condition is the exact complement of the one above, so SMS
                            // processing runs only for a present number.
                            if (CompanyMobile != "0" && CompanyMobile != null && CompanyMobile != "")
                            {
                                var currentDate = DateTimeHelper.GetLocalCurrentTime();
                                // The SMS template uses the event id offset by 8. For example,
                                // EventId 10 reads id 18.
                                SMSTemplate templateSMS = await _alertPersistence.GetSMSTemplateForAnyEvent(EventId + 8, AlertOrgId);
                                var IsMonthly = false;
                                DateTime newDate;
                                // The returned date becomes the second date argument of the SMS.
                                // Sending still depends on IsMonthly.
                                newDate = AlertFunc.EmailNotificationTimerCal(currentDate, DailyFrequencyId, WeeklyFrequencyId, WeeklyRecureOn, MonthlyFrequencyId, MonthlyRecureOn, ref IsMonthly);

                                if (IsMonthly == true)
                                {
                                    var SMSmsg = templateSMS.SMSTemplateMessage;
                                    var alertsetup = await _alertPersistence.GetAlertSetupData(EventId, AlertOrgId);
                                    if (alertsetup.Tables.Count > 0 && alertsetup.Tables[0].Rows.Count > 0)
                                    {
                                        // As in the email branch, setup row i supplies the
                                        // activity code and specialization, which are appended to
                                        // the SMS text.
                                        if (Convert.ToInt32(alertsetup.Tables[0].Rows[i]["ActivityCodeId"]) > 0)
                                        {
                                            var ActivityCode = await _alertPersistence.GetActivityCodeData(Convert.ToInt32(alertsetup.Tables[0].Rows[i]["ActivityCodeId"]), AlertOrgId);
                                            if (Convert.ToInt32(alertsetup.Tables[0].Rows[i]["SpecializationId"]) > 0 && Convert.ToInt32(alertsetup.Tables[0].Rows[i]["SpecializationId"]) != 7)
                                                SMSmsg = SMSmsg + " -- " + ActivityCode!.ActCode + " " + ActivityCode!.ActDescription + " -- " + _specializationRepository.GetSpecializationName(
                                                Convert.ToInt32(alertsetup.Tables[0].Rows[i]["SpecializationId"]));
                                            else
                                                SMSmsg = SMSmsg + " -- " + ActivityCode!.ActCode + " " + ActivityCode!.ActDescription;
                                        }
                                    }

                                    // #SMSUserName# is replaced after the activity details are
                                    // appended, so a placeholder inside those details would also
                                    // be replaced.
                                    SMSmsg = SMSmsg.Replace("#SMSUserName#", UserName);

                                    // The organisation comes from setup row i. The current date
                                    // and the calculated next date are both sent as yyyy-MM-dd
                                    // text.
                                    var status = await _sNS.SendSMSToEmployee(Convert.ToInt32(alertsetup.Tables[0].Rows[i]["OrgId"]), UserId,
                                        CompanyMobile.Trim(), UserSourceTypeId, currentDate.ToString("yyyy-MM-dd"), newDate.ToString("yyyy-MM-dd"),
                                        "Monthly First Aid Training Due");
                                    // SMS successes go to their own counter on StatusMessage,
                                    // separate from the email count.
                                    if (status.DialogType == MessageDialogType.OK)
                                    {
                                        var StatusCount = StatusMessage.SMSSendMessageCount() + 1;
                                        StatusMessage.SetSMSMessageCount(StatusCount);
                                    }
                                }                               
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the monthly alert for an employee-employer mapping and then marks it processed
        /// with a new date.
        /// </summary>
        public async Task SendMonthlyAlertToEmployee(long EmployeeEmployerMapId, int AlertOrgId, short UserSourceTypeId, bool IsSMS,
                            bool IsEmail, short EventId, int DailyFrequencyId, string? UserName, int WeeklyFrequencyId, int WeeklyRecureOn,
                            int MonthlyFrequencyId, int MonthlyRecureOn, DataSet loggedUser)
        {
            // The send always uses the Employee source type, while the lookup and update below use
            // the caller's UserSourceTypeId.
            var sourceTypeId = (short)UserSourceType.Employee;

            // Converts the mapping id into the user id that SendMonthlyAlertToUser needs for its
            // contact lookup.
            long UserId = await _alertPersistence.GetUserIdFromAlertMappageData(EmployeeEmployerMapId, UserSourceTypeId, AlertOrgId);
            await SendMonthlyAlertToUser(UserId, AlertOrgId, sourceTypeId, IsSMS, IsEmail, EventId, DailyFrequencyId,
                                        UserName, WeeklyFrequencyId, WeeklyRecureOn,
                                        MonthlyFrequencyId, MonthlyRecureOn, loggedUser);
            // Runs after the send completes, whether or not any message went out. It is skipped
            // only if the send throws.
            await _alertPersistence.UpdateAlertProcessedWithNewDateData(Convert.ToInt64(EmployeeEmployerMapId), UserSourceTypeId,
                                    Convert.ToInt32(EventId), Convert.ToInt32(AlertOrgId));
        }
    }
}
