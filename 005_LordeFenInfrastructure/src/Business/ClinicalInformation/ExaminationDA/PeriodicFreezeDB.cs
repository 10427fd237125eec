#region NameSpace

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;

#endregion

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Holds the injected connection strings, app settings and configuration, which the helper
    /// properties pass on to each object they create.
    /// </summary>
    public class PeriodicFreezeDB
    {
        #region Fields

        /// <summary>
        /// Connection strings handed to clConn, ExaminationDB, AlertNotification,
        /// SendAlertRecipient and Core.Common.Common; every database call in this class goes
        /// through one of those objects.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// App settings passed on to ExaminationDB, SendAlertRecipient and AlertNotification; they
        /// are not read directly here.
        /// </summary>
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// Configuration is used only to build AlertNotification, which the SMS branch needs.
        /// </summary>
        private readonly IConfiguration configuration;
        /// <summary>
        /// Static, so a value set here is shared by every instance of the class and every caller in
        /// the process, not kept per request.
        /// </summary>
        public static List<Examination> examinationsList { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Stores the three dependencies as given; no database work happens until a method runs.
        /// </summary>
        public PeriodicFreezeDB(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.options = options;
            this.configuration = configuration;
        }

        #endregion

        /// <summary>
        /// Builds a new clConn on each access, so each statement that reads clConnObj works on its
        /// own object; a setting made through one access, such as the custom mapper in
        /// GetPeriodicFreezeData, is made on a different instance from the one that later runs the
        /// query.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// New ExaminationDB on each access; it runs the freeze list, analytics, history, removal,
        /// age-wise and department-head queries that this class wraps.
        /// </summary>
        public ExaminationDB examinationDB { get { return new ExaminationDB(strConnectionString, options); } }
        /// <summary>
        /// New SendAlertRecipient on each access; used to send external email and to write email
        /// logs.
        /// </summary>
        public Component.Alert.AlertProcessor.SendAlertRecipient _sendAlertRecipient { get { return new Component.Alert.AlertProcessor.SendAlertRecipient(strConnectionString, options); } }
        /// <summary>
        /// New AlertNotification on each access; used only by the SMS branch of
        /// LoadMailtoEmployeeClicked.
        /// </summary>
        public AlertNotification _AlertNotification { get { return new AlertNotification(strConnectionString, configuration, options); } }

        //For Drop Down

        public async Task<List<CommonIDTitle<int, string>>> LoadStatusDropDownList()
        {

            // Starts empty, so a failed query still yields a list, though then without the --All--
            // entry.
            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();

            try
            {
                // Returns only non-obsolete statuses, leaves out Ids 2, 3 and 5, and sorts by
                // title.
                string strSQL = "select Id,Title from sExamination.tStatusMaster where IsObsolete = @rIsObsolete and Id not in (2,3,5) Order by Title asc";

                var result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(strSQL, CommandType.Text,
                                                    new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()) });
                getDropDownLists = result.ToList();
                // The --All-- entry with Id -1 is appended after the ordered rows, so it is always
                // the last item of a successful load.
                getDropDownLists.Add(new CommonIDTitle<int, string>() { Title = "--All--", Id = -1 });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return getDropDownLists;
        }

        // For Load Search List
        public async Task<Dictionary<string, List<Examination>>> LoadSearchList(Examination examination)
        {
            // Result keys: "1" holds the freeze employee list and "2" the dashboard analytics
            // counts, both fetched from ExaminationDB with the same filter object.
            var keyValuePairs = new Dictionary<string, List<Examination>>();
            try
            {
                // If this call throws, neither key is added; if the second call throws, only key
                // "1" is present, so callers need to check for a key before reading it.
                var EmployeeList = await examinationDB.GetPeriodicExaminationFreezeDataList(examination);
                keyValuePairs.Add("1", EmployeeList);

                //// Periodic Freeze Count for Dashboard STARTS
                var result = await examinationDB.GetPeriodicFreezeAnalyticsCountGet(examination);
                keyValuePairs.Add("2", result);
                //// Periodic Freeze Count for Dashboard ENDS
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return keyValuePairs;
        }
        // For Load Search History List
        public async Task<Dictionary<string, List<Examination>>> LoadSearchHistoryList(Examination examination)
        {
            // Same shape as LoadSearchList but with only key "1", filled from the history query;
            // on failure the dictionary is empty.
            var keyValuePairs = new Dictionary<string, List<Examination>>();
            try
            {

                var EmployeeList = await examinationDB.GetPeriodicExaminationFreezeHistoryDataList(examination);
                keyValuePairs.Add("1", EmployeeList);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return keyValuePairs;
        }


        //For PeriodicFreezeSetup

        public async Task<List<Setup>> GetPeriodicFreezeData(int SetupId)
        {
            // Because of the Count check at the end, this method returns null rather than an empty
            // list when the procedure yields no rows or throws.
            List<Setup> PeriodicSetupFreezeDataList = new List<Setup>();
            string strSQL = "sExamination.pPeriodicFreezeGet";
            try
            {
                // Registers the pair Id and SetupEmployeeId for Setup with clConn before the query
                // runs.
                var customMapper = new Dictionary<string, string>()
                {
                    { "Id", "SetupEmployeeId" },
                };
                clConnObj.customMapper<Setup>(customMapper);

                // SetupId passes through Common.CheckNullInt before it is sent as the Int
                // parameter @rSetupId.
                var result = await clConnObj.ExecuteSQLAsync<Setup>(strSQL, CommandType.StoredProcedure,
                                            new SqlParameter[] {
                                                clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,Common.CheckNullInt(SetupId)), });
                PeriodicSetupFreezeDataList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            if (PeriodicSetupFreezeDataList.Count > 0)
                return PeriodicSetupFreezeDataList;
            else
                return null;


        }


        /// <summary>
        /// Builds a one-table DataSet for export from the same list LoadSearchList shows; when that
        /// list is null or empty, or anything throws, the DataSet has no tables.
        /// </summary>
        public async Task<DataSet> LoadExport(Examination examination)
        {
            DataSet dtExcelData = new DataSet();
            try
            {
                var result = await examinationDB.GetPeriodicExaminationFreezeDataList(examination);

                if (result != null && result.Count > 0)
                {
                    // Columns added by name only default to string; the eleven names are the
                    // export headers, and their order must match the positional values in Rows.Add
                    // below.
                    System.Data.DataTable dataTableResult = new System.Data.DataTable();
                    dataTableResult.Columns.Add("EmployeeCode");
                    dataTableResult.Columns.Add("EmployeeName");
                    dataTableResult.Columns.Add("Email");
                    dataTableResult.Columns.Add("MobileNo");
                    dataTableResult.Columns.Add("Department");
                    dataTableResult.Columns.Add("Status");
                    dataTableResult.Columns.Add("NotDoneRemark");
                    dataTableResult.Columns.Add("PlannedExaminationDate");
                    dataTableResult.Columns.Add("LastExaminationDate");
                    dataTableResult.Columns.Add("Duration In Month");
                    dataTableResult.Columns.Add("Due In Days");

                    foreach (var itemRow in result)
                    {
                        // Values map by position: PlannedExaminationDate takes AppointmentDate,
                        // LastExaminationDate takes Recommendation, Duration In Month takes
                        // Duration and Due In Days takes DraftCount. Each "Â" in code and name
                        // becomes a space; a null ParticipantCode or ParticipantName throws here,
                        // so the table is never added and the export comes back empty.
                        dataTableResult.Rows.Add(itemRow.ParticipantCode.Replace("Â", " "), itemRow.ParticipantName.Replace("Â", " "), itemRow.CompanyEmail, itemRow.MobileNo, itemRow.Department, itemRow.Status, itemRow.NotDoneRemark, itemRow.AppointmentDate, itemRow.Recommendation, itemRow.Duration, itemRow.DraftCount);
                    }
                    dtExcelData.Tables.Add(dataTableResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dtExcelData;
        }

        /// <summary>
        /// Reads the subject and template of the auto-send template with AlertModeId 1 for the
        /// given event in the current user's organisation; an empty DataSet comes back on failure.
        /// </summary>
        public async Task<DataSet> LoadEmailData(int MailRdtValue)
        {
            DataSet dataSet = new DataSet();
            try
            {
                // The event id is joined into the SQL text as an int while OrgId goes as a
                // parameter; MailRadioButtonChanged runs the same lookup with all three values as
                // parameters.
                string strSQL = "select MailSubject,Template from sAlert.tEventTemplate where OrgId=@rOrgId and EventId = " + MailRdtValue + " and AlertModeId = 1 and Isautosend=1";
                dataSet = await clConnObj.getDataSetAsync(strSQL, CommandType.Text, new SqlParameter[] {
                                                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataSet;
        }

        /// <summary>
        /// Like LoadEmailData, but the alert mode comes from the request instead of being fixed at
        /// 1, so a template of any alert mode can be looked up.
        /// </summary>
        public async Task<DataSet> MailRadioButtonChanged(PeriodicFreeze periodicFreeze)
        {
            DataSet ds = new DataSet();
            try
            {
                // The radio button value serves as the EventId; it is converted to a string and
                // typed as Int when the parameter is built.
                var MailRdtValue = periodicFreeze.MailToRadioButtonValue.ToString();
                string strSQL = "select MailSubject,Template from sAlert.tEventTemplate where OrgId=@rOrgId and EventId = @rEventId and AlertModeId = @rAlertModeId and Isautosend=1";
                ds = await clConnObj.getDataSetAsync(strSQL, CommandType.Text, new SqlParameter[] {
                                                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rEventId",SqlDbType.Int,MailRdtValue),
                                                            clConnObj.GetSqlParam("@rAlertModeId",SqlDbType.Int,periodicFreeze.AlertModeId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Runs synchronously with one procedure call per row; rows with SetupEmployeeId 0 or less
        /// are skipped, and an exception ends the loop after the earlier calls have already run,
        /// leaving later rows unsaved.
        /// </summary>
        public void LoadSaveNotDoneRemark(List<Examination> examination)
        {
            try
            {
                if (examination.Count > 0)
                {
                    foreach (var item in examination)
                    {
                        if (item.SetupEmployeeId > 0)
                        {
                            // The remark is sent as VarChar with size 500 together with the row's
                            // SetupEmployeeId as BigInt.
                            clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveNotDoneRemark]",
                                                                                new SqlParameter[] { clConnObj.GetSqlParam("@rSetupEmployeeId", SqlDbType.BigInt, item.SetupEmployeeId.ToString()),
                                                                                clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 500, item.NotDoneRemark)});
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Sends a custom message to each checked employee: SourceType 2 sends email and SourceType
        /// 1 sends SMS. The reply maps a status code to a message: 1 or 2 on success, -1 for a
        /// missing subject or message, -2 when nothing was sent (email only), -3 for missing
        /// contact details, -4 for an empty list, -101 on an exception.
        /// </summary>
        public async Task<Dictionary<string, string>> LoadMailtoEmployeeClicked(PeriodicFreeze periodicFreeze)
        {
            var common = new Core.Common.Common(strConnectionString);
            var keyValuePairs = new Dictionary<string, string>();
            // Id becomes the mail configuration row id only when an email provider is configured;
            // otherwise it stays 0.
            int OrgId, Id = 0;
            long UserId;
            /// mail configuration variables starts
            string FromMail, APIKey, SecretKey, SMTPServer, SendPassword, SendUserName;
            int SMTPPort;
            Boolean IsEnable;
            ///mail configuration variables ends
            try
            {

                var SourceTypeCheckBoxValue = periodicFreeze.SourceType;
                var MessageTextBox = periodicFreeze.Message;
                var SubjectTextBox = periodicFreeze.Subject;
                // strSuccessEmailList collects ParticipantSourceIds that were sent to,
                // strSuccessEmailTo the addresses used, and strMissingMobileNo the codes of
                // checked rows lacking the needed contact detail; each value ends with a trailing
                // comma.
                string strSuccessEmailList = "", strMissingMobileNo = "", strSuccessEmailTo = "";
                int MailTypeId = 0;
                OrgId = SecuritySession.UserProfile.OrgId;
                UserId = SecuritySession.UserProfile.UserId;
                // Email branch: the subject is required here, and the message text serves as the
                // body template.
                if (SourceTypeCheckBoxValue == 2)
                {
                    if (string.IsNullOrEmpty(SubjectTextBox))
                    {
                        keyValuePairs.Add("-1", "Please enter subject");

                    }
                    else if (periodicFreeze.PeriodicFreezeList.Count > 0)
                    {

                        // The provider name from user configuration selects the mail
                        // configuration; without it MailConfiguratiodDs stays empty, nothing is
                        // sent, and the reply falls through to -2.
                        IDictionary<string, int> MailConfigurationDetails = null;
                        var CommlibEMailProvider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider")?.ToString();
                        DataSet MailConfiguratiodDs = new DataSet();
                        if (CommlibEMailProvider != null)
                        {
                            MailConfigurationDetails = common.CheckMailConfiguration(CommlibEMailProvider);

                            // MailTypeId and Id are parsed from the dictionary
                            // CheckMailConfiguration returns, and both feed the
                            // GetMailConfiguration lookup for the user's organisation.
                            MailTypeId = int.Parse(MailConfigurationDetails["MailTypeId"].ToString());
                            Id = int.Parse(MailConfigurationDetails["Id"].ToString());
                            MailConfiguratiodDs = await common.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), MailTypeId, Id);
                        }


                        // Row 0 of table 0 is read only when Common.CheckDsIsNull returns true;
                        // SMTPPort must parse as an integer and EnableSSL as a Boolean such as
                        // True or False, or the whole call ends with -101.
                        if (Common.CheckDsIsNull(MailConfiguratiodDs))
                        {
                            SMTPPort = int.Parse(MailConfiguratiodDs.Tables[0].Rows[0]["SMTPPort"].ToString());
                            FromMail = MailConfiguratiodDs.Tables[0].Rows[0]["FromMail"].ToString();
                            SendPassword = MailConfiguratiodDs.Tables[0].Rows[0]["SendPassword"].ToString();
                            SendUserName = MailConfiguratiodDs.Tables[0].Rows[0]["SendUserName"].ToString();
                            SMTPServer = MailConfiguratiodDs.Tables[0].Rows[0]["SMTPServer"].ToString();
                            APIKey = MailConfiguratiodDs.Tables[0].Rows[0]["APIKey"].ToString();
                            SecretKey = MailConfiguratiodDs.Tables[0].Rows[0]["SecretKey"].ToString();
                            IsEnable = Boolean.Parse(MailConfiguratiodDs.Tables[0].Rows[0]["EnableSSL"].ToString());

                            // Unchecked rows are ignored; for each checked row the placeholders
                            // [Code], [Name], [PlannedExaminationDate] and [ExaminationRound] are
                            // replaced, and a missing field becomes an empty string.
                            foreach (var item in periodicFreeze.PeriodicFreezeList)
                            {
                                if (item.IsChecked)
                                {
                                    string ToEmailAID = "";
                                    string EmployeeCode = "";
                                    string EmployeeName = "";
                                    string PlannedExaminationDate = "";
                                    string Message = "";
                                    var EmployeeId = item.ParticipantSourceId;
                                    if (!string.IsNullOrEmpty(item.CompanyEmail))
                                    {
                                        ToEmailAID = item.CompanyEmail;
                                    }
                                    if (!string.IsNullOrEmpty(item.ParticipantCode))
                                    {
                                        EmployeeCode = item.ParticipantCode;
                                    }
                                    if (!string.IsNullOrEmpty(item.ParticipantName))
                                    {
                                        EmployeeName = item.ParticipantName;
                                    }
                                    if (!string.IsNullOrEmpty(item.AppointmentDate))
                                    {
                                        PlannedExaminationDate = item.AppointmentDate;
                                    }
                                    Message = MessageTextBox;
                                    Message = Message.Replace("[Code]", EmployeeCode);
                                    Message = Message.Replace("[Name]", EmployeeName);
                                    Message = Message.Replace("[PlannedExaminationDate]", PlannedExaminationDate);
                                    // [ExaminationRound] takes Setup from the first list row
                                    // rather than the current one, so every message in one call
                                    // shows the same round.
                                    Message = Message.Replace("[ExaminationRound]", periodicFreeze.PeriodicFreezeList[0].Setup);
                                    var Subject = SubjectTextBox;
                                    if (!string.IsNullOrEmpty(ToEmailAID))
                                    {
                                        // Neither the send nor the log task is awaited, so the id
                                        // and address are added to the success lists as soon as
                                        // both tasks are started.
                                        Task.Factory.StartNew(() => _sendAlertRecipient.SendExternalEmail(Id, ToEmailAID, FromMail, Subject, Message, "", "", "", APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName));
                                        // The log records SourceType.Custom as both name and
                                        // number, with zeros for the last two arguments.
                                        Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs(ToEmailAID, Message, Subject, SourceType.Custom.ToString(), (int)SourceType.Custom, OrgId, UserId,
                                            0, 0));

                                        strSuccessEmailList = strSuccessEmailList + EmployeeId.ToString() + ",";
                                        strSuccessEmailTo = strSuccessEmailTo + ToEmailAID + ",";
                                    }
                                    else
                                    {
                                        // In this branch strMissingMobileNo holds the codes of
                                        // checked employees with no CompanyEmail.
                                        strMissingMobileNo = strMissingMobileNo + EmployeeCode + ",";
                                    }
                                }
                            }

                        }
                        // Example: two checked rows, one with an email and one without, leave both
                        // strSuccessEmailList and strMissingMobileNo non-empty, so this test fails
                        // and the next one adds -3 naming the second code; had only the first been
                        // checked, the result would be 1.
                        if (!string.IsNullOrEmpty(strSuccessEmailList) && string.IsNullOrEmpty(strMissingMobileNo))
                        {
                            keyValuePairs.Add("1", "Email Send Successfully");
                        }
                        else if (!string.IsNullOrEmpty(strSuccessEmailTo) && !string.IsNullOrEmpty(strMissingMobileNo) || !string.IsNullOrEmpty(strMissingMobileNo))
                        {
                            keyValuePairs.Add("-3", "EmailId not exists for following employee " + strMissingMobileNo);
                        }
                        else
                        {
                            // Reached only when nothing was sent and nothing was missing, for
                            // example when no row was checked or no mail configuration row was
                            // found.
                            if (string.IsNullOrEmpty(strSuccessEmailList))
                            {
                                keyValuePairs.Add("-2", "Please Select Employee Checkbox");
                            }

                        }

                    }
                    else
                    {
                        // -4 covers an empty PeriodicFreezeList; a null list throws instead and
                        // the reply is -101.
                        keyValuePairs.Add("-4", "No Record in this round please select another");
                    }
                }

                // SMS branch: a separate if rather than else, but SourceType holds one value, so
                // at most one branch runs; any other value returns an empty dictionary.
                if (SourceTypeCheckBoxValue == 1)
                {
                    // Here the message is required and the subject optional; the subject only
                    // fills the Subject column of the SMS table.
                    if (string.IsNullOrEmpty(MessageTextBox))
                    {
                        keyValuePairs.Add("-1", "Please enter Message");
                    }
                    else if (periodicFreeze.PeriodicFreezeList.Count > 0)
                    {

                        foreach (var item in periodicFreeze.PeriodicFreezeList)
                        {
                            if (item.IsChecked)
                            {
                                string strMobileNo = "";
                                string EmployeeCode = "";
                                string EmployeeName = "";
                                string PlannedExaminationDate = "";
                                string Message = "";
                                var EmployeeId = item.ParticipantSourceId;
                                if (!string.IsNullOrEmpty(item.MobileNo))
                                {
                                    strMobileNo = item.MobileNo;
                                }
                                if (!string.IsNullOrEmpty(item.ParticipantCode))
                                {
                                    EmployeeCode = item.ParticipantCode;
                                }
                                if (!string.IsNullOrEmpty(item.ParticipantName))
                                {
                                    EmployeeName = item.ParticipantName;
                                }
                                if (!string.IsNullOrEmpty(item.AppointmentDate))
                                {
                                    PlannedExaminationDate = item.AppointmentDate;
                                }
                                Message = MessageTextBox;
                                Message = Message.Replace("[Code]", EmployeeCode);
                                Message = Message.Replace("[Name]", EmployeeName);
                                Message = Message.Replace("[PlannedExaminationDate]", PlannedExaminationDate);
                                Message = Message.Replace("[ExaminationRound]", periodicFreeze.PeriodicFreezeList[0].Setup);
                                var Subject = SubjectTextBox;
                                // Each checked employee gets its own one-row table with MobileNo,
                                // MsgText and Subject, wrapped in a DataSet for SendSMS.
                                var smsDt = new DataTable();
                                smsDt.Columns.Add("MobileNo", typeof(string));
                                smsDt.Columns.Add("MsgText", typeof(string));
                                smsDt.Columns.Add("Subject", typeof(string));
                                smsDt.Rows.Add(strMobileNo, Message, Subject);

                                DataSet smsDs = new DataSet();
                                smsDs.Tables.Add(smsDt);
                                if (!string.IsNullOrEmpty(strMobileNo))
                                {
                                    // SendSMS is awaited per employee, so messages go out one
                                    // after another; an exception ends the loop after the earlier
                                    // messages were sent and the reply holds only -101.
                                    await _AlertNotification.SendSMS(smsDs, SourceType.Custom.ToString(), (int)SourceType.Custom, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                                    strSuccessEmailList = strSuccessEmailList + EmployeeId.ToString() + ",";
                                }
                                else
                                {
                                    strMissingMobileNo = strMissingMobileNo + EmployeeCode + ",";
                                }
                            }
                        }
                        // Unlike the email branch, success and missing keys are added
                        // independently, so a mixed batch returns both 2 and -3, and with no row
                        // checked the dictionary stays empty.
                        if (!string.IsNullOrEmpty(strSuccessEmailList))
                        {
                            keyValuePairs.Add("2", "SMS Send Successfully");
                        }
                        if (!string.IsNullOrEmpty(strMissingMobileNo))
                        {
                            keyValuePairs.Add("-3", "MobileNo not exists for following employee " + strMissingMobileNo);
                        }
                    }
                    else
                    {
                        keyValuePairs.Add("-4", "No Record in this round please select another");
                    }

                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any exception from either branch is logged and reported to the caller as -101.
                keyValuePairs.Add("-101", "Error on loading page");
            }


            return keyValuePairs;
        }


        /// <summary>
        /// Returns every table the procedure produces for the employee id, or a DataSet with no
        /// tables on failure.
        /// </summary>
        public async Task<DataSet> LoadSettings(long employeeId)
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet = await clConnObj.getDataSetAsync("[sExamination].[pLoadPeriodicFreezeDatasByEmpId]", CommandType.StoredProcedure,
                                                                new SqlParameter[] { clConnObj.GetSqlParam("@rEmpId", SqlDbType.BigInt, employeeId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataSet;
        }

        /// <summary>
        /// Removes checked employees whose StatusId is 0 from a freeze round after a reference
        /// check, and returns a single entry whose key is 1 on success, -1 on any refusal or -101
        /// on an exception.
        /// </summary>
        public async Task<Dictionary<string, string>> DeleteAllButtonClicked(List<Examination> periodicFreezeList)
        {
            var keyValuePairs = new Dictionary<string, string>();
            // Assigned for every row in the loop, so the round passed to
            // PeriodicFreezeEmployeeRemoveAll is the SetupId of the last row in the list, checked
            // or not.
            var SetupId = 0;

            // strXML gathers one Data element per row for the reference check; strSuccessEmailList
            // collects ids of checked rows with StatusId 0, and strConductedList the codes of
            // checked rows with any other status.
            string strSuccessEmailList = "", strConductedList = "", EmployeeCode = "", strXML = "<Datas>";
            int IntResult = 0;
            string StrResult = string.Empty;

            try
            {
                if (periodicFreezeList.Count > 0)
                {
                    foreach (var item in periodicFreezeList)
                    {
                        SetupId = item.SetupId;

                        // Every row, checked or not, is written into the XML, so CheckReference
                        // sees the whole list while only checked rows are removed; for example
                        // SetupId 7 and ParticipantSourceId 42 give <Data SetupId='7'
                        // ParticipantSourceId='42' />.
                        strXML = strXML + "<Data SetupId='" + item.SetupId.ToString() + "'" + " ParticipantSourceId='" + item.ParticipantSourceId.ToString() + "' />";
                        if (item.IsChecked)
                        {
                            var EmployeeId = item.ParticipantSourceId;
                            EmployeeCode = item.ParticipantCode;
                            if (item.StatusId == 0)
                            {
                                strSuccessEmailList = strSuccessEmailList + EmployeeId.ToString() + ",";
                            }
                            else
                            {
                                strConductedList = strConductedList + EmployeeCode + ",";
                            }
                        }
                    }

                    // Closes the root element, giving <Datas>...</Datas>.
                    strXML = strXML + "</" + "Datas>";


                    if (strSuccessEmailList != "")
                    {
                        // Any row in table 0 means a reference exists and blocks the whole
                        // removal; if the check failed and returned no tables, indexing Tables[0]
                        // throws and the reply is -101.
                        DataSet dsCheckref = await CheckReference(strXML);

                        if (dsCheckref.Tables[0].Rows.Count == 0)
                        {
                            // A removal result above zero counts as success; zero or less is
                            // reported as a deletion error.
                            var result = await examinationDB.PeriodicFreezeEmployeeRemoveAll(SetupId, strSuccessEmailList);

                            if (result > 0)
                            {
                                IntResult = 1;
                                StrResult = "Employee Deleted From the List";

                            }
                            else
                            {
                                IntResult = -1;
                                StrResult = "Error Occur on Deletion";
                            }
                        }
                        else
                        {
                            IntResult = -1;
                            StrResult = "Referral record Cannot be Deleted for Following Employee Code";
                            foreach (DataRow row in dsCheckref.Tables[0].Rows)
                            {

                                // Each blocking row's Code is appended after a <br/> tag, so the
                                // message carries HTML line breaks.
                                StrResult = StrResult + "<br/>" + row["Code"];
                            }
                        }

                    }
                    else
                    {
                        IntResult = -1;
                        StrResult = "Please Select Employee Checkbox";
                    }
                }
                else
                {
                    IntResult = -1;
                    StrResult = "Please Select Employee Checkbox";
                }

                // Checked employees whose examination has started override any earlier outcome:
                // checking one row with StatusId 0 and one with StatusId 2 removes the first but
                // still returns -1 naming the second.
                if (!string.IsNullOrEmpty(strConductedList))
                {
                    IntResult = -1;
                    StrResult = strConductedList + "Employee can not deleted due to Examination start";

                }

                // Only one entry is added here, so the last values assigned to IntResult and
                // StrResult decide the reply.
                keyValuePairs.Add(IntResult.ToString(), StrResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                keyValuePairs.Add("-101", "Error on loading page");
            }


            return keyValuePairs;

        }


        /// <summary>
        /// Reads the stored remark through pGetNotDoneRemark for the given setup employee id; an
        /// empty DataSet comes back on failure.
        /// </summary>
        public async Task<DataSet> LoadGetRemark(long setupEmployeeId)
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet = await clConnObj.getDataSetAsync("[sExamination].[pGetNotDoneRemark]", CommandType.StoredProcedure,
                                                                new SqlParameter[] { clConnObj.GetSqlParam("@rSetupEmployeeId", SqlDbType.BigInt, setupEmployeeId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataSet;
        }




        /// <summary>
        /// Collects the checked employees, asks ExaminationDB for their department heads' addresses
        /// and templates, then sends one email per returned row through SendExternalEmail.
        /// </summary>
        public async Task<Dictionary<string, string>> LoadMailtoDepartmentHeadClicked(PeriodicFreeze periodicFreeze)
        {
            var keyValuePairs = new Dictionary<string, string>();

            try
            {
                // Comma-terminated id list, so checked ids 10 and 12 give "10,12,"; setupId ends
                // up as the SetupId of the last checked row.
                string ParticipantSourceId = "";
                int setupId = 0;
                if (periodicFreeze.PeriodicFreezeList.Count > 0)
                {
                    foreach (var item in periodicFreeze.PeriodicFreezeList)
                    {
                        if (item.IsChecked)
                        {
                            var EmployeeId = item.ParticipantSourceId;
                            ParticipantSourceId = ParticipantSourceId + EmployeeId.ToString() + ",";

                            setupId = item.SetupId;
                        }
                    }
                }
                // With nothing checked, no query runs and the reply is an empty dictionary.
                if (ParticipantSourceId != "")
                {

                    var Ds = await examinationDB.PeriodicFreezeEmployeeDepartmentHeadList(ParticipantSourceId, setupId, periodicFreeze.Message);

                    // A Result column in the first table signals an error row instead of
                    // recipients; the else branch reads its value, where -101 means no department
                    // head and any other value means some heads lack an email.
                    if (Ds != null && Ds.Tables.Count > 0 && Ds.Tables[0] != null && Ds.Tables[0].Rows.Count > 0 && !Ds.Tables[0].Columns.Contains("Result"))
                    {
                        for (var i = 0; i < Ds.Tables[0].Rows.Count; i++)
                        {
                            // The dictionary is replaced on every row, so the reply reflects only
                            // the last recipient's send.
                            keyValuePairs = new Dictionary<string, string>();

                            if (!string.IsNullOrEmpty(periodicFreeze.Subject))
                            {
                                // A subject from the request overrides the per-row Sub column;
                                // EmailTemplate is the body either way.
                                keyValuePairs = await SendExternalEmail(Ds.Tables[0].Rows[i]["EmailAdd"].ToString(), periodicFreeze.Subject, Ds.Tables[0].Rows[i]["EmailTemplate"].ToString(), periodicFreeze.Message, periodicFreeze.FrequencyDays);
                                // CreateEmailLog receives the whole DataSet on every iteration,
                                // not only the current row.
                                await _sendAlertRecipient.CreateEmailLog(Ds, 0, "", SourceType.Predefine.ToString(), 0);

                            }
                            else
                            {
                                keyValuePairs = await SendExternalEmail(Ds.Tables[0].Rows[i]["EmailAdd"].ToString(), Ds.Tables[0].Rows[i]["Sub"].ToString(), Ds.Tables[0].Rows[i]["EmailTemplate"].ToString(), periodicFreeze.Message, periodicFreeze.FrequencyDays);
                                await _sendAlertRecipient.CreateEmailLog(Ds, 0, "", SourceType.Predefine.ToString(), 0);
                            }
                        }

                    }
                    else
                    {
                        if (Ds.Tables[0].Rows[0]["Result"].ToString() == "-101")
                        {
                            keyValuePairs.Add("-101", "Department Head is not mentioned.");
                        }
                        else
                        {
                            keyValuePairs.Add("-102", "Some of the department heads do not have email. Please verify");
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return keyValuePairs;
        }


        /// <summary>
        /// Loads the organisation's mail configuration the same way LoadMailtoEmployeeClicked does,
        /// then starts one send task and one log task without awaiting them; returns 1 once the
        /// send task is started, or an empty dictionary when no configuration row exists.
        /// </summary>
        public async Task<Dictionary<string, string>> SendExternalEmail(string ToEmail, string Subject, string MaiBody, string Message, string FrequencyDays)
        {
            var common = new Core.Common.Common(strConnectionString);

            // get mail configuration for send external email starts
            int Id = 0, MailTypeId = 0, OrgId, SMTPPort;
            long UserId;
            string FromMail, SendPassword, SendUserName, SMTPServer, APIKey, SecretKey;
            Boolean IsEnable;
            OrgId = SecuritySession.UserProfile.OrgId;
            UserId = SecuritySession.UserProfile.UserId;
            DataSet MailConfiguratiodDs = new DataSet();
            IDictionary<string, int> MailConfigurationDetailsss = null;

            var CommlibEMailProvider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider")?.ToString();

            if (CommlibEMailProvider != null)
            {
                MailConfigurationDetailsss = common.CheckMailConfiguration(CommlibEMailProvider);
                MailTypeId = int.Parse(MailConfigurationDetailsss["MailTypeId"].ToString());
                Id = int.Parse(MailConfigurationDetailsss["Id"].ToString());
                MailConfiguratiodDs = await common.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), MailTypeId, Id);
            }
            var returnDictionary = new Dictionary<string, string>();
            // Without a configuration row nothing is sent or logged, and the empty dictionary is
            // returned.
            if (Common.CheckDsIsNull(MailConfiguratiodDs))
            {
                SMTPPort = int.Parse(MailConfiguratiodDs.Tables[0].Rows[0]["SMTPPort"].ToString());
                FromMail = MailConfiguratiodDs.Tables[0].Rows[0]["FromMail"].ToString();
                SendPassword = MailConfiguratiodDs.Tables[0].Rows[0]["SendPassword"].ToString();
                SendUserName = MailConfiguratiodDs.Tables[0].Rows[0]["SendUserName"].ToString();
                SMTPServer = MailConfiguratiodDs.Tables[0].Rows[0]["SMTPServer"].ToString();
                APIKey = MailConfiguratiodDs.Tables[0].Rows[0]["APIKey"].ToString();
                SecretKey = MailConfiguratiodDs.Tables[0].Rows[0]["SecretKey"].ToString();
                IsEnable = Boolean.Parse(MailConfiguratiodDs.Tables[0].Rows[0]["EnableSSL"].ToString());

                string ToEmailAID = ToEmail;
                // An address that MailMessage cannot parse throws here, outside the try below, so
                // the exception reaches the caller.
                MailMessage message = new MailMessage(FromMail, ToEmailAID);

                if (!string.IsNullOrEmpty(Subject))
                {
                    message.Subject = Subject;
                }
                else
                {
                    // Default subject when none is given, extended with the frequency:
                    // FrequencyDays "30" gives " EXAMINATION DUE LIST FOR 30 Days".
                    message.Subject = " EXAMINATION DUE LIST";
                    if (!string.IsNullOrEmpty(FrequencyDays))
                    {
                        message.Subject = message.Subject + " FOR " + FrequencyDays + " Days";
                    }
                }

                try
                {

                    // The try covers only starting the task; whatever happens later inside
                    // SendAlertRecipient.SendExternalEmail does not change the returned 1.
                    Task.Factory.StartNew(() => _sendAlertRecipient.SendExternalEmail(Id, ToEmail, FromMail, Subject, MaiBody, "", "", "", APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName));
                    returnDictionary.Add("1", "Email Successfully Sent");
                }
                catch (Exception e)
                {
                    returnDictionary.Add("-1", "Sent Email Failed");
                    Log.Error(e, e.Message);

                }
                // The log task is started even when starting the send failed, since it sits after
                // the try and catch.
                Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs(ToEmail, MaiBody, Subject, SourceType.Custom.ToString(), (int)SourceType.Custom, OrgId, UserId,
                                   0, 0));
            }
            return returnDictionary;
        }


        /// <summary>
        /// Passes the XML built by DeleteAllButtonClicked to the reference-check procedure as
        /// NVarChar with size -1, meaning max length; callers read table 0 for blocking rows, and
        /// on failure get a DataSet with no tables.
        /// </summary>
        public async Task<DataSet> CheckReference(string strXML)
        {
            DataSet ds = new DataSet();
            string strSQL = "[sSupport].[pRefereceCheck]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSQL, CommandType.StoredProcedure,
                                new SqlParameter[] { clConnObj.GetSqlParam("@rstrXML",
                                                               SqlDbType.NVarChar, -1, strXML.ToString()) });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Wraps the age-wise employee list under key "1"; on failure the dictionary is empty.
        /// </summary>
        public async Task<Dictionary<string, List<Examination>>> LoadEmployeeAgeWiseList(Examination examination)
        {
            var keyValuePairs = new Dictionary<string, List<Examination>>();
            try
            {
                var EmployeeList = await examinationDB.GetEmployeeAgeWiseList(examination);
                keyValuePairs.Add("1", EmployeeList);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return keyValuePairs;
        }

        /// <summary>
        /// Checks a list of employee codes against a round; EmployeeCodes goes as NVarChar(max) and
        /// RoundId as Int with size 0, and the procedure's tables are returned as they come, or an
        /// empty DataSet on failure.
        /// </summary>
        public async Task<DataSet> ValidateAgeWiseEmployeeRound(AgeWisePeriodicFreeze AgeWisePeriodicFreezeData)
        {
            DataSet ds = new DataSet();
            string strSQL = "[sExamination].[pValidateAgeWiseEmployeeRound]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSQL,
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                clConnObj.GetSqlParam
                (
                    "@rEmployeeCodes",
                     SqlDbType.NVarChar,
                     -1,
                     AgeWisePeriodicFreezeData.EmployeeCodes.ToString()
                ),
                clConnObj.GetSqlParam
                (
                    "@rRoundId",
                    SqlDbType.Int,
                    0,
                    AgeWisePeriodicFreezeData.RoundId.ToString()
                )

                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Adds the given employee codes to a round for an organisation and target group. A null
        /// PlannedExaminationDate is sent as null; otherwise it passes through Convert.ToDateTime
        /// and is sent as yyyy-MM-dd, dropping any time part. Returns the procedure's tables, or an
        /// empty DataSet on failure.
        /// </summary>
        public async Task<DataSet> AddRoundEmployeeAgeWise(AgeWisePeriodicFreeze AgeWisePeriodicFreezeData)
        {
            DataSet ds = new DataSet();
            string strSQL = "[sExamination].[pAddRoundEmployeeAgeWise]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSQL,
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                clConnObj.GetSqlParam
                (
                    "@rEmployeeCodes",
                     SqlDbType.NVarChar,
                     -1,
                     AgeWisePeriodicFreezeData.EmployeeCodes.ToString()
                ),
                clConnObj.GetSqlParam
                (
                    "@rRoundId",
                    SqlDbType.Int,
                    0,
                    AgeWisePeriodicFreezeData.RoundId.ToString()
                ),
                clConnObj.GetSqlParam
                (
                    "@rOrgId",
                    SqlDbType.Int,
                    0,
                    AgeWisePeriodicFreezeData.OrgId.ToString()
                ),
                clConnObj.GetSqlParam
                (
                    "@rPlannedExaminationDate",
                    SqlDbType.DateTime,
                    0,
                    AgeWisePeriodicFreezeData.PlannedExaminationDate == null ? null : Convert.ToDateTime(AgeWisePeriodicFreezeData.PlannedExaminationDate).ToString("yyyy-MM-dd")
                ),
                clConnObj.GetSqlParam
                (
                    "@rTargetGroupId",
                    SqlDbType.Int,
                    0,
                    AgeWisePeriodicFreezeData.TargetGroupId.ToString()
                )
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

    }
}
