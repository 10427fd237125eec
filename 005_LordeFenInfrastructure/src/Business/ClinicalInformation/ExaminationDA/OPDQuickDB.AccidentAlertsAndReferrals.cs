/*
 * Data-access methods for outpatient examination screens, built on the shared clConnObj helper:
 * each builds a SqlParameter array and runs a stored procedure or a parameterized inline query,
 * returning a DataSet, a typed list or a scalar. Most methods catch exceptions, log them through
 * Serilog and return their empty starting value, so callers cannot tell a failure from an empty
 * result. The exceptions are AppointmentSelectStatus, AppointmentSelectLifeStyle,
 * AppointmentOtherName and BenifiterSearchItemSelect, which rethrow. SendAccidentAlert reads its
 * message templates through GetEventTemplateData, fills them in per recipient and starts email,
 * SMS and mobile sends as background tasks that it does not await. Organisation ids come either
 * from SecuritySession.UserProfile or from string dictionaries that callers must fill with the
 * expected keys.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Linq;
using Serilog;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Support.MyDashboardBE;
using System.Collections;
using System.Linq.Expressions;
using LordeFen.SessionHelper;
using System.Net.Http;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        #region NewChanges

        #region AppointmentSelectStatus
        public async Task<DataSet> AppointmentSelectStatus(OPDQuick oPDQuick)
        {
            DataSet ds = new DataSet();

            SqlParameter[] p = new SqlParameter[1];
            p[0] = clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, oPDQuick.Id.ToString());

            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetOPDExamination]", CommandType.StoredProcedure, p);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Logs and then rethrows, so callers of this method see the failure instead of an
                // empty DataSet.
                throw ex;
            }

            return ds;
        }
        #endregion

        #region AppointmentSelectLifeStyle
        /// <summary>
        /// Sends the same Id as the participant source id, together with ParticipantSourceTypeId,
        /// so one OPDQuick object drives both parameters of the lifestyle-disease lookup.
        /// </summary>
        public async Task<DataSet> AppointmentSelectLifeStyle(OPDQuick oPDQuick)
        {
            DataSet ds = new DataSet();

            SqlParameter[] p = new SqlParameter[2];
            p[0] = clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, oPDQuick.Id.ToString());
            p[1] = clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, oPDQuick.ParticipantSourceTypeId.ToString());

            try
            {
                ds = await clConnObj.getDataSetAsync("[sHrm].[pGetLifeStyleDiseasesOfEmployee]", CommandType.StoredProcedure, p);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The bare throw passes the caught exception on to the caller after logging.
                throw;
            }

            return ds;
        }
        #endregion

        #region AppointmentOtherName
        /// <summary>
        /// Uses the OPDQuick Id as an appointment id for pGetAppointmentOtherName; failures are
        /// logged and rethrown.
        /// </summary>
        public async Task<DataSet> AppointmentOtherName(OPDQuick oPDQuick)
        {
            DataSet ds = new DataSet();

            SqlParameter[] p = new SqlParameter[1];
            p[0] = clConnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, oPDQuick.Id.ToString());

            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAppointmentOtherName]", CommandType.StoredProcedure, p);


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }

            return ds;
        }
        #endregion

        #region GetDiseaseList
        /// <summary>
        /// Copies every filter field of DiseaseObject into eleven parameters as text (booleans
        /// become "True" or "False") with the declared SqlDbType, then maps the procedure's rows
        /// onto DiseaseMaster objects.
        /// </summary>
        public async Task<List<DiseaseMaster>> GetDiseaseList(DiseaseMaster DiseaseObject)
        {
            List<DiseaseMaster> DiseaseList = new List<DiseaseMaster>();

            const string command = "sExamination.pDiseaseMasterGet";

            SqlParameter[] p = new SqlParameter[11];
            p[0] = clConnObj.GetSqlParam("@rId", SqlDbType.Int, DiseaseObject.Id.ToString());
            p[1] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiseaseObject.OrgId.ToString());
            // Code and Title are passed as they are, without conversion, unlike the numeric and
            // bit fields.
            p[2] = clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, DiseaseObject.Code);
            p[3] = clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, DiseaseObject.Title);
            // These two parameter names lack the "@r" prefix used by the others; names must match
            // the procedure's parameters exactly, so they cannot be renamed on this side alone.
            p[4] = clConnObj.GetSqlParam("@IsGenetic", SqlDbType.Bit, DiseaseObject.IsGenetic.ToString());
            p[5] = clConnObj.GetSqlParam("@IsForOPD", SqlDbType.Bit, DiseaseObject.IsForOPD.ToString());
            p[6] = clConnObj.GetSqlParam("@rIsCommonForExamination", SqlDbType.Bit, DiseaseObject.IsCommonForExamination.ToString());
            p[7] = clConnObj.GetSqlParam("@rIscomman", SqlDbType.Bit, DiseaseObject.IsCommon.ToString());
            p[8] = clConnObj.GetSqlParam("@rIsCarryForward", SqlDbType.Bit, DiseaseObject.IsCarryForward.ToString());
            p[9] = clConnObj.GetSqlParam("@rDiseaseSystemId", SqlDbType.Int, DiseaseObject.DiseaseSystemId.ToString());
            p[10] = clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, DiseaseObject.IsWildCardSearch.ToString());
            try
            {
                IEnumerable<DiseaseMaster> result = await clConnObj.ExecuteSQLAsync<DiseaseMaster>(command, CommandType.StoredProcedure, p);

                // Materializes the sequence into a List so the caller gets a concrete collection.
                DiseaseList = result.ToList();

            }
            catch (Exception e)
            {
                // The error is only logged; the empty list is returned, so a failed query looks
                // the same as a search with no matches.
                Log.Error(e, e.Message);
            }

            return DiseaseList;
        }
        #endregion

        #region GetOtherMasterSubGroups
        /// <summary>
        /// Runs an inline parameterized query that matches the given employee id against the
        /// OtherMasterId column, limited to rows that are not obsolete and belong to the signed-in
        /// user's organisation.
        /// </summary>
        public async Task<DataSet> OtherSubGroupMasterByEmpId(long EmployeeId)
        {
            DataSet ds = new DataSet();
            try
            {
                const string command = @"Select Id, Title from sHrm.tCsrBenefiterSubGroupMaster where OtherMasterId = @rEmployeeId and IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                SqlParameter[] p = new SqlParameter[3];
                p[0] = clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString());
                // The obsolete flag is fixed to false, so only active sub-groups are ever
                // returned.
                p[1] = clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false");
                // Reads OrgId from the current session profile; if that read fails, the exception
                // is caught below and an empty DataSet is returned.
                p[2] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString());

                ds = await clConnObj.getDataSetAsync(command, CommandType.Text, p);


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ds;
        }
        #endregion

        #region GetIncidentFlag
        /// <summary>
        /// Returns the lock flag scalar from pGetIncidentLogLockFlag as text, or the empty string
        /// when anything fails.
        /// </summary>
        public async Task<string> GetIncidentFlag(long IncidentId)
        {
            string Result = "";

            SqlParameter[] i = new SqlParameter[1];
            i[0] = clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, IncidentId.ToString());

            try
            {
                object dsResult = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetIncidentLogLockFlag]", CommandType.StoredProcedure, i);
                // A null scalar would throw here on ToString; that case is caught below like any
                // other failure, and "" is returned.
                Result = dsResult.ToString();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return Result;
        }
        #endregion

        #region GetAzureAccidentPhotos
        public async Task<DataSet> GetAzureAccidentPhotos(long AccidentId)
        {
            DataSet ds = new DataSet();
            SqlParameter[] obj = new SqlParameter[1];

            // Uses the GetSqlParam overload that also takes a size, here 8, the byte width of a
            // BigInt.
            obj[0] = clConnObj.GetSqlParam("@rAccidentId", SqlDbType.BigInt, 8, AccidentId.ToString());


            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAzureAccidentPhotos]", CommandType.StoredProcedure, obj);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ds;
        }

        #endregion

        #region BenifiterSearchItemSelect
        /// <summary>
        /// Collects three lookups for one participant into a list of named tuples, calling
        /// OPDHeight, GetAlertRemark and GetEmployeePrescriptionDetail in turn; consumers find each
        /// result by its string key.
        /// </summary>
        public async Task<List<Tuple<string, object>>> BenifiterSearchItemSelect(Examination examination)
        {
            List<Tuple<string, object>> tuples = new List<Tuple<string, object>>();
            List<Allergies> AllergiesList = new List<Allergies>();
            try
            {
                string OPDHeightobj = await OPDHeight(examination.ParticipantSourceId);
                // Height is added only when a non-empty value came back, so consumers must allow
                // the "Height" entry to be missing.
                if (!string.IsNullOrEmpty(OPDHeightobj))
                {
                    tuples.Add(new Tuple<string, object>("Height", OPDHeightobj));
                }

                AllergiesList = await GetAlertRemark(examination);
                // The allergies entry is always added, even when the list is empty.
                tuples.Add(new Tuple<string, object>("AllergiesList", AllergiesList));

                // The fixed first argument 1009 is passed through unchanged together with the
                // participant source id.
                List<Tuple<string, object>> EmployeePrescriptionDetailList = await GetEmployeePrescriptionDetail(1009, examination.ParticipantSourceId);
                tuples.Add(new Tuple<string, object>("tupleGetEmployeePrescriptionDetail", EmployeePrescriptionDetailList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure in the three lookups is logged and rethrown, so no partial tuple
                // list is returned.
                throw;
            }

            return tuples;
        }
        #endregion

        #region GetIncidentLockFlagNN
        /// <summary>
        /// Reads pGetIncidentLogNN as an integer; IsCustomLog defaults to false and is sent as bit
        /// text.
        /// </summary>
        public async Task<int> GetIncidentFlagNN(long incidentId, bool IsCustomLog = false)
        {
            int result = 0;

            SqlParameter[] i = new SqlParameter[2];
            i[0] = clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, incidentId.ToString());
            i[1] = clConnObj.GetSqlParam("@rIsCustomLog", SqlDbType.Bit, IsCustomLog.ToString());

            try
            {
                object Value = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetIncidentLogNN]", CommandType.StoredProcedure, i);
                // Convert.ToInt32 turns a null scalar into 0, so "no value" and "failed" (logged
                // below) both give 0 to the caller.
                result = Convert.ToInt32(Value);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return result;
        }
        #endregion

        #region GetEventTemplateData
        /// <summary>
        /// Fetches the auto-send templates for one event in the user's organisation; only rows with
        /// Isautosend = 1 are returned.
        /// </summary>
        public async Task<DataSet> GetEventTemplateData(int EventId)
        {
            DataSet ds = new DataSet();
            try
            {
                // The column order matters: SendAccidentAlert reads the template from
                // ItemArray[1], which is the Template column in this SELECT.
                string Command = "select MailSubject,Template,AlertModeId from sAlert.tEventTemplate where OrgId=@rOrgId and EventId = @rEventId and Isautosend=1";

                SqlParameter[] p = new SqlParameter[2];
                p[0] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString());
                p[1] = clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId.ToString());

                ds = await clConnObj.getDataSetAsync(Command, CommandType.Text, p);


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ds;
        }
        #endregion

        #region SendAccidentAlert
        /// <summary>
        /// Builds accident alert texts from the stored templates and starts one send per recipient
        /// and channel; returns {"1": "Send Successfully"} once sends are started, {"-101": ...} on
        /// error, or an empty dictionary when nothing was sent.
        /// </summary>
        public async Task<Dictionary<string, string>> SendAccidentAlert(List<EntityMaster> entityMasterDataSet, string empCode, string employeeName)
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            // Default subject kept when no template rows are found.
            var SubjectTextBox = "Accident Alert";

            try
            {

                #region Getting Alert Text From DB and Making Email,SMS,Mobile Message Text Box
                bool IsSms = false;
                bool IsEmail = false;
                bool IsMobile = false;
                string messageEmail = "";
                string messageSMS = "";
                string messageMobile = "";

                // The event id of AccidentAlert selects which templates are loaded; each channel
                // below is enabled only if a row for its alert mode exists.
                DataSet ds = await GetEventTemplateData((int)EventList.AccidentAlert);

                // The subject comes from the first row, whatever its alert mode, and is shared by
                // all channels.
                if (Common.CheckDsIsNull(ds))
                {
                    SubjectTextBox = ds.Tables[0].Rows[0]["MailSubject"].ToString();

                    // DataTable.Select filters the rows in memory by alert mode; only the first
                    // matching row is used if several exist.
                    DataRow[] EmailTemplate = ds.Tables[0].Select("AlertModeId = '" + (int)AlertModeList.Email + "'");

                    if (EmailTemplate.Length != 0)
                    {
                        IsEmail = true;
                        // Fills the two placeholders in the trimmed template, e.g. "Injury to
                        // [EmployeeName] ([EmployeeCode])" with employeeName "A" and empCode "E12"
                        // becomes "Injury to A (E12)".
                        messageEmail = EmailTemplate[0].ItemArray[1].ToString().Trim().Replace("[EmployeeCode]", empCode).Replace("[EmployeeName]", employeeName);
                    }

                    DataRow[] SMSTemplate = ds.Tables[0].Select("AlertModeId = '" + (int)AlertModeList.SMS + "'");

                    if (SMSTemplate.Length != 0)
                    {
                        IsSms = true;
                        // Same substitution for the SMS template.
                        messageSMS = SMSTemplate[0].ItemArray[1].ToString().Trim().Replace("[EmployeeCode]", empCode).Replace("[EmployeeName]", employeeName);
                    }

                    DataRow[] MobileTemplate = ds.Tables[0].Select("AlertModeId = '" + (int)AlertModeList.Mobile + "'");

                    if (MobileTemplate.Length != 0)
                    {
                        IsMobile = true;
                        // Same substitution for the mobile notification template.
                        messageMobile = MobileTemplate[0].ItemArray[1].ToString().Trim().Replace("[EmployeeCode]", empCode).Replace("[EmployeeName]", employeeName);
                    }
                }
                #endregion

                // With no recipients, or with no template for any channel, nothing is sent and the
                // returned dictionary stays empty.
                if (entityMasterDataSet.Count > 0 && (IsEmail || IsSms || IsMobile))
                {
                    foreach (EntityMaster itm in entityMasterDataSet)
                    {
                        #region Send EmailText Box Data
                        // Email goes only to recipients with a company email, and only if an email
                        // template was found.
                        if ((!string.IsNullOrEmpty(itm.CompanyEmail)) && IsEmail)
                        {
                            //Containing Data of Datatable
                            DataTable dt = new DataTable();

                            //constructing Columns
                            dt.Columns.Add("MobileNo", typeof(string));
                            // The email payload table has four columns: MobileNo, EmailId, MsgText
                            // and Subject, with a single row per recipient.
                            dt.Columns.Add("EmailId", typeof(string));
                            dt.Columns.Add("MsgText", typeof(string));
                            dt.Columns.Add("Subject", typeof(string));

                            //inserting data rows
                            dt.Rows.Add(itm.MobileNumber, itm.CompanyEmail, messageEmail, SubjectTextBox);

                            //Row insertion into variables
                            DataSet dsNew = new DataSet();
                            // Each send gets its own DataSet, so the background task does not
                            // share a table with later loop iterations.
                            dsNew.Tables.Add(dt);

                            try
                            {
                                // The task is started and not awaited, so the method does not wait
                                // for delivery; exceptions from SendEmail, or from parsing
                                // appSettings:DefaultOrgId inside the lambda, surface in the task
                                // rather than in this catch.
                                Task.Factory.StartNew(() => AlertNotificationClient.SendEmail(dsNew, "Custom", (int)EventList.AccidentAlert, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1));
                            }
                            catch (Exception e)
                            {
                                Log.Error(e, e.Message);
                            }
                        }
                        #endregion

                        #region Send SmsText Box Data
                        // SMS goes only to recipients with a mobile number, using the same
                        // four-column layout with the SMS text as MsgText.
                        if ((!string.IsNullOrEmpty(itm.MobileNumber)) && IsSms)
                        {
                            //Containing Data of Datatable
                            DataTable dt = new DataTable();

                            //constructing Columns
                            dt.Columns.Add("MobileNo", typeof(string));
                            dt.Columns.Add("EmailId", typeof(string));
                            dt.Columns.Add("MsgText", typeof(string));
                            dt.Columns.Add("Subject", typeof(string));

                            //inserting data rows
                            dt.Rows.Add(itm.MobileNumber, itm.CompanyEmail, messageSMS, SubjectTextBox);

                            //Row insertion into variables
                            DataSet dsNew = new DataSet();
                            dsNew.Tables.Add(dt);

                            try
                            {
                                // Also started and not awaited, like the email send.
                                Task.Factory.StartNew(() => AlertNotificationClient.SendSMS(dsNew, "Custom", (int)EventList.AccidentAlert, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), 1));
                            }
                            catch (Exception e)
                            {
                                Log.Error(e, e.Message);
                            }
                        }
                        #endregion

                        #region Send Mobile Text Box Data
                        // Mobile notifications are queued for every recipient whenever a mobile
                        // template exists, without checking email or phone.
                        if (IsMobile)
                        {
                            //Containing Data of Datatable
                            DataTable dt = new DataTable();

                            //constructing Columns
                            dt.Columns.Add("MsgText", typeof(string));
                            dt.Columns.Add("Subject", typeof(string));
                            // This table uses a different layout: MsgText, Subject, OrgId,
                            // SourceId (the recipient's EmployeeId) and SourceTypeId (Employee).
                            dt.Columns.Add("OrgId", typeof(string));
                            dt.Columns.Add("SourceId", typeof(string));
                            dt.Columns.Add("SourceTypeId", typeof(string));

                            //inserting data rows
                            dt.Rows.Add(messageMobile, SubjectTextBox, int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value), itm.EmployeeId, (int)SourceTypeList.Employee);

                            //Row insertion into variables
                            DataSet dsNew = new DataSet();
                            // DefaultOrgId for this row is parsed outside the inner try, so a
                            // missing or invalid setting lands in the outer catch and yields the
                            // "-101" result.
                            dsNew.Tables.Add(dt);

                            try
                            {
                                // Started and not awaited; only the event id is passed besides the
                                // payload.
                                Task.Factory.StartNew(() => AlertNotificationClient.SendMobileNotification(dsNew, (int)EventList.AccidentAlert));
                            }
                            catch (Exception e)
                            {
                                Log.Error(e, e.Message);
                            }
                        }
                        #endregion
                    }

                    // Added after the loop, so it means the sends were started, not that any of
                    // them was delivered.
                    keyValuePairs.Add("1", "Send Successfully");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Because "1" is added only after the loop ends, this key cannot collide with it
                // in the same dictionary.
                keyValuePairs.Add("-101", "Error on loading page");
            }

            return keyValuePairs;
        }
        #endregion
     
        #region GetIsSendAlertAsync
        /// <summary>
        /// Checks whether the further action recorded on an examination's OPD row is flagged to
        /// send an alert.
        /// </summary>
        public async Task<bool> GetIsSendAlertAsync(long examinationId)
        {
            bool isSendAlert = false;
            try
            {
                // The LEFT JOIN with ISNULL gives 0 when the OPD row has no matching further
                // action, so that case reads as false.
                const string command = "SELECT ISNULL(FAM.IsSendAlert,0) as result FROM sExamination.tOPD OPD LEFT JOIN sSafety.tFurtherActionMaster FAM ON OPD.FurtherActionId = FAM.Id WHERE OPD.ExaminationId = @rExaminationId";

                SqlParameter[] p = new SqlParameter[1];
                p[0] = clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString());

                object dsResult = await clConnObj.ExecuteSQLScalarAsync(command, CommandType.Text, p);
                // If no OPD row exists, the scalar is null and Convert.ToBoolean returns false;
                // errors are logged below and also give false.
                isSendAlert = Convert.ToBoolean(dsResult);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return isSendAlert;
        }
        #endregion

        #region GetDateN
        /// <summary>
        /// Zero-pads the first two slash-separated parts of a short date text, e.g. "3/4/YYYY"
        /// becomes "03/04/YYYY"; text of length 10 or more, and the empty string, are returned
        /// unchanged.
        /// </summary>
        private string GetDateN(string dateValue)
        {
            if (dateValue != "")
            {
                int length = dateValue.Length;
                string dateFinalValue = "";

                if (length < 10)
                {
                    // Only the first three parts are used; text shorter than 10 characters with
                    // fewer than two slashes throws IndexOutOfRangeException here.
                    string[] val = dateValue.Split('/');

                    if (val[0].Length < 2)
                    {
                        dateFinalValue = "0" + val[0];
                    }
                    else
                    {
                        dateFinalValue = val[0];
                    }

                    if (val[1].Length < 2)
                    {
                        dateFinalValue = dateFinalValue + "/0" + val[1];
                    }
                    else
                    {
                        dateFinalValue = dateFinalValue + "/" + val[1];
                    }

                    dateFinalValue = dateFinalValue + "/" + val[2];
                }
                // dateFinalValue stays "" when the length was already 10 or more, so the original
                // text is kept.
                if (dateFinalValue != "")
                {
                    dateValue = dateFinalValue;
                }
            }
            return dateValue;
        }
        #endregion

        #region DashletDataBind
        /// <summary>
        /// Loads the dashlets of the clinical dashlet type through AyGetDashletlist; an empty list
        /// is returned on error.
        /// </summary>
        public async Task<List<MyDashboard.GetDashletlist>> DashletDataBind()
        {
            List<MyDashboard.GetDashletlist> dashletList = new List<MyDashboard.GetDashletlist>();
            try
            {
                dashletList = await AyGetDashletlist((int)DashletTypeMaster.ClinicalDashlet);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dashletList;
        }
        #endregion

        #region OnPostSaveDashlet
        /// <summary>
        /// Saves the user's dashlet layout: the XML text goes to pUserDashletUpdate with the
        /// session user id and the clinical dashlet type, and the procedure's scalar is returned as
        /// text.
        /// </summary>
        public async Task<string> OnPostSaveDashlet(string RoleDashletImportDetailXml)
        {
            string FinalResult = "";
            try
            {
                SqlParameter[] p = new SqlParameter[3];
                p[0] = clConnObj.GetSqlParam("@rRoleDashletImpXml", SqlDbType.NVarChar, RoleDashletImportDetailXml);
                p[1] = clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString());
                p[2] = clConnObj.GetSqlParam("@rDashletTypeMasterId", SqlDbType.Int, ((int)DashletTypeMaster.ClinicalDashlet).ToString());

                string command = "sSecurity.pUserDashletUpdate";

                string Result = await clConnObj.ExecuteSQLScalarAsync(command, CommandType.StoredProcedure, p);
                // On failure FinalResult stays "", which the caller receives in place of the
                // procedure's result.
                FinalResult = Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FinalResult;
        }
        #endregion

        #region BindPrescriptionDropDown
        /// <summary>
        /// Loads the prescription dropdown sources from a procedure that takes no parameters.
        /// </summary>
        public async Task<DataSet> BindPrescriptionDropDown()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pBindPrescriptionDropDown]", CommandType.StoredProcedure);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }
        #endregion

        /// <summary>
        /// Keys are read and converted before the try, so a missing "VitalsBulkString" or "OrgId"
        /// key, or an OrgId outside the Int16 range of -32768 to 32767, throws to the caller
        /// instead of being logged.
        /// </summary>
        public async Task<long> InsertMultipleVitalsBulk(Dictionary<string, string> keyValuePairs)
        {
            string VitalsBulkString = keyValuePairs["VitalsBulkString"];
            short OrgId = Convert.ToInt16(keyValuePairs["OrgId"]);
            long Result = 0;
            const string command = "[sExamination].[pInsertMultipleVitalsBulk]";
            try
            {
                SqlParameter[] p = new SqlParameter[3];
                // A null bulk string is sent as an empty string.
                p[0] = clConnObj.GetSqlParam("@rVitalsBulkString", SqlDbType.NVarChar, VitalsBulkString ?? "");
                // The creating user is taken from the session profile, not from the dictionary.
                p[1] = clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString());
                p[2] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString());

                object ds = await clConnObj.ExecuteSQLScalarAsync(command, CommandType.StoredProcedure, p);
                // Returns the procedure's scalar as a long; a null scalar gives 0, and so does any
                // logged failure.
                Result = Convert.ToInt64(ds);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return Result;

        }

        /// <summary>
        /// ExaminationId and OrgId are parsed before the try, so a missing key or bad number throws
        /// to the caller.
        /// </summary>
        public async Task<DataSet> GetDynamicMultipleVitalsList(Dictionary<string, string> keyValuePairs)
        {
            DataSet ds = new DataSet();

            long ExaminationId = Convert.ToInt64(keyValuePairs["ExaminationId"]);
            short OrgId = Convert.ToInt16(keyValuePairs["OrgId"]);

            try
            {
                SqlParameter[] p = new SqlParameter[2];

                // OrgId is parsed as a short but declared BigInt for the procedure.
                p[0] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, OrgId.ToString());
                p[1] = clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString());

                var command = "[sExamination].[pGetDynamicMultipleVitalsList]";

                ds = await clConnObj.getDataSetAsync(command, CommandType.StoredProcedure, p);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// Finds documents for a visit by employee code and file name, picking the document
        /// procedure according to UploadConfiguration.
        /// </summary>
        public async Task<List<MRODocumentSearchEmployee>> GetDocumentsForVisit(MRODocumentSearchEmployee mRODocumentSearchEmployee)
        {
            List<MRODocumentSearchEmployee> mRODocumentSearchEmployeeList = new List<MRODocumentSearchEmployee>();
            try
            {
                string employeeCode = mRODocumentSearchEmployee.Code;
                string employeeName = string.Empty;

                // An empty or null file name is sent as "".
                string docName = (!string.IsNullOrEmpty(mRODocumentSearchEmployee.FileName)) ? mRODocumentSearchEmployee.FileName.ToString() : "";

                int mainType = 0;
                // setupId is sent only when SetUpFlag is true; otherwise 0.
                int setupId = mRODocumentSearchEmployee.SetUpFlag == true ? mRODocumentSearchEmployee.SetupId : 0;
                // Any IsIncludeOPD value other than false gives 1.
                int includeOPD = mRODocumentSearchEmployee.IsIncludeOPD != false ? 1 : 0;

                var command = "";
                // null or "Local Drive" selects the local procedure, "Different Drive" the outside
                // one, and every other value the Azure one.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    command = "prc_getDocuments_Visit";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    command = "prc_getOutSideDocuments_Visit";
                }
                else
                {
                    command = "prc_getAzureDocuments_Visit";
                }

                SqlParameter[] p = new SqlParameter[8];
                p[0] = clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, mainType.ToString());
                p[1] = clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setupId.ToString());
                p[2] = clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, employeeCode);
                // The name filter is always sent as an empty string, and mainType is always 0.
                p[3] = clConnObj.GetSqlParam("@Name", SqlDbType.VarChar, 300, employeeName);
                p[4] = clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, mRODocumentSearchEmployee.OrgId.ToString());
                p[5] = clConnObj.GetSqlParam("@DocName", SqlDbType.VarChar, 300, docName);
                p[6] = clConnObj.GetSqlParam("@SourceTypeId", SqlDbType.Int, 4, mRODocumentSearchEmployee.SourceTypeId.ToString());
                p[7] = clConnObj.GetSqlParam("@IncludeOPD", SqlDbType.Bit, 4, includeOPD.ToString());

                IEnumerable<MRODocumentSearchEmployee> result = await clConnObj.ExecuteSQLAsync<MRODocumentSearchEmployee>(command, CommandType.StoredProcedure, p);

                // The cast works only if the returned sequence really is a List; otherwise the
                // InvalidCastException is logged and the empty list is returned.
                mRODocumentSearchEmployeeList = (List<MRODocumentSearchEmployee>)result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return mRODocumentSearchEmployeeList;

        }

        /// <summary>
        /// Reads four values from the dictionary before the try, so missing keys or unparsable
        /// numbers throw to the caller, then returns the doctors offered for referral.
        /// </summary>
        public async Task<DataSet> GetOPDReferToDoctorBasedOnDesignation(Dictionary<string, string> keyValuePairs)
        {
            DataSet ds = new DataSet();

            long designationId = Convert.ToInt64(keyValuePairs["DesignationId"]);
            short OrgId = Convert.ToInt16(keyValuePairs["OrgId"]);
            int EmployeeLocationId = Convert.ToInt32(keyValuePairs["EmployeeLocationId"]);
            long EmployeeId = Convert.ToInt64(keyValuePairs["EmployeeId"]);

            var command = "[sExamination].[pGetOPDReferToDoctorBasedOnDesignation]";

            try
            {
                SqlParameter[] p = new SqlParameter[4];
                p[0] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString());
                // designationId is parsed as a long but declared Int for the procedure.
                p[1] = clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, designationId.ToString());
                p[2] = clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, EmployeeLocationId.ToString());
                p[3] = clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString());

                ds = await clConnObj.getDataSetAsync(command, CommandType.StoredProcedure, p);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// Lists coaches for an organisation and store location; OrgId is sent as SmallInt,
        /// matching its Int16 parse.
        /// </summary>
        public async Task<DataSet> GetReferToCoachList(Dictionary<string, string> keyValuePairs)
        {
            DataSet ds = new DataSet();

            short OrgId = Convert.ToInt16(keyValuePairs["OrgId"]);
            int StoreLocationId = Convert.ToInt32(keyValuePairs["StoreLocationId"]);

            var command = "[sWellness].[pGetReferToCoachList]";

            try
            {
                SqlParameter[] p = new SqlParameter[2];
                p[0] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString());
                p[1] = clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString());

                ds = await clConnObj.getDataSetAsync(command, CommandType.StoredProcedure, p);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ds;
        }

        #region pGetRiskCategoryDetails
        /// <summary>
        /// Loads risk categories, passing the obsolete flag as "False" so only active rows are
        /// asked for.
        /// </summary>
        public async Task<DataSet> GetRiskCategoryDetails()
        {

            DataSet ds = new DataSet();
            const string command = "[sExamination].[pGetRiskCategoryDetails]";
            try
            {
                SqlParameter[] p = new SqlParameter[1];
                p[0] = clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString());

                ds = await clConnObj.getDataSetAsync(command, CommandType.StoredProcedure, p);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion

        #region DataEntryTemplateListOnOpd
        /// <summary>
        /// Loads the data-entry templates for an examination type; both keys are parsed as Int16
        /// before the try.
        /// </summary>
        public async Task<DataSet> DataEntryTemplateListOnOpd(Dictionary<string, string> keyValuePairs)
        {
            DataSet ds = new DataSet();
            short examinationTypeId = Convert.ToInt16(keyValuePairs["ExaminationTypeId"]);
            short OrgId = Convert.ToInt16(keyValuePairs["OrgId"]);

            const string command = "[sExamination].[pDataEntryTemplateListOnOpd]";

            try
            {
                SqlParameter[] p = new SqlParameter[2];
                p[0] = clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, examinationTypeId.ToString());
                p[1] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString());

                ds = await clConnObj.getDataSetAsync(command, CommandType.StoredProcedure, p);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ds;
        }
        #endregion

        #region PrescriptionTextProcess
        /// <summary>
        /// Posts all dictionary entries as form fields to the URL in appSettings:TextProcessUrl and
        /// wraps the reply in a CommonDataOut.
        /// </summary>
        public async Task<CommonDataOut> PrescriptionTextProcess(Dictionary<string, string> keyValuePairs)
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                string uri = configuration.GetSection("appSettings:TextProcessUrl").Value;
                var content = new FormUrlEncodedContent(keyValuePairs);
                HttpClient client = new HttpClient();
                using (var response = await client.PostAsync(uri, content))
                {
                    var Tocken = await response.Content.ReadAsStringAsync();
                    // The body is deserialized before the status is checked, so a non-JSON reply
                    // throws and ends in the catch with StatusCode -1.
                    PrescriptionTextProcessResult _PrescriptionTextProcessResult = Newtonsoft.Json.JsonConvert.DeserializeObject<PrescriptionTextProcessResult>(Tocken);
                    if (response.IsSuccessStatusCode)
                    {
                        CommonDataOutObj.StatusCode = 200;
                        CommonDataOutObj.StatusMessage = "Success";
                        // On success the result is serialized back to JSON and passed through
                        // Common.EncryptAPIData_unicode before being stored in Data.
                        CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_PrescriptionTextProcessResult));
                    }
                    else
                    {
                        // A non-success HTTP status gives StatusCode -1 and leaves Data unset.
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return CommonDataOutObj;
        }
        #endregion


        /// <summary>
        /// Sends the examination id, organisation, XML text and source type to
        /// pCreateGeneralTemplateExaminationN; it returns nothing.
        /// </summary>
        public async Task CreateGeneralTemplateExamination(long ExaminationId, int SourceTypeId, int OrgId, string str)
        {
            const string command = "[sExamination].[pCreateGeneralTemplateExaminationN]";
            try
            {
                SqlParameter[] p = new SqlParameter[4];
                p[0] = clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString());
                p[1] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString());
                p[2] = clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str);
                p[3] = clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString());

                // Called without await, so this async method contains no awaited step; errors are
                // logged below and not reported to the caller.
                clConnObj.ExecuteNonQuerySQL(command, p);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        #endregion
    }
}
