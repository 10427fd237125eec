/*
 * Adds vehicle master records and lists them through stored procedures. Both methods log every
 * exception and then rethrow it, so callers get the failure itself rather than a sentinel value.
 * Each read of clConnObj builds a new clConn from the injected options. CreateVehicleMaster gives
 * back the procedure's scalar as a long. GetVehicleMasterList passes a search flag and the filter
 * fields to the listing procedure.
 */
using LordeFen.Core;
using System;
using System.Collections.Generic;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using System.Data;
using LordeFen.Core.Business.Support.OtherBE;
using Serilog;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class VehicleMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public VehicleMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Sends the vehicle's id, title, registration number, fuel type, location and three
        /// expiry-style dates. It returns whatever number the procedure selects.
        /// </summary>
        public async Task<long> CreateVehicleMaster(VehicleMaster VehicleMasterData)
        {
            long Result = 0;
            string _strStoredProcName = "sSupport.pVehicleMasterAdd";
            try
            {
                var scalarResult = await clConnObj.ExecuteSQLScalarAsync(_strStoredProcName, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, VehicleMasterData.Id.ToString()),
                 clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, VehicleMasterData.Title),
                 clConnObj.GetSqlParam("@rRegistrationNumber", SqlDbType.VarChar, VehicleMasterData.RegistrationNumber),
                 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, VehicleMasterData.CreatedUserId.ToString()),
                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, VehicleMasterData.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rFuelTypeId", SqlDbType.Int, VehicleMasterData.FuelTypeId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, VehicleMasterData.OrgId.ToString()),
             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, VehicleMasterData.StoreLocationId.ToString()),
             clConnObj.GetSqlParam("@rPUCDate",SqlDbType.DateTime,VehicleMasterData.PUCDate.ToString("yyyy-MM-dd")),
             clConnObj.GetSqlParam("@rInsuranceExpiry",SqlDbType.DateTime,VehicleMasterData.InsuranceExpiry.ToString("yyyy-MM-dd")),
             clConnObj.GetSqlParam("@rRegistrationExpiry",SqlDbType.DateTime,VehicleMasterData.RegistrationExpiry.ToString("yyyy-MM-dd")));

                // A null scalar becomes 0 here, while a value that cannot be converted throws and
                // is rethrown below.
                Result = Convert.ToInt64(scalarResult);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            return Result;
        }
        /// <summary>
        /// IsSearch goes to the procedure as a bit. How it changes the matching of Title and
        /// RegistrationNumber is decided in the procedure. The sequence from ExecuteSQLAsync is
        /// returned as is, without ToList.
        /// </summary>
        public async Task<IEnumerable<VehicleMaster>> GetVehicleMasterList(VehicleMaster SetupObject, bool IsSearch)
        {
            IEnumerable<VehicleMaster> VehicleMasterList = new List<VehicleMaster>();
            string _strStoredProcName = "sSupport.pVehicleMasterGet";
            try
            {
                VehicleMasterList = await clConnObj.ExecuteSQLAsync<VehicleMaster>(_strStoredProcName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, SetupObject.Id.ToString()),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SetupObject.Title),
                clConnObj.GetSqlParam("@rRegistrationNumber", SqlDbType.VarChar, SetupObject.RegistrationNumber),
                clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, IsSearch.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SetupObject.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Since the exception is rethrown, the starting empty list never reaches a caller
                // after a failure.
                throw;
            }
            return VehicleMasterList;
        }
    }
}
