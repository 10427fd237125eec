/*
 * Builds the lookup lists behind drop-downs for the signed-in user's organisation. Each one runs
 * stored query text through clConnObj, with parameters taken from SecuritySession.UserProfile or
 * from the caller. The simpler loaders return the rows as SelectListItem lists. The later ones
 * read a DataSet, keep the rows that match the user's location or store location, and map the Id
 * and Title columns into CommonIDTitle pairs. Most methods go through a LazyCache CachingService
 * keyed by org id plus the method name, so the query runs only when that key has no entry. The
 * first four loaders and LoadRoundDropDownLists query on every call, and methods with no try block
 * let database exceptions reach the caller.
 */
using LazyCache;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        public async Task<List<SelectListItem>> LoadCustomLogCauseMaster()
        {
            var query = mr.aqog.s;
            var getDropdownLists = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                             clConnObj.GetSqlParam("@rIsCustomLog", SqlDbType.Bit, 1, true.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString()),
            });
            return getDropdownLists.ToList();
        }
        /// <summary>
        /// Same shape as LoadCustomLogCauseMaster but without the custom-log flag, so only the
        /// obsolete flag and the org id reach the query. It is not cached.
        /// </summary>
        public async Task<List<SelectListItem>> LoadWellnessVisitPurposeMaster()
        {
            var query = mr.aqos.s;
            var getDropdownLists = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString()),
            });
            return getDropdownLists.ToList();
        }
        /// <summary>
        /// Only the obsolete flag is sent and no org id is passed, so nothing at this level scopes
        /// the list to the user's organisation. It is not cached.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCauseTypeMaster()
        {
            var query = mr.aqoi.s;
            var getDropdownLists = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString())
            });
            return getDropdownLists.ToList();
        }
        /// <summary>
        /// Scopes the query by the session location, the org id and a vendor category id. That id
        /// comes from IdHelper.GetIntIdForOrg, called with the org id and 1. Two of the parameters
        /// use the GetSqlParam overload that takes no size.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsVendorMaster()
        {
            var query = mr.aqoq.s;
            var getDropdownLists = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                             clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString()),
                             clConnObj.GetSqlParam("@rVenderCategoryId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId,1).ToString()),
            });
            return getDropdownLists.ToList();
        }
        /// <summary>
        /// GetOrAddAsync runs the factory only when the key for this org is missing. Later calls
        /// for the same org get the stored result until the entry is removed or expires. ToList
        /// hands each caller a new list over the cached items. Adding or removing entries does not
        /// touch the cache, but changing a SelectListItem's fields would be seen by later callers.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsNationalityMaster()
        {
            IAppCache cache = new CachingService();
            var query = mr.aqom.s;
            var getDropdownLists = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsNationalityMaster", () =>
            {
                return clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString())

                });
            });                       
            return getDropdownLists.ToList();
        }
        /// <summary>
        /// Follows the same cache-per-org pattern as LoadDropDownsNationalityMaster, with its own
        /// key and query.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsDiseaseSystemMaster()
        {
            IAppCache cache = new CachingService();
            var query = mr.aqoj.s;
            var getDropdownLists = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsDiseaseSystemMaster", () =>
            {
                return clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString())

                });
            });
            return getDropdownLists.ToList();
        }
        /// <summary>
        /// Its cache key string matches the one LoadMobDropDownsDepartmentMaster builds. Both send
        /// the same query and parameters, so for a given org either method can fill the entry the
        /// other reads.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsDepartmentMaster()
        {
            IAppCache cache = new CachingService();
            var query = mr.aqof.s;
            var getDropdownLists = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsDepartmentMaster", () =>
            {
                return clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString())

                });
            });
            return getDropdownLists.ToList();
        }
        public async Task<List<SelectListItem>?> LoadDepartmentStatusTypeDropDown()
        {
            IAppCache cache = new CachingService();
            try
            {
                var query = mr.aunr.s;
                var getDropdownLists = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDepartmentStatusTypeDropDown", () =>
                {
                    return clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString()),
                             clConnObj.GetSqlParam("@rOrg1Id", SqlDbType.Int, 4, 1.ToString()),
                             clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4, 4.ToString())

                });
                });
                return getDropdownLists.ToList();
            }
            catch (Exception ex)
            {
                // Log the exception
                Serilog.Log.Error(ex, ex.Message);
                // Return null in case of an exception
                return null;
            }
        }

        /// <summary>
        /// Takes the org id from the argument instead of the session. The key it builds is
        /// identical to the one LoadDropDownsDepartmentMaster uses for that org.
        /// </summary>
        public async Task<List<SelectListItem>> LoadMobDropDownsDepartmentMaster(int OrgId)
        {
            IAppCache cache = new CachingService();
            var query = mr.aqof.s;
            var getDropdownLists = await cache.GetOrAddAsync(OrgId + "_" + "LoadDropDownsDepartmentMaster", () =>
            {
                return clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, OrgId.ToString())

                });
            });
            return getDropdownLists.ToList();
        }
        /// <summary>
        /// Both the org id and the location id come from the arguments, and both are passed to the
        /// query along with the obsolete flag.
        /// </summary>
        public async Task<List<SelectListItem>> LoadMobDropDownsEmployeeCompanyMaster(int OrgId, int LocationId)
        {
            IAppCache cache = new CachingService();
            var query = mr.aqmj.s;
            // The key holds OrgId and LocationId, so each location has its own entry.
            var getDropdownLists = await cache.GetOrAddAsync(OrgId + "_" + LocationId + "_" + "LoadDropDownsEmployeeCompanyMaster", () =>
            {
                return clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, OrgId.ToString()),
                             clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, LocationId.ToString())

                });
            });
            return getDropdownLists.ToList();
        }
        /// <summary>
        /// Returns Id/Title pairs in one of two ways, depending on StoreLocationId. The exception
        /// path returns null rather than an empty list.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadOthertypeDropDownList(int StoreLocationId)
        {
            List<CommonIDTitle<int, string>> _listOfCurrencyLookup = new List<CommonIDTitle<int, string>>();
            IAppCache cache = new CachingService();
            try
            {
                // A positive store location sends that id to the query. Zero or a negative value
                // takes the else branch, which filters the org-wide result by the session
                // LocationId instead.
                if (StoreLocationId > 0)
                {
                    // Removing the key first means GetOrAddAsync always runs the factory here. The
                    // result for the given StoreLocationId then replaces whatever a call with a
                    // different store location left under the same key.
                    cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListNgStore");
                    var query = mr.aujo.s;
                    var data = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListNgStore", async () =>
                    {
                        var dsResult = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString()),
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString())

                });
                        return dsResult;
                    });

                    // Rows are read only when CheckDsIsNull returns true, and only the first table
                    // is used. Otherwise the method returns the empty list.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(data))
                    {
                        var dt = data!.Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                var a = new CommonIDTitle<int, string>();
                                // The Id goes through ToString before Convert.ToInt32. A DBNull
                                // value becomes an empty string, which throws FormatException, and
                                // the catch block turns that into a null result.
                                a.Id = Convert.ToInt32(dt.Rows[i]["Id"].ToString());
                                a.Title = dt.Rows[i]["Title"].ToString()!;
                                _listOfCurrencyLookup.Add(a);
                            }
                        }
                    }

                }
                else
                {
                    // Here the whole org's result set is cached once and filtered per call. Users
                    // at different locations in the same org share one cached DataSet.
                    var query = mr.avdj.s;
                    // Uses its own cache key, separate from the StoreLocationId branch, and runs
                    // this query only when the key is empty.
                    var data = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListNg", async () =>
                    {
                        var dsResult = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString())

                });
                        return dsResult;
                    });

                    if (LordeFen.Core.Common.Common.CheckDsIsNull(data))
                    {
                        // Keeps the rows whose LocationId equals the user's. For example, with a
                        // session LocationId of 3, only rows with LocationId 3 survive. Field<int>
                        // throws if that column holds DBNull, and the catch then returns null.
                        var rows = data!.Tables[0].AsEnumerable().Where(r => r.Field<int>("LocationId") == int.Parse(SecuritySession.UserProfile.LocationId.ToString()));
                        // CopyToDataTable throws on an empty sequence, so Any() is checked first.
                        // When nothing matches, Clone gives an empty table with the same columns,
                        // the loop is skipped and the method returns an empty list.
                        var dt = rows.Any() ? rows.CopyToDataTable() : data.Tables[0].Clone();
                        if (dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                var a = new CommonIDTitle<int, string>();
                                a.Id = Convert.ToInt32(dt.Rows[i]["Id"].ToString());
                                a.Title = dt.Rows[i]["Title"].ToString()!;
                                _listOfCurrencyLookup.Add(a);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
            return _listOfCurrencyLookup;
        }
        public async Task<DataSet?> LoadOthertypeDropDownListOnOtherId()
        {
                DataSet? dsFiltered = new DataSet();
            List<CommonIDTitle<int, string>> _listOfCurrencyLookup = new List<CommonIDTitle<int, string>>();
            IAppCache cache = new CachingService();
            try
            {
                var query = mr.avdk.s;
                var data = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListOnOtherIdNg", async () =>
                {
                    var dsResult = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                             clConnObj.GetSqlParam("@rIsOtherId", SqlDbType.Bit, true.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, (SecuritySession.UserProfile.OrgId).ToString())

                });
                    return dsResult;
                });
                if (LordeFen.Core.Common.Common.CheckDsIsNull(data))
                {
                    var dt = data!.Tables[0];
                    // Filters the rows by the session LocationId without first checking Any().
                    var filteredRows = dt.AsEnumerable()
                        .Where(r => r.Field<int>("LocationId") == int.Parse(SecuritySession.UserProfile.LocationId.ToString()));
                    // If no row matches the user's location, CopyToDataTable throws. The catch
                    // then logs the error and the method returns null instead of an empty table.
                    var dt1 = filteredRows.CopyToDataTable();
                    dsFiltered.Tables.Add(dt1);
                }
                // When CheckDsIsNull returns false, the result is the DataSet created at the
                // start, which holds no tables. Callers should check the table count before
                // reading Tables[0].
                return dsFiltered;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Caches the org's round rows once under a per-org key. Each call then keeps only the rows
        /// for the session StoreLocationId and maps Id and Title into CommonIDTitle pairs.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> RoundDropDownList()
        {
            IAppCache cache = new CachingService();
            List<CommonIDTitle<int, string>> _listOfCurrencyLookup = new List<CommonIDTitle<int, string>>();
            try
            {
                var query = mr.aqsj.s;
                var data = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "RoundDropDownListNg", async () =>
                {
                    var dsResult = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,(SecuritySession.UserProfile.OrgId).ToString())
                });
                    return dsResult;
                });
                if (LordeFen.Core.Common.Common.CheckDsIsNull(data))
                {
                    // For example, with a session StoreLocationId of 7, only rows whose
                    // StoreLocationId is 7 are kept. Unlike LoadRoundDropDownLists, rows with
                    // StoreLocationId 0 are not added.
                    var rows = data.Tables[0].AsEnumerable().Where(r => r.Field<int>("StoreLocationId") == int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()));
                    // Clone keeps the column layout when nothing matches, which avoids the
                    // exception CopyToDataTable throws on an empty sequence. The method then
                    // returns an empty list.
                    var dt = rows.Any() ? rows.CopyToDataTable() : data.Tables[0].Clone();
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            var a = new CommonIDTitle<int, string>();
                            a.Id = Convert.ToInt32(dt.Rows[i]["Id"].ToString());
                            a.Title = dt.Rows[i]["Title"].ToString()!;
                            _listOfCurrencyLookup.Add(a);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
            return _listOfCurrencyLookup;
        }
        /// <summary>
        /// Not cached. Each call runs the inline query for the org's open, non-obsolete rows, then
        /// filters them in memory by main type and store location. Unlike the other CommonIDTitle
        /// loaders, a failure is logged and rethrown instead of returned as null.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadRoundDropDownLists(int MainTypeId, int StoreLocationId)
        {
            IAppCache cache = new CachingService();
            List<CommonIDTitle<int, string>> _listOfCurrencyLookup = new List<CommonIDTitle<int, string>>();
            try
            {
                // A MainTypeId of zero or less skips the query entirely and returns an empty list.
                if (MainTypeId > 0)
                {
                    // Falls back to the session StoreLocationId when the caller passes zero or a
                    // negative value.
                    if (StoreLocationId <= 0)
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // Rows come back in descending RoundNumber order. The LINQ filter and
                    // CopyToDataTable keep that order, so the highest round number is listed
                    // first.
                    string whereClause = "IsObsolete = @rIsObsolete AND IsClosed = @rIsClosed AND OrgId = @rOrgId order by RoundNumber desc";
                    var rawSQLQuery = "select Id,Title,StoreLocationId,MainTypeId from sExamination.vExtSetupMaster  WITH (NOLOCK) where " + whereClause;
                    var data = await clConnObj.getDataSetAsync(rawSQLQuery, CommandType.Text, new SqlParameter[] {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                             clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, false.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (SecuritySession.UserProfile.OrgId).ToString())

                });
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(data))
                    {
                        // MainTypeId is read as a byte, so Convert.ToByte throws OverflowException
                        // for values above 255, which is then logged and rethrown. With MainTypeId
                        // 2 and StoreLocationId 5, rows with main type 2 and a store location of
                        // either 5 or 0 are kept.
                        var rows = data!.Tables[0].AsEnumerable().Where(r => r.Field<byte>("MainTypeId") ==
                        Convert.ToByte(MainTypeId) &&
                        (r.Field<int>("StoreLocationId") == int.Parse(StoreLocationId.ToString()) || r.Field<int>("StoreLocationId") == 0)
                        );
                        var dt = rows.Any() ? rows.CopyToDataTable() : data.Tables[0].Clone();
                        if (dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                var a = new CommonIDTitle<int, string>();
                                a.Id = Convert.ToInt32(dt.Rows[i]["Id"].ToString());
                                a.Title = dt.Rows[i]["Title"].ToString()!;
                                _listOfCurrencyLookup.Add(a);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Rethrowing keeps the original stack trace, so callers see the database or
                // conversion error itself instead of a null list.
                throw;
            }
            return _listOfCurrencyLookup;
        }

        /// <summary>
        /// Returns the raw DataSet for a main type and obsolete flag. The result is cached per org,
        /// main type and flag, so each combination gets its own entry.
        /// </summary>
        public async Task<DataSet?> LoadSetupGroupDropDownLists(int mainTypeId, int isObsolete)
        {
            IAppCache cache = new CachingService();
            DataSet? dropdownLists = new DataSet();
            try
            {
                var query = mr.ajqh.s;


                        // For example, org 12, main type 3 and isObsolete 0 produce the key
                        // 12_3_0_LoadSetupGroupDropDownLists. A later call with isObsolete 1
                        // misses this entry and runs the query again.
                        dropdownLists = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId}_{mainTypeId}_{isObsolete}_LoadSetupGroupDropDownLists", async () =>
                        {
                            var sqlDbParameters = new SqlParameter[] {
                        clConnObj.GetSqlParam("@orgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@isObsolete", SqlDbType.Int, isObsolete),
                        clConnObj.GetSqlParam("@mainTypeId", SqlDbType.Int, mainTypeId)
            };
                            var dsResult = await clConnObj.getDataSetAsync(query, CommandType.Text, sqlDbParameters);
                            return dsResult;
                        });
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. If the failure came from the cache
                // call, dropdownLists still holds the empty DataSet created at the start, and that
                // is what gets returned.
                Serilog.Log.Error(ex, ex.Message);
            }
            return dropdownLists;
        }
    }
}
