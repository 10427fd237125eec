/*
 * Reads and writes employee calendar event data through three stored procedures in the sSupport
 * schema. Each method builds its parameters from the object passed in, converting most values to
 * strings for GetSqlParam, and runs the call through a clConn created from the injected connection
 * options. Any exception is logged and then rethrown, so the caller still sees the failure. The
 * list call maps rows to CalenderEventMaster objects, and the two writes return the procedure's
 * scalar result as an int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CommunicationBE;

namespace LordeFen.Infrastructure.Business.Support.CommunicationDA
{
    public class CalenderDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// This property is expression-bodied, so every access builds a new clConn from the stored
        /// options. A single call below touches it once for the execute method and once per
        /// GetSqlParam, so it creates several instances.
        /// </summary>
        private Core.Common.clConn clConnObj => new Core.Common.clConn(_strConnectionString);

        public CalenderDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }



        public async Task<List<CalenderEventMaster>> EmployeeCalenderEventList(CalenderEventMaster CalenderObj)
        {
            List<CalenderEventMaster> clsCalenderEventMaster = new List<CalenderEventMaster>();
            string sqlCmd = "[sSupport].[pEmployeeCalenderEventList]";
            try
            {
                
                // Filters by the user, organisation and store location taken from CalenderObj.
                // ToList materialises the rows before returning, so an empty row set gives an
                // empty list.
                clsCalenderEventMaster = (await clConnObj.ExecuteSQLAsync<CalenderEventMaster>(sqlCmd, System.Data.CommandType.StoredProcedure,
                                             clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, CalenderObj.UserId.ToString()),
                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, CalenderObj.OrgId.ToString()),
                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, CalenderObj.StoreLocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // Logs with Serilog's static logger, then uses a bare throw so the caller gets the
                // original exception and stack trace.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return clsCalenderEventMaster;
        }


        /// <summary>
        /// The registration date is formatted as yyyy-MM-dd before it is sent as a DateTime
        /// parameter, so any time of day is dropped. OrgId is sent as SmallInt here, while the
        /// other calls use Int.
        /// </summary>
        public async Task<int> RegisterCalenderEvent(CalenderRegistration CalenderRegistrationObj)
        {
            int statusCode = 0;
            string sqlCmd = "[sSupport].[pCalenderRegistrationAdd]";
            try
            {
                // The scalar goes through Convert.ToInt32, so a null result becomes 0. A value
                // that is not numeric throws, and the catch logs and rethrows it.
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sqlCmd, System.Data.CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, CalenderRegistrationObj.Id.ToString()),
                                           clConnObj.GetSqlParam("@rCalenderEventMasterId", System.Data.SqlDbType.Int, CalenderRegistrationObj.CalenderEventMasterId.ToString()),
                                           clConnObj.GetSqlParam("@rRegistrationDate", System.Data.SqlDbType.DateTime, CalenderRegistrationObj.RegistrationDate.ToString("yyyy-MM-dd")),
                                           clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, CalenderRegistrationObj.UserId.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, CalenderRegistrationObj.OrgId.ToString()))
                                           );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return statusCode;
        }

        /// <summary>
        /// Sets the status of one user's calendar event task using the event id, user id and status
        /// id. The procedure's scalar comes back as an int, with the same null-to-0 conversion as
        /// the registration call.
        /// </summary>
        public async Task<int> UpdateEventTaskStatus(CalenderAssignmentSource CalenderAssignmentSourceObj)
        {
            int statusCode = 0;
            string sqlCmd = "[sSupport].[pUpdateEventTaskStatus]";
            try
            {
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sqlCmd, System.Data.CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rCalenderEventMasterId", System.Data.SqlDbType.Int, CalenderAssignmentSourceObj.CalenderEventMasterId.ToString()),
                                           clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, CalenderAssignmentSourceObj.UserId.ToString()),
                                           clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, CalenderAssignmentSourceObj.StatusId.ToString()))
                                           );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return statusCode;
        }

    }
}
