/*
 * Creates, updates and searches first-aid records through sCommon procedures. Create and update
 * share a private method that sends one parameter set, CreatedBy and UpdatedBy included, and they
 * differ only in the procedure name. The search builds its filters from a partly filled
 * FirstAidMaster plus a wildcard flag. Exceptions are logged and swallowed: saves then return 0
 * and the search returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class FirstAidMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// A new clConn per read, so the execute call and each GetSqlParam call use separate
        /// instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public FirstAidMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _FirstAidMasterAdd = "sCommon.pFirstAidMasterAdd";
        const string _FirstAidMasterModify = "sCommon.pFirstAidMasterModify";
        const string _FirstAidMasterGet = "sCommon.pFirstAidMasterGet";
        #endregion

        public async Task<int> CreateFirstAidMaster(FirstAidMaster firstAidMaster)
        {
            return await SaveFirstAidMaster(_FirstAidMasterAdd, firstAidMaster);
        }

        public async Task<int> UpdateFirstAidMaster(FirstAidMaster firstAidMaster)
        {
            return await SaveFirstAidMaster(_FirstAidMasterModify, firstAidMaster);
        }

        /// <summary>
        /// Add and modify receive the same ten parameters, so adding or removing one here changes
        /// both calls. Id goes as BigInt even on create. The scalar is returned as int, or 0 when
        /// an exception is logged.
        /// </summary>
        private async Task<int> SaveFirstAidMaster(string procedure, FirstAidMaster firstAidMaster)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            procedure,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, firstAidMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, firstAidMaster.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, firstAidMaster.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, firstAidMaster.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, firstAidMaster.Title),
                            clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.Int, firstAidMaster.OrganizationDepartmentId.ToString()),
                            clConnObj.GetSqlParam("@rCustodianEmployeeId", SqlDbType.BigInt, firstAidMaster.CustodianEmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, firstAidMaster.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt, firstAidMaster.CreatedBy.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedBy", SqlDbType.BigInt, firstAidMaster.UpdatedBy.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        public async Task<List<FirstAidMaster>> GetFirstAidMasterList(FirstAidMaster firstAidMaster, bool IsWildCardSearch)
        {
            // Because the list starts empty, a failed search returns an empty list, never null.
            List<FirstAidMaster> FirstAidList = new List<FirstAidMaster>();
            try
            {
                FirstAidList = (await clConnObj.ExecuteSQLAsync<FirstAidMaster>
                            (_FirstAidMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, firstAidMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, firstAidMaster.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, firstAidMaster.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, firstAidMaster.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, firstAidMaster.Title),
                            clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.Int, firstAidMaster.OrganizationDepartmentId.ToString()),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return FirstAidList;
        }
    }
}
