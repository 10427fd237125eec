/*
 * Signs users in, checks credentials for API callers, returns a signed-in user's profile, logs
 * users off and changes passwords. Passwords are hashed with Common.EncryptToHashString before any
 * comparison, so only hashes reach UserManagementService and the SQL. A password change first runs
 * ValidatePassword against the current and recent passwords, and only then ChangePassword, which
 * checks the old hash and calls the change procedure in one batch. Most methods report success as
 * StatusCode 1 and turn exceptions into a logged -1; LogOffUserApiv2 and PasswordChangeApi have no
 * catch of their own, and ChangePassword and MinimumPasswordCharactersConfigration return 0 after
 * logging.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Sign-in, profile, log-off and password change for the mobile and API callers.
    /// </summary>
    public class LoginService
    {
        /// <summary>
        /// Handed to every clConn, SecurityCommonFunctionsDB, UserManagementService and
        /// BaseFrameworkService this class creates; its OrgId also feeds the minimum-length query.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Gives HostAddress the caller's IP and is handed to SecurityCommonFunctionsDB.
        /// </summary>
        private readonly IHttpContextAccessor _context;
        /// <summary>
        /// Passed to EncryptToHashString on every hash and to UserManagementService.
        /// </summary>
        private readonly IConfiguration _Configuration;

        public LoginService(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration Configuration)
        {
            strConnectionString = _strConnectionString;
            _context = context;
            _Configuration = Configuration;
        }

        /// <summary>
        /// A new clConn on every read, one per GetSqlParam call and one per query.
        /// </summary>
        public clConn clOnnObj => new clConn(strConnectionString);

        /// <summary>
        /// A new UserManagementService on every read, so LoginUser's validation and device-token
        /// calls use separate instances.
        /// </summary>
        private UserManagementService UserManagement => new UserManagementService(strConnectionString, _Configuration);

        public async Task<LoginUserOut> LoginUser(LoginUser loginUser)
        {
            LoginUserOut loginUserOut = new LoginUserOut();
            try
            {
                // This code reads Item1 as the pass flag, Item2 as the user id and Item3 as the
                // message; the message is copied even on failure so the caller sees why.
                var validUser = await UserManagement.IsValidUser(loginUser.OrgId, loginUser.EmployeeCode, Common.EncryptToHashString(loginUser.Password, _Configuration), HostAddress(), "", false, "");
                loginUserOut.StatusMessage = validUser.Item3;
                // A passing flag with an empty user id still counts as failure, StatusCode 0.
                if (!validUser.Item1 || string.IsNullOrEmpty(validUser.Item2))
                {
                    loginUserOut.StatusCode = 0;
                    return loginUserOut;
                }

                // A non-numeric id makes Convert.ToInt64 throw, which ends in StatusCode -1.
                loginUserOut.UserId = Convert.ToInt64(validUser.Item2);
                // Store location 0 is passed here; when no profile comes back, SourceId and
                // StoreLocationId keep their defaults.
                LoggedInUser profile = await new SecurityCommonFunctionsDB(strConnectionString, _context).GetLoggedInUser(loginUser.OrgId, loginUserOut.UserId, 0);
                if (profile != null)
                {
                    loginUserOut.SourceId = profile.UserSourceId;
                    loginUserOut.StoreLocationId = profile.StoreLocationId;
                }
                // The token is registered only when one is sent, and only after SourceId is filled
                // from the profile, since DeviceTokenAdd receives it.
                if (!string.IsNullOrEmpty(loginUser.DeviceToken))
                {
                    await UserManagement.DeviceTokenAdd(new LoginUserSsoOut { UserId = loginUserOut.UserId, SourceId = loginUserOut.SourceId }, loginUser.OrgId, loginUser.DeviceToken, loginUser.OSTypeId);
                }
                loginUserOut.StatusCode = 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                loginUserOut.StatusCode = -1;
                loginUserOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return loginUserOut;
        }

        public async Task<ValidateUserOut> ValidateUserApi(ValidateUser validateUser)
        {
            ValidateUserOut validateUserOut = new ValidateUserOut();
            try
            {
                // A host address sent by the caller wins over the connection's remote IP.
                var validUser = await UserManagement.IsValidUser(validateUser.OrgId, validateUser.userName, Common.EncryptToHashString(validateUser.userPwd, _Configuration), validateUser.hostAddress ?? HostAddress(), "", false, "");
                // userID and message are returned whatever the outcome; failure here is StatusCode
                // 2, not 0 as in LoginUser.
                validateUserOut.userID = validUser.Item2;
                validateUserOut.message = validUser.Item3;
                if (validUser.Item1 && !string.IsNullOrEmpty(validUser.Item2))
                {
                    validateUserOut.StatusCode = 1;
                    validateUserOut.StatusMessage = "Success";
                }
                else
                {
                    validateUserOut.StatusCode = 2;
                    validateUserOut.StatusMessage = "Failure";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                validateUserOut.StatusCode = -1;
                validateUserOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return validateUserOut;
        }

        public async Task<LoggedInUserOut> GetLoggedInUserApi(LoggedInUserIn loggedInUserIn)
        {
            LoggedInUserOut loggedInUserOut = new LoggedInUserOut();
            try
            {
                LoggedInUser profile = await new SecurityCommonFunctionsDB(strConnectionString, _context).GetLoggedInUser(loggedInUserIn.OrgId, loggedInUserIn.UserId, loggedInUserIn.StoreLocationId);
                // A profile with UserId 0 counts as not found, the same as null.
                if (profile == null || profile.UserId == 0)
                {
                    loggedInUserOut.StatusCode = 3;
                    loggedInUserOut.StatusMessage = "No Record Found";
                    return loggedInUserOut;
                }
                // The JSON round-trip copies same-named properties into a new object that replaces
                // the one created above, so the statuses are set only afterwards.
                loggedInUserOut = JsonConvert.DeserializeObject<LoggedInUserOut>(JsonConvert.SerializeObject(profile));
                loggedInUserOut.StatusCode = 1;
                loggedInUserOut.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                loggedInUserOut.StatusCode = -1;
                loggedInUserOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return loggedInUserOut;
        }

        public async Task<LogOffUserOut> LogOffUserApiv2(LogOffUserIn logOffUserIn)
        {
            LogOffUserOut logOffUserOut = new LogOffUserOut();
            // A missing or non-numeric ostype leaves osTypeId at 0, because TryParse sets it to 0
            // on failure.
            int.TryParse(logOffUserIn.ostype, out int osTypeId);
            // With no try/catch here, an exception from LogOffUser reaches the caller.
            logOffUserOut.Logoff = await new BaseFrameworkService(strConnectionString).LogOffUser(logOffUserIn.UserId, logOffUserIn.hostAddress, osTypeId);
            logOffUserOut.StatusCode = logOffUserOut.Logoff ? 1 : 2;
            logOffUserOut.StatusMessage = logOffUserOut.Logoff ? "Success" : "Failure";
            return logOffUserOut;
        }

        public async Task<PasswordChangeInfo> PasswordChangeApi(ChangePasswordIn changePasswordIn)
        {
            PasswordChangeInfo passwordChangeInfo = new PasswordChangeInfo();
            // The plain passwords are compared before hashing; a mismatch returns -1 without
            // touching the database.
            if (changePasswordIn.NewPassword != changePasswordIn.ConfirmPassword)
            {
                passwordChangeInfo.StatusCode = -1;
                passwordChangeInfo.StatusMessage = "New Password and Confirm Password do not match";
                return passwordChangeInfo;
            }
            User user = new User
            {
                Id = changePasswordIn.UserId,
                ExistingPassword = Common.EncryptToHashString(changePasswordIn.OldPassword, _Configuration),
                NewPassword = Common.EncryptToHashString(changePasswordIn.NewPassword, _Configuration)
            };
            // History is checked before the change, so a reused password is rejected before the
            // old password is verified; any message, including the generic failure text, stops the
            // change with -1.
            string validationResult = await ValidatePassword(user);
            if (!string.IsNullOrEmpty(validationResult))
            {
                passwordChangeInfo.StatusCode = -1;
                passwordChangeInfo.StatusMessage = validationResult;
                return passwordChangeInfo;
            }
            // ChangePassword's int is narrowed to short; 0 and any code other than 1 or -201 give
            // "Password Change Failed".
            passwordChangeInfo.StatusCode = (short)await ChangePassword(user, false);
            passwordChangeInfo.StatusMessage = passwordChangeInfo.StatusCode switch
            {
                1 => "Password is changed Successfully",
                -201 => "Old Password is not matching for the user",
                _ => "Password Change Failed"
            };
            return passwordChangeInfo;
        }

        /// <summary>
        /// The organisation's minimum password length; 0 when none is configured.
        /// </summary>
        public async Task<int> MinimumPasswordCharactersConfigration()
        {
            int minimumCharacter = 0;
            try
            {
                // The organisation id comes from the connection-string options rather than from a
                // request and is sent as @rSourceId.
                var ds = await clOnnObj.getDataSetAsync("exec dbo.cfspMinimumPasswordCharactersConfigration @rSourceId", CommandType.Text,
                    clOnnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, strConnectionString.Value.OrgId.ToString()));
                if (Common.CheckDsIsNull(ds))
                {
                    // Only the first cell of the first table is read; an exception or no data
                    // leaves 0, which the summary reads as no minimum.
                    minimumCharacter = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return minimumCharacter;
        }

        /// <summary>
        /// "" when the new (hashed) password is neither the current one nor one of the last three.
        /// </summary>
        public async Task<string> ValidatePassword(User user)
        {
            string validate = "";
            try
            {
                // Unions the stored password with the three newest logged old passwords, by
                // descending log id, and keeps only those equal to the new hash. If the new hash
                // equals the one saved two changes ago, one row comes back and the message is set;
                // a password from four or more changes back passes.
                var sqlSelect = "select LoginPassword from (select LoginPassword from sSecurity.tUser where id = @rUserId " +
                    "union all select oldpassword from (select top 3 oldpassword from sSecurity.tuserChangesPasswordLog where userid = @rUserId order by id desc) as h) as t where t.LoginPassword = @rPassword ";
                var dataSet = await clOnnObj.getDataSetAsync(sqlSelect, CommandType.Text, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, user.Id.ToString()),
                    clOnnObj.GetSqlParam("@rPassword", SqlDbType.NVarChar, user.NewPassword)
                });
                if (Common.CheckDsIsNull(dataSet))
                {
                    validate = "You used this password recently. Please choose a different one.";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The caller treats this text like a reuse message and stops the change.
                validate = "Request failure, please contact to system administrator.";
            }
            return validate;
        }

        /// <summary>
        /// 1 when changed, -201 when the existing password does not match (not checked on a reset),
        /// 0 on failure. Both passwords come hashed. The change goes through [sSecurity].[pMobChangePassword] for
        /// the user's employee code and organisation, as ForgotPasswordService changes passwords; its Res is the answer.
        /// </summary>
        public async Task<int> ChangePassword(User user, bool isReset)
        {
            try
            {
                // One batch: when the user exists and either @rIsReset is 1 or the stored hash
                // equals the existing one, it fetches the employee code through the user's
                // SourceId and the user's OrgId and runs the change procedure; otherwise it
                // selects -201. The left join leaves the employee code null when no employee row
                // matches.
                string sql = "if exists (select 1 from sSecurity.tUser where Id = @rUserId and (@rIsReset = 1 or LoginPassword = @rExistingPassword)) " +
                             "begin declare @rEmployeeCode nvarchar(100), @rOrgId int " +
                             "select @rEmployeeCode = e.Code, @rOrgId = u.OrgId from sSecurity.tUser u left join sHrm.tEmployeeMaster e on e.Id = u.SourceId where u.Id = @rUserId " +
                             "exec [sSecurity].[pMobChangePassword] @rEmployeeCode = @rEmployeeCode, @rUserPassword = @rNewPassword, @rOrgId = @rOrgId end " +
                             "else select -201 as Res";
                var dataSet = await clOnnObj.getDataSetAsync(sql, CommandType.Text, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, user.Id.ToString()),
                    clOnnObj.GetSqlParam("@rIsReset", SqlDbType.Bit, isReset.ToString()),
                    clOnnObj.GetSqlParam("@rExistingPassword", SqlDbType.NVarChar, user.ExistingPassword ?? ""),
                    clOnnObj.GetSqlParam("@rNewPassword", SqlDbType.NVarChar, user.NewPassword)
                });
                // Res from the first row is the result; a dataset that fails the CheckDsIsNull
                // test gives 0.
                return Common.CheckDsIsNull(dataSet) ? Convert.ToInt32(dataSet.Tables[0].Rows[0]["Res"]) : 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return 0;
            }
        }

        private string HostAddress()
        {
            // Empty string when there is no HTTP context or no remote address.
            return _context?.HttpContext?.Connection.RemoteIpAddress?.ToString() ?? "";
        }
    }
}
