/*
 * Reads and writes asset check records and fills the dropdown lists the asset check pages use,
 * working only from the connection options given at construction. Each database call builds a
 * fresh clConn from those options, sends either an Exec text command or a stored procedure with
 * SqlParameters made by that clConn, and copies the returned rows into a List. The lookup methods
 * take organisation, user and location from SecuritySession rather than from the instance.
 * AssetCheckGet takes its filters from an AssetCheck argument, and CreateExpense takes its values
 * from another CommonAssetCheckLog instance plus the session. Both data methods log any failure
 * with Serilog and rethrow it.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;



namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCheckLog
{

    #region Initial Declaration

    /// <summary>
    /// Handles Common Assets
    /// Created On: 19/02/2024 12:41 PM
    /// </summary>
    public class CommonAssetCheckLog
    {
        /// <summary>
        /// Held for the object's lifetime and the only input clConnObj needs, so an instance keeps
        /// no other database state between calls.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Stored procedure run by CreateExpense; its scalar result is parsed into the id that
        /// CreateExpense returns.
        /// </summary>
        private const string _Create = "[sAssetManagement].[pAssetCheckAdd]";
        /// <summary>
        /// Stored procedure run by AssetCheckGet to list check records matching the filters it is
        /// given.
        /// </summary>
        private const string _Get = "[sAssetManagement].[pAssetCheckGet]";
        /// <summary>
        /// Constructor
        /// </summary>
        public CommonAssetCheckLog(IOptions<Core.ConnectionStrings> _strConnectionString) : base()
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// CommonConnection
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                // A new clConn is built on every read of this property, so within one call the
                // command and each GetSqlParam call can use different instances, and nothing is
                // cached between calls.
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// CreateExpense reads only Id, AssetId, Number, CheckedDate, CheckStatusId and Remark from
        /// the object passed to it; the user, organisation and store location it saves come from
        /// SecuritySession instead.
        /// </summary>
        public int Id { get; set; }

        public int AssetId { get; set; }

        public string Number { get; set; }

        public DateTime? CheckedDate { get; set; }

        public short CheckStatusId { get; set; }

        public long CreatedUserId { get; set; }

        public int FrequencyId { get; set; }

        public string FrequencyTitle { get; set; }

        public short OrgId { get; set; }

        public string Remark { get; set; }

        public int StoreLocationId { get; set; }

        public string AssetName { get; set; }

        public string AssetTag { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public string Location { get; set; }

        public string SubLocation { get; set; }

        public string CheckedBy { get; set; }

        public string CheckStatus { get; set; }

        public async Task<List<SelectListItem>> LoadSubLocation()
        {
            // IsObsolete is fixed at false, so the value handed to GetSqlParam for @rIsObsolete is
            // its ToString text, "False"; LoadCheckStatus, LoadAsset and LoadFrequency do the
            // same.
            bool IsObsolete = false;
            // The list is scoped to the signed-in user's organisation, user id and location, which
            // are read from SecuritySession each time the method runs.
            string commandText = @"Exec [dbo].[pGetStoreLocation] @rIsObsolete,@rOrgId,@rUSerId,@rLocationId";
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int,IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rUSerId", SqlDbType.Int,SecuritySession.UserProfile.UserId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()),
            });
            return list.ToList();
        }

        public async Task<List<SelectListItem>> LoadCheckStatus()
        {
            bool IsObsolete = false;
            // Only @rIsObsolete is passed, with no organisation, user or location filter.
            string commandText = @"Exec [pGetStoreWrittenOffStatus] @rIsObsolete";
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int,IsObsolete.ToString()),
            });
            return list.ToList();
        }

        /// <summary>
        /// LoadAsset
        /// </summary>
        public async Task<List<SelectListItem>> LoadAsset()
        {
            bool IsObsolete = false;
            // @rIsCheckRequired is sent as the constant "1", and the store location comes from the
            // session profile rather than the form, so the asset list follows the user's own store
            // location.
            string commandText = @"Exec [sAssetManagement].[pAssetRefForAssetCheckGet] @rOrgId,@rIsCheckRequired,@rStoreLocationId,@rIsObsolete,@rUserId";
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rIsCheckRequired", SqlDbType.Int,"1"),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int,IsObsolete.ToString()),
                 clConnObj.GetSqlParam("@rUserId",SqlDbType.Int,SecuritySession.UserProfile.UserId.ToString()),
            });
            return list.ToList();
        }
        /// <summary>
        /// AssetCheckGet
        /// </summary>
        public async Task<List<AssetCheck>> AssetCheckGet(AssetCheck CommonAssetCheckLogObject)
        {
            // Starts empty but is only returned after the call succeeds; any failure is rethrown,
            // so a caller never receives an empty list in place of an error.
            List<AssetCheck> list = new List<AssetCheck>();
            // Dates are sent as yyyy-MM-dd text, so any time part is dropped; an unset FromDate or
            // ToDate is sent as null instead.
            try
            {

                // The procedure receives only StoreLocationId, OrgId, FrequencyId, AssetName,
                // FromDate, ToDate and CheckStatusId from the argument, and @rId is always 0.
                // AssetName must not be null, because ToString is called on it.
                var result = await clConnObj.ExecuteSQLAsync<AssetCheck>(_Get, CommandType.StoredProcedure, new SqlParameter[]
                  {
           clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,CommonAssetCheckLogObject.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,CommonAssetCheckLogObject.OrgId.ToString()),
clConnObj.GetSqlParam("@rCheckFrequencyId", SqlDbType.Int,CommonAssetCheckLogObject.FrequencyId.ToString()),
clConnObj.GetSqlParam("@rAssetName", SqlDbType.VarChar,CommonAssetCheckLogObject.AssetName.ToString()),
clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar,CommonAssetCheckLogObject.FromDate.HasValue ?(Convert.ToDateTime(CommonAssetCheckLogObject.FromDate).ToString("yyyy-MM-dd")) : null),
clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar,CommonAssetCheckLogObject.ToDate.HasValue ? (Convert.ToDateTime(CommonAssetCheckLogObject.ToDate).ToString("yyyy-MM-dd")) : null),
clConnObj.GetSqlParam("@rCheckStatusId", SqlDbType.SmallInt,CommonAssetCheckLogObject.CheckStatusId.ToString()),
clConnObj.GetSqlParam("@rId", SqlDbType.Int,0)
                  });
                list = result.ToList();
            }
            catch (Exception ex)
            {

                // A bare throw keeps the original stack trace, and the calling page handler's own
                // catch decides what the user sees.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return list;
        }

        public async Task<List<SelectListItem>> LoadFrequency()
        {
            bool IsObsolete = false;
            string commandText = @"Exec [pGetCheckFrequency] @rIsObsolete";
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int,IsObsolete.ToString())
            });
            return list.ToList();
        }

        /// <summary>
        /// Create/Edit
        /// </summary>
        public async Task<int> CreateExpense(CommonAssetCheckLog CommonAssetCheckLogObject)
        {
            int id = 0;
            try
            {
                // CheckedDate is first turned into text by Common.ConvertDateToString. The created
                // user, organisation and store location come from SecuritySession, not from the
                // argument.
                string result = await clConnObj.ExecuteSQLScalarAsync(_Create, CommandType.StoredProcedure, new SqlParameter[]
                {
            clConnObj.GetSqlParam("@rId", SqlDbType.Int, CommonAssetCheckLogObject.Id.ToString()),
            clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, CommonAssetCheckLogObject.AssetId.ToString()),
            clConnObj.GetSqlParam("@rNumber", SqlDbType.Int, CommonAssetCheckLogObject.Number),
            clConnObj.GetSqlParam("@rCheckedDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(CommonAssetCheckLogObject.CheckedDate)),
            clConnObj.GetSqlParam("@rCheckStatusId", SqlDbType.Decimal, CommonAssetCheckLogObject.CheckStatusId.ToString()),
            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.VarChar, SecuritySession.UserProfile.UserId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rRemark", SqlDbType.BigInt, CommonAssetCheckLogObject.Remark)
                });
                // int.Parse throws when the scalar is null or not an integer. That exception is
                // logged and rethrown below, so any id this method returns came from a successful
                // parse.
                id = int.Parse(result);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return id;
        }

        #endregion "Methods"
    }
}
