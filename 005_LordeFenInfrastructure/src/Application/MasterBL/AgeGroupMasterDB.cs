/*
 * Saves, lists and deletes an organisation's company shift and age group records through the
 * stored procedures named in its constants. Each method builds fresh clConn instances, passes the
 * organisation id and the record's fields as string-valued SQL parameters, and converts the scalar
 * or row result. Every method catches any exception, logs it with Serilog and returns its default,
 * 0 or an empty list, so callers see the same value for a failure as for an empty answer. The
 * shift methods also use AgeGroupMaster as their record type and read FromTime and ToTime from it.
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
    public class AgeGroupMasterDB
    {
        /// <summary>
        /// Handed to each clConn built by clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Returns a new clConn on every access, so each GetSqlParam call and each query get their
        /// own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public AgeGroupMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        /// <summary>
        /// Procedure names: the three shift constants serve the shift methods and the four age
        /// group ones serve the rest.
        /// </summary>
        const string _CompanyShiftMasterAdd = "sCommon.pCompanyShiftMasterAdd";
        const string _CompanyShiftMasterGet = "sCommon.pCompanyShiftMasterGet";
        const string _CompanyShiftMasterDelete = "sCommon.pCompanyShiftMasterDelete";
        const string _AgeGroupMasterAdd = "sCommon.pAgeGroupMasterAdd";
        const string _AgeGroupMasterGet = "sCommon.pAgeGroupMasterGet";
        const string _AgeGroupMasterDataCheck = "sCommon.pAgeGroupMasterDataCheck";
        const string _AgeGroupMasterDelete = "sCommon.pAgeGroupMasterDelete";
        #endregion

        public async Task<long> CreateCompanyShiftMaster(int orgId, AgeGroupMaster companyShift)
        {
            // Stays 0 when the procedure gives no value, since Convert.ToInt64 of a null string is
            // 0, or when the call throws.
            long Result = 0;
            try
            {
                // FromTime and ToTime are sent as their ToString text for Time parameters, and
                // IsObsolete and CreatedUserId as their text.
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(
                            _CompanyShiftMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, companyShift.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, companyShift.Code),
                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, companyShift.Name),
                            clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, companyShift.FromTime.ToString()),
                            clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, companyShift.ToTime.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, companyShift.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, companyShift.CreatedUserId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        public async Task<List<AgeGroupMaster>> GetCompanyShiftMaster(int orgId, AgeGroupMaster companyShift)
        {
            List<AgeGroupMaster> ShiftList = new List<AgeGroupMaster>();
            try
            {
                // If ExecuteSQLAsync returned null, ToList would throw ArgumentNullException, and
                // the catch would leave the empty list set above.
                ShiftList = (await clConnObj.ExecuteSQLAsync<AgeGroupMaster>
                            (_CompanyShiftMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, companyShift.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, companyShift.Code),
                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, companyShift.Name))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return ShiftList;
        }

        public async Task<int> CompanyShiftDeleteRecord(int orgId, int id)
        {
            int Result = 0;
            try
            {
                // The procedure's scalar as an int; a non-numeric value throws and leaves 0.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _CompanyShiftMasterDelete,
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

        public async Task<long> CreateAgeGroupMaster(int orgId, AgeGroupMaster ageGroup)
        {
            long Result = 0;
            try
            {
                // AgeFrom and AgeTo go as Int parameters from their text, with the same
                // scalar-to-long conversion and 0 on failure as the shift add.
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(
                            _AgeGroupMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, ageGroup.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ageGroup.Code),
                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, ageGroup.Name),
                            clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, ageGroup.AgeFrom.ToString()),
                            clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, ageGroup.AgeTo.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ageGroup.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ageGroup.CreatedUserId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        public async Task<List<AgeGroupMaster>> GetAgeGroupMaster(int orgId, AgeGroupMaster ageGroup)
        {
            // Shares GetAgeGroupList with the data-check method; the two differ only in the
            // procedure name.
            return await GetAgeGroupList(_AgeGroupMasterGet, orgId, ageGroup);
        }

        public async Task<List<AgeGroupMaster>> GetAgeGroupMasterDataCheck(int orgId, AgeGroupMaster ageGroup)
        {
            return await GetAgeGroupList(_AgeGroupMasterDataCheck, orgId, ageGroup);
        }

        /// <summary>
        /// Shared list query: the Id, Code, Name and IsWildCardSearch values go to whichever
        /// procedure is given, and a null result or an exception leaves the empty list.
        /// </summary>
        private async Task<List<AgeGroupMaster>> GetAgeGroupList(string procedure, int orgId, AgeGroupMaster ageGroup)
        {
            List<AgeGroupMaster> AgeGroupList = new List<AgeGroupMaster>();
            try
            {
                AgeGroupList = (await clConnObj.ExecuteSQLAsync<AgeGroupMaster>
                            (procedure,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, ageGroup.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ageGroup.Code),
                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, ageGroup.Name),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, ageGroup.IsWildCardSearch.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return AgeGroupList;
        }

        public async Task<int> DeleteRecord(int orgId, int id)
        {
            int Result = 0;
            try
            {
                // 0 when the procedure returns nothing or the call throws, the same as the shift
                // delete.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _AgeGroupMasterDelete,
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
    }
}
