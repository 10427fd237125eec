/*
 * Validates portal logins against per-organisation databases, records login sessions, registers
 * device tokens and checks whether a user exists, all through stored procedures reached via a
 * clConn built on demand. The mutable strConnectionString field is the shared state. IsValidUser,
 * UserLogAdd and IsValidUserSso first replace it with the connection string resolved for the given
 * org id, and every later clOnnObj access on the same instance reads whatever it then holds.
 * DeviceTokenAdd and IsUserAlreadyLoggedIn do not reset it, so they run against the injected
 * string or the one left by an earlier org-specific call. Every method catches its own exceptions
 * and reports failure through its return value.
 */
#region References

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

#endregion References

namespace LordeFen.Portal.Portal.Service
{
    public class UserManagementService : IUserManagementService
    {
        /// <summary>
        /// Read by clOnnObj on every access and overwritten by the org-specific methods, so its
        /// value depends on which method last ran on this instance.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Passed to Common.GetConnectionStringByOrgId so each org-specific method can look up that
        /// org's connection string.
        /// </summary>
        public IConfiguration _Configuration;


        public UserManagementService(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            _Configuration = configuration;
        }

        /// <summary>
        /// Builds a fresh clConn from the current strConnectionString each time it is read, so
        /// every clOnnObj reference in a method, including each GetSqlParam call, uses a separate
        /// instance.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Returns (status, userID, message, roleID), with message third and roleID fourth. status
        /// is true whenever no exception escapes, even if no row was read; in that case userID and
        /// roleID stay empty. The org's consent-form setting is read first and passed to the
        /// procedure.
        /// </summary>
        public async Task<Tuple<bool, string, string, string>> IsValidUser(int orgid, string username, string password, string hostAddress, string sessionId, bool IsLDAP, string lanip)
        {
            //Check if Orgid is correct
            strConnectionString = Common.GetConnectionStringByOrgId(orgid, _Configuration);
            bool status = false;
            // Only an empty string is replaced; a null sessionId passes through unchanged.
            sessionId = sessionId == "" ? "AndroidSession" : sessionId;
            string pUserValidate = "sSecurity.pUserValidate";
            string userID = string.Empty;
            string roleID = string.Empty;
            string message = string.Empty;
            bool IsConsentForm = false;

            // Allows up to three attempts at the procedure call; only deadlocks are retried.
            var retryCount = 3;

            try
            {
                // Reads the org-level Security.IsActivateConsentForm setting for user id 0. A
                // value that Convert.ToBoolean cannot parse throws and lands in the outer catch as
                // a failed login.
                if (Convert.ToBoolean(new Helper(strConnectionString).GetUserConfigurationValueDirect(orgid, Convert.ToInt64(0), "Security.IsActivateConsentForm", 0)))
                {
                    IsConsentForm = true;
                }

                DataSet ds = null;
                for (int i = 0; i < retryCount; i++)
                {
                    try
                    {
                        ds = await clOnnObj.getDataSetAsync(pUserValidate, CommandType.StoredProcedure,
                            new SqlParameter[] {
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                        clOnnObj.GetSqlParam("@rUserTitle", SqlDbType.NVarChar,100, username),
                        clOnnObj.GetSqlParam("@rUserPassword", SqlDbType.NVarChar,1000, password),
                        clOnnObj.GetSqlParam("@rHostAddress", SqlDbType.NVarChar,15, hostAddress),
                        clOnnObj.GetSqlParam("@rSessionId", SqlDbType.NVarChar,100, sessionId),
                        clOnnObj.GetSqlParam("@rIsLDAP", SqlDbType.Bit,IsLDAP.ToString()),
                        clOnnObj.GetSqlParam("@rIsConsentForm", SqlDbType.Bit,IsConsentForm.ToString()),
                        clOnnObj.GetSqlParam("@rLanIp", SqlDbType.NVarChar,20, lanip)

                            });

                        break; // success → exit loop
                    }
                    catch (SqlException ex) when (
                        ex.Message.Contains("deadlocked") ||
                                                      ex.Number == 1205)
                    {
                        // A deadlock is recognised by SQL Server error 1205 or by the message
                        // text; any other SqlException bypasses this handler. On the third attempt
                        // (i = 2) the deadlock is rethrown to the outer catch instead of being
                        // retried.
                        if (i == retryCount - 1)
                            throw; // final attempt → rethrow

                        // Linear backoff: waits 200 ms after the first deadlock and 400 ms after
                        // the second.
                        await Task.Delay(200 * (i + 1));
                    }
                }
                // The first row's Result and RoleId are read only when Common.CheckDsIsNull
                // returns true; Result becomes the returned user id string.
                if (Common.CheckDsIsNull(ds))
                {
                    userID = ds.Tables[0].Rows[0]["Result"].ToString();
                    // The raw RoleId is passed through IdHelper.GetIntIdForOrg together with the
                    // org id before it is returned.
                    int tableID = IdHelper.GetIntIdForOrg(orgid, Convert.ToInt32(ds.Tables[0].Rows[0]["RoleId"].ToString()));
                    roleID = tableID.ToString();
                }

                status = true;
                message = "Login Successfull";
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                // These two exact messages go back to the caller without being logged, and every
                // other exception is logged. In all cases ex.Message becomes the returned message.
                if (msg != "Username/password does not match or Inactive user." &&
                    msg != "Your access is blocked temporary due to 5 consecutive failed login attempts, Please try after some time to login with correct credential.")
                {
                    Log.Error(ex, ex.Message);
                }
                status = false;
                message = ex.Message;
                userID = "";
                roleID = "";
            }

            return new Tuple<bool, string, string, string>(status, userID, message, roleID);
        }

