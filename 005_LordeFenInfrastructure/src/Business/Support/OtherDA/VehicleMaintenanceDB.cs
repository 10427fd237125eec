/*
 * Saves a vehicle maintenance header and its detail rows through stored procedures, and reads
 * headers and details back. CreateVehicleMaintenance first adds the header and treats the returned
 * scalar as the new header id. Only when that id is positive and the list has items does it pass
 * the id to CreateVehicleMaintenanceDetail, which calls the detail procedure once per item. Every
 * read of clConnObj builds a fresh clConn from the injected options. None of the methods rethrow:
 * exceptions are logged and the caller gets 0, -101 or an empty list.
 */
using LordeFen.Core;
using System;
using System.Collections.Generic;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using System.Data;
using LordeFen.Core.Business.Support.OtherBE;
using System.Linq;
using Serilog;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class VehicleMaintenanceDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public VehicleMaintenanceDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Returns the header id only when both the header and the detail step report positive
        /// values, and -101 in every other case. Example: the header procedure returns 57 and two
        /// detail calls succeed, so the method returns 57. If the list is empty, the detail step is
        /// skipped and the result is -101 even though the header procedure has already run.
        /// </summary>
        public async Task<int> CreateVehicleMaintenance(VehicleMaintenance VehicleMaintenanceData, List<VehicleMaintenance> VehicleMaintenanceList)
        {
            int StatusCode = 0;
            long VehicleMaintenanceStatusCode = 0;
            string _strProcName = "sSupport.pVehicleMaintenanceAdd";
            try
            {
                var scalarResult = await clConnObj.ExecuteSQLScalarAsync(_strProcName, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rId", SqlDbType.Int, VehicleMaintenanceData.VehicleMaintenanceId.ToString()),
            clConnObj.GetSqlParam("@rVehicleId", SqlDbType.Int, VehicleMaintenanceData.VehicleId.ToString()),
            clConnObj.GetSqlParam("@rMaintenanceDate", SqlDbType.DateTime, VehicleMaintenanceData.MaintenanceDate.ToString("yyyy-MM-dd")),
            clConnObj.GetSqlParam("@rKmReading", SqlDbType.Int, VehicleMaintenanceData.KmReading.ToString()),
            clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, VehicleMaintenanceData.VMRemark),
            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, VehicleMaintenanceData.CreatedUserId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, VehicleMaintenanceData.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, VehicleMaintenanceData.StoreLocationId.ToString()));
                // Convert.ToInt32 turns a null scalar into 0, which counts as failure in the
                // checks below.
                StatusCode = Convert.ToInt32(scalarResult);

                if (StatusCode > 0 && VehicleMaintenanceList.Count>0)
                {
                    VehicleMaintenanceStatusCode = await CreateVehicleMaintenanceDetail(VehicleMaintenanceList, StatusCode);
                }
                else
                {
                    VehicleMaintenanceStatusCode = -101;
                }
            }
            catch (Exception ex)
            {
                // An exception here comes from the header call or its conversion, because
                // CreateVehicleMaintenanceDetail catches its own. VehicleMaintenanceStatusCode is
                // then still 0, so the method returns -101.
                Log.Error(ex, ex.Message);
            }
            // Both codes must be positive. A detail result of 0 (an exception) or -101 (the
            // procedure reported failure) turns the whole call into -101.
            if (StatusCode > 0 && VehicleMaintenanceStatusCode > 0)
            {
                return StatusCode;
            }
            else
            {
                return -101;
            }
        }

        /// <summary>
        /// Runs the detail procedure once per item, in order, and each call opens its own clConn.
        /// It returns the header id if no call reports -101. It returns -101 if a call does, and
        /// the loop stops there while earlier rows stay saved. It returns 0 on an exception or when
        /// the list is empty.
        /// </summary>
        public async Task<int> CreateVehicleMaintenanceDetail(List<VehicleMaintenance> VehicleMaintenanceList, int VehicleMaintenanceId)
        {
            int StatusCode = 0;

            string _VehicleMaintenanceDetailAdd = "sSupport.pVehicleMaintenanceDetailAdd";
            try
            {
                foreach (VehicleMaintenance item in VehicleMaintenanceList)
                {
                    var scalarResult = await clConnObj.ExecuteSQLScalarAsync(_VehicleMaintenanceDetailAdd, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rVehicleMaintenanceDetailImpXml", SqlDbType.NVarChar, item.VehicleMaintenanceDetailImpXml.ToString()),
                clConnObj.GetSqlParam("@rVehicleMaintenanceId", SqlDbType.Int, VehicleMaintenanceId.ToString()));
                    StatusCode = Convert.ToInt32(scalarResult);
                    // Only -101 counts as failure. Any other scalar, including 0, is overwritten
                    // below.
                    if (StatusCode == -101)
                    {
                        break;
                    }

                    // Replacing the scalar with the header id lets the caller's "> 0" test pass
                    // after each successful item. Example: items A and B; A returns 1, so
                    // StatusCode becomes 57; B returns -101, so the loop breaks and the method
                    // returns -101.
                    StatusCode = VehicleMaintenanceId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Resets the result so a value from an earlier iteration is not mistaken for
                // success.
                StatusCode = 0;
            }
            return StatusCode;
        }

        /// <summary>
        /// Only VehicleMaintenanceId from setupObject is sent. On error the list comes back empty,
        /// just as it would with no matching rows.
        /// </summary>
        public async Task<List<VehicleMaintenance>> GetVehicleMaintenanceDetailList(VehicleMaintenance setupObject)
        {
            List<VehicleMaintenance> VehicleMaintenanceList = new List<VehicleMaintenance>();
            string strStoredProcName = "[sSupport].[pVehicleMaintenanceDetailGet]";
            try
            {
                var coreResult = await clConnObj.ExecuteSQLAsync<VehicleMaintenance>(strStoredProcName, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rVehicleMaintenanceId", SqlDbType.Int, setupObject.VehicleMaintenanceId.ToString()));
                // Copies the rows into a List, so the caller gets a concrete list.
                VehicleMaintenanceList = coreResult.ToList();
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); }
            return VehicleMaintenanceList;
        }

        /// <summary>
        /// Filters headers by id, vehicle, date range, organisation and store location. Both range
        /// dates are sent without their time part. Errors give an empty list.
        /// </summary>
        public async Task<List<VehicleMaintenance>> GetVehicleMaintenanceList(VehicleMaintenance setupObject)
        {
            List<VehicleMaintenance> VehicleMaintenanceList = new List<VehicleMaintenance>();
            string strStoredProcName = "[sSupport].[pVehicleMaintenanceGet]";
            try
            {
                var coreResult = await clConnObj.ExecuteSQLAsync<VehicleMaintenance>(strStoredProcName, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rVehicleMaintenanceId",SqlDbType.Int, setupObject.VehicleMaintenanceId.ToString()),
                     clConnObj.GetSqlParam("@rVehicleId", SqlDbType.Int, setupObject.VehicleId.ToString()),
                     clConnObj.GetSqlParam("@rFromMaintenanceDate", SqlDbType.DateTime, setupObject.FromMaintenanceDate.ToString("yyyy-MM-dd")),
                     clConnObj.GetSqlParam("@rToMaintenanceDate", SqlDbType.DateTime, setupObject.ToMaintenanceDate.ToString("yyyy-MM-dd")),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, setupObject.StoreLocationId.ToString()));

                VehicleMaintenanceList = coreResult.ToList();
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); }
            return VehicleMaintenanceList;
        }


    }
}
