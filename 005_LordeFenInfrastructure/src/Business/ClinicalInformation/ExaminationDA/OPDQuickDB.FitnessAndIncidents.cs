/*
 * Data access for the OPD quick-examination screen, covering dependents, fitness certificates,
 * incident logs, saving a whole examination, fitness and incident e-mail alerts, and the lookup
 * lists behind its dropdowns and searches. Nearly every method wraps one stored procedure called
 * through clConnObj, with every parameter value passed as a string. Organisation, user and
 * location come from SecuritySession.UserProfile rather than from arguments, so the methods rely
 * on a populated session. rMail and FitnessAlert share one pattern: read a multi-table result,
 * load mail settings through Common, start the e-mail, e-mail log and mobile notification as
 * background tasks, then stamp the examination on sAlert.tAssociateRecipient. Most methods log
 * failures with Serilog and rethrow them.
 */
using System;
using System.Data;
using System.Net.Mail;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Collections;
using System.Collections.Generic;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Component.Alert;
using Newtonsoft.Json;
using LordeFen.Infrastructure.Helper;
using Serilog;
using Microsoft.AspNetCore.Http;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        /// <summary>
        /// Inserts an active dependent for an employee and returns whatever result sets the
        /// procedure produces. The organisation and the creating user come from the session, not
        /// from the arguments.
        /// </summary>
        public async Task<DataSet> AddDependent(long EmpId, string Code, int RelationId, string Name, int BloodGroup, string DateOfBirth, int Age, int Gender)
        {
            DataSet Empds = new DataSet();
            try
            {
                // An empty or null DateOfBirth is stored as the sentinel 1 January 1900. Because
                // day and month are both 01, "01/01/1900" gives the same date under day-first and
                // month-first cultures. A non-empty string that Convert.ToDateTime cannot parse
                // throws FormatException, which is logged and rethrown.
                DateTime DOB = DateTime.MinValue;

                if (!string.IsNullOrEmpty(DateOfBirth)) { DOB = Convert.ToDateTime(DateOfBirth); }
                else { DOB = Convert.ToDateTime("01/01/1900"); }

                // The date is passed back through Common.ConvertDateToString, so the string the
                // procedure receives follows that helper's format, not the caller's input format.
                Empds = await clConnObj.getDataSetAsync("[sHrm].[pAddnewDependent]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmpId.ToString()),
                    clConnObj.GetSqlParam("@rRelationshipId", SqlDbType.SmallInt, RelationId.ToString()),
                    clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, 200, Name),
                    clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.DateTime, Common.ConvertDateToString(DOB)),
                    clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.SmallInt, BloodGroup.ToString()),
                    clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, true.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, Gender.ToString())
                );
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return Empds;
        }

        /// <summary>
        /// Asks pCheckDate for an integer verdict on a date for an employee. The result comes from
        /// Convert.ToInt32 over the scalar, so a null scalar gives 0.
        /// </summary>
        public async Task<int> CheckDate(long empId, string dateOfBirth)
        {
            int Empds = 0;
            try
            {
                // The date is sent as VarChar, so the database does the parsing. A null
                // dateOfBirth throws NullReferenceException at ToString before any database call
                // is made.
                Empds = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckDate]", System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmpId", SqlDbType.BigInt, empId.ToString()),
                clConnObj.GetSqlParam("@rDate", SqlDbType.VarChar, dateOfBirth.ToString())
                ));
            }
            catch (Exception e) { Log.Error(e, e.Message); Empds = 0; throw; }
            return Empds;
        }

        public async Task<int> SaveFitness(long examinationId, long incidentLogId)
        {
            int Empds = 0;
            try
            {
                await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pSaveFitnessCertificate]", System.Data.CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()),
                 clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, incidentLogId.ToString())
                );
                Empds = 1;
            }
            catch (Exception e) { Log.Error(e, e.Message); Empds = 0; throw; }
            return Empds;
        }

        public async Task<DataSet> GetEmployeeCompanyId(long examinationId, int orgId)
        {
            DataSet Empds = new DataSet();
            try
            {
                Empds = await clConnObj.getDataSetAsync("sExamination.pGetEmployeeCompanyId", CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                 clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, examinationId.ToString())
                );

            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return Empds;
        }
        /// <summary>
        /// Updates an incident's fitness date and fit or unfit status. It does this only when
        /// fitness tracking is on and AccidentId is positive. For example, AccidentId 0 or
        /// IsTrackForFitness false makes the whole call a no-op.
        /// </summary>
        private async Task SaveIncidentN(bool IsTrackForFitness, long AccidentId, string hdnFitnessDate,
                                        int drpFitUnFit, bool IsCustomLog = false)
        {
            try
            {
                if (IsTrackForFitness && AccidentId > 0)
                {
                    // hdnFitnessDate is passed as text, up to 200 characters, so its format must
                    // be one the procedure accepts.
                    await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateIncidentDatas]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AccidentId.ToString()),
                     clConnObj.GetSqlParam("@rDate", SqlDbType.VarChar, 200, hdnFitnessDate),
                     clConnObj.GetSqlParam("@rFitStatus", SqlDbType.Int, drpFitUnFit.ToString()),
                     clConnObj.GetSqlParam("@rIsCustomLog", SqlDbType.Bit, IsCustomLog.ToString())
                    );
                }
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
        }

        /// <summary>
        /// Sends the incident-log alert built from a caller-supplied DataSet. The set must hold at
        /// least five tables: 0 gives IsAutoSend and EventId, 1 gives EmailIds, 2 gives the Result
        /// body, 3 gives the mobile-notification recipients and 4 gives MailSubject. It returns the
        /// key "IncidentLogAdd_Result" with the update's row count, or 0 when nothing is sent.
        /// </summary>
        public async Task<Tuple<string, object>> rMail(DataSet ds, long ExaminationId)
        {
            DataSet dsMobileNotification;
            DataTable dtfromemail, dtautosendSUbject;
            int Id;
            string body;
            string bodyforNotification;
            short EventIdforMobNotification;
            // Reads the configured mail provider once, up front. It is later turned into a mail
            // type id and configuration id by CheckMailConfiguration.
            string mailProvider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString();
            Common _Commonobj = new Common(strConnectionString, null);
            int Result = 0;
            int OrgId = SecuritySession.UserProfile.OrgId;
            long UserId = SecuritySession.UserProfile.UserId;
            try
            {
                dsMobileNotification = new DataSet();
                // Indexing ds.Tables[0] to [4] throws IndexOutOfRangeException if fewer tables
                // arrive. That exception is caught, logged and rethrown.
                DataTable dtautosend = ds.Tables[0];
                dtfromemail = ds.Tables[1];
                DataTable dtbody = ds.Tables[2];
                dtautosendSUbject = ds.Tables[4];
                // Sending needs three things: a row in each of the first three tables, IsAutoSend
                // rendering as exactly "True" (a bit column's ToString), and a non-empty EmailIds.
                // Otherwise the method falls through and returns Result 0.
                if (dtautosend != null && dtfromemail != null && dtbody != null && dtautosend.Rows.Count > 0 && dtfromemail.Rows.Count > 0 && dtbody.Rows.Count > 0 && dtautosend.Rows[0]["IsAutoSend"].ToString() == "True" && dtfromemail.Rows[0]["EmailIds"].ToString() != "")
                {
                    body = body = dtbody.Rows[0]["Result"].ToString();
                    body = dtbody.Rows[0]["Result"].ToString();
                    bodyforNotification = dtbody.Rows[0]["Result"].ToString();
                    EventIdforMobNotification = Convert.ToInt16(dtautosend.Rows[0]["EventId"]);
                    Id = 0;
                    int MailType = 0;
                    var dsmail = new System.Data.DataSet();
                    // When mailProvider is null, dsmail stays an empty DataSet, and the next check
                    // decides whether anything is sent.
                    if (mailProvider != null)
                    {
                        IDictionary<string, int> Ids = _Commonobj.CheckMailConfiguration(mailProvider);

                        MailType = int.Parse(Ids["MailTypeId"].ToString());
                        Id = int.Parse(Ids["Id"].ToString());
                        dsmail = await _Commonobj.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), MailType, Id);
                    }

                    // Everything from here on runs only when Common.CheckDsIsNull accepts dsmail.
                    // The SMTP and API settings are then read from its first row, and SMTPPort and
                    // EnableSSL must parse as int and bool.
                    if (Common.CheckDsIsNull(dsmail))
                    {
                        int SMTPPort = int.Parse(dsmail.Tables[0].Rows[0]["SMTPPort"].ToString());
                        string FromMail = dsmail.Tables[0].Rows[0]["FromMail"].ToString();
                        string SendPassword = dsmail.Tables[0].Rows[0]["SendPassword"].ToString();
                        string SendUserName = dsmail.Tables[0].Rows[0]["SendUserName"].ToString();
                        string SMTPServer = dsmail.Tables[0].Rows[0]["SMTPServer"].ToString();

                        string APIKey = dsmail.Tables[0].Rows[0]["APIKey"].ToString();
                        string SecretKey = dsmail.Tables[0].Rows[0]["SecretKey"].ToString();
                        bool IsEnable = bool.Parse(dsmail.Tables[0].Rows[0]["EnableSSL"].ToString());
                        // Started with Task.Factory.StartNew and discarded, so the request does
                        // not wait for the send. Exceptions inside it do not reach this method's
                        // catch block.
                        _ = Task.Factory.StartNew(() => _sendAlertRecipient.SendExternalEmail(Id, dtfromemail.Rows[0]["EmailIds"].ToString(), FromMail, dtautosendSUbject.Rows[0]["MailSubject"].ToString(), body, "", "", "", APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName));
                        // The e-mail log is written as an OutsourceLab event with the trimmed
                        // recipients and body. The StartNew result wraps an inner Task<DataSet>
                        // that is never awaited.
                        _ = Task.Factory.StartNew<Task<DataSet>>(() => _sendAlertRecipient.CreateEmailLogs(dtfromemail.Rows[0]["EmailIds"].ToString().Trim(), body.ToString().Trim(), dtautosendSUbject.Rows[0]["MailSubject"].ToString(), "Transaction", (short)EmailEventType.OutsourceLab, OrgId, UserId, 0, 0));
                        // Table 3 is copied because a DataTable already owned by ds cannot be
                        // added to a second DataSet; ADO.NET throws ArgumentException for that.
                        dsMobileNotification.Tables.Add(ds.Tables[3].Copy());
                        _ = Task.Factory.StartNew(() => SendDetails(dsMobileNotification, bodyforNotification, EventIdforMobNotification, OrgId, UserId));

                        // Tags the store location's OutsourceLab recipients with this examination.
                        // The parameters are bound by name, so the values are not spliced into the
                        // SQL text.
                        string qry = "update sAlert.tAssociateRecipient set ExaminationId=@rid where Eventid=@rEventId and StoreLocationId=@rStorelocationid";
                        var rValue = await clConnObj.ExecuteDMLSQLAsync(qry, CommandType.Text,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, ((short)EmailEventType.OutsourceLab).ToString()),
                        clConnObj.GetSqlParam("@rStorelocationid", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                        );

                        // The affected row count becomes the result. When no recipient row matches
                        // the event and store location, it is 0.
                        Result = rValue;

                    }
                }

            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return new System.Tuple<string, object>("IncidentLogAdd_Result", Result);
        }


        /// <summary>
        /// Loads fitness-alert details for an examination and, when auto-send is enabled, e-mails
        /// and notifies the recipients as a FitnessAlert event. It then tags the recipients with
        /// the examination. Tables 0 to 3 are used as in rMail, except that the subject and a mail
        /// template come from table 0.
        /// </summary>
        private async Task<Tuple<string, object>> FitnessAlert(long ExaminationId)
        {
            Common _Commonobj = new Common(strConnectionString, null);
            DataSet dsMobileNotification = new DataSet();
            DataTable dtfromemail, dtautosend;
            DataSet ds = new DataSet();
            System.Tuple<string, object> tpl = null;
            int Id;
            string body;
            string bodyforNotification;
            short EventIdforMobNotification;
            int OrgId = SecuritySession.UserProfile.OrgId;
            long UserId = SecuritySession.UserProfile.UserId;

            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pFitnessAlertEmployeeDetail]", CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString())
                );
                // Only the presence of at least one table is checked. Tables 1 to 3 are indexed
                // below and throw if fewer arrive.
                if (ds != null && ds.Tables.Count > 0)
                {
                    // The mail provider is read only once the procedure has returned data, unlike
                    // rMail, which reads it before any check.
                    string mailProvider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString();
                    dtautosend = ds.Tables[0];
                    dtfromemail = ds.Tables[1];
                    DataTable dtbody = ds.Tables[2];
                    if (dtautosend != null && dtfromemail != null && dtbody != null && dtautosend.Rows.Count > 0 && dtfromemail.Rows.Count > 0 && dtbody.Rows.Count > 0 && dtautosend.Rows[0]["IsAutoSend"].ToString() == "True" && dtfromemail.Rows[0]["EmailIds"].ToString() != "")
                    {
                        // The body is the template, a gap of three line breaks, then the result
                        // text. The mobile notification gets only the result text. For example,
                        // template "Dear X" and result "Fit" give "Dear X  <br/><br/><br/>Fit" for
                        // e-mail and "Fit" for the notification.
                        body = dtautosend.Rows[0]["Template"].ToString() + "  <br/><br/><br/>";
                        body += dtbody.Rows[0]["Result"].ToString();
                        bodyforNotification = dtbody.Rows[0]["Result"].ToString();
                        EventIdforMobNotification = Convert.ToInt16(dtautosend.Rows[0]["EventId"]);
                        Id = 0;
                        int MailType = 0;
                        var dsmail = new System.Data.DataSet();
                        IDictionary<string, int> Ids;
                        if (mailProvider != null)
                        {
                            Ids = _Commonobj.CheckMailConfiguration(mailProvider);
                            MailType = int.Parse(Ids["MailTypeId"].ToString());
                            Id = int.Parse(Ids["Id"].ToString());
                            dsmail = await _Commonobj.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), MailType, Id);
                        }

                        // The mail settings, background send, log, notification and recipient
                        // update follow the same steps as rMail, with the FitnessAlert event id in
                        // place of OutsourceLab.
                        if (Common.CheckDsIsNull(dsmail))
                        {
                            int SMTPPort = int.Parse(dsmail.Tables[0].Rows[0]["SMTPPort"].ToString());
                            string FromMail = dsmail.Tables[0].Rows[0]["FromMail"].ToString();
                            string SendPassword = dsmail.Tables[0].Rows[0]["SendPassword"].ToString();
                            string SendUserName = dsmail.Tables[0].Rows[0]["SendUserName"].ToString();
                            string SMTPServer = dsmail.Tables[0].Rows[0]["SMTPServer"].ToString();

                            string APIKey = dsmail.Tables[0].Rows[0]["APIKey"].ToString();
                            string SecretKey = dsmail.Tables[0].Rows[0]["SecretKey"].ToString();
                            bool IsEnable = bool.Parse(dsmail.Tables[0].Rows[0]["EnableSSL"].ToString());
                            _ = Task.Factory.StartNew(() => _sendAlertRecipient.SendExternalEmail(Id, dtfromemail.Rows[0]["EmailIds"].ToString(), FromMail, dtautosend.Rows[0]["MailSubject"].ToString(), body, "", "", "", APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName));
                            _ = Task.Factory.StartNew<Task<DataSet>>(() => _sendAlertRecipient.CreateEmailLogs(dtfromemail.Rows[0]["EmailIds"].ToString().Trim(), body.ToString().Trim(), dtautosend.Rows[0]["MailSubject"].ToString(), "Transaction", (short)EmailEventType.FitnessAlert, OrgId, UserId, 0, 0));
                            dsMobileNotification.Tables.Add(ds.Tables[3].Copy());
                            _ = Task.Factory.StartNew(() => SendDetails(dsMobileNotification, bodyforNotification, EventIdforMobNotification, OrgId, UserId));

                            string qry = "update sAlert.tAssociateRecipient set ExaminationId=@rid where Eventid=@rEventId and StoreLocationId=@rStorelocationid";
                            var rValue = await clConnObj.ExecuteDMLSQLAsync(qry, CommandType.Text,
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ExaminationId.ToString()),
                            clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, ((short)EmailEventType.FitnessAlert).ToString()),
                            clConnObj.GetSqlParam("@rStorelocationid", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                            );
                        }

                    }
                }
                // The returned tuple is keyed "FitnessAlert_Result", whether or not any mail was
                // queued.
                return new System.Tuple<string, object>("FitnessAlert_Result", tpl);
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }

        }

        /// <summary>
        /// Saves the full examination in one call to pSaveAllExaminationDatas and returns its
        /// scalar result as an object. Every section is passed as an unbounded VarChar; size -1
        /// maps to varchar(max) in SqlClient.
        /// </summary>
        public async Task<object> SaveOPDDetails(string Vitals, string Appointments, string Disese, string DiseaseDetails,
          string Prescription, string PrescriptionDetail, string Complaint, string Tests, string Referrals, string Others, string Habitstr, string Teststr, string GroupItemPrescription,
          bool IsonSugarMedication, bool IsonBPMedication, bool IsNewLSD, bool isDataEntryTemplateModal)
        {
            object Result;

            try
            {
                // Empty habit or test input is sent as an empty root element, so the procedure
                // always receives a well-formed document for those two sections.
                string habitstring = "<Habits></Habits>";
                string teststring = "<Tests></Tests>";
                // The client sends angle brackets as "#lt;" and "#gt;". For example,
                // "#lt;Habits#gt;#lt;/Habits#gt;" becomes "<Habits></Habits>" before saving. Only
                // these two inputs are decoded; the other sections go through unchanged.
                if (!string.IsNullOrEmpty(Habitstr)) { habitstring = Habitstr.Replace("#gt;", ">").Replace("#lt;", "<"); }
                if (!string.IsNullOrEmpty(Teststr)) { teststring = Teststr.Replace("#gt;", ">").Replace("#lt;", "<"); }
                Result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pSaveAllExaminationDatas]", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rVital", SqlDbType.VarChar, -1, Vitals),
                  clConnObj.GetSqlParam("@rAppointments", SqlDbType.VarChar, -1, Appointments),
                  clConnObj.GetSqlParam("@rDisese", SqlDbType.VarChar, -1, Disese),
                  clConnObj.GetSqlParam("@rDiseaseDetails", SqlDbType.VarChar, -1, DiseaseDetails),
                  clConnObj.GetSqlParam("@rPrescription", SqlDbType.VarChar, -1, Prescription),
                  clConnObj.GetSqlParam("@rPrescriptionDetail", SqlDbType.VarChar, -1, PrescriptionDetail),
                  clConnObj.GetSqlParam("@rComplaint", SqlDbType.VarChar, -1, Complaint),
                  clConnObj.GetSqlParam("@rTests", SqlDbType.VarChar, -1, Tests),
                  clConnObj.GetSqlParam("@rReferrals", SqlDbType.VarChar, -1, Referrals),
                  clConnObj.GetSqlParam("@rOthers", SqlDbType.VarChar, -1, Others),
                  clConnObj.GetSqlParam("@rHabits", SqlDbType.VarChar, -1, habitstring),
                  clConnObj.GetSqlParam("@rLSDTests", SqlDbType.VarChar, -1, teststring),
                  clConnObj.GetSqlParam("@rGroupItemPrescription", SqlDbType.VarChar, -1, GroupItemPrescription),
                   clConnObj.GetSqlParam("@rIsonSugarMedication", SqlDbType.Bit, IsonSugarMedication.ToString()),
                    clConnObj.GetSqlParam("@rIsonBPMedication", SqlDbType.Bit, IsonBPMedication.ToString()),
                    clConnObj.GetSqlParam("@rIsNewLSD", SqlDbType.Bit, IsNewLSD.ToString()),
                    clConnObj.GetSqlParam("@rIsDataEntryTemplateModal", SqlDbType.Bit, isDataEntryTemplateModal.ToString())
                  );


            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return Result;
        }
        /// <summary>
        /// Updates the employee's blood group only when the dropdown was enabled, and returns true
        /// in both cases. It has no try/catch, so a database error propagates without being logged
        /// here.
        /// </summary>
        public async Task<bool> GeneralMethod(long EmployeeId, bool IsBloodGroupDrpEnabled, int BloodGroupId)
        {
            bool Validate = true;
            if (IsBloodGroupDrpEnabled)
            {
                await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateBloodGroup]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rBloodGroup", SqlDbType.Int, BloodGroupId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString())
                );
            }
            return Validate;
        }

        /// <summary>
        /// Loads past-history data for an examination from the keys examinationid,
        /// ParticipantSourceTypeId, patientid, flg, round and targetgroup. A missing key throws
        /// KeyNotFoundException, and a non-numeric value throws FormatException; both are logged
        /// and rethrown.
        /// </summary>
        public async Task<DataSet> BindPastHistory(Dictionary<string, string> keyValuePairs)
        {
            DataSet Empds = new DataSet();
            try
            {
                long examinationId = Convert.ToInt64(keyValuePairs["examinationid"]);
                long ParticipantSourceTypeId = Convert.ToInt64(keyValuePairs["ParticipantSourceTypeId"]);
                long patientid = Convert.ToInt64(keyValuePairs["patientid"]);
                int ExaminationsFlagview = Convert.ToInt32(keyValuePairs["flg"]);
                int iround = Convert.ToInt32(keyValuePairs["round"]);
                int targetgroup = Convert.ToInt32(keyValuePairs["targetgroup"]);

                // The Disease object only gathers the query inputs. The source type is fixed to
                // Examination, and the two display flags come from user configuration through
                // Convert.ToBoolean.
                Disease objdisease = new Disease();
                objdisease.SourceId = examinationId;
                objdisease.ParticipantSourceId = patientid;
                objdisease.ParticipantSourceTypeId = ParticipantSourceTypeId;
                objdisease.OrgId = SecuritySession.UserProfile.OrgId;
                objdisease.SourceTypeId = (int)SourceType.Examination;
                objdisease.IsLastHabitDetailAuto = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsLastExistingDiseaseDetailAuto"));
                objdisease.IsRelationDisplay = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsRelationDisplay"));
                // @rFlag is always sent as "0", whatever the "flg" key holds.
                Empds = await clConnObj.getDataSetAsync("[sExamination].[pPastHistoryGetExaminationAllNewNg_new]", System.Data.CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, objdisease.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, objdisease.SourceTypeId.ToString()),
                  clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", SqlDbType.Bit, objdisease.IsLastHabitDetailAuto.ToString()),
                  clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, objdisease.ParticipantSourceTypeId.ToString()),
                  clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, objdisease.ParticipantSourceId.ToString()),
                  clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, "0"),
                  clConnObj.GetSqlParam("@rIsRelationDisplay", SqlDbType.Bit, objdisease.IsRelationDisplay.ToString())
                  );
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return Empds;
        }

        /// <summary>
        /// Returns the incident types for the dropdown. The filter is the session's OrgId.
        /// </summary>
        public async Task<DataSet> BindIncidentTypeDropDown(int orgId)
        {
            DataSet Empds = new DataSet();
            try
            {
                Empds = await clConnObj.getDataSetAsync("[sExamination].[pIncidentTypeDropDownGetNg_new]", System.Data.CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId.ToString()))
                );
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return Empds;
        }

        /// <summary>
        /// Get data on DiseasePrescription
        /// </summary>
        /// <returns></returns>
        private async Task<List<Tuple<string, object>>> GetDiseasePrescriptionDetaile(int diseaseId)
        {
            List<Tuple<string, object>> data = new List<Tuple<string, object>>();
            try
            {
                // int.Parse requires the scalar to be a numeric string. A null or non-numeric
                // value throws, and the exception is logged and rethrown.
                int isSelectable = int.Parse(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetIsSelectableByDisease]", System.Data.CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, 4, diseaseId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, 8, SecuritySession.UserProfile.UserSourceId.ToString())
                    ));
                data.Add(new Tuple<string, object>("IsSelectable", isSelectable));
                List<Prescription> result = await _ExaminationCommonDB.GetDiseasePrescriptionList(diseaseId, SessionHelper.SecuritySession.UserProfile.LocationId, SessionHelper.SecuritySession.UserProfile.UserSourceId);
                data.Add(new Tuple<string, object>("DiseasePrescriptionList", result));
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return data;
        }

        /// <summary>
        /// Runs one page of the incident search. It reads pindex, empcode, incidenttyp, firstname,
        /// lastname, fromdate, todate, IsWithoutIncident and FitnessStatus from the dictionary, and
        /// each key must be present.
        /// </summary>
        public async Task<DataSet> SearchIncidentsListGet(Dictionary<string, string> keyValuePairs)
        {
            DataSet Empds = new DataSet();
            try
            {
                int indexid = Convert.ToInt32(keyValuePairs["pindex"]);
                string empcode = keyValuePairs["empcode"];
                int incidentdrp = Convert.ToInt32(keyValuePairs["incidenttyp"]);
                string hdnFN = keyValuePairs["firstname"];
                string hdnLN = keyValuePairs["lastname"];
                string hdnFD = keyValuePairs["fromdate"];
                string hdnTD = keyValuePairs["todate"];
                bool IsWithoutIncident = Convert.ToBoolean(keyValuePairs["IsWithoutIncident"]);
                int FitStatus = Convert.ToInt32(keyValuePairs["FitnessStatus"]);
                // The employee store-location filter is 0 unless
                // Hrm.IsFilterEmployeeSubLocationWise is true. For example, with the flag on and
                // session StoreLocationId 12, both location parameters carry 12; with it off, the
                // second carries 0.
                int  userEmpStoreLocationId= 0;
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise"))) 
                    userEmpStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // The dates are passed as raw strings, up to 200 characters, so the procedure
                // interprets their format.
                Empds = await clConnObj.getDataSetAsync("[sExamination].[pSearchIncidentsListGetNg_new]", System.Data.CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, 200, empcode),
                                                        clConnObj.GetSqlParam("@rIncidentType", SqlDbType.Int, 4, incidentdrp.ToString()),
                                                        clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, 200, hdnFN),
                                                        clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, 200, hdnLN),
                                                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, 200, hdnFD),
                                                        clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, 200, hdnTD),
                                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, 4, userEmpStoreLocationId.ToString()),
                                                        clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, 4, indexid.ToString()),
                                                        clConnObj.GetSqlParam("@rIsWithoutIncident", SqlDbType.Bit, 4, IsWithoutIncident.ToString()),
                                                        clConnObj.GetSqlParam("@rFitnessStatus", SqlDbType.Int, 4, FitStatus.ToString()));
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return Empds;
        }

        /// <summary>
        /// Returns pGetOPDLastDate's scalar for the session organisation as a string.
        /// </summary>
        public async Task<string> AddPrescriptionClicked()
        {
            string result = string.Empty;
            try
            {
                result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetOPDLastDate]", System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return result;
        }

        /// <summary>
        /// Lists the dependents recorded for one employee.
        /// </summary>
        public async Task<DataSet> BindDependents(long EmpId)
        {
            DataSet Empds = new DataSet();
            try
            {
                Empds = await clConnObj.getDataSetAsync("[sHrm].[pGetDependetsNg_new]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, 8, EmpId.ToString()));
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return Empds;
        }

        /// <summary>
        /// Unlike the other lookups, this one logs a failure and does not rethrow it. The caller
        /// then receives the empty DataSet created before the call.
        /// </summary>
        public async Task<DataSet> BindDropDownsDependent()
        {
            DataSet ds = new DataSet();
            string query = "[sHrm].[pGetDropdownsForDependentNg_new]";
            try
            {
                ds = await clConnObj.getDataSetAsync(query, System.Data.CommandType.StoredProcedure);
            }
            catch (Exception e) { Log.Error(e, e.Message); }
            return ds;
        }

        /// <summary>
        /// Lists visiting doctors for the session's store location.
        /// </summary>
        public async Task<DataSet> BindDoctorDropdownVisit()
        {
            DataSet Empds = new DataSet();
            try
            {
                Empds = await clConnObj.getDataSetAsync("[sExamination].[pGetVisitingDoctorsNg_new]", System.Data.CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception e) { Log.Error(e, e.Message); throw; }
            return Empds;
        }

    }
}
