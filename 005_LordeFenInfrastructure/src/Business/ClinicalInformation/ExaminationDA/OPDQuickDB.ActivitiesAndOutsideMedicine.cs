/*
 * Runs the database reads and writes for outpatient examination work: activities, test results,
 * habits, outside medicines, visiting appointments, documents and body parts. Each public method
 * takes its arguments from a dictionary, an entity or plain parameters. It adds the organisation,
 * user or store location from SessionHelper's current user profile, then runs one stored procedure
 * or parameterised SQL text through the shared clConnObj helper and returns the DataSet or a
 * status. Most methods log through Serilog and rethrow, but the two body-part lookups return an
 * empty DataSet instead. SendMobileNotification checks a configuration switch, prefixes an
 * auto-send template to the message and hands one notification per circular entry to
 * NotificationService.SendNotificationFCM.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        #region private method

        /// <summary>
        /// Returns StatusId -1 with a message, without calling the notification service, in three
        /// cases: push notifications are switched off, CircularList is null or empty, or no
        /// auto-send template row matches. Otherwise it returns whatever SendNotificationFCM
        /// returns.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<LordeFen.Core.Business.CommunicationBE.Circular> CircularList, string MessageTitle, string Message, long CircularId, string NotificationTemplate, short EventId)
        {
            try
            {
                StatusInfo StatusInfoData = new StatusInfo();

                // All three conditions must hold. Because && short-circuits, a null CircularList
                // is never dereferenced, and Convert.ToBoolean turns a null setting into false.
                if (Convert.ToBoolean(Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification")) && CircularList != null && CircularList.Count > 0)
                {
                    // The template lookup is filtered by the session user's organisation, the
                    // given EventId, AlertModeId 3 and IsAutoSend true; only the first matching
                    // row is used if several match.
                    string strSql = "SELECT * FROM sAlert.tEventTemplate WHERE IsAutoSend = @rIsAutoSend AND OrgId =@rOrgId AND EventId = @rEventId AND AlertModeId = @rAlertModeId";
                    var ds = await clConnObj.getDataSetAsync(strSql, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsAutoSend", SqlDbType.Bit, true.ToString()),
                        clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId.ToString()),
                        clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.Int, 3.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));

                    // A missing template stops the send here, so a notification never goes out
                    // without its template text.
                    if (ds == null || ds.Tables[0] == null || ds.Tables[0].Rows.Count <= 0)
                    {
                        StatusInfoData.StatusId = -1;
                        StatusInfoData.StatusText = "Auto alert for Send Mobile Notification Not Found";
                        return StatusInfoData;
                    }
                    else if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                    {
                        // The template text and three HTML line breaks go in front of the caller's
                        // Message, e.g. template "Dear staff" and message "Meeting at 10" become
                        // "Dear staff  <br/><br/><br/>Meeting at 10".
                        var TemplateMsg = ds.Tables[0].Rows[0]["Template"].ToString() + "  <br/><br/><br/>";

                        Message = TemplateMsg + Message;
                    }

                    List<Core.Business.CommunicationBE.Notification> NotificationList = new List<Core.Business.CommunicationBE.Notification>();
                    // One empty NotificationDetail is shared by the whole batch and passed as-is
                    // to SendNotificationFCM.
                    Core.Business.CommunicationBE.NotificationDetail NotificationDetailData = new Core.Business.CommunicationBE.NotificationDetail();

                    // Builds one Notification per circular entry, keyed by that entry's SourceId
                    // and SourceTypeId. The sending user and organisation come from the session,
                    // not from the circular, and duplicate entries in CircularList produce
                    // duplicate notifications.
                    for (int i = 0; i < CircularList.Count; i++)
                    {
                        Core.Business.CommunicationBE.Notification NotificationData = new Core.Business.CommunicationBE.Notification();
                        NotificationData.SourceId = CircularList[i].SourceId;
                        NotificationData.SourceTypeId = CircularList[i].SourceTypeId;
                        NotificationData.UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                        NotificationData.UserSourceTypeId = (short)95;
                        NotificationData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                        NotificationList.Add(NotificationData);
                    }

                    // The service is built on each call from this class's strConnectionString,
                    // configuration and Options fields, which must be set before this method runs.
                    Business.Communication.CommunicationBL.NotificationService notificationService = new Infrastructure.Business.Communication.CommunicationBL.NotificationService(strConnectionString, configuration, Options);
                    // The last argument joins the organisation id and "00011" as text, then parses
                    // the result, e.g. OrgId 7 gives "700011" and then 700011. An OrgId above
                    // 21474 makes a number past int.MaxValue (2147483647), so int.Parse throws
                    // OverflowException, which is logged and rethrown.
                    StatusInfoData = await notificationService.SendNotificationFCM(EventId, 1L, MessageTitle, Message, NotificationList, NotificationDetailData, CircularId, NotificationTemplate, int.Parse(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "00011"));
                }
                else
                {
                    StatusInfoData.StatusId = -1;
                    StatusInfoData.StatusText = "Not Activate Push Notification for Mobile..!";
                    return StatusInfoData;
                }

                return StatusInfoData;
            }
            catch (Exception ex)
            {

                // Any failure, including the template query, the service call or the int.Parse
                // above, is logged in full with its stack trace and rethrown unchanged.
                Serilog.Log.Error(ex.ToString());
                throw;
            }

        }

        #endregion

        /// <summary>
        /// Expects the keys pageindex, mtyp, doctor, code, name, fdate and tdate. A missing key
        /// throws KeyNotFoundException, and a non-numeric pageindex, mtyp or doctor throws
        /// FormatException; both are logged and rethrown.
        /// </summary>
        public async Task<DataSet> SearchVisitingAppointments(Dictionary<string, string> keyValuePairs)
        {
            var ds = new DataSet();
            try
            {
                var pageindex = Convert.ToInt32(keyValuePairs["pageindex"]);
                var mtyp = Convert.ToInt32(keyValuePairs["mtyp"]);
                var doctor = Convert.ToInt64(keyValuePairs["doctor"]);
                var code = keyValuePairs["code"];

                // Every question mark in the code becomes a backslash before the search, e.g.
                // "AB?12" is sent as "AB\12". A null code throws NullReferenceException here.
                var bp = code.Replace(@"?", @"\");
                code = bp;
                var name = keyValuePairs["name"];
                // The dates stay strings and are sent as varchar(12) without parsing, so whether a
                // date format is accepted is decided by the stored procedure.
                var from_date = keyValuePairs["fdate"];
                var to_date = keyValuePairs["tdate"];
                // The setup id comes from IdHelper.GetIntIdForOrg with the session organisation
                // and mtyp, and the store location also comes from the session profile, so the
                // same filters can return different rows for different signed-in users.
                ds = await clConnObj.getDataSetAsync("[sAppointment].[pGetVisitingAppointmentListNg_new]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, 4, pageindex.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, code),
                    clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, 300, name),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, doctor.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, 12, from_date),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, 12, to_date),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SessionHelper.SecuritySession.UserProfile.OrgId, mtyp).ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
        /// <summary>
        /// Takes no filters, not even the session organisation, and returns the procedure's result
        /// sets unchanged.
        /// </summary>
        public async Task<DataSet> BindActivityDatas()
        {
            var ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetActivitiesNg_new]", System.Data.CommandType.StoredProcedure);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Sends str as varchar(max) (size -1) with the session organisation and returns 1 once the
        /// call completes. The procedure's own result is discarded, and a failure reaches the
        /// caller as the rethrown exception, not as 0.
        /// </summary>
        public async Task<int> saveAutocalculateValues(string str)
        {

            int status = 0;
            try
            {

                var ds = await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pSaveAutocalculatedValues]", System.Data.CommandType.StoredProcedure,

                     clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, -1, str),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                    );
                status = 1;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                status = 0;
                throw;
            }
            return status;
        }
        public async Task<DataSet> BindTestResults(Dictionary<string, string> keyValuePairs)
        {
            var ds = new DataSet();
            try
            {
                var ParticipantSourceId = Convert.ToInt64(keyValuePairs["ParticipantSourceId"]);
                var ParticipantSourceTypeId = Convert.ToInt32(keyValuePairs["ParticipantSourceTypeId"]);
                var SourceTypeId = Convert.ToInt32(keyValuePairs["SourceTypeId"]);
                var SourceId = Convert.ToInt64(keyValuePairs["SourceId"]);

                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetTestResultsOPDNg_new]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, SourceId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SessionHelper.SecuritySession.UserProfile.OrgId, 8).ToString())
                    );

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
        /// <summary>
        /// Returns the value that ExecuteDMLSQLAsync reports for the delete; no session value is
        /// sent, so only the detail id selects what is removed.
        /// </summary>
        public async Task<int> DeleteOutSideMedicinebyid(long outSideMedicinedetailid)
        {
            int status = 0;
            try
            {
                status = await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pdeleteOutSideMedicinebyId]", System.Data.CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOutSideMedicinedetailid", SqlDbType.BigInt, outSideMedicinedetailid.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                status = 0;
                throw;
            }
            return status;
        }
        public async Task<DataSet> GetOutSideMedicinebyid(long outSideMedicinedetailid)
        {
            var ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pSaveOutSideMedicinebyIdNG_new]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@routsideprescription", SqlDbType.BigInt, outSideMedicinedetailid.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
        public async Task<DataSet> BindEmployeeExaminationDetails(Dictionary<string, string> keyValuePairs)
        {
            var ds = new DataSet();
            try
            {
                var ExaminationId = Convert.ToInt64(keyValuePairs["ExaminationId"]);
                var pageIndex = Convert.ToInt32(keyValuePairs["PageIndex"]);
                var flg = Convert.ToInt32(keyValuePairs["flg"]);
                var patientType = Convert.ToInt32(keyValuePairs["ParticipantSourceTypeId"]);

                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeExaminationVisitDatasNg_New]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, pageIndex.ToString()),
                    clConnObj.GetSqlParam("@rflg", SqlDbType.Int, flg.ToString()),
                    clConnObj.GetSqlParam("@rPatientType", SqlDbType.Int, patientType.ToString()),
                     clConnObj.GetSqlParam("@rorg", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rexamID", SqlDbType.BigInt, 0.ToString())
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
        /// <summary>
        /// OutSidePrescription and OutSideMedicinesList are passed through as varchar without a
        /// size or any check, so their layout is whatever the stored procedure parses. The
        /// organisation, store location and creating user are added from the session.
        /// </summary>
        public async Task<DataSet> SaveOutSideMedicine(Dictionary<string, string> keyValuePairs)
        {
            var ds = new DataSet();
            try
            {
                var OutSidePrescription = keyValuePairs["OutSidePrescription"];
                var OutSideMedicinesList = keyValuePairs["OutSideMedicinesList"];
                ds = await clConnObj.getDataSetAsync("[sExamination].[pSaveOutSideMedicine]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@routsideprescription", SqlDbType.VarChar, OutSidePrescription),
                    clConnObj.GetSqlParam("@routsideprescriptiondetail", SqlDbType.VarChar, OutSideMedicinesList),
                    clConnObj.GetSqlParam("@rorgid", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rstorelocationid", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rcreateduserid", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
        /// <summary>
        /// Returns rows only for activity certificates whose SourceId matches an existing
        /// examination with this id. FitnessActivityId comes back as 0 where it is NULL, so callers
        /// see no DBNull in that column.
        /// </summary>
        public async Task<DataSet> BindActivityAllDatas(long examinationId)
        {
            var ds = new DataSet();
            try
            {
                var qry = "select R.Id,R.Remark,isnull(R.FitnessActivityId,0) as FitnessActivityId,R.FatherName from  sExamination.tActivityFitnessCertificate R inner join sExamination.tExamination E on E.Id=R.SourceId where E.Id=@rExaminationId";
                ds = await clConnObj.getDataSetAsync(qry, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
        /// <summary>
        /// All filter values come from HabitHygineData, so a null argument throws
        /// NullReferenceException before the query. The setup id uses the same fixed type 8 as
        /// BindTestResults.
        /// </summary>
        public async Task<DataSet> BindHabits(HabitHygine HabitHygineData)
        {
            var ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pHabitHygineGetOPDNg_new]", System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, HabitHygineData.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, HabitHygineData.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rorgid", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, HabitHygineData.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, HabitHygineData.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SessionHelper.SecuritySession.UserProfile.OrgId, 8).ToString())
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }

        /// <summary>
        /// The Utility.UploadConfiguration setting chooses the procedure. No setting or "Local
        /// Drive" runs prc_deleteDocsById, "Different Drive" runs prc_deleteoutsideDocsById, and
        /// any other value runs prc_deleteDocsAzureById.
        /// </summary>
        public async Task<DataSet> deleteDocs(int id, string SourceTypeId)
        {
            DataSet Result = new DataSet();
            try
            {
                // The setting is read again for each branch, so it can be read up to three times
                // per call.
                if (Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                {
                    Result = await clConnObj.getDataSetAsync("prc_deleteDocsById", System.Data.CommandType.StoredProcedure,
                                                                    clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, SourceTypeId),
                                                                    clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, id.ToString()));
                }
                else if (Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Local Drive")
                {
                    Result = await clConnObj.getDataSetAsync("prc_deleteDocsById", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, SourceTypeId), clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, id.ToString()));

                }
                else if (Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Different Drive")
                {
                    Result = await clConnObj.getDataSetAsync("prc_deleteoutsideDocsById", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, SourceTypeId), clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, id.ToString()));
                }
                else
                {
                    // The comparisons above are exact and case-sensitive, so a value such as
                    // "local drive" or "Local Drive " with a trailing space falls through to the
                    // Azure procedure.
                    Result = await clConnObj.getDataSetAsync("prc_deleteDocsAzureById", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, SourceTypeId), clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, id.ToString()));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = null;
                throw;
            }
            return Result;
        }

        /// <summary>
        /// Unlike most methods here, a failure is only logged and not rethrown. The caller then
        /// gets the empty DataSet created at the start, with no tables.
        /// </summary>
        public async Task<DataSet> BindBodyPartImages(int bgid)
        {
            var ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAllBodyPartsOPDExaminationById]", System.Data.CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, 4, bgid.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Filters by the orgId argument rather than the session organisation. As in
        /// BindBodyPartImages, errors are only logged and an empty DataSet with no tables is
        /// returned.
        /// </summary>
        public async Task<DataSet> bindBodyPartDropdown(int bgid, int orgId)
        {
            var ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAllBodyPartsBybodygroupId]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rGroupId", SqlDbType.Int, 4, bgid.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, orgId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }


        #region Replace Special Char

        /// <summary>
        /// Replaces &amp;, &gt;, ", &lt; and ' with #-prefixed entity names, e.g. "a&lt;b &amp;
        /// 'c'" becomes "a#lt;b #amp; #39;c#39;". No replacement text contains any of these
        /// characters, so the order of the calls does not change the result. A null str throws
        /// NullReferenceException.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");

            return str;

        }
        #endregion

        #region RemoveAllSpecialCharacters

        /// <summary>
        /// Commas are kept as well as dots, so "1,5 kg" becomes "1,5kg". The + in the pattern
        /// removes each run of other characters in one match, and a null str makes Regex.Replace
        /// throw ArgumentNullException.
        /// </summary>
        private string RemoveAllSpecialCharacters(string str)
        {
            // Removes every character outside ASCII letters, digits and the decimal separator,
            // accented letters included. "A-12 b" becomes "A12b", and 2.5 stays 2.5.
            str = Regex.Replace(str, "[^0-9a-zA-Z.,]+", "");
            return str;
        }
        #endregion
    }
}
