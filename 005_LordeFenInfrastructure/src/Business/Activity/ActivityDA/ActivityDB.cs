/*
 * Writes and reads activities and their participants through stored procedures in the sActivity
 * schema, using clConn to build parameters and run the calls. CreateActivityMaster adds the
 * activity header first. Only when that procedure returns a positive id does it hand the id to
 * CreateActivityParticipant, which adds the participant rows one call at a time. The two Get
 * methods return materialized lists mapped onto ActivityMaster, which serves as the shape for both
 * activity headers and participant rows. Every method logs failures through Serilog and rethrows
 * them, so callers still see the original exception.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ActivityBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Activity.ActivityDA
{
    public class ActivityDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ActivityDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a new clConn from the same options. One method call therefore creates
        /// several clConn instances, one per GetSqlParam and one for the execute, and none is kept
        /// between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Returns the scalar result of sActivity.pActivityAdd converted to long, and adds
        /// participants only after a positive result. Convert.ToInt64 turns a null scalar into 0,
        /// which skips the participant step and is returned as is.
        /// </summary>
        public async Task<long> CreateActivityMaster(ActivityMaster ActivityMasterData, List<ActivityMaster> ActivityMasterList)
        {
            long _returnStatus = 0;
            long _participantReturnStatus = 0;
            var _spName = "sActivity.pActivityAdd";
            try
            {
                // All values are passed as strings, and the dates are formatted as yyyy-MM-dd. Any
                // time of day on FromDate and ToDate is therefore dropped, so an afternoon time is
                // sent as just its calendar day.
                _returnStatus = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.Int, ActivityMasterData.ActivityId.ToString()),
                                                                                                                                                 clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ActivityMasterData.Title),
                                                                                                                                                 clConnObj.GetSqlParam("@rActivityTypeId", SqlDbType.Int, ActivityMasterData.ActivityTypeId.ToString()),
                                                                                                                                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ActivityMasterData.OrgId.ToString()),
                                                                                                                                                     clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ActivityMasterData.FromDate.ToString("yyyy-MM-dd")),
                                                                                                                                                     clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ActivityMasterData.ToDate.ToString("yyyy-MM-dd")),
                                                                                                                                                     clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, ActivityMasterData.Remark),
                                                                                                                                                    clConnObj.GetSqlParam("@rIsGroup", SqlDbType.Bit, ActivityMasterData.IsGroup.ToString()),                                                                                                                                                   
                                                                                                                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ActivityMasterData.CreatedUserId.ToString())
                                                                                                                                                   }));
                // The && short-circuits, so the list is read only when the add returned a positive
                // id. A zero or negative result means no participant is written, even if the list
                // has entries.
                if (_returnStatus > 0 && ActivityMasterList.Count > 0)
                {
                    // The new id is passed along, and each participant call sends that id as the
                    // activity of the participant.
                    _participantReturnStatus = Convert.ToInt64(await CreateActivityParticipant(ActivityMasterList, _returnStatus));
                }
                else
                {
                    _participantReturnStatus = _returnStatus;
                }
            }
            catch (Exception ex)
            {
                // throw; rethrows the same exception with its stack trace intact after Serilog has
                // recorded it.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            if (_returnStatus > 0)
            {
                return _returnStatus;
            }
            return _returnStatus;
        }
        /// <summary>
        /// Adds each list entry as a participant of ActivityId, in list order, with one awaited
        /// procedure call per entry. Each entry supplies its own source type, source, org and
        /// deleted values, but the activity id always comes from the argument.
        /// </summary>
        public async Task<long> CreateActivityParticipant(List<ActivityMaster> ActivityMasterList, long ActivityId)
        {
            long _returnStatus = 0;
            string _SetupMasterAdd = "sActivity.pActivityParticipantAdd";
            try
            {
                foreach (var ActivityMaster in ActivityMasterList)
                {
                    _returnStatus = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rActivityId", SqlDbType.Int, ActivityId.ToString()),
                                                                                                                                                 clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.VarChar, ActivityMaster.SourceTypeId.ToString()),
                                                                                                                                                 clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ActivityMaster.SourceId.ToString()),
                                                                                                                                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ActivityMaster.OrgId.ToString()),
                                                                                                                                                     clConnObj.GetSqlParam("@rIsDeleted", SqlDbType.Bit,ActivityMaster.IsDeleted.ToString())}));
                    // The procedure's scalar is overwritten with ActivityId. The method therefore
                    // returns ActivityId when the list has entries and 0 when it is empty; for
                    // example, ActivityId 42 with three entries makes three calls and returns 42.
                    _returnStatus = ActivityId;
                }
            }
            catch(Exception ex)
            {
                // A failure part-way stops the loop. Entries already added stay written, because
                // nothing in this method undoes them.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return _returnStatus;
        }
    
          public async Task<List<ActivityMaster>> GetActivityMasterList(ActivityMaster SetupObject,bool IsSearch)
        {
            var _ActivityMasterList = new List<ActivityMaster>();
            var _spName = "sActivity.pActivityGet";
            try
            {
                // ToList materializes the rows before the method returns, so callers receive a
                // list rather than a deferred sequence.
                _ActivityMasterList = (await clConnObj.ExecuteSQLAsync<ActivityMaster>(_spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.Int, SetupObject.ActivityId.ToString()),
                                                                                                                                              clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SetupObject.Title),
                                                                                                                                                clConnObj.GetSqlParam("@rActivityTypeId", SqlDbType.Int, SetupObject.ActivityTypeId.ToString()),
                                                                                                                                                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, SetupObject.FromDate.ToString("yyyy-MM-dd")),
                                                                                                                                                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, SetupObject.ToDate.ToString("yyyy-MM-dd")),
                                                                                                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                                                                                                                                                        clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit,IsSearch.ToString())})).ToList();
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return _ActivityMasterList;
        }
        /// <summary>
        /// Fetches participant rows for setupObject.ActivityId only; no other field of the argument
        /// is sent. Rows come back as ActivityMaster, the same type CreateActivityParticipant reads
        /// its entries from.
        /// </summary>
        public async Task<List<ActivityMaster>> GetActivityParticipantList(ActivityMaster setupObject)
        {
            var _ActivityMasterList = new List<ActivityMaster>();
            var _spName = "[sActivity].[pActivityParticipantGet]";
            try
            {
                _ActivityMasterList = (await clConnObj.ExecuteSQLAsync<ActivityMaster>(_spName, CommandType.StoredProcedure, new SqlParameter[] {
                   clConnObj.GetSqlParam("@rActivityId", SqlDbType.Int,setupObject.ActivityId.ToString())
                                                                                                                                                 })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return _ActivityMasterList;
        }
    }
}
