/*
 * Serves the unauthenticated forgot-password flow: validate the user and send an OTP alert, check
 * the OTP, then set a new password, with a resend action in between. Each action reads the raw
 * body as an encrypted JSON string and decrypts it into a ForgotPasswordIn. It passes that to a
 * ForgotPasswordService and returns a CommonDataOut whose Data holds the encrypted JSON of the
 * result. The constructor picks the connection from the OrgId header, and every service, helper
 * and alert client is built fresh from it. Exceptions are logged, and the action returns whatever
 * it had built so far.
 */
#region - NameSpases -
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
#endregion

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are addressed by name, for example POST api/v1/ForgotPassword/UserValidate, and no
    /// Authorize attribute is applied to this class.
    /// </summary>
    [ApiController]
    [Asp.Versioning.ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ForgotPasswordController : ControllerBase
    {  
        #region - Local Veriables -

        /// <summary>
        /// Holds the org-specific connection resolved in the constructor, not the injected options,
        /// so every client built below targets the OrgId sent with the request.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
        public readonly Microsoft.Extensions.Options.IOptions<AppSettings> appSettings;
        #endregion

        #region - Construtor -

        /// <summary>
        /// The injected ConnectionStrings options are not stored; the OrgId header replaces them.
        /// int.Parse throws if that header is missing or not numeric, so the controller cannot be
        /// created and no action runs.
        /// </summary>
        public ForgotPasswordController(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
            Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration _configuration,
            Microsoft.Extensions.Options.IOptions<AppSettings> _appSettings)
        {
            configuration = _configuration;
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), configuration);
            appSettings = _appSettings;
        }
        #endregion

        #region - Forgot Password Service Object -

        /// <summary>
        /// Returns a new ForgotPasswordService on every access, so the two uses in ChangePassword
        /// create two separate instances.
        /// </summary>
        private ForgotPasswordService ActivityServiceClient
        {
            get { return new ForgotPasswordService(strConnectionString, configuration); }
        }
        #endregion
        #region - Alert Notification Client -
        /// <summary>
        /// Also built per access; unlike the service, it needs appSettings as well as the org
        /// connection and configuration.
        /// </summary>
        private AlertNotification AlertNotificationClient
        {
            get { return new AlertNotification(strConnectionString, configuration, appSettings); }
        }
        #endregion

        #region - Helper Object -
        private Helper helperObj
        {
            get { return new Helper(strConnectionString); }
        }
        #endregion

        #region - User Validate -
        [HttpPost]
        public async Task<CommonDataOut> UserValidate()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            UserValidateOut RegisterUserOutObj = new UserValidateOut();
            ForgotPasswordIn RegisterUserInObj = new ForgotPasswordIn();
            try
            {
                // The body must be a JSON string literal that wraps encrypted text. It is first
                // unquoted by deserializing to string, then decrypted, and only then parsed as
                // ForgotPasswordIn. For example, a body of "XYZ" becomes XYZ before decryption.
                using (var reader = new StreamReader(Request.Body))
                {
                    //Read Request Data
                    var body = await reader.ReadToEndAsync();
                    var request = body.ToString();
                    request = JsonConvert.DeserializeObject<string>(request.ToString());
                    request = Common.DecryptAPIString_unicode(request);
                    RegisterUserInObj = JsonConvert.DeserializeObject<ForgotPasswordIn>(request.ToString());
                }
                // The service supplies the status and the OTP. The OTP goes only into the alert
                // below and is never copied into the response object.
                RegisterUserOutObj = await ActivityServiceClient.UserValidate(RegisterUserInObj);

                Helper helperObj = new Helper(strConnectionString);
                // Org-level setting read with user id 0. Its text picks the alert channel,
                // ignoring case: "sms" fills only the mobile number, "Mail" only the email, and
                // any other value, including empty, fills both.
                string strOTPType = helperObj.GetUserConfigurationValueDirect(RegisterUserInObj.OrgId, Convert.ToInt64(0), "Security.SetLoginOTPAlertType", 0).ToString();
                SMSPredefine objSms = new SMSPredefine();
                // ScriptType, SourceEvent and alert id 47 are fixed literals passed unchanged to
                // the alert component.
                objSms.ScriptType = "Auto1";
                if (strOTPType.ToUpper() == "SMS")
                {
                    objSms.MobileNo = RegisterUserInObj.MobileNumber;
                }
                else if (strOTPType.ToUpper() == "MAIL")
                {
                    objSms.EmailId = RegisterUserInObj.EmailId;
                }
                else
                {
                    objSms.MobileNo = RegisterUserInObj.MobileNumber;
                    objSms.EmailId = RegisterUserInObj.EmailId;
                }
                objSms.OTP = RegisterUserOutObj.MobileOTP;
                objSms.SourceEvent = "Custom";
                objSms.Username = RegisterUserInObj.EmployeeCode;
                // The alert is sent only when StatusCode is 1; for any other status the message is
                // built and then dropped.
                if (RegisterUserOutObj.StatusCode == 1)
                {
                    await AlertNotificationClient.SendAlert(47, objSms, RegisterUserInObj.OrgId, 1);
                }
                // The response echoes the request's Username, while the alert used EmployeeCode,
                // together with the service status. It is encrypted the same way the request was.
                UserValidateOutForMob objUserValidateOutForMob = new UserValidateOutForMob();
                objUserValidateOutForMob.Username = RegisterUserInObj.Username;
                objUserValidateOutForMob.StatusCode = RegisterUserOutObj.StatusCode;
                objUserValidateOutForMob.StatusMessage = RegisterUserOutObj.StatusMessage;
                commonDataOutObj.StatusCode = RegisterUserOutObj.StatusCode;
                commonDataOutObj.StatusMessage = RegisterUserOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objUserValidateOutForMob));
            }
            catch (Exception ex)
            {
                // Any parse, decrypt, service or alert failure is logged, and the caller gets
                // commonDataOutObj as it stood, which is the empty default if the failure came
                // before the status was copied.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region - Validate - OTP -
        [HttpPost]
        public async Task<CommonDataOut> ValidateOTPForgotPassword()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            UserValidateOTPOut objUserValidateOTPOut = new UserValidateOTPOut();
            ForgotPasswordIn RegisterUserInObj = new ForgotPasswordIn();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    //Read Request Data
                    var body = await reader.ReadToEndAsync();
                    var request = body.ToString();
                    request = JsonConvert.DeserializeObject<string>(request.ToString());
                    request = Common.DecryptAPIString_unicode(request);
                    RegisterUserInObj = JsonConvert.DeserializeObject<ForgotPasswordIn>(request.ToString());
                }
                // The returned object is serialized whole into Data, so every field the service
                // fills reaches the caller after encryption.
                objUserValidateOTPOut = await ActivityServiceClient.ValidateOTPForgotPassword(RegisterUserInObj);
                commonDataOutObj.StatusCode = objUserValidateOTPOut.StatusCode;
                commonDataOutObj.StatusMessage = objUserValidateOTPOut.StatusMessage;
                // UniqueId is copied from the request only when the OTP check succeeds; on any
                // other status the service's own value is what gets serialized.
                if (objUserValidateOTPOut.StatusCode == 1)
                {
                    objUserValidateOTPOut.UniqueId = RegisterUserInObj.UniqueId;
                }
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objUserValidateOTPOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region - Change Password  -
        [HttpPost]
        public async Task<CommonDataOut> ChangePassword()
        {
            ForgotPasswordIn RegisterUserInObj = new ForgotPasswordIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ChangePasswordOut ChangePasswordOutObj = new ChangePasswordOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    //Read Request Data
                    var body = await reader.ReadToEndAsync();
                    var request = body.ToString();
                    request = JsonConvert.DeserializeObject<string>(request.ToString());
                    request = Common.DecryptAPIString_unicode(request);
                    RegisterUserInObj = JsonConvert.DeserializeObject<ForgotPasswordIn>(request.ToString());
                }

                // ValidatePassword signals acceptance with a null or empty message, and any text
                // is treated as the rejection reason.
                var strValidatePasswordMessage = await ActivityServiceClient.ValidatePassword(RegisterUserInObj);
                if (string.IsNullOrEmpty(strValidatePasswordMessage))
                {
                    ChangePasswordOutObj = await ActivityServiceClient.ChangePassword(RegisterUserInObj);
                    commonDataOutObj.StatusCode = ChangePasswordOutObj.StatusCode;
                    commonDataOutObj.StatusMessage = ChangePasswordOutObj.StatusMessage;
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ChangePasswordOutObj));
                }
                else
                {
                    // A rejected password returns -1 with the validation text and no Data, and the
                    // service's ChangePassword is never called.
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = strValidatePasswordMessage;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region - Resend OTP -
        [HttpPost]
        public async Task<CommonDataOut> ResendOTP()
        {
            ForgotPasswordIn RegisterUserInObj = new ForgotPasswordIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            UserValidateOut RegisterUserOutObj = new UserValidateOut();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    //Read Request Data
                    var body = await reader.ReadToEndAsync();
                    var request = body.ToString();
                    request = JsonConvert.DeserializeObject<string>(request.ToString());
                    request = Common.DecryptAPIString_unicode(request);
                    RegisterUserInObj = JsonConvert.DeserializeObject<ForgotPasswordIn>(request.ToString());
                }
                // Same flow as UserValidate except that the service call is ResendCode; the
                // channel routing, alert and response steps below mirror those in UserValidate
                // line for line.
                RegisterUserOutObj = await ActivityServiceClient.ResendCode(RegisterUserInObj);

                Helper helperObj = new Helper(strConnectionString);
                string strOTPType = helperObj.GetUserConfigurationValueDirect(RegisterUserInObj.OrgId, Convert.ToInt64(0), "Security.SetLoginOTPAlertType", 0).ToString();
                SMSPredefine objSms = new SMSPredefine();
                objSms.ScriptType = "Auto1";
                if (strOTPType.ToUpper() == "SMS")
                {
                    objSms.MobileNo = RegisterUserInObj.MobileNumber;
                }
                else if (strOTPType.ToUpper() == "MAIL")
                {
                    objSms.EmailId = RegisterUserInObj.EmailId;
                }
                else
                {
                    objSms.MobileNo = RegisterUserInObj.MobileNumber;
                    objSms.EmailId = RegisterUserInObj.EmailId;
                }
                objSms.OTP = RegisterUserOutObj.MobileOTP;
                objSms.SourceEvent = "Custom";
                objSms.Username = RegisterUserInObj.EmployeeCode;
                // As in UserValidate, a new OTP alert goes out only when StatusCode is 1.
                if (RegisterUserOutObj.StatusCode == 1)
                {
                    await AlertNotificationClient.SendAlert(47, objSms, RegisterUserInObj.OrgId, 1);
                }
                UserValidateOutForMob objUserValidateOutForMob = new UserValidateOutForMob();
                objUserValidateOutForMob.Username = RegisterUserInObj.Username;
                objUserValidateOutForMob.StatusCode = RegisterUserOutObj.StatusCode;
                objUserValidateOutForMob.StatusMessage = RegisterUserOutObj.StatusMessage;
                commonDataOutObj.StatusCode = RegisterUserOutObj.StatusCode;
                commonDataOutObj.StatusMessage = RegisterUserOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objUserValidateOutForMob));
            }
            catch (Exception ex)
            {
                // Logged only. The caller receives the default CommonDataOut, or the one built
                // before the failure.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion
    }
}
