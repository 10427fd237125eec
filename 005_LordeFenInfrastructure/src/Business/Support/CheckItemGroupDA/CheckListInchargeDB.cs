/*
 * Data access for checklists and the employees in charge of them, running sSupport stored
 * procedures and one inline query through clConn. Lookups take a filled model object as the
 * filter, send its fields as string parameters, and map the returned rows back to model lists.
 * GetCheckPointByCheckPointGroup makes one call per returned check point to GetCheckListddlType,
 * which loads that point's dropdown options. The save methods return a stored procedure's scalar
 * as an int, and the bulk in-charge save packs its rows into one XML string. Most methods log and
 * rethrow errors, but CheckListLogGetList logs them and returns an empty list instead.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Text;

namespace LordeFen.Infrastructure.Business.Support.CheckItemGroupDA
{
    public class CheckListInchargeDB
    {

        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Builds a fresh clConn from the stored options on every access; no connection helper is
        /// kept between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }
        public CheckListInchargeDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Filters pCheckListInChargeGet by check item, location, frequency and organisation, all
        /// read from a single CheckItemMaster.
        /// </summary>
        public async Task<List<CheckItemMaster>> GetCheckListInChargeList(CheckItemMaster CheckItemMaster)
        {
            var result = new List<CheckItemMaster>();
            string strSql = "sSupport.pCheckListInChargeGet";
            try
            {
                // The @rLocationId parameter is filled from StoreLocationId, not from a LocationId
                // property.
                result = (await clConnObj.ExecuteSQLAsync<CheckItemMaster>(strSql, CommandType.StoredProcedure,
                 [clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, CheckItemMaster.Id.ToString()),
                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, CheckItemMaster.StoreLocationId.ToString()),
                  clConnObj.GetSqlParam("@rFrequencyId", SqlDbType.Int, CheckItemMaster.FrequencyId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CheckItemMaster.OrgId.ToString())
                 ])).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Saves one check point result for an employee and returns the procedure's scalar as an
        /// int, or 0 when that scalar is null.
        /// </summary>
        public async Task<int> CreateorUpdateMyCheckPoint(CheckListLog CheckListLog)
        {
            int result = 0;

            string strSql = "sSupport.pCheckPointEmployeeCheckAddOrUpdate";
            try
            {
                // Both dates are formatted "yyyy-MM-dd", so any time of day on ScheduleDate or
                // CheckDate is dropped before the DateTime parameter is built.
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.StoredProcedure,
                          [
                              clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckListLog.Id.ToString()),
                              clConnObj.GetSqlParam("@rProgressId", SqlDbType.Int, CheckListLog.ProgressId.ToString()),
                              clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, CheckListLog.CheckItemMasterId.ToString()),
                              clConnObj.GetSqlParam("@rInChargeEmployeeId", SqlDbType.BigInt, CheckListLog.InChargeEmployeeId.ToString()),
                              clConnObj.GetSqlParam("@rScheduleDate", SqlDbType.DateTime, CheckListLog.ScheduleDate.ToString("yyyy-MM-dd")),
                              clConnObj.GetSqlParam("@rCheckDate", SqlDbType.DateTime, CheckListLog.CheckDate.ToString("yyyy-MM-dd")),
                              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CheckListLog.StoreLocationId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CheckListLog.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, CheckListLog.UserId.ToString()),
                          ]));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }
        /// <summary>
        /// Searches check list logs by title, item, status, date range, group and location. Unlike
        /// the other methods here, a failure is logged and swallowed, and the caller receives an
        /// empty list.
        /// </summary>
        public async Task<List<CheckListLog>> CheckListLogGetList(CheckListLog checkListLog)
        {
            var checkListLogs = new List<CheckListLog>();
            try
            {
                // A negative StatusId is sent as an empty string, so -1 passes "" while 3 passes
                // "3". StatusId and CheckItemGroupId travel as NVarChar, not Int.
                var result = await clConnObj.ExecuteSQLAsync<CheckListLog>("[sSupport].[pChekListLogSearchGet]", CommandType.StoredProcedure, new SqlParameter[]
                     {
                                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, checkListLog.Title ?? ""),
                                     clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, checkListLog.CheckItemMasterId.ToString()),

                                     clConnObj.GetSqlParam("@rStatusId", SqlDbType.NVarChar, checkListLog.StatusId<0 ? "" : checkListLog.StatusId.ToString()),
                                     clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, checkListLog.FromDate.ToString("yyyy-MM-dd")),
                                     clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, checkListLog.ToDate.ToString("yyyy-MM-dd")),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, checkListLog.OrgId.ToString()),
                                     clConnObj.GetSqlParam("@rCheckPointGroup", SqlDbType.NVarChar, checkListLog.CheckPointGroup??""),
                                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, checkListLog.UserId.ToString()),
                                     clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.NVarChar, checkListLog.CheckItemGroupId.ToString())
                                     ,
                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, checkListLog.StoreLocationId.ToString())

                     });
                // The result is cast directly to List rather than copied with ToList, so this line
                // depends on ExecuteSQLAsync handing back a List instance.
                checkListLogs = (List<CheckListLog>)result;
            }
            catch (Exception ex)
            {
                // No rethrow here, so checkListLogs keeps its initial empty list when the call
                // fails.
                Log.Error(ex, ex.Message);
            }
            return checkListLogs;
        }
        /// <summary>
        /// Loads the check points for one item and group, then fills each point's ddlTypeList with
        /// its own dropdown options before returning.
        /// </summary>
        public async Task<List<MyCheckPoint>> GetCheckPointByCheckPointGroup(MyCheckPoint myCheckPoint)
        {
            var CheckItemMasterList = new List<MyCheckPoint>();

            try
            {
                var CheckItemMasters = await clConnObj.ExecuteSQLAsync<MyCheckPoint>("[sSupport].[pCheckPointByCheckListLog]", CommandType.StoredProcedure, new SqlParameter[]
                         {


                                 clConnObj.GetSqlParam("@rCheckItemMaserId", SqlDbType.Int, myCheckPoint.CheckItemMasterId.ToString()),
                                  clConnObj.GetSqlParam("@rCheckPointGroup", SqlDbType.NVarChar, myCheckPoint.CheckPointGroup??""),
                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, myCheckPoint.UserId.ToString()),
                                 clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.NVarChar, myCheckPoint.CheckItemGroupId.ToString())
                         });
                CheckItemMasterList = CheckItemMasters.ToList();
                // The count check only skips the loop on an empty result; an empty list is still
                // returned.
                if (CheckItemMasterList.Count > 0)
                {
                    foreach (var item in CheckItemMasterList)
                    {
                        CheckItemCheckPoint checkItemCheckPoint = new CheckItemCheckPoint();
                        checkItemCheckPoint.CheckItemMasterId = item.CheckItemMasterId;
                        checkItemCheckPoint.CheckPointGroup = item.CheckPointGroup;
                        checkItemCheckPoint.CheckPointDescription = item.CheckPointDescription;
                        checkItemCheckPoint.DefaultValue = item.DefaultValue;
                        // Each row triggers a separate awaited database call, one after another,
                        // so 20 check points mean 21 round trips in total. A failure in any of
                        // them falls to the catch below and is rethrown.
                        var CheckPointddlType = await GetCheckListddlType(checkItemCheckPoint);
                        item.ddlTypeList = CheckPointddlType;
                    }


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
        /// Loads the dropdown entries for one check point, keyed by item id, group and description,
        /// mapped straight into SelectListItem.
        /// </summary>
        public async Task<List<SelectListItem>> GetCheckListddlType(CheckItemCheckPoint checkItemCheckPoint)
        {
            var result = new List<SelectListItem>();
            string strSql = "[sSupport].[pGetCheckListddlType]";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.StoredProcedure,
      [
                               clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, checkItemCheckPoint.CheckItemMasterId.ToString()),
                               clConnObj.GetSqlParam("@rCheckPointGroup", SqlDbType.NVarChar, checkItemCheckPoint.CheckPointGroup??""),
                               clConnObj.GetSqlParam("@rCheckPointDescription", SqlDbType.NVarChar, checkItemCheckPoint.CheckPointDescription??"")
        ])).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Saves a batch of in-charge employee rows in one stored procedure call by serialising
        /// them to XML. It returns the procedure's scalar as an int.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItemInChargeEmployee(List<CheckItemInChargeEmployee> checkItemInChargeEmployee, int TypeId)
        {
            int result = 0;
            string strSql = "sSupport.pCheckItemInChargeEmployeeAddOrUpdateFromInchargeScreen";
            try
            {
                StringBuilder strXML = new StringBuilder();
                // Each item becomes one self-closing InchargeEmployee element with Id,
                // CheckItemMasterId, EmployeeId, IsObsolete and UserId attributes. An empty list
                // still sends the bare "<InchargeEmployees></InchargeEmployees>" wrapper.
                strXML.Append("<InchargeEmployees>");
                foreach (var item in checkItemInChargeEmployee)
                {
                    strXML.Append("<InchargeEmployee Id = '" + item.Id.ToString() + "'");
                    strXML.Append(" CheckItemMasterId = '" + item.CheckItemMasterId.ToString() + "'");
                    strXML.Append(" EmployeeId = '" + item.EmployeeId.ToString() + "'");
                    strXML.Append(" IsObsolete = '" + item.IsObsolete.ToString() + "'");
                    strXML.Append(" UserId = '" + item.UserId.ToString() + "'");
                    strXML.Append(" />");
                }
                strXML.Append("</InchargeEmployees>");

                // The location comes from SecuritySession.UserProfile, not from the items, so this
                // method depends on a user profile being available in the current session.
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.StoredProcedure,
                                  [
                            clConnObj.GetSqlParam("@InchargeEmployeesXML", SqlDbType.NVarChar, strXML.ToString()),
                            clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int,TypeId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                ]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Fetches in-charge employee rows, using every field of the given object as a filter
        /// parameter for pCheckItemInChargeEmployeeGet.
        /// </summary>
        public async Task<List<CheckItemInChargeEmployee>> GetCheckItemInChargeEmployeeList(CheckItemInChargeEmployee checkItemInChargeEmployee)
        {
            var result = new List<CheckItemInChargeEmployee>();
            string strSql = "sSupport.pCheckItemInChargeEmployeeGet";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<CheckItemInChargeEmployee>(strSql, CommandType.StoredProcedure,
                         [
                             clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemInChargeEmployee.Id.ToString()),
                             clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, checkItemInChargeEmployee.CheckItemMasterId.ToString()),
                             clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, checkItemInChargeEmployee.EmployeeId.ToString()),
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, checkItemInChargeEmployee.IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, checkItemInChargeEmployee.UserId.ToString())
                         ])).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Returns id and title pairs for check items, suitable for a selection list, using inline
        /// SQL instead of a stored procedure.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetCheckItemMasterList(CheckItemMaster CheckItemMaster)
        {
            var result = new List<CommonIDTitle<int, string>>();
            // The frequency test matches every row when @rcheckpointtype is 0. With a FrequencyId
            // of 0, all items of the org, location and obsolete flag come back; with 2, only rows
            // whose FrequencyId is 2 do.
            string strSql = "select Id , Title from [sSupport].[tCheckItemMaster] where OrgId=@rOrgId and LocationId=@rStoreLocationId and IsObsolete=@rIsObsolete and ((FrequencyId = @rcheckpointtype) or (@rcheckpointtype = 0))";
            try
            {
                result = (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(strSql, CommandType.Text,
                         [
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemMaster.IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CheckItemMaster.StoreLocationId.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CheckItemMaster.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rcheckpointtype", SqlDbType.SmallInt, CheckItemMaster.FrequencyId.ToString())
                         ])).ToList();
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
