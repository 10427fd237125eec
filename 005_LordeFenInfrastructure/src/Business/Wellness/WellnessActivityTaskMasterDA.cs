/*
 * Stores and retrieves the tasks attached to wellness activities through sWellness stored
 * procedures, each scoped to the organisation of the signed-in user from SecuritySession. Save,
 * list, single lookup and the activity dropdown let database exceptions reach the caller. The
 * referenced check and the delete log exceptions and return a fallback instead. Save answers with
 * the id returned as a scalar, delete with a code and message read from a StatusRow, and the
 * referenced check with a yes or no that defaults to yes on error.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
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
    public class WellnessActivityTaskMasterDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        private const string _pAddOrUpdateActivityTask = "[sWellness].[pAddOrUpdateActivityTaskMaster]";
        private const string _pListActivityTask = "[sWellness].[pListActivityTaskMaster]";
        private const string _pGetActivityTask = "[sWellness].[pGetActivityTaskMaster]";
        private const string _pDeleteActivityTask = "[sWellness].[pDeleteActivityTaskMaster]";
        private const string _pIsActivityTaskUsed = "[sWellness].[pIsActivityTaskMasterUsed]";
        private const string _pActivityDropdown = "[sWellness].[pGetWellnessActivityDropdown]";

        /// <summary>
        /// Result row of the delete procedure; only its first row is read.
        /// </summary>
        private class StatusRow
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
        }

        public WellnessActivityTaskMasterDA(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }

        /// <summary>
        /// Builds a fresh clConn from the stored connection settings on each access.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        public async Task<int> AddOrUpdateActivityTask(WellnessActivityTaskMaster task)
        {
            // Sends every task field plus the session organisation and user. Numbers go as text
            // and are typed by the SqlDbType given with each one. No try block, so a database
            // error reaches the caller.
            var value = await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdateActivityTask, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, task.Id.ToString()),
                clConnObj.GetSqlParam("@rActivityId", SqlDbType.Int, task.ActivityId.ToString()),
                clConnObj.GetSqlParam("@rTaskName", SqlDbType.NVarChar, task.TaskName),
                clConnObj.GetSqlParam("@rTargetValue", SqlDbType.Int, task.TargetValue.ToString()),
                clConnObj.GetSqlParam("@rUnitId", SqlDbType.Int, task.UnitId.ToString()),
                clConnObj.GetSqlParam("@rFrequencyTypeId", SqlDbType.Int, task.FrequencyTypeId.ToString()),
                clConnObj.GetSqlParam("@rFrequencyCount", SqlDbType.Int, task.FrequencyCount.ToString()),
                clConnObj.GetSqlParam("@rDurationDays", SqlDbType.Int, task.DurationDays.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // The scalar comes back as text. Anything that does not parse as an int, including
            // null, gives 0, so "42" returns 42 and an empty result returns 0.
            return int.TryParse(value, out int id) ? id : 0;
        }

        public async Task<List<WellnessActivityTaskMaster>> GetWellnessActivityTaskMasterList(WellnessActivityTaskMaster search)
        {
            // A database error reaches the caller here. A null search sends activity id 0 and a
            // null task name.
            return (await clConnObj.ExecuteSQLAsync<WellnessActivityTaskMaster>(_pListActivityTask, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rActivityId", SqlDbType.Int, (search?.ActivityId ?? 0).ToString()),
                clConnObj.GetSqlParam("@rTaskName", SqlDbType.NVarChar, search?.TaskName))).ToList();
        }

        public async Task<WellnessActivityTaskMaster> GetWellnessActivityTaskMasterById(int id)
        {
            // Returns the first matching row, or null when nothing matches.
            return (await clConnObj.ExecuteSQLAsync<WellnessActivityTaskMaster>(_pGetActivityTask, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()))).FirstOrDefault();
        }

        public async Task<bool> IsReffered(WellnessActivityTaskMaster task)
        {
            // True by default so that a failed check treats the task as referenced.
            bool isUsed = true;
            try
            {
                var value = await clConnObj.ExecuteSQLScalarAsync(_pIsActivityTaskUsed, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, task.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                // A positive count means referenced. A null scalar converts to 0; a non-numeric
                // one throws, is caught, and leaves true.
                isUsed = Convert.ToInt32(value) > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return isUsed;
        }

        public async Task<Tuple<int, string>> DeleteWellnessActivityTaskMaster(int id)
        {
            try
            {
                // The session user is sent along with the id and organisation; only the first
                // returned row is used.
                var row = (await clConnObj.ExecuteSQLAsync<StatusRow>(_pDeleteActivityTask, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()))).FirstOrDefault();
                if (row != null)
                    return Tuple.Create(row.StatusCode, row.StatusMessage);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached when the procedure returns no row or throws, giving -101 and a generic
            // message in place of a status.
            return Tuple.Create(-101, "Request failure, please contact to system administrator.");
        }

        public async Task<List<WellnessActivityTaskDropDown>> GetWellnessActivityDropdownList()
        {
            // Rows for the activity picker of the current organisation; errors are not caught
            // here.
            return (await clConnObj.ExecuteSQLAsync<WellnessActivityTaskDropDown>(_pActivityDropdown, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
        }
    }
}
