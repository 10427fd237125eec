/*
 * Razor page model behind employee password management. On GET it fills the department, location
 * and role lists used by the page. Its POST handlers check mobile numbers proposed as usernames
 * against existing records, generate batches of random passwords, and send or resend credentials
 * by SMS through the alert service. The constructor resolves the connection string options that
 * every helper property uses, and each helper property builds a new data or alert object on every
 * access. The create permission is computed in the constructor and computed again at the start of
 * the mobile-number and SMS handlers.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Component.Alert.AlertScheduler;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Authentication;
using static System.Net.WebRequestMethods;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Data.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.AdminBE;
using Autofac;
using Microsoft.AspNetCore.WebUtilities;
using System.Net.Http;
using System;
using Microsoft.Extensions.Configuration.UserSecrets;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class EmployeePasswordModel : MasterPageModel
    {
        /// <summary>
        /// The constructor fills this from getconnectionstring(configuration), not from the
        /// injected options, which only go to the base class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;
        readonly IOptions<AppSettings> appSetting;
        /// <summary>
        /// Set by GetPermission from the employee task's Create permission.
        /// </summary>
        public bool AllowCreate { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public int DepartmentId { get; set; }

        [BindProperty]
        public string DepartmentName { get; set; }

        [BindProperty]
        public string UserName { get; set; }

        [BindProperty]
        public List<EmployeePassword> _EmployeePasswordList { get; set; }
        [BindProperty]
        public List<SelectListItem> _DepartmentList { get; set; }

        [BindProperty]
        public string Codelike { get; set; }
        /// <summary>
        /// Filled in the constructor from the Security.IsEnableStrongPassword user configuration
        /// value.
        /// </summary>
        [BindProperty]
        public bool isStrongPassword { get; set; }
        [BindProperty]
        public bool isCheckboxForUser { get; set; }

        [BindProperty]
        public List<SelectListItem> _ddlLocation { get; set; }
        [BindProperty]
        public int ddlLocation { get; set; }
        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string RoleId { get; set; }
        [BindProperty]
        public List<SelectListItem> RoleList { get; set; }

        [BindProperty]
        public List<SelectListItem> ExistingRoleList { get; set; }
        [BindProperty]
        public List<SelectListItem> NewRoleList { get; set; }
        [BindProperty]
        public int MinimumCharacter { get; set; }

        public EmployeePasswordModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSettings, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Resolved first because SetScreenTitle and every helper property below read
            // strConnectionString.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseframeworkScreenId.Employee, strConnectionString);
            appSetting = _appSettings;
            GetPermission();
            _configuration = configuration;

            // Convert.ToBoolean turns a null configuration value into false, so a missing setting
            // disables the strong-password flag.
            if (System.Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")) == true)
            {
                isStrongPassword = true;
            }
            else
            {
                isStrongPassword = false;
            }
        }

        /// <summary>
        /// Each read creates a new clConn, so callers share no connection object between accesses.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public AlertNotification alertNotification
        {
            get
            {
                return new AlertNotification(strConnectionString, _configuration, appSetting);
            }
        }

        /// <summary>
        /// Builds the same kind of object with the same arguments as SendAlertRequestObject, and
        /// also creates a new instance on every read.
        /// </summary>
        public SendAlertRequest SMSHelperObject
        {
            get
            {
                return new SendAlertRequest(strConnectionString, appSetting);
            }
        }

        public SendAlertRequest SendAlertRequestObject
        {
            get
            {
                return new SendAlertRequest(strConnectionString, appSetting);
            }
        }

        EmployeePasswordDB EmployeePasswordDBObject
        {
            get { return new EmployeePasswordDB(strConnectionString, appSetting, _configuration); }
        }

        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        private void GetPermission()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Employee, PermissionType.Create);
        }

        /// <summary>
        /// The department and role lists are loaded asynchronously and the location list
        /// synchronously; all three end up as bound properties for rendering.
        /// </summary>
        public async Task OnGet()
        {
            _DepartmentList = await LoadDepartment();
            _ddlLocation = BindLocationDropDownList();
            await GetRoleList();
        }

        public async Task<IActionResult> OnPostMobileNoAsUserName([FromBody] object DataList)
        {

            try
            {
                GetPermission();
                // Convert.ToString turns the body bound as object back into JSON text, which is
                // then deserialized into the request wrapper whose data holds the employee list.
                RequestFormData<List<Employee>> details = System.Text.Json.JsonSerializer.Deserialize<RequestFormData<List<Employee>>>(Convert.ToString(DataList));

                // Stops at the first employee whose lookup returns any rows and answers "failure";
                // only a list with no matches reaches "Success". A null data list throws, is
                // logged, and also yields "failure".
                foreach (var item in details.data)
                {
                    var objLocationDropDownDetails = SecurityServiceClient.GetEmployeeMobileAsUsername(item.EmployeeId, item.MobileNumber, item.UserName, item.LocationId);
                    if(objLocationDropDownDetails.Count > 0)
                    {
                        // isInvalid is true in every response from this handler, so the client can
                        // tell the outcomes apart only by Message.
                        return new JsonResult(new { isInvalid = true, Message = "failure" });
                    }
                }
                return new JsonResult(new { isInvalid = true, Message = "Success" });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { isInvalid = true, Message = "failure" });
            }
        }

        /// <summary>
        /// Returns one 8-character password per requested entry, so a checkedCount of zero or less
        /// gives an empty list.
        /// </summary>
        public JsonResult OnPostGeneratePasswordList(int checkedCount)
        {
            try
            {
                List<string> lstPasswordList = new List<string>();
                for (int i = 0; i < checkedCount; i++)
                {
                    string _Password = CreateRandomPassword(8);
                    lstPasswordList.Add(_Password);
                }
                return new JsonResult(lstPasswordList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Type is converted with Convert.ToString, so a null value becomes an empty string; any
        /// value other than passwordsend or passwordresend (in any case) skips every item but still
        /// returns "Success".
        /// </summary>
        public async Task<IActionResult> OnPostSendSMS([FromBody] object DataList, object Type)
        {

            try
            {
                GetPermission();
                string sType = Convert.ToString(Type);
                RequestFormData<List<Employee>> details = System.Text.Json.JsonSerializer.Deserialize<RequestFormData<List<global::LordeFen.Core.AdminBE.Employee>>>(Convert.ToString(DataList));

                foreach (var item in details.data)
                {
                    if (sType.ToLower() == "passwordsend")
                    {
                        // The login link is DomainName followed by /Authentication?id= and the
                        // employee's password as the id value.
                        var resetLink = $"{appSetting.Value.DomainName}/Authentication?id=" + item.Password;

                        var urlSection = appSetting.Value.Urlvalidation;
                     

                        // Template variables for the alert renderer; PatientCount is fixed at 1
                        // for each message.
                        var data = new
                        {
                            fullName = item.EmployeeName,
                            portalName = item.LocationName,
                            varUsername = item.UserName,
                            varPassword = item.Password,
                            linkPortal = resetLink,
                            PatientCount = 1,
                            Source = urlSection
                        };

                        var jsonData = JsonConvert.SerializeObject(data);
                        // Messages are sent one employee at a time; if one send throws, employees
                        // earlier in the list have already been sent their message, the rest are
                        // skipped, and the response is "failure".
                        await SendAlertRequestObject.sendAlertRequest("Send Password For SMS", "alertProfile","Success", jsonData, "SMS", "LordeFen","renderAlertTemplate", item.MobileNumber);
                    }
                    else if (sType.ToLower() == "passwordresend")
                    {
                        // Builds the same link and payload as the send branch; only the alert name
                        // passed below differs.
                        var resetLink = $"{appSetting.Value.DomainName}/Authentication?id=" + item.Password;
                        var urlSection = appSetting.Value.Urlvalidation;


                        var data = new
                        {
                            fullName = item.EmployeeName,
                            portalName = item.LocationName,
                            varUsername = item.UserName,
                            varPassword = item.Password,
                            linkPortal = resetLink,
                            PatientCount = 1,
                            Source = urlSection
                        };

                        var jsonData = JsonConvert.SerializeObject(data);
                        await SendAlertRequestObject.sendAlertRequest("Re Send Password For SMS", "alertProfile","Success", jsonData, "SMS", "LordeFen", "renderAlertTemplate", item.MobileNumber);
                    }
                }

                return new JsonResult(new { isInvalid = true, Message = "Success" });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { isInvalid = true, Message = "failure" });
            }
        }

        public async Task<long> CreateOrUpdateEmployeeDetail(object ObjectData)
        {
            // Unlike the POST handlers, this expects a bare employee list rather than the request
            // wrapper.
            List<Employee> _EmpPasswordlst = System.Text.Json.JsonSerializer.Deserialize<List<Employee>>(Convert.ToString(ObjectData));
            long intCount = await EmployeePasswordDBObject.InsertEmployeePassword(_EmpPasswordlst);

            // Collapses the inserted count to 1 when any rows were affected and 0 otherwise.
            if (intCount > 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds a password whose first length-3 characters are lowercase, followed by one
        /// uppercase letter, one digit and one symbol. For length 8, positions 0–4 are lowercase, 5
        /// is uppercase, 6 is a digit and 7 is one of !@#$%^&amp;*. Each character is picked with
        /// RandomNumberGenerator.GetInt32, whose upper bound is exclusive, so every index in the
        /// set can be chosen.
        /// </summary>
        public string CreateRandomPassword(int passwordLength)
        {
            string allowedCharsl = "abcdefghijklmnopqrstuvwxyz";
            string allowedCharsU = "ABCDEFGHJKLMNOPQRSTUVWXYZ";
            string allowedCharsN = "0123456789";
            string allowedCharsS = "!@#$%^&*";


            // A negative length throws when the array is allocated, and a length of 0 returns an
            // empty string.
            char[] chars = new char[passwordLength];
            for (int i = 0; i < passwordLength; i++)
            {
                // The symbol check comes first, so a length of 1 yields a single symbol and a
                // length of 2 yields a digit and then a symbol, with no letters.
                if (i == (passwordLength - 1))
                {
                    chars[i] = allowedCharsS[RandomNumberGenerator.GetInt32(0, allowedCharsS.Length)];
                }
                else if (i == (passwordLength - 2))
                {
                    chars[i] = allowedCharsN[RandomNumberGenerator.GetInt32(0, allowedCharsN.Length)];
                }
                else if (i == (passwordLength - 3))
                {
                    chars[i] = allowedCharsU[RandomNumberGenerator.GetInt32(0, allowedCharsU.Length)];
                }
                else
                {
                    chars[i] = allowedCharsl[RandomNumberGenerator.GetInt32(0, allowedCharsl.Length)];
                }
                
            }
            return new string(chars);
        }
    }

}
