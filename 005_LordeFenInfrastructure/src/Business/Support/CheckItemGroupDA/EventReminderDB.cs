/*
 * Runs two stored procedures for event reminders: one lists an organisation's reminders and the
 * other adds or updates a reminder, returning its scalar result as an int. Both methods pass their
 * arguments as typed SQL parameters. Any failure is logged through Serilog and rethrown, so
 * callers still get the original exception.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;


namespace LordeFen.Infrastructure.Business.Support.CheckItemGroupDA
{
    public class EventReminderDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Each read of this property builds a new clConn from the stored options, so one method
        /// call that uses it twice works with two separate instances.
        /// </summary>
        private clConn clConnObj => new clConn(_strConnectionString);

        public EventReminderDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }


        public async Task<List<EventReminder>> GetEventReminderList(EventReminder EventReminder)
        {
            List<EventReminder> lstEventReminder = new List<EventReminder>();
            string strQuery = "[sSecurity].[pEventReminderList]";
            try
            {
                // The organisation id is sent as text under a SmallInt type, and the result is
                // turned into a list before it is returned.
                lstEventReminder = (await clConnObj.ExecuteSQLAsync<EventReminder>(strQuery, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, EventReminder.OrgId.ToString())
                      )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare rethrow keeps the original stack trace after the error has been logged.
                throw;
            }
            return lstEventReminder;
        }
        public async Task<int> CreateorUpdateEventReminder(EventReminder EventReminder)
        {
            int result = 0;
            string strQuery = "sSecurity.pEventReminderAddOrUpdate";
            try
            {
                // Convert.ToInt32 on a null scalar yields 0, so a procedure that selects nothing
                // gives a result of 0.
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strQuery, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, EventReminder.Id.ToString()),
                    clConnObj.GetSqlParam("@rEventTypeId", System.Data.SqlDbType.Int,EventReminder.EventTypeId),
                    clConnObj.GetSqlParam("@rReminderBeforeDays", System.Data.SqlDbType.Int,EventReminder.ReminderBeforeDays),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, EventReminder.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, EventReminder.OrgId.ToString())
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
    }
}
