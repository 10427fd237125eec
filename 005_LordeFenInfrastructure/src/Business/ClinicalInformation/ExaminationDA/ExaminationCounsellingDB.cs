/*
 * Saves examination counselling remarks through stored procedures, either in bulk from an XML
 * payload or one examination at a time. For each result row it fills the email, SMS and app
 * message text from templates with [Round], [Remark], [EmployeeCode] and [CounsellingDate]
 * placeholders, or appends the new remark to text already there. It then passes the rows to
 * SendDetails, which awaits the creation of one circular and starts SMS, email and push sends
 * without awaiting them. The remaining methods are lookups or delegate to ExaminationDB; most
 * catch exceptions, log them through Serilog and return whatever DataSet they hold at that point.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using System.Data.Common;


namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Holds only the injected options and configuration; every helper object below is created from
    /// them when needed, so no connection or service instance is shared between calls.
    /// </summary>
    public class ExaminationCounsellingDB
    {
        private IOptions<ConnectionStrings> strConnectionString;
        private IOptions<AppSettings> options;
        private IConfiguration configuration;
        /// <summary>
        /// A new clConn is built on every read, so each database call in this class works through
        /// its own instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Like the properties below, this creates a new instance on each access, built from the
        /// same connection strings and options.
        /// </summary>
        public ExaminationDB examinationDB { get { return new ExaminationDB(strConnectionString, this.options); } }
        public SendAlertRecipient _sendAlertRecipient { get { return new SendAlertRecipient(strConnectionString, this.options); } }
        public AlertNotification _AlertNotification { get { return new AlertNotification(strConnectionString, this.configuration, this.options); } }
        public CircularDB _CircularDB { get { return new CircularDB(strConnectionString); } }

       
        public ExaminationCounsellingDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            this.options = options;
            this.configuration = configuration;
           

        }
        #region SumitCounsellingBulk
        /// <summary>
        /// Sends the session user id and the caller's XML to pSubmitCounselingRemarkBulk. It then
        /// rewrites the MsgText column of result table 1 for each row and passes the edited rows to
        /// SendDetails. The returned DataSet is the procedure's result, with table 1's MsgText
        /// holding the email wording. If nothing was submitted, no alerts go out.
        /// </summary>
        public async Task<DataSet> SubmitCounselingBulk(ExaminationCounselling examinationCounselling)
        {
            List<StatusInfo> StatusInfoResult = new List<StatusInfo>();
            DataSet ds = new DataSet();
            DataSet dsEmail = new DataSet();

            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pSubmitCounselingRemarkBulk]", System.Data.CommandType.StoredProcedure,

                clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
               clConnObj.GetSqlParam("@rXML", System.Data.SqlDbType.Xml, examinationCounselling.xmlstr.ToString()));

                // The copies are taken before any row is edited, so each channel gets its own
                // MsgText column to overwrite while the template columns stay untouched.
                DataSet dsSMS = ds.Copy();
                DataSet dsApp = ds.Copy();
               
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    
                    // The email template is read once from row 0 and reused for every row, so
                    // every RemarkId-0 row starts from the same text.
                    var MsgTextTemplate = ds.Tables[1].Rows[0]["MsgText"].ToString();
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        // RemarkId "0" builds the message from the templates. Any other value
                        // appends the row's Remark to its existing MsgText. For example, an
                        // existing "Dear X" with Remark "Reduce salt" becomes "Dear X", a newline,
                        // then "Reduce salt".
                        if (ds.Tables[1].Rows[i]["RemarkId"].ToString() == "0")
                        {
                            var MsgText = MsgTextTemplate;
                            MsgText = MsgText.Replace("[Round]", examinationCounselling.Round);
                            MsgText = MsgText.Replace("[Remark]", ds.Tables[1].Rows[i]["Remark"].ToString());
                            MsgText = MsgText.Replace("[EmployeeCode]", ds.Tables[1].Rows[i]["EmployeeCode"].ToString());
                            // The counselling date here is the current local date, written as
                            // two-digit day/two-digit month/year.
                            MsgText = MsgText.Replace("[CounsellingDate]", DateTime.Now.ToString("dd/MM/yyyy"));
                            ds.Tables[1].Rows[i]["MsgText"] = MsgText;
                           
                            // The SMS template also comes from row 0, but of the unedited copy.
                            // The filled text goes into dsSMS's MsgText column, so the SMS sender
                            // finds its own wording under the same column name as email.
                            var MsgTextSMS = dsSMS.Tables[1].Rows[0]["MsgTextSMS"].ToString();
                            MsgTextSMS = MsgTextSMS.Replace("[Round]", examinationCounselling.Round);
                            MsgTextSMS = MsgTextSMS.Replace("[Remark]", ds.Tables[1].Rows[i]["Remark"].ToString());
                            MsgTextSMS = MsgTextSMS.Replace("[EmployeeCode]", ds.Tables[1].Rows[i]["EmployeeCode"].ToString());
                            MsgTextSMS = MsgTextSMS.Replace("[CounsellingDate]", DateTime.Now.ToString("dd/MM/yyyy"));
                            dsSMS.Tables[1].Rows[i]["MsgText"] = MsgTextSMS;

                            // The app wording is built the same way and stored in dsApp, whose
                            // table 1 later supplies the per-employee message for the circular and
                            // push notification.
                            var MsgTextApp = dsSMS.Tables[1].Rows[0]["MsgTextApp"].ToString();
                            MsgTextApp = MsgTextApp.Replace("[Round]", examinationCounselling.Round);
                            MsgTextApp = MsgTextApp.Replace("[Remark]", ds.Tables[1].Rows[i]["Remark"].ToString());
                            MsgTextApp = MsgTextApp.Replace("[EmployeeCode]", ds.Tables[1].Rows[i]["EmployeeCode"].ToString());
                            MsgTextApp = MsgTextApp.Replace("[CounsellingDate]", DateTime.Now.ToString("dd/MM/yyyy"));
                            dsApp.Tables[1].Rows[i]["MsgText"] = MsgTextApp;
                        }
                        else
                        {
                            // existingText is read from ds before this row is overwritten, so all
                            // three channels receive the same appended text.
                            var existingText = ds.Tables[1].Rows[i]["MsgText"].ToString();

                            ds.Tables[1].Rows[i]["MsgText"] = existingText + Environment.NewLine + ds.Tables[1].Rows[i]["Remark"].ToString();
                            dsSMS.Tables[1].Rows[i]["MsgText"] = existingText + Environment.NewLine + ds.Tables[1].Rows[i]["Remark"].ToString();
                            dsApp.Tables[1].Rows[i]["MsgText"] = existingText + Environment.NewLine + ds.Tables[1].Rows[i]["Remark"].ToString();
                        }
                    }
                    // Only table 1 is copied into dsEmail, so it becomes dsEmail's table 0.
                    // SendDetails reads EmployeeId from that table and pairs row i with row i of
                    // dsApp's table 1, which works because both come from the same result table.
                    dsEmail.Tables.Add(ds.Tables[1].Copy());
                    // Awaited, so the circular is created before this method returns. The SMS,
                    // email and push sends inside SendDetails run in the background.
                    await SendDetails(dsEmail, dsSMS, dsApp.Tables[1]);
                }
                else
                {
                    

                    StatusInfoResult.Add(new StatusInfo
                    {
                        StatusId = 1,
                        StatusText = ("Success"),
                    });
                }
            }
            catch (Exception ex)
            {
                // On failure the DataSet is returned as it stood: empty if the procedure call
                // threw, or partly edited if a later step threw.
                Serilog.Log.Error(ex, ex.Message);
            }
            return (ds);
        }

        /// <summary>
        /// Replaces ampersands and double quotes with hash-prefixed tokens. For example, a &amp;
        /// "b" becomes a #amp; #quot;b#quot;.
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace("\"", "#quot;");
            return str;
        }

        #region SendDetails

        /// <summary>
        /// Takes recipients from table 0 of ds and each message from the row of dt2 at the same
        /// index, so dt2 must have at least as many rows. ds goes to the email sender and ds1 to
        /// the SMS sender unchanged. Any exception before the background tasks start is logged, and
        /// nothing is sent.
        /// </summary>
        public async Task SendDetails(DataSet ds, DataSet ds1, DataTable dt2)
        {
            try
            {
                long CircularId = 0;
                Circular CirculareObject = new Circular();
                List<Circular> SourceList = new List<Circular>();

                // The circular header carries the session user and organisation, and those two
                // values are reused for every alert below.
                CirculareObject.CircularId = 0;
                CirculareObject.Title = "Your Examination Counseling Done..!";
                CirculareObject.Remark = "Examination Counseling";
                CirculareObject.StartDate = DateTime.Now;
                CirculareObject.CreatedUserId = SecuritySession.UserProfile.UserId;
                CirculareObject.OrgId = SecuritySession.UserProfile.OrgId;

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    Circular CirculareObjList = new Circular();
                    // CircularId is still 0 at this point; the created id only becomes known after
                    // CreateCircular returns.
                    CirculareObjList.CircularId = CircularId;
                    // long.Parse throws on an empty or non-numeric EmployeeId. The catch below
                    // then logs it, and no circular or alerts are created.
                    CirculareObjList.SourceId = long.Parse(ds.Tables[0].Rows[i]["EmployeeId"].ToString());
                    CirculareObjList.SourceTypeId = (short)CommonEnum.SourceType.Employee;
                    CirculareObjList.IsDeleted = false;
                    CirculareObjList.Message = dt2.Rows[i]["MsgText"].ToString();
                    SourceList.Add(CirculareObjList);
                }

                // The id returned here is stored in CircularId before the tasks start. The push
                // lambda captures that variable, so it receives the created id.
                long CircularIdStatus = await _CircularDB.CreateCircular(CirculareObject, SourceList);
                CircularId = CircularIdStatus;
                // None of these three tasks is awaited or kept. The method returns once they are
                // started, and any exception they raise is not observed here.
                _ = Task.Factory.StartNew(() => _AlertNotification.SendSMS(ds1, "Custom" , (int)CommonEnum.Alert.ExaminationCounseling, CirculareObject.OrgId, CirculareObject.CreatedUserId));
                _ = Task.Factory.StartNew(() => _AlertNotification.SendEmail(ds, "Examination Counseling" , (int)CommonEnum.Alert.ExaminationCounseling, CirculareObject.OrgId, CirculareObject.CreatedUserId));
                _ = Task.Factory.StartNew(() => SendMobileNotification(SourceList, "Examination Counseling" , "Your Examination Counseling Done..!", CircularId, "", CirculareObject.OrgId, CirculareObject.CreatedUserId));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region SendMobileNotification 
        /// <summary>
        /// Returns StatusId -1 when push is switched off, the list is null or empty, or no
        /// auto-send template exists for this organisation, event and alert mode. Otherwise it
        /// builds one Notification per circular entry and returns SendNotificationFCM's status.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle, string Message, long CircularId, string NotificationTemplate, int OrgId, long UserId)
        {
            StatusInfo StatusInfoData = new StatusInfo();
            // The configuration value must convert to a boolean; if the conversion fails, the
            // exception escapes this method.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification")) && CircularList != null && CircularList.Count > 0)
            {
            
                int IsAutoSend = 1, EventId = (int)CommonEnum.Alert.ExaminationCounseling, AlertModeForFCMNotification = 3;
                // Only whether a matching row exists matters here; the EventId it selects is not
                // read afterwards.
                string SQry = "SELECT EventId FROM sAlert.tEventTemplate WHERE IsAutoSend = @rIsAutoSend AND OrgId =@rOrgId AND EventId = @rEventId AND AlertModeId = @rAlertModeId";
                // Values go in as SQL parameters rather than being concatenated into the query
                // text.
                var ds = await clConnObj.getDataSetAsync(SQry, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rIsAutoSend", System.Data.SqlDbType.Int, IsAutoSend.ToString()),
                                                                                        clConnObj.GetSqlParam("@rEventId", System.Data.SqlDbType.Int, EventId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rAlertModeId", System.Data.SqlDbType.Int, AlertModeForFCMNotification.ToString()));
                if (ds == null || ds.Tables[0] == null || ds.Tables[0].Rows.Count <= 0)
                {
                    StatusInfoData.StatusId = -1; StatusInfoData.StatusText = "Auto alert for Send Mobile Notification Not Found";
                    return StatusInfoData;
                }
          
                // Each notification carries the employee as its source, the circular's
                // per-employee message, and the creating user as sender.
                List<Notification> NotificationList = new List<Notification>();
                // An empty NotificationDetail is passed on; none of its fields are set here.
                NotificationDetail notificationDetail = new NotificationDetail();
                for (int i = 0; i < CircularList.Count; i++)
                {
                    Notification NotificationObject = new Notification();
                    NotificationObject.SourceId = CircularList[i].SourceId;
                    NotificationObject.SourceTypeId = CircularList[i].SourceTypeId;
                    NotificationObject.UserId = UserId;
                    NotificationObject.UserSourceTypeId = (short)CommonEnum.SourceType.Employee;
                    NotificationObject.OrgId = OrgId;
                    NotificationObject.SourceMessage = CircularList[i].Message;
                    NotificationList.Add(NotificationObject);
                }

                NotificationService NotificationServiceData = new NotificationService(strConnectionString, configuration, options);
                StatusInfoData = await NotificationServiceData.SendNotificationFCM((int)CommonEnum.Alert.ExaminationCounseling, 1, MessageTitle, Message, NotificationList, notificationDetail, CircularId, NotificationTemplate);

            }
            else
            {
                StatusInfoData.StatusId = -1; StatusInfoData.StatusText = "Not Activate Push Notification for Mobile..!";
                return StatusInfoData;
            }
            return StatusInfoData;
        }
        #endregion

        #endregion

        /// <summary>
        /// Loads dropdown data for the session organisation. If the procedure call fails, an empty
        /// DataSet is returned.
        /// </summary>
        public async Task<DataSet> BindDropDowns()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sExamination.pExaminationCounselingBind", CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rType", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
       

        /// <summary>
        /// Returns the counselling data for one examination, or an empty DataSet if the call fails.
        /// </summary>
        public async Task<DataSet> ExaminationCounselingGetById(long examinationId)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pExaminationCounselingGetById]", CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Loads round options for the given main type, filtered by the session organisation and
        /// store location.
        /// </summary>
        public async Task<DataSet> BindRoundDropDowns(TestListing testListing)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGet", CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                                  clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, testListing.MainTypeId.ToString()),
                                                                  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        #region SumitCounselling
        /// <summary>
        /// First saves the remark through pSubmitCounselingRemark. Only when isDone is 1 does it
        /// fetch message data from pSubmitCounselingRemarkSend and send alerts. The caller always
        /// receives the first procedure's DataSet, not the send data.
        /// </summary>
        public async Task<DataSet> SubmitCounseling(ExaminationCounselling examinationCounselling)
        {
            DataSet ds = new DataSet();

            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pSubmitCounselingRemark]", System.Data.CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, examinationCounselling.ExaminationId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsDone", System.Data.SqlDbType.Int, examinationCounselling.isDone.ToString()),
                                                    clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rCounsellingRemark", System.Data.SqlDbType.VarChar, examinationCounselling.CounsellingRemark ?? ""),
                                                    clConnObj.GetSqlParam("@rCounsellingRemarkid", System.Data.SqlDbType.Int, examinationCounselling.CounsellingRemarkId.ToString()));

                if (examinationCounselling.isDone == 1)
                {
                    DataSet ds1= await clConnObj.getDataSetAsync("[sExamination].[pSubmitCounselingRemarkSend]", System.Data.CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, examinationCounselling.ExaminationId.ToString()),
                                                   clConnObj.GetSqlParam("@rIsDone", System.Data.SqlDbType.Int, examinationCounselling.isDone.ToString()),
                                                   clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                   clConnObj.GetSqlParam("@rCounsellingRemark", System.Data.SqlDbType.VarChar, examinationCounselling.CounsellingRemark ?? ""));
                    // Separate copies give each channel its own MsgText column, as in the bulk
                    // path.
                    DataSet dsSMS = ds1.Copy();
                    DataSet dsApp = ds1.Copy();
                    if (ds1 != null  && ds1.Tables.Count > 0)
                    {
                        // CounsellingRemarkId 0 fills the templates from row 0. Any other id
                        // appends the remark to that row's existing MsgText for all three
                        // channels.
                        if (examinationCounselling.CounsellingRemarkId == 0)
                        {
                            var MsgText = ds1.Tables[0].Rows[0]["MsgText"].ToString();
                            MsgText = MsgText.Replace("[Round]", examinationCounselling.Round);
                            // A null CounsellingRemark makes Replace remove the placeholder,
                            // because Replace treats a null replacement as an empty string.
                            MsgText = MsgText.Replace("[Remark]", examinationCounselling.CounsellingRemark);
                            MsgText = MsgText.Replace("[EmployeeCode]", ds1.Tables[0].Rows[0]["EmployeeCode"].ToString());
                            // Unlike the bulk path, the date comes from the CounsellingDate in the
                            // first procedure's result, parsed and reformatted as dd/MM/yyyy.
                            MsgText = MsgText.Replace("[CounsellingDate]", Convert.ToDateTime(ds.Tables[0].Rows[0]["CounsellingDate"].ToString()).ToString("dd/MM/yyyy"));
                            ds1.Tables[0].Rows[0]["MsgText"] = MsgText;

                            var MsgTextSMS = ds1.Tables[0].Rows[0]["MsgTextSMS"].ToString();
                            MsgTextSMS = MsgTextSMS.Replace("[Round]", examinationCounselling.Round);
                            MsgTextSMS = MsgTextSMS.Replace("[Remark]", examinationCounselling.CounsellingRemark);
                            MsgTextSMS = MsgTextSMS.Replace("[EmployeeCode]", ds1.Tables[0].Rows[0]["EmployeeCode"].ToString());
                            MsgTextSMS = MsgTextSMS.Replace("[CounsellingDate]", Convert.ToDateTime(ds.Tables[0].Rows[0]["CounsellingDate"].ToString()).ToString("dd/MM/yyyy"));
                            dsSMS.Tables[0].Rows[0]["MsgText"] = MsgTextSMS;

                            var MsgTextApp = ds1.Tables[0].Rows[0]["MsgTextSMS"].ToString();
                            MsgTextApp = MsgTextApp.Replace("[Round]", examinationCounselling.Round);
                            MsgTextApp = MsgTextApp.Replace("[Remark]", examinationCounselling.CounsellingRemark);
                            MsgTextApp = MsgTextApp.Replace("[EmployeeCode]", ds1.Tables[0].Rows[0]["EmployeeCode"].ToString());
                            MsgTextApp = MsgTextApp.Replace("[CounsellingDate]", Convert.ToDateTime(ds.Tables[0].Rows[0]["CounsellingDate"].ToString()).ToString("dd/MM/yyyy"));
                            dsApp.Tables[0].Rows[0]["MsgText"] = MsgTextApp;
                        }
                        else
                        {
                            var existingText = ds1.Tables[0].Rows[0]["MsgText"].ToString();
                            ds1.Tables[0].Rows[0]["MsgText"] = existingText + Environment.NewLine + examinationCounselling.CounsellingRemark;
                            dsSMS.Tables[0].Rows[0]["MsgText"] = existingText + Environment.NewLine + examinationCounselling.CounsellingRemark;
                            dsApp.Tables[0].Rows[0]["MsgText"] = existingText + Environment.NewLine + examinationCounselling.CounsellingRemark;
                        }
                    }
                    // Table 0 of ds1 supplies the recipient EmployeeId, and table 0 of dsApp
                    // supplies the matching message row.
                    await SendDetails(ds1, dsSMS, dsApp.Tables[0]);
                }  
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion

        #region ExaminationCounselingGet
        /// <summary>
        /// Passes every list filter to pExaminationCounselingGetNg along with the session
        /// organisation; the dates go in as strings. A null Code or Name throws in ToString, which
        /// is logged, and an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> ExaminationCounselingGet(ExaminationCounselling examinationCounselling)
        {
            DataSet ds = new DataSet();

            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pExaminationCounselingGetNg]", System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, examinationCounselling.MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, examinationCounselling.DepartmentId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationCounselling.SetupId.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, examinationCounselling.TargetGroupId.ToString()),
                clConnObj.GetSqlParam("@rHealthIndicatorId", System.Data.SqlDbType.Int, examinationCounselling.HealthIndicatorId.ToString()),
                clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, examinationCounselling.StatusId.ToString()),
                clConnObj.GetSqlParam("@rIsCounsellingDone", System.Data.SqlDbType.Bit, examinationCounselling.IsCounsellingDone.ToString()),
                clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, examinationCounselling.Code.ToString()),
                clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, examinationCounselling.Name.ToString()),
                clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.VarChar, examinationCounselling.FromDate.ToString()),
                clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.VarChar, examinationCounselling.ToDate.ToString()),
                clConnObj.GetSqlParam("@rFromPercentage", System.Data.SqlDbType.Decimal, examinationCounselling.FromPercentage.ToString()),
                clConnObj.GetSqlParam("@rToPercentage", System.Data.SqlDbType.Decimal, examinationCounselling.ToPercentage.ToString()),
                clConnObj.GetSqlParam("@rFromValue", System.Data.SqlDbType.Int, examinationCounselling.FromValue.ToString()),
                clConnObj.GetSqlParam("@rToValue", System.Data.SqlDbType.Int, examinationCounselling.ToValue.ToString()));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion

        /// <summary>
        /// Delegates to ExaminationDB for the examination's details. On failure it returns a new,
        /// empty Examination instead of null.
        /// </summary>
        public async Task<Examination> ViewDetails(Examination examinationData)
        {
            Examination examination = new Examination();

            try
            {

                examination = await examinationDB.GetExaminationDetaile(examinationData.Id, examinationData.MainTypeId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return examination;
        }
        /// <summary>
        /// No try/catch here, so exceptions from ExaminationDB reach the caller, unlike most
        /// methods in this class.
        /// </summary>
        public async Task<DataSet> GetDetails(long EmployeeId, Int32 chkAbnormalNormal)
        {
            DataSet ds = new DataSet();
            ds = await examinationDB.GetDetails(EmployeeId, chkAbnormalNormal);
            return ds;
        }

        /// <summary>
        /// Passes straight through to ExaminationDB, with no error handling of its own.
        /// </summary>
        public async Task<DataSet> DetailGetForChart(long EmployeeId, Int32 ParameterId)
        {
            DataSet ds = new DataSet();
            ds = await examinationDB.DetailGetForChart(EmployeeId, ParameterId);
            return ds;
        }
    }
}
