/*
 * Loads lookup lists from the database for drop-downs and validation screens, mostly scoped to the
 * signed-in user's organisation, which is read from SecuritySession. Each method builds
 * SqlParameter arrays through clConnObj and runs either a stored procedure or SQL text held in a
 * static string, then maps the rows to CommonIDTitle or SelectListItem objects or returns a raw
 * DataSet. Only the sub-location list is cached per org and user. Most methods log failures
 * through Serilog and rethrow, GetScreenValidationList logs and returns null, and the rest let
 * exceptions propagate.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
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
        public async Task<List<CommonIDTitle<int, string>>> LoadAllSubLocationDropDownLists()
        {
            IAppCache cache = new CachingService();
            List<CommonIDTitle<int, string>> lst = new List<CommonIDTitle<int, string>>();
            // The key joins org and user ids, so each pair gets its own entry; for example, org 3
            // and user 17 give "3_17_LoadLocationDropDownListsNg".
            string cacheKey = $"{SecuritySession.UserProfile.OrgId}_{SecuritySession.UserProfile.UserId}_LoadLocationDropDownListsNg";

            try
            {
                // These parameters are built on every call, but they are only used when the cache
                // has no entry for the key.
                SqlParameter[] parameters = {
                   clConnObj.GetSqlParam("@rIsObsolete" , SqlDbType.Bit , false.ToString()),
                   clConnObj.GetSqlParam("@rUserId" , SqlDbType.Int , SecuritySession.UserProfile.UserId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId" , SqlDbType.SmallInt , SecuritySession.UserProfile.OrgId.ToString())
               };
                // GetOrAddAsync runs the stored procedure only when the key is missing. Later
                // calls with the same key get the stored list and do not see database changes
                // until that entry is gone.
                lst = (await cache.GetOrAddAsync(cacheKey, () => clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>("sCommon.pLoadAllSubLocationDropDownLists", System.Data.CommandType.StoredProcedure, parameters))).ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so callers still see the original error
                // and never get a partial list.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lst;
        }

        public async Task<List<CommonIDTitle<int, string>>> LoadAllSubLocationLists(int OrgId)
        {
            List<CommonIDTitle<int, string>> lst = new List<CommonIDTitle<int, string>> { };
            try
            {
                string sqlStr;
                // Rows are filtered by the OrgId argument rather than the session, and the results
                // are not cached. The Id and Title columns map onto CommonIDTitle.
                sqlStr = $"SELECT Id, Title FROM sIp.tStoreLocationMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

                SqlParameter[] parameters = {
                   clConnObj.GetSqlParam("@rIsObsolete" , SqlDbType.Bit , false.ToString()),
                   clConnObj.GetSqlParam("@rOrgId" , SqlDbType.SmallInt , OrgId.ToString())
               };

                var qryRes = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sqlStr, System.Data.CommandType.Text, parameters);
                lst = qryRes.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lst;
        }

        public async Task<List<CommonIDTitle<string, string>>> LoadSwitchOrganizationDropDown()
        {
            List<CommonIDTitle<string, string>> lst = new List<CommonIDTitle<string, string>> { };
            try
            {
                string sqlStr;
                sqlStr = $"[sSecurity].[pSwitchOrganizationGet]";
                var qryRes = await clConnObj.ExecuteSQLAsync<CommonIDTitle<string, string>>(sqlStr, System.Data.CommandType.StoredProcedure);
                // The cast needs the runtime result to be a List. If it is not, the
                // InvalidCastException is logged and rethrown like any query error.
                lst = (List<CommonIDTitle<string, string>>)qryRes;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return lst;
        }

        public async Task<DataSet> OPDListAllDropdowns()
        {
            // Nothing catches errors here, so SQL failures reach the caller unlogged. The vendor
            // category id is derived from the session org through IdHelper, and the status filter
            // is fixed to PEACommitted.
            var res = await clConnObj.getDataSetAsync($"[sExamination].[pOPDListAllDropdowns]",
                   System.Data.CommandType.StoredProcedure,
                   new SqlParameter[] {
                                        clConnObj.GetSqlParam("@rIsObsolete" , SqlDbType.Bit ,1, false.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId" , SqlDbType.Int,4 , SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rLocationId" , SqlDbType.Int,4 , SecuritySession.UserProfile.LocationId.ToString()),
                                        clConnObj.GetSqlParam("@rVenderCategoryId" , SqlDbType.Int,4 , IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)Core.BusinessEntity.clStatic.eCategory.Vendor).ToString()),
                                        clConnObj.GetSqlParam("@rStatusTypeId" , SqlDbType.Int,4 , ((int)Core.BusinessEntity.clStatic.ePortalStatus.PEACommitted).ToString()),
                    });
            return res;
        }

        public async Task<List<CommonIDTitle<int, string>>> LoadLocationMaster()
        {
            bool IsObsolete = false;
            int OrgId = SecuritySession.UserProfile.OrgId;

            string sqlstr = clStore.LoadLocationMaster;
            SqlParameter[] _SqlParams = new SqlParameter[]
            {
                clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId)
            };

            var res = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sqlstr, System.Data.CommandType.Text, _SqlParams);
            return res.ToList();
        }

        public async Task<DataSet> GetScreenValidationList(int ScreenId, int OrgId)
        {
            // The DataSet stays null if the call throws, so callers must handle a null result.
            DataSet ds = null;
            string sqlstr = "sSecurity.pGetScreenValidationList";
            try
            {
                ds = await clConnObj.getDataSetAsync(sqlstr, System.Data.CommandType.StoredProcedure,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@ScreenId",SqlDbType.Int,ScreenId),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId),
                    });
            }
            catch (Exception ex)
            {
                // Unlike the other methods, the error is not rethrown. Execution falls through and
                // returns null.
                Serilog.Log.Error(ex, ex.Message);
            }

            return ds;
        }

        public async Task<List<SelectListItem>> LoadTripTypeDropDown(int cOrgId, int cLocationId)
        {
            bool IsObsolete = false;
            string qryStr = clTripTypeMaster.LoadTriptypeMaster;
            // Rows are materialised as SelectListItem, so the query text must yield columns
            // matching its properties. The cLocationId argument is bound to @rSubLocationId.
            var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(qryStr, System.Data.CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Int, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId.ToString()),
                    clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.Int, cLocationId.ToString()),
                });
            return res.ToList();

        }

        public async Task<List<SelectListItem>> LoadBPStageClassificationDropDown()
        {
            string qry = clBodyPartsStageClassification.LoadBPStageClassificationDropDown;
            // The org comes from the session, not from an argument, so the result follows
            // whichever organisation the user currently has.
            var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, System.Data.CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId) });
            return res.ToList();
        }
    }
}
