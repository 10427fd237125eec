/*
 * Builds the value/text lists that fill the master-data dropdowns for an organisation. Each method
 * picks a query name and passes @rIsObsolete as false, plus organisation and often location
 * filters. Those filters come from SecuritySession.UserProfile, except in the two location
 * loaders, which take the ids as arguments. Each query runs through clConnObj.ExecuteSQLAsync and
 * every row becomes a SelectListItem. Many methods wrap the query in LazyCache GetOrAddAsync under
 * a string key built from the filter ids, so the database is hit only when that key has no entry;
 * the rest query on every call. Some methods catch, log through Serilog and return null, while
 * others let exceptions reach the caller.
 */
using LordeFen.Core;
using LazyCache;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Caching.Distributed;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using System.Security.Claims;
using Location = LordeFen.Core.Business.FinancialManagementBE.Location;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// Employee groups for the whole organisation, cached under a key that holds only OrgId, so
        /// every location shares one list; for example, OrgId 7 gives the key
        /// "7_LoadDropDownsEmployeeGroupMaster". Any exception, including one raised while reading
        /// the session profile, is logged and turned into a null return, so callers must check for
        /// null before binding.
        /// </summary>
        public async Task<List<SelectListItem>> LoadAllEmployeeGroupMaster()
        {
            string Qur;
            // The lambda passed to GetOrAddAsync runs only when the key has no entry. The key must
            // therefore include every input that changes the query's result, or one input's list
            // would be served for another.
            IAppCache cache = new CachingService();
            try
            {
                Qur = StoreProcedures.Masters.pEmployeeGroupMasterGet;
                // This GetSqlParam overload takes no size argument, unlike most calls below. No
                // location filter is sent, which matches the OrgId-only key.
                IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropDownsEmployeeGroupMaster", () =>
                   clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                     {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    }));

                // ToList gives each caller its own list, built from the cached or freshly queried
                // sequence.
                return items.ToList();
            }
            catch (Exception ex)
            {
                // Passing the exception object keeps the stack trace in the log. The page sees
                // only a null list unless it checks for one.
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Departments are cached per OrgId and LocationId. Unlike the methods with try/catch, errors from the
        /// query or the session reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsDepartmentGroupMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pDepartmentGroupMasterGet;
            // The key holds OrgId and LocationId, matching the query's filters, so each location
            // of an organisation gets its own cached list until the entry expires.
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsDepartmentGroupMaster", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int ,4,SecuritySession.UserProfile.LocationId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Same caching as departments: keyed by OrgId and LocationId, and errors propagate.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsEmployeeJobTitleMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pEmployeeJobTitleMasterGet;
            // Worked key: OrgId 12 and LocationId 3 give
            // "12_3_LoadDropDownsEmployeeJobTitleMaster". Location 4 of the same organisation gets
            // a separate entry and its own query.
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsEmployeeJobTitleMaster", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int ,4,SecuritySession.UserProfile.LocationId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Companies follow the department pattern: cached per OrgId and LocationId, with no
        /// try/catch. A failing query or a missing session profile throws to the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsEmployeeCompanyMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pEmployeeCompanyMasterGet;
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsEmployeeCompanyMaster", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int ,4,SecuritySession.UserProfile.LocationId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Company status types are not cached, so each call runs the query. Failures are logged
        /// and yield null instead of a list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCompanyStausTypeDropDown()
        {
            try
            {
                var Qur = StoreProcedures.Masters.pCompanyStatusTypeGet;
                // Besides OrgId, the query receives two fixed integers that do not depend on the
                // user: @rOrg1Id as 1 and @rStatusTypeId as 4. Changing them changes what every
                // caller sees.
                IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
               {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rOrg1Id",SqlDbType.Int,4,1.ToString()),
                    clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,4,4.ToString())
               });
                return items.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }

        }
        /// <summary>
        /// Employee types: keyed by OrgId and LocationId, and exceptions propagate because nothing
        /// catches them.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsEmployeeTypeGroupMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pEmployeeTypeGroupMasterGet;
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsEmployeeTypeGroupMaster", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int ,4,SecuritySession.UserProfile.LocationId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Unlike the session-based loaders, the organisation, location and user ids come from the
        /// arguments. The name is run as a stored procedure rather than as text. The result is not
        /// cached, so each call queries the database.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsLocationMaster(long cUserId, int cOrgId, int cLocationId)
        {
            IAppCache cache = new CachingService();
            string storedProcedureName = "[sHrm].[pLocationMasterGet]";
            // Rows are read as Location objects and materialised before mapping. @rIsActiveHealth
            // is sent as the fixed value 1, and @rUserId is sent as a bigint to hold the long
            // argument.
            var locations = (await clConnObj.ExecuteSQLAsync<Location>(storedProcedureName, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Int, 4, 1.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, cOrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, cLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, 8, cUserId.ToString())
            })).ToList();

            // Each location becomes one item whose visible text is its Title and whose posted
            // value is its Id as a string. For example, Id 15 titled "North" gives Text "North"
            // and Value "15".
            var lstLocation = locations.Select(m => new SelectListItem
            {
                Text = m.Title,
                Value = m.Id.ToString()
            }).ToList();
            return lstLocation;
        }


        /// <summary>
        /// Cached per cOrgId, cLocationId and cUserId, so each combination of ids gets its own
        /// list until expiry.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsLocationMasterForReport(long cUserId, int cOrgId, int cLocationId)
        {
            IAppCache cache = new CachingService();

            string storedProcedureName = "[sHrm].[pLocationMasterGetForReport]";
            // The cached value is the raw Location sequence from the report procedure. The key
            // ends in "_LoadDropDownsLocationMaster": for example, cOrgId 2, cLocationId 5 and
            // cUserId 40 give "2_5_40_LoadDropDownsLocationMaster". Changing the suffix starts a
            // fresh set of entries.
            var locations = (await cache.GetOrAddAsync(cOrgId.ToString() + "_" + cLocationId.ToString() + "_" + cUserId.ToString() + "_LoadDropDownsLocationMaster", () => clConnObj.ExecuteSQLAsync<Location>(storedProcedureName, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Int, 4, 1.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, cOrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, cLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, 8, cUserId.ToString())
            }))).ToList();

            // Only the Location rows are cached, so this SelectListItem list is rebuilt on every
            // call, even on a cache hit.
            var lstLocation = locations.Select(m => new SelectListItem
            {
                Text = m.Title,
                Value = m.Id.ToString()
            }).ToList();
            return lstLocation;

        }
        /// <summary>
        /// General template groups are queried on every call, with no cache and no try/catch, and
        /// are filtered by OrgId only.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownGeneralTemplateGroup()
        {
            var Qur = StoreProcedures.Masters.pGeneralTemplateGroupGet;
            bool IsObsolete = false;
            IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                 clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            });
            // The explicit type argument makes this the same ToList call the other methods use.
            return items.ToList<SelectListItem>();

        }
        /// <summary>
        /// Cached per OrgId and LocationId, separately from LoadAllTargetGroup.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsTargetGroupMaster()
        {
            // This method and LoadAllTargetGroup run the same query. This one also sends
            // @rLocationId and lets errors propagate.
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pTargetGroupMasterGet;
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsTargetGroupMaster", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int ,4,SecuritySession.UserProfile.LocationId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Target groups for the whole organisation: the same query as
        /// LoadDropDownsTargetGroupMaster but with no location parameter. The result is cached
        /// under an OrgId-only key such as "7_LoadAllTargetGroup", and failures are logged and
        /// returned as null.
        /// </summary>
        public async Task<List<SelectListItem>> LoadAllTargetGroup()
        {
            string Qur;
            IAppCache cache = new CachingService();
            try
            {
                Qur = StoreProcedures.Masters.pTargetGroupMasterGet;
                IEnumerable<SelectListItem> items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadAllTargetGroup", () =>
                   clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                     {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                     }));

                return items.ToList();
            }
            catch (Exception ex)
            {
                // Null, not an empty list, is returned for any failure, including a session or
                // cache error.
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Process types are not cached and are filtered by OrgId only. Any failure is logged and
        /// returns null.
        /// </summary>
        public async Task<List<SelectListItem>> LoadProcessTypeMaster()
        {
            try
            {
                var Qur = StoreProcedures.Masters.pProcessTypeMasterGet;
                IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
               {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, false.ToString()),

                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
               });
                return items.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }

        }
        /// <summary>
        /// Same caching and location rule as departments: OrgId and LocationId key.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsMedicalAgencyMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pMedicalAgencyMasterGet;
            // Worked key: OrgId 12 and LocationId 3 give "12_3_LoadDropDownsMedicalAgencyMaster".
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsMedicalAgencyMaster", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int ,4,SecuritySession.UserProfile.LocationId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Businesses: cached per OrgId and LocationId, with no try/catch, so errors reach the
        /// caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsBussiness()
        {
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pBusinessMasterGet;
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsBussiness", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int ,4,SecuritySession.UserProfile.LocationId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Lookup statuses are cached per OrgId and LocationId. The key suffix is
        /// "_LoadDropDownsStatusMaster", not the method name, so keep that in mind when looking up
        /// this entry by name.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsStatus()
        {
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pLookupStatusMasterGet;
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsStatusMaster", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int ,4,SecuritySession.UserProfile.LocationId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Causes are cached per organisation only; for example, OrgId 7 gives
        /// "7_LoadDropDownsCauseMaster". No location is sent, so all locations share the list, and
        /// errors propagate.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsCauseMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = StoreProcedures.Masters.pAppleCauseMasterGet;
            IEnumerable<SelectListItem>? items = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropDownsCauseMaster", () =>
               clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit ,1, false.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,4, SecuritySession.UserProfile.OrgId.ToString())
                 }));

            return items.ToList();
        }
        /// <summary>
        /// Visit types are not cached, so a change to the master data shows up on the next call.
        /// The filter is OrgId only, and exceptions reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsVisitTypeMaster()
        {

            var Qur = StoreProcedures.Masters.pVisitTypeMasterGet;
            IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
           {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, 1,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
           });
            return items.ToList();

        }
        /// <summary>
        /// Shifts follow the same shape as visit types: uncached, filtered by OrgId, with no
        /// try/catch.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsShiftMaster()
        {

            var Qur = StoreProcedures.Masters.pShiftMasterGet;
            IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[]
           {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, 1,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
           });
            return items.ToList();

        }



    }
}
