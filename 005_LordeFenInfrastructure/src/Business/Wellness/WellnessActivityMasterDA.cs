/*
 * Reads and writes wellness activity master records through stored procedures in the sWellness
 * schema. Every call except GetAssignedActivityList is scoped to the organisation of the signed-in
 * user, taken from SecuritySession. The list and single lookups log any exception through Serilog
 * and return an empty list or null. Create, update and delete go through Status, which turns the
 * first row of the procedure result into a code and message pair. IsReffered reports whether an
 * activity is referenced and answers true when the check itself fails. The category dropdown is
 * delegated to WellnessActivityCategoryMasterDA on the same connection settings.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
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
    public class WellnessActivityMasterDA
    {
        /// <summary>
        /// Connection settings given to every clConn that clConnObj builds; the class keeps no
        /// other state between calls.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Schema-qualified, bracketed procedure names, each run with CommandType.StoredProcedure.
        /// </summary>
        private const string _pListActivityMaster = "[sWellness].[pListActivityMaster]";
        private const string _pGetActivityMaster = "[sWellness].[pGetActivityMaster]";
        private const string _pAddOrUpdateActivityMaster = "[sWellness].[pAddOrUpdateActivityMaster]";
        private const string _pDeleteActivityMaster = "[sWellness].[pDeleteActivityMaster]";
        private const string _pIsActivityMasterUsed = "[sWellness].[pIsActivityMasterUsed]";
        private const string _pListAssignedActivity = "[sWellness].[pListAssignedActivity]";

        /// <summary>
        /// Holds the status row returned by the add, update and delete procedures; Status reads
        /// only the first such row.
        /// </summary>
        private class StatusRow
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
        }

        public WellnessActivityMasterDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// A new clConn is created on every access, so building each parameter and running the
        /// command each use separate instances.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        public async Task<List<SelectListItem>> GetActivityCategoryMasterList()
        {
            // Fetches all categories by passing an empty search object to the category data access
            // class.
            var categories = await new WellnessActivityCategoryMasterDA(_strConnectionString).GetActivityCategoryMasterList(new WellnessActivityCategoryMaster());
            // Obsolete categories are dropped, and each remaining one becomes a dropdown entry
            // with its Id as the value string and its Title as the text; for example category 7
            // titled Cardio becomes Value "7" and Text "Cardio".
            return categories.Where(c => !c.IsObsolete).Select(c => new SelectListItem { Value = c.Id.ToString(), Text = c.Title }).ToList();
        }

        public async Task<List<WellnessActivityMaster>> GetActivityMasterList(WellnessActivityMaster search)
        {
            List<WellnessActivityMaster> list = new List<WellnessActivityMaster>();
            try
            {
                // A null search sends a null activity name and category id "0", so a missing
                // search and a search without a category send the same category value.
                list = (await clConnObj.ExecuteSQLAsync<WellnessActivityMaster>(_pListActivityMaster, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rActivityName", SqlDbType.NVarChar, search?.ActivityName),
                    clConnObj.GetSqlParam("@rActivityCategoryId", SqlDbType.Int, (search?.ActivityCategoryId ?? 0).ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets an empty list and cannot
                // tell an error from no matches.
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        public async Task<WellnessActivityMaster> GetActivityMaster(int activityId)
        {
            // Only the first returned row is kept; no row, or an exception logged below, leaves
            // the result null.
            WellnessActivityMaster item = null;
            try
            {
                item = (await clConnObj.ExecuteSQLAsync<WellnessActivityMaster>(_pGetActivityMaster, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rActivityId", SqlDbType.Int, activityId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return item;
        }

        public async Task<Tuple<int, string>> CreateorUpdateActivityMaster(WellnessActivityMaster item)
        {
            // Every field of the item is sent, plus the session organisation and user; numbers and
            // booleans go as their ToString text, e.g. IsObsolete true becomes "True". A null item
            // throws here, before Status runs.
            var (code, message) = await Status(_pAddOrUpdateActivityMaster,
                clConnObj.GetSqlParam("@rActivityId", SqlDbType.Int, item.ActivityId.ToString()),
                clConnObj.GetSqlParam("@rActivityCode", SqlDbType.NVarChar, item.ActivityCode),
                clConnObj.GetSqlParam("@rActivityName", SqlDbType.NVarChar, item.ActivityName),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, item.Description),
                clConnObj.GetSqlParam("@rActivityCategoryId", SqlDbType.Int, item.ActivityCategoryId.ToString()),
                clConnObj.GetSqlParam("@rDefaultUnitId", SqlDbType.Int, item.DefaultUnitId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, item.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // Status has already turned any database failure into code -101, so this call does not
            // throw on a database error.
            return Tuple.Create(code, message);
        }

        public async Task<Tuple<int, string>> DeleteActivityMaster(int activityId)
        {
            var (code, message) = await Status(_pDeleteActivityMaster,
                clConnObj.GetSqlParam("@rActivityId", SqlDbType.Int, activityId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            return Tuple.Create(code, message);
        }

        public async Task<bool> IsReffered(WellnessActivityMaster item)
        {
            // Starts as true so that a failed check reports the activity as in use.
            bool isUsed = true;
            try
            {
                var value = await clConnObj.ExecuteSQLScalarAsync(_pIsActivityMasterUsed, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rActivityId", SqlDbType.Int, item.ActivityId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                // Any positive count means referenced; a null scalar converts to 0 (not
                // referenced), while a non-numeric one throws, is caught, and leaves true.
                isUsed = Convert.ToInt32(value) > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return isUsed;
        }

        public async Task<List<ActivityDetailOut>> GetAssignedActivityList(ActivityDetailIn parameters)
        {
            List<ActivityDetailOut> list = new List<ActivityDetailOut>();
            try
            {
                // Organisation and employee come from the parameters object rather than the
                // session, so the caller decides which organisation is queried.
                list = (await clConnObj.ExecuteSQLAsync<ActivityDetailOut>(_pListAssignedActivity, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, parameters.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, parameters.EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Runs a status-returning procedure and returns the code and message of its first row. If
        /// the procedure returns no row or throws (logged), it returns -101 with a generic failure
        /// message, so callers always receive a pair.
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
