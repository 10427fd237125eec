/*
 * Reads and writes training log data for the organisation in the session profile, using a new
 * database helper on each use. The training type dropdown comes from an inline query and is cached
 * in memory under a key built from the organisation id. Log search, employee lookup and log
 * creation call stored procedures and map the returned rows to TrainingLogMaster objects.
 * Organisation, store location, location and user ids come from the session profile, not from the
 * caller. Failures are logged and end as an empty DataSet or null rather than an exception.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using LazyCache;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Framework.UtilityDA;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class TrainingLogMasterDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public TrainingLogMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// A new clConn is built on every access, so one call below creates several helpers: one to
        /// run the command and one for each parameter.
        /// </summary>
        private clConn ClConnObj => new clConn(_strConnectionString);

        public async Task<DataSet?> GetTrainingTypeDropDownList()
        {
            DataSet _dataset = new DataSet();
            // A CachingService is created on each call; the key it uses is the same one
            // TrainingTypeMasterDB removes after saving or deleting a training type.
            IAppCache cache = new CachingService();

            // Returns Value/Text pairs of the organisation's non-obsolete types, sorted by title;
            // NOLOCK means the read does not wait on locks and may see uncommitted rows.
            string queryString = "select Id as Value,Title as Text " +
                            "from [sHrm].[tTrainingTypeMaster] WITH (NOLOCK) " +
                            "where IsObsolete = @rIsObsolete" +
                            " and OrgId = @rOrgId" +
                            " order by Title";

            try
            {
                // The key is the organisation id plus a fixed suffix, e.g. OrgId 5 gives
                // "5_GetTrainingTypeDropDownList", so each organisation has its own entry and the
                // query runs only on a cache miss.
                _dataset = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_GetTrainingTypeDropDownList", async () =>
                {
                    return await ClConnObj.getDataSetAsync(queryString, CommandType.Text, new SqlParameter[]
                    {
                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "0")
                    });
                });

            }
            catch (Exception ex)
            {
                // On failure the empty DataSet created above is returned, not null, so callers get
                // zero tables instead of an exception.
                Log.Error(ex, ex.Message);
            }

            return _dataset;
        }

        /// <summary>
        /// Sends the argument's type, date range, employee ids, due date and blank-due-date flag as
        /// filters, scoped by the session's organisation, store location and location; null means
        /// the call threw.
        /// </summary>
        public async Task<List<TrainingLogMaster>?> GetTrainingLogData(TrainingLogMaster TrainingLogMaster)
        {
            try
            {
                return (await ClConnObj.ExecuteSQLAsync<TrainingLogMaster>("[sHrm].[pTrainingLogGet]", CommandType.StoredProcedure,
                    new SqlParameter[]
                     {
                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    ClConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    ClConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    ClConnObj.GetSqlParam("@rTrainingTypeId", SqlDbType.Int, TrainingLogMaster.TrainingTypeId),
                    ClConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToStringNull(TrainingLogMaster.FromDate)),
                    ClConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToStringNull(TrainingLogMaster.ToDate)),
                    ClConnObj.GetSqlParam("@rMultiCode", SqlDbType.NVarChar, TrainingLogMaster.EmployeeIds),
                    ClConnObj.GetSqlParam("@rTrainingDueDate", SqlDbType.DateTime, Common.ConvertDateToStringNull(TrainingLogMaster.TrainingDueDate)),
                    ClConnObj.GetSqlParam("@rIsBlankDueDate", SqlDbType.Bit, TrainingLogMaster.IsBlankDueDate.ToString())
                     })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return null;
        }


        /// <summary>
        /// Calls the first-aid training employee procedure with the session organisation, one
        /// employee code and the EmployeeIds string; OrgId is sent as SmallInt here but as Int in
        /// the other calls of this class.
        /// </summary>
        public async Task<List<TrainingLogMaster>?> GetEmployeeList(TrainingLogMaster TrainingLogMaster)
        {
            try
            {
                return (await ClConnObj.ExecuteSQLAsync<TrainingLogMaster>("[sHrm].[pFirstAidTrainingLogEmployeeGet]", CommandType.StoredProcedure,
                   new SqlParameter[]
                    {
                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,TrainingLogMaster.EmployeeCode),
                    ClConnObj.GetSqlParam("@rMultiCode", SqlDbType.NVarChar, TrainingLogMaster.EmployeeIds)

                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return null;
        }
        //Add
        public async Task<List<TrainingLogMaster>?> AddTrainingLogMaster(TrainingLogMaster TrainingLogMaster)
        {
            try
            {
                // Stamps the session user as both creator and updater. TrainingDate is a plain
                // DateTime, since it takes a format string, and is written in a fixed
                // year-month-day 24-hour pattern. The optional due date goes through
                // ConvertDateToStringNull like the other date filters.
                return (await ClConnObj.ExecuteSQLAsync<TrainingLogMaster>("[sHrm].[pTrainingLogMasterAdd]", CommandType.StoredProcedure,
                    new SqlParameter[]
                     {
                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    ClConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    ClConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    ClConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    ClConnObj.GetSqlParam("@rTrainingTypeId", SqlDbType.BigInt, TrainingLogMaster.TrainingTypeId),
                    ClConnObj.GetSqlParam("@rTrainingDate",SqlDbType.DateTime, TrainingLogMaster.TrainingDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    ClConnObj.GetSqlParam("@rTrainingDueDate",SqlDbType.DateTime, Common.ConvertDateToStringNull(TrainingLogMaster.TrainingDueDate)),
                    ClConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, TrainingLogMaster.EmployeeIds)
                     })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Null tells the caller that the insert call threw; the error itself is only in the
            // log.
            return null;
        }

    }
}
