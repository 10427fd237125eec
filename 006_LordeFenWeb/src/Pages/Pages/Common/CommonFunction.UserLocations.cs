/*
 * Builds the lookups pages need: a report id, a paged employee search, and location and
 * sub-location dropdown lists for the signed-in user. The organisation and user ids come from
 * SecuritySession.UserProfile, and most queries run stored procedures through the shared clConnObj
 * helper. The location lists use a cache key per organisation and are then filtered to the current
 * user in memory. The list methods log failures and return null, while the employee search logs
 * and rethrows.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Administration.AdministrationDA;
using LordeFen.SessionHelper;
using System.Data;
using System.Dynamic;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Web.Pages.Pages.Common;

public partial class CommonFunction
{

    /// <summary>
    /// Hands the group master to a ReportFormatGroup built over strConnectionString and returns
    /// GetReportFormat's result unchanged.
    /// </summary>
    public async Task<short> GetReportId(ReportFormatGroupMaster ReportFormatGroupMasterData)
    {
        ReportFormatGroup ReportFormatGroupObj = new(strConnectionString);
        return await ReportFormatGroupObj.GetReportFormat(ReportFormatGroupMasterData);
    }

    public async Task<PaginationResult<EmployeeSearchDetail>> BindEmployeeGeneralDetails(EmployeeSearchDetail searchDetail)
    {
        try
        {

            PaginationResult<EmployeeSearchDetail> EmpData = new PaginationResult<EmployeeSearchDetail>();
            // These map the procedure's two result sets: the first as EmployeeSearchDetail rows
            // under Object1, the second as ints under Object2.
            List<MapItem> ObjItem = new List<MapItem>
            {
                new MapItem(typeof(EmployeeSearchDetail), "ToList", "Object1"),
                new MapItem(typeof(int), "ToList", "Object2")
            };

            // Each search field is converted with ToString, so Code, FirstName, LastName,
            // MobileNumber, UIDNumber and ReferenceCode must all be non-null or this line throws
            // before any query runs. The organisation id comes from the session, not from
            // searchDetail.
            var DBResult = await clConnObj.ExecuteQueryMultipleAsync("[sHrm].[pGetEmployeeListGeneralSearchData]", CommandType.StoredProcedure, ObjItem, clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, searchDetail.PageIndex.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, searchDetail.Code.ToString()),
                clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, searchDetail.FirstName.ToString()), clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, searchDetail.LastName.ToString()),
                clConnObj.GetSqlParam("@rMobileNo", SqlDbType.VarChar, searchDetail.MobileNumber.ToString()),
                clConnObj.GetSqlParam("@rUID", SqlDbType.VarChar, searchDetail.UIDNumber.ToString()),
                clConnObj.GetSqlParam("@rReferenceCode", SqlDbType.VarChar, searchDetail.ReferenceCode.ToString()));
            // Read dynamically, so Object1 and Object2 here must match the names given in the map
            // items.
            dynamic tables = DBResult;
            var t1 = tables.Object1;
            var t2 = tables.Object2;
            var EmployeeDetails = new List<EmployeeSearchDetail>();
            foreach (var item in t1)
            {
                // Only these eight fields are copied, and every other property of the result keeps
                // its default.
                EmployeeDetails.Add(new EmployeeSearchDetail
                {
                    Code = item.Code,
                    EmployeeName = item.EmployeeName,
                    Location = item.Location,
                    ODTitle = item.ODTitle,
                    ECMTitle = item.ECMTitle,
                    Status = item.Status,
                    ReferenceCode = item.ReferenceCode,
                    MobileNumber = item.MobileNumber,

                });
            }
            EmpData.Data = EmployeeDetails;
            // Total starts at zero, so an empty count set gives 0. If several rows come back, the
            // last wins: rows 12 then 40 give 40.
            EmpData.Total = 0;
            foreach (var item in t2)
            {
                EmpData.Total = item;
            }
            return EmpData;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            // A bare throw keeps the original stack trace for the caller.
            throw;
        }
    }

    public async Task<List<SelectListItem>> GetUserLocation()
    {
        // A fresh CachingService is created on each call.
        LazyCache.IAppCache cache = new LazyCache.CachingService();
        DataSet users = new DataSet();
        List<SelectListItem> LocationObj = new List<SelectListItem>();
        try
        {

            // The key covers the whole organisation: organisation 7 gives "7_UserLocation". The
            // cached DataSet holds non-obsolete location rows for every user of that organisation,
            // not just this one.
            users = await cache.GetOrAddAsync((SecuritySession.UserProfile.OrgId.ToString() + "_UserLocation"), () => clConnObj.getDataSetAsync("[sCommon].[pGetUserLocation]", CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, 0.ToString())));

            // UserId must be a bigint column and Value an int column, or Field throws, which the
            // catch turns into a null result.
            LocationObj = users.Tables[0].AsEnumerable().Where(e => e.Field<Int64>("UserId") == SecuritySession.UserProfile.UserId)
                 .Select(m => new SelectListItem
                 {
                     Text = m.Field<string>("Text"),
                     Value = m.Field<Int32>("Value").ToString(),
                 }).ToList();

            return LocationObj;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);

            // Callers get null, not an empty list, when anything above fails.
            return null;
        }
    }

    public async Task<List<SelectListItem>> GetUserSubLocation()
    {
        LazyCache.IAppCache cache = new LazyCache.CachingService();
        DataSet users = new DataSet();
        List<SelectListItem> SubLocationObj = new List<SelectListItem>();
        try
        {
            // Not cached: the procedure gets both organisation and user ids, so its rows need no
            // filtering here.
            IEnumerable<SelectListItem> DBResult = await clConnObj.ExecuteSQLAsync<SelectListItem>("[sCommon].[pLoadUserSubLocationLists]", CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            SubLocationObj = DBResult.ToList();

            return SubLocationObj;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);

            return null;
        }
    }

    public List<SelectListItem> GetUserLocations()
    {
        LazyCache.IAppCache cache = new LazyCache.CachingService();
        DataSet users = new DataSet();
        List<SelectListItem> LocationObj = new List<SelectListItem>();
        try
        {

            // Same key and procedure as GetUserLocation, but the factory blocks on .Result, so a
            // query failure arrives wrapped in an AggregateException, which the catch below logs.
            users = cache.GetOrAdd((SecuritySession.UserProfile.OrgId.ToString() + "_UserLocation"), () => clConnObj.getDataSetAsync("[sCommon].[pGetUserLocation]", CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, 0.ToString())).Result);

            LocationObj = users.Tables[0].AsEnumerable().Where(e => e.Field<Int64>("UserId") == SecuritySession.UserProfile.UserId)
                 .Select(m => new SelectListItem
                 {
                     Text = m.Field<string>("Text"),
                     Value = m.Field<Int32>("Value").ToString(),
                 }).ToList();

            // Holds only the rows whose UserId equals the session user's id, possibly none.
            return LocationObj;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);

            return null;
        }
    }
}
