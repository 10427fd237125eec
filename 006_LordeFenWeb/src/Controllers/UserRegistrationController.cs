/*
 * Exposes versioned POST endpoints for user sign-up. Each reads a request body that is a JSON
 * string holding encrypted text, decrypts it into a RegisterUser, and passes it to a RegisterUsers
 * service built on the connection strings chosen by the OrgId request header. Registration and
 * resend also send an OTP alert through AlertNotification, using event templates from AlertDB.
 * Every endpoint clears or wraps its service result, serializes it, encrypts it into
 * CommonDataOut.Data, and copies the status code and message alongside. Any exception is logged
 * and the endpoint returns the CommonDataOut it has built up to that point.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using System.Data;
using System.IO;
using LordeFen.Portal.Portal.Service;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using LordeFen.Infrastructure;
using Asp.Versioning;

namespace LordeFen.Web.Controllers
{
    #region UserRegistration
    /// <summary>
    /// The route takes both version and action name from the URL, so each public method here is
    /// reached as its own path under the controller segment.
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    [ApiVersion("1.0")]
    public class UserRegistrationController : ControllerBase
    {
        /// <summary>
        /// Connection strings resolved per request from the OrgId header rather than taken as
        /// injected, so every service client below talks to that organisation's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSettings;

        /// <summary>
        /// The OrgId header must hold an integer: int.Parse throws while the controller is being
        /// built, before any action runs, when it is absent or not numeric.
        /// </summary>
        public UserRegistrationController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _Configuration, IOptions<AppSettings> _appSettings, IHttpContextAccessor context)
        {
            this.strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            this.configuration = _Configuration;
            this.appSettings = _appSettings;
        }

        /// <summary>
        /// Each read builds a fresh RegisterUsers over the per-request connection strings; nothing
        /// is cached between calls.
        /// </summary>
        private RegisterUsers ActivityServiceClient
        {
            get
            {
                return new RegisterUsers(strConnectionString, configuration);
            }
        }

        /// <summary>
        /// Returns a new AlertNotification on every access, so the SMS-and-email path in
        /// RegisterUser builds two separate instances.
        /// </summary>
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient
        {
            get
            {
                return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, configuration, appSettings);
            }
        }

        private Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }

        }

        /// <summary>
        /// Fresh AlertDB per access, used only to look up event templates.
        /// </summary>
        private LordeFen.Infrastructure.Component.AlertDA.AlertDB AlertServiceClient
        {
            get
            {
                return new LordeFen.Infrastructure.Component.AlertDA.AlertDB(strConnectionString);
            }
        }


        /// <summary>
        /// Registers the user, then, when the service reports status 1 or 2, fills the sign-up OTP
        /// into the alert templates and sends it by SMS, email or both, as SendSingupOTPOn selects.
        /// The alert outcome replaces the service's status code and message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RegisterUser()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            RegisterNewUserOut RegisterUserOutObj = new RegisterNewUserOut();


            try
            {
                RegisterUser RegisterUserInObj;

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var restResult = await reader.ReadToEndAsync();
                    var objResult = restResult;

                    // The body is a JSON string literal, so it is first unwrapped to plain text: a
                    // body of "\"xyz\"" becomes xyz. That text is then decrypted, and the
                    // decrypted JSON is bound to RegisterUser.
                    objResult = JsonConvert.DeserializeObject<string>(objResult.ToString());
                    objResult = Common.DecryptAPIString_unicode(objResult);

                    RegisterUserInObj = JsonConvert.DeserializeObject<RegisterUser>(objResult.ToString());
                }



                // Only status codes 1 and 2 from the service lead to an OTP being sent; any other
                // code is passed straight through to the response.
                RegisterNewUserOut registerUserOut = await ActivityServiceClient.RegisterUser(RegisterUserInObj);
                RegisterUserOutObj = registerUserOut;
                if (RegisterUserOutObj.StatusCode == 1 || RegisterUserOutObj.StatusCode == 2)
                {
                    #region OtpMessageAlert

                    // Two tables with the same four columns. nDt carries the mode 1 template and
                    // ends up in dsNew for SendEmail; nDt1 carries the mode 2 template and ends up
                    // in dsNew1 for SendSMS.
                    DataTable nDt = new DataTable();
                    nDt.Columns.Add("MobileNo", typeof(String));
                    nDt.Columns.Add("EmailId", typeof(String));
                    nDt.Columns.Add("MsgText", typeof(String));
                    nDt.Columns.Add("Subject", typeof(String));

                    DataTable nDt1 = new DataTable();
                    nDt1.Columns.Add("MobileNo", typeof(String));
                    nDt1.Columns.Add("EmailId", typeof(String));
                    nDt1.Columns.Add("MsgText", typeof(String));
                    nDt1.Columns.Add("Subject", typeof(String));

                    // Missing contact fields become empty strings, so the rows added below never
                    // hold null for MobileNo or EmailId.
                    string sEmailId = string.Empty;
                    string sMobileNumber = string.Empty;

                    if (!string.IsNullOrEmpty(RegisterUserInObj.EmailId))
                    {
                        sEmailId = RegisterUserInObj.EmailId;
                    }

                    if (!string.IsNullOrEmpty(RegisterUserInObj.MobileNumber))
                    {
                        sMobileNumber = RegisterUserInObj.MobileNumber;
                    }

                    Core.Components.AlertBE.EventTemplate EventTemplateData = new Core.Components.AlertBE.EventTemplate();
                    EventTemplateData.OrgId = RegisterUserInObj.OrgId;
                    // Event 35 is the sign-up OTP event, also passed to every send call below.
                    EventTemplateData.EventId = 35; //OTP ALERT For Sign up




                    // Runs the template lookup on a thread-pool thread. Inside it, .Result waits
                    // for CheckEventTemplate's task, and the outer await yields the list.
                    var templist = await Task.Run(() => AlertServiceClient.CheckEventTemplate(EventTemplateData).Result);

                    // No templates for the organisation and event means nothing is sent, and the
                    // response reports "Template is not set" with status 0.
                    if (templist != null && templist.Count > 0)
                    {
                        // FirstOrDefault gives null when no mode 1 template exists. The
                        // null-conditional Replace then keeps message null, and the row is still
                        // added with a null MsgText.
                        string message = templist.Where(m => m.AlertModeId == 1).Select(m => m.Template).FirstOrDefault();

                        // Replaces every [OTP] placeholder with the OTP the service generated;
                        // "Code [OTP]" with OTP 4821 becomes "Code 4821".
                        message = message?.Replace("[OTP]", RegisterUserOutObj.MobileOTP);

                        nDt.Rows.Add(sMobileNumber, sEmailId, message, "OTP");


                        DataSet dsNew = new DataSet();
                        dsNew.Tables.Add(nDt);

                        message = templist.Where(m => m.AlertModeId == 2).Select(m => m.Template).FirstOrDefault();

                        message = message?.Replace("[OTP]", RegisterUserOutObj.MobileOTP);

                        nDt1.Rows.Add(sMobileNumber, sEmailId, message, "OTP");

                        DataSet dsNew1 = new DataSet();
                        dsNew1.Tables.Add(nDt1);

                        // Both results start as freshly constructed objects. A branch that does
                        // not send leaves its object untouched, and the status checks below then
                        // read that untouched object's StatusId.
                        Core.Framework.UtilityBE.StatusInfo StatusInfoData1 = new Core.Framework.UtilityBE.StatusInfo();

                        Core.Framework.UtilityBE.StatusInfo StatusInfoData2 = new Core.Framework.UtilityBE.StatusInfo();

                        if (dsNew != null && dsNew.Tables.Count > 0 && dsNew.Tables[0].Rows.Count > 0)
                        {
                            // SendSingupOTPOn picks the channel: 1 sends SMS, 2 sends email, 3
                            // sends both. Each case also needs a non-empty OTP. Case 1 needs a
                            // mobile number, while cases 2 and 3 need an email address.
                            if (!string.IsNullOrEmpty(RegisterUserOutObj.MobileOTP) && !string.IsNullOrEmpty(RegisterUserInObj.MobileNumber) && RegisterUserInObj.SendSingupOTPOn == 1)
                            {
                                // The alert is sent under the organisation id from app settings,
                                // not the OrgId in the request, so DefaultOrgId must parse as an
                                // integer.
                                StatusInfoData1 = await AlertNotificationClient.SendSMS(dsNew1, "Custom", 35, int.Parse(appSettings.Value.DefaultOrgId), 1);
                            }
                            else if (!string.IsNullOrEmpty(RegisterUserOutObj.MobileOTP) && !string.IsNullOrEmpty(RegisterUserInObj.EmailId) && RegisterUserInObj.SendSingupOTPOn == 2)
                            {
                                StatusInfoData2 = await AlertNotificationClient.SendEmail(dsNew, "Custom", 35, int.Parse(appSettings.Value.DefaultOrgId), 1);
                            }
                            else if (!string.IsNullOrEmpty(RegisterUserOutObj.MobileOTP) && !string.IsNullOrEmpty(RegisterUserInObj.EmailId) && RegisterUserInObj.SendSingupOTPOn == 3)
                            {
                                StatusInfoData1 = await AlertNotificationClient.SendSMS(dsNew1, "Custom", 35, int.Parse(appSettings.Value.DefaultOrgId), 1);
                                StatusInfoData2 = await AlertNotificationClient.SendEmail(dsNew, "Custom", 35, int.Parse(appSettings.Value.DefaultOrgId), 1);
                            }
                        }

                        // Merges the two send results. Any channel reporting StatusId 1 yields
                        // status 1 with a message naming the channels that succeeded. Every other
                        // combination, including values other than 0 and 1, falls to "Please try
                        // Again" with status 0.
                        if (StatusInfoData1.StatusId == 1 && StatusInfoData2.StatusId == 1)
                        {
                            RegisterUserOutObj.StatusCode = 1;
                            RegisterUserOutObj.StatusMessage = "OTP is sent to your Mobile Number & Email";
                        }
                        else if (StatusInfoData1.StatusId == 1 && StatusInfoData2.StatusId == 0)
                        {
                            RegisterUserOutObj.StatusCode = 1;
                            RegisterUserOutObj.StatusMessage = "OTP is sent to your Mobile Number";
                        }
                        else if (StatusInfoData1.StatusId == 0 && StatusInfoData2.StatusId == 1)
                        {
                            RegisterUserOutObj.StatusCode = 1;
                            RegisterUserOutObj.StatusMessage = "OTP is sent to your Email";
                        }
                        else
                        {
                            RegisterUserOutObj.StatusCode = 0;
                            RegisterUserOutObj.StatusMessage = "Please try Again";
                        }
                    }
                    else
                    {
                        RegisterUserOutObj.StatusCode = 0;
                        RegisterUserOutObj.StatusMessage = "Template is not set";
                    }
                    #endregion
                }
                // The OTP is cleared before serialization, so the encrypted response data carries
                // no OTP value, on both the alert path and the pass-through path.
                RegisterUserOutObj.MobileOTP = null;
                commonDataOutObj.StatusCode = RegisterUserOutObj.StatusCode;
                commonDataOutObj.StatusMessage = RegisterUserOutObj.StatusMessage;
                // Data holds the whole RegisterNewUserOut as encrypted JSON, while StatusCode and
                // StatusMessage are also copied out in plain form for the caller.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RegisterUserOutObj));
            }

            catch (Exception ex)
            {
                // Errors are only logged. The caller receives commonDataOutObj as it stood when
                // the exception hit, which may still be the empty default if decryption or binding
                // failed.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// To Verify User Details
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> ValidateOTPDetails()
        {
            // Same body handling as RegisterUser. The service's ValidateOTPOut is returned
            // unchanged apart from encryption, with no alerting or status rewriting here.
            RegisterUser RegisterUserInObj = new RegisterUser();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ValidateOTPOut ValidateOTPOutObj = new ValidateOTPOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var restResult = await reader.ReadToEndAsync();
                    var objResult = restResult;

                    objResult = JsonConvert.DeserializeObject<string>(objResult.ToString());
                    objResult = Common.DecryptAPIString_unicode(objResult);

                    RegisterUserInObj = JsonConvert.DeserializeObject<RegisterUser>(objResult.ToString());
                }
                ValidateOTPOutObj = await ActivityServiceClient.ValidateOTPDetails(RegisterUserInObj);
                commonDataOutObj.StatusCode = ValidateOTPOutObj.StatusCode;
                commonDataOutObj.StatusMessage = ValidateOTPOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ValidateOTPOutObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// To Resend OTP Details
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ResendOTP()
        {
            // Asks the service for a new code, then sends it through a predefined alert. The
            // channel comes from the organisation setting Security.SetLoginOTPAlertType, not from
            // the request.
            RegisterUser RegisterUserInObj = new RegisterUser();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            RegisterNewUserOut RegisterUserOutObj = new RegisterNewUserOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var restResult = await reader.ReadToEndAsync();
                    var objResult = restResult;

                    objResult = JsonConvert.DeserializeObject<string>(objResult.ToString());
                    objResult = Common.DecryptAPIString_unicode(objResult);

                    RegisterUserInObj = JsonConvert.DeserializeObject<RegisterUser>(objResult.ToString());
                }
                RegisterNewUserOut registerUserOut = await ActivityServiceClient.ResendCode(RegisterUserInObj);

                RegisterUserOutObj = registerUserOut;

                Helper helper = new Helper(strConnectionString);
                // The setting is read for the request's OrgId with a user id of 0; the result is
                // turned into a string so it can be compared below.
                var LoginOTPType = helper.GetUserConfigurationValueDirect(RegisterUserInObj.OrgId, Convert.ToInt64(0), "Security.SetLoginOTPAlertType", 0).ToString();

                Core.Components.AlertBE.SMSPredefine smsPredefineData = new Core.Components.AlertBE.SMSPredefine();
                smsPredefineData.ScriptType = "Auto";
                // The comparison ignores case: "sms" sends to the mobile number only and "mail" to
                // the email only. Any other value, including an empty one, fills both contacts.
                if (LoginOTPType.ToUpper() == "SMS")
                {
                    smsPredefineData.MobileNo = RegisterUserInObj.MobileNumber;
                }
                else if (LoginOTPType.ToUpper() == "MAIL")
                {
                    smsPredefineData.EmailId = RegisterUserInObj.EmailId;
                }
                else
                {
                    smsPredefineData.MobileNo = RegisterUserInObj.MobileNumber;
                    smsPredefineData.EmailId = RegisterUserInObj.EmailId;
                }

                // The OTP from ResendCode goes into the alert payload and is then nulled before
                // the result is serialized.
                smsPredefineData.OTP = RegisterUserOutObj.MobileOTP;
                smsPredefineData.SourceEvent = "Custom";
                // Unlike RegisterUser, the alert's returned status is not inspected. The response
                // keeps the status code and message from ResendCode.
                await AlertNotificationClient.SendAlert(35, smsPredefineData, RegisterUserInObj.OrgId, 1); // 35 for Register OTP
                RegisterUserOutObj.MobileOTP = null;

                commonDataOutObj.StatusCode = RegisterUserOutObj.StatusCode;
                commonDataOutObj.StatusMessage = RegisterUserOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RegisterUserOutObj));
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Passes the decrypted RegisterUser to the service and returns its ConfigurationOut
        /// encrypted, with its status copied into the envelope.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConfigurationValue()
        {
            RegisterUser RegisterUserInObj = new RegisterUser();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ConfigurationOut registerUserOut = new ConfigurationOut();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var restResult = await reader.ReadToEndAsync();
                    var objResult = restResult;

                    objResult = JsonConvert.DeserializeObject<string>(objResult.ToString());
                    objResult = Common.DecryptAPIString_unicode(objResult);

                    RegisterUserInObj = JsonConvert.DeserializeObject<RegisterUser>(objResult.ToString());
                }
                // The service result replaces the placeholder ConfigurationOut created before the
                // try, so a thrown exception leaves Data unset.
                ConfigurationOut registerNewUserOut = await ActivityServiceClient.GetConfigurationValue(RegisterUserInObj);

                registerUserOut = registerNewUserOut;

                commonDataOutObj.StatusCode = registerUserOut.StatusCode;
                commonDataOutObj.StatusMessage = registerUserOut.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(registerUserOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Saves the decrypted user details through the service and returns the SaveUserDetailOut
        /// in the same encrypted envelope as the other actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveUserDetail()
        {
            RegisterUser RegisterUserInObj = new RegisterUser();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            SaveUserDetailOut registerUserOut = new SaveUserDetailOut();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var restResult = await reader.ReadToEndAsync();
                    var objResult = restResult;

                    objResult = JsonConvert.DeserializeObject<string>(objResult.ToString());
                    objResult = Common.DecryptAPIString_unicode(objResult);

                    RegisterUserInObj = JsonConvert.DeserializeObject<RegisterUser>(objResult.ToString());
                }
                // The status code and message come straight from the service; no alert or extra
                // check runs after the save.
                SaveUserDetailOut _SaveUserDetailOut = await ActivityServiceClient.SaveUserDetail(RegisterUserInObj);
                registerUserOut = _SaveUserDetailOut;
                commonDataOutObj.StatusCode = registerUserOut.StatusCode;
                commonDataOutObj.StatusMessage = registerUserOut.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(registerUserOut));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

    }
    #endregion
}
