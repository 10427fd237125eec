/*
 * Creates event schedules together with their assignments and reads both back through sActivity
 * stored procedures. CreateEventSchedule inserts the schedule first. Only when that insert returns
 * a positive id and assignments were supplied does it hand the new id to CreateEventAssign, which
 * adds the assignments one call at a time. The two list methods map rows from the schedule and
 * assignment procedures into EventSchedule objects. Every method logs failures through Serilog and
 * rethrows them.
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
    public class EventScheduleDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public EventScheduleDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access builds a new clConn from the stored options, so every parameter and execute
        /// call gets its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Create Event
        /// </summary>
        /// <param name="EventScheduleData"></param>
        /// <param name="EventScheduleList"></param>
        /// <returns></returns>
        public async Task<long> CreateEventSchedule(EventSchedule EventScheduleData,List<EventSchedule> EventScheduleList)
        {
            long Result = 0;
            long Id = 0;
            string _SetupMasterAdd = "sActivity.pEventScheduleAdd";
            try
            {
                // EventScheduleId is sent as @rId, and the procedure's scalar is then used as the
                // schedule id for the assignment step. The dates lose their time of day through
                // the yyyy-MM-dd format, and the three flags are sent as True or False text.
                Result =Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, EventScheduleData.EventScheduleId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EventScheduleData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, EventScheduleData.Title),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, EventScheduleData.Remark),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, EventScheduleData.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, EventScheduleData.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rIsCommonForAll", SqlDbType.Bit, EventScheduleData.IsCommonForAll.ToString()),
                    clConnObj.GetSqlParam("@rIsHoliday", SqlDbType.Bit, EventScheduleData.IsHoliday.ToString()),
                    clConnObj.GetSqlParam("@rIsEnrollment", SqlDbType.Bit, EventScheduleData.IsEnrollment.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EventScheduleData.CreatedUserId.ToString())));

                // Result is checked first, so the list is only touched after a positive insert. At
                // that point EventScheduleList must not be null, or the resulting
                // NullReferenceException is logged and rethrown.
                if(Result>0 && EventScheduleList.Count>0)
                {
                    // No transaction is opened in this method, so the schedule insert and each
                    // assignment run as separate procedure calls.
                    Id = Convert.ToInt64(await CreateEventAssign(EventScheduleList, Result));
                }
                else
                {
                    Id = Result;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            if(Result>0)
            {
                return Result;
            }

            return Result;
        }

        //// <summary>
        /// Create Event Assign
        /// </summary>
        /// <param name="EventScheduleList"></param>
        /// <param name="EventScheduleId"></param>
        /// <returns></returns>
        public async Task<long> CreateEventAssign(List<EventSchedule> EventScheduleList,long EventScheduleId)
        {
            long Result = 0;
            string _SetupMasterAdd = "sActivity.pEventAssignAdd";
            try
            {
                // Items are sent in list order, one procedure call each. A failure partway leaves
                // the earlier calls already made and skips the rest.
                foreach (EventSchedule EventSchedulObj in EventScheduleList)
                {
                    // Each item's own EventScheduleId goes to @rId, while the parent id from the
                    // schedule insert goes to @rEventScheduleId. IsObsolete is sent as True or
                    // False text.
                    Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, EventSchedulObj.EventScheduleId.ToString()),
                    clConnObj.GetSqlParam("@rEventScheduleId", SqlDbType.Int, EventScheduleId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.VarChar, EventSchedulObj.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, EventSchedulObj.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EventSchedulObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, EventSchedulObj.IsObsolete.ToString())));
                    // The per-item scalar is replaced by the parent id. The method therefore
                    // returns EventScheduleId when the list has items, and 0 when the list is
                    // empty.
                    Result = EventScheduleId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }

        /// <summary>
        /// Get Event list
        /// </summary>
        /// <param name="SetupObject"></param>
        /// <param name="IsSearch"></param>
        /// <returns></returns>
        public async Task<List<EventSchedule>> GetEventScheduleList(EventSchedule SetupObject, bool IsSearch)
        {
            List<EventSchedule> _SetupList = new List<EventSchedule>();
            string _SetupGet = "sActivity.pEventScheduleGet";
            try
            {
                // Uses the same filter shape as the enrollment list: dates are reduced to
                // yyyy-MM-dd, and IsSearch is sent as bit text.
                _SetupList = (await clConnObj.ExecuteSQLAsync<EventSchedule>(_SetupGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, SetupObject.EventScheduleId.ToString()),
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
                throw;
            }
            return _SetupList;
        }

        /// <summary>
        /// Get Event Assign list
        /// </summary>
        /// <param name="setupObject"></param>
        /// <returns></returns>
        public async Task<List<EventSchedule>> GetEventAssignList(EventSchedule setupObject)
        {
            List<EventSchedule> SetupList = new List<EventSchedule>();
            var spName = "[sActivity].[pEventAssignGet]";
            try
            {
                // Assignments are selected by organisation and schedule id only. An empty result
                // comes back as an empty list, not null.
                SetupList = (await clConnObj.ExecuteSQLAsync<EventSchedule>(spName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEventScheduleId", SqlDbType.Int, setupObject.EventScheduleId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            
            return SetupList;
        }
    }
}
