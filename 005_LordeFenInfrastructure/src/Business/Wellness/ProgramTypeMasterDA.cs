/*
 * Wraps five stored procedures that add or update, list, fetch, delete and check the usage of
 * program type records for an organisation. Each method builds a SqlParameter array, runs it
 * through a fresh clConn and converts the one result it needs. Every exception is caught and
 * logged, and a fallback is returned instead: -101 from AddOrUpdate, null from the list, an empty
 * object from Get, 0 from Delete and true from the usage check.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class ProgramTypeMasterDA
    {
        private IOptions<ConnectionStrings> _strConnectionString { get; set; }

        /// <summary>
        /// A new clConn is created on each access, including every GetSqlParam call, so nothing is
        /// shared between method calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        const string _pAddOrUpdateProgramTypeMaster = "[sWellness].[pAddOrUpdateProgramTypeMaster]";
        const string _pListProgramTypeMaster = "[sWellness].[pListProgramTypeMaster]";
        const string _pGetProgramTypeMaster = "[sWellness].[pGetProgramTypeMaster]";
        const string _pDeleteProgramTypeMaster = "[sWellness].[pDeleteProgramTypeMaster]";
        const string _pIsProgramTypeMasterUsed = "[sWellness].[pIsProgramTypeMasterUsed]";

        public ProgramTypeMasterDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// One procedure serves both add and update, and Id travels with the rest of the record. A
        /// null scalar converts to 0. A non-numeric scalar throws FormatException, which is caught
        /// and reported as -101.
        /// </summary>
        public async Task<int> AddOrUpdateProgramTypeMaster(ProgramTypeMaster programTypeMaster)
        {
            int result = 0;
            try
            {
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdateProgramTypeMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,programTypeMaster.Id.ToString()),
                         clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,100, programTypeMaster.Title),
                         clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,100,programTypeMaster.Code),
                         clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,programTypeMaster.IsObsolete.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,programTypeMaster.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,programTypeMaster.CreatedUserId.ToString()),
                         clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt,programTypeMaster.UpdatedUserId.ToString()),
                    }));

                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                result = -101;
            }
            return result;
        }

        /// <summary>
        /// Unlike the sub-type list, there is no parent id parameter. The result is null rather
        /// than empty if the call throws, so callers must check for null before iterating.
        /// </summary>
        public async Task<List<ProgramTypeMaster>> ListProgramTypeMaster(short OrgId, int Type, string Code = "", string Title = "")
        {
            List<ProgramTypeMaster> programTypeMasters = null;
            try
            {
                programTypeMasters = (await clConnObj.ExecuteSQLAsync<ProgramTypeMaster>(_pListProgramTypeMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rType",SqlDbType.SmallInt,Type.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,Code),
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,Title)

                    })).ToList();
                return programTypeMasters;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return programTypeMasters;
        }

        /// <summary>
        /// No matching row gives null. An exception instead leaves the freshly constructed empty
        /// ProgramTypeMaster as the result, so the two cases come back differently.
        /// </summary>
        public async Task<ProgramTypeMaster> GetProgramTypeMaster(int programTypeMasterId, short OrgId)
        {
            ProgramTypeMaster programTypeMaster = new ProgramTypeMaster();
            try
            {
                programTypeMaster = (await clConnObj.ExecuteSQLAsync<ProgramTypeMaster>(_pGetProgramTypeMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,programTypeMasterId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString())
                    })).FirstOrDefault();

                return programTypeMaster;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return programTypeMaster;
        }

        /// <summary>
        /// The scalar is converted to an int. Any exception, a non-numeric scalar among them,
        /// leaves the result at 0.
        /// </summary>
        public async Task<int> DeleteProgramTypeMaster(int programTypeMasterId, short OrgId)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pDeleteProgramTypeMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,programTypeMasterId.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString())
                    }));

                return ReturnCode;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ReturnCode;
        }

        public async Task<bool> IsProgramTypeMasterUsed(int programTypeMasterId, short OrgId)
        {
            int statusCode = 0;
            // Defaults to true so that a failed call reports the type as in use. After a
            // successful call, any scalar above 0, for example 1, means in use, and 0 or less
            // means not.
            bool IsUsed = true;
            try
            {
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pIsProgramTypeMasterUsed,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, programTypeMasterId.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, OrgId.ToString())
                    }));
                IsUsed = statusCode > 0;

            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
            return IsUsed;
        }
    }
}
