/*
 * Adds, modifies, deletes and searches department records of an organisation through stored
 * procedures run by clConn. Insert and update both build their parameters in DepartmentParams,
 * which adds a shared set of department fields and then either the update-only or the insert-only
 * ones. Each public method logs and swallows exceptions, returning 0 for writes and null for the
 * search, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class OrganizationDepartmentMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Builds a new clConn on every access, including each GetSqlParam call inside
        /// DepartmentParams.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public OrganizationDepartmentMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _OrganizationDepartmentMasterAdd = "sCommon.pOrganizationDepartmentMasterAdd";
        const string _OrganizationDepartmentMasterGet = "sCommon.pOrganizationDepartmentMasterGet";
        const string _OrganizationDepartmentMasterModify = "sCommon.pOrganizationDepartmentMasterModify";
        const string _OrganizationDepartmentMasterDelete = "sCommon.pOrganizationDepartmentMasterDelete";
        #endregion

        /// <summary>
        /// Eleven parameters common to both writes, plus three for an update (14 in all) or one for
        /// an insert (12 in all); the procedure bound to each mode must accept exactly that set.
        /// </summary>
        private SqlParameter[] DepartmentParams(OrganizationDepartmentMaster department, bool isUpdate)
        {
            var sqlParams = new List<SqlParameter>
            {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, department.OrgId.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, department.Code),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, department.Title),
                clConnObj.GetSqlParam("@rPhoneNo", SqlDbType.NVarChar, department.PhoneNo),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, department.Remark),
                clConnObj.GetSqlParam("@rIsClinical", SqlDbType.Bit, department.IsClinical.ToString()),
                clConnObj.GetSqlParam("@rExtensionPhoneNumber", SqlDbType.NVarChar, department.ExtensionPhoneNumber),
                clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.NVarChar, department.MobileNumber),
                clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, department.Email),
                clConnObj.GetSqlParam("@rDepartmentHeadId", SqlDbType.BigInt, department.DepartmentHeadId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, department.DepartmentGroupId.ToString())
            };
            // Only an update sends Id, the obsolete flag and the updating user, since an insert
            // has no existing row to identify.
            if (isUpdate)
            {
                sqlParams.Add(clConnObj.GetSqlParam("@rId", SqlDbType.Int, department.Id.ToString()));
                sqlParams.Add(clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, department.IsObsolete.ToString()));
                sqlParams.Add(clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, department.UpdateduserId.ToString()));
            }
            else
            {
                // An insert records who created the row and sends no Id.
                sqlParams.Add(clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, department.CreatedUserId.ToString()));
            }
            return sqlParams.ToArray();
        }

        public async Task<int> InsertOrganizationDepartmentInfo(OrganizationDepartmentMaster department)
        {
            int Result = 0;
            try
            {
                // The scalar the add procedure returns is converted to int; a null scalar or an
                // exception gives 0.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_OrganizationDepartmentMasterAdd, CommandType.StoredProcedure, DepartmentParams(department, false)));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        public async Task<int> UpdateOrganizationDepartmentInfo(OrganizationDepartmentMaster department)
        {
            int Result = 0;
            try
            {
                // Same shared parameters as the insert, plus Id, IsObsolete and UpdateduserId from
                // the update branch.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_OrganizationDepartmentMasterModify, CommandType.StoredProcedure, DepartmentParams(department, true)));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Both the organisation id and the record id go to the procedure, so the row is found only
        /// within the given organisation.
        /// </summary>
        public async Task<int> DeleteOrganizationDepartmentInfo(int orgId, int id)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _OrganizationDepartmentMasterDelete,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        public async Task<List<OrganizationDepartmentMaster>> GetOrganizationDepartmentInfo(OrganizationDepartmentMaster department)
        {
            // Starts as null, so a failed search returns null, unlike LocationMasterDB and
            // ReasonMasterDB, which return an empty list.
            List<OrganizationDepartmentMaster> DepartmentList = null;
            try
            {
                // Wildcard behaviour and the group filter come from the department object's own
                // IsWildCardSearch and DepartmentGroupId.
                DepartmentList = (await clConnObj.ExecuteSQLAsync<OrganizationDepartmentMaster>
                            (_OrganizationDepartmentMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, department.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, department.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, department.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, department.Title),
                            clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, department.DepartmentGroupId.ToString()),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, department.IsWildCardSearch.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return DepartmentList;
        }
    }
}
