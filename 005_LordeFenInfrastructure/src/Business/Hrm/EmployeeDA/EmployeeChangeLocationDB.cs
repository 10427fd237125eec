/*
 * Records employee location transfers, searches them and removes them through stored procedures.
 * Create folds every non-positive outcome into -1, including a swallowed exception. The search
 * registers a column mapping and passes its date filters as strings from
 * Common.ConvertDateToString. It returns an empty list on failure. Delete uses the shared
 * sCommon.pRecordRemove with table sHrm.tEmployeeChangeLocation; it takes orgId first and id
 * second.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class EmployeeChangeLocationDB
    {
        // Stored procedure names

        private const string _ChangeLocationAdd = "sHrm.pChangeLocationAdd";
        private const string _ChangeLocationGet = "sHrm.pChangeLocationGet";

        // Handle data base connection
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public EmployeeChangeLocationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Every reference builds a new clConn from the stored settings.
        /// </summary>
        clConn clConnObj { get { return new clConn(this.strConnectionString); } }
        // New if Id == 0 and not IsObsolete.
        // Edit if Id >0 and not IsObsolete.
        // Delete if IsObsolete = True.
        public async Task<Int64> CreateChangeLocation(int OrgId,EmployeeChangeLocation EmployeeChangeLocationData)
        {
            Int64 Result = 0;
            try
            {
                // Remark has ToString called on it, so a null remark throws here and the method
                // ends up returning -1.
                var EmployeeChangeLocation = await clConnObj.ExecuteSQLScalarAsync(_ChangeLocationAdd, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, EmployeeChangeLocationData.Id.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeChangeLocationData.EmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rFromLocationId", SqlDbType.Int, EmployeeChangeLocationData.FromLocationId.ToString()),
                            clConnObj.GetSqlParam("@rToLocationId", SqlDbType.Int, EmployeeChangeLocationData.ToLocationId.ToString()),
                            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, EmployeeChangeLocationData.Remark.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EmployeeChangeLocationData.CreatedUserId.ToString()));
                Result = Convert.ToInt64(EmployeeChangeLocation);


            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            // Only a positive result passes through: a return of 57 gives 57, while 0 or -2 gives
            // -1.
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }


        }
        public async Task<List<EmployeeChangeLocation>> GetChangeLocation(int OrgId,EmployeeChangeLocation EmployeeChangeLocationDataObject)
        {

            List<EmployeeChangeLocation> EmployeeChangeLocationDataList = new List<EmployeeChangeLocation>();
            // The mapping sends result column Code to EmployeeCode, FromLocation to FromLocationId
            // and ToLocation to ToLocationId. EmployeeCode and EmployeeName have ToString called
            // on them, so a null filter throws before the query runs.
            try
            {

                // Custom Mapping
                var mappings = new Dictionary<string, string>()
                {
                    { "Code", "EmployeeCode" },
                    { "FromLocation", "FromLocationId" },
                    { "ToLocation", "ToLocationId" }
                };

                // perform the ORM data mapping. Right side is View Model naming and left is DB Model naming
                clConnObj.customMapper<EmployeeChangeLocation>(mappings);

                // Get details from the DB
                var EmployeeChangeLocationDataTable = await clConnObj.ExecuteSQLAsync<EmployeeChangeLocation>(_ChangeLocationGet, CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    , clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmployeeChangeLocationDataObject.Id.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, EmployeeChangeLocationDataObject.EmployeeCode.ToString())
                    , clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, EmployeeChangeLocationDataObject.EmployeeName.ToString())
                    , clConnObj.GetSqlParam("@rFromLocationId", SqlDbType.Int, EmployeeChangeLocationDataObject.FromLocationId.ToString())
                    , clConnObj.GetSqlParam("@rToLocationId", SqlDbType.Int, EmployeeChangeLocationDataObject.ToLocationId.ToString())
                    , clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(EmployeeChangeLocationDataObject.FromDate))
                    , clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(EmployeeChangeLocationDataObject.ToDate))
                    , clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, EmployeeChangeLocationDataObject.EmployeeStoreLocationId.ToString()));



                // Any exception above, including one from the filter ToString calls, leaves this
                // list empty.
                EmployeeChangeLocationDataList = EmployeeChangeLocationDataTable.ToList();
            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            return EmployeeChangeLocationDataList;
        }
        public async Task<int> DeleteRecord(int orgId, int id)
        {
            int ReturnExpenseDate = 0;

            try
            {
                // The generic remove procedure receives the table name and the Id. Its scalar,
                // converted to int, is returned; an exception leaves 0.
                ReturnExpenseDate = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())
                         , clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sHrm.tEmployeeChangeLocation")
                         , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())));

            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            return ReturnExpenseDate;
        }
    }

}
