/*
 * Builds setup-master and department lookup lists from SQL Server and caches the query results in
 * memory with LazyCache. Setup-master queries fetch every row for an organisation and flag
 * combination, passing 0 for main type and store location so those SQL filters match everything.
 * Department queries fetch by organisation alone. Each call then narrows the cached result in
 * memory. Failures are logged through Serilog, and the caller receives an empty DataSet or list
 * instead of an exception.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using static LordeFen.Core.Common.Common;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Application.MasterBE;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Application.UtilityBE;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Web.PageController
{
    //This class will Get the Master list From the database
    public class CommonMasterDDL
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Per-instance cache used by the two DataSet methods; GetSetupMasterList creates its own
        /// CachingService instead.
        /// </summary>
        private readonly IAppCache cache = new CachingService();
        public CommonMasterDDL(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn, so one query call below constructs one for every
        /// parameter plus one for the command.
        /// </summary>
        public Core.Common.clConn clOnnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns a DataSet whose single table holds rows with the requested MainTypeId and either
        /// the requested StoreLocationId or location 0; otherwise, or on any failure, the DataSet
        /// has no tables.
        /// </summary>
        public async Task<DataSet> GetSetupMaster(SetupMaster setupObj)
        {
            DataSet ds = new DataSet();
            DataSet dsResult = new DataSet();
            string strSetupWhereClause;
            try
            {
                strSetupWhereClause = "IsObsolete = @rIsObsolete AND IsClosed = @rIsClosed AND " +
                "(MainTypeId = @rMainTypeId OR @rMainTypeId = 0) AND OrgId = @rOrgId " +
                "AND ( StoreLocationId = @rStoreLocationId OR  @rStoreLocationId =  0) " +
                "order by RoundNumber desc";

                string strSQL = "select Id,Title, Convert(int,MainTypeId) as MainTypeId,StoreLocationId " +
               "from sExamination.vExtSetupMaster WITH (NOLOCK) where " + strSetupWhereClause;

                // The key holds the OrgId argument, and the flags only when one is set, so one cached
                // set serves every MainTypeId and StoreLocationId for those values.
                ds = await cache.GetOrAddAsync(setupObj.OrgId.ToString() + (setupObj.IsObsolete || setupObj.IsClosed ? "_" + setupObj.IsObsolete + "_" + setupObj.IsClosed : "") + "_CashedSetupMasterDs", async () =>
                {
                    // Passing zero for @rMainTypeId and @rStoreLocationId makes both OR tests in
                    // the WHERE clause pass. For OrgId 5 with IsObsolete true and IsClosed false,
                    // the key is 5_True_False_CashedSetupMasterDs; with both flags false it is
                    // 5_CashedSetupMasterDs.
                    return await clOnnObj.getDataSetAsync(strSQL, CommandType.Text,
                        clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupObj.IsObsolete.ToString()),
                        clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, setupObj.IsClosed.ToString()),
                        clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 0.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObj.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0.ToString()));
                });
                // Filtering happens only when CheckDsIsNull returns true. With MainTypeId 4 and
                // StoreLocationId 7, rows (4,7) and (4,0) are kept and (4,3) is dropped. If no row
                // is kept, CopyToDataTable throws and the catch leaves dsResult empty.
                if (CheckDsIsNull(ds))
                {
                    DataTable dt = ds.Tables[0].AsEnumerable().Where(
                    r => r.Field<int>("MainTypeId") == setupObj.MainTypeId && (r.Field<int>("StoreLocationId") == setupObj.StoreLocationId || r.Field<int>("StoreLocationId") == 0)).CopyToDataTable();

                    dsResult.Tables.Add(dt);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dsResult;
        }

        //get department list
        public async Task<DataSet> GetDepartmentMasterDs(bool Isobsolete, int OrgId)
        {
            DataSet ds = new DataSet();
            DataSet dsResult = new DataSet();
            try
            {
              

                string strSQL = "select Id,Title,IsObsolete from sCommon.tOrganizationDepartmentMaster WITH (NOLOCK) where OrgId = @rOrgId ";
                ds = await cache.GetOrAddAsync(OrgId.ToString() + "_CashedDepartmentMasterDs", async () =>
                {

                    return await clOnnObj.getDataSetAsync(strSQL, CommandType.Text,
                     clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                });
                if (CheckDsIsNull(ds))
                {
                    DataTable dt = ds.Tables[0].AsEnumerable().Where(
                    r => r.Field<bool>("IsObsolete") == Isobsolete).CopyToDataTable();

                    dsResult.Tables.Add(dt);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dsResult;
        }
        /// <summary>
        /// Same data and filter as GetSetupMaster, returned as drop-down items with Title as text
        /// and Id as value. Unlike the DataSet version, no match yields an empty list without an
        /// exception. The key suffix differs, so the two cached shapes never share an entry.
        /// </summary>
        public async Task<List<SelectListItem>> GetSetupMasterList(SetupMaster setupObj)
        {
            var Result = new List<SelectListItem>();
            var query = new List<MasterEntity>();
            string strSetupWhereClause;
            try
            {
                IAppCache cache = new CachingService();
                strSetupWhereClause = "IsObsolete = @rIsObsolete AND IsClosed = @rIsClosed AND " +
                "(MainTypeId = @rMainTypeId OR @rMainTypeId = 0) AND OrgId = @rOrgId " +
                "AND ( StoreLocationId = @rStoreLocationId OR  @rStoreLocationId =  0)  order by RoundNumber desc";

                string strSQL = "select Id ,Title,MainTypeId,StoreLocationId  " +
               "from sExamination.vExtSetupMaster WITH (NOLOCK) where " + strSetupWhereClause;

                // Keyed like GetSetupMaster; the cached list spans every main type and location
                // and is narrowed below on each call.
                query = await cache.GetOrAddAsync(setupObj.OrgId.ToString() + (setupObj.IsObsolete || setupObj.IsClosed ? "_" + setupObj.IsObsolete + "_" + setupObj.IsClosed : "") + "_CashedSetupMasterList", async () =>
                {
                    return (await clOnnObj.ExecuteSQLAsync<MasterEntity>(strSQL, CommandType.Text,
                         clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupObj.IsObsolete.ToString()),
                         clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, setupObj.IsClosed.ToString()),
                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObj.OrgId.ToString()),
                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0.ToString()),
                         clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 0.ToString()))).ToList();
                });
               
                query = query.Where(o => o.MainTypeId == setupObj.MainTypeId && (o.StoreLocationId == setupObj.StoreLocationId || o.StoreLocationId == 0)).ToList();
                Result = query.Select(m => new SelectListItem
                {
                    Text = m.Title,
                    Value = m.Id.ToString()
                }).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
       


       
    }
}
