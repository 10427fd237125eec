/*
 * Serves both as the data holder and as the data-access helper for asset calibration records: a
 * page fills the public properties and passes an instance back in. The methods run SQL through a
 * fresh clConn built from the injected connection-string options. The three Load methods run text
 * queries from FinancialManagementSQL, scoped by values from the signed-in user's session profile,
 * and return drop-down items. AssetCheckGet runs the _Get stored procedure with filters taken from
 * an AssetCheck and returns the matching rows, while CreateCalibration runs the _Create procedure
 * and turns its scalar result into an int. No state is kept between calls apart from the options,
 * so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Serilog;
using SqlHelper = Microsoft.Data.SqlClient.SqlParameter;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCalibrationLog
{
    public class CommonAssetCalibrationLog
    {
        /// <summary>
        /// Both procedure names are run with CommandType.StoredProcedure, while the drop-down
        /// queries are run as CommandType.Text.
        /// </summary>
        private const string _Create = "[sAssetManagement].[pAssetCalibrationAdd]";
        private const string _Get = "[sAssetManagement].[pAssetCalibrationGet]";

        /// <summary>
        /// Only stored here; each use goes through clConnObj, which wraps these options in a new
        /// clConn.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public CommonAssetCalibrationLog(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access builds a new clConn from the stored options, so every GetSqlParam call and
        /// the execute call in one method each work on their own clConn instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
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
        #region Load Drop Down Function

        public async Task<List<SelectListItem>> LoadSubLocation()
        {
            bool lblnIsObsolete = false;
            string strSQL = FinancialManagementSQL.LoadSubLocation;

            IEnumerable<SelectListItem> CategoryEnumerable = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, [
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, lblnIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUSerId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                ]);

            return CategoryEnumerable.ToList();

        }
        /// <summary>
        /// Check-status choices take no session values, only the obsolete flag.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCheckStatus()
        {
            bool lblnIsObsolete = false;
            string strSQL = FinancialManagementSQL.CalibrationCheckStatusGetDropDown;

            IEnumerable<SelectListItem> CategoryEnumerable = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                 [clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, lblnIsObsolete.ToString())
                ]);

            return CategoryEnumerable.ToList();
        }
        public async Task<List<SelectListItem>> LoadAsset()
        {
            bool lblnIsObsolete = false;
            string strSQL = FinancialManagementSQL.AssetNameGetDropDown;

            IEnumerable<SelectListItem> CategoryEnumerable = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, [
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rIsCalibrationRequired", SqlDbType.Int, "1"),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, lblnIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString())

                ]);


            return CategoryEnumerable.ToList();
        }
        #endregion
        #region Working Functions

        public async Task<List<AssetCheck>> AssetCheckGet(AssetCheck CommonAssetCheckLogObject)
        {
            List<AssetCheck> CommondataList = new List<AssetCheck>();

            try
            {

                // AssetName is converted with ToString, so a null name throws here; IndexModel
                // blanks it before calling. Dates are sent as yyyy-MM-dd strings, or as null when
                // the nullable has no value.
                IEnumerable<AssetCheck> CustomFormEnumerables = await clConnObj.ExecuteSQLAsync<AssetCheck>(_Get
                    , CommandType.StoredProcedure
                   , [
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CommonAssetCheckLogObject.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,CommonAssetCheckLogObject.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rAssetName", SqlDbType.VarChar,CommonAssetCheckLogObject.AssetName.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar,CommonAssetCheckLogObject.FromDate.HasValue ? Convert.ToDateTime(CommonAssetCheckLogObject.FromDate).ToString("yyyy-MM-dd") : null),
              clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar,CommonAssetCheckLogObject.ToDate.HasValue ? Convert.ToDateTime(CommonAssetCheckLogObject.ToDate).ToString("yyyy-MM-dd") : null),
              clConnObj.GetSqlParam("@rCalibrationStatusId", SqlDbType.SmallInt,CommonAssetCheckLogObject.CheckStatusId.ToString()),
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0)]);

                CommondataList = CustomFormEnumerables.ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return CommondataList;
        }


        /// <summary>
        /// Saves one calibration entry. Id, AssetId, Number, CheckedDate, CheckStatusId and Remark
        /// come from the argument. Creator, org and store location come from the signed-in session,
        /// so the argument's own CreatedUserId, OrgId and StoreLocationId are not sent.
        /// </summary>
        public async Task<int> CreateCalibration(CommonAssetCalibrationLog CommonAssetCheckLogObject)
        {
            int response = 0;
            try
            {
                // CheckedDate is turned into a string by Common.ConvertDateToString before it is
                // bound.
                string strValue = await clConnObj.ExecuteSQLScalarAsync(_Create, CommandType.StoredProcedure,
                  [

                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, CommonAssetCheckLogObject.Id.ToString()),
                  clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, CommonAssetCheckLogObject.AssetId.ToString()),
                               clConnObj.GetSqlParam("@rNumber", SqlDbType.Int, CommonAssetCheckLogObject.Number),
                  clConnObj.GetSqlParam("@rCalibrationDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(CommonAssetCheckLogObject.CheckedDate)),
                  clConnObj.GetSqlParam("@rCalibrationStatusId", SqlDbType.Decimal, CommonAssetCheckLogObject.CheckStatusId.ToString()),


                  clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.VarChar, SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),

                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                      clConnObj.GetSqlParam("@rRemark", SqlDbType.BigInt, CommonAssetCheckLogObject.Remark)
                  ]);

                // int.Parse throws on a null or non-numeric scalar, and that exception is logged
                // and rethrown like any database failure. For a scalar of "12" the method returns
                // 12; the Create page treats any result of 0 or more as success.
                response = int.Parse(strValue);




            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return response;
        }

        #endregion



    }
}
