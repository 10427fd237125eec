/*
 * Gives data access for wellness session types: add or update, filtered list, single get, delete
 * and an in-use check. Each operation calls one stored procedure named by a constant. Every call
 * builds a fresh clConn from the injected connection options. On errors these methods log and then
 * return a fallback value instead of throwing: -101 for save, null for list, 0 for delete, and
 * true for the in-use check.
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
    public class WellnessSessionTypeDA
    {
        /// <summary>
        /// Connection options supplied through the constructor. They are read each time clConnObj
        /// is accessed.
        /// </summary>
        private IOptions<ConnectionStrings> _strConnectionString { get; set; }

        /// <summary>
        /// Returns a new clConn on each access, so parameter creation and execution within a call
        /// do not share an instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Stored procedure names, one for each operation below.
        /// </summary>
        const string _pAddOrUpdateWellnessSessionType = "[sWellness].[pAddOrUpdateWellnessSessionType]";
        const string _pListWellnessSessionType = "[sWellness].[pListWellnessSessionType]";
        const string _pGetWellnessSessionType = "[sWellness].[pGetWellnessSessionType]";
        const string _pDeleteWellnessSessionType = "[sWellness].[pDeleteWellnessSessionType]";
        const string _pIsWellnessSessionTypeUsed = "[sWellness].[pIsWellnessSessionTypeUsed]";

        public WellnessSessionTypeDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Saves a session type and returns the procedure's scalar result as an int. The same
        /// procedure handles insert and update, and both creator and updater Ids are sent.
        /// </summary>
        public async Task<int> AddOrUpdateWellnessSessionType(WellnessSessionType wellnessSessionType)
        {
            int result = 0;
            try
            {
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdateWellnessSessionType,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,wellnessSessionType.Id.ToString()),
                         clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,100, wellnessSessionType.Title),
                         clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,100,wellnessSessionType.Code),
                         clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,wellnessSessionType.IsObsolete.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,wellnessSessionType.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,wellnessSessionType.CreatedUserId.ToString()),
                         clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt,wellnessSessionType.UpdatedUserId.ToString()),
                    }));

                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure, including a non-numeric scalar result, is reported to the caller as
                // -101.
                result = -101;
            }
            return result;
        }

        /// <summary>
        /// Lists session types for an organisation filtered by Type. Code and Title default to
        /// empty strings when the caller omits them.
        /// </summary>
        public async Task<List<WellnessSessionType>> ListWellnessSessionType(short OrgId, int Type, string Code = "", string Title = "")
        {
            List<WellnessSessionType> wellnessSessionTypes = null;
            try
            {
                wellnessSessionTypes = (await clConnObj.ExecuteSQLAsync<WellnessSessionType>(_pListWellnessSessionType,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rType",SqlDbType.SmallInt,Type.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,Code),
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,Title)

                    })).ToList();
                return wellnessSessionTypes;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, so the caller gets null rather than an empty list.
            return wellnessSessionTypes;
        }

        /// <summary>
        /// Fetches one session type by Id and organisation, keeping the first returned row.
        /// </summary>
        public async Task<WellnessSessionType> GetWellnessSessionType(int wellnessSessionTypeId, short OrgId)
        {
            WellnessSessionType wellnessSessionType = new WellnessSessionType();
            try
            {
                wellnessSessionType = (await clConnObj.ExecuteSQLAsync<WellnessSessionType>(_pGetWellnessSessionType,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,wellnessSessionTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString())
                    })).FirstOrDefault();

                return wellnessSessionType;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // Reached only after an exception, returning the empty object created at the start.
            return wellnessSessionType;
        }

        /// <summary>
        /// Deletes a session type and returns the procedure's code. A failure is logged and returns
        /// 0.
        /// </summary>
        public async Task<int> DeleteWellnessSessionType(int wellnessSessionTypeId, short OrgId)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pDeleteWellnessSessionType,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,wellnessSessionTypeId.ToString()),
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

        /// <summary>
        /// Reports whether a session type is referenced, based on a positive count or code from the
        /// procedure.
        /// </summary>
        public async Task<bool> IsWellnessSessionTypeUsed(int wellnessSessionTypeId, short OrgId)
        {
            int statusCode = 0;
            // Starts as true, so a failed check reports the type as used. A caller that guards
            // deletes with this method will therefore block the delete when the check fails.
            bool IsUsed = true;
            try
            {
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pIsWellnessSessionTypeUsed,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, wellnessSessionTypeId.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, OrgId.ToString())
                    }));
                // Any positive result means used. For example, 3 gives true, while 0 or a negative
                // value gives false.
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
