/*
 * Loads id/title lists for dropdowns (departments, departments for a set of locations, states,
 * rows from a blood group table, and one user's locations) through clConnObj, using stored
 * procedures or one parameterized text query. Two loaders keep their results in LazyCache under
 * keys built from the organization id and, for locations, the user id; the others query on every
 * call. Department loads take the organization from the session's UserProfile, while the state and
 * location loads take it as an argument.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using LazyCache;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        #region LoadDepartmentMasterDropDown

        public async Task<List<CommonIDTitle<int, string>>> LoadDepartmentMasterDropDown()
        {
            string sp;
            SqlParameter[] parameters;

            IAppCache cache = new CachingService();

            // The key is scoped per organization, e.g. OrgId 5 gives
            // "5_LoadDepartmentMasterDropDownNg", so one organization's departments are never
            // served to another.
            string cacheKey = UserProfile.OrgId + "_" + "LoadDepartmentMasterDropDownNg";
            var result = await cache.GetAsync<List<CommonIDTitle<int, string>>>(cacheKey);

            // On a hit the cached list is returned without building any parameters; only a miss
            // reaches GetOrAddAsync, which runs the factory and stores its list under the same
            // key.
            if (result == null)
            {
                sp = "sCommon.pLoadCommonDropDown";

                parameters = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@TableName", SqlDbType.NVarChar, "sCommon.tOrganizationDepartmentMaster"),
                    clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.SmallInt, UserProfile.OrgId.ToString())
                };

                result = await cache.GetOrAddAsync(
                    cacheKey,
                    async entry =>
                    {
                        var list = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sp, CommandType.StoredProcedure, parameters);
                        // Materializing inside the factory makes the cache hold a concrete list
                        // rather than a deferred sequence.
                        return list.ToList();
                    }
                    );
            }

            return result;
        }

        #endregion

        #region LoadDepartmentListByLocation

        /// <summary>
        /// LocationCSV goes to the procedure unchanged as one NVarChar value; nothing is cached
        /// here, so each call queries the database.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadDepartmentDropDownByLocationsList(string LocationCSV)
        {
            string sp = "sCommon.pLoadDepartmentDropDownByLocationsList";

            var parameters = new SqlParameter[]
            {
                clConnObj.GetSqlParam("@LocationCSV", SqlDbType.NVarChar, LocationCSV),
                clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@OrgId", SqlDbType.SmallInt, UserProfile.OrgId.ToString())
            };

            IEnumerable<CommonIDTitle<int, string>> result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sp, CommandType.StoredProcedure, parameters);


            return result.ToList();
        }

        #endregion

        #region LoadStateMasterDropDown

        public async Task<List<CommonIDTitle<string, string>>> LoadStateMasterDropDown(int cOrgId)
        {
            List<CommonIDTitle<string, string>> result = new List<CommonIDTitle<string, string>>();
            try
            {
                var sp = "[sHrm].[pStateMasterGet]";

                var parameters = new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, cOrgId.ToString())
                    };

                // The direct cast succeeds only when ExecuteSQLAsync returns a List; any other
                // sequence type raises InvalidCastException, which reaches the catch below.
                result = (List<CommonIDTitle<string, string>>)await clConnObj.ExecuteSQLAsync<CommonIDTitle<string, string>>(sp, CommandType.StoredProcedure, parameters);


            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown with its original stack, so callers never
                // receive the empty list created above.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }

        #endregion

        #region LoadReportFilterDropDown

        /// <summary>
        /// Uses the same common procedure as the department load, but against the blood group table
        /// and without an OrgId parameter, so the result is not scoped per organization.
        /// </summary>
        public async Task<List<CommonIDTitle<string, string>>> LoadReportFilterDropDown()
        {
            List<CommonIDTitle<string, string>> result = new List<CommonIDTitle<string, string>>();
            try
            {
                var sp = "sCommon.pLoadCommonDropDown";

                var parameters = new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@TableName", SqlDbType.NVarChar, "sCommon.tBloodGroupMaster"),
                        clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, false.ToString())
                    };

                result = (List<CommonIDTitle<string, string>>)await clConnObj.ExecuteSQLAsync<CommonIDTitle<string, string>>(sp, CommandType.StoredProcedure, parameters);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }

        #endregion

        #region MobAllLocationDropDown Lists

        public async Task<List<CommonIDTitle<int, string>>> LoadMobAllLocationDropDownLists(long UserId, int OrgId)
        {
            // Returns only non-obsolete, web-active locations that appear in the employee detail
            // rows for this user within the given organization; NOLOCK reads skip waiting on
            // locks.
            var sql = @"SELECT L.LocationId AS ID
                           , L.Title
                        FROM sHrm.tLocationMaster L WITH(NOLOCK) 
                       WHERE L.IsObsolete = @rIsObsolete 
                         AND L.IsActiveForWeb = @rIsActiveHealth 
                         AND L.LocationId IN ( SELECT LocationId FROM sHrm.tEmployeeDetail ED (NOLOCK) WHERE ED.EmployeeId = @rUserId AND ED.OrgId = @rOrgId) ";
            List<CommonIDTitle<int, string>> DataList = new List<CommonIDTitle<int, string>>();

            try
            {
                IAppCache cache = new CachingService();

                // The key combines organization and user, e.g. OrgId 3 and UserId 42 give
                // "3_42_LoadMobLocationDropDownListsNg". Parameters are built inside the factory,
                // so a hit runs no query; the cached value is the sequence as returned, and ToList
                // copies it into a new list on each call.
                DataList = (await cache.GetOrAddAsync(
                    OrgId + "_" + UserId + "_" + "LoadMobLocationDropDownListsNg",
                    () =>
                    {
                        var parameters = new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, true.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                        };
                        return clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sql, CommandType.Text, parameters);
                    })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return DataList;
        }

        #endregion
    }
}
