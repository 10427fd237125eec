/*
 * Serves a stock-issue count search, and loads the destination list that filters it. A FirstAidId
 * of 1, 2 or 3 selects first-aid points, ambulances or other stock locations, mapped to source
 * types 120, 121 and 122. Both methods are scoped by the session's store location and user id.
 * Errors are logged, and an empty DataSet is returned.
 */
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Core;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockIssueCountDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public StockIssueCountDB(IOptions<ConnectionStrings> _strConnectionString) => this.strConnectionString = _strConnectionString;

        /// <summary>
        /// Builds a new clConn on every read from the injected connection options.
        /// </summary>
        private clConn clConnObj => new clConn(this.strConnectionString);

        /// <summary>
        /// Calls the count procedure with the destination kind, one destination id, the session's
        /// store location and user, and a date range.
        /// </summary>
        public async Task<DataSet> GetStockIssueCountSearchData(
          int firstAidId,
          int firstAidDetailId,
          DateTime fDate,
          DateTime tDate)
        {
            DataSet ds = new DataSet();
            try
            {
                // Any FirstAidId other than 1, 2 or 3 sends source type 0.
                int num = 0;
                if (firstAidId == 1)
                    num = 120;
                else if (firstAidId == 2)
                    num = 121;
                else if (firstAidId == 3)
                    num = 122;
                ds = await clConnObj.getDataSetAsync("sProcurement.pOtherStockIssueCountGet", CommandType.StoredProcedure, new SqlParameter[6]
                {
                    clConnObj.GetSqlParam("@rFirstAid", SqlDbType.Int, num.ToString()),
                    firstAidDetailId < 1 ? clConnObj.GetSqlParam("@rFirstAidDetail", SqlDbType.Int, "0") : clConnObj.GetSqlParam("@rFirstAidDetail",SqlDbType.Int, firstAidDetailId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    
                  clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                 clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fDate.ToString("yyyy/MM/dd")),
                  clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, tDate.ToString("yyyy/MM/dd")),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the destinations of the chosen kind that the session user may access in their
        /// store location, joined on tUserAccess with the matching source type. Any other
        /// FirstAidId leaves the query text empty.
        /// </summary>
        public async Task<DataSet> FirstAidDropDownChanged(int FirstAidId)
        {
            DataSet ds = new DataSet();
            try
            {
                string strQry = string.Empty;
                if (FirstAidId == 1)
                {
                    strQry = "SELECT FA.Id,FA.Title from sCommon.tFirstAidMaster FA INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId=FA.Id  WHERE IsObsolete = @rIsObsolete  AND StoreLocationId = @rStoreLocationId  AND UA.USerId=@rUSerId ANd SourcetypeId=120";
                }
                else if (FirstAidId == 2)
                {
                    strQry = "SELECT AM.Id,AM.AmbulanceCode as Title from sSupport.tAmbulanceMaster AM INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId=AM.Id  WHERE IsObsolete = @rIsObsolete  AND StoreLocationId = @rStoreLocationId AND   UA.USerId=@rUSerId ANd SourcetypeId=121";
                }
                else if (FirstAidId == 3)
                {
                    strQry = "SELECT OL.Id,OL.Title from sProcurement.tOtherStockLocationMaster OL INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId=OL.Id  WHERE IsObsolete = @rIsObsolete AND StoreLocationId = @rStoreLocationId  AND UA.USerId=@rUSerId ANd SourcetypeId=122";
                }
                ds = await this.clConnObj.getDataSetAsync(strQry, CommandType.Text, new SqlParameter[3]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUSerId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Holds the query result, or an empty DataSet if the call threw.
            return ds;
        }
    }
}