        /// <summary>
        /// Writes a login-log row for the user and returns 1, or 0 if anything throws (logged). The
        /// role id comes from SecuritySession.UserProfile rather than from a parameter, and an
        /// exception while reading it also yields 0.
        /// </summary>
        public async Task<int> UserLogAdd(int orgid, long userId, string emailId, string MobileNo, string hostAddress, string sessionId, string lanip, string LoggedInDateTime, string LoggedOutDateTime)
        {
            // Switches this instance to the org's database before the consent-form lookup and the
            // insert.
            strConnectionString = Common.GetConnectionStringByOrgId(orgid, _Configuration);
            bool IsConsentForm = false;
            try
            {
                if (Convert.ToBoolean(new Helper(strConnectionString).GetUserConfigurationValueDirect(orgid, Convert.ToInt64(0), "Security.IsActivateConsentForm", 0)))
                {
                    IsConsentForm = true;
                }

                // The online flag and UI culture are sent as the fixed string "1"; the login and
                // logout times pass through as the caller's strings.
                await clOnnObj.ExecuteNonQuerySQLAsync("sSecurity.pUserLogAdd", new SqlParameter[] {
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                    clOnnObj.GetSqlParam("@rMobileNo", SqlDbType.NVarChar, MobileNo),
                    clOnnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar, emailId),
                    clOnnObj.GetSqlParam("@rIsOnlinep", SqlDbType.NVarChar,1.ToString()),
                    clOnnObj.GetSqlParam("@rLoggedInIp", SqlDbType.NVarChar, hostAddress),
                    clOnnObj.GetSqlParam("@rSessionIdp", SqlDbType.NVarChar,100, sessionId),
                    clOnnObj.GetSqlParam("@rLoggedInDateTime", SqlDbType.NVarChar, LoggedInDateTime),
                    clOnnObj.GetSqlParam("@rLoggedOutDateTime", SqlDbType.NVarChar, LoggedOutDateTime),
                    clOnnObj.GetSqlParam("@rUiCultureIdp", SqlDbType.VarChar, 1.ToString()),
                    clOnnObj.GetSqlParam("@rIsConsentForm", SqlDbType.Bit, IsConsentForm.ToString()),
                    clOnnObj.GetSqlParam("@rLanIp", SqlDbType.NVarChar, 20, lanip),
                    clOnnObj.GetSqlParam("@rRoleId", SqlDbType.Int, SecuritySession.UserProfile.RoleId.ToString())
            });

                return 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return 0;

            }
        }

