/*
 * Runs the user self-registration steps against stored procedures in the sSecurity schema:
 * registering a user and issuing an OTP, resending it, validating it, reading the user's
 * configuration and saving the final username and password. Each method follows the same pattern.
 * It registers a column-to-property mapping for its output type, executes one procedure with
 * parameters taken from a RegisterUser object and returns the first row. Null strings are sent as
 * empty strings, and numeric fields are sent as their text. Any exception is logged and turned
 * into an output object with StatusCode -1 and a fixed failure message.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    
    public class RegisterUsers
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// SaveUserDetail passes this configuration to Common.EncryptToHashString when it hashes
        /// the password.
        /// </summary>
        public readonly IConfiguration _Configuration;

        public RegisterUsers(IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration)
        {
            this.strConnectionString = _strConnectionString;
            this._Configuration = Configuration;
           
        }
        /// <summary>
        /// A new clConn is created on every access, so in each method the customMapper call and the
        /// ExecuteSQLAsync call run on separate instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        public async Task<Entity.RegisterNewUserOut> RegisterUser(Entity.RegisterUser RegisterUserInObj)
        {
            Entity.RegisterNewUserOut RegisterNewUserOutObj = new Entity.RegisterNewUserOut();

            string strDBSQL = "[sSecurity].[pRegisterUser]";
            try
            {
                clConnObj.customMapper<Entity.RegisterNewUserOut>(new Dictionary<string, string>
                { {"OTP", "MobileOTP" },{ "Message","StatusMessage" },{ "Res","StatusCode" } });

                // SendSingupOTPOn, OrgId and CreatedUserId are converted to strings even though
                // their parameters are typed Int and BigInt.
                var results = await clConnObj.ExecuteSQLAsync<Entity.RegisterNewUserOut>(strDBSQL, CommandType.StoredProcedure,

                   clConnObj.GetSqlParam("@rUserName", SqlDbType.VarChar, RegisterUserInObj.EmployeeCode ?? ""),
                   clConnObj.GetSqlParam("@rUserMobileNumber", SqlDbType.VarChar, RegisterUserInObj.MobileNumber ?? ""),
                   clConnObj.GetSqlParam("@rEmailId", SqlDbType.VarChar, RegisterUserInObj.EmailId ?? ""),
                   clConnObj.GetSqlParam("@rSendSingupOTPOn", SqlDbType.Int, RegisterUserInObj.SendSingupOTPOn.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, RegisterUserInObj.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, RegisterUserInObj.CreatedUserId.ToString())
                );

                // FirstOrDefault gives null when the procedure returns no row, and that null goes
                // back to the caller unchanged.
                RegisterNewUserOutObj = results.FirstOrDefault();
                return RegisterNewUserOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // This is still the freshly created object, because the assignment from results
                // happens only after the query succeeds, so the failure fields are set on a
                // non-null instance.
                RegisterNewUserOutObj.StatusCode = -1;
                RegisterNewUserOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RegisterNewUserOutObj;
            }
        }
        /// <summary>
        /// Checks the OTP the user entered through pValidateOTPDetails; the lowercase "res" column
        /// and Message are mapped onto StatusCode and StatusMessage.
        /// </summary>
        public async Task<Entity.ValidateOTPOut> ValidateOTPDetails(Entity.RegisterUser RegisterUserInObj)
        {
            Entity.ValidateOTPOut ValidateOTPOutObj = new Entity.ValidateOTPOut();

            string strDBSQL = "[sSecurity].[pValidateOTPDetails]";
            try
            {
                clConnObj.customMapper<Entity.ValidateOTPOut>(new Dictionary<string, string>
                { { "Message","StatusMessage" },{ "res","StatusCode" } });

                var results = await clConnObj.ExecuteSQLAsync<Entity.ValidateOTPOut>(strDBSQL, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, RegisterUserInObj.EmployeeCode ?? ""),
                   clConnObj.GetSqlParam("@rUserMobileNumber", SqlDbType.NVarChar, RegisterUserInObj.EmployeeCode ?? ""),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, RegisterUserInObj.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, RegisterUserInObj.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rOTP", SqlDbType.NVarChar, RegisterUserInObj.OTP??"")
                );

                ValidateOTPOutObj = results.FirstOrDefault();
                return ValidateOTPOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                ValidateOTPOutObj.StatusCode = -1;
                ValidateOTPOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ValidateOTPOutObj;
            }
        }
        /// <summary>
        /// Looks up configuration values for a single employee code; the Flag column becomes
        /// StatusCode and UserName becomes Username, and only the first returned row is kept.
        /// </summary>
        public async Task<Entity.ConfigurationOut> GetConfigurationValue(Entity.RegisterUser RegisterUserInObj)
        {
            
            Entity.ConfigurationOut ConfigurationOutObj = new Entity.ConfigurationOut();
            
            string strDBSQL = "[sSecurity].[pGetUserConfigurationValues]";
            try
            {
                clConnObj.customMapper<Entity.ConfigurationOut>(new Dictionary<string, string>
                { {"Flag", "StatusCode" },{ "Message","StatusMessage" },{"UserName","Username" } });

                var results = await clConnObj.ExecuteSQLAsync<Entity.ConfigurationOut>(strDBSQL, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, RegisterUserInObj.EmployeeCode ?? "")
                );
                ConfigurationOutObj = results.FirstOrDefault();
                return ConfigurationOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                ConfigurationOutObj.StatusCode = -1;
                ConfigurationOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ConfigurationOutObj;
            }
        }
        /// <summary>
        /// Saves the chosen username and password for an employee code within an organisation; the
        /// Result column becomes StatusCode.
        /// </summary>
        public async Task<Entity.SaveUserDetailOut> SaveUserDetail(Entity.RegisterUser RegisterUserInObj)
        {
            Entity.SaveUserDetailOut SaveUserDetailOutObj = new Entity.SaveUserDetailOut();
            
            string strDBSQL = "[sSecurity].[pMobSaveUserDetail]";
            try
            {
                clConnObj.customMapper<Entity.SaveUserDetailOut>(new Dictionary<string, string>
                { {"Result", "StatusCode" },{ "Message","StatusMessage" } });

                // The password is hashed with the application configuration before the call, and
                // only the hash is passed in @rUserPassword; a null password is hashed as an empty
                // string.
                string pass = Common.EncryptToHashString(RegisterUserInObj.Password??"", _Configuration);
                
                // These calls use the length overload of GetSqlParam: 200 characters for the
                // username and the code, and 300 for the hashed password.
                var results = await clConnObj.ExecuteSQLAsync<Entity.SaveUserDetailOut>(strDBSQL, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rUsername", SqlDbType.VarChar, 200, RegisterUserInObj.Username ?? ""),
                   clConnObj.GetSqlParam("@rUserPassword", SqlDbType.VarChar, 300, pass??""),
                   clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 200, RegisterUserInObj.EmployeeCode ?? ""),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, RegisterUserInObj.OrgId.ToString())
                );
                SaveUserDetailOutObj = results.FirstOrDefault();
                
                return SaveUserDetailOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                SaveUserDetailOutObj.StatusCode = -1;
                SaveUserDetailOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return SaveUserDetailOutObj;
            }
        }
        public async Task<Entity.RegisterNewUserOut> ResendCode(Entity.RegisterUser RegisterUserInObj)
        {
            Entity.RegisterNewUserOut RegisterNewUserOutObj = new Entity.RegisterNewUserOut();

            string strDBSQL = "[sSecurity].[pRegisterUserResend]";
            try
            {
                clConnObj.customMapper<Entity.RegisterNewUserOut>(new Dictionary<string, string>
                { { "Res","StatusCode" },{"OTP","MobileOTP" },{ "Message","StatusMessage" } });

                var results = await clConnObj.ExecuteSQLAsync<Entity.RegisterNewUserOut>(strDBSQL, CommandType.StoredProcedure,

                   clConnObj.GetSqlParam("@rUsername", SqlDbType.VarChar, 200, RegisterUserInObj.EmployeeCode??""),
                   clConnObj.GetSqlParam("@rUserMobileNumber", SqlDbType.VarChar, 12, RegisterUserInObj.MobileNumber ?? ""),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, RegisterUserInObj.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, RegisterUserInObj.CreatedUserId.ToString())
                );
                RegisterNewUserOutObj = results.FirstOrDefault();
                return RegisterNewUserOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                RegisterNewUserOutObj.StatusCode = -1;
                RegisterNewUserOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RegisterNewUserOutObj;
            }
        }
    }
}
