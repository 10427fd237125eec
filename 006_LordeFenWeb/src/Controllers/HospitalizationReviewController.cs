/*
 * Serves a versioned, bearer-authenticated HTTP API for hospitalization review work. Most POST
 * actions read the request body as JSON, pass the resulting object to a HospitalizationReviewDB
 * data layer, and wrap the outcome in a CommonDataOut. Its Data is the serialized result passed
 * through EncryptAPIData_unicode, and its StatusCode is 1 on success and 0 otherwise. Actions that
 * change review state then raise alert event 108 or 109 through AlertNotification, while SendMail
 * picks a mail provider from configuration, loads its settings and starts sending in the
 * background. Each POST action catches its own exceptions, logs them with Serilog and returns a
 * fixed failure message instead of throwing.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.ClaimIntimationDA;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Data;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Components;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{

    /// <summary>
    /// The route is built from the API version, the controller name without its Controller suffix,
    /// and the action name, so SendMail is reached under
    /// api/v{version}/HospitalizationReview/SendMail. Only Bearer-authenticated callers get
    /// through. Every action is POST, including those that read no body.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    public class HospitalizationReviewController : ControllerBase
    {
        /// <summary>
        /// Connection-string options handed to every data-layer, connection and alert object this
        /// controller creates, so all of them talk to the same databases.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Static, so it is shared by all controller instances and is overwritten from
        /// configuration each time a controller is constructed.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Same options type as appSettingsProperties. This one feeds AlertNotification and the
        /// _sendAlertRecipient property, while appSettingsProperties feeds the SendAlertRecipient
        /// built inside SendMail.
        /// </summary>
        private readonly IOptions<AppSettings> appSettings;
        private readonly IWebHostEnvironment Environment;
        public HospitalizationReviewController(
            IOptions<ConnectionStrings> _strConnectionString,
            IOptions<AppSettings> _appSettingsProperties,
            IHttpContextAccessor context, IConfiguration configuration,
            IOptions<AppSettings> _appSettings,
            IWebHostEnvironment webHostEnvironment)
        {
            _context = context;
            this._Configuration = configuration;
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            // Read straight from the appSettings:StorageConnection key rather than through the
            // options objects. A missing key leaves it null.
            StorageConnection = configuration["appSettings:StorageConnection"];
            appSettings = _appSettings;
        }

        /// <summary>
        /// Each access constructs a fresh HospitalizationReviewDB with the current connection
        /// strings and configuration, so no state carries over between calls, even within one
        /// action.
        /// </summary>
        private LordeFen.Infrastructure.Business.Support.ClaimIntimationDA.HospitalizationReviewDB hospitalizationReview
        {
            get { return new LordeFen.Infrastructure.Business.Support.ClaimIntimationDA.HospitalizationReviewDB(strConnectionString, _Configuration); }
        }

        /// <summary>
        /// Like hospitalizationReview, each access builds a new SendAlertRecipient. SendMail uses
        /// it only to write the email log entry.
        /// </summary>
        public LordeFen.Infrastructure.Component.Alert.AlertProcessor.SendAlertRecipient _sendAlertRecipient { get { return new LordeFen.Infrastructure.Component.Alert.AlertProcessor.SendAlertRecipient(strConnectionString, appSettings); } }


        #region class funtion
        /// <summary>
        /// Each access returns a new clConn. GetEventTemplateData reads it four times, once for the
        /// query and once per parameter, so each of those uses gets its own instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }


        /// <summary>
        /// Returns the review list for the filter in the body. The status depends only on whether
        /// the data layer returned null: an empty list still yields StatusCode 1 and "Success" with
        /// an encrypted empty JSON array.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut> GetHospitalizationReviewList()
        {

            try
            {
                string _cryptojson;
                // Disposing the StreamReader also closes Request.Body, so the body can be read
                // only once per request.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    _cryptojson = await sr.ReadToEndAsync();
                }

                // The body is deserialized directly as JSON, so it must already be plain JSON when
                // the action reads it. Malformed JSON throws and ends in the failure response, and
                // an empty body yields null, which is passed on to the data layer as is.
                HospitalizationReview _IntimationRequest = JsonConvert.DeserializeObject<HospitalizationReview>(_cryptojson.ToString());


                List<HospitalizationReview> HospitalizationReviewresult = await hospitalizationReview.GetIntimationDetailsList(_IntimationRequest);
                return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    Data = (HospitalizationReviewresult != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HospitalizationReviewresult)) : null),
                    StatusCode = (HospitalizationReviewresult != null ? 1 : 0),
                    StatusMessage = (HospitalizationReviewresult != null ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Creates a Teams meeting from the posted RequestTeamsMeeting and returns the
        /// TeamMeetingResponse. A null response is reported as "No record found!!!" with status 0
        /// rather than as a failure.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut> CreateTeamMeeting()
        {

            try
            {
                string _cryptojson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    _cryptojson = await sr.ReadToEndAsync();
                }

                RequestTeamsMeeting _TeamMeeting = JsonConvert.DeserializeObject<RequestTeamsMeeting>(_cryptojson.ToString());

                TeamMeetingResponse result = await hospitalizationReview.CreateTeamsMeetingAsync(_TeamMeeting);
                return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    Data = (result != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null),
                    StatusCode = (result != null ? 1 : 0),
                    StatusMessage = (result != null ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }


        /// <summary>
        /// Loads dropdown entries filtered by the posted HospitalizationReviewDropdown. As with the
        /// review list, only a null result gives status 0.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut> AHCCounsellingDropdownList()
        {

            try
            {
                string _cryptojson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    _cryptojson = await sr.ReadToEndAsync();
                }

                HospitalizationReviewDropdown _Dropdown = JsonConvert.DeserializeObject<HospitalizationReviewDropdown>(_cryptojson.ToString());


                List<HospitalizationReviewDropdown> result = await hospitalizationReview.AHCCounsellingDropdownList(_Dropdown);
                return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    Data = (result != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null),
                    StatusCode = (result != null ? 1 : 0),
                    StatusMessage = (result != null ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Resolves the mail provider, loads that provider's settings for the caller's
        /// organization, and queues one email plus one log entry built from the posted review. The
        /// message subject and body come from the request itself.
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut> SendMail()
        {
            // Declared outside the try so the lambdas started later can capture them; each is
            // assigned before any use inside the try.
            int Id; int OrgId; Int64 UserId;
            #region snippet_SendMail
            try
            {
                LordeFen.Core.Common.Common _Commonobj = new LordeFen.Core.Common.Common(strConnectionString, null);
                Id = 0;
                int MainTypeId = 0;
                string _cryptojson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    _cryptojson = await sr.ReadToEndAsync();

                }

                HospitalizationReview _intimationReview = JsonConvert.DeserializeObject<HospitalizationReview>(_cryptojson.ToString());
                // Maps the configured provider name to both the provider Id and MainTypeId. For
                // example "mailkit smtp" gives 4 and 4, "microsoft graph api" gives 5 and 5, and
                // any unrecognized name falls to 3. The config value is looked up again for every
                // comparison.
                if (LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() != null)
                {
                    if (LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "smtp")
                    {
                        Id = 1;
                        MainTypeId = 1;
                    }
                    else if (LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "mailjet")
                    {
                        MainTypeId = 2; Id = 2;
                    }
                    else if (LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "mailkit smtp")
                    {
                        MainTypeId = 4; Id = 4;
                    }
					else if (LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "microsoft graph api")
					{
						MainTypeId = 5; Id = 5;
					}
					else
                    {
                        MainTypeId = 3; Id = 3;
                    }

                }
                else
                {
                    // Reached only when the provider value's ToString() is null, in which case the
                    // plain smtp pairing 1 and 1 is used.
                    Id = 1; MainTypeId = 1;
                }
                // Template data for event 108 is loaded under the default organization from
                // configuration, not the session organization used for the mail settings below.
                DataSet ds = await GetEventTemplateData(108);
                // The session user profile supplies the organization and user ids for the mail
                // configuration lookup and for the email log written afterwards.
                OrgId = SecuritySession.UserProfile.OrgId;
                UserId = SecuritySession.UserProfile.UserId;
                // Both MainTypeId and Id select which mail configuration rows come back. Id is
                // passed again to SendExternalEmail so the sender uses the same provider.
                DataSet _ds_SMTConfiguration = await _Commonobj.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), MainTypeId, Id);// 1 for smtp 2 for mailjet
                // When CheckDsIsNull returns false, no mail is queued and execution goes straight
                // to the success response below.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(_ds_SMTConfiguration))
                {
                    #region fill data
                    // Only the first row of the first table is used. A non-numeric SMTPPort or a
                    // non-boolean EnableSSL throws here and produces the failure response.
                    int SMTPPort = int.Parse(_ds_SMTConfiguration.Tables[0].Rows[0]["SMTPPort"].ToString());
                    string FromMail = _ds_SMTConfiguration.Tables[0].Rows[0]["FromMail"].ToString();
                    string SendPassword = _ds_SMTConfiguration.Tables[0].Rows[0]["SendPassword"].ToString();
                    string SendUserName = _ds_SMTConfiguration.Tables[0].Rows[0]["SendUserName"].ToString();
                    string SMTPServer = _ds_SMTConfiguration.Tables[0].Rows[0]["SMTPServer"].ToString();
                    string APIKey = _ds_SMTConfiguration.Tables[0].Rows[0]["APIKey"].ToString();
                    string SecretKey = _ds_SMTConfiguration.Tables[0].Rows[0]["SecretKey"].ToString();
                    bool IsEnable = bool.Parse(_ds_SMTConfiguration.Tables[0].Rows[0]["EnableSSL"].ToString());

                    #endregion

                    #region send email
                    string SMSTemplate = ""; string Subject = "";
                    // Fills the placeholders in the template subject from the posted review. The
                    // ToString calls throw if EmployeeName-related fields such as AssignedDoctor
                    // are null, which ends in the failure response.
                    Subject = ds.Tables[0].Rows[0]["MailSubject"].ToString().Trim().Replace("[RecipientName]", _intimationReview.EmployeeName).Replace("[DoctorName]", _intimationReview.AssignedDoctor.ToString()).Replace("[Extension]", _intimationReview.OracleMobile).Replace("[BeneficiaryName]", _intimationReview.BeneficiaryName ?? "");

                    DataRow[] drController = ds.Tables[0].Select("AlertModeId = '" + 1.ToString() + "'");
                    if (drController.Length > 0)
                    {
                        SMSTemplate = drController[0].ItemArray[1].ToString().Trim().Replace("[RecipientName]", _intimationReview.EmployeeName).Replace("[DoctorName]", _intimationReview.AssignedDoctor).Replace("[Relationship]", _intimationReview.Relation).Replace("[Extension]", _intimationReview.DoctorExtensionNo).Replace("[MobileNumber]", _intimationReview.DoctorMobileNumber).Replace("[BeneficiaryName]", _intimationReview.BeneficiaryName); ;
                    }
                    // Only an exact empty string skips sending; a null CompanyEmail still passes
                    // this check.
                    if (_intimationReview.CompanyEmail != string.Empty)
                    {
                        // Built with appSettingsProperties, unlike the _sendAlertRecipient
                        // property, which uses appSettings.
                        SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(strConnectionString, appSettingsProperties);

                        // Started without awaiting, so the response returns before delivery
                        // finishes, and exceptions thrown inside the task never reach this
                        // method's catch. The caller's MailSubject, MailTemplate and ccEmail go
                        // out as is, with the provider settings read above.
                        Task.Factory.StartNew(() => NotificationServiceClient.SendExternalEmail(Id, _intimationReview.CompanyEmail, FromMail, _intimationReview.MailSubject, _intimationReview.MailTemplate, _intimationReview.ccEmail, "", "", APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName));

                        // Logs the recipients as a single string, for example To:x plus ;Cc:y when
                        // ccEmail is not blank, or just To:x when it is. The entry is tagged
                        // "Custom" with event 108 and the review's IntimationId. Like the send,
                        // this runs unawaited.
                        Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs("To:" + _intimationReview.CompanyEmail + (string.IsNullOrWhiteSpace(_intimationReview.ccEmail) ? "" : ";Cc:" + _intimationReview.ccEmail), _intimationReview.MailTemplate, _intimationReview.MailSubject, "Custom", 108, OrgId, UserId, 0, _intimationReview.IntimationId));
                    }
                    #endregion
                }

                // The same success text is returned whether a mail was queued, skipped for an
                // empty address, or skipped because no configuration was found.
                string Results;
                Results = "Email Send Successfully";
                return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Results)),
                    StatusCode = 1,
                    StatusMessage = Results,
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            #endregion
        }



        /// <summary>
        /// Runs the event-template query for the given event id under the default organization,
        /// with auto-send fixed to 1. On a query failure it logs and returns an empty DataSet,
        /// whose missing Tables[0] will make any caller that indexes it throw.
        /// </summary>
        public async Task<DataSet> GetEventTemplateData(int EventId)
        {

            // The organization id is parsed outside the try, so a missing or non-numeric
            // appSettings:DefaultOrgId throws to the caller instead of being logged here.
            DataSet ds = new DataSet(); int ORGID = int.Parse(_Configuration.GetSection("appSettings:DefaultOrgId").Value);
            try
            {
                string _strSql = mr.avex.s;
                // Runs as plain SQL text with three integer parameters. The organization id is
                // passed as its string form, while the event id and auto-send flag are passed as
                // integers.
                ds = await clConnObj.getDataSetAsync(_strSql, CommandType.Text
                    , new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ORGID.ToString())
                     , clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId)
                        , clConnObj.GetSqlParam("@rIsautosend", SqlDbType.Int, 1)

                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Saves the posted remark and, when the data layer reports rows, raises alert 108 for the
        /// review before answering. The whole DataSet is serialized into the encrypted Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MedicalReviewSubmitRemark()
        {

            try
            {
                string _cryptojson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    _cryptojson = await sr.ReadToEndAsync();
                }

                HospitalizationReview _counsellingmaster = JsonConvert.DeserializeObject<HospitalizationReview>(_cryptojson.ToString());

                DataSet DSresult = await hospitalizationReview.MedicalReviewSubmitRemark(_counsellingmaster);
                if (LordeFen.Core.Common.Common.CheckDsIsNull(DSresult) == true)
                {

                    // The review's Id travels as FirstAppointmentId, and the alert is tagged to
                    // the review's creating user and organization.
                    SMSPredefine parameters = new SMSPredefine();
                    parameters.FirstAppointmentId = _counsellingmaster.Id;
                    parameters.ScriptType = "StoredProcedure";
                    parameters.UserId = _counsellingmaster.CreatedUserId;
                    parameters.OrgId = (int)_counsellingmaster.OrgId;
                    AlertNotification _NotificationServiceClient = new AlertNotification(strConnectionString, _Configuration, appSettings);
                    // The alert runs after the remark is stored. If it throws, the catch returns
                    // "Please try again" even though the save has already happened.
                    await _NotificationServiceClient.SendAlert(108, parameters, (int)_counsellingmaster.OrgId, _counsellingmaster.CreatedUserId);
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                    {

                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((DSresult))),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }
                else
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            // This group of actions uses "Please try again" as its failure text, unlike the list
            // and mail actions above.
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Takes no request body. The data layer's DataSet is returned in full when CheckDsIsNull
        /// returns true; otherwise "No record found!!!" is returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AHCGetReferToDoctorAppointment()
        {

            try
            {
                DataSet DSresult = await hospitalizationReview.AHCGetReferToDoctorAppointment();
                if (LordeFen.Core.Common.Common.CheckDsIsNull(DSresult) == true)
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                    {

                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((DSresult))),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }
                else
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Same pattern as AHCGetReferToDoctorAppointment: no input, and the whole DataSet is
        /// serialized when CheckDsIsNull returns true.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AHCGetDoctorReferToCounsellingFilter()
        {

            try
            {
                DataSet DSresult = await hospitalizationReview.AHCGetDoctorReferToCounsellingFilter();
                if (LordeFen.Core.Common.Common.CheckDsIsNull(DSresult) == true)
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                    {

                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((DSresult))),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }
                else
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Same no-input pattern, returning the central team data set or "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetReferToDoctorCentralTeam()
        {

            try
            {
                DataSet DSresult = await hospitalizationReview.GetReferToDoctorCentralTeam();
                if (LordeFen.Core.Common.Common.CheckDsIsNull(DSresult) == true)
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                    {

                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((DSresult))),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }
                else
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Same no-input pattern, returning the doctor's hospitalization review data set.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDoctorHospitalizationReview()
        {

            try
            {
                DataSet DSresult = await hospitalizationReview.GetDoctorHospitalizationReview();
                if (LordeFen.Core.Common.Common.CheckDsIsNull(DSresult) == true)
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                    {

                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((DSresult))),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }
                else
                {
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Records the referral of the posted review to a doctor. Only a positive result count
        /// leads to alert 109 and a success reply carrying that count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HospitalizationReviewReferDoctor()
        {

            try
            {
                string _cryptojson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    _cryptojson = await sr.ReadToEndAsync();
                }

                HospitalizationReview _hospitalizationReview = JsonConvert.DeserializeObject<HospitalizationReview>(_cryptojson.ToString());
                int result = await hospitalizationReview.HospitalizationReviewReferDoctor(_hospitalizationReview);
                if (result > 0)
                {
                    #region Send Alert                      
                    SMSPredefine parameters = new SMSPredefine();
                    // The single review Id is passed as a string through MultipleIds rather than
                    // as FirstAppointmentId, and the event is tagged "Custom".
                    parameters.MultipleIds = _hospitalizationReview.Id.ToString();
                    parameters.ScriptType = "StoredProcedure";
                    parameters.UserId = _hospitalizationReview.CreatedUserId;
                    parameters.OrgId = (int)_hospitalizationReview.OrgId;
                    parameters.SourceEvent = "Custom";
                    // Forwards which assign button the caller used, so the alert can tell
                    // hospital-assigned referrals apart.
                    parameters.hospitalAssignbutton = _hospitalizationReview.hospitalAssignButton;
                    AlertNotification _NotificationServiceClient = new AlertNotification(strConnectionString, _Configuration, appSettings);

                    //patients refer to doctor alert
                    await _NotificationServiceClient.SendAlert(109, parameters, (int)_hospitalizationReview.OrgId, _hospitalizationReview.CreatedUserId);

                    #endregion
                    return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                    {

                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((result))),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };




                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            // Also reached when the data layer returns zero or a negative count, so no alert is
            // sent and the caller cannot tell that case from an exception.
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }


        /// <summary>
        /// Calls the data layer synchronously. Success depends on the first table having rows, and
        /// a DataSet with no tables throws at Tables[0], which ends in "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindAllOtherDropdownList()
        {

            try
            {
                DataSet DSresult = hospitalizationReview.BindAllOtherDropdownList();
                return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((DSresult))),
                    StatusCode = DSresult.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = DSresult.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        #endregion
        /// <summary>
        /// Returns the export version of the review list as a DataSet. As with the list action,
        /// only a null DataSet gives status 0, so a DataSet with empty tables still reports
        /// "Success".
        /// </summary>
        [HttpPost]
        public async Task<LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut> GetHospitalizationReviewListExport()
        {

            try
            {
                string _cryptojson;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    _cryptojson = await sr.ReadToEndAsync();
                }

                HospitalizationReview _IntimationRequest = JsonConvert.DeserializeObject<HospitalizationReview>(_cryptojson.ToString());


                DataSet HospitalizationReviewresult = await hospitalizationReview.GetIntimationDetailsExportButtoList(_IntimationRequest);
                return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    Data = (HospitalizationReviewresult != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((HospitalizationReviewresult))) : null),
                    StatusCode = (HospitalizationReviewresult != null ? 1 : 0),
                    StatusMessage = (HospitalizationReviewresult != null ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
    }
}
