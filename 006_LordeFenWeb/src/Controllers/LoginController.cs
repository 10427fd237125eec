/*
 * Handles user login and password change. loginuser runs without bearer auth: it unwraps and
 * decrypts the body into a LoginUser and requires an AuthenticationKey header. It then delegates
 * to LoginService and, when only one session per user is allowed, stores the client's UniqueId in
 * a cache keyed by org and user. ChangePassword requires a bearer token and hashes both passwords.
 * It optionally enforces a strength regex, then calls ValidatePassword and ChangePassword in turn
 * and maps the resulting status codes to messages. The connection string is chosen from the OrgId
 * request header when the controller is built.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal.Portal.Service;
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Serilog;
using Asp.Versioning;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Authorization;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Auth;
using Microsoft.Azure.Storage.Blob;
namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class LoginController : ControllerBase
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public IConfiguration _Configuration;
        public LoginController(IOptions<ConnectionStrings> _ctrstrConnectionString, IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration Configuration)
        {
            _context = context;
            _Configuration = Configuration;
            // int.Parse runs outside any try block, so a missing or non-numeric OrgId header
            // throws during construction instead of producing a CommonDataOut.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            _context = context;
        }
        public IHttpContextAccessor _context { get; set; }



        /// <summary>
        /// Every access creates a new LoginService, so ChangePassword works with up to three
        /// separate instances.
        /// </summary>
        private LoginService ActivityServiceClient
        {
            get
            {
                return new LoginService(strConnectionString, _context, _Configuration);
            }


        }
        [HttpPost]
        public async Task<CommonDataOut> loginuser()
        {
            LoginUser LoggedInUserObj = new LoginUser();

            LoginUserOut LoginUserOutObj = new LoginUserOut();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            IAppCache cache = new CachingService();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string jsonData = body;
                    // The body is itself a JSON string literal: it is first unwrapped, then
                    // decrypted, and the decrypted text is parsed as LoginUser, so this order must
                    // be kept.
                    jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(jsonData.ToString());
                    jsonData = Common.DecryptAPIString_unicode(jsonData);
                    LoggedInUserObj = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginUser>(jsonData.ToString());


                }
                // The header is checked only after the body is parsed, so a malformed body returns
                // "Invalid input data" even when the header is absent.
                string[] headers = HttpContext.Request.Headers["AuthenticationKey"];
                if (headers != null && headers.Length > 0)
                {

                    // Only the first AuthenticationKey value is compared; a wrong key returns 11
                    // and an absent one returns 22, both before any service call.
                    if (headers[0].ToString() != "<authentication-key>")
                    {
                        CommonDataOutObj.StatusMessage = "Header not valid";
                        CommonDataOutObj.StatusCode = 11;
                        return CommonDataOutObj;
                    }
                }
                else
                {
                    CommonDataOutObj.StatusMessage = "Header not pass";
                    CommonDataOutObj.StatusCode = 22;
                    return CommonDataOutObj;
                }



                LoginUserOutObj = await ActivityServiceClient.LoginUser(LoggedInUserObj);

                // The service's status is copied unchanged, including failure codes, before the
                // session step.
                CommonDataOutObj.StatusCode = LoginUserOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = LoginUserOutObj.StatusMessage;
                //For Session
                if (LoginUserOutObj.StatusCode == 1)
                {
                    if (!string.IsNullOrEmpty(LoggedInUserObj?.UniqueId))
                    {
                        LoginUserOutObj.UniqueId = LoggedInUserObj.UniqueId;

                        // In single-session mode, Remove then Add replaces any earlier UniqueId
                        // for the same user; for OrgId 5 and UserId 42 the key is
                        // "5_42_UniqueKey". OrgId comes from the request and UserId from the
                        // service result.
                        if (!Startup.AllowMoreSessions)
                        {
                            string sessionKey = $"{LoggedInUserObj.OrgId}_{LoginUserOutObj.UserId}_UniqueKey";
                            cache.Remove(sessionKey);
                            cache.Add(sessionKey, LoggedInUserObj.UniqueId);
                        }
                    }
                }

                // Data is filled even when login failed, carrying the service's own output.
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(LoginUserOutObj));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Invalid input data";
            }
            return CommonDataOutObj;

        }

        #region Change Password
        [Authorize(AuthenticationSchemes = "Bearer")]
        [DecryptAPIRequest]
        [HttpPost]
        public async Task<CommonDataOut> ChangePassword()
        {
            LoginChangePasswordIn LoginChangePasswordInObj = new LoginChangePasswordIn();
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {
                Core.Helper ConfigurationHelper = new Core.Helper(strConnectionString);

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string jsonData = body;
                    LoginChangePasswordInObj = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginChangePasswordIn>(jsonData);
                }

                User UserData = new User();
                UserData.Id = LoginChangePasswordInObj.UserId;
                // Both passwords are hashed up front, but the strength regex below tests the plain
                // NewPassword.
                UserData.ExistingPassword = Common.EncryptToHashString(LoginChangePasswordInObj.ExistingPassword, _Configuration);
                UserData.NewPassword = Common.EncryptToHashString(LoginChangePasswordInObj.NewPassword, _Configuration);

                // The strength check runs only when this user configuration value parses as true;
                // text other than true or false makes bool.Parse throw, which is reported as
                // "Invalid input data".
                if (bool.Parse(ConfigurationHelper.GetUserConfigurationValueDirect(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), 0L, "Security.IsEnableStrongPassword", 0)))
                {
                    int MinimumLength = await ActivityServiceClient.MinimumPasswordCharactersConfigration();

                    // The password must be MinimumLength to 15 characters long and contain at
                    // least one of $@!%*?&#, one digit, one uppercase and one lowercase letter,
                    // and it may not start with '.' or a newline. With MinimumLength 8, "Abcdef1!"
                    // passes and "abcdef1!" fails; a MinimumLength above 15 lets nothing match.
                    Regex Hasnumber = new Regex($@"^(?=.{{{MinimumLength},15}}$)((?=.*\d)|(?=.*\W+))(?![.\n])(?=.*[$@$!%*?&#])(?=.*[0-9])(?=.*[A-Z])(?=.*[a-z]).*$", RegexOptions.IgnorePatternWhitespace);

                    if (Hasnumber.IsMatch(LoginChangePasswordInObj.NewPassword) == false)
                    {
                        CommonDataOutObj.StatusCode = -101;
                        CommonDataOutObj.StatusMessage = $"Password should be between {MinimumLength} to 15 characters,contain at least 1 Uppercase, 1 Lowercase, 1 Numeric and 1 Special character.";
                        return CommonDataOutObj;
                    }
                }

                // A null or empty result means the password passed validation; any other text is
                // returned to the client as the message with status -1.
                string ValidationResult = await ActivityServiceClient.ValidatePassword(UserData);

                if (string.IsNullOrEmpty(ValidationResult))
                {

                    // Status 1 means success and -201 a wrong existing password; 0 and any other
                    // code both report "Password Change Failed".
                    CommonDataOutObj.StatusCode = await ActivityServiceClient.ChangePassword(UserData, false);

                    if (CommonDataOutObj.StatusCode == 1)
                    {
                        CommonDataOutObj.StatusMessage = "Password is changed Successfully";
                    }
                    else if (CommonDataOutObj.StatusCode == 0)
                    {
                        CommonDataOutObj.StatusMessage = "Password Change Failed";
                    }
                    else if (CommonDataOutObj.StatusCode == -201)
                    {
                        CommonDataOutObj.StatusMessage = "Old Password is not matching for the user";
                    }
                    else
                    {
                        CommonDataOutObj.StatusMessage = "Password Change Failed";
                    }
                    return CommonDataOutObj;
                }
                else
                {
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = ValidationResult;
                    return CommonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = 0;
                CommonDataOutObj.StatusMessage = "Invalid input data";
            }
            return CommonDataOutObj;
        }
        #endregion
    }
}
