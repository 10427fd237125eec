/*
 * Builds the id/title option lists that page dropdowns bind to: setup rounds, locations, doctors,
 * statuses, tests and departments. Each method runs a SQL text query, a view query or a stored
 * procedure through clConnObj. Many results go into a LazyCache entry whose key holds the session
 * OrgId and sometimes the UserId or StoreLocationId. Several methods then filter the rows in
 * memory by a SecuritySession.UserProfile value and map each row to a CommonIDTitle. Every try
 * block logs the exception with Serilog and rethrows it, so callers still see the failure.
 */
using LazyCache;

using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System.Data;
using System.Net.Http;
using System.Text.Json;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// Returns the setup entries of one group at one store location. A StoreLocationId of 0
        /// means the session's StoreLocationId is used. Nothing is cached, so each call queries the
        /// database.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadRoundDropDownListsBySetupGroupId(int StoreLocationId, int SetupGroupTypeId)
        {
            List<CommonIDTitle<int, string>> lstCommonIDTitle = new List<CommonIDTitle<int, string>>();
            CommonIDTitle<int, string> objCommonIDTitle = new CommonIDTitle<int, string>();

            // A group id of 0 or less skips the query and returns an empty list.
            if (SetupGroupTypeId > 0)
            {
                string query;
                // The WHERE condition comes from a shared constant and is appended after "where".
                // The four parameters bound below go with that text: not obsolete, not closed, the
                // session OrgId and the group id.
                query = clConstants.queryWithoutReplaceStoreLocationId;
                string sql = "select Id,Title,StoreLocationId,SetupGroupId from sExamination.vExtSetupMaster WITH (NOLOCK) where "
                             + query;

                // Bit parameters get the string from bool.ToString, here "False".
                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                           clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, false.ToString()),
                                                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                                                                           clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupTypeId.ToString()));
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {                    
                    // The rows are filtered again in memory by group and store location. For
                    // example, with StoreLocationId 0 and a session StoreLocationId of 5, only
                    // rows whose StoreLocationId is 5 and whose SetupGroupId equals
                    // SetupGroupTypeId are kept.
                    var rows = ds.Tables[0].AsEnumerable().Where(r => r.Field<int>("SetupGroupId") == Convert.ToInt32(SetupGroupTypeId) && r.Field<int>("StoreLocationId") == (StoreLocationId==0? int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()): StoreLocationId)).ToList();                    
                    // CopyToDataTable throws on an empty sequence, so the Any check is needed.
                    // When nothing matches, Clone gives an empty table with the same columns, and
                    // the method returns an empty list.
                    var dt = rows.Any() ? rows.CopyToDataTable() : ds.Tables[0].Clone();
                    if (dt.Rows.Count > 0)
                    {                        
                        foreach (DataRow item in dt.Rows)
                        {
                            CommonIDTitle<int, string> objCommonIDTitlepTax = new CommonIDTitle<int, string>();
                            objCommonIDTitlepTax.Id = Convert.ToInt32(item["Id"].ToString());
                            objCommonIDTitlepTax.Title = item["Title"].ToString();
                            lstCommonIDTitle.Add(objCommonIDTitlepTax);
                        }
                    }
                }
            }
            return lstCommonIDTitle;
        }

        /// <summary>
        /// Returns the raw DataSet of setup-master rows for a group, reading from the sSetup view.
        /// Only rows that are neither obsolete nor closed are selected. OrgId comes from the caller
        /// rather than from the session, so this method does not depend on SecuritySession. No
        /// cache is used.
        /// </summary>
        public async Task<DataSet> LoadRoundSublocationListsBySetupGroupId(int SetupGroupId, int OrgId)
        {
            #region
            string sql = ("SELECT [Id],[Title],[IsCommon],[IsLocationWine],[IsClosed],[IsObsolete],[SetupGroupId],[Organization_Id],[StoreLocationId] FROM [sSetup].[vExtSetupMaster] WITH (NOLOCK)" +
                        (" WHERE [IsObsolete]=@rIsObsolete" +
                        (" AND [IsClosed]=@rIsClosed" +
                        (" AND [Organization_Id]=@rOrgId" +
                        (" AND [SetupGroupId]=@rSetupGroupId")))));
            #endregion

            DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                       clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, false.ToString()),
                                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                                                                       clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId.ToString()));
            return ds;
        }
        /// <summary>
        /// Returns the location list for the session user, cached under a key built from OrgId,
        /// UserId and a fixed suffix. On a cache hit the query does not run. The query gets the
        /// session UserId and OrgId, with the not-obsolete and active flags.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadAllLocationDropDownLists()
        {            
            IAppCache cache = new CachingService();
            List<CommonIDTitle<int, string>> lstCommonIDTitle = new List<CommonIDTitle<int, string>>();
            try
            {
                string query;
                query = clConstants.gfn_query_getAllLocationCommonListALL;

                // The factory lambda runs only when the key is absent, and it reads the session
                // values at that time. A later change to the user's locations is not seen until
                // the entry expires.
                var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDropDownListsNg",
                                                       () => clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text,
                                                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                       clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, true.ToString()),
                                                       clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())));
                // ToList copies the cached sequence into a new list for the caller.
                lstCommonIDTitle = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lstCommonIDTitle;
        }
        /// <summary>
        /// Uses the same query constant, parameters and cache key as LoadAllLocationDropDownLists.
        /// For the same organisation and user, both methods therefore read and fill the same cache
        /// entry and return the same rows.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadAllLocationMasterDropDownLists()
        {
            IAppCache cache = new CachingService();
            List<CommonIDTitle<int, string>> lstCommonIDTitle = new List<CommonIDTitle<int, string>>();
            try
            {
                string query;
                query = clConstants.gfn_query_getAllLocationCommonListALL;

                var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDropDownListsNg",
                                                       () => clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text,
                                                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                       clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, true.ToString()),
                                                       clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())));
                lstCommonIDTitle = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lstCommonIDTitle;
        }
        /// <summary>
        /// Returns the entries of the cached location DataSet that belong to the session's
        /// LocationId.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadLocationDropDownLists()
        {
            string query;
            List<CommonIDTitle<int, string>> lstCommonIDTitle = new List<CommonIDTitle<int, string>>();
            IAppCache cache = new CachingService();
            try
            {
                query = clConstants.gfn_query_getAllLocationCommonList;

                // The query takes only OrgId, but the key also carries the UserId, so each user of
                // an organisation holds a separate cached copy of the same org-wide DataSet.
                var ds = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDataSetNg",
                                                   () => clConnObj.getDataSetAsync(query, CommandType.Text,
                                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())));

                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    // For example, with a session LocationId of 3, only rows whose LocationId is 3
                    // are kept. Here CopyToDataTable runs without an Any check, so when no row
                    // matches it throws InvalidOperationException, which the catch logs and
                    // rethrows.
                    var ld = ds.Tables[0].AsEnumerable().Where(r => r.Field<int>("LocationId") == int.Parse(SecuritySession.UserProfile.LocationId.ToString())).CopyToDataTable();
                    if (ld.Rows.Count > 0)
                    {
                        for (int i = 0; i < ld.Rows.Count; i++)
                        {
                            CommonIDTitle<int, string> objCommonIDTitle = new CommonIDTitle<int, string>();
                            objCommonIDTitle.Id = Convert.ToInt32(ld.Rows[i]["Id"].ToString());
                            objCommonIDTitle.Title = ld.Rows[i]["Title"].ToString();
                            lstCommonIDTitle.Add(objCommonIDTitle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lstCommonIDTitle;
        }

        /// <summary>
        /// Returns doctors as long-id pairs for the session's store location. The cached DataSet is
        /// filtered again in memory before it is mapped.
        /// </summary>
        public async Task<List<CommonIDTitle<long, string>>> LoadDoctorDropDownLists()
        {
            string query;
            IAppCache cache = new CachingService();
            List<CommonIDTitle<long, string>> lstCommonIDTitle = new List<CommonIDTitle<long, string>>();
            try
            {
                query = clConstants.queryGetDoctorList;
                // The key holds the organisation and the session StoreLocationId, which
                // parameterises the query.
                var dsDocList = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg",
                                                          async () =>
                                                          {
                                                              // This async factory runs only on a cache miss, and
                                                              // its awaited DataSet becomes the cached value.
                                                              var ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
                                                                                               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                                                              return ds;
                                                          });
                
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsDocList))
                {
                    // The rows are filtered again by the session StoreLocationId after the cache
                    // read. If no row matches, an empty copy of the table gives an empty list.
                    var rows = dsDocList.Tables[0].AsEnumerable()
                                                      .Where(r => r.Field<int>("StoreLocationId") == int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString())).ToList();
                    var ds = rows.Any() ? rows.CopyToDataTable() : dsDocList.Tables[0].Clone();
                    if (ds.Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Rows.Count; i++)
                        {
                            CommonIDTitle<long, string> objCommonIDTitle = new CommonIDTitle<long, string>();
                            // Ids are converted to Int64 through their string form to fit the
                            // long-keyed CommonIDTitle.
                            objCommonIDTitle.Id = Convert.ToInt64(ds.Rows[i]["Id"].ToString());
                            objCommonIDTitle.Title = ds.Rows[i]["Title"].ToString();
                            lstCommonIDTitle.Add(objCommonIDTitle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lstCommonIDTitle;
        }
        /// <summary>
        /// Does the same job as LoadDoctorDropDownLists, but for a store location the caller passes
        /// in instead of the session one. The DataSet is not cached, so every call queries the
        /// database.
        /// </summary>
        public async Task<List<CommonIDTitle<long, string>>> MobLoadDoctorDropDownLists(int StoreLocationId, int OrgId)
        {
            List<CommonIDTitle<long, string>> lstCommonIDTitle = new List<CommonIDTitle<long, string>>();
            try
            {
                string query;
                query = clConstants.queryGetDoctorList;
                var ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
                                                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    // Only rows whose StoreLocationId equals the one bound to the query are kept.
                    var rows = ds.Tables[0].AsEnumerable()
                               .Where(r => r.Field<int>("StoreLocationId") == int.Parse(StoreLocationId.ToString())).ToList();
                    // As in the other doctor method, an empty match yields an empty cloned table
                    // instead of an exception, and the method returns an empty list.
                    var dt = rows.Any() ? rows.CopyToDataTable() : ds.Tables[0].Clone();
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            CommonIDTitle<long, string> objCommonIDTitle = new CommonIDTitle<long, string>();
                            objCommonIDTitle.Id = Convert.ToInt64(dt.Rows[i]["Id"].ToString());
                            objCommonIDTitle.Title = dt.Rows[i]["Title"].ToString();
                            lstCommonIDTitle.Add(objCommonIDTitle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lstCommonIDTitle;
        }
        /// <summary>
        /// Returns test appointment statuses straight from the query, with no caching and no
        /// filtering.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadTestStatusDropDownLists()
        {
            try
            {
                string query;
                query = clConstants.gfn_query_spEvSetupTestAppointStatus;

                var result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text,
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                return result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns the statuses of one status type that are neither closed nor obsolete. The result
        /// is not cached, so each call reads current data.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadCommonStatusDropDownLists(int StatusTypeId)
        {
            try
            {
                string query;
                query = "select Id,Title from sSetup.vExtStatus WITH (NOLOCK) where " +
                        "[IsClosed]=0 and [IsObsolete]=0 and StatusTypeId=@rStatusTypeId";
                var result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text,
                                            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, StatusTypeId.ToString()),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                return result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        
        /// <summary>
        /// Returns the status master list for the session organisation, without caching.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadDropDownStatusMaster()
        {
            try
            {
                string query;
                query = clConstants.query_vStatusMaster;
                // This GetSqlParam overload also takes a size, 1 for the bit flag and 4 for the
                // int OrgId.
                var result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text,
                                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
                return result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns the test list for the session organisation. The cache key holds only OrgId, so
        /// all users of an organisation share one entry.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadTestDropDownLists()
        {
            string query;
            IAppCache cache = new CachingService();
            try
            {
                query = clConstants.gfn_query_spEvSetupTests;

                var ResultList = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadTestDropDownListsNg",
                                                           async () =>
                                                           {
                                                               // The factory turns the result into a list before
                                                               // returning it, so the cached value is that list and
                                                               // is returned as is on later hits.
                                                               var result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text,
                                                                                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                                                               return result.ToList();
                                                           });
                return ResultList;
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns department groups in one of two shapes, chosen by the
        /// "sHrm.DepartmentGroupLocationWise" user setting. When it is true, an org-wide DataSet is
        /// filtered to the session LocationId. Otherwise an org-wide list is returned directly.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadDepartmentGroupLists()
        {
            string query;
            IAppCache cache = new CachingService();
            List<CommonIDTitle<int, string>>lstCommonIDTitle = new List<CommonIDTitle<int, string>>();
            try
            {
                int LoadDepartmentDataWithLocation = 0;

                query = clConstants.gfn_query_DepartmentGroupLists;
                // bool.Parse accepts only "true" or "false" in any letter case. Any other text
                // throws FormatException, and a null value throws ArgumentNullException; the catch
                // logs and rethrows either one.
                var GetConfigValue = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                if (GetConfigValue==true)
                {
                    // The setting swaps the query, and the flag picks the DataSet path below,
                    // which reads the LocationId column from that query's result.
                    LoadDepartmentDataWithLocation = 1;
                    query = clConstants.query_get_DepartmentLists;
                }
                if (LoadDepartmentDataWithLocation == 1)
                {
                    // Each branch uses its own cache key, so turning the setting on or off never
                    // reads a cached value of the other shape.
                    var ds = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsLocationWiseNg",
                                                       async () =>
                                                       {
                                                           var result = await clConnObj.getDataSetAsync(query, CommandType.Text,
                                                                                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                                                           return result;
                                                       });

                    if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                    {
                        // For example, with a session LocationId of 7, only rows whose LocationId
                        // is 7 are kept. If none match, CopyToDataTable throws
                        // InvalidOperationException, which the catch logs and rethrows.
                        var ld = ds.Tables[0].AsEnumerable().Where(r => r.Field<int>("LocationId") == int.Parse(SecuritySession.UserProfile.LocationId.ToString())).CopyToDataTable();
                        if (ld.Rows.Count > 0)
                        {
                            for (int i = 0; i < ld.Rows.Count; i++)
                            {
                                CommonIDTitle<int, string> objCommonIDTitle = new CommonIDTitle<int, string>();
                                objCommonIDTitle.Id = Convert.ToInt32(ld.Rows[i]["Id"].ToString());
                                objCommonIDTitle.Title = ld.Rows[i]["Title"].ToString();
                                lstCommonIDTitle.Add(objCommonIDTitle);
                            }
                        }
                    }
                }
                else
                {
                    // In this branch the cached list is returned from inside the try, so the
                    // return at the end of the method is reached only on the location-wise path.
                    var DepartmentGrouplists = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsNg",
                                                                        async () =>
                                                                        {
                                                                            var result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text,
                                                                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                                                                            return result.ToList();
                                                                        });
                    return DepartmentGrouplists;
                }
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lstCommonIDTitle;
        }
        /// <summary>
        /// Returns the departments of one department group, or of all groups when DepartmentGroupId
        /// is negative. The stored procedure's DataSet is cached once per organisation and filtered
        /// in memory on each call.
        /// </summary>
        public async Task<List<CommonIDTitleN<int, string>>> LoadDepartmentByDepartmentGroup(int DepartmentGroupId)
        {
            List<CommonIDTitleN<int, string>> lstCommonIDTitle = new List<CommonIDTitleN<int, string>>();
            IAppCache cache = new CachingService();
            try
            {
                // The key has no group id in it, because one cached DataSet holds the departments
                // of every group, and the filtering happens after the cache read.
                string cacheKey = $"{SecuritySession.UserProfile.OrgId}_LoadDepartmentByDepartmentGroup";
                // The parameters are created before the cache call and used only if the factory
                // runs on a cache miss.
                var sqlParams = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())
                };
                string sp = "sCommon.pLoadDepartmentByDepartmentGroup";
                // This overload passes the cache entry to the factory; the factory leaves it
                // unchanged and only returns the DataSet.
                var ds = await cache.GetOrAddAsync(cacheKey, async (entry) => {                        
                    var result = await clConnObj.getDataSetAsync(sp, CommandType.StoredProcedure, sqlParams);
                                                                return result; });

                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {                    
                    DataTable dt = null;
                    // For example, -1 takes the first table whole, while 0 or a positive id keeps
                    // only the rows whose DepartmentGroupId equals it.
                    if (DepartmentGroupId < 0)
                    {
                        dt = ds.Tables.Cast<DataTable>().FirstOrDefault();
                    }
                    else
                    {
                        var rows = ds.Tables[0].AsEnumerable().Where(r => r.Field<int>("DepartmentGroupId") == DepartmentGroupId);
                        // When no row matches, dt stays null and the method returns an empty list.
                        if (rows.Any())
                        {
                            dt = rows.CopyToDataTable();
                        }
                    }
                    if (dt != null && dt.Rows.Count>0)
                    {                        
                            // Field<int>("Id") throws if an Id is DBNull, while Field<string>
                            // turns a DBNull Title into null.
                            lstCommonIDTitle = dt.AsEnumerable().Select(row => new CommonIDTitleN<int, string>
                            {
                                id = row.Field<int>("Id"),
                                title = row.Field<string>("Title")
                            }).ToList();                        
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lstCommonIDTitle;
        }
    }   
}
