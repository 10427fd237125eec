/*
 * Reads and writes event enrollment data through stored procedures in the sActivity schema. It
 * lists enrollments of a schedule, lists events for a source type and source id, adds an
 * enrollment, and lists the enrollments of an event. Each method uses an Event only as a carrier
 * of filter or insert values, sends them as string-valued SQL parameters through a fresh clConn,
 * and maps the rows or the scalar back. Errors are logged through Serilog and then rethrown, so
 * callers see the original exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ActivityBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.Activity.ActivityDA
{
    public class EventDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public EventDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access builds a new clConn from the stored options, so nothing is shared between
        /// calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Get enrollment list
        /// </summary>
        /// <param name="SetupObject"></param>
        /// <param name="IsSearch"></param>
        /// <returns></returns>
        public async Task<List<Event>> GetEnrollmentList(Event SetupObject,bool IsSearch)
        {
            List<Event> _SetupList = new List<Event>();
            string _SetupGet = "sActivity.pEnrollmentGet";
            try
            {
                // Dates are formatted as yyyy-MM-dd before being sent as DateTime, so any time of
                // day on FromDate or ToDate is dropped. IsSearch is sent as the text True or False
                // for the bit parameter.
                _SetupList = (await clConnObj.ExecuteSQLAsync<Event>(_SetupGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEventScheduleId", SqlDbType.Int, SetupObject.EventScheduleId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SetupObject.Title),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, SetupObject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, SetupObject.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, IsSearch.ToString())
                    )).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A plain throw keeps the original stack trace. The list is therefore only
                // returned when the query succeeds, and it is empty only when no rows came back.
                throw;
            }
            return _SetupList;
        }

        /// <summary>
        /// Get My Events if its start and end date lie between provided duration 
        /// </summary>
        /// <param name="SetupObject"></param>
        /// <returns></returns>
        public async Task<List<Event>> GetMyEventList(Event SetupObject)
        {
            List<Event> _SetupList = new List<Event>();
            string _SetupGet = "sActivity.pMyEventGet";
            try
            {
                // Only the source type, source id and organisation are sent, so any date filtering
                // happens inside the procedure.
                _SetupList = (await clConnObj.ExecuteSQLAsync<Event>(_SetupGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SetupObject.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SetupObject.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _SetupList;
        }

        /// <summary>
        /// Create Event Enrollment
        /// </summary>
        /// <param name="EventData"></param>
        /// <returns></returns>
        public async Task<long> CreateEventEnrollment(Event EventData)
        {
            long Result = 0;
            string _SetupMasterAdd = "sActivity.pEventEnrollmentAdd";
            try
            {
                // Returns the procedure's scalar as a long, and a null scalar converts to 0. A
                // value that cannot be converted throws, and that exception is logged and rethrown
                // below.
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEventScheduleId", SqlDbType.Int, EventData.EventScheduleId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, EventData.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, EventData.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EventData.Id.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EventData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, EventData.Remark),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EventData.OrgId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }

        /// <summary>
        /// Get Event enrollment list
        /// </summary>
        /// <param name="SetupObject"></param>
        /// <returns></returns>
        public async Task<List<Event>> GetEventEnrollmentList(Event SetupObject)
        {
            List<Event> _SetupList = new List<Event>();
            string _SetupGet = "sActivity.pEventEnrollmentGet";
            try
            {
                // Id, source type and schedule id select the enrollments. Zero or empty values are
                // passed through as they are, for the procedure to interpret.
                _SetupList = (await clConnObj.ExecuteSQLAsync<Event>(_SetupGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SetupObject.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rEventScheduleId", SqlDbType.Int, SetupObject.EventScheduleId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _SetupList;
        }
    }
}
