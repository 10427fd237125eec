/*
 * Registers and unregisters device tokens, looks up registered users, and reads and writes
 * notification logs through stored procedures in the sCommunication and sAlert schemas. Each
 * method turns its input into named SQL parameters and runs one procedure through a clConn built
 * from the injected connection strings. It then returns a converted scalar, a list, or nothing.
 * GetRegisteredUsersListWithDatatable sends a whole DataTable as a table-valued parameter and maps
 * the first result table by hand. Every failure is logged with Serilog and rethrown.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationDA
{
    public class NotificationDB
    {
        /// <summary>
        /// The injected connection-string options; the only state shared by all methods.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region "..:: Constructor ::.."
        public NotificationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion
        #region "..:: Properties ::.."
        /// <summary>
        /// Creates a new clConn on every access, so no connection object is held between calls or
        /// shared by the steps of one call.
        /// </summary>
        public clConn clConnObj => new clConn(this.strConnectionString);
        #endregion
        #region "..:: RegisterUser ::.."
        /// <summary>
        /// RegisterUser 
        /// </summary>
        public async Task<short> RegisterUser(RegisterUser RegisterUserData)
        {
            short retVal = 0;
            string strprocname = "sCommunication.pRegisteredUsersAdd";
            try
            {
                // The first scalar result is narrowed with Convert.ToInt16, so a value above 32767
                // or below -32768 throws OverflowException. The catch logs that exception and
                // rethrows it instead of returning a value.
                retVal = Convert.ToInt16(await clConnObj.ExecuteSQLScalarAsync(strprocname, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,RegisterUserData.UserId.ToString()),
                        clConnObj.GetSqlParam("@rUserSourceId",SqlDbType.BigInt,RegisterUserData.UserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rUserSourceTypeId", SqlDbType.Int,RegisterUserData.UserSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,RegisterUserData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDeviceToken",SqlDbType.VarChar,RegisterUserData.DeviceToken),
                        clConnObj.GetSqlParam("@rOSTypeId",SqlDbType.Int,RegisterUserData.OSTypeId.ToString()),
                    }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return retVal;
        }
        #endregion
        #region "..:: UnRegisterUser ::.."
        /// <summary>
        /// UnRegisterUser 
        /// </summary>
        public async Task<short> UnRegisterUser(RegisterUser RegisterUserInData)
        {
            short retVal = 0;
            string strprocname = "sCommunication.pRegisteredUsersDelete";
            try
            {
                // Only the user id and device token identify the registration to delete; the other
                // RegisterUser members are not sent.
                retVal = Convert.ToInt16(await clConnObj.ExecuteSQLScalarAsync(strprocname, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,RegisterUserInData.UserId.ToString()),
                        clConnObj.GetSqlParam("@rDeviceToken",SqlDbType.VarChar,RegisterUserInData.DeviceToken),
                    }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return retVal;
        }
        #endregion
        #region "..:: GetRegisteredUsersList ::.."
        /// <summary>
        /// get the RegisteredUsersList 
        /// </summary>
        public async Task<List<RegisterUser>> GetRegisteredUsersList(RegisterUser SetupObject)
        {

            List<RegisterUser> retVal = new List<RegisterUser>();
            String strprocname = "sCommunication.pRegisteredUsersGet";
            try
            {
                // The awaited result is turned into a list directly, with no dynamic cast. The
                // four filter values reach the procedure as text, so a SourceId of 15 is sent as
                // "15".
                return (await clConnObj.ExecuteSQLAsync<RegisterUser>(strprocname, CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rUserSourceTypeId", SqlDbType.Int,SetupObject.UserSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt,SetupObject.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int,SetupObject.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOSTypeId",SqlDbType.Int,SetupObject.OSTypeId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        #endregion

        #region "..:: GetRegisteredUsersList with Datatable ::.."
        /// <summary>
        /// get the RegisteredUsersList with passing datatable
        /// </summary>
        public async Task<List<RegisterUser>> GetRegisteredUsersListWithDatatable(DataTable SetupObject)
        {
            String strprocname = "sCommunication.pRegisteredUsersGetWithDatatable";
            try
            {
                // The DataTable goes as one table-valued parameter whose type name is
                // [sCommunication].[RegisterUserDataTableType]. Its columns have to match that
                // server-side table type or SQL Server rejects the call.
                DataSet retds = await clConnObj.getLongDataSetAsync(strprocname, CommandType.StoredProcedure, 3000, new SqlParameter[]{
                    clConnObj.GetSqlParamDt("@rNotificationDt", SetupObject, "[sCommunication].[RegisterUserDataTableType]")
                });
                // Each check guards the next. A null DataSet, a DataSet with no tables, or an
                // empty first table all lead to an empty list, so callers never receive null.
                if (retds != null && retds.Tables.Count > 0 && retds.Tables[0] != null && retds.Tables[0].Rows.Count > 0)
                {
                    // Columns are read by name, so a result lacking DeviceToken, RowCount,
                    // SourceMessage, SourceId or SourceTypeId throws ArgumentException. A DBNull
                    // becomes "" or 0, and SourceTypeId is narrowed to short in both branches. A
                    // row with DeviceToken DBNull and SourceId 42 maps to DeviceToken "" and
                    // SourceId 42.
                    return retds.Tables[0].AsEnumerable().Select(x => new RegisterUser
                    {
                        DeviceToken = x["DeviceToken"] != DBNull.Value ? Convert.ToString(x["DeviceToken"]) : "",
                        RowCount = x["RowCount"] != DBNull.Value ? Convert.ToInt64(x["RowCount"]) : 0,
                        SourceMessage = x["SourceMessage"] != DBNull.Value ? Convert.ToString(x["SourceMessage"]) : "",
                        SourceId = x["SourceId"] != DBNull.Value ? Convert.ToInt64(x["SourceId"]) : 0,
                        SourceTypeId = x["SourceTypeId"] != DBNull.Value ? Convert.ToInt16(x["SourceTypeId"]) : Convert.ToInt16(0),
                    }).ToList();
                }
                else
                {
                    // An empty list rather than null, matching what the mapping above yields for
                    // no rows.
                    return new List<RegisterUser>();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        #endregion
        #region "..:: GetNotificationList ::.."
        /// <summary>
        /// get the NotificationList 
        /// </summary>
        public async Task<List<NotificationListOut>> GetNotificationList(NotificationListIn SetupObject)
        {

            List<NotificationListOut> retVal = new List<NotificationListOut>();
            // This method and the two logging methods below use the sAlert schema rather than
            // sCommunication.
            String strprocname = "sAlert.pNotificationLogGet";
            dynamic rdr = null;
            try
            {
                // The user, source, device-OS and last-synced notification ids all go in as text.
                // Each is typed Int or BigInt on the server side by the SqlDbType beside it.
                rdr = await clConnObj.ExecuteSQLAsync<NotificationListOut>(strprocname, CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rUserSourceTypeId",SqlDbType.Int,SetupObject.UserSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rUserSourceId",SqlDbType.BigInt,SetupObject.UserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,SetupObject.UserId.ToString()),
                        clConnObj.GetSqlParam("@rSyncedNotificationId",SqlDbType.BigInt,SetupObject.SyncedNotificationId.ToString()),
                        clConnObj.GetSqlParam("@rOSTypeId",SqlDbType.Int,SetupObject.OSTypeId.ToString()),
                });

                // rdr is dynamic, so the cast is checked only at run time; a result of another
                // type raises InvalidCastException, which is logged and rethrown.
                return ((IEnumerable<NotificationListOut>)rdr).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        #endregion
        #region "..:: CreateNotificationLog ::.."
        /// <summary>
        /// Create Notification Log 
        /// </summary>
        public async Task<short> CreateNotificationLog(NotificationLog NotificationLogData)
        {
            short retVal = 0;
            string strprocname = "sAlert.pNotificationLogAdd";
            try
            {
                // The log content arrives as one prebuilt XML string sent as VarChar, together
                // with the org group id. The scalar result goes through the same Int16 narrowing
                // as RegisterUser.
                retVal = Convert.ToInt16(await clConnObj.ExecuteSQLScalarAsync(strprocname, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rXML", SqlDbType.VarChar,NotificationLogData.XMLString),
                        clConnObj.GetSqlParam("@rOrgGroupId", SqlDbType.Int,NotificationLogData.OrgGroupId.ToString())
                    }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return retVal;
        }
        #endregion

        #region "..:: InsertNotificationLog ::.."
        /// <summary>
        /// Insert Notification Log 
        /// </summary>
        public async Task InsertNotificationLog(int OrgId, int OSTypeId, int SourceTypeId, int EventId, long DocumentId,
           string MessageTitle, string NotificationMessage, string APIResponse, string StatusCode,
           long CreatedUserId, string SourceIdList, string NotificationTemplate, string Msg, int NotificationGroup)
        {
            // The square brackets are SQL Server identifier quoting and name the procedure exactly
            // as the unbracketed form would.
            string strprocname = "[sAlert].[pNotificationLogAddNew]";
            try
            {
                // The scalar result is discarded, and the method completes once the procedure has
                // run. The parameters are listed in a different order from the method signature,
                // which does not matter because stored-procedure parameters are matched by name.
                await clConnObj.ExecuteSQLScalarAsync(strprocname, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rNotificationGroup",SqlDbType.Int,NotificationGroup.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rDocumentId", SqlDbType.BigInt,DocumentId.ToString()),
                        clConnObj.GetSqlParam("@rEventId",SqlDbType.Int,EventId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rNotificationMessage", SqlDbType.VarChar,NotificationMessage),
                        clConnObj.GetSqlParam("@rAPIResponse", SqlDbType.VarChar,APIResponse),
                        clConnObj.GetSqlParam("@rSourceIdList",SqlDbType.VarChar,SourceIdList),
                        clConnObj.GetSqlParam("@rNotificationTemplate",SqlDbType.VarChar,NotificationTemplate),
                        clConnObj.GetSqlParam("@rMsg",SqlDbType.VarChar,Msg),
                        clConnObj.GetSqlParam("@rStatusCode",SqlDbType.VarChar,StatusCode),
                        clConnObj.GetSqlParam("@rMessageTitle",SqlDbType.VarChar,MessageTitle),
                        clConnObj.GetSqlParam("@rOSTypeId",SqlDbType.Int,OSTypeId.ToString())
                    });
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so a failure to write the log still reaches the caller
                // instead of being swallowed.
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        #endregion
    }
}
