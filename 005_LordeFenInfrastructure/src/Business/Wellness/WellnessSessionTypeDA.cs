/*
 * Wraps the stored procedures that add, update, list, fetch, delete and check usage of wellness
 * session types, each call scoped by an organisation id. Each public method builds a fresh
 * connection helper through the clConnObj property and passes its arguments as typed SQL
 * parameters. It then converts the scalar or row result into a plain return value. Failures are
 * logged through Serilog and not rethrown; each method instead returns its own fallback (-101,
 * null, an empty instance, 0 or true), so callers must read the return value to detect errors.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection.Emit;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class WellnessSessionTypeDA
    {
        /// <summary>
        /// Connection string options, kept so that each clConnObj access can build a new helper
        /// from them.
        /// </summary>
        private IOptions<ConnectionStrings> _strConnectionString;
        private const string _pAddOrUpdateWellnessSessionType = "[sWellness].[pAddOrUpdateWellnessSessionType]";
        private const string _pListWellnessSessionType = "[sWellness].[pListWellnessSessionType]";
        private const string _pGetWellnessSessionType = "[sWellness].[pGetWellnessSessionType]";
        
        
        private const string _pDeleteWellnessSessionType = "[sWellness].[pDeleteWellnessSessionType]";
        private const string _pIsWellnessSessionTypeUsed = "[sWellness].[pIsWellnessSessionTypeUsed]";

        /// <summary>
        /// Returns a new clConn on every access, so the parameter builders and the execute call
        /// within one method each use a separate helper instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }

        }
        public WellnessSessionTypeDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Sends every field of the session type to the add-or-update procedure and returns its
        /// scalar result converted to int. The meaning of positive, zero or negative values is set
        /// by the procedure.
        /// </summary>
        public async Task<int> AddOrUpdateWellnessSessionType(WellnessSessionType wellnessSessionType)
        {
            int ReturnCode = 0;
            try
            {
                // Numeric and boolean fields go through ToString because GetSqlParam receives the
                // values as strings here. Title and Code are declared as NVarChar with length 100.
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                    commandText: _pAddOrUpdateWellnessSessionType,
                    commandType: CommandType.StoredProcedure,
                    parameters: new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, wellnessSessionType.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,100, wellnessSessionType.Title),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,100, wellnessSessionType.Code),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, wellnessSessionType.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, wellnessSessionType.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, wellnessSessionType.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, wellnessSessionType.UpdatedUserId.ToString())
                    }
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // -101 marks a failure raised in this method, such as a connection, execution or
                // conversion error, as opposed to a value the procedure returned.
                ReturnCode = -101;
            }

            return ReturnCode;

        }
        /// <summary>
        /// Passes Type, Code and Title as filters together with OrgId. Code and Title default to
        /// empty strings when omitted.
        /// </summary>
        public async Task<List<WellnessSessionType>> ListWellnessSessionType(short OrgId, int Type, string Code = "", string Title = "")
        {
            // Stays null if the call throws, so a null result signals a logged failure while an
            // empty list means no matching rows.
            List<WellnessSessionType> wellnessSessionTypes = null;
            try
            {
                wellnessSessionTypes = (await clConnObj.ExecuteSQLAsync<WellnessSessionType>(
                    commandText: _pListWellnessSessionType,
                    commandType: CommandType.StoredProcedure,
                    parameters: new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rType", SqlDbType.SmallInt, Type.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, Code),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, Title)
                    }
                )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return wellnessSessionTypes;
        }

        /// <summary>
        /// Returns the first row the procedure yields for this id and organisation.
        /// </summary>
        public async Task <WellnessSessionType> GetWellnessSessionType(int wellnessSessionTypeId,short OrgId)
        {
            // This empty instance is returned only when the call throws. If the query succeeds
            // with no rows, FirstOrDefault replaces it with null.
            WellnessSessionType wellnessSessionType = new WellnessSessionType();
            try
            {
                wellnessSessionType =( await clConnObj.ExecuteSQLAsync<WellnessSessionType>(
                   commandText: _pGetWellnessSessionType,
                   commandType: CommandType.StoredProcedure,
                   parameters: new SqlParameter[]
                   {
                       clConnObj.GetSqlParam("@rId",SqlDbType.Int, wellnessSessionTypeId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, OrgId.ToString()),
                   }
               )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return wellnessSessionType;
        }

        /// <summary>
        /// Returns the procedure's scalar as int. A logged failure also yields 0, the initial
        /// value.
        /// </summary>
        public async Task<int> DeleteWellnessSessionType(int wellnessSessionTypeId, short OrgId)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                    commandText: _pDeleteWellnessSessionType,
                    commandType: CommandType.StoredProcedure,
                    parameters: new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, wellnessSessionTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, OrgId.ToString()),
                    }
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ReturnCode;
        }

        public async Task<bool> IsWellnessSessionTypeUsed(int wellnessSessionTypeId, short OrgId)
        {
            int ReturnCode = 0;
            // Starts as true, so a check that throws reports the type as in use.
            bool IsUsed = true;
            try
            {
                ReturnCode =  Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                    commandText: _pIsWellnessSessionTypeUsed,
                    commandType: CommandType.StoredProcedure,
                    parameters: new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, wellnessSessionTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, OrgId.ToString()),
                    }
                ));
                // Any positive result counts as used. For example, a result of 3 gives true, while
                // 0 or a negative value gives false.
                IsUsed = ReturnCode > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IsUsed;
        }
}
}
