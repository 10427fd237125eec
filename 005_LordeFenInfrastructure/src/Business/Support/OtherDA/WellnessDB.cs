/*
 * Records wellness beneficiary types, wellness activities and the number of beneficiaries per type
 * for an activity, all through sSupport stored procedures. Every method catches exceptions, logs
 * them and returns 0 or an empty list, so callers must check the returned value to detect failure.
 * Each read of clConnObj builds a new clConn from the injected options.
 * CreateWellnessActivityMaster alone is synchronous and calls ExecuteSQLScalar without a
 * CommandType. GetWellnessActivityMaster reads beneficiary types, not activities, from
 * pWellnessBeneficiaryTypeGet.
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
    public class WellnessDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public WellnessDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Returns the procedure's scalar as a long. It returns 0 when the scalar is null or when
        /// any exception is caught.
        /// </summary>
        public async Task<long> CreateWellnessBeneficiaryTypeMaster(WellnessBeneficiaryTypeMaster WellnessBeneficiaryTypeMasterData)
        {
            long Result = 0;
            try
            {
                string _strStoredProcName = "sSupport.pWellnessBeneficiaryTypeAdd";
                var scalarResult = await clConnObj.ExecuteSQLScalarAsync(_strStoredProcName, CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, WellnessBeneficiaryTypeMasterData.Id.ToString()),
                  clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, WellnessBeneficiaryTypeMasterData.Title),
                  clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, WellnessBeneficiaryTypeMasterData.Code),
                  clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, WellnessBeneficiaryTypeMasterData.CreatedUserId.ToString()),
                  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, WellnessBeneficiaryTypeMasterData.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, WellnessBeneficiaryTypeMasterData.OrgId.ToString()));
                Result = Convert.ToInt64(scalarResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Blocks the calling thread for the whole database call. ExecuteSQLScalar gets no
        /// CommandType here, so how the procedure name is run is left to clConn's default.
        /// </summary>
        public int CreateWellnessActivityMaster(WellnessActivity WellnessActivityMasterData)
        {
            int Result = 0;
            try
            {
                string _strStoredProcName = "sSupport.pWellnessActivityAdd";
                var scalarResult = clConnObj.ExecuteSQLScalar(_strStoredProcName,
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, WellnessActivityMasterData.Id.ToString()),
                 clConnObj.GetSqlParam("@rActivityDescription", SqlDbType.VarChar, WellnessActivityMasterData.ActivityDescription),
                 clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, WellnessActivityMasterData.Title),
                 clConnObj.GetSqlParam("@rInitiativeBy", SqlDbType.VarChar, WellnessActivityMasterData.InitiativeBy),
                 clConnObj.GetSqlParam("@rTragetGroup", SqlDbType.VarChar, WellnessActivityMasterData.TragetGroup),
                 clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, WellnessActivityMasterData.FromDate.ToString("yyyy-MM-dd")),
                 clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, WellnessActivityMasterData.Todate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, WellnessActivityMasterData.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, WellnessActivityMasterData.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rDuration", SqlDbType.Decimal, WellnessActivityMasterData.Duration.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, WellnessActivityMasterData.OrgId.ToString()));

                // Convert.ToInt32 yields 0 for a null scalar, the same value returned after an
                // exception.
                Result = Convert.ToInt32(scalarResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Filters beneficiary types by Id, Title, Code and OrgId and copies the rows into a List.
        /// An error gives an empty list.
        /// </summary>
        public async Task<List<WellnessBeneficiaryTypeMaster>> GetWellnessActivityMaster(WellnessBeneficiaryTypeMaster WellnessBeneficiaryTypeMasterObject)
        {
            List<WellnessBeneficiaryTypeMaster> WellnessBeneficiaryTypeMasterList = new List<WellnessBeneficiaryTypeMaster>();
            try
            {
                string _strStoredProcName = "sSupport.pWellnessBeneficiaryTypeGet";
                var coreResult = await clConnObj.ExecuteSQLAsync<WellnessBeneficiaryTypeMaster>(_strStoredProcName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, WellnessBeneficiaryTypeMasterObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, WellnessBeneficiaryTypeMasterObject.Title),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, WellnessBeneficiaryTypeMasterObject.Code),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, WellnessBeneficiaryTypeMasterObject.OrgId.ToString()));
                WellnessBeneficiaryTypeMasterList = coreResult.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return WellnessBeneficiaryTypeMasterList;
        }

        /// <summary>
        /// Adds one beneficiary row per item with a separate procedure call each time. Only the
        /// last call's scalar is returned: for three items returning 5, 6 and 7 the result is 7. An
        /// empty list returns 0. A failure value returned by an earlier item, without an exception,
        /// is overwritten and goes unseen.
        /// </summary>
        public async Task<int> CreateWellnessActivityBeneficiary(List<WellnessActivityBenificiary> WellnessActivityBenificiaryListData)
        {
            int StatusCode = 0;
            try
            {
                foreach (WellnessActivityBenificiary item in WellnessActivityBenificiaryListData)
                {
                    string _strStoredProcName = "sSupport.pWellnessActivityBeneficiaryAdd";
                    var scalarResult = await clConnObj.ExecuteSQLScalarAsync(_strStoredProcName, CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rWellnessActivityId", SqlDbType.Int, item.WellnessActivityId.ToString()),
                      clConnObj.GetSqlParam("@rWellnessBeneficiaryTypeId", SqlDbType.Int, item.WellnessBeneficiaryTypeId.ToString()),
                     clConnObj.GetSqlParam("@rNoOfBeneficiary", SqlDbType.Int, item.NoOfBeneficiary.ToString()));
                    // If one item throws, the rows already added stay in place and the method
                    // returns 0.
                    StatusCode = Convert.ToInt32(scalarResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StatusCode = 0;
            }
            return StatusCode;
        }
        /// <summary>
        /// Sends the activity's Id and OrgId. It returns the scalar, or 0 on an exception.
        /// </summary>
        public async Task<int> DeleteWellnessActivityBeneficiaryTypeMaste(WellnessActivity WellnessActivityMasterData)
        {
            int Result = 0;
            try
            {
                string _strStoredProcName = "sSupport.pWellnessActivityBeneficiaryTypeDelete";
                var scalarResult = await clConnObj.ExecuteSQLScalarAsync(_strStoredProcName, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, WellnessActivityMasterData.Id.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, WellnessActivityMasterData.OrgId.ToString()));
                Result = Convert.ToInt32(scalarResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Scoped by Id and StoreLocationId instead of OrgId, unlike the method above. It returns
        /// the procedure's scalar, or 0 after a logged exception.
        /// </summary>
        public async Task<int> DeleteWellnessActivityBeneficiary(WellnessActivity WellnessActivityMasterData)
        {
            int StatusCode = 0;
            try
            {
                string _strStoredProcName = "sSupport.pWellnessActivityBeneficiaryDelete";
                var scalarResult = await clConnObj.ExecuteSQLScalarAsync(_strStoredProcName, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, WellnessActivityMasterData.Id.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, WellnessActivityMasterData.StoreLocationId.ToString()));
                StatusCode = Convert.ToInt32(scalarResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
    }

}
