/*
 * Serves a Razor page that lists other stock locations for the signed-in user's organization and
 * store. It also holds the data-access class that reads, creates and deletes those locations and
 * their stock-item detail rows, mostly through stored procedures. IndexModel reads the navigation
 * id and the create permission when it is built. On GET or POST it takes the bound Code and Title
 * filters and asks OtherStockLocationMasterCommon for the matching list. Every database call sends
 * the organization id from SecuritySession.UserProfile, so a profile must already be in session.
 * Failures in the query and save methods are logged with Serilog and come back as empty lists, an
 * empty DataSet or zero rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.OtherStockLocationMaster
{
    /// <summary>
    /// Page model for the location list; its public flags and list are read by the page markup.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Filled by SearchData; stays null if the lookup throws before the assignment.
        /// </summary>
        public List<OtherStockLocation> otherStockLocations;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Read from the query string in the constructor; the private setter keeps it from being
        /// set from outside the class.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public string Code { get; set; }
        [BindProperty] public string Title { get; set; }
        [BindProperty] public int SearchEmployeeTypeId { get; set; }
        [BindProperty] public OtherStockLocation otherStockLocation { get; set; }

        /// <summary>
        /// Each access builds a new OtherStockLocationMasterCommon around the connection options
        /// held by this page.
        /// </summary>
        public OtherStockLocationMasterCommon _Common => new OtherStockLocationMasterCommon(strConnectionString);

        public IndexModel(
            IOptions<ConnectionStrings> _strConnectionString,
            IConfiguration configuration,
            IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            // The connection options used for every query come from configuration through
            // getconnectionstring, and the screen title below is looked up with them.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(
                MaterialManagementScreenId.InventoryPlanning.OtherStockLocationMaster,
                strConnectionString);

            // A missing hdnNavId gives a null string, which Convert.ToInt32 turns into 0; a
            // non-numeric value throws FormatException here, in the constructor, where nothing
            // catches it.
            hdnNavId = Convert.ToInt32(
                (string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            GetPermission();
        }

        /// <summary>
        /// Only AllowCreate is set here, from the Create permission on the procurement task id for
        /// this master.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(
                TaskId.Procurement.OtherStockLocationMaster, PermissionType.Create);
        }

        public async Task OnGet()
        {
            try { await SearchData(); }
            catch (Exception ex) { Log.Error(ex.ToString()); }
        }

        /// <summary>
        /// A post runs the same search as a get; the filter values come in through the BindProperty
        /// fields Code and Title.
        /// </summary>
        public async Task OnPost()
        {
            try { await SearchData(); }
            catch (Exception ex) { Log.Error(ex.ToString()); }
        }

        /// <summary>
        /// Builds the filter object and loads the list into otherStockLocations; it catches its own
        /// errors, so the catch blocks in OnGet and OnPost only see failures that escape it.
        /// </summary>
        private async Task<IActionResult> SearchData()
        {
            OtherStockLocation mOtherStockLocation = new OtherStockLocation();
            try
            {
                // Null filters become empty strings so the procedure receives text rather than a
                // null parameter.
                mOtherStockLocation.Code = Code ?? "";
                mOtherStockLocation.Title = Title ?? "";
                // The store filter always comes from the user's profile, not from the form, so a
                // user only lists locations for their own store.
                mOtherStockLocation.StoreLocationId   =
                    SecuritySession.UserProfile.StoreLocationId;

                otherStockLocations =
                    await _Common.GetOtherStockLocationList(mOtherStockLocation);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return Page();
        }
    }

    public class OtherStockLocationMasterCommon
    {
        private const string _GetOtherStockLocationMaster =
            "sProcurement.pOtherStockLocationMasterGet";
        private const string _GetOtherLocationDetail =
            "sProcurement.pOtherStockLocationDetailsGet";
        private const string _CreateOtherStockLocationMaster =
            "sProcurement.pOtherStockLocationAdd";
        private const string _CreateOtherStockLocationMedicine =
            "[sSupport].[pOtherStockLocationMedicineAdd]";

        private readonly IOptions<ConnectionStrings> strConnectionString;

        public OtherStockLocationMasterCommon(
            IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn is made on every access, including each GetSqlParam call inside one
        /// statement.
        /// </summary>
        private Core.Common.clConn clConnObj =>
            new Core.Common.clConn(strConnectionString);

        /// <summary>
        /// Runs the master get procedure with the id, organization, code, title and store filters
        /// and returns the rows. On any error, including a result that is not a List and so fails
        /// the cast, it logs and returns an empty list.
        /// </summary>
        public async Task<List<OtherStockLocation>> GetOtherStockLocationList(
            OtherStockLocation otherStockLocation)
        {
            var otherStockLocations = new List<OtherStockLocation>();
            try
            {
                otherStockLocations = (List<OtherStockLocation>)await clConnObj.ExecuteSQLAsync<OtherStockLocation>(
                    _GetOtherStockLocationMaster, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,  otherStockLocation.Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                        SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,  otherStockLocation.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,  otherStockLocation.Title),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar ,  otherStockLocation.StoreLocationId)
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return otherStockLocations;
        }

        /// <summary>
        /// Same master query as GetOtherStockLocationList, then fills OtherDetailDataList on every
        /// returned row with a separate detail query. If the detail loop throws partway, the rows
        /// already loaded are still returned, some without details.
        /// </summary>
        public async Task<List<OtherStockLocation>> GetOtherStockLocation(
            OtherStockLocation otherStockLocation)
        {
            var otherStockLocations = new List<OtherStockLocation>();
            try
            {
                otherStockLocations = (List<OtherStockLocation>)await clConnObj.ExecuteSQLAsync<OtherStockLocation>(
                    _GetOtherStockLocationMaster, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,  otherStockLocation.Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                        SecuritySession.UserProfile.OrgId),
                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,  otherStockLocation.Code),
                      clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,  otherStockLocation.Title),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar ,  otherStockLocation.StoreLocationId)
                );
                
                foreach (var otherStockLocationBE in otherStockLocations)
                {
                    otherStockLocationBE.OtherDetailDataList = await GetotherStockDetail(otherStockLocation);
                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return otherStockLocations;
        }

        /// <summary>
        /// Calls the detail get procedure and sends empty strings for null code or title. Any error
        /// gives an empty list.
        /// </summary>
        public async Task<List<OtherDetailDataList>> GetotherStockDetail(
         OtherStockLocation otherStockLocation)
        {
            var otherDetailDataLists = new List<OtherDetailDataList>();
            try
            {
                otherDetailDataLists = (List<OtherDetailDataList>)await clConnObj.ExecuteSQLAsync<OtherDetailDataList>(
                    _GetOtherLocationDetail, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,  otherStockLocation.Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,otherStockLocation.StoreLocationId),
                  clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,  otherStockLocation.Code??""),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,  otherStockLocation.Title??"")
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return otherDetailDataLists;
        }

        /// <summary>
        /// Saves the master row, then its detail rows. The returned number depends on the case: a
        /// non-positive id from the procedure is returned as is; a positive id with at least one
        /// detail row returns the result of CreateOtherDetails; a positive id with no detail rows
        /// leaves the result at 0. For example, an id of 15 with three details returns the value
        /// from the third detail call.
        /// </summary>
        public async Task<long> CreateOtherStockLocation(
            OtherStockLocation otherStockLocation)
        {
            long Result = 0;
            long OtherStockLocationId = 0;
            try
            {
                var dataSet = await clConnObj.getDataSetAsync(
                    _CreateOtherStockLocationMaster, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,
                        otherStockLocation.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                        SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,
                        otherStockLocation.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,
                        otherStockLocation.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,
                        otherStockLocation.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rIsIntegrateOPD", SqlDbType.Bit,
                        otherStockLocation.IsIntegrateOPD.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,
                        SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,
                        SecuritySession.UserProfile.UserId.ToString())
                );

                // The new id is read from the first column of the first row of the first table; an
                // empty result set throws here, which is caught, and 0 is returned.
                OtherStockLocationId = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);

                if (OtherStockLocationId > 0)
                {
                    if (OtherStockLocationId > 0 && otherStockLocation.OtherDetailDataList.Count > 0)
                    {
                        Result = await CreateOtherDetails(OtherStockLocationId, otherStockLocation.OtherDetailDataList);
                    }
                }
                else
                {
                    Result = OtherStockLocationId;
                }
            }

            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return Result;
        }
        /// <summary>
        /// Calls the detail add procedure once per item in list order, passing the parent id and
        /// each item's delete flag and stock item id.
        /// </summary>
        public async Task<long> CreateOtherDetails(long OtherStockLocationId, List<OtherDetailDataList> otherDetailDataLists)
        {
            long Result = 0;
            try
            {
                // Only the scalar from the last item is kept; the earlier results are overwritten.
                var number = "";

                foreach (var otherDetailDataList in otherDetailDataLists)
                {
                    var dataSet = await clConnObj.ExecuteSQLScalarAsync(
                    _CreateOtherStockLocationMedicine, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,
                        otherDetailDataList.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                      SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@OtherStockLocationId", SqlDbType.BigInt,
                      OtherStockLocationId.ToString()),
                      clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Bit,
                        otherDetailDataList.IsDeleted.ToString()),
                           clConnObj.GetSqlParam("@StockItemId", SqlDbType.BigInt,
                        otherDetailDataList.StockItemId.ToString())

    );

                    number = dataSet;
                }
                // With an empty list, number is still an empty string, and Convert.ToInt64 throws
                // FormatException, which is caught, so 0 is returned.
                Result = Convert.ToInt64(number);
            }

            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return Result;
        }
        /// <summary>
        /// Sends one detail row to the same add procedure used for saving, relying on its IsDeleted
        /// flag, and returns the first cell of the result as an int, or 0 on error.
        /// </summary>
        public async Task<int> DeleteOtherDetail(
            OtherDetailDataList otherDetailDataList)
        {
            int Result = 0;
            try
            {
                var dataSet = await clConnObj.getDataSetAsync(
                    _CreateOtherStockLocationMedicine, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,
                        otherDetailDataList.Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                      SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@StockItemId", SqlDbType.NVarChar,
                       otherDetailDataList.StockItemId),

                    clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Bit,
                        otherDetailDataList.IsDeleted.ToString()),

                          clConnObj.GetSqlParam("@OtherStockLocationId", SqlDbType.BigInt,
                      otherDetailDataList.OtherStockLocationId.ToString())
                );

                Result = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
            }

            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return Result;
        }
        /// <summary>
        /// Lists the distinct stock items that have stock balance rows, filtered by organization
        /// and optionally by the user's store and location. DISTINCT is there because one item can
        /// have several balance rows.
        /// </summary>
        public async Task<DataSet> GetStockItem()
        {
            var otherStockLocations = new DataSet();
            try
            {
                // A store or location id of 0 turns that filter off. Because empty strings are
                // passed for code and description, the LIKE patterns become '%%', which match
                // every non-null code and title.
                string query = @"
                SELECT DISTINCT  sSupport.tStockItem.Id, sSupport.tStockItem.Code, sSupport.tStockItem.Title FROM
                sProcurement.tStockBalance INNER JOIN
                sSupport.tStockItem ON sProcurement.tStockBalance.StockItemId = sSupport.tStockItem.Id
                where 
				sSupport.tStockItem.Code like '%' + @rCode + '%'
				and sSupport.tStockItem.Title like '%' + @rDescription + '%' and sSupport.tStockItem.OrgId = @rOrgId

				AND (sProcurement.tStockBalance.StoreLocationId = @rStoreLocationId
                     OR @rStoreLocationId = 0)
                AND (sProcurement.tStockBalance.LocationId = @rLocationId
                     OR @rLocationId = 0)";

                // Uses CommandType.Text with named parameters, so the values are sent as
                // parameters and not joined into the SQL string.
                otherStockLocations = await clConnObj.getDataSetAsync(
                    query, CommandType.Text,
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ""),
                    clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, ""),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                        SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,
                        SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,
                        SecuritySession.UserProfile.LocationId.ToString())
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return otherStockLocations;
        }
    }
}