        /// <summary>
        /// Single-sign-on variant of IsValidUser: no password and no retry, with an empty host
        /// address and LAN IP, a fixed session id and IsLDAP false. Returns (status, userID,
        /// message, roleID, sourceID). Every exception is logged, unlike IsValidUser's filtered
        /// logging.
        /// </summary>
        public async Task<Tuple<bool, string, string, string, string>> IsValidUserSso(int orgid, string username)
        {
            //Check if Orgid is correct
            strConnectionString = Common.GetConnectionStringByOrgId(orgid, _Configuration);

            bool status = false;
            string sessionId = "AndroidSession";
            string pUserValidate = "sSecurity.pUserValidateSso";
            string userID = string.Empty;
            string roleID = string.Empty;
            string message = string.Empty;
            string sourceID = string.Empty;
            bool IsConsentForm = false;

            try
            {
                if (Convert.ToBoolean(new Helper(strConnectionString).GetUserConfigurationValueDirect(orgid, Convert.ToInt64(0), "Security.IsActivateConsentForm", 0)))
                {
                    IsConsentForm = true;
                }

                var ds = await clOnnObj.getDataSetAsync(pUserValidate, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),

                        clOnnObj.GetSqlParam("@rUserTitle", SqlDbType.NVarChar,100, username),
                        clOnnObj.GetSqlParam("@rHostAddress", SqlDbType.NVarChar,15, ""),
                        clOnnObj.GetSqlParam("@rSessionId", SqlDbType.NVarChar,100, sessionId),
                        clOnnObj.GetSqlParam("@rIsLDAP", SqlDbType.Bit,false.ToString()),
                        clOnnObj.GetSqlParam("@rIsConsentForm", SqlDbType.Bit,IsConsentForm.ToString()),
                        clOnnObj.GetSqlParam("@rLanIp", SqlDbType.NVarChar,20, "")


                    });

                if (Common.CheckDsIsNull(ds))
                {
                    userID = ds.Tables[0].Rows[0]["Result"].ToString();
                    roleID = IdHelper.GetIntIdForOrg(orgid, Convert.ToInt32(ds.Tables[0].Rows[0]["RoleId"].ToString())).ToString();
                    // SourceId is read only in this method and is returned as the fifth tuple
                    // item.
                    sourceID = ds.Tables[0].Rows[0]["SourceId"].ToString();

                }

                status = true;
                message = "Login Successfull";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                status = false;
                message = ex.Message;
                userID = "";
                roleID = "";
                sourceID = "";

            }

            return new Tuple<bool, string, string, string, string>(status, userID, message, roleID, sourceID);
        }

        /// <summary>
        /// Registers a device token for the user via pRegisterUserAddUpdate and returns the
        /// procedure's scalar as an int, or -1 after a logged exception. A null scalar converts to
        /// 0, and non-numeric text throws into the catch, which also gives -1. Uses the current
        /// strConnectionString without resolving it from OrgId.
        /// </summary>
        public async Task<int> DeviceTokenAdd(LordeFen.Portal.Portal.Entity.LoginUserSsoOut LoginUserObj, int OrgId, string DeviceToken, int OSTypeId)
        {
            int result;

            string sMsp = "[sSecurity].[pRegisterUserAddUpdate]";

            try
            {
                Dictionary<string, string> customPropertyMapping = new Dictionary<string, string>() { { "Message", "StatusMessage" }, { "Res", "StatusCode" } };
                clOnnObj.customMapper<LoginUserOut>(customPropertyMapping);
                result = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync(sMsp, CommandType.StoredProcedure,
                        new SqlParameter[] {
                                clOnnObj.GetSqlParam("@UserId", SqlDbType.BigInt, LoginUserObj.UserId.ToString()),
                                clOnnObj.GetSqlParam("@UserSourceId", SqlDbType.BigInt, LoginUserObj.SourceId.ToString()),
                                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                clOnnObj.GetSqlParam("@rDeviceToken", SqlDbType.NVarChar,DeviceToken),
                                clOnnObj.GetSqlParam("@rOSTypeId", SqlDbType.Int, OSTypeId.ToString())
                        }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return -1;
            }
            return result;
        }

        /// <summary>
        /// Returns true when pUserExistsByUserNameGet yields any non-empty scalar. A null or empty
        /// result, or any exception (logged), gives false. A null userName or userPwd throws on
        /// ToString and so also returns false.
        /// </summary>
        public async Task<bool> IsUserAlreadyLoggedIn(int orgid, string userName, string userPwd)
        {
            bool userExists = false;
            string userIsOnlineGet = "[sSecurity].[pUserExistsByUserNameGet]";
            try
            {
                var userIsOnline = await clOnnObj.ExecuteSQLScalarAsync(userIsOnlineGet, CommandType.StoredProcedure,
                   new SqlParameter[]
                       {
                            clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,orgid.ToString()),
                            clOnnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar,20, userName.ToString()),
                            clOnnObj.GetSqlParam("@rUserPassword", SqlDbType.NVarChar,100, userPwd.ToString())
                       });
                if (!string.IsNullOrEmpty(userIsOnline))
                {
                    userExists = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return userExists;
        }
    }
}
