/*
 * Exposes bearer-authenticated POST endpoints for counselling records. Each action reads the raw
 * request body as JSON into a request model, passes it to a fresh AHCCounsellingDB instance, and
 * wraps the result in a CommonDataOut. In that envelope, Data is the JSON result passed through
 * EncryptAPIData_unicode and StatusCode is 1 on success and 0 otherwise. Some actions do more
 * after the data call: submitting and referring raise alerts, SendMail picks a mail provider and
 * starts background send and log tasks, and the re-upload remark first removes stored documents
 * from disk, blob storage and the database. Exceptions are logged with Serilog and become a fixed
 * failure message inside a normal response instead of an HTTP error status.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Helper;
using Microsoft.Data.SqlClient;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using Common = LordeFen.Core.Common;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are reached at api/v{version}/AHCCounselling/{ActionName} and need a Bearer token.
    /// They read Request.Body themselves instead of taking bound parameters, so each action
    /// consumes the body stream once through its own StreamReader.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    [ApiController]
    public class AHCCounsellingController : ControllerBase
    {
        #region Property
        /// <summary>
        /// Connection-string options handed to every data, mail, alert and helper object this
        /// controller builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// appSettingsProperties and appSettings are two injections of the same options type.
        /// SendMail gives appSettingsProperties to its own SendAlertRecipient, while the
        /// _sendAlertRecipient property and the data and alert objects get appSettings.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IWebHostEnvironment Environment;
        // Static Property
        public static string StorageConnection { get; private set; }

        #endregion
        //constructor
        public AHCCounsellingController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties,
          IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettings, IWebHostEnvironment webHostEnvironment)
        {
            _context = context;
            _Configuration = configuration;
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            // StorageConnection is static, so every controller construction rewrites the one
            // process-wide value with whatever "appSettings:StorageConnection" holds at that
            // moment.
            StorageConnection = configuration["appSettings:StorageConnection"];
            appSettings = _appSettings;
        }
        #region Object

        /// <summary>
        /// Get a AHCCounselling Object
        /// </summary>
        private AHCCounsellingDB aHCCounselling => new AHCCounsellingDB(strConnectionString, _Configuration, appSettings);

        /// <summary>
        /// Get a AlertNotification Object
        /// </summary>
        public SendAlertRecipient _sendAlertRecipient => new SendAlertRecipient(strConnectionString, appSettings);

        /// <summary>
        /// Get a clConn Object
        /// </summary>
        private clConn clConnObj => new(strConnectionString);

        #endregion
        #region Methods


        /// <summary>
        /// Get AHCCounselling List Method 
        /// </summary>
        /// <returns>
        /// Returns Success response (or) Failure response messages.
        /// </returns>

        [HttpPost]

        public async Task<CommonDataOut> GetAHCCounsellingList()
        {
            // An empty body deserializes to null and is passed to the data layer unchanged.
            // Anything thrown while reading, deserializing or querying lands in the catch and
            // yields the generic failure envelope.
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var requestParams = JsonConvert.DeserializeObject<AHCCounsellingMaster>(data.ToString());

                    var clientDetail = await aHCCounselling.GetAHCCounsellingList(requestParams);

                    var _output = clientDetail;

                    // Only a null result gives StatusCode 0 with no Data; any non-null result,
                    // even an empty list, is reported as "Success".
                    return new CommonDataOut()
                    {
                        Data = (_output != null) ? Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)) : null,
                        StatusCode = (_output != null) ? 1 : 0,
                        StatusMessage = (_output != null) ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the caller only ever sees the fixed
                // text returned below.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, because the using block returns on every path that
            // completes normally.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        [HttpPost]

        public async Task<CommonDataOut> CreateTeamMeeting()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var requestParams = JsonConvert.DeserializeObject<RequestTeamsMeeting>(data.ToString());

                    // The deserialized RequestTeamsMeeting goes straight to
                    // CreateTeamsMeetingAsync, and the null-means-0 rule from
                    // GetAHCCounsellingList applies to its result.
                    var clientDetail = await aHCCounselling.CreateTeamsMeetingAsync(requestParams);

                    var _output = clientDetail;

                    return new CommonDataOut()
                    {
                        Data = _output != null ? Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)) : null,
                        StatusCode = _output != null ? 1 : 0,
                        StatusMessage = _output != null ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }


        [HttpPost]

        public async Task<CommonDataOut> AHCCounsellingDropdownList()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var requestParams = JsonConvert.DeserializeObject<AHCCounsellingDropdown>(data.ToString());

                    // Same read, delegate and null-check sequence as the list action, using an
                    // AHCCounsellingDropdown request model.
                    var clientDetail = await aHCCounselling.AHCCounsellingDropdownList(requestParams);

                    var _output = clientDetail;

                    return new CommonDataOut()
                    {
                        Data = (_output != null) ? Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)) : null,
                        StatusCode = (_output != null) ? 1 : 0,
                        StatusMessage = (_output != null) ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }


        [HttpPost]
        public async Task<CommonDataOut> SendMail()
        {
            try
            {
                // This Common instance gets a null second constructor argument and is used only
                // for the mail-configuration lookup below.
                Common.Common _Commonobj = new Common.Common(strConnectionString, null);
                int Id = 0;
                int MainTypeId = 0;
                AHCCounsellingMaster requestParams;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    requestParams = JsonConvert.DeserializeObject<AHCCounsellingMaster>(data.ToString());
                }

                // Maps the configured provider name to the pair (Id, MainTypeId), and both values
                // are always equal. For example, "mailjet" gives (2, 2) and "microsoft graph api"
                // gives (5, 5). The pair selects the mail-settings row and the send path used
                // later.
                if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() != null)
                {
                    if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "smtp")
                    {
                        Id = 1;
                        MainTypeId = 1;
                    }
                    else if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "mailjet")
                    {
                        MainTypeId = 2;
                        Id = 2;
                    }
                    else if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "mailkit smtp")
                    {
                        MainTypeId = 4;
                        Id = 4;
                    }
                    else if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "microsoft graph api")
                    {
                        MainTypeId = 5;
                        Id = 5;
                    }
                    else
                    {
                        // Any other provider text falls here. This includes a different letter
                        // case such as "SMTP", because == compares strings ordinally and
                        // case-sensitively.
                        MainTypeId = 3;
                        Id = 3;
                    }

                }
                else
                {
                    // The fallback pair (1, 1) is the same one chosen for "smtp".
                    Id = 1;
                    MainTypeId = 1;
                }

                // The template rows are fetched for the configured default organisation, not for
                // the caller's OrgId (see GetEventTemplateData). The same event number 87 is
                // written to the email log further down.
                var ds = await GetEventTemplateData(87);
                // OrgId and UserId are copied into locals here, so the background log task below
                // captures plain values instead of reading the session later.
                var OrgId = SecuritySession.UserProfile.OrgId;
                var UserId = SecuritySession.UserProfile.UserId;

                // Mail settings are looked up for the caller's own organisation, passed as a
                // string, together with the provider pair chosen above.
                var ds1 = await _Commonobj.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), MainTypeId, Id);

                // When CheckDsIsNull returns false, everything up to the send is skipped, yet the
                // method still returns the success envelope further down.
                if (Common.Common.CheckDsIsNull(ds1))
                {
                    // int.Parse and bool.Parse throw on an empty or non-numeric cell. That
                    // exception reaches the catch and turns the whole call into the failure
                    // response.
                    int SMTPPort = int.Parse(ds1.Tables[0].Rows[0]["SMTPPort"].ToString());
                    string FromMail = ds1.Tables[0].Rows[0]["FromMail"].ToString();
                    string SendPassword = ds1.Tables[0].Rows[0]["SendPassword"].ToString();
                    string SendUserName = ds1.Tables[0].Rows[0]["SendUserName"].ToString();

                    string SMTPServer = ds1.Tables[0].Rows[0]["SMTPServer"].ToString();
                    string APIKey = ds1.Tables[0].Rows[0]["APIKey"].ToString();
                    string SecretKey = ds1.Tables[0].Rows[0]["SecretKey"].ToString();
                    bool IsEnable = bool.Parse(ds1.Tables[0].Rows[0]["EnableSSL"].ToString());

                    string htmlBody = "";
                    string htmlSubject = "";

                    // The placeholders are replaced one after another. If a request field is null,
                    // String.Replace treats it as empty, so the placeholder is simply removed from
                    // the text.
                    htmlSubject = ds.Tables[0].Rows[0]["MailSubject"].ToString().Trim().Replace("[EmployeeName]", requestParams.EmployeeName).Replace("[DoctorName]", requestParams.AssignToDoctorName).Replace("[ExtensionNo]", requestParams.DoctorExtensionNo);

                    // The filter string becomes AlertModeId = '1'. When at least one row matches,
                    // the body is taken from the second column (ItemArray[1]) of the first match;
                    // otherwise htmlBody stays empty.
                    DataRow[] dr = ds.Tables[0].Select("AlertModeId = '" + 1 + "'");
                    if (dr.Length > 0)
                    {
                        htmlBody = dr[0].ItemArray[1].ToString().Trim().Replace("[EmployeeName]", requestParams.EmployeeName).Replace("[DoctorName]", requestParams.AssignToDoctorName).Replace("[ExtensionNo]", requestParams.DoctorExtensionNo);

                    }

                    // Only an exact empty string skips sending. A null CompanyEmail passes this
                    // test and is handed to the send and log calls as is.
                    if (requestParams.CompanyEmail != string.Empty)
                    {
                        // A separate client is built here from appSettingsProperties rather than
                        // reusing the _sendAlertRecipient property.
                        var NotificationServiceClient = new SendAlertRecipient(strConnectionString, appSettingsProperties);

                        // Both tasks are started on the thread pool and never awaited. The
                        // response therefore returns without waiting for them, and their
                        // exceptions never reach this method's catch. The subject and body
                        // actually sent are MailSubject and MailTemplate taken from the request.
                        var a = Task.Factory.StartNew(() =>
                        {

                            return NotificationServiceClient.SendExternalEmail(Id, requestParams.CompanyEmail, FromMail, requestParams.MailSubject, requestParams.MailTemplate, requestParams.ccEmail, "", "", APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName);


                        });
                        var b = Task.Factory.StartNew(() =>
                        {
                            // The recipient text joins the two fields. CompanyEmail "p" with
                            // ccEmail "q" gives "To:p;Cc:q", while a blank ccEmail gives just
                            // "To:p".
                            return _sendAlertRecipient.CreateEmailLogs("To:" + requestParams.CompanyEmail + (string.IsNullOrWhiteSpace(requestParams.ccEmail) ? "" : ";Cc:" + requestParams.ccEmail), requestParams.MailTemplate, requestParams.MailSubject, "Custom", 87, OrgId, UserId, requestParams.Id, 0);
                        });
                    }

                }
                // This message is returned whenever no exception occurred, whether or not a send
                // task was started.
                var _output = "Email Send Successfully";

                return new CommonDataOut()
                {
                    Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                    StatusCode = 1,
                    StatusMessage = _output
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Runs the Queries.GetEventTemplate text command for one event under the configured
        /// DefaultOrgId and returns the rows. SendMail reads MailSubject from the first row and
        /// looks up AlertModeId rows in the same table.
        /// </summary>
        public async Task<DataSet> GetEventTemplateData(int EventId)
        {
            DataSet ds = new DataSet();
            // This parse sits outside the try block. A missing or non-numeric DefaultOrgId
            // therefore throws straight to the caller instead of returning an empty DataSet.
            int DefaultOrgId = int.Parse(_Configuration.GetSection("appSettings:DefaultOrgId").Value);
            try
            {
                string spname = Queries.GetEventTemplate;
                // Each clConnObj access builds a new clConn, so the query and its three parameters
                // come from separate instances. The command type is Text, and @rIsautosend is
                // always 1.
                ds = await clConnObj.getDataSetAsync(spname, CommandType.Text,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DefaultOrgId.ToString()),
                        clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId),
                           clConnObj.GetSqlParam("@rIsautosend", SqlDbType.Int, 1));
            }
            catch (Exception ex)
            {
                // On failure the new, table-less DataSet is returned. A caller that indexes
                // Tables[0] will then throw, and that caller's own catch handles it.
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }


        [HttpPost]

        public async Task<CommonDataOut> AHCSubmitCounseling()
        {
            try
            {
                AHCCounsellingMaster aHCCounsellingmaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    aHCCounsellingmaster = JsonConvert.DeserializeObject<AHCCounsellingMaster>(data.ToString());
                }
                // The counselling record is stored first. The alert below runs only after
                // CheckDsIsNull reports that data came back.
                var ds = await aHCCounselling.AHCSubmitCounseling(aHCCounsellingmaster);

                if (Common.Common.CheckDsIsNull(ds))
                {
                    var req = new SMSPredefine();
                    req.FirstAppointmentId = aHCCounsellingmaster.Id;
                    req.ScriptType = "StoredProcedure";
                    req.UserId = aHCCounsellingmaster.CreatedUserId;
                    req.OrgId = (int)aHCCounsellingmaster.OrgId;
                    var alert = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _Configuration, appSettings);
                    // The alert is awaited before the response is built. If it throws, the caller
                    // gets "Please try again" even though the submission has already been saved.
                    await alert.SendAlert(77, req, (int)aHCCounsellingmaster.OrgId, aHCCounsellingmaster.CreatedUserId);

                    var _output = ds;
                    return new CommonDataOut()
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]

        public async Task<CommonDataOut> SubmitDocumentReuploadRemark()
        {
            try
            {
                AHCCounsellingMaster aHCCounsellingmaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    aHCCounsellingmaster = JsonConvert.DeserializeObject<AHCCounsellingMaster>(data.ToString());
                }

                // Stored documents are removed before the remark is saved.
                // DeleteDocumentFromServer catches its own errors and its envelope is discarded
                // here, so the remark is submitted whether or not the deletion worked.
                await DeleteDocumentFromServer(aHCCounsellingmaster);

                // The same model that drove the deletion is passed to the remark submission.
                var ds = await aHCCounselling.SubmitDocumentReuploadRemark(aHCCounsellingmaster);

                if (Common.Common.CheckDsIsNull(ds))
                {
                    var _output = ds;
                    return new CommonDataOut()
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                // "No record found!!!" means CheckDsIsNull rejected the returned DataSet; "Please
                // try again" means an exception occurred.
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]

        public async Task<CommonDataOut> AHCGetReferToDoctorAppointment()
        {
            try
            {
                // No body is read; the query takes no input from the request.
                var ds = await aHCCounselling.AHCGetReferToDoctorAppointment();

                if (Common.Common.CheckDsIsNull(ds))
                {
                    var _output = ds;
                    return new CommonDataOut()
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]

        public async Task<CommonDataOut> AHCGetDoctorReferToCounsellingFilter()
        {
            try
            {

                // Parameterless lookup that follows the same CheckDsIsNull success rule as the
                // other DataSet actions.
                var ds = await aHCCounselling.AHCGetDoctorReferToCounsellingFilter();

                if (Common.Common.CheckDsIsNull(ds))
                {
                    var _output = ds;
                    return new CommonDataOut()
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]

        public async Task<CommonDataOut> GetReferToDoctorCentralTeam()
        {
            try
            {
                // Parameterless lookup with the same envelope rules as the other DataSet actions.
                var ds = await aHCCounselling.GetReferToDoctorCentralTeam();

                if (Common.Common.CheckDsIsNull(ds))
                {
                    var _output = ds;
                    return new CommonDataOut()
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]

        public async Task<CommonDataOut> GetHealthIndicatorBasedOnSiteDoctor()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var aHCCounsellingmaster = JsonConvert.DeserializeObject<AHCCounsellingMaster>(data.ToString());

                    // Only EmployeeId is taken from the body. A null or empty body makes this line
                    // throw, and the caller gets "Please try again".
                    var ds = await aHCCounselling.GetHealthIndicatorBasedOnSiteDoctor(aHCCounsellingmaster.EmployeeId);

                    if (Common.Common.CheckDsIsNull(ds))
                    {
                        var _output = ds;
                        return new CommonDataOut()
                        {
                            Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]

        public async Task<CommonDataOut> GetDoctorCentralCounsellingTeam()
        {
            try
            {
                // Parameterless lookup with the same envelope rules as the other DataSet actions.
                var ds = await aHCCounselling.GetDoctorCentralCounsellingTeam();

                if (Common.Common.CheckDsIsNull(ds))
                {
                    var _output = ds;
                    return new CommonDataOut()
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]

        public async Task<CommonDataOut> AHCCounsellingReferDoctor()
        {
            try
            {
                AHCCounsellingMaster aHCCounsellingMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    aHCCounsellingMaster = JsonConvert.DeserializeObject<AHCCounsellingMaster>(data.ToString());
                }
                var result = await aHCCounselling.AHCCounsellingReferDoctor(aHCCounsellingMaster);

                // Any result of zero or less skips both the alert and the success envelope. It
                // falls through to "Please try again" rather than a "No record found" message.
                if (result > 0)
                {
                    var alert = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _Configuration, appSettings);

                    var req = new SMSPredefine();
                    req.FirstAppointmentId = aHCCounsellingMaster.Id;
                    req.ScriptType = "StoredProcedure";
                    req.UserId = aHCCounsellingMaster.CreatedUserId;
                    req.OrgId = (int)aHCCounsellingMaster.OrgId;
                    // As in AHCSubmitCounseling, the alert is awaited, so an alert failure
                    // replaces the success response even though the referral is already stored.
                    await alert.SendAlert(78, req, (int)aHCCounsellingMaster.OrgId, aHCCounsellingMaster.CreatedUserId);

                    var _output = result;
                    return new CommonDataOut()
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]

        public async Task<CommonDataOut> BindAllOtherDropdownList()
        {
            try
            {
                // The data call is synchronous, so this action never actually awaits anything.
                var clientDetail = aHCCounselling.BindAllOtherDropdownList();
                var _output = clientDetail;

                return new CommonDataOut()
                {
                    Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                    StatusCode = (_output.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (_output.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Removes a counselling record's stored files and then its database references. It builds
        /// two paths, one for the appointment and one for the history data, deletes whatever exists
        /// locally, asks blob storage to delete the same paths, and finally calls the database
        /// delete. All errors are caught and returned as StatusCode 0 instead of being thrown.
        /// </summary>
        public async Task<CommonDataOut> DeleteDocumentFromServer(AHCCounsellingMaster aHCCounsellingMaster)
        {
            try
            {
                Helper helper = new Helper(strConnectionString);

                int OrgId = SecuritySession.UserProfile.OrgId;
                long Id = aHCCounsellingMaster.Id;
                // Fixed folder name that forms the middle segment of the appointment path.
                string Folder = "ProviderAppointmentDocuments";

                string ExaminationTypeText = aHCCounsellingMaster.ExaminationType;
                string SetupId = aHCCounsellingMaster.SetupId;
                string PermanentProvider = aHCCounsellingMaster.EmployeeCode;

                // Specify the paths to the directories you want to delete
                string contentPath = @"~/Content/";
                // Check the configuration type
                var log = helper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                // A missing setting or "Local Drive" gives "~/Content/". Unrecognised values keep
                // that same default, because contentPath was already set to it above.
                if (log == null || log == "Local Drive")
                {
                    // System.IO does not expand "~". The path is therefore relative and resolves
                    // against the process's current directory, both for File and Directory calls
                    // and inside IsWithinFolder.
                    contentPath = @"~/Content/";
                }
                else if (log == "Different Drive")
                {
                    // DocumentPath gets a trailing "/" appended, so every composed path still has
                    // a separator before the OrgId.
                    contentPath = _Configuration["appSettings:DocumentPath"] + @"/";
                }
                else if (log == "Azure")
                {
                    // Uses a relative "Content/" root without "~".
                    contentPath = @"Content/";
                }
                // For example, with OrgId 12, Id 345, ExaminationType "E", SetupId "S" and
                // EmployeeCode "C" under "Content/", the paths are "Content/12/HistoryData/E/S/C"
                // and "Content/12/ProviderAppointmentDocuments/345".
                var _HistoryDataDirectoryPath = $"{contentPath}{OrgId}/HistoryData/{ExaminationTypeText}/{SetupId}/{PermanentProvider}";
                var _directoryPath = $"{contentPath}{OrgId}/{Folder}/{Id}";
                // The history path is built from request fields, so it is checked against its
                // organisation's HistoryData folder before any history deletion is attempted.
                bool historyPathInFolder = IsWithinFolder($"{contentPath}{OrgId}/HistoryData", _HistoryDataDirectoryPath);

                // Check if the file exists before attempting to delete it
                if (System.IO.File.Exists(_directoryPath))
                {
                    // File.Exists is true only for a file. If _directoryPath names a directory,
                    // this branch is skipped and the else branch is tried.
                    System.IO.File.Delete(_directoryPath); // Delete the file
                }
                else if (historyPathInFolder && Directory.Exists(_HistoryDataDirectoryPath))
                {
                    // The history directory is removed recursively, but only when the appointment
                    // path was not an existing file and the containment check passed.
                    Directory.Delete(_HistoryDataDirectoryPath, true);
                }
                // The blob delete is attempted for the appointment path under every upload
                // configuration, not just "Azure".
                AzureStorageProvider.DeleteFile(_directoryPath);
                if (historyPathInFolder)
                {
                    AzureStorageProvider.DeleteFile(_HistoryDataDirectoryPath);
                }

                // The returned DataSet is not inspected; reaching the next line is enough to
                // report success.
                var ds = await aHCCounselling.DeleteDocumentFromAHCReportReviewAndExamination(aHCCounsellingMaster);

                return new CommonDataOut() { StatusCode = 1, StatusMessage = "File deleted successfully" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The error is reported in the returned envelope, and nothing is rethrown to the
                // caller.
                return new CommonDataOut() { StatusCode = 0, StatusMessage = "Error occurred during file deletion" };
            }
        }

        /// <summary>
        /// Returns true only when path lies strictly inside basePath after both are made absolute
        /// and normalised. With base "Content/12/HistoryData", the path
        /// "Content/12/HistoryData/../x/y" normalises to "Content/12/x/y" and gives false. Three
        /// empty fields produce "Content/12/HistoryData///", which trims back to the base itself
        /// and also gives false.
        /// </summary>
        private static bool IsWithinFolder(string basePath, string path)
        {
            // A trailing separator is added after trimming, so a sibling folder such as
            // "HistoryData2" cannot match by prefix.
            string fullBase = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // The length test excludes the base folder itself. The comparison is ordinal, so a
            // difference in letter case makes the check fail.
            return fullPath.Length > fullBase.Length && fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }
        #endregion
    }
}
