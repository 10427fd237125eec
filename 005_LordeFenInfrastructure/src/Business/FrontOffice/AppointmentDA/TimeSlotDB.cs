/*
 * Creates time-slot masters one at a time or in bulk, and reads slot lists and setup titles for
 * the current org and store. Results come back wrapped in TimeSlotList with a status. The create
 * methods set StatusCode 1 on success and rethrow on failure. The read methods return -1 on error,
 * 3 when no rows match, and 1 otherwise. The bulk create and the setup query take org, store and
 * user from the session, while the single create and the list read take them from the passed
 * object.
 */
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Serilog;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public class TimeSlotDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public TimeSlotDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Sends one slot's fields to the add procedure and stores the scalar it returns in
        /// StatusResult. Dates and times are formatted through Common helpers before being sent as
        /// Time and DateTime.
        /// </summary>
        public async Task<TimeSlotList> CreateTimeSlotMaster(TimeSlot TimeSlotData)
        {
            long id = 0;
            string _dbProcedureName = "[sAppointment].[tTimeSlotMasterAdd]";
            TimeSlotList _TimeSlotMasterList = new TimeSlotList();
            try
            {
                id = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_dbProcedureName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, TimeSlotData.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TimeSlotData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, TimeSlotData.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, TimeSlotData.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, TimeSlotData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, TimeSlotData.UpdatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, Common.ConvertTimeToString(TimeSlotData.FromTime)),
                        clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, Common.ConvertTimeToString(TimeSlotData.ToTime)),
                        clConnObj.GetSqlParam("@rInterval", SqlDbType.Int, TimeSlotData.Interval.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(TimeSlotData.FromDate)),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(TimeSlotData.ToDate))
                ));
                _TimeSlotMasterList.StatusResult = id;
                _TimeSlotMasterList.StatusCode = 1;
                _TimeSlotMasterList.StatusMessage = "Success";
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _TimeSlotMasterList;
        }
        /// <summary>
        /// Serializes every slot into one XML string of TimeSlot elements with single-quoted
        /// attributes, then sends it in a single procedure call. The per-item OrgId,
        /// StoreLocationId and user fields are not written. The session's org, store and user are
        /// sent once for the whole batch instead.
        /// </summary>
        public async Task<TimeSlotList> CreateTimeSlotMasterBulk(List<TimeSlot> TimeSlotItems)
        {
            int id = 0;
            string _dbProcedureName = "[sAppointment].[pTimeSlotMasterBulkAdd]";

            TimeSlotList _TimeSlotMasterList = new TimeSlotList();
            try
            {
                StringBuilder _strXML = new StringBuilder();
                _strXML.Append("<TimeSlots>");
                foreach (TimeSlot TimeSlotData in TimeSlotItems)
                {
                    _strXML.Append("<TimeSlot Id = '" + TimeSlotData.Id.ToString() + "'");
                    // The TimeSlotSetupId attribute is filled from MainTypeId.
                    _strXML.Append(" TimeSlotSetupId = '" + TimeSlotData.MainTypeId.ToString() + "'");
                    _strXML.Append(" FromTime = '" + Common.ConvertTimeToString(TimeSlotData.FromTime) + "'");
                    _strXML.Append(" ToTime = '" + Common.ConvertTimeToString(TimeSlotData.ToTime) + "'");
                    _strXML.Append(" Interval = '" + TimeSlotData.Interval.ToString() + "'");
                    _strXML.Append(" FromDate = '" + Common.ConvertDateToString(TimeSlotData.FromDate) + "'");
                    _strXML.Append(" ToDate = '" + Common.ConvertDateToString(TimeSlotData.ToDate) + "'");
                    _strXML.Append(" />");
                }
                // An empty input list still produces "<TimeSlots></TimeSlots>" and still calls the
                // procedure.
                _strXML.Append("</TimeSlots>");
                // The scalar is read with Convert.ToInt32, so a result above Int32.MaxValue
                // throws, and the exception is rethrown.
                id = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_dbProcedureName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rTimeSlotXML", SqlDbType.NVarChar, _strXML.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                ));
                _TimeSlotMasterList.StatusResult = id;
                _TimeSlotMasterList.StatusCode = 1;
                _TimeSlotMasterList.StatusMessage = "Success";
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _TimeSlotMasterList;
        }
        /// <summary>
        /// Filters by org, id, main type and store, and by FromDate reduced to "yyyy-MM-dd", which
        /// drops any time part. MainTypeId is sent as VarChar text.
        /// </summary>
        public async Task<TimeSlotList> GetTimeSlotMasterList(TimeSlot TimeSlotObject)
        {
            List<TimeSlot> _TimeSlotMasterList = new List<TimeSlot>();
            TimeSlotList _TimeSlotMasterResult = new TimeSlotList();
            string _dbProcedure = "[sAppointment].[tTimeSlotMasterGet]";
            try
            {
                // Maps the result column "Examination Type" onto the TimeSlotSetup property and
                // "MainType" onto MainTypeId, because those column names don't match the property
                // names.
                Dictionary<string, string> dicMapData = new Dictionary<string, string>() {
                {"Examination Type","TimeSlotSetup"},{"MainType","MainTypeId"} };
                clConnObj.customMapper<TimeSlot>(dicMapData);
                _TimeSlotMasterList = (await clConnObj.ExecuteSQLAsync<TimeSlot>(_dbProcedure, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TimeSlotObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, TimeSlotObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, TimeSlotObject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.VarChar, TimeSlotObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, TimeSlotObject.StoreLocationId.ToString())
                )).ToList();
                _TimeSlotMasterResult.StatusCode = 1;
                _TimeSlotMasterResult.StatusMessage = "Success";
                _TimeSlotMasterResult.TimeSlotOut = _TimeSlotMasterList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _TimeSlotMasterResult.StatusCode = -1;
                _TimeSlotMasterResult.StatusMessage = "Request failure, please contact to system administrator.";
                return _TimeSlotMasterResult;
            }
            // This check runs only after a successful query. TimeSlotOut is already set to the
            // empty list when code 3 is returned.
            if (_TimeSlotMasterList.Count <= 0)
            {
                _TimeSlotMasterResult.StatusCode = 3;
                _TimeSlotMasterResult.StatusMessage = "No Record Found";
                return _TimeSlotMasterResult;
            }
            return _TimeSlotMasterResult;
        }
        /// <summary>
        /// Returns the non-obsolete setups for the session's org and store, ordered by Title. Each
        /// Title is aliased to TimeSlotSetup, so it binds to that property on TimeSlot.
        /// </summary>
        public async Task<TimeSlotList> GetTimeSlotSetup()
        {
            TimeSlotList _TimeSlotMasterList = new TimeSlotList();
            List<TimeSlot> _TimeSlotMaster = new List<TimeSlot>();
            string _dbProcedure = "select Id,Title as TimeSlotSetup from [sAppointment].[tTimeSlotSetup] where IsObsolete = @rIsObsolete  and OrgId = @rOrgId and StoreLocationId=@rStoreLocationId order by Title";
            try
            {
                _TimeSlotMaster = (await clConnObj.ExecuteSQLAsync<TimeSlot>(_dbProcedure, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                )).ToList();
                _TimeSlotMasterList.StatusCode = 1;
                _TimeSlotMasterList.StatusMessage = "Success";
                _TimeSlotMasterList.TimeSlotOut = _TimeSlotMaster;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _TimeSlotMasterList.StatusCode = -1;
                _TimeSlotMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return _TimeSlotMasterList;
            }
            // An empty result turns into StatusCode 3, "No Record Found", instead of success, so
            // callers must handle 3 separately from -1.
            if (_TimeSlotMaster.Count <= 0)
            {
                _TimeSlotMasterList.StatusCode = 3;
                _TimeSlotMasterList.StatusMessage = "No Record Found";
                return _TimeSlotMasterList;
            }
            return _TimeSlotMasterList;
        }

    }
}
