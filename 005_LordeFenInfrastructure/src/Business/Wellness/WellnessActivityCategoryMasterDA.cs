/*
 * Manages activity category records for the current organisation through five stored procedures,
 * taking the organisation and user ids from SecuritySession instead of from callers. The list read
 * returns an empty list on failure, and the single read returns null. Create-or-update and delete
 * both go through Status, which turns the procedure's first row into a code and message pair.
 * Status substitutes -101 and a fixed message when no row comes back or the call throws.
 * IsReffered reports usage and treats any failure as in use.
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
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class WellnessActivityCategoryMasterDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private const string _pListActivityCategoryMaster = "[sWellness].[pListActivityCategoryMaster]";
        private const string _pGetActivityCategoryMaster = "[sWellness].[pGetActivityCategoryMaster]";
        private const string _pAddOrUpdateActivityCategoryMaster = "[sWellness].[pAddOrUpdateActivityCategoryMaster]";
        private const string _pDeleteActivityCategoryMaster = "[sWellness].[pDeleteActivityCategoryMaster]";
        private const string _pIsActivityCategoryMasterUsed = "[sWellness].[pIsActivityCategoryMasterUsed]";

        /// <summary>
        /// Shape of the single row that Status reads back from the add-or-update and delete
        /// procedures: a numeric code and a message for the caller.
        /// </summary>
        private class StatusRow
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
        }

        public WellnessActivityCategoryMasterDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each access creates a separate clConn instance.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        /// <summary>
        /// A null search is allowed, and Code and Title are then passed as null. The list starts
        /// empty, so a failure returns an empty list rather than null.
        /// </summary>
        public async Task<List<WellnessActivityCategoryMaster>> GetActivityCategoryMasterList(WellnessActivityCategoryMaster search)
        {
            List<WellnessActivityCategoryMaster> list = new List<WellnessActivityCategoryMaster>();
            try
            {
                list = (await clConnObj.ExecuteSQLAsync<WellnessActivityCategoryMaster>(_pListActivityCategoryMaster, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, search?.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, search?.Title))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Returns null both when no row matches and when the call fails, so callers cannot tell
        /// the two apart.
        /// </summary>
        public async Task<WellnessActivityCategoryMaster> GetActivityCategoryMaster(int id)
        {
            WellnessActivityCategoryMaster item = null;
            try
            {
                item = (await clConnObj.ExecuteSQLAsync<WellnessActivityCategoryMaster>(_pGetActivityCategoryMaster, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return item;
        }

        /// <summary>
        /// Only Id, Code, Title and IsObsolete are taken from item. The organisation and user ids
        /// come from the session.
        /// </summary>
        public async Task<(int, string)> CreateorUpdateActivityCategoryMaster(WellnessActivityCategoryMaster item)
        {
            return await Status(_pAddOrUpdateActivityCategoryMaster,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, item.Id.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, item.Code),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, item.Title),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, item.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }

        /// <summary>
        /// Follows the same status contract as create-or-update, and passes the session user along
        /// with the id.
        /// </summary>
        public async Task<(int, string)> DeleteActivityCategoryMaster(int id)
        {
            return await Status(_pDeleteActivityCategoryMaster,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }

        public async Task<bool> IsReffered(WellnessActivityCategoryMaster item)
        {
            // Starts true so that a failed check reports the category as in use. After a
            // successful call, a scalar of 1 or more means in use, and 0 or less means not.
            bool isUsed = true;
            try
            {
                var value = await clConnObj.ExecuteSQLScalarAsync(_pIsActivityCategoryMasterUsed, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, item.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                isUsed = Convert.ToInt32(value) > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return isUsed;
        }

        /// <summary>
        /// Reads only the first row and ignores any others. An empty result and an exception both
        /// fall through to -101 with the fixed message, so callers see the same pair in either
        /// case.
        /// </summary>
        private async Task<(int, string)> Status(string procedure, params SqlParameter[] parameters)
        {
            try
            {
                var row = (await clConnObj.ExecuteSQLAsync<StatusRow>(procedure, CommandType.StoredProcedure, parameters)).FirstOrDefault();
                if (row != null)
                    return (row.StatusCode, row.StatusMessage);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (-101, "Request failure, please contact to system administrator.");
        }
    }
}
