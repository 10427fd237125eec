/*
 * Lists employees for a bulk data update, filtered by category, organisation and other fields and
 * split into pages. An edited XML batch is checked by two validation procedures and applied by a
 * third. Each method builds its SqlParameters through clConn with values turned into strings and
 * awaits one clConn call. Every call carries the category id and the sub-category field.
 * Exceptions are logged and swallowed, and each method then falls back to null, 0, or the empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class EmployeeUpdateDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public EmployeeUpdateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task<List<EmployeeData>> GetEmployeeDataUpdateList(EmployeeData SetupObject, long PageNumber, long FromValue, long ToValue, short DisplayRecord)
        {
            List<EmployeeData> EmployeeList = new List<EmployeeData>();
            
            try
            {
                string StoredProc;
                StoredProc = "sHrm.pEmployeeDataUpdateGet";
                // SubCategory is passed as it stands, but Code is dereferenced with ToString. A
                // null Code therefore throws before the procedure runs and ends in the null
                // return.
                IEnumerable<EmployeeData> empData = await clConnObj.ExecuteSQLAsync<EmployeeData>(StoredProc, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, SetupObject.CategoryId.ToString()),
                    clConnObj.GetSqlParam("@rSubCategory", SqlDbType.NVarChar, SetupObject.SubCategory),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SetupObject.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rIsBlank", SqlDbType.Bit, SetupObject.IsBlank.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, SetupObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, SetupObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rGroupId", SqlDbType.Int, SetupObject.EmployeeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, SetupObject.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, SetupObject.EmployeeGradeId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SetupObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, SetupObject.Code.ToString()),

                       clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, SetupObject.CompanyId.ToString()),
                      clConnObj.GetSqlParam("@PageNumber", SqlDbType.BigInt, PageNumber.ToString()),
                      clConnObj.GetSqlParam("@FromValue", SqlDbType.BigInt, FromValue.ToString()),
                      clConnObj.GetSqlParam("@ToValue", SqlDbType.BigInt, ToValue.ToString()),
                      clConnObj.GetSqlParam("@PageSize", SqlDbType.BigInt, DisplayRecord.ToString()));
                // The returned sequence is materialised at once, so a null sequence would throw
                // from ToList, land in the catch, and also produce the null return.
                EmployeeList = empData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (EmployeeList.Count > 0)
            {
                return EmployeeList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Applies the edited batch for one category and sub-category field. The procedure's scalar
        /// is returned as a long, where null gives 0 and non-numeric text or a database error is
        /// logged and also gives 0.
        /// </summary>
        public async Task<long> ModifyEmployeeDataUpdateList(string XML, int CategoryId, string SubCategoryField)
        {
            long StatusCode = 0;
            try
            {
                string StoredProc;
                StoredProc = "sHrm.pEmployeeDataUpdate";
                StatusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(StoredProc, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, CategoryId.ToString()),
                    clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, XML),
                    clConnObj.GetSqlParam("@rSubCategoryField", SqlDbType.NVarChar, SubCategoryField)));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;

        }

        /// <summary>
        /// Returns the validation procedure's scalar text unchanged, or the empty string after an
        /// error. An empty reply and a failed call therefore look the same to the caller.
        /// </summary>
        public async Task<string> ValidateEmployeeDataUpdateList(string XML, int CategoryId, string SubCategoryField, int OrgId)
        {
            string Result = "";
            try
            {
                string StoredProc;
                StoredProc = "sHrm.pValidateEmployeeData";
                Result = await clConnObj.ExecuteSQLScalarAsync(StoredProc, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, CategoryId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, XML),
                    clConnObj.GetSqlParam("@rSubCategoryField", SqlDbType.NVarChar, SubCategoryField));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;

        }

        /// <summary>
        /// Parameters and result handling match ValidateEmployeeDataUpdateList; only the procedure
        /// differs.
        /// </summary>
        public async Task<string> ValidateEmployeeDataUpdateListForPrefix(string XML, int CategoryId, string SubCategoryField, int OrgId)
        {
            string Result = "";
            try
            {
                string StoredProc;
                StoredProc = "sHrm.pValidateEmployeeDataForPrefix";
                Result = await clConnObj.ExecuteSQLScalarAsync(StoredProc, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, CategoryId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, XML),
                    clConnObj.GetSqlParam("@rSubCategoryField", SqlDbType.NVarChar, SubCategoryField));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;

        }
       
    }
}
