/*
 * Reads and writes check-list data. It lists check item masters for a store location, fetches and
 * saves an employee's check-point entries, searches check-list logs, and loads the check points of
 * a group along with each point's dropdown options. Every method copies fields of the model it
 * receives into SQL parameters as strings, and dates are formatted as yyyy-MM-dd, so any time of
 * day is dropped. Each method then runs either inline SQL or a stored procedure through clConn.
 * The only state shared between calls is the injected connection options. Failures are logged
 * through Serilog and rethrown everywhere except in the log search.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.CheckItemGroupDA
{
    public class CheckListLogDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// This property is expression-bodied, so every read constructs a fresh clConn from the
        /// options; within one method, each GetSqlParam call and the Execute call use separate
        /// instances.
        /// </summary>
        private clConn clConnObj => new clConn(_strConnectionString);
        public CheckListLogDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Check List Master
        /// </summary>
        /// <param name="CheckItemMaster"></param>
        /// <returns></returns>
        public async Task<List<CommonIDTitle<int, string>>> GetCheckItemMasterList(CheckItemMaster CheckItemMaster)
        {
            List<CommonIDTitle<int, string>> Lstr = new List<CommonIDTitle<int, string>>();
            // IsObsolete is sent as bool.ToString(), that is "True" or "False", typed Bit; OrgId
            // is typed SmallInt here, while the stored-procedure calls below type it Int.
            string query = "select Id , Title from [sSupport].[tCheckItemMaster] where OrgId=@rOrgId and StoreLocationId=@rStoreLocationId and IsObsolete=@rIsObsolete";
            try
            {

                Lstr = (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,CheckItemMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,CheckItemMaster.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,CheckItemMaster.OrgId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                // Logging followed by a bare throw records the error here and still keeps the
                // original stack trace for the caller.
                Log.Error(ex, ex.Message);
                throw;
            }
            return Lstr;
        }
        /// <summary>
        /// Sends the same nine parameters that CreateorUpdateMyCheckPoint sends, so both procedures
        /// receive an identical view of the log model; ScheduleDate and CheckDate go as date-only
        /// strings, so a CheckDate taken in the afternoon arrives as just its yyyy-MM-dd day.
        /// </summary>
        public async Task<List<CheckListLog>> GetMyCheckPointList(CheckListLog CheckListLog)
        {
            List<CheckListLog> Lstr = new List<CheckListLog>();
            string query = "sSupport.pCheckPointEmployeeCheckGet";
            try
            {
                Lstr = (await clConnObj.ExecuteSQLAsync<CheckListLog>(query, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,CheckListLog.Id.ToString()),
                    clConnObj.GetSqlParam("@rProgressId",SqlDbType.Int,CheckListLog.ProgressId.ToString()),
                    clConnObj.GetSqlParam("@rCheckItemMasterId",SqlDbType.Int,CheckListLog.CheckItemMasterId.ToString()),
                    clConnObj.GetSqlParam("@rInChargeEmployeeId",SqlDbType.BigInt,CheckListLog.InChargeEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rScheduleDate",SqlDbType.DateTime,CheckListLog.ScheduleDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rCheckDate",SqlDbType.DateTime,CheckListLog.CheckDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,CheckListLog.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,CheckListLog.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,CheckListLog.UserId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Lstr;
        }
        /// <summary>
        /// Returns the first column of the first row that the procedure yields, converted with
        /// Convert.ToInt32; a null scalar converts to 0, which is also the value retVal holds
        /// before the call.
        /// </summary>
        public async Task<int> CreateorUpdateMyCheckPoint(CheckListLog CheckListLog)
        {
            int retVal = 0; string query = "sSupport.pCheckPointEmployeeCheckAddOrUpdate";
            try
            {
                retVal = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(query, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,CheckListLog.Id.ToString()),
                    clConnObj.GetSqlParam("@rProgressId",SqlDbType.Int,CheckListLog.ProgressId.ToString()),
                    clConnObj.GetSqlParam("@rCheckItemMasterId",SqlDbType.Int,CheckListLog.CheckItemMasterId.ToString()),
                    clConnObj.GetSqlParam("@rInChargeEmployeeId",SqlDbType.BigInt,CheckListLog.InChargeEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rScheduleDate",SqlDbType.DateTime,CheckListLog.ScheduleDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rCheckDate",SqlDbType.DateTime,CheckListLog.CheckDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,CheckListLog.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,CheckListLog.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,CheckListLog.UserId.ToString()),
                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return retVal;
        }

        /// <summary>
        /// Searches check-list logs with optional filters. A null Title or CheckPointGroup is sent
        /// as an empty string, and a negative StatusId is also sent as an empty string, so StatusId
        /// -1 sends "" while StatusId 2 sends "2". CheckItemGroupId and FrequencyId are numbers but
        /// are passed as NVarChar text.
        /// </summary>
        public async Task<List<CheckListLog>> CheckListLogGetList(CheckListLog checkListLog)
        {
            List<CheckListLog> checkListLogs = new List<CheckListLog>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<CheckListLog>("[sSupport].[pChekListLogSearchGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,checkListLog.Title??""),
                     clConnObj.GetSqlParam("@rCheckItemMasterId",SqlDbType.Int,checkListLog.CheckItemMasterId.ToString()),
                     clConnObj.GetSqlParam("@rStatusId",SqlDbType.NVarChar,checkListLog.StatusId < 0 ? "" : checkListLog.StatusId.ToString()),
                     clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime,checkListLog.FromDate.ToString("yyyy-MM-dd")),
                     clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,checkListLog.ToDate.ToString("yyyy-MM-dd")),
                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,checkListLog.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rCheckPointGroup",SqlDbType.NVarChar,checkListLog.CheckPointGroup??""),
                     clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,checkListLog.UserId.ToString()),
                     clConnObj.GetSqlParam("@rCheckItemGroupId",SqlDbType.NVarChar,checkListLog.CheckItemGroupId.ToString()),
                     clConnObj.GetSqlParam("@rFrequencyId",SqlDbType.NVarChar,checkListLog.FrequencyId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,checkListLog.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,checkListLog.StoreLocationId.ToString()),
                });
                // The direct cast needs ExecuteSQLAsync to hand back an actual List<CheckListLog>;
                // any other sequence type throws InvalidCastException here, which the catch below
                // absorbs.
                checkListLogs = (List<CheckListLog>)result;
            }
            catch (Exception ex)
            {
                // There is no rethrow here: a failed query or cast is only logged, and the caller
                // receives the empty list created at the start, which looks the same as a search
                // with no matches.
                Log.Error(ex, ex.Message);
            }
            return checkListLogs;
        }




        /// <summary>
        /// Loads the check points for a master and group, then fills each point's ddlTypeList with
        /// a second procedure call keyed on that point's master id, group and description.
        /// </summary>
        public async Task<List<MyCheckPoint>> GetCheckPointByCheckPointGroup(MyCheckPoint myCheckPoint)
        {
            List<MyCheckPoint> CheckItemMasterList = new List<MyCheckPoint>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<MyCheckPoint>("[sSupport].[pCheckPointByCheckListLog]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rCheckItemMaserId",SqlDbType.Int,myCheckPoint.CheckItemMasterId.ToString()),
                     clConnObj.GetSqlParam("@rCheckPointGroup",SqlDbType.NVarChar,myCheckPoint.CheckPointGroup??""),
                     clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,myCheckPoint.UserId.ToString()),
                     clConnObj.GetSqlParam("@rCheckItemGroupId",SqlDbType.NVarChar,myCheckPoint.CheckItemGroupId.ToString()),
                });
                CheckItemMasterList = result.ToList();
                // The awaits inside the loop run one at a time, so N check points cost N+1
                // database round trips; a failure partway through rethrows and discards the rows
                // already loaded.
                foreach (MyCheckPoint item in CheckItemMasterList)
                {
                    CheckItemCheckPoint checkItemCheckPoint = new CheckItemCheckPoint();
                    checkItemCheckPoint.CheckItemMasterId = item.CheckItemMasterId;
                    checkItemCheckPoint.CheckPointGroup = item.CheckPointGroup;
                    checkItemCheckPoint.CheckPointDescription = item.CheckPointDescription;
                    checkItemCheckPoint.DefaultValue = item.DefaultValue;
                    List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ddlTypeList = await GetCheckListddlType(checkItemCheckPoint);
                    item.ddlTypeList = ddlTypeList;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return CheckItemMasterList;
        }
        /// <summary>
        /// Returns the dropdown options for one check point, with a null group or description sent
        /// as an empty string; because GetCheckPointByCheckPointGroup calls it for each row, its
        /// rethrow ends that whole load.
        /// </summary>
        public async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetCheckListddlType(CheckItemCheckPoint checkItemCheckPoint)
        {
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> OutputList = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
            try
            {
                OutputList = (await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>("[sSupport].[pGetCheckListddlType]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rCheckItemMasterId",SqlDbType.Int,checkItemCheckPoint.CheckItemMasterId.ToString()),
                     clConnObj.GetSqlParam("@rCheckPointGroup",SqlDbType.NVarChar,checkItemCheckPoint.CheckPointGroup??""),
                     clConnObj.GetSqlParam("@rCheckPointDescription",SqlDbType.NVarChar,checkItemCheckPoint.CheckPointDescription??""),
                })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); throw;
            }
            return OutputList;
        }
    }
}
