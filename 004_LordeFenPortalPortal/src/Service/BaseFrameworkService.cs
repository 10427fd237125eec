/*
 * Logs a user off by running the sSecurity.pUserLogOff stored procedure. LogOffUserApi wraps
 * LogOffUser and turns its boolean into a status code and message for the caller. Each access to
 * clOnnObj builds a fresh clConn from the injected connection strings.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Data;

namespace LordeFen.Portal.Portal.Service
{
    public class BaseFrameworkService
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public BaseFrameworkService(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        public clConn clOnnObj => new clConn(strConnectionString);

        public async Task<LogOffUserOut> LogOffUserApi(LogOffUserIn LogOffUserInObj)
        {
            LogOffUserOut LogOffUserOutObj = new LogOffUserOut();
            try
            {
                bool Logoff;
                // osTypeId is always 0 on this path. LogOffUser catches its own exceptions and
                // returns false, so database errors end in the Failure branch with status 2 rather
                // than in the catch below.
                Logoff = Convert.ToBoolean(await this.LogOffUser(LogOffUserInObj.UserId, LogOffUserInObj.hostAddress, 0));
                if (Logoff)
                {
                    LogOffUserOutObj.Logoff = Logoff;
                    LogOffUserOutObj.StatusCode = 1;
                    LogOffUserOutObj.StatusMessage = "Success";
                }
                else
                {
                    // The Logoff property is not assigned here; only the success branch sets it.
                    LogOffUserOutObj.StatusCode = 2;
                    LogOffUserOutObj.StatusMessage = "Failure";
                    return LogOffUserOutObj;
                }
                return LogOffUserOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Reached only by exceptions raised outside LogOffUser, such as a null
                // LogOffUserInObj.
                LogOffUserOutObj.StatusCode = -1;
                LogOffUserOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return LogOffUserOutObj;
            }
        }

        /// <summary>
        /// Returns true whenever the procedure call finishes without throwing, and the call's own
        /// result is not checked. A null hostAddress throws inside the try and so yields false.
        /// </summary>
        public async Task<bool> LogOffUser(long UserId, string hostAddress, int osTypeId)
        {
            bool success = false;
            try
            {
                await clOnnObj.ExecuteDMLSQLAsync("sSecurity.pUserLogOff", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                    clOnnObj.GetSqlParam("@rHostAddress", SqlDbType.NVarChar, hostAddress.ToString()),
                    clOnnObj.GetSqlParam("@osTypeId", SqlDbType.NVarChar, 15, osTypeId.ToString()));
                success = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                success = false;
            }
            return success;
        }
    }
}
