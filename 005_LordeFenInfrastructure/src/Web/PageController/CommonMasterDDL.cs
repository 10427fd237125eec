/*
 * Loads setup-master and department-master rows for dropdowns. Each method caches the whole
 * per-organisation query result with LazyCache, then filters it in memory on every call. So one
 * cached result serves many type, location or obsolete filters. Every method catches its
 * exceptions, logs them through Serilog, and returns an empty DataSet or list instead.
 * GetSetupMasterList uses a local CachingService rather than the cache field.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Web.PageController;

public class CommonMasterDDL
{
    private readonly IOptions<ConnectionStrings> strConnectionString;
    private readonly IAppCache cache = new CachingService();

    public CommonMasterDDL(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    #region "Public Methods"

    /// <summary>
    /// Every access builds a new clConn, so each use inside a query lambda works on its own
    /// instance.
    /// </summary>
    public clConn clOnnObj => new clConn(strConnectionString);

    public async Task<DataSet> GetSetupMaster(SetupMaster setupObj)
    {
        var dsResult = new DataSet();
        try
        {
            /* BELOW QUERY SHOUD NOT BE CHANGE; IT WILL ALSO EFFECT ON DEPENDENT QUERIES*/
            var lQuery =
                @"IsObsolete = @rIsObsolete AND IsClosed = @rIsClosed AND (MainTypeId = @rMainTypeId OR @rMainTypeId = 0) AND OrgId = @rOrgId AND ( StoreLocationId = @rStoreLocationId OR  @rStoreLocationId =  0) order by RoundNumber desc";

            // MainTypeId is converted to int in SQL so that Field<int> in the filter below can
            // read it.
            var lStrQuery =
                @"select Id,Title, Convert(int,MainTypeId) as MainTypeId,StoreLocationId from sExamination.vExtSetupMaster WITH (NOLOCK) where " +
                lQuery;

            // MainTypeId and StoreLocationId are passed as 0, which the WHERE clause treats as
            // "any", so one cached set per org and flag pair serves every type and location
            // filter; the key uses the OrgId argument, and the flags only when one is set, so the
            // usual set keeps the key that the setup screens remove on a change.
            var ds = await cache.GetOrAddAsync(
                setupObj.OrgId + (setupObj.IsObsolete || setupObj.IsClosed ? "_" + setupObj.IsObsolete + "_" + setupObj.IsClosed : "") + "_CashedSetupMasterDs",
                async () => await clOnnObj.getDataSetAsync(
                    lStrQuery,
                    CommandType.Text,
                    clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupObj.IsObsolete.ToString()),
                    clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, setupObj.IsClosed.ToString()),
                    clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 0.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObj.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0.ToString())));

            // Filtering runs only when Common.CheckDsIsNull returns true; otherwise the empty
            // dsResult goes back to the caller.
            if (Common.CheckDsIsNull(ds))
            {
                // Rows must match MainTypeId exactly and have the requested StoreLocationId or 0.
                // A request for location 5 keeps rows with 5 and 0 and drops rows with 3. If
                // nothing matches, CopyToDataTable throws, and the catch leaves dsResult empty.
                var dt = ds.Tables[0].AsEnumerable()
                    .Where(r => r.Field<int>("MainTypeId") == setupObj.MainTypeId &&
                                (r.Field<int>("StoreLocationId") == setupObj.StoreLocationId ||
                                 r.Field<int>("StoreLocationId") == 0))
                    .CopyToDataTable();
                dsResult.Tables.Add(dt);
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }

        return dsResult;
    }

    public async Task<DataSet> GetDepartmentMasterDs(bool Isobsolete, int OrgId)
    {
        var dsResult = new DataSet();

        try
        {
            /* BELOW QUERY SHOUD NOT BE CHANGE; IT WILL ALSO EFFECT ON DEPENDENT QUERIES*/
            var lStrQuery = @"select Id,Title,IsObsolete from sCommon.tOrganizationDepartmentMaster WITH (NOLOCK) where OrgId = @rOrgId ";

            // The cache holds every department of the organisation, obsolete or not, under a key
            // such as "7_CashedDepartmentMasterDs". The obsolete filter is applied afterwards.
            var ds = await cache.GetOrAddAsync(OrgId + "_CashedDepartmentMasterDs",
                async () => await clOnnObj.getDataSetAsync(lStrQuery, CommandType.Text,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())));

            if (Common.CheckDsIsNull(ds))
            {
                // Field<bool> requires IsObsolete to be a non-null bit. If nothing matches,
                // CopyToDataTable throws and an empty DataSet is returned.
                var dt = ds.Tables[0].AsEnumerable().Where(r => r.Field<bool>("IsObsolete") == Isobsolete)
                    .CopyToDataTable();
                dsResult.Tables.Add(dt);
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }

        return dsResult;
    }

    public async Task<List<SelectListItem>> GetSetupMasterList(SetupMaster setupObj)
    {
        var Result = new List<SelectListItem>();

        var DList = new List<MasterEntity>();
        try
        {
            // This local cache hides the class field, so this method does not use the instance's
            // cache.
            var cache = new CachingService();

            /* BELOW QUERY SHOUD NOT BE CHANGE; IT WILL ALSO EFFECT ON DEPENDENT QUERIES*/
            var lQuery =
                @"IsObsolete = @rIsObsolete AND IsClosed = @rIsClosed AND (MainTypeId = @rMainTypeId OR @rMainTypeId = 0) AND OrgId = @rOrgId AND ( StoreLocationId = @rStoreLocationId OR  @rStoreLocationId =  0)  order by RoundNumber desc";

            var lStrQuery =
                @"select Id ,Title,MainTypeId,StoreLocationId  from sExamination.vExtSetupMaster WITH (NOLOCK) where " +
                lQuery;

            // The key differs from GetSetupMaster's key by its suffix. OrgId 7 with both flags
            // false gives "7_CashedSetupMasterList"; IsObsolete true gives
            // "7_True_False_CashedSetupMasterList".
            DList = await cache.GetOrAddAsync(setupObj.OrgId + (setupObj.IsObsolete || setupObj.IsClosed ? "_" + setupObj.IsObsolete + "_" + setupObj.IsClosed : "") + "_CashedSetupMasterList",
                async () => (await clOnnObj.ExecuteSQLAsync<MasterEntity>(
                    lStrQuery,
                    CommandType.Text,
                    clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupObj.IsObsolete.ToString()),
                    clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, setupObj.IsClosed.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObj.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0.ToString()),
                    clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 0.ToString()))).ToList());

            // This is the same type and location filter as GetSetupMaster. An empty match gives an
            // empty list instead of an exception.
            DList = DList.Where(o => o.MainTypeId == setupObj.MainTypeId &&
                                     (o.StoreLocationId == setupObj.StoreLocationId || o.StoreLocationId == 0))
                .ToList();

            // Each item shows Title and carries Id as its value.
            Result = DList.Select(m => new SelectListItem { Text = m.Title, Value = m.Id.ToString() }).ToList();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }

        return Result;
    }

    #endregion
}
