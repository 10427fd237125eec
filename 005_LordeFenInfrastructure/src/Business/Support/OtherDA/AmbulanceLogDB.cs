/*
 * Records and reads ambulance trip logs through sSupport stored procedures, with AmbulanceMaster
 * carrying both the log fields sent and the rows returned. CreateAmbulanceLog maps a whole trip
 * entry (times, locations, odometer readings, fuel, driver, patient and checker) onto
 * pAmbulanceLogAdd. GetAmbulanceLogList reads logs for an ambulance within a date range, and
 * DeleteAmbulanceLog removes one log by Id. Each call gets a fresh clConn from the injected
 * connection options. Every method logs exceptions through Serilog and returns 0 or an empty list
 * instead of throwing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System.Security.Cryptography;
using LordeFen.Core.Application.MasterBE;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class AmbulanceLogDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public AmbulanceLogDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Creates a separate clConn on each access, built from the injected options.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Returns the scalar from pAmbulanceLogAdd as a long; the log Id is bound as BigInt here,
        /// whereas the asset and ambulance classes bind Id as Int.
        /// </summary>
        public async Task<long> CreateAmbulanceLog(AmbulanceMaster AmbulanceData)
        {
            long Result = 0; string strproc = "sSupport.pAmbulanceLogAdd";
            try
            {
                // LogDate is sent as a yyyy-MM-dd string, so only the calendar date reaches the
                // DateTime parameter and any time of day is dropped, while InTime and OutTime
                // travel separately as VarChar text. StartingKm and ClosingKm go as separate Int
                // values, DriverDetail is filled from DriverEmployeeName, and PatientSourceId and
                // PatientSourceTypeId are sent as VarChar text of their values.
                var strResult = await clConnObj.ExecuteSQLScalarAsync(strproc, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AmbulanceData.Id.ToString()),
                        clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceData.AmbulanceId.ToString()),
                         clConnObj.GetSqlParam("@rLogDate", SqlDbType.DateTime, AmbulanceData.LogDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rInTime", SqlDbType.VarChar, AmbulanceData.InTime),
                        clConnObj.GetSqlParam("@rOutTime", SqlDbType.VarChar, AmbulanceData.OutTime),
                        clConnObj.GetSqlParam("@rFromLocation", SqlDbType.VarChar, AmbulanceData.FromLocation),
                        clConnObj.GetSqlParam("@rToLocation", SqlDbType.VarChar, AmbulanceData.ToLocation),
                        clConnObj.GetSqlParam("@rStartingKm", SqlDbType.Int, AmbulanceData.StartingKm.ToString()),
                        clConnObj.GetSqlParam("@rClosingKm", SqlDbType.Int, AmbulanceData.ClosingKm.ToString()),
                     clConnObj.GetSqlParam("@rDetailOfWork", SqlDbType.VarChar, AmbulanceData.DetailOfWork),
                        clConnObj.GetSqlParam("@rConsumptionFuel", SqlDbType.Decimal, AmbulanceData.ConsumptionFuel.ToString()),
                        clConnObj.GetSqlParam("@rDriverEmployeeId", SqlDbType.BigInt, AmbulanceData.DriverEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, AmbulanceData.PatientName),
                        clConnObj.GetSqlParam("@rCheckedByEmployeeId", SqlDbType.BigInt, AmbulanceData.CheckedByEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rDriverDetail", SqlDbType.VarChar, AmbulanceData.DriverEmployeeName),
                        clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.VarChar, AmbulanceData.PatientSourceId.ToString()),
                        clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.VarChar, AmbulanceData.PatientSourceTypeId.ToString()),
                         clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, AmbulanceData.Remark),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AmbulanceData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, AmbulanceData.UpdatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AmbulanceData.StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rTripTypeId", SqlDbType.Int, AmbulanceData.TripTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AmbulanceData.OrgId.ToString()));

                // A null scalar converts to 0, and an unreadable one throws into the catch, which
                // likewise leaves Result at 0.
                Result = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                // Swallows the exception, so the caller learns of a failed insert only from the 0
                // return.
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Filters by log Id, ambulance, store location and organisation. FromDate and ToDate are
        /// turned into text by Common.ConvertDateToString before being bound as DateTime
        /// parameters. The two Builder parameters are fixed constants here and are never taken from
        /// the request object.
        /// </summary>
        public async Task<List<AmbulanceMaster>> GetAmbulanceLogList(AmbulanceMaster AmbulanceLogListObject)
        {
            List<AmbulanceMaster> AmbulanceLogList = new List<AmbulanceMaster>(); string strproc = "sSupport.pAmbulanceLogGet";
            try
            {
                var lstAmbulanceLog = await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(strproc, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AmbulanceLogListObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceLogListObject.AmbulanceId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(AmbulanceLogListObject.FromDate)),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(AmbulanceLogListObject.ToDate)),
                        clConnObj.GetSqlParam("@rBuilder1", SqlDbType.VarChar, ""),
                        clConnObj.GetSqlParam("@rBuilder2", SqlDbType.VarChar, ""),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AmbulanceLogListObject.StoreLocationId.ToString()), 
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AmbulanceLogListObject.OrgId.ToString()));
                AmbulanceLogList = lstAmbulanceLog.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Created before the try, this list comes back empty both when the query fails and
            // when no log matches.
            return AmbulanceLogList;
        }
        /// <summary>
        /// Removes one log row by its BigInt Id. Unlike DeleteAmbulanceAsset, a failure here is
        /// logged and swallowed, so the caller gets 0 rather than an exception.
        /// </summary>
        public async Task<long> DeleteAmbulanceLog(AmbulanceMaster AmbulanceData)
        {
            long ReturnCode = 0; string strproc = "[sSupport].[pAmbulanceLogRemove]";
            try
            {
                var strResult = await clConnObj.ExecuteSQLScalarAsync(strproc, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AmbulanceData.Id.ToString()));
                ReturnCode = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
    }
}
