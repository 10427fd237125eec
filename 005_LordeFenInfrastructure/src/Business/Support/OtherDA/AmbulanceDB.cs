/*
 * Stores and reads ambulance master records through two sSupport stored procedures, using
 * AmbulanceMaster both for the values sent and for the rows returned. CreateAmbulance sends the
 * record's fields to pAmbulanceAdd and returns the scalar result as a long. GetAmbulanceList
 * registers a column-name pair and then queries pAmbulanceGet with search filters. Each call gets
 * a fresh clConn from the injected connection options, and failures are logged and turned into 0
 * or an empty list.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class AmbulanceDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public AmbulanceDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn from the stored options on each access.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Sends eleven fields to pAmbulanceAdd, including the creator and updater user ids and the
        /// vehicle and store location ids.
        /// </summary>
        public async Task<long> CreateAmbulance(AmbulanceMaster AmbulanceData)
        {
            long StatusCode = 0; string strproc = "sSupport.pAmbulanceAdd";
            List<Result> ResultObject = new List<Result>();
            try
            {
                var strResult = await clConnObj.ExecuteSQLScalarAsync(strproc, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, AmbulanceData.Id.ToString()),
                        clConnObj.GetSqlParam("@rAmbulanceCode", SqlDbType.VarChar, AmbulanceData.AmbulanceCode),
                        clConnObj.GetSqlParam("@rTypeOfVehicle", SqlDbType.VarChar, AmbulanceData.TypeOfVehicle),
                       clConnObj.GetSqlParam("@rRegistrationNo", SqlDbType.VarChar, AmbulanceData.RegistrationNo),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, AmbulanceData.Remark),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AmbulanceData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, AmbulanceData.UpdatedUserId.ToString()),
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AmbulanceData.IsObsolete.ToString()),
                     clConnObj.GetSqlParam("@rVehicleId", SqlDbType.Int, AmbulanceData.VehicleId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AmbulanceData.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AmbulanceData.OrgId.ToString()));

                // A null scalar converts to 0, and a non-numeric one throws into the catch, which
                // also leaves StatusCode at 0, so callers see 0 for any failure.
                StatusCode = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<List<AmbulanceMaster>> GetAmbulanceList(AmbulanceMaster AmbulanceObject)
        {
            List<AmbulanceMaster> AmbulaceList = new List<AmbulanceMaster>(); string strproc = "sSupport.pAmbulanceGet";
            try
            {
                // The key RegistrationNumber is paired with RegistrationNo, the AmbulanceMaster
                // property that CreateAmbulance writes. The pair is handed to customMapper before
                // the query runs.
                Dictionary<string, string> AmbulaceName = new Dictionary<string, string>() { { "RegistrationNumber", "RegistrationNo" } };
                clConnObj.customMapper<AmbulanceMaster>(AmbulaceName);
                // Filters by code, store location, Id and vehicle; IsWildCardSearch is sent as an
                // Int parameter from its ToString text, and pAmbulanceGet decides how it affects
                // matching.
                var lstAmbulace = await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(strproc, CommandType.StoredProcedure, 
                        clConnObj.GetSqlParam("@rAmbulanceCode", SqlDbType.VarChar, AmbulanceObject.AmbulanceCode),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AmbulanceObject.StoreLocationId.ToString()), 
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, AmbulanceObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Int, AmbulanceObject.IsWildCardSearch.ToString()), 
                        clConnObj.GetSqlParam("@rVehicleId", SqlDbType.Int, AmbulanceObject.VehicleId.ToString()));
                AmbulaceList = lstAmbulace.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // After a failure, this returns the empty list created at the top, which looks the
            // same as a search with no matches.
            return AmbulaceList;
        }
    }
}
