/*
 * Wraps five stored procedures that add or update, list, fetch, delete and check the usage of
 * program sub-type records for an organisation and a parent program type. Each method builds its
 * SqlParameter array, runs it through a fresh clConn and converts the single result. Each also
 * catches every exception, logs it and returns a fallback value instead of throwing. Callers must
 * read those fallbacks: -101 from AddOrUpdate, null from the list, an empty object from Get, 0
 * from Delete and true from the usage check.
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
    public class ProgramSubTypeMasterDA
    {
        private IOptions<ConnectionStrings> _strConnectionString { get; set; }

        /// <summary>
        /// Builds a new clConn on every read, including each GetSqlParam call inside the parameter
        /// arrays, so no instance is shared between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        const string _pAddOrUpdateProgramSubTypeMaster = "[sWellness].[pAddOrUpdateProgramSubTypeMaster]";
        const string _pListProgramSubTypeMaster = "[sWellness].[pListProgramSubTypeMaster]";
        const string _pGetProgramSubTypeMaster = "[sWellness].[pGetProgramSubTypeMaster]";
        const string _pDeleteProgramSubTypeMaster = "[sWellness].[pDeleteProgramSubTypeMaster]";
        const string _pIsProgramSubTypeMasterUsed = "[sWellness].[pIsProgramSubTypeMasterUsed]";

        public ProgramSubTypeMasterDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Sends the full record, including Id, to one procedure used for both add and update, and
        /// parses the returned scalar as an int. A null scalar converts to 0. A non-numeric one
        /// throws FormatException, which the catch turns into -101 like any other failure.
        /// </summary>
        public async Task<int> AddOrUpdateProgramSubTypeMaster(ProgramSubTypeMaster programSubTypeMaster)
        {
            int result = 0;
            try
            {
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdateProgramSubTypeMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,programSubTypeMaster.Id.ToString()),
                         clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,100, programSubTypeMaster.Title),
                         clConnObj.GetSqlParam("@rProgramTypeMasterId",SqlDbType.Int,programSubTypeMaster.ProgramTypeMasterId.ToString()),
                         clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,100,programSubTypeMaster.Code),
                         clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,programSubTypeMaster.IsObsolete.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,programSubTypeMaster.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,programSubTypeMaster.CreatedUserId.ToString()),
                         clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt,programSubTypeMaster.UpdatedUserId.ToString()),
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
        /// Returns the rows as a list, or null if the call throws, so callers must null-check.
        /// Type, Code and Title are passed through as parameters, and Code and Title default to
        /// empty strings.
        /// </summary>
        public async Task<List<ProgramSubTypeMaster>> ListProgramSubTypeMaster(int ProgramTypeMasterId, short OrgId, int Type, string Code = "", string Title = "")
        {
            List<ProgramSubTypeMaster> programSubTypeMasters = null;
            try
            {
                programSubTypeMasters = (await clConnObj.ExecuteSQLAsync<ProgramSubTypeMaster>(_pListProgramSubTypeMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rProgramTypeMasterId",SqlDbType.Int,ProgramTypeMasterId.ToString()),
                        clConnObj.GetSqlParam("@rType",SqlDbType.SmallInt,Type.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,Code),
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,Title)

                    })).ToList();
                return programSubTypeMasters;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return programSubTypeMasters;
        }

        /// <summary>
        /// Returns null when the procedure yields no rows. When the call throws, the assignment is
        /// skipped and the new empty ProgramSubTypeMaster is returned instead.
        /// </summary>
        public async Task<ProgramSubTypeMaster> GetProgramSubTypeMaster(int programSubTypeMasterId, short OrgId)
        {
            ProgramSubTypeMaster programSubTypeMaster = new ProgramSubTypeMaster();
            try
            {
                programSubTypeMaster = (await clConnObj.ExecuteSQLAsync<ProgramSubTypeMaster>(_pGetProgramSubTypeMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,programSubTypeMasterId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString())
                    })).FirstOrDefault();

                return programSubTypeMaster;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return programSubTypeMaster;
        }

        /// <summary>
        /// Returns the procedure's scalar as an int. On any failure, including a non-numeric
        /// scalar, ReturnCode keeps its initial 0.
        /// </summary>
        public async Task<int> DeleteProgramSubTypeMaster(int programSubTypeMasterId, short OrgId)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pDeleteProgramSubTypeMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,programSubTypeMasterId.ToString()),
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

        public async Task<bool> IsProgramSubTypeMasterUsed(int programSubTypeMasterId, short OrgId)
        {
            int statusCode = 0;
            // Starts true so that a failed check reports the record as in use. Only a successful
            // call decides otherwise: a scalar of 3 gives true, while 0 or a negative value gives
            // false.
            bool IsUsed = true;
            try
            {
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pIsProgramSubTypeMasterUsed,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, programSubTypeMasterId.ToString()),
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
