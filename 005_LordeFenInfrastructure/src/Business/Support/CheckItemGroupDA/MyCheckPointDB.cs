/*
 * Reads and saves checklist progress in the sSupport schema through clConn. It returns rows either
 * as MyCheckPoint objects or as SelectListItem drop-down options. The detail lookups,
 * GetMyCheckPointDetailList and GetCheckPointByCheckPointGroup, fetch their rows first and then
 * call GetCheckListddlType once per row to attach that row's options. CreateorUpdateMyCheckPoint
 * writes a list of progress rows one procedure call at a time. Several methods take the location
 * or organization from SecuritySession.UserProfile instead of their argument, so they depend on a
 * user profile being present in the current session; every method logs errors through Serilog and
 * rethrows.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.Support.CheckItemGroupDA
{
    public class MyCheckPointDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Each access builds a new clConn from the stored options, so no connection object is
        /// shared between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }
        public MyCheckPointDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Builds drop-down options from tCheckItemMaster with an inline parameterized query. The
        /// aliases Value and Text match the property names of SelectListItem, so the rows map onto
        /// it. Only rows that match all three of OrgId, StoreLocationId and IsObsolete are
        /// returned.
        /// </summary>
        public async Task<List<SelectListItem>> GetCheckItemMasterList(CheckItemMaster CheckItemMaster)
        {
            var _CheckItemGroupDetailList = new List<SelectListItem>();
            var _spName = "select Id as Value, Title as Text from [sSupport].[tCheckItemMaster] where OrgId=@rOrgId and StoreLocationId=@rStoreLocationId and IsObsolete=@rIsObsolete";
            try
            {
                // The parameters are listed in a different order from the query text, which works
                // because SqlClient binds text-command parameters by name. OrgId is sent as
                // SmallInt here, while the other methods send it as Int.
                _CheckItemGroupDetailList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(_spName, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CheckItemMaster.StoreLocationId.ToString()),clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CheckItemMaster.OrgId.ToString())})).ToList();
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _CheckItemGroupDetailList;
        }
        /// <summary>
        /// Returns the progress rows for MyCheckPoint.UserId only; no other field of the argument
        /// is sent.
        /// </summary>
        public async Task<List<MyCheckPoint>> GetMyCheckPointList(MyCheckPoint MyCheckPoint)
        {
            var MyCheckPointList = new List<MyCheckPoint>();
            var _spName = "sSupport.pCheckPointProgressGet";
            try
            {

                MyCheckPointList = (await clConnObj.ExecuteSQLAsync<MyCheckPoint>(_spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, MyCheckPoint.UserId.ToString())
        })).ToList();

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return MyCheckPointList;
        }
        /// <summary>
        /// Loads the progress detail rows for one check item group and user, then adds each row's
        /// own drop-down options.
        /// </summary>
        public async Task<List<MyCheckPoint>> GetMyCheckPointDetailList(MyCheckPoint MyCheckPoint)
        {
            var MyCheckPointList = new List<MyCheckPoint>();
            var _spName = "[sSupport].[pCheckPointProgressDetailGet]";
            try
            {
               var _IEnumerable = (await clConnObj.ExecuteSQLAsync<MyCheckPoint>(_spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.Int, MyCheckPoint.CheckItemGroupId.ToString()),
                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, MyCheckPoint.UserId.ToString())}));
                MyCheckPointList = _IEnumerable.ToList();
                // Each row costs one more awaited call, and the calls run in sequence, so N rows
                // mean N + 1 procedure calls; for example, 5 rows give 6. The rows are changed in
                // place, and the list returned is the same one filled here.
                foreach (MyCheckPoint myCheckPoint in MyCheckPointList)
                {
                    // Only the three fields that GetCheckListddlType reads are copied into the
                    // CheckItemCheckPoint.
                    CheckItemCheckPoint _CheckItemCheckPoint = new CheckItemCheckPoint();
                    _CheckItemCheckPoint.CheckItemMasterId = myCheckPoint.CheckItemMasterId;
                    _CheckItemCheckPoint.CheckPointGroup = myCheckPoint.CheckPointGroup;
                    _CheckItemCheckPoint.CheckPointDescription = myCheckPoint.CheckPointDescription;

                    var _ddlList = await GetCheckListddlType(_CheckItemCheckPoint);
                    // The options are stored on the row itself and replace whatever ddlTypeList
                    // held before.
                    myCheckPoint.ddlTypeList = _ddlList;
                }
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return MyCheckPointList;
        }
        /// <summary>
        /// Saves each entry through pCheckPointProgressAddOrUpdate with one awaited call per entry.
        /// It returns the converted scalar of the last call only, and an empty list returns 0
        /// without reaching the database. A failure stops the loop, and entries already written
        /// stay in place.
        /// </summary>
        public async Task<int> CreateorUpdateMyCheckPoint(List<MyCheckPoint> MyCheckPointList)
        {
            int _returnstatus =0;
            var sp = "sSupport.pCheckPointProgressAddOrUpdate";
           try
            {
                foreach (MyCheckPoint MyCheckPoint in MyCheckPointList)
                {
                    // A null CheckPointValue, Remark or ExpiryDate is sent as an empty string, and
                    // @rType is always 1. @rLocationId comes from the session profile, not from
                    // the entry, so every entry in one call gets the same location. FixDate and
                    // FixDay are cut to yyyy-MM-dd, which drops their time of day.
                    _returnstatus = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.Int, MyCheckPoint.CheckPointProgressId.ToString()),
                        clConnObj.GetSqlParam("@rCheckPointId", SqlDbType.Int, MyCheckPoint.CheckPointId.ToString()),
                        clConnObj.GetSqlParam("@rCheckPointValue", SqlDbType.NVarChar,MyCheckPoint.CheckPointValue!=null? MyCheckPoint.CheckPointValue:""), 
                        clConnObj.GetSqlParam("@rIsCompleted", SqlDbType.Bit,MyCheckPoint.IsCompleted.ToString()),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, MyCheckPoint.Remark !=null?MyCheckPoint.Remark:""),
                        clConnObj.GetSqlParam("@CheckItemMaserId", SqlDbType.Int, MyCheckPoint.CheckItemMasterId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, MyCheckPoint.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, MyCheckPoint.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, MyCheckPoint.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rCheckpending", SqlDbType.Int, MyCheckPoint.Checkpending.ToString()),
                        clConnObj.GetSqlParam("@rExpiryDate", SqlDbType.NVarChar, MyCheckPoint.ExpiryDate!=null?MyCheckPoint.ExpiryDate.ToString():""),
                        clConnObj.GetSqlParam("@rFixDate", SqlDbType.DateTime, MyCheckPoint.FixDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rFixDay", SqlDbType.DateTime, MyCheckPoint.FixDay.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rType", SqlDbType.Int, 1.ToString()),
                        clConnObj.GetSqlParam("@rAdditionalRemark", SqlDbType.Int, MyCheckPoint.AdditionalRemark.ToString()),
                        clConnObj.GetSqlParam("@rTypeForDate", SqlDbType.Int, MyCheckPoint.TypeForDate.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
        }));

                }
               
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _returnstatus;
        }
        /// <summary>
        /// Returns the drop-down options for one combination of check item master, check point
        /// group and description. A null group or description is sent as an empty string rather
        /// than as null.
        /// </summary>
        public async Task<List<SelectListItem>> GetCheckListddlType(CheckItemCheckPoint checkItemCheckPoint)
        {
            List<SelectListItem> _ddlList = new List<SelectListItem>();
            var _spName = "[sSupport].[pGetCheckListddlType]";
            try
            {
                // The procedure is called once per row by both detail lookups, so its cost grows
                // with the number of rows they return.
                _ddlList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(_spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, checkItemCheckPoint.CheckItemMasterId.ToString()),clConnObj.GetSqlParam("@rCheckPointGroup", SqlDbType.NVarChar,checkItemCheckPoint.CheckPointGroup!=null? checkItemCheckPoint.CheckPointGroup:""), 
                    clConnObj.GetSqlParam("@rCheckPointDescription", SqlDbType.NVarChar,checkItemCheckPoint.CheckPointDescription!=null? checkItemCheckPoint.CheckPointDescription:"") })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _ddlList;
        }
        /// <summary>
        /// Returns the check point groups for a check item master, user and group id. The group id
        /// is sent as the NVarChar text of its number.
        /// </summary>
        public async Task<List<MyCheckPoint>> GetCheckPointGroupByCheckItemMaster(MyCheckPoint myCheckPoint)
        {
            List<MyCheckPoint> CheckItemMasterList = new List<MyCheckPoint>();
            var _spName = "[sSupport].[pCheckPointGroupByCheckItemMaster]";
            try
            {
                
                CheckItemMasterList = (await clConnObj.ExecuteSQLAsync<MyCheckPoint>(_spName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rCheckItemMaserId", SqlDbType.Int, myCheckPoint.CheckItemMasterId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, myCheckPoint.UserId.ToString()),
                    clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.NVarChar, myCheckPoint.CheckItemGroupId.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return CheckItemMasterList;
        }
        /// <summary>
        /// Adds date range, group, status, type and frequency filters to the per-user lookup, and
        /// takes the location from the session profile. The dates are sent as yyyy-MM-dd, so their
        /// time of day plays no part in the filter.
        /// </summary>
        public async Task<List<MyCheckPoint>> GetMyCheckPointSearchList(MyCheckPoint myCheckPoint)
        {
            var MyCheckPointList = new List<MyCheckPoint>();
            var _spName = "[sSupport].[pCheckPointProgressGetSearch]";
            try
            {
                MyCheckPointList = (await clConnObj.ExecuteSQLAsync<MyCheckPoint>(_spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, myCheckPoint.UserId.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, myCheckPoint.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, myCheckPoint.ToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.Int, myCheckPoint.CheckItemGroupId.ToString()),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, myCheckPoint.StatusId.ToString()),
                clConnObj.GetSqlParam("@rType", SqlDbType.Int, myCheckPoint.Type.ToString()),
                clConnObj.GetSqlParam("@rFrequencyId", SqlDbType.Int, myCheckPoint.FrequencyId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
        })).ToList();
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return MyCheckPointList;
        }
        /// <summary>
        /// Follows the same fetch-then-enrich pattern as GetMyCheckPointDetailList, filtered by
        /// check item master, user, group and ScheduleDate. It makes one GetCheckListddlType call
        /// per returned row, in sequence.
        /// </summary>
        public async Task<List<MyCheckPoint>> GetCheckPointByCheckPointGroup(MyCheckPoint myCheckPoint)
        {
            List<MyCheckPoint> CheckItemMasterList = new List<MyCheckPoint>();
            var _spName = "[sSupport].[pCheckPointByCheckPointGroup]";
            try
            {

                var _IEnumerable = (await clConnObj.ExecuteSQLAsync<MyCheckPoint>(_spName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rCheckItemMaserId", SqlDbType.Int, myCheckPoint.CheckItemMasterId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, myCheckPoint.UserId.ToString()),
                    clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.NVarChar, myCheckPoint.CheckItemGroupId.ToString()),
                    clConnObj.GetSqlParam("@rScheduleDate", SqlDbType.DateTime, myCheckPoint.ScheduleDate.ToString("yyyy-MM-dd"))
                }));
                CheckItemMasterList = _IEnumerable.ToList();
                foreach (MyCheckPoint myCP in CheckItemMasterList)
                {
                    CheckItemCheckPoint _CheckItemCheckPoint = new CheckItemCheckPoint();
                    _CheckItemCheckPoint.CheckItemMasterId = myCP.CheckItemMasterId;
                    _CheckItemCheckPoint.CheckPointGroup = myCP.CheckPointGroup;
                    _CheckItemCheckPoint.CheckPointDescription = myCP.CheckPointDescription;
                    var _ddlList = await GetCheckListddlType(_CheckItemCheckPoint);
                    myCP.ddlTypeList = _ddlList;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return CheckItemMasterList;
        }
        public async Task<List<MyCheckPoint>> GetCheckItemMasterByCheckItemGroup(MyCheckPoint myCheckPoint)
        {
            List<MyCheckPoint> CheckItemMasterList = new List<MyCheckPoint>();
            var _spName = "[sSupport].[pGetCheckItemMasterByCheckItemGroup]";
            try
            {
                CheckItemMasterList = (await clConnObj.ExecuteSQLAsync<MyCheckPoint>(_spName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, myCheckPoint.UserId.ToString()),
                    clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.NVarChar, myCheckPoint.CheckItemGroupId.ToString()),
                    clConnObj.GetSqlParam("@rType", SqlDbType.Int, myCheckPoint.Type.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, myCheckPoint.ScheduleDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return CheckItemMasterList;
        }
    }
}
