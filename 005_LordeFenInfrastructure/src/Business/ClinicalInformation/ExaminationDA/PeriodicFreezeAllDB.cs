/*
 * Backs a periodic examination freeze screen. It loads dropdown data, search lists and an export
 * table, saves not-done remarks and doctor assignments, deletes selected employees, and sends
 * email or SMS to selected employees or to their department heads. Queries go through clConn and
 * ExaminationDB objects created on each property access, and the organisation and user come from
 * SecuritySession.UserProfile. Every public method except SendExternalEmail wraps its work in a
 * try block that logs through Serilog and returns the value built so far. Action methods report
 * their outcome as a dictionary keyed by a status code string such as "1", "-1" or "-101", with a
 * message as the value. Mail and SMS sends are started with Task.Factory.StartNew and are not
 * awaited.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;


namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Keeps only the injected options and configuration. Every helper used below is built from
    /// these three values when it is needed.
    /// </summary>
    public class PeriodicFreezeAllDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// Static, so one list is shared by every instance of this class in the process.
        /// </summary>
        public static List<Examination> examinationsList { get; set; }
        private readonly IConfiguration configuration;
        /// <summary>
        /// Stores the connection strings, app settings and configuration that the helper properties
        /// below use to build their objects. No connection is opened here.
        /// </summary>
        public  PeriodicFreezeAllDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {

            this.strConnectionString = _strConnectionString;
            this.options = options;
            this.configuration = configuration;
        }

        /// <summary>
        /// Each read of clConnObj builds a new clConn from the connection strings, so separate uses
        /// within one statement may get separate instances.
        /// </summary>
        LordeFen.Core.Common.clConn clConnObj => new LordeFen.Core.Common.clConn(this.strConnectionString);
        /// <summary>
        /// Like clConnObj, examinationDB, _sendAlertRecipient and _AlertNotification return a new
        /// object on every access. The lambdas passed to Task.Factory.StartNew read these
        /// properties when the task runs.
        /// </summary>
        public ExaminationDB examinationDB => new ExaminationDB(this.strConnectionString, this.options);
        public SendAlertRecipient _sendAlertRecipient => new SendAlertRecipient(this.strConnectionString, this.options);
        public AlertNotification _AlertNotification => new AlertNotification(this.strConnectionString, configuration, options);

        /// <summary>
        /// To retrieve the details for the select controls with the id and the title which would be used in the process of saving
        /// </summary>
        /// <returns>IEnumerable of common dropdown type with the id (identity) and the title which would be used in all select control as a parameters</returns>

        public async Task<List<CommonIDTitle<int, string>>> LoadSetupGroupDropDownLists()
        {

            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();
            try
            {
                CommonIDTitle<int, string> commonIdTitle = new CommonIDTitle<int, string>();
                // Returns only rows that are not obsolete, have MainTypeId 1 and belong to the
                // session user's organisation, highest OrderIndex first.
                string commandText = "select Id,Title from sExamination.tSetupGroupMaster where IsObsolete = @rIsObsolete and MainTypeId = @rMainTypeId and OrgId = @rOrgId order by OrderIndex desc";
                IEnumerable<CommonIDTitle<int, string>> enumerateDropdown = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(commandText, CommandType.Text,
               new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, 0),
               clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 1),
              });
                getDropDownLists = enumerateDropdown.ToList();
            }
            catch (Exception e)
            {
                // A failure is logged and the empty list is returned, which is the same result as
                // a query with no rows.
                Log.Error(e, e.Message);
            }
            return getDropDownLists;
        }

        public async Task<List<CommonIDTitle<int, string>>> LoadStatusDropDownList()
        {

            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();
            try
            {
                CommonIDTitle<int, string> commonIdTitle = new CommonIDTitle<int, string>();
                // Status ids 2, 3 and 5 are always left out, and the rest are sorted by title.
                // Unlike the setup-group list, this one is not filtered by organisation.
                string commandText = "select Id,Title from sExamination.tStatusMaster where IsObsolete = @rIsObsolete and Id not in (2,3,5) Order by Title asc";
                IEnumerable<CommonIDTitle<int, string>> enumerateDropdown = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(commandText, CommandType.Text,
               new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()) });
                getDropDownLists = enumerateDropdown.ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return getDropDownLists;
        }

        /// <summary>
        /// To save the not done remark of the setup employee
        /// </summary>
        /// <param name="setupEmployeeId">setupEmployeeId=long</param>
        ///<param name="notDoneRemark">notDoneRemark=string</param>
        /// <returns>data of dataset if found</returns>

        public async Task<DataSet> LoadSaveNotDoneRemark(long setupEmployeeId, string notDoneRemark)
        {
            DataSet ds = new DataSet();
            try
            {

                 // Runs pSaveNotDoneRemark with the remark passed as VarChar(500). The procedure's
                 // result sets come back in the DataSet, which stays empty if the call throws.
                 ds = await clConnObj.getDataSetAsync("[sExamination].[pSaveNotDoneRemark]", CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSetupEmployeeId", SqlDbType.BigInt, setupEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar,500,notDoneRemark)
              });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }

        public async Task<DataSet> LoadSaveAssignDoctor(Examination examination)
        {
            DataSet ds = new DataSet();
            try
            {
                // The user id is read once from the session and passed as text to the VarChar
                // @rUserId parameter. The organisation also comes from the session, while the four
                // doctor and SPOC codes come from the examination object, each as VarChar(500).
                var UserId= SecuritySession.UserProfile.UserId;
                ds = await clConnObj.getDataSetAsync("[sExamination].[pSaveAssignDoctor]", CommandType.StoredProcedure,
               new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupEmployeeId", SqlDbType.BigInt, examination.SetupEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rCentralDoctorCode", SqlDbType.VarChar,500,examination.CentralDoctorCode),
                     clConnObj.GetSqlParam("@rSiteDoctorCode", SqlDbType.VarChar,500,examination.SiteDoctorCode),
                    clConnObj.GetSqlParam("@rCentralSpocCode", SqlDbType.VarChar,500,examination.CentralSpocCode),
                     clConnObj.GetSqlParam("@rSiteSpocCode", SqlDbType.VarChar,500,examination.SiteSpocCode),
                      clConnObj.GetSqlParam("@rUserId", SqlDbType.VarChar, 500, UserId.ToString())


            });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// To retrieve the details for LoadGetRemark
        /// </summary>
        /// <param name="setupEmployeeId">setupEmployeeId=long</param>
        /// <returns>data of dataset if found</returns>

        public async Task<DataSet> LoadGetRemark(long setupEmployeeId)
        {
            DataSet ds = new DataSet();
            try
            {

                // Calls pGetNotDoneRemark with the same @rSetupEmployeeId parameter shape that
                // LoadSaveNotDoneRemark uses.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetNotDoneRemark]", CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSetupEmployeeId", SqlDbType.BigInt, setupEmployeeId.ToString())
                    
              });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }


        /// <summary>
        /// To LoadSettings
        /// </summary>
        /// <param name="employeeId">employeeId=long</param>
        /// <returns>data of dataset if found</returns>


        public async Task<DataSet> LoadSettings(long employeeId)
        {
            DataSet ds = new DataSet();
            try
            {
                // Passes the employee id as @rEmpId and returns the procedure's result sets
                // unchanged.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pLoadPeriodicFreezeDatasByEmpId]", CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rEmpId",SqlDbType.BigInt, employeeId.ToString()),
                });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// To Load List based on filter 
        /// </summary>
        /// <param name="examination">filter fields data are stored in this examination</param>
        /// <returns>data of dataset if found</returns>

        public async Task<Dictionary<string, List<Examination>>> LoadSearchList(Examination examination)
        {
            // Key "1" holds the filtered examination rows and key "2" holds the analytics counts
            // for the same filter. Both come from ExaminationDB, in that order.
            Dictionary<string, List<Core.Business.ClinicalInformationBE.Examination>> resultsList = new Dictionary<string, List<Core.Business.ClinicalInformationBE.Examination>>();
            try
            {

               
                    List<Core.Business.ClinicalInformationBE.Examination> examinationList = new List<Core.Business.ClinicalInformationBE.Examination>();
                    // The empty list created above is discarded, and each key gets the list that
                    // ExaminationDB returns. If the first call throws, neither key is added. If
                    // the second throws, only key "1" is present.
                    examinationList = await examinationDB.GetPeriodicExaminationFreezeAllDataList(examination);
                    resultsList.Add("1", examinationList);

                    examinationList = new List<Core.Business.ClinicalInformationBE.Examination>();
                    examinationList = await examinationDB.GetPeriodicFreezeAnalyticsCountGet(examination);
                    resultsList.Add("2", examinationList);
              

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return resultsList;
        }

        public async Task<Dictionary<string, List<Examination>>> LoadHistorySearchList(Examination examination)
        {
            // Same shape as LoadSearchList but with only key "1", filled from the history list in
            // ExaminationDB. No counts are loaded.
            Dictionary<string, List<Core.Business.ClinicalInformationBE.Examination>> resultsList = new Dictionary<string, List<Core.Business.ClinicalInformationBE.Examination>>();
            try
            {


                List<Core.Business.ClinicalInformationBE.Examination> examinationList = new List<Core.Business.ClinicalInformationBE.Examination>();
                examinationList = await examinationDB.GetPeriodicExaminationFreezeHistoryAllDataList(examination);
                resultsList.Add("1", examinationList);


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return resultsList;
        }

        /// <summary>
        /// To Load Dataset for Export
        /// </summary>
        /// <param name="examination">filter fields datas are stored in this examination</param>
        /// <returns>data of dataset if found</returns>

        public async Task<DataSet> LoadExport(Examination examination)
        {
            // Builds the export from the same ExaminationDB list that LoadSearchList stores under
            // key "1". When that list is null or empty, the DataSet is returned with no tables.
            var dtExcelData = new DataSet();
            try
            {
                var dt = new Examination();
                StringBuilder sb = new StringBuilder();
                
                var ExaminationPeriodicList = await examinationDB.GetPeriodicExaminationFreezeAllDataList(examination);
                if (ExaminationPeriodicList != null && ExaminationPeriodicList.Count > 0)

                {
                    DataTable dataTable = new DataTable();
                    // These names are the export headers. Rows.Add below fills the columns by
                    // position, so the order of these Columns.Add calls must match the order of
                    // values there.
                    dataTable.Columns.Add("EmployeeCode");
                    dataTable.Columns.Add("EmployeeName");
                    dataTable.Columns.Add("SubLocation");
                    dataTable.Columns.Add("Email");
                    dataTable.Columns.Add("MobileNo");
                    dataTable.Columns.Add("Department");
                    dataTable.Columns.Add("Status");
                    dataTable.Columns.Add("NotDoneRemark");
                    dataTable.Columns.Add("PlannedExaminationDate");
                    dataTable.Columns.Add("LastExaminationDate");
                    dataTable.Columns.Add("Duration In Month");

                    foreach (var Rec in ExaminationPeriodicList)
                    {
                        // Code and name have each Â character replaced with a space.
                        // PlannedExaminationDate is filled from AppointmentDate,
                        // LastExaminationDate from Recommendation and Duration In Month from
                        // Duration. A null code or name throws before the table is added, so the
                        // DataSet comes back with no tables.
                        dataTable.Rows.Add(Rec.ParticipantCode.Replace("Â", " "), Rec.ParticipantName.Replace("Â", " "), Rec.StoreLocation, Rec.CompanyEmail, Rec.MobileNo, Rec.Department, Rec.Status, Rec.NotDoneRemark, Rec.AppointmentDate, Rec.Recommendation,Rec.Duration);
                    }

                    dtExcelData.Tables.Add(dataTable);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return dtExcelData;
        }
        /// <summary>
        /// To change the value of mail subject and and corresponding mail text
        /// </summary>
        /// <param name="periodicFreeze">periodicFreeze fields datas are stored in this periodicFreeze</param>
        /// <returns>data of dataset if found</returns>
        public async Task<DataSet> MailRadioButtonChanged(PeriodicFreeze periodicFreeze)
        {
            DataSet  ds = new DataSet();
            try
            {
                // The radio button value is used directly as the alert EventId. Only templates of
                // the session's organisation with AlertModeId 1 and Isautosend 1 are returned, as
                // MailSubject and Template columns.
                var RbtValue = periodicFreeze.MailToRadioButtonValue.ToString();
                string commandText = "select MailSubject,Template from sAlert.tEventTemplate where OrgId=@rOrgId and EventId = @rEventId and AlertModeId = 1 and Isautosend=1";

                 ds = await clConnObj.getDataSetAsync(commandText, CommandType.Text,
                new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, RbtValue)});
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }

        public async Task<DataSet> LoadEmailData(int MailRdtValue)
        {
            DataSet ds = new DataSet();
            try
            {
               
                // Same template lookup as MailRadioButtonChanged, but the event id arrives as an
                // int and is written into the SQL text. Only the organisation is a parameter.
                string commandText = "select MailSubject,Template from sAlert.tEventTemplate where OrgId=@rOrgId and EventId = " + MailRdtValue.ToString() + " and AlertModeId = 1 and Isautosend=1";

                ds = await clConnObj.getDataSetAsync(commandText, CommandType.Text,
                new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }
        public async Task<Dictionary<string, string>> DeleteAllButtonClicked(List<Examination> periodicFreezeList)
        {
            // Ends with a single entry whose key is the final status code and whose value is the
            // message. If an exception is thrown, that entry is "-101" instead.
            Dictionary<string, string> resultsList = new Dictionary<string, string>();
            int SetupId = 0;
            // DelEmp collects an XML fragment for every checked row. The two comma lists split the
            // checked rows by StatusId.
            string ReStatusOnlyEmpList = "", ReEmpListWithAppoinExists = "", ParticipantCode = "", DelEmp = "<Datas>";
            int MsgStatus = 0;
            string ReEmpCodeList = string.Empty;
            DataSet dataSet = new DataSet();
            try
            {
                if (periodicFreezeList.Count > 0)
                {
                    foreach (var periodicFreeze in periodicFreezeList)
                    {
                        // SetupId is overwritten on every row, checked or not, so the removal call
                        // uses the SetupId of the last row in the list.
                        SetupId = periodicFreeze.SetupId;
                        if (periodicFreeze.IsChecked == true)
                        {

                            // Example: a checked row with SetupId 5 and ParticipantSourceId 10
                            // appends <Data SetupId='5' ParticipantSourceId='10' />. The <Datas>
                            // wrapper opens at the declaration and closes after the loop.
                            DelEmp = DelEmp + "<Data SetupId='" + periodicFreeze.SetupId.ToString() + "' ParticipantSourceId='" + periodicFreeze.ParticipantSourceId.ToString() + "' />";

                            long ParSourceId = periodicFreeze.ParticipantSourceId;
                            ParticipantCode = periodicFreeze.ParticipantCode;
                            //Condition to get the delete employee list with No appointment happend
                            if (periodicFreeze.StatusId == 0)
                            {
                                // Each id is followed by a comma, so two rows give "10,11,", and
                                // that string, trailing comma included, is passed to
                                // PeriodicFreezeEmployeeRemoveAll.
                                ReStatusOnlyEmpList = ReStatusOnlyEmpList + ParSourceId + ",";
                            }
                            //elsecondition to get the delete employee List with appointment exist and can not be removed
                            else
                            {
                                ReEmpListWithAppoinExists = ReEmpListWithAppoinExists + ParticipantCode + ",";
                            }

                        }

                    }
                    DelEmp = DelEmp + "</Datas>";
                    // Deletion runs only when at least one checked row has StatusId 0. The
                    // reference check still receives the XML for every checked row, including rows
                    // with another status.
                    if (ReStatusOnlyEmpList != "")
                    {
                        //Delete the employee whose appointmentdate not exists - call for Reference check
                        DataSet refCheckDs = await CheckReference(DelEmp);
                        // An empty first table from CheckReference lets the status-0 ids be
                        // removed, and a positive count from the removal counts as success. If
                        // CheckReference returned a DataSet with no tables, Tables[0] throws and
                        // the catch reports "-101".
                        if (refCheckDs.Tables[0].Rows.Count == 0)
                        {            
                            //Execute method to Delete all Employee in the list
                            if (await examinationDB.PeriodicFreezeEmployeeRemoveAll(SetupId, ReStatusOnlyEmpList) > 0)
                            {
                                MsgStatus = 1;
                                ReEmpCodeList = "Employee Deleted From the List";
                            }
                            else
                            {
                                MsgStatus = -1;
                                ReEmpCodeList = "Error Occur on Deletion";
                            }
                        }
                        else
                        {
                            MsgStatus = -1;
                            ReEmpCodeList = "Referral record Cannot be Deleted for Following Employee Code";
                            // Each blocking record's Code is appended after a <br/>, so the
                            // message shows one code per line.
                            foreach (DataRow ErrList in refCheckDs.Tables[0].Rows)
                            {
                                ReEmpCodeList = ReEmpCodeList + "<br/>" + ErrList["Code"];
                            }
                        }
                    }
                    else
                    {

                        //No employee Selected within Current round time allocated
                        MsgStatus = -1;
                        ReEmpCodeList = "Please Select Employee Checkbox";
                    }
                }
                else
                {
                    MsgStatus = -1;
                    ReEmpCodeList = "Please Select Employee Checkbox";
                }
                // This check runs after the branches above and overrides their result. Any checked
                // row with a non-zero StatusId yields "-4", even when the status-0 rows were
                // removed. Example: with E1 (status 0) and E2 (status 3) checked, E1 is removed
                // and the result is "-4" with "E2,Employee can not deleted due to Examination
                // start".
                if (!string.IsNullOrEmpty(ReEmpListWithAppoinExists))
                {
                    MsgStatus = -4;
                    ReEmpCodeList = ReEmpListWithAppoinExists + "Employee can not deleted due to Examination start";
                }
                resultsList.Add(MsgStatus.ToString(), ReEmpCodeList);

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                resultsList.Add("-101", "Error on loading page");

            }
            return resultsList;
        }

        public async Task<Dictionary<string, string>> LoadMailtoEmployeeClicked(PeriodicFreeze periodicFreeze)
        {
            int OrgId;
            long UserId;
            LordeFen.Core.Common.Common common = new LordeFen.Core.Common.Common(this.strConnectionString, null);
            // SourceType 2 takes the email branch and 1 takes the SMS branch. Any other value
            // returns an empty dictionary.
            Dictionary<string, string> resultsList = new Dictionary<string, string>();
            try
            {
                int SourceTypeCheckBoxValue = periodicFreeze.SourceType;
                string MessageTextBox = periodicFreeze.Message;
                string SubjectTextBox = periodicFreeze.Subject;
                string ReEmpListWithEmailSend = "", ReEmpEmailId = "", MailSendArray = "";
                OrgId = SecuritySession.UserProfile.OrgId;
                UserId = SecuritySession.UserProfile.UserId;
                DataSet dt = new DataSet();

                if (SourceTypeCheckBoxValue == 2) //send mail flow
                {
                    // A missing subject ends the email branch before any mail configuration
                    // lookup.
                    if (string.IsNullOrEmpty(SubjectTextBox))
                    {
                        resultsList.Add("-1", "Please enter subject");
                    }
                    else
                    {
                        if (periodicFreeze.PeriodicFreezeList.Count > 0)
                        {
                            string FromMail, APIKey, SecretKey, SendPassword, SendUserName, SMTPServer;
                            int SMTPPort, mailTypeId = 0, Id = 0;
                            bool IsEnable;
                            DataSet ds = new DataSet();

                            //To Check Email Configuration from the database
                            IDictionary<string, int> VendorType;
                            // The mail provider setting selects a vendor entry whose MailTypeId
                            // and Id pick the organisation's mail configuration. Id is also passed
                            // to each send.
                            string Provider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString();
                            if (Provider != null)
                            {
                                VendorType = common.CheckMailConfiguration(Provider);
                                mailTypeId = int.Parse(VendorType["MailTypeId"].ToString());
                                Id = int.Parse(VendorType["Id"].ToString());
                                ds = await common.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), mailTypeId, Id);
                            }
                            // The settings are read from the first row only when CheckDsIsNull
                            // returns true. Otherwise no mail is sent, and the checks after the
                            // loop decide the result.
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                            {

                                //Mail methods
                                SMTPPort = int.Parse(ds.Tables[0].Rows[0]["SMTPPort"].ToString());
                                FromMail = ds.Tables[0].Rows[0]["FromMail"].ToString();
                                SendPassword = ds.Tables[0].Rows[0]["SendPassword"].ToString();
                                SendUserName = ds.Tables[0].Rows[0]["SendUserName"].ToString();
                                SMTPServer = ds.Tables[0].Rows[0]["SMTPServer"].ToString();
                                APIKey = ds.Tables[0].Rows[0]["APIKey"].ToString();
                                SecretKey = ds.Tables[0].Rows[0]["SecretKey"].ToString();
                                IsEnable = bool.Parse(ds.Tables[0].Rows[0]["EnableSSL"].ToString());


                                foreach (var periodicFreeze1 in periodicFreeze.PeriodicFreezeList)
                                {
                                    if (periodicFreeze1.IsChecked == true)
                                    {
                                        //Looping External employees
                                        string CompanyEmail = "", Code = "", Name = "", PlannedExaminationDate = "";
                                        string Message = "";
                                        long UsrId = periodicFreeze1.ParticipantSourceId;
                                        if (!string.IsNullOrEmpty(periodicFreeze1.CompanyEmail))
                                            CompanyEmail = periodicFreeze1.CompanyEmail;
                                        if (!string.IsNullOrEmpty(periodicFreeze1.ParticipantCode))
                                            Code = periodicFreeze1.ParticipantCode;
                                        if (!string.IsNullOrEmpty(periodicFreeze1.ParticipantName))
                                            Name = periodicFreeze1.ParticipantName;
                                        if (!string.IsNullOrEmpty(periodicFreeze1.AppointmentDate))
                                            PlannedExaminationDate = periodicFreeze1.AppointmentDate;

                                        // Placeholders are replaced separately for each employee.
                                        // Example: "Dear [Name] ([Code])" with name N1 and code E1
                                        // gives "Dear N1 (E1)". A missing value becomes an empty
                                        // string.
                                        Message = MessageTextBox;
                                        Message = Message.Replace("[Code]", Code);
                                        Message = Message.Replace("[Name]", Name);
                                        Message = Message.Replace("[PlannedExaminationDate]", PlannedExaminationDate);

                                        string Subject =SubjectTextBox;

                                        if (!string.IsNullOrEmpty(CompanyEmail))

                                        {

                                            // Sending and logging are started on the thread pool
                                            // and not awaited, so a success result means the sends
                                            // were started. Each lambda captures this iteration's
                                            // locals, so every task gets its own recipient and
                                            // message.
                                            Task.Factory.StartNew(() => _sendAlertRecipient.SendExternalEmail(Id, CompanyEmail, FromMail, Subject, Message, "", "", "",
                                            APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName));

                                            Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs(CompanyEmail, Message, Subject, "Custom", 28, OrgId, UserId,

                                            0, 0));

                                            // MailSendArray collects the source ids of employees
                                            // who have an email, and ReEmpListWithEmailSend
                                            // collects the codes of those who don't. Both are
                                            // comma-terminated and together decide the result
                                            // below.
                                            MailSendArray = MailSendArray + UsrId.ToString() + ",";
                                            ReEmpEmailId = ReEmpEmailId + CompanyEmail + ",";
                                        }
                                        else
                                        {
                                            ReEmpListWithEmailSend = ReEmpListWithEmailSend + Code + ",";
                                        }
                                    }
                                }
                            }


                            // Key "1" needs at least one send and no employee without an email.
                            // Any employee without an email gives "-3" listing their codes, even
                            // if others were mailed. No sends and nobody missing, for example
                            // nothing checked or no configuration found, gives "-2".
                            if (!string.IsNullOrEmpty(MailSendArray) && string.IsNullOrEmpty(ReEmpListWithEmailSend))

                                resultsList.Add("1", "Email Send Successfully");
                            else if ((!string.IsNullOrEmpty(ReEmpEmailId) && !string.IsNullOrEmpty(ReEmpListWithEmailSend)) || !string.IsNullOrEmpty(ReEmpListWithEmailSend))
                            {

                                resultsList.Add("-3", "EmailId not exists for following employee " + ReEmpListWithEmailSend);
                                return resultsList;
                            }
                            else if (string.IsNullOrEmpty(MailSendArray))

                                resultsList.Add("-2", "Please Select Employee Checkbox");

                        }
                        else
                        {
                            // "-4" is returned when the list itself is empty, before any checkbox
                            // is looked at.
                            resultsList.Add("-4", "No Record in this round please select another");
                        }
                    }
                }
                // This is not an else branch, but SourceType cannot be both 1 and 2, so at most
                // one branch runs.
                if (SourceTypeCheckBoxValue == 1) //send sms flow
                {

                    // For SMS the message text is required, while the subject may be empty.
                    if (string.IsNullOrEmpty(MessageTextBox))

                    {
                        resultsList.Add("-1", "Please enter Message");
                        return resultsList;
                    }
                    else
                    {

                        if (periodicFreeze.PeriodicFreezeList.Count > 0)
                        {
                            foreach (var periodicFreeze1 in periodicFreeze.PeriodicFreezeList)
                            {
                                if (periodicFreeze1.IsChecked == true)
                                {
                                    //Looping External employees
                                    string MobileNo = "";
                                    string Code = "";
                                    string Name = "";
                                    string PlannedExaminationDate = "";
                                    string Subject="";
                                    string massages = "";
                                    long UsrId = periodicFreeze1.ParticipantSourceId;

                                    if (!string.IsNullOrEmpty(periodicFreeze1.MobileNo))
                                        MobileNo = periodicFreeze1.MobileNo;
                                    if (!string.IsNullOrEmpty(periodicFreeze1.ParticipantCode))
                                        Code = periodicFreeze1.ParticipantCode;
                                    if (!string.IsNullOrEmpty(periodicFreeze1.ParticipantName))
                                        Name = periodicFreeze1.ParticipantName;
                                    if (!string.IsNullOrEmpty(periodicFreeze1.AppointmentDate))
                                        PlannedExaminationDate = periodicFreeze1.AppointmentDate;

                                    massages = MessageTextBox;
                                    massages = massages.Replace("[Code]",Code);
                                    massages = massages.Replace("[Name]", Name);
                                    massages = massages.Replace("[PlannedExaminationDate]", PlannedExaminationDate);
                                    Subject = SubjectTextBox;
                                    // Each employee gets a separate one-row table with MobileNo,
                                    // MsgText and Subject columns, wrapped in its own DataSet for
                                    // SendSMS.
                                    DataTable dataTable = new DataTable();
                                    dataTable.Columns.Add("MobileNo", typeof(string));
                                    dataTable.Columns.Add("MsgText", typeof(string));
                                    dataTable.Columns.Add("Subject", typeof(string));
                                    dataTable.Rows.Add(MobileNo, massages, Subject);
                                    DataSet Ds = new DataSet();
                                    Ds.Tables.Add(dataTable);
                                    if (!string.IsNullOrEmpty(MobileNo))
                                    {
                                        // Started without awaiting, like the email sends. The
                                        // organisation and user are read from the session inside
                                        // the task, when it runs.
                                        Task.Factory.StartNew(() => _AlertNotification.SendSMS(Ds, "Custom",28, int.Parse(SecuritySession.UserProfile.OrgId.ToString()), SecuritySession.UserProfile.UserId));
                                        MailSendArray = MailSendArray + UsrId.ToString() + ",";
                                    }

                                    else
                                    {
                                        ReEmpListWithEmailSend = ReEmpListWithEmailSend + Code + ",";
                                    }
                                }
                            }
                            // Any employee without a mobile number gives "-3" first. Otherwise "2"
                            // needs at least one SMS started, and "-2" covers the case where
                            // nothing was checked.
                            if (!string.IsNullOrEmpty(ReEmpListWithEmailSend))
                            {

                                resultsList.Add("-3", "MobileNo not exists for following employee " + ReEmpListWithEmailSend);
                                return resultsList;
                            }
                            else if (!string.IsNullOrEmpty(MailSendArray))
                            {
                                resultsList.Add("2", "SMS Send Successfully");
                            }
                            else
                            {
                                resultsList.Add("-2", "Please Select Employee Checkbox");
                            }
                        }
                        else
                        {
                            resultsList.Add("-4", "No Record in this round please select another");
                        }
                    }
                }


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                resultsList.Add("-101", "Error on loading page");
            }
            return resultsList;
        }

        public async Task<Dictionary<string, string>> LoadMailtoDepartmentHeadClicked(PeriodicFreeze periodicFreeze)
        {
            // Returns the outcome of the last department-head email or an error entry. With
            // nothing checked, the dictionary stays empty.
            Dictionary<string, string> resultsList = new Dictionary<string, string>();
            try
            {
                string strXML = "";
                int SetUpId = 0;
                if (periodicFreeze.PeriodicFreezeList.Count > 0)
                {
                    foreach (var periodicFreeze1 in periodicFreeze.PeriodicFreezeList)
                    {
                        if (periodicFreeze1.IsChecked == true)
                        {
                            long partSrcId = periodicFreeze1.ParticipantSourceId;
                            // Builds a comma-terminated list of checked source ids, for example
                            // "10,11,", and keeps the SetupId of the last checked row.
                            strXML = strXML + partSrcId.ToString() + ",";
                            SetUpId = periodicFreeze1.SetupId;
                        }
                    }
                }
                if (strXML != "")
                {
                    // The procedure receives the id list, the setup id and the message. Its first
                    // table either lists department heads with EmailAdd, Sub and EmailTemplate
                    // columns or carries a Result column.
                    DataSet Ds = await examinationDB.PeriodicFreezeEmployeeDepartmentHeadList(strXML, SetUpId, periodicFreeze.Message);

                    // A first table with rows and no Result column means heads were found, and
                    // each row is mailed in turn.
                    if (Ds != null && Ds.Tables.Count > 0 && Ds.Tables[0] != null && Ds.Tables[0].Rows.Count > 0 && !Ds.Tables[0].Columns.Contains("Result"))
                    {
                        for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                        {

                            // resultsList is replaced on every row, so only the last row's outcome
                            // reaches the caller.
                            resultsList = new Dictionary<string, string>();
                            // The caller's subject is used when given; otherwise each row's Sub
                            // column is used. The row's EmailTemplate becomes the mail body.
                            if (!string.IsNullOrEmpty(periodicFreeze.Subject))
                            {
                                resultsList = await SendExternalEmail(Ds.Tables[0].Rows[i]["EmailAdd"].ToString(), periodicFreeze.Subject, Ds.Tables[0].Rows[i]["EmailTemplate"].ToString(),
                                                                      periodicFreeze.Message, periodicFreeze.FrequencyDays);
                            }
                            else
                            {
                                resultsList = await SendExternalEmail(Ds.Tables[0].Rows[i]["EmailAdd"].ToString(), Ds.Tables[0].Rows[i]["Sub"].ToString(), Ds.Tables[0].Rows[i]["EmailTemplate"].ToString(),
                                                       periodicFreeze.Message, periodicFreeze.FrequencyDays);
                            }
                        }
                    }
                    else
                    {
                        // Result "-101" maps to a missing department head, and any other Result
                        // value maps to "-102". If the procedure returned no rows, Rows[0] throws,
                        // and the catch returns the empty dictionary.
                        if(Ds.Tables[0].Rows[0]["Result"].ToString() == "-101")
                        {
                            resultsList.Add("-101", "Department Head is not mentioned.");
                        }
                        else
                        {
                            resultsList.Add("-102", "Some of the department heads do not have email. Please verify");
                        }
                        
                    }
                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return resultsList;
        }

        public async Task<DataSet> PMESchedulingEventDetailGet(int EventId,int StorelocationId)
        {
            DataSet ds = new DataSet();
            try
            {
                // Returns event details for the given event id and store location.
                // SendExternalEmail reads the Emailids column from the first row.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pPMESchedulingEventDetailGet]", CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, StorelocationId.ToString()),
                });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }


        /// <summary>
        /// Sends one HTML email through SendAlertRecipient. Returns "1" once the send is started,
        /// "-1" if starting it throws, and an empty dictionary when no mail configuration is found.
        /// </summary>
        public async Task<Dictionary<string, string>> SendExternalEmail(string ToEmail, string Subject, string MaiBody, string Message, string FrequencyDays)
        {
            Dictionary<string, string> resultsList = new Dictionary<string, string>();
            // Details of event 28 for the session user's store location supply the extra
            // recipients appended below.
            DataSet ds1 = await PMESchedulingEventDetailGet(28, SecuritySession.UserProfile.StoreLocationId);
            LordeFen.Core.Common.Common common = new LordeFen.Core.Common.Common(this.strConnectionString, null);
            int Id = 0;
            int mailTypeId = 0;
            int OrgId = SecuritySession.UserProfile.OrgId;
            long UserId = SecuritySession.UserProfile.UserId;
            DataSet ds = new DataSet();
            IDictionary<string, int> VendorType = null;
            // Same provider-to-configuration lookup as the employee email branch in
            // LoadMailtoEmployeeClicked.
            string Provider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString();
            if (Provider != null)
            {
                VendorType = common.CheckMailConfiguration(Provider);
                mailTypeId = int.Parse(VendorType["MailTypeId"].ToString());
                Id = int.Parse(VendorType["Id"].ToString());
                ds = await common.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), mailTypeId, Id);
            }
            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
            {
                int SMTPPort = int.Parse(ds.Tables[0].Rows[0]["SMTPPort"].ToString());
                string FromMail = ds.Tables[0].Rows[0]["FromMail"].ToString();
                string SendPassword = ds.Tables[0].Rows[0]["SendPassword"].ToString();
                string SendUserName = ds.Tables[0].Rows[0]["SendUserName"].ToString();                    
                string SMTPServer = ds.Tables[0].Rows[0]["SMTPServer"].ToString();
                string APIKey = ds.Tables[0].Rows[0]["APIKey"].ToString();
                string SecretKey = ds.Tables[0].Rows[0]["SecretKey"].ToString();
                bool IsEnable = bool.Parse(ds.Tables[0].Rows[0]["EnableSSL"].ToString());

                // Example: ToEmail A with Emailids "B,C" gives the recipient string "A,B,C".
                string concatEmail=ToEmail;

                if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0 && 
                     !string.IsNullOrEmpty(ds1.Tables[0].Rows[0]["Emailids"].ToString()))
                {
                    // The extra recipients are added to concatEmail, which the send call below
                    // uses as the recipient list.
                    concatEmail = concatEmail + "," + ds1.Tables[0].Rows[0]["Emailids"].ToString();
                }
                // The send call takes its subject from MailObj, while the recipient string and
                // body are passed to it directly.
                System.Net.Mail.MailMessage MailObj = new System.Net.Mail.MailMessage(FromMail, concatEmail);

                string mailbody = MaiBody;

                if (!string.IsNullOrEmpty(Subject))
                {
                    MailObj.Subject = Subject;
                }
                else
                {
                    // The default subject is built on MailObj, whose subject the send call uses.
                    MailObj.Subject = " EXAMINATION DUE LIST";

                    // Example: FrequencyDays "30" gives the subject " EXAMINATION DUE LIST FOR 30
                    // Days", leading space included.
                    if (!string.IsNullOrEmpty(FrequencyDays))
                    {
                        MailObj.Subject = MailObj.Subject + " FOR " + FrequencyDays + " Days";
                    }
                }
                MailObj.Body = mailbody;
                MailObj.BodyEncoding = System.Text.Encoding.UTF8;
                MailObj.IsBodyHtml = true;
                try
                {
                    // The subject is copied to a local before the task starts, so the task uses
                    // the value set above.
                    string mailSubject = MailObj.Subject;
                    Task.Factory.StartNew(() => _sendAlertRecipient.SendExternalEmail(Id, concatEmail, FromMail, mailSubject, mailbody, "", "", "",
                                              APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName));
                    // The "1" entry is added as soon as the task starts. Failures inside the send
                    // happen on the task and do not reach this catch.
                    resultsList.Add("1", "Email Successfully Sent");
                }
                catch (Exception e)
                {
                    resultsList.Add("-1", "Sent Email Failed");
                    Log.Error(e, e.Message);
                }
                // The log records ToEmail, the template body and the Subject argument as passed
                // in, so the extra recipients and the default subject do not appear in the log
                // entry.
                Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs(ToEmail, MaiBody, Subject, "Custom", 28, OrgId, UserId, 0, 0));
            }
            return resultsList;
        }
        /// <summary>
        /// Returns pRefereceCheck's result sets. DeleteAllButtonClicked treats a non-empty first
        /// table as records that block deletion and reads a Code column from each row. On an error,
        /// this method returns a DataSet with no tables.
        /// </summary>
        public async Task<DataSet> CheckReference(string strXML)
        {
            DataSet ds = new DataSet();
            string commandText = "[sSupport].[pRefereceCheck]";
            try
            {

                // @rstrXML is declared as NVarChar sized to the XML. The XML holds one Data element
                // per checked employee.
                ds = await clConnObj.getDataSetAsync(commandText, CommandType.StoredProcedure,
                new SqlParameter[] {
                      clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, strXML.Length, strXML.ToString())  });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }

        public async Task<Dictionary<string, List<Examination>>> LoadSearchListLog(Examination examination)
        {
            // Like LoadSearchList, but key "1" comes from the log list in ExaminationDB, while key
            // "2" holds the same analytics counts.
            Dictionary<string, List<Core.Business.ClinicalInformationBE.Examination>> resultsList = new Dictionary<string, List<Core.Business.ClinicalInformationBE.Examination>>();
            try
            {


                List<Core.Business.ClinicalInformationBE.Examination> examinationList = new List<Core.Business.ClinicalInformationBE.Examination>();
                examinationList = await examinationDB.GetPeriodicExaminationFreezeAllDataListLog(examination);
                resultsList.Add("1", examinationList);

                examinationList = new List<Core.Business.ClinicalInformationBE.Examination>();
                examinationList = await examinationDB.GetPeriodicFreezeAnalyticsCountGet(examination);
                resultsList.Add("2", examinationList);


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return resultsList;
        }

    }
}
