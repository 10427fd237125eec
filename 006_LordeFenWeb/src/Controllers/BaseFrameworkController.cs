/*
 * Exposes login-related API actions that read a JSON body, pass it to a login or framework
 * service, and return a common envelope whose Data field holds the encrypted JSON of the service
 * result. The organisation's connection string is resolved once per request in the constructor
 * from the OrgId header. Each use of the two service properties builds a new service around that
 * connection string. Every action catches its own exceptions, logs them with Serilog, and still
 * returns an envelope. getimprintinfo is the only anonymous action; it checks credentials itself
 * before returning the server's certificate thumbprint.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.ComponentModel.Design;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;


namespace LordeFen.Web.Controllers
{
    #region BaseFrameworkserviceController

    /// <summary>
    /// Routes resolve as api/v1/BaseFramework/{action}, for example
    /// api/v1/BaseFramework/ValidateUser; bearer authentication and the DecryptAPIRequest filter
    /// apply to every action unless an action overrides them.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class BaseFrameworkController : ControllerBase
    {
        #region Declarations

        /// <summary>
        /// Per-organisation connection string, fixed for the lifetime of this controller instance
        /// and shared by both service properties.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _context { get; set; }
        public readonly IConfiguration _Configuration;
        private readonly IUserManagementService _userManagementService;

        #endregion Declarations

        public BaseFrameworkController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context,
            IConfiguration Configuration, IUserManagementService service)
        {
            _context = context;
            _Configuration = Configuration;
            // The OrgId header must hold an integer: if it is missing or non-numeric, int.Parse
            // throws here and the controller is not created, so no action runs.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            _userManagementService = service;
        }

        #region Service Client

        /// <summary>
        /// Gets the client.
        /// </summary>
        /// <value>
        /// The client.
        /// </value>
        private BaseFrameworkService ActivityServiceClient
        {
            // Each read builds a fresh BaseFrameworkService, so no service state carries over
            // between calls.
            get
            {
                return new BaseFrameworkService(strConnectionString);
            }
        }

        #endregion Service Client



        #region Primary Services

        private LoginService loginService
        {
            get
            {
                // Unlike the framework service, the login service also receives the HTTP context
                // accessor and configuration.
                return new LoginService(strConnectionString, _context, _Configuration);
            }
        }
        #endregion


        #region  HealthSurveillance

        /// <summary>
        /// Validates the user.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> ValidateUser()
        {
            ValidateUser validateUser = new ValidateUser();
            // This envelope is what the action returns, including after an exception, with only
            // the fields set before the failure.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            ValidateUserOut ValidateUserOutObj = new ValidateUserOut();
            try
            {
                String JsonString;

                // The whole body is read into one string and then deserialized by Newtonsoft,
                // because the action takes no bound parameters and parses the body itself.
                using (var reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    JsonString = body;
                    validateUser = JsonConvert.DeserializeObject<ValidateUser>(JsonString);

                }

                // All validation logic lives in LoginService.ValidateUserApi; this action only
                // adapts the HTTP request and response.
                ValidateUserOutObj = await loginService.ValidateUserApi(validateUser);


                // Status code and message are copied to the envelope in clear text, while the
                // complete result, status included, is serialized and encrypted into Data.
                CommonDataOutObj.StatusCode = ValidateUserOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = ValidateUserOutObj.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ValidateUserOutObj));

            }
            catch (Exception ex)
            {
                // Errors are only logged; the caller gets back the envelope unchanged from the
                // point of failure rather than an HTTP error status.
                Log.Error(ex, ex.Message);
            }


            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> LoggedInUser()
        {
            LoggedInUserIn userIn = new LoggedInUserIn();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            LoggedInUserOut ValidateUserOutObj = new LoggedInUserOut();
            try
            {
                String JsonString;

                using (var reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    JsonString = body;
                    userIn = JsonConvert.DeserializeObject<LoggedInUserIn>(JsonString);

                }

                // Same read, delegate and wrap sequence as ValidateUser, with
                // LoginService.GetLoggedInUserApi supplying the result.
                ValidateUserOutObj = await loginService.GetLoggedInUserApi(userIn);


                CommonDataOutObj.StatusCode = ValidateUserOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = ValidateUserOutObj.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ValidateUserOutObj));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


            return CommonDataOutObj;
        }



        [HttpPost]
        public async Task<CommonDataOut> LogOffUser()
        {
            LogOffUserOut logOffUserOut = new LogOffUserOut();
            LogOffUserIn logOffUserIn = new LogOffUserIn();

            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                String JsonString;
                using (var reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    JsonString = body;
                    logOffUserIn = JsonConvert.DeserializeObject<LogOffUserIn>(JsonString);

                }
                // This log-off action goes through BaseFrameworkService, whereas logoffuserv2
                // sends the same input type to LoginService.LogOffUserApiv2.
                logOffUserOut = await ActivityServiceClient.LogOffUserApi(logOffUserIn);

                CommonDataOutObj.StatusCode = logOffUserOut.StatusCode;
                CommonDataOutObj.StatusMessage = logOffUserOut.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(logOffUserOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> logoffuserv2()
        {
            LogOffUserIn logOffUserIn = new LogOffUserIn();

            CommonDataOut CommonDataOutObj = new CommonDataOut();
            LogOffUserOut ValidateUserOutObj = new LogOffUserOut();
            try
            {
                String JsonString;
                using (var reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    JsonString = body;
                    logOffUserIn = JsonConvert.DeserializeObject<LogOffUserIn>(JsonString);

                }

                // Same LogOffUserIn input as LogOffUser, but handled by the login service's v2
                // method.
                ValidateUserOutObj = await loginService.LogOffUserApiv2(logOffUserIn);


                CommonDataOutObj.StatusCode = ValidateUserOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = ValidateUserOutObj.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ValidateUserOutObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return CommonDataOutObj;
        }
        #endregion


        [HttpPost]
        public async Task<CommonDataOut> changepassword()
        {

            ChangePasswordIn changePasswordIn = new ChangePasswordIn();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            PasswordChangeInfo passwordChangeInfo = new PasswordChangeInfo();
            try
            {
                String JsonString;

                using (var reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    JsonString = body;
                    changePasswordIn = JsonConvert.DeserializeObject<ChangePasswordIn>(JsonString);

                }

                passwordChangeInfo = await loginService.PasswordChangeApi(changePasswordIn);
                // The status code is cast to int so it fits the envelope's StatusCode field.
                CommonDataOutObj.StatusCode = (int)passwordChangeInfo.StatusCode;
                CommonDataOutObj.StatusMessage = passwordChangeInfo.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(passwordChangeInfo));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


            return CommonDataOutObj;
        }

        /// <summary>
        /// AllowAnonymous skips the controller-wide bearer requirement, so this action checks the
        /// user name and password from the body itself.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public async Task<CommonDataOut> getimprintinfo()
        {

            CommonDataOut commonDataOutObj = new CommonDataOut();
            string host = "";
            try
            {
                String JsonString;

                using (var reader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    JsonString = body;
                    TokenRequest model = JsonConvert.DeserializeObject<TokenRequest>(JsonString.ToString());


                    // The password is hashed using configuration before the check; the remaining
                    // arguments are fixed as empty strings and false. Only Item1 of the returned
                    // tuple is used, to decide success.
                    var tupledata = await _userManagementService.IsValidUser(model.orgid, model.Username, Common.EncryptToHashString((model.Password), _Configuration), "", "", false, "");

                    if (tupledata.Item1)
                    {

                        // The base URL is rebuilt from the current request, and Uri.Host keeps
                        // only the host name: scheme https, host portal:8443 and path base /app
                        // give the host portal.
                        string fullUrl = $"{this.Request.Scheme}://{this.Request.Host}{this.Request.PathBase}";
                        Uri url = new Uri(fullUrl);
                        host = url.Host;
                        // The thumbprint for that host is serialized as a JSON string and
                        // encrypted into Data, with status 1.
                        string thumbprint = await Common.GetSha2Thumbprint(host);
                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                        commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(thumbprint));
                    }
                    else
                    {
                        // Rejected credentials get status 0 and no Data.
                        commonDataOutObj.StatusCode = 0;
                        commonDataOutObj.StatusMessage = "Invalid Request";
                    }
                }
            }
            catch (Exception ex)
            {

                // The host is appended to the log message; it stays empty if the failure happened
                // before the host was worked out.
                Log.Error(ex, ex.Message + host);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Error";
            }

            return commonDataOutObj;
        }

    }

    #endregion BaseFrameworkserviceController
}
