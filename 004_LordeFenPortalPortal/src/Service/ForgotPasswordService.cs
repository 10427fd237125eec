/*
 * Backs a forgot-password flow with five database calls built on clConn. Four of them bind fields
 * of a ForgotPasswordIn, run a stored procedure and return the first row, whose StatusCode and
 * StatusMessage come from the procedure's Res and Message columns. UserValidate and ResendCode
 * return an OTP column as MobileOTP, ValidateOTPForgotPassword submits an OTP, and ChangePassword
 * stores a new password. ValidatePassword instead runs inline SQL that rejects a password matching
 * the current or recent ones. Both password methods hash the plain text with
 * Common.EncryptToHashString using the injected configuration, so the compared value and the
 * stored value are produced the same way.
 */
#region Namespace

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;

#endregion Namespace

namespace LordeFen.Portal.Portal.Service
{
    public class ForgotPasswordService
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Configuration consumed by EncryptToHashString; only the two password methods use it.
        /// </summary>
        private readonly IConfiguration _Configuration;

        public ForgotPasswordService(IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration)
        {
            strConnectionString = _strConnectionString;
            _Configuration = Configuration;
        }

        /// <summary>
        /// Each access builds a fresh clConn from the options, so no connection object is shared
        /// between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #region Validate User

        /// <summary>
        /// Looks up the user by employee code, mobile number and email through pMobValidateUser.
        /// Returns the procedure's first row, with its OTP column placed in MobileOTP.
        /// </summary>
        public async Task<UserValidateOut> UserValidate(ForgotPasswordIn inObj)
        {
            UserValidateOut objData = new UserValidateOut();
            string sqlSelect = "[sSecurity].[pMobValidateUser]";
            try
            {
                // Column renames: OTP becomes MobileOTP, Message becomes StatusMessage, and Res
                // becomes StatusCode. This lets the procedure's own result code and text reach the
                // caller directly.
                var customMappings = new Dictionary<string, string>
                {
                    { "OTP", "MobileOTP" },
                    { "Message", "StatusMessage" },
                    { "Res", "StatusCode" }
                };
                clConnObj.customMapper<UserValidateOut>(customMappings);

                var dataSet = await clConnObj.ExecuteSQLAsync<UserValidateOut>(sqlSelect, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, inObj.EmployeeCode),
                    clConnObj.GetSqlParam("@rUserMobileNumber", SqlDbType.NVarChar, inObj.MobileNumber),
                    clConnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar, inObj.EmailId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, inObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, inObj.CreatedUserId.ToString()),
                });
                // FirstOrDefault yields null when the procedure returns no row; the check below
                // replaces that null with a status-3 object.
                objData = dataSet.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // objData is still the object created at the start, because the assignment from
                // FirstOrDefault is the try block's last step. Setting its fields therefore cannot
                // hit null.
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }
            // A row whose StatusCode is still 0 and whose StatusMessage is null counts as no row.
            // A row with Res 0 and a message is returned as is.
            if (objData == null || (objData.StatusCode == 0 && objData.StatusMessage == null))
            {
                objData = new UserValidateOut();
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            return objData;
        }

        #endregion Validate User

        #region Validate OTP

        /// <summary>
        /// Checks a submitted OTP against the user through pValidateOTPForgotPassword.
        /// EmployeeCode, MobileNumber and OTP all go through ToString, so a null in any of them
        /// throws before the query and ends in the -1 branch.
        /// </summary>
        public async Task<UserValidateOTPOut> ValidateOTPForgotPassword(ForgotPasswordIn inObj)
        {
            UserValidateOTPOut objData = new UserValidateOTPOut();
            string sqlSelect = "[sSecurity].[pValidateOTPForgotPassword]";
            try
            {
                // The result-code column is keyed as lowercase "res" here, while the other
                // procedures use "Res".
                var customMappings = new Dictionary<string, string>
                {
                    { "Message", "StatusMessage" },
                    { "res", "StatusCode" }
                };
                clConnObj.customMapper<UserValidateOTPOut>(customMappings);

                var dataSet = await clConnObj.ExecuteSQLAsync<UserValidateOTPOut>(sqlSelect,
                    CommandType.StoredProcedure, new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, inObj.EmployeeCode.ToString()),
                         clConnObj.GetSqlParam("@rUserMobileNumber", SqlDbType.NVarChar, inObj.MobileNumber.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, inObj.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, inObj.CreatedUserId.ToString()),
                         clConnObj.GetSqlParam("@rOTP", SqlDbType.NVarChar, inObj.OTP.ToString())
                    });

                objData = dataSet.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }
            if (objData == null || (objData.StatusCode == 0 && objData.StatusMessage == null))
            {
                objData = new UserValidateOTPOut();
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            return objData;
        }

        #endregion Validate OTP

        #region Resend OTP

        /// <summary>
        /// Same shape as UserValidate, but it calls pResendOTPForgetPassword without the email and
        /// maps the OTP column into MobileOTP again.
        /// </summary>
        public async Task<UserValidateOut> ResendCode(ForgotPasswordIn inObj)
        {
            UserValidateOut objData = new UserValidateOut();
            string sqlSelect = "[sSecurity].[pResendOTPForgetPassword]";
            try
            {
                var customMappings = new Dictionary<string, string>
                {
                    { "Message", "StatusMessage" },
                    { "OTP", "MobileOTP" },
                    { "Res", "StatusCode" }
                };
                clConnObj.customMapper<UserValidateOut>(customMappings);

                var dataSet = await clConnObj.ExecuteSQLAsync<UserValidateOut>(sqlSelect, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, inObj.EmployeeCode.ToString()),
                    clConnObj.GetSqlParam("@rUserMobileNumber", SqlDbType.NVarChar, inObj.MobileNumber),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, inObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, inObj.CreatedUserId.ToString())
                });

                objData = dataSet.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }
            if (objData == null || (objData.StatusCode == 0 && objData.StatusMessage == null))
            {
                objData = new UserValidateOut();
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            return objData;
        }

        #endregion Resend OTP

        #region Validate Password

        /// <summary>
        /// Returns an empty string when no match is found. Otherwise it returns a message: the
        /// reuse text, or the administrator text if anything throws.
        /// </summary>
        public async Task<string> ValidatePassword(ForgotPasswordIn inObj)
        {
            string validate = "";
            try
            {
                // Resolves the employee by code, then takes that employee's user row with the
                // highest Id. It selects any password, among the current LoginPassword and the
                // three newest oldpassword log entries by id, that equals the hashed candidate.
                // For example, with five log entries only the current password and the latest
                // three are compared.
                var sqlSelect = " Declare @rEmployeeId bigint = (select Id from sHrm.tEmployeeMaster where Code like @rEmployeeCode ) " +
                    "Declare @rUserId bigint = (select TOP 1 Id from sSecurity.tUser where SourceId = @rEmployeeId order by Id desc) " +
                    "select LoginPassword from (select LoginPassword from sSecurity.tUser where id = @rUserId " +
                    "union all  select oldpassword from (select top 3 oldpassword from sSecurity.tuserChangesPasswordLog where userid = @rUserId order by id desc) as h) as t where t.LoginPassword = @rPassword ";
                // The candidate is hashed before the query, so it is compared in the same form
                // that ChangePassword saves.
                var encryptPassword = Common.EncryptToHashString(inObj.Password, _Configuration);

                var dataSet = await clConnObj.getDataSetAsync(sqlSelect, CommandType.Text, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, inObj.EmployeeCode),
                    clConnObj.GetSqlParam("@rPassword", SqlDbType.NVarChar, encryptPassword)
                });

                // Only this branch and the catch block assign validate, so an empty return means
                // neither of them fired.
                if (CheckDsIsNull(dataSet))
                {
                    validate = "You used this password recently. Please choose a different one.";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                validate = "Request failure, please contact to system administrator.";
            }
            return validate;
        }

        #endregion Validate Password

        #region Change Password

        /// <summary>
        /// Hashes the new password and sends it with the employee code and org id to
        /// pMobChangePassword. It does not check for reuse itself; that check is ValidatePassword's
        /// job.
        /// </summary>
        public async Task<ChangePasswordOut> ChangePassword(ForgotPasswordIn inObj)
        {
            ChangePasswordOut objData = new ChangePasswordOut();
            string sqlSelect = "[sSecurity].[pMobChangePassword]";
            try
            {
                var encryptPassword = Common.EncryptToHashString(inObj.Password, _Configuration);
                var customMappings = new Dictionary<string, string>
                {
                    { "Message", "StatusMessage" },
                    { "Res", "StatusCode" }
                };
                clConnObj.customMapper<ChangePasswordOut>(customMappings);

                var dataSet = await clConnObj.ExecuteSQLAsync<ChangePasswordOut>(sqlSelect, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, inObj.EmployeeCode.ToString()),
                    clConnObj.GetSqlParam("@rUserPassword", SqlDbType.NVarChar, encryptPassword),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,inObj.OrgId.ToString()),
                });
                objData = dataSet.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // As in the other methods, objData is still the initial object at this point, so
                // the failure status can be written into it directly.
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }
            // Treats a missing row, or one left at the defaults StatusCode 0 and null message, as
            // status 3 "No Record Found".
            if (objData == null || (objData.StatusCode == 0 && objData.StatusMessage == null))
            {
                objData = new ChangePasswordOut();
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            return objData;
        }

        #endregion Change Password
    }
}
