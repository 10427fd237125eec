/*
 * Handles calendar events in the database: it loads dropdown sources, saves event headers and
 * their assignment sources, reads events back, checks references before a delete, and emails
 * assigned people. Every database call reaches a fresh clConn through the clConnObj property and
 * passes each SqlParameter value as a string. Exceptions are logged with Serilog. Most methods
 * then rethrow, but SendEmail, GetEventTemplateData and DeleteCalenderEventMaster return a default
 * value instead. CreateorUpdateCalenderEventAssignmentSource drives SendEmail, which in turn uses
 * GetEventTemplateData, and GetCalenderEventMasterById combines GetCalenderEventMasterListById
 * with GetCalenderAssignmentSourceList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
 
using System.Data; 
using LordeFen.Core.Common; 
using Microsoft.Data.SqlClient;  
using System.Linq;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.CommunicationBE;
using System.Net.Mail;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using System.Data.SqlTypes; 
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;

namespace LordeFen.Infrastructure.Business.Support.CommunicationDA
{
    /// <summary>
    /// The instance holds only the injected options and configuration. Every helper property
    /// returns a new object on each read, so nothing is cached or shared between calls.
    /// </summary>
    public class CalenderEventMasterDB
    {
        /// <summary>
        /// These connection strings are handed to every helper this class builds: clConn, Helper,
        /// AlertNotification, SendAlertRecipient, Common and CommonUtilityDB.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;

        /// <summary>
        /// This is the AppSettings used by AlertNotification and by the SendAlertRecipient built
        /// inside SendEmail. The separate Options property below feeds the _sendAlertRecipient
        /// property instead.
        /// </summary>
        private readonly IOptions<LordeFen.Core.AppSettings> appSettingsProperties;
        public IConfiguration Configuration { get; }
        public IOptions<LordeFen.Core.AppSettings> Options { get; }
        /// <summary>
        /// Each read builds a new clConn. A single query touches this property several times, once
        /// per GetSqlParam call and once for the execute call, so each of those uses its own
        /// instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(_strConnectionString);
            }
        }
        /// <summary>
        /// Each read constructs a new AlertNotification from the connection strings, configuration
        /// and appSettingsProperties.
        /// </summary>
        public LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification SMSHelperObject
        {
            get { return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(_strConnectionString, Configuration, appSettingsProperties); }
        }
        /// <summary>
        /// This builds an object identical to SMSHelperObject, again created anew on every read.
        /// </summary>
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient
        {
            get { return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(_strConnectionString, Configuration, appSettingsProperties); }
        }
        /// <summary>
        /// SendEmail reads the Alert.EMailProvider setting through this Helper, and a new one is
        /// created each time.
        /// </summary>
        private LordeFen.Core.Helper helperObj
        {
            get
            {
                return new LordeFen.Core.Helper(_strConnectionString);
            }
        }   

        /// <summary>
        /// The two AppSettings arguments are stored separately, _appSettingsProperties into
        /// appSettingsProperties and options into Options. A caller may pass the same instance for
        /// both.
        /// </summary>
        public CalenderEventMasterDB(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, IOptions<LordeFen.Core.AppSettings> _appSettingsProperties, IOptions<LordeFen.Core.AppSettings> options, IConfiguration configuration)
        {
            Configuration = configuration;
            _strConnectionString = strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            Options = options;
        }

        /// <summary>
        /// This recipient is built from Options, not appSettingsProperties. SendEmail uses it only
        /// to write email log rows.
        /// </summary>
        public LordeFen.Infrastructure.Component.Alert.AlertProcessor.SendAlertRecipient _sendAlertRecipient
        {
            get { return new LordeFen.Infrastructure.Component.Alert.AlertProcessor.SendAlertRecipient(_strConnectionString, Options); }
        }

        /// <summary>
        /// Returns the event types for one organisation. IsObsolete travels as the bool's text,
        /// "True" or "False", into a Bit parameter.
        /// </summary>
        public async Task<List<CommonSourceTypeResponse>> GetCalenderEventTypeDropdownList(CalenderEventMaster CalenderEventMasterObj)
        {
            List<CommonSourceTypeResponse> result = new List<CommonSourceTypeResponse>();
            string Sp = "[sSupport].[pCalenderEventTypeDropdownList]";
            try
            {
                // ToList materialises the rows, so a procedure that returns no rows gives an empty
                // list rather than null.
                result = (await clConnObj.ExecuteSQLAsync<CommonSourceTypeResponse>(Sp, CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CalenderEventMasterObj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CalenderEventMasterObj.IsObsolete.ToString()),
                   })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Rows map straight onto SelectListItem. Only the IsObsolete filter is sent, with no
        /// organisation.
        /// </summary>
        public async Task<List<SelectListItem>> GetSourceTypeDropdownList(CalenderEventMaster CalenderEventMasterObj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            string Sp = "[sSupport].[pSourceTypeDropdownList]";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(Sp, CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CalenderEventMasterObj.IsObsolete.ToString()),
                   })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns the locations selectable as sources for the organisation, using the same OrgId
        /// and IsObsolete parameters as the event-type list.
        /// </summary>
        public async Task<List<CommonSourceTypeResponse>> SourceTypeLocationDropDownList(CalenderEventMaster CalenderEventMasterObj)
        {
            List<CommonSourceTypeResponse> result = new List<CommonSourceTypeResponse>();
            string Sp = "[sSupport].[pSourceTypeLocationDropDownList]";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<CommonSourceTypeResponse>(Sp, CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CalenderEventMasterObj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CalenderEventMasterObj.IsObsolete.ToString()),
                   })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        public async Task<List<CommonSourceTypeResponse>> SourceTypeDepartmentDropDownList(CalenderEventMaster CalenderEventMasterObj)
        {
            List<CommonSourceTypeResponse> result = new List<CommonSourceTypeResponse>();
            string Sp = "[sSupport].[pSourceTypeDepartmentDropDownList]";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<CommonSourceTypeResponse>(Sp, CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CalenderEventMasterObj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CalenderEventMasterObj.IsObsolete.ToString()),
                   })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Takes no filter at all, so the procedure alone decides which organisations are returned.
        /// </summary>
        public async Task<List<CommonSourceTypeResponse>> SourceTypeOrganizationDropDownList()
        {
            List<CommonSourceTypeResponse> result = new List<CommonSourceTypeResponse>();
            string Sp = "[sSupport].[pSourceTypeOrganizationDropDownList]";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<CommonSourceTypeResponse>(Sp, CommandType.StoredProcedure))
                    .ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        //Master
        public async Task<int> CreateorUpdateCalenderEvent(CalenderEventMaster CalenderEventMasterObj)
        {
            // The procedure's scalar becomes the return value. A null scalar converts to 0, while
            // a non-numeric one throws FormatException, which is logged and rethrown.
            int statusCode = 0;
            string Sp = "[sSupport].[pCalenderEventAddOrUpdate]";
            try
            {
                // Start and end keep their time down to milliseconds here, whereas
                // GetCalenderEventMasterList sends dates only. OrgId goes as SmallInt in this call
                // but as Int in the dropdown calls.
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(Sp, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, CalenderEventMasterObj.Id.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CalenderEventMasterObj.Title ?? ""),
                        clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CalenderEventMasterObj.Description ?? ""),
                        clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime, CalenderEventMasterObj.StartDate.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                        clConnObj.GetSqlParam("@rEndDate", SqlDbType.DateTime, CalenderEventMasterObj.EndDate.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                        clConnObj.GetSqlParam("@rCalenderEventTypeId", SqlDbType.Int, CalenderEventMasterObj.CalenderEventTypeId.ToString()),
                        clConnObj.GetSqlParam("@rIsRegistrationRequired", SqlDbType.Bit, CalenderEventMasterObj.IsRegistrationRequired.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CalenderEventMasterObj.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, CalenderEventMasterObj.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CalenderEventMasterObj.OrgId.ToString()),
                    }));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return statusCode;
        }

        //Detail
        public async Task<int> CreateorUpdateCalenderEventAssignmentSource(List<CalenderAssignmentSource> calenderAssignmentSourceListObj, String EventTitle, DateTime startdate, DateTime enddate, short Orgid,bool IsSendMail)
        {
            // The return value comes only from the final save procedure. Emails triggered along
            // the way do not change it.
            int statusCode = 0;
            string sp = "[sSupport].[pCalenderEventAssignmentSourceAddOrUpdate]";
            try
            {
                // The XML is assembled by string concatenation with single-quoted attributes. For
                // example, Id 0, CalenderEventMasterId 12, SourceTypeId 95, SourceId 7, IsObsolete
                // false and UserId 3 give <AssignmentSource Id = '0' CalenderEventMasterId = '12'
                // SourceTypeId = '95' SourceId = '7' IsObsolete = 'False' UserId = '3' />.
                StringBuilder MasterXml = new StringBuilder();
                MasterXml.Append("<AssignmentSources>");
                // An empty list still sends <AssignmentSources></AssignmentSources> to the
                // procedure. A null list throws NullReferenceException, which is logged and
                // rethrown.
                foreach (var item in calenderAssignmentSourceListObj)
                {
                    MasterXml.Append("<AssignmentSource Id = '" + item.Id.ToString() + "'");
                    MasterXml.Append(" CalenderEventMasterId = '" + item.CalenderEventMasterId.ToString() + "'");
                    MasterXml.Append(" SourceTypeId = '" + item.SourceTypeId.ToString() + "'");
                    MasterXml.Append(" SourceId = '" + item.SourceId.ToString() + "'");
                    MasterXml.Append(" IsObsolete = '" + item.IsObsolete.ToString() + "'");
                    MasterXml.Append(" UserId = '" + item.UserId.ToString() + "'");
                    MasterXml.Append(" />");

                    // For source type 95, when mailing is enabled, SendEmail is started on another
                    // task and never awaited. The loop and the save carry on at once, and any mail
                    // failure is absorbed inside SendEmail.
                    if (item.SourceTypeId == 95 && IsSendMail == true)
                    {
                        
                        // A null or empty address skips the mail for that row, but the row is
                        // still written to the XML.
                        if ((item.Email != null && item.Email != ""))
                        {
                            var task = Task.Factory.StartNew(() => SendEmail(EventTitle, item.Email, "", item.SourceName, item.UserId, startdate, enddate, Orgid));                         
                        }
                    }
                    // For source type 2004 the SourceId is used as a department id. That
                    // department's employees are fetched and mailed, and this lookup runs only
                    // when IsSendMail is true.
                    if (item.SourceTypeId == 2004 && IsSendMail == true && item.SourceTypeId > 0)
                    {
                        List<CalenderAssignmentSource> EmployeelistObj = new List<CalenderAssignmentSource>();
                        string Sp = "[sSupport].[pGetDepartmentWiseEmployee]";
                        EmployeelistObj = (await clConnObj.ExecuteSQLAsync<CalenderAssignmentSource>(Sp, CommandType.StoredProcedure,
                                          new SqlParameter[]
                                          {
                                                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, item.SourceId.ToString()),
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Orgid.ToString()),

                                          })).ToList();
                        if (EmployeelistObj.Count > 0)
                        {
                            foreach (var obj in EmployeelistObj)
                            {
                                // Employees without an email are skipped. The log user id passed
                                // is the assignment row's UserId, not the employee's.
                                if(!string.IsNullOrEmpty( obj.Email))
                                {
                                    // The returned task is not awaited, so each mail runs on until
                                    // its first pending await and then continues alongside the
                                    // loop.
                                    SendEmail(EventTitle, obj.Email, "", obj.SourceName, item.UserId, startdate, enddate, Orgid);
                                }
                            }
                        }
                    }
                }
                // Mails are started before the XML is saved, so a save that fails afterwards does
                // not stop mails already sent.
                MasterXml.Append("</AssignmentSources>");

                // The whole batch goes as one NVarChar parameter, and the procedure's scalar is
                // converted the same way as in CreateorUpdateCalenderEvent.
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@AssignmentSourcesXML", SqlDbType.NVarChar, MasterXml.ToString()),
                    }));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return statusCode;
        }
        /// <summary>
        /// Resolves the org's mail provider and its settings, loads event template 80, fills its
        /// placeholders, sends the mail and logs it. It returns 1 even when no mail configuration
        /// or address exists, and 0 only when an exception is caught.
        /// </summary>
        public async Task<int> SendEmail(string EventTitle, String Email, String RedirectUrl, string UserName,
            long userId, DateTime startdate, DateTime enddate, short orgId)
        {
            LordeFen.Core.Common.Common _Commonobj;
            _Commonobj = new LordeFen.Core.Common.Common(_strConnectionString, null);
            try
            {
                string messageEmail = "";

                int OrgId = orgId;
                // Reads the Alert.EMailProvider setting for the organisation. If the lookup yields
                // null, the ToString call throws and the method returns 0.
                string EmailProvider = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Alert.EMailProvider", 0).ToString();
                // Template rows are loaded for event 80, the same event id written to the email
                // log below.
                DataSet ds = await GetEventTemplateData(80, OrgId);
                // Progress messages in this method are written at Error level.
                Serilog.Log.Error("Email : Provider ---- " + EmailProvider);
                DataSet Mail = new DataSet();

                IDictionary<string, int> connectionDetails = null;
                int MailTypeId = 0;
                int Id = 0;
                if (EmailProvider != null)
                {
                    // CheckMailConfiguration must return MailTypeId and Id entries. A missing key
                    // throws KeyNotFoundException, and a non-numeric value throws FormatException;
                    // both are caught and turned into 0.
                    connectionDetails = _Commonobj.CheckMailConfiguration(EmailProvider);

                    MailTypeId = int.Parse(connectionDetails["MailTypeId"].ToString());
                    Id = int.Parse(connectionDetails["Id"].ToString());

                    Mail = await _Commonobj.GetMailConfiguration(OrgId.ToString(), MailTypeId, Id);
                }
                // Only when CheckDsIsNull(Mail) returns true is the first configuration row read.
                // Otherwise nothing is sent and 1 is still returned.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(Mail))
                {
                    // A missing column or an unparsable SMTPPort or EnableSSL throws and ends in
                    // 0. APIkey holds the SendPassword column while ApiKey holds APIKey, and both
                    // are passed on to SendExternalEmail in different positions.
                    int SMTPPort = int.Parse(Mail.Tables[0].Rows[0]["SMTPPort"].ToString());
                    string FromMail = Mail.Tables[0].Rows[0]["FromMail"].ToString();
                    string APIkey = Mail.Tables[0].Rows[0]["SendPassword"].ToString();
                    string UserNameOrKey = Mail.Tables[0].Rows[0]["SendUserName"].ToString();
                    string SMTPServer = Mail.Tables[0].Rows[0]["SMTPServer"].ToString();
                    string ApiKey = Mail.Tables[0].Rows[0]["APIKey"].ToString();
                    string SecretKey = Mail.Tables[0].Rows[0]["SecretKey"].ToString();
                    bool EnableSSL = bool.Parse(Mail.Tables[0].Rows[0]["EnableSSL"].ToString());

                    string MailSubject = "";
                    // The subject comes from the first template row with [EventTitle], [FromDate]
                    // and [ToDate] replaced, and dates formatted day/month/year. An empty template
                    // DataSet throws here and yields 0.
                    MailSubject = ds.Tables[0].Rows[0]["MailSubject"].ToString().Trim()
                        .Replace("[EventTitle]", EventTitle)
                        .Replace("[FromDate]", startdate.ToString("dd/MM/yyyy"))
                        .Replace("[ToDate]", enddate.ToString("dd/MM/yyyy"));
                   
                    DataRow[] foundRows;
                    // The body is taken from the first row whose AlertModeId is 1, using column
                    // index 1, which is Template in the query's column order. If no such row
                    // exists, messageEmail stays empty and a blank body is sent.
                    foundRows = ds.Tables[0].Select("AlertModeId = '" + 1.ToString() + "'");
                    if (foundRows.Length > 0)
                    {
                        messageEmail = foundRows[0].ItemArray[1].ToString().Trim()
                                 .Replace("[EmpName]", UserName)
                                 .Replace("[EventTitle]", EventTitle)
                                 .Replace("[FromDate]", startdate.ToString("dd/MM/yyyy"))
                                 .Replace("[ToDate]", enddate.ToString("dd/MM/yyyy"));
                    }

                    // This sender is built from appSettingsProperties, while the log write below
                    // goes through _sendAlertRecipient, which uses Options.
                    SendAlertRecipient sendalert = new SendAlertRecipient(_strConnectionString, appSettingsProperties);
                    Serilog.Log.Error("Email : Send Email fn Start ");

                    // Sending and logging happen only for a non-empty address. The log row is
                    // recorded as type "Custom" for event 80, with the caller's userId.
                    if (string.IsNullOrEmpty(Email)==false)
                    {
                        sendalert.SendExternalEmail(Id, Email, FromMail, MailSubject, messageEmail, "", "", "", ApiKey, SecretKey, SMTPPort, SMTPServer, APIkey, false, EnableSSL, UserNameOrKey);
                        _sendAlertRecipient.CreateEmailLogs(Email, messageEmail, MailSubject, "Custom",
                                          80, OrgId, userId, 0, 0);
                    }                   
                }
                Serilog.Log.Error("Email : Send Email fn end");

                // Reaching this point gives 1 whether or not a mail was actually sent.
                return 1;
            }
            catch (Exception ex)
            {
                // The full exception text is logged, and 0 is returned instead of rethrowing, so
                // callers never see the exception itself.
                Serilog.Log.Error("Email: Send Get Email fn Error ----" + ex.ToString());
                return 0;
            }

        }
        /// <summary>
        /// Runs a parameterised text query for templates that match the organisation and event and
        /// are marked for automatic sending. EventId and the autosend flag go as ints, while OrgId
        /// goes as a string.
        /// </summary>
        public async Task<DataSet> GetEventTemplateData(int EventId, int orgid)
        {
            DataSet ds = new DataSet();
            int OrgId = orgid;
            try
            {
                string qry = "select MailSubject,Template,AlertModeId from sAlert.tEventTemplate where OrgId=@rOrgId and EventId = @rEventId and Isautosend=@rIsautosend";
                // If this call throws, the error is logged and the empty DataSet created above is
                // returned, with no tables. SendEmail then fails on Tables[0] and returns 0.
                ds = await clConnObj.getDataSetAsync(qry, CommandType.Text, new SqlParameter[]
              {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEventId", SqlDbType.Int,EventId),
                        clConnObj.GetSqlParam("@rIsautosend", SqlDbType.Int,1)
              });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        //Get
        public async Task<List<CalenderEventMaster>> GetCalenderEventMasterList(CalenderEventMaster CalenderEventMasterObj)
        {
            // Exceptions are rethrown, so an empty list means the procedure returned no rows.
            List<CalenderEventMaster> result = new List<CalenderEventMaster>();
            string Sp = "[sSupport].[pCalenderEventMasterListGet]";
            try
            {
                // The parameters match CreateorUpdateCalenderEvent, except that start and end are
                // sent as dates only. Any time of day is dropped before the procedure sees them.
                result = (await clConnObj.ExecuteSQLAsync<CalenderEventMaster>(Sp, CommandType.StoredProcedure,
                   new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, CalenderEventMasterObj.Id.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CalenderEventMasterObj.Title ?? ""),
                        clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CalenderEventMasterObj.Description ?? ""),
                        clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime, CalenderEventMasterObj.StartDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rEndDate", SqlDbType.DateTime, CalenderEventMasterObj.EndDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rCalenderEventTypeId", SqlDbType.Int, CalenderEventMasterObj.CalenderEventTypeId.ToString()),
                        clConnObj.GetSqlParam("@rIsRegistrationRequired", SqlDbType.Bit, CalenderEventMasterObj.IsRegistrationRequired.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CalenderEventMasterObj.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, CalenderEventMasterObj.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CalenderEventMasterObj.OrgId.ToString()),
                   })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Combines the event header with its assignment sources. When no header row matches,
        /// GetCalenderEventMasterListById returns null, and null is then returned.
        /// </summary>
        public async Task<CalenderEventMaster> GetCalenderEventMasterById(CalenderEventMaster CalenderEventMasterObj)
        {
            // This placeholder is replaced by the lookup on the next line.
            CalenderEventMaster ResultItem = new CalenderEventMaster();
            try
            {
                ResultItem = await GetCalenderEventMasterListById(CalenderEventMasterObj);
                // Returning at this point also skips the assignment-source query.
                if (ResultItem == null)
                    return null;
                CalenderAssignmentSource calenderAssignmentSourceObj = new CalenderAssignmentSource();
                // The source query is keyed only on the requested Id. The OrgId filter applies to
                // the header lookup alone.
                calenderAssignmentSourceObj.CalenderEventMasterId = CalenderEventMasterObj.Id;


                // The list is attached to the returned header and is empty when the event has no
                // sources.
                ResultItem.CalenderAssignmentSourceList = await GetCalenderAssignmentSourceList(calenderAssignmentSourceObj);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return ResultItem;
        }

        /// <summary>
        /// FirstOrDefault keeps the first row, ignores any others, and gives null when none match,
        /// which GetCalenderEventMasterById relies on.
        /// </summary>
        public async Task<CalenderEventMaster> GetCalenderEventMasterListById(CalenderEventMaster CalenderEventMasterObj)
        {
            CalenderEventMaster result = new CalenderEventMaster();
            string Sp = "[sSupport].[pCalenderEventMasterListById]";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<CalenderEventMaster>(Sp, CommandType.StoredProcedure,
                   new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, CalenderEventMasterObj.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CalenderEventMasterObj.OrgId.ToString()),
                   })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Only CalenderEventMasterId from the argument is sent, and the other fields are ignored.
        /// </summary>
        public async Task<List<CalenderAssignmentSource>> GetCalenderAssignmentSourceList(CalenderAssignmentSource CalenderAssignmentSourceObj)
        {
            List<CalenderAssignmentSource> result = new List<CalenderAssignmentSource>();
            string Sp = "[sSupport].[pCalenderAssignmentSourceListGet]";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<CalenderAssignmentSource>(Sp, CommandType.StoredProcedure,
                   new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rCalenderEventMasterId", SqlDbType.Int, CalenderAssignmentSourceObj.CalenderEventMasterId.ToString()),
                   })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        //Delete
        public async Task<bool> IsReffered(CalenderEventMaster CalenderEventMasterObj)
        {

            // There is no try block in this method, so any exception from the referral check
            // reaches the caller without being logged here.
            CommonUtilityDB commonUtilityDBObj = new CommonUtilityDB(_strConnectionString);
            CommonUtility obj = new CommonUtility();
            obj.TableEnumValue = TableEnum.sSupport_tCalenderEventMaster;
            obj.IsScreenNameReturn = true;
            obj.OrgId = (int)CalenderEventMasterObj.OrgId;
            // The Id passes through Convert.ToInt32 before being widened to long. A value outside
            // the int range would throw OverflowException.
            obj.TableRowId = (long)Convert.ToInt32(CalenderEventMasterObj.Id);
            // Returns the referral check for this calendar event row, with IsScreenNameReturn set
            // on the request.
            return await commonUtilityDBObj.CheckForReferalIntigrity(obj);
        }
        /// <summary>
        /// Exceptions are logged and swallowed, so a 0 result can mean a failure, a null scalar, or
        /// a procedure that returned 0.
        /// </summary>
        public async Task<int> DeleteCalenderEventMaster(CalenderEventMaster CalenderEventMasterObj)
        {
            int statusCode = 0;
            string Sp = "[sSupport].[pCalenderEventMasterDelete]";
            try
            {
                string result = await clConnObj.ExecuteSQLScalarAsync(Sp, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, CalenderEventMasterObj.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CalenderEventMasterObj.OrgId.ToString()),
                    });
                // A null scalar converts to 0, and a non-numeric one throws, which the catch below
                // turns into 0.
                statusCode = Convert.ToInt32(result);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return statusCode;
        }
    }
}
