/*
 * Manages wellness session sub-types: add or update, list, fetch one, delete, and check whether
 * one is in use. Each operation runs a single stored procedure in the sWellness schema, named by
 * the constants. Every method catches exceptions and logs them with Serilog instead of throwing,
 * and each has its own fallback value. Callers must therefore know what a failure looks like for
 * each method: -101, null, a blank object, 0 or true.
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
    public class WellnessSessionSybTypeDA
    {
        private IOptions<ConnectionStrings> _strConnectionString { get; set; }

        /// <summary>
        /// Builds a new clConn on every access, so each GetSqlParam call and the execute call in a
        /// method use separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        const string _pAddOrUpdateWellnessSessionSybType = "[sWellness].[pAddOrUpdateWellnessSessionSybType]";
        const string _pListWellnessSessionSybType = "[sWellness].[pListWellnessSessionSybType]";
        const string _pGetWellnessSessionSybType = "[sWellness].[pGetWellnessSessionSybType]";
        const string _pDeleteWellnessSessionSybType = "[sWellness].[pDeleteWellnessSessionSybType]";
        const string _pIsWellnessSessionSybTypeUsed = "[sWellness].[pIsWellnessSessionSybTypeUsed]";

        public WellnessSessionSybTypeDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Returns the procedure's scalar reply as an int; Title and Code are sent with a size of
        /// 100 and OrgId as SmallInt.
        /// </summary>
        public async Task<int> AddOrUpdateWellnessSessionSybType(WellnessSessionSybType wellnessSessionSybType)
        {
            int result = 0;
            try
            {
                // Convert.ToInt32 turns a null reply into 0 and throws FormatException on
                // non-numeric text, which the catch below turns into -101.
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdateWellnessSessionSybType,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,wellnessSessionSybType.Id.ToString()),
                         clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,100, wellnessSessionSybType.Title),
                         clConnObj.GetSqlParam("@rWellnessSessionTypeId",SqlDbType.Int,wellnessSessionSybType.WellnessSessionTypeId.ToString()),
                         clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,100,wellnessSessionSybType.Code),
                         clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,wellnessSessionSybType.IsObsolete.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,wellnessSessionSybType.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,wellnessSessionSybType.CreatedUserId.ToString()),
                         clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt,wellnessSessionSybType.UpdatedUserId.ToString()),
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
        /// Lists sub-types by session type, organisation and the Type selector; Code and Title
        /// default to empty strings and are sent as they are.
        /// </summary>
        public async Task<List<WellnessSessionSybType>> ListWellnessSessionSybType(int WellnessSessionTypeId, short OrgId, int Type, string Code = "", string Title = "")
        {
            List<WellnessSessionSybType> wellnessSessionSybTypes = null;
            try
            {
                wellnessSessionSybTypes = (await clConnObj.ExecuteSQLAsync<WellnessSessionSybType>(_pListWellnessSessionSybType,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rWellnessSessionTypeId",SqlDbType.Int,WellnessSessionTypeId.ToString()),
                        clConnObj.GetSqlParam("@rType",SqlDbType.SmallInt,Type.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,Code),
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,Title)

                    })).ToList();
                return wellnessSessionSybTypes;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, so the caller gets null rather than an empty list.
            return wellnessSessionSybTypes;
        }

        public async Task<WellnessSessionSybType> GetWellnessSessionSybType(int wellnessSessionSybTypeId, short OrgId)
        {
            // This blank object is returned only when the query throws; when the query returns no
            // row, FirstOrDefault replaces it with null.
            WellnessSessionSybType wellnessSessionSybType = new WellnessSessionSybType();
            try
            {
                wellnessSessionSybType = (await clConnObj.ExecuteSQLAsync<WellnessSessionSybType>(_pGetWellnessSessionSybType,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,wellnessSessionSybTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString())
                    })).FirstOrDefault();

                return wellnessSessionSybType;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return wellnessSessionSybType;
        }

        /// <summary>
        /// Returns the procedure's scalar reply; an exception leaves 0, which a caller cannot tell
        /// apart from a real reply of 0.
        /// </summary>
        public async Task<int> DeleteWellnessSessionSybType(int wellnessSessionSybTypeId, short OrgId)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pDeleteWellnessSessionSybType,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,wellnessSessionSybTypeId.ToString()),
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

        public async Task<bool> IsWellnessSessionSybTypeUsed(int wellnessSessionSybTypeId, short OrgId)
        {
            int statusCode = 0;
            // Defaults to true, so a failed check reports the sub-type as used.
            bool IsUsed = true;
            try
            {
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pIsWellnessSessionSybTypeUsed,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, wellnessSessionSybTypeId.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, OrgId.ToString())
                    }));
                // Any positive reply means used: 3 gives true, while 0 or a null reply (converted
                // to 0) gives false.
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
