/*
 * Reads and writes employee login credentials, role assignments and per-screen field validation
 * settings in SQL Server through the clConn helper. EmployeePasswordDB checks whether an email,
 * mobile number or login name is already taken, and saves credential rows one at a time through
 * stored procedures. After each save it can send a new-credential alert using the signed-in user's
 * session. ScreenValidationDB lists the screens that have validation fields, lists the fields of
 * one screen, and saves or reads each field's show and mandatory flags. Both classes build a new
 * clConn from the injected connection strings on every property access, so no connection object is
 * kept between calls.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertScheduler;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    public partial class EmployeePasswordDB
    {
        /// <summary>
        /// Injected connection strings; each helper built below gets this same options object.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public clConn clConnObj
        {
            // Each read returns a new clConn. A single call site can read it several times (once
            // for the execute call, once per GetSqlParam), building several instances.
            get { return new clConn(strConnectionString); }
        }

        private readonly IConfiguration _configuration;
        private readonly IOptions<AppSettings> appSetting;

        public EmployeePasswordDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettings, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;

            appSetting = _appSettings;
            _configuration = configuration;
        }

        private AlertNotification AlertNotificationClient
        {
            // A new AlertNotification is built on each access; CreateEmployeePassword reads it
            // once per row that raises an alert.
            get { return new AlertNotification(strConnectionString, _configuration, appSetting); }
        }
        public SendAlertRequest SMSHelperObject
        {
            // Like the other helper properties, each access builds a new SendAlertRequest.
            get { return new SendAlertRequest(strConnectionString, appSetting); }
        }

        /// <summary>
        /// Stored procedure names used with CommandType.StoredProcedure below.
        /// </summary>
        private const string _CreateUser = "sSecurity.pEmployeePasswordAdd";
        private const string _GetUsers = "sSecurity.pEmployeePasswordGet";
        private const string _RegenerateUser = "sSecurity.pRegeneratePassword";
        private const string _CreateUserRole = "sSecurity.pEmployeeRoleAdd";


        // Check Duplicate EmailId
        public async Task<bool> IsDuplicateEmailId(EmployeePassword EmployeePasswordObject)
        {
            // Stays false when the input is null, has no email, or the query throws.
            bool IsDuplicate = false;
            try
            {
                // The query returns the text 'true' or 'false' rather than a bit, so the result is
                // parsed as a string. Rows belonging to the same EmployeeId are excluded, so an
                // employee re-saving their own email is not reported as a duplicate.
                string Query = " if exists(select ISNULL(CompanyEmail,'') as CompanyEmail  from sHrm.tEmployeeCommunications " +
                 " where CompanyEmail = @rEmailId AND EmployeeId <> @rEmployeeId )  select 'true' as Result else select 'false' as Result ";

                // No query runs for a null object or an empty email; the method then reports
                // false.
                if (EmployeePasswordObject != null && !(string.IsNullOrEmpty(EmployeePasswordObject.EmailId)))
                {
                    object DuplicateResultObject = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.Text, clConnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar, EmployeePasswordObject.EmailId ?? ""),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, Convert.ToString(EmployeePasswordObject.EmployeeId))
                        );
                    // Convert.ToBoolean parses the returned text, for example "true" gives true.
                    IsDuplicate = Convert.ToBoolean(DuplicateResultObject);
                }

            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return IsDuplicate;
        }

        // Check Duplicate MobileNo
        public async Task<bool> IsDuplicateMobileNo(EmployeePassword EmployeePasswordObject)
        {
            // Same pattern as IsDuplicateEmailId, applied to the mobile number column.
            bool IsDuplicate = false;
            try
            {
                // Excludes the caller's own EmployeeId, so only other employees with this number
                // count as duplicates.
                string Query = " if exists(select ISNULL(MobileNumber,'') as MobileNumber  from sHrm.tEmployeeCommunications " +
                 " where MobileNumber = @rMobileNo AND EmployeeId <> @rEmployeeId )  select 'true' as Result else select 'false' as Result ";

                if (EmployeePasswordObject != null && !(string.IsNullOrEmpty(EmployeePasswordObject.MobileNo)))
                {
                    object DuplicateResultObject = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.Text, clConnObj.GetSqlParam("@rMobileNo", SqlDbType.NVarChar, EmployeePasswordObject.MobileNo ?? ""),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, Convert.ToString(EmployeePasswordObject.EmployeeId))
                        );
                    // Parses the 'true' or 'false' text returned by the query.
                    IsDuplicate = Convert.ToBoolean(DuplicateResultObject);
                }
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); }
            return IsDuplicate;
        }


        // Check Duplicate UserName
        public async Task<bool> IsDuplicateUserName(EmployeePassword EmployeePasswordObject)
        {
            // Stays false for null input, an empty UserName or any database error, since
            // exceptions are only logged.
            bool IsDuplicate = false;
            try
            {
                // Login names are unique per OrgId, and the row with the caller's own UserId is
                // skipped. The same name in another org, or on the user's own row, is therefore
                // not a duplicate.
                string Query = " if exists(select ISNULL(LoginTitle,'') as LoginTitle  from sSecurity.tUser  where LoginTitle = @rUserName AND OrgId = @rOrgId AND Id <> @rUserId )  select 'true' as Result else select 'false' as Result ";

                if (EmployeePasswordObject != null && !(string.IsNullOrEmpty(EmployeePasswordObject.UserName)))
                {
                    object DuplicateResultObject = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.Text, clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, EmployeePasswordObject.UserName ?? ""),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, Convert.ToString(EmployeePasswordObject.UserId)),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(EmployeePasswordObject.OrgId))
                        );
                    IsDuplicate = Convert.ToBoolean(DuplicateResultObject);
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return IsDuplicate;
        }

        // Check Existing User Name
        public async Task<bool> IsUserExist(EmployeePassword EmployeePasswordObject)
        {
            // Stays false when the input is null, has no UserName, or the query fails.
            bool IsDuplicate = false;
            try
            {
                // Unlike IsDuplicateUserName, no user is excluded, so this reports any existing
                // login with this name in the org, including the caller's own.
                string Query = " if exists(select ISNULL(LoginTitle,'') as LoginTitle  from sSecurity.tUser  where LoginTitle = @rUserName AND OrgId = @rOrgId )  select 'true' as Result else select 'false' as Result ";

                if (EmployeePasswordObject != null && !(string.IsNullOrEmpty(EmployeePasswordObject.UserName)))
                {
                    object DuplicateResultObject = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.Text, clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, EmployeePasswordObject.UserName ?? ""),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(EmployeePasswordObject.OrgId))
                        );
                    IsDuplicate = Convert.ToBoolean(DuplicateResultObject);
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return IsDuplicate;
        }

        //Create
        public async Task<long> CreateEmployeePassword(List<EmployeePassword> EmployeePasswordListData, bool IsAutoAlert = true)
        {
            // Overwritten for each row, so the caller receives the value for the last row only. An
            // empty list returns 0.
            long Result = 0;
            try
            {
                // Rows are saved one by one. If a later row throws, the stored procedure calls for
                // earlier rows have already run and their alerts may already have been sent.
                foreach (EmployeePassword EmployeePasswordData in EmployeePasswordListData)
                {
                    var resultObj = await clConnObj.ExecuteSQLScalarAsync(_CreateUser, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmployeePasswordData.Id.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeePasswordData.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, EmployeePasswordData.Name),
                    clConnObj.GetSqlParam("@rMobileNo", SqlDbType.VarChar, EmployeePasswordData.MobileNo),
                    clConnObj.GetSqlParam("@rEmailId", SqlDbType.VarChar, EmployeePasswordData.EmailId),
                    clConnObj.GetSqlParam("@rUserName", SqlDbType.VarChar, EmployeePasswordData.UserName),
                    clConnObj.GetSqlParam("@rLoginPassword", SqlDbType.VarChar, EmployeePasswordData.LoginPassword),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, EmployeePasswordData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EmployeePasswordData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeePasswordData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, EmployeePasswordData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsFullUpdate", SqlDbType.Bit, EmployeePasswordData.IsFullUpdate.ToString()));
                    // long.Parse needs a non-null numeric scalar. A null result throws here, and
                    // the exception is logged and rethrown below.
                    Result = long.Parse(resultObj.ToString());

                    // A positive value is treated as the saved user's id and is passed to the
                    // alert as UserId.
                    if (Result > 0)
                    {
                        // Callers can pass IsAutoAlert false to save credentials without sending
                        // any notification.
                        if (IsAutoAlert)
                        {
                            SMSPredefine smsPredefine = new SMSPredefine();
                            smsPredefine.ScriptType = "StoredProcedure";
                            smsPredefine.UserId = Result;
                            // The alert takes its password from the Password property, while the
                            // stored procedure above received LoginPassword.
                            smsPredefine.Password = EmployeePasswordData.Password;
                            smsPredefine.Username = EmployeePasswordData.UserName;
                            smsPredefine.SourceEvent = "Transactional";
                            smsPredefine.IsPresent = false;
                            // OrgId and the sending user come from the current session, not from
                            // the row, so this path needs a populated SecuritySession.UserProfile.
                            smsPredefine.OrgId = SecuritySession.UserProfile.OrgId;
                            smsPredefine.SourceId = EmployeePasswordData.EmployeeId;
                            // Each saved row waits for its alert to be sent before the next row is
                            // processed.
                            await AlertNotificationClient.SendAlert((int)EnumAlertTemplate.NewCredentialUsers, smsPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                    }
                }
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); throw; }
            return Result;
        }

        public async Task<List<EmployeePassword>> GetEmployeePassword(EmployeePassword EmployeePasswordObject, bool isCheckboxForUser)
        {
            // Starts as an empty list, but errors are rethrown below, so the caller never receives
            // a partial result.
            List<EmployeePassword> Result = new List<EmployeePassword>();

            try
            {
                // A null or empty Code or Codelike is sent as an empty string, and the flag is
                // sent as "1" or "0" for the Bit parameter. Any filtering these values cause
                // happens inside the stored procedure.
                Result = (await clConnObj.ExecuteSQLAsync<EmployeePassword>(_GetUsers, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, EmployeePasswordObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeePasswordObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, EmployeePasswordObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, string.IsNullOrEmpty(EmployeePasswordObject.Code) ? "" : EmployeePasswordObject.Code.ToString()),
                    clConnObj.GetSqlParam("@rCodelike", SqlDbType.VarChar, string.IsNullOrEmpty(EmployeePasswordObject.Codelike) ? "" : EmployeePasswordObject.Codelike.ToString()),
                    clConnObj.GetSqlParam("@risCheckboxForUser", SqlDbType.Bit, isCheckboxForUser ? "1" : "0")
                    )).ToList();
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); throw; }

            return Result;
        }

        //ReGenerate Password
        public async Task<long> RegeneratePassword(List<EmployeePassword> EmployeePasswordListData)
        {
            // Holds the last row's result; an empty list returns 0.
            long Result = 0;
            try
            {
                // Each row is identified by EmailId within OrgId, and the new password comes from
                // its LoginPassword.
                foreach (EmployeePassword EmployeePasswordData in EmployeePasswordListData)
                {
                    var resultObj = await clConnObj.ExecuteSQLScalarAsync(_RegenerateUser, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmailId", SqlDbType.VarChar, EmployeePasswordData.EmailId),
                    clConnObj.GetSqlParam("@rNewPassword", SqlDbType.VarChar, EmployeePasswordData.LoginPassword),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeePasswordData.OrgId.ToString()));
                    // A null or non-numeric scalar throws here and is rethrown after logging.
                    Result = long.Parse(resultObj.ToString());
                }
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); throw; }
            return Result;
        }

        //Create Employee Role
        public async Task<long> CreateEmployeeRole(List<EmployeePassword> EmployeePasswordListData, bool IsAutoAlert = true)
        {
            // Returns 0 on an empty list and also when any row throws, because the catch below
            // does not rethrow.
            long Result = 0;
            try
            {
                foreach (EmployeePassword EmployeePasswordData in EmployeePasswordListData)
                {
                    // RoleId is sent as a VarChar string, not a numeric type.
                    var resultObj = await clConnObj.ExecuteSQLScalarAsync(_CreateUserRole, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmployeePasswordData.Id.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeePasswordData.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeePasswordData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, EmployeePasswordData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EmployeePasswordData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rRoleId", SqlDbType.VarChar, EmployeePasswordData.RoleId.ToString()));

                    // Errors are logged and swallowed, and the returned value is that of the last
                    // row processed.
                    Result = long.Parse(resultObj.ToString());
                }
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); }
            return Result;
        }
    }

    #region ScreenValidation

    /// <summary>
    /// Screen field visibility and mandatory settings; every method returns a DataSet, or null when
    /// the query fails.
    /// </summary>
    public class ScreenValidationDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Builds a new clConn on every access, the same as clConnObj above.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public ScreenValidationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public async Task<DataSet> LoadScreenNameLists()
        {
            // Stays null when the master table has no rows or either query throws.
            DataSet ds = null;


            // First step: find which screens have validation fields defined.
            string queryScreenFieldMaster = "SELECT ScreenId FROM sSecurity.tScreenValidationFieldMaster";

            try
            {
                DataSet dsScreenFieldMaster = await clOnnObj.getDataSetAsync(queryScreenFieldMaster, CommandType.Text);
                // The second query is only built when the first one returned at least one row, so
                // the IN list is never empty.
                if (dsScreenFieldMaster != null && dsScreenFieldMaster.Tables.Count > 0 && dsScreenFieldMaster.Tables[0].Rows.Count > 0)
                {
                    // Prepare a comma-separated list of ScreenId parameters for the next query
                    List<string> screenIdList = dsScreenFieldMaster.Tables[0].AsEnumerable().Select(row => row["ScreenId"].ToString()).ToList();
                    // Builds one named parameter per screen id instead of inserting the values
                    // into the SQL text. For ids 5 and 9 this gives "@rScreenId0,@rScreenId1",
                    // with 5 bound to the first and 9 to the second. A screen id listed more than
                    // once simply repeats in the IN list.
                    string screenIds = string.Join(",", screenIdList.Select((id, index) => "@rScreenId" + index));
                    // Each parameter's name uses the same index as its placeholder in screenIds,
                    // so names and values line up.
                    SqlParameter[] screenIdParams = screenIdList.Select((id, index) => clOnnObj.GetSqlParam("@rScreenId" + index, SqlDbType.Int, id)).ToArray();

                    string query = "SELECT Id, Title FROM sSecurity.tScreen WHERE Id IN (" + screenIds + ")";
                    // Second step: fetch Id and Title for just those screens.
                    ds = await clOnnObj.getDataSetAsync(query, CommandType.Text, screenIdParams);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ds;
        }

        public async Task<DataSet> LoadFeildNameList(string ScreenId)
        {
            // Stays null if the query throws.
            DataSet ds = null;


            // Renames FieldId and FieldName to Id and Title, the same column names
            // LoadScreenNameLists returns.
            string query = "SELECT FieldId as Id,FieldName as Title FROM sSecurity.tScreenValidationFieldMaster WHERE ScreenId = @rScreenId";
            try
            {
                // ScreenId is passed as a string and bound as an Int parameter.
                ds = await clOnnObj.getDataSetAsync(query, CommandType.Text, clOnnObj.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ds;
        }

        public async Task<DataSet> SaveScreenValidation(int screenId, int OrgId, int FieldId, bool IsShow, bool IsMandatory)
        {
            // Null on failure, since exceptions are logged and not rethrown.
            DataSet ds = null;
            string _CreateScreenValidation = "sSecurity.pInsertScreenValidation";


            try
            {
                // The integer ids are passed as ints while the flags are passed as "True" or
                // "False" text for Bit parameters. The parameter names here have no r prefix and
                // must match the procedure's.
                ds = await clOnnObj.getDataSetAsync(_CreateScreenValidation, CommandType.StoredProcedure,
                     clOnnObj.GetSqlParam("@ScreenId", SqlDbType.Int, screenId),
                     clOnnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId),
                     clOnnObj.GetSqlParam("@FieldId", SqlDbType.Int, FieldId),
                     clOnnObj.GetSqlParam("@IsShow", SqlDbType.Bit, IsShow.ToString()),
                     clOnnObj.GetSqlParam("@IsMandatory", SqlDbType.Bit, IsMandatory.ToString())
                );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


            return ds;
        }


        public async Task<DataSet> GetScreenValidationList(int ScreenId, int OrgId)
        {
            // Null on failure; exceptions are only logged.
            DataSet ds = null;
            string _GetScreenValidationList = "sSecurity.pGetScreenValidationList";

            try
            {
                // The parameter names mix @ScreenId and @rOrgId and must match the stored
                // procedure's parameters exactly.
                ds = await clOnnObj.getDataSetAsync(_GetScreenValidationList, CommandType.StoredProcedure,
                     clOnnObj.GetSqlParam("@ScreenId", SqlDbType.Int, ScreenId),
                     clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)
                );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


            return ds;

        }
    }

    #endregion
}
