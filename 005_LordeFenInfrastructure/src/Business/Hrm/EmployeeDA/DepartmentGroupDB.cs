/*
 * Saves, searches and removes department group rows in the sCommon schema through stored
 * procedures. Each reference to clConnObj creates its own clConn. The creating user's id comes
 * from a separate argument, not from the DepartmentGroup object. Deletion goes through the shared
 * sCommon.pRecordRemove procedure with the table named in a parameter. All three methods log
 * exceptions and return 0 or an empty list instead of throwing.
 */
#nullable disable
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class DepartmentGroupDB
    {
        #region "variable"
        /// <summary>
        /// Save procedure for department groups; the search uses the one below.
        /// </summary>
        private const string _DepartmentGroupMasterAdd = "sCommon.pDepartmentGroupMasterAdd";
        private const string _DepartmentGroupMasterGet = "sCommon.pDepartmentGroupMasterGet";
        #endregion

        // Handle data base connection
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public DepartmentGroupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        clConn clConnObj { get { return new clConn(this.strConnectionString); } }
                   
        public async Task<Int64> CreateDepartmentGroup(DepartmentGroup DepartmentGroup, long logedInUser)
        {
            Int64 StatusCode = 0;
            try
            {
                var TableRowId = await clConnObj.ExecuteSQLScalarAsync(_DepartmentGroupMasterAdd, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, DepartmentGroup.Id.ToString())
                   ,clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DepartmentGroup.OrgId.ToString())
                   ,clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, DepartmentGroup.Code.ToString())
                   ,clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, DepartmentGroup.Title.ToString())
                   ,clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, DepartmentGroup.FunctionId.ToString())
                   ,clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, logedInUser.ToString())
                   ,clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DepartmentGroup.IsObsolete.ToString()));
                // The scalar from the procedure is returned as is; a null scalar becomes 0.
                StatusCode = Convert.ToInt64(TableRowId);               
            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Code and Title go to the helper without ToString, so null filters reach GetSqlParam as
        /// null rather than throwing here.
        /// </summary>
        public async Task<List<DepartmentGroup>> GetDepartmentGroupRecords(string DepartmentGroupCode, string DepartmentGroupTitle,long FunctionId,int OrgId) 
        {
            List<DepartmentGroup> DepartmentGroupDataList = new List<DepartmentGroup>();

            try
            {
                DepartmentGroupDataList = (await clConnObj.ExecuteSQLAsync<DepartmentGroup>(_DepartmentGroupMasterGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, DepartmentGroupCode)                   
                    , clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, DepartmentGroupTitle)
                    , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.BigInt, FunctionId.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                )).ToList();
                
            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }

            // Empty when the procedure returns no rows or when it threw.
            return DepartmentGroupDataList;

        }

        /// <summary>
        /// Delete the record, if refrencial integerity not exist
        /// </summary>
        /// <param name="id">id of the record for which you want to delete</param>
        /// <param name="orgId">orgid of the record for which you want to delete</param>
        /// <returns>1 - deleted suceessfully
        ///          0 - Id is not exist
        ///          -1 - Id refrence in another table and its not deleted</returns>
        public async Task<int> DeleteRecord(int id, int orgId)
        {
            int ReturnCode = 0;

            try
            {
                // The table name argument tells the generic remove procedure which table the Id
                // belongs to.
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())
                         , clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sCommon.tDepartmentGroupMaster")
                         , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())));
            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            // An exception also yields 0, the same code the procedure uses for a missing Id, so
            // callers cannot tell the two apart.
            return ReturnCode;
        }
    }
}
