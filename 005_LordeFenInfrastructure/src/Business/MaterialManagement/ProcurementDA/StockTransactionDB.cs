/*
 * Supplies the data behind a stock item transaction report. This covers the drop-down lists the
 * screen starts with, the lists refreshed when the report or main group changes, and the report
 * rows from a stored procedure. Organisation, location and user are read from
 * SecuritySession.UserProfile rather than taken as parameters, so every method depends on the
 * current session's profile. Each method returns a DataSet, logs any exception and hands back
 * whatever it had built so far instead of throwing.
 */
using System.Data;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockTransactionDB
    {
        #region Variable
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region Contructor
        public StockTransactionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each access builds a new clConn from the injected connection strings.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Also built fresh on each access. Here it only fetches the report entries in
        /// LoadDropDownList.
        /// </summary>
        private SecurityDB _securityDB
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }

        #endregion

        #region Async Function
        /// <summary>
        /// Runs four lookups in sequence and copies the first table of each into one DataSet under
        /// fixed names: tblItemSubGroupMaster, tblItemMainGroupMaster, tblReportList and
        /// tblStoreLocationMaster. Callers can then find each list by name. If a later step throws,
        /// the tables already added are still returned.
        /// </summary>
        public async Task<DataSet> LoadDropDownList()
        {
            DataSet ds = new DataSet();
            try
            {
                #region SubGroupData
                string sqlQuery = @"select Id,Title from sIp.tItemSubGroupMaster where IsObsolete = @rIsObsolete  AND OrgId = @rOrgId";
                var subGroupDs = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));

                // The copy is required because a DataTable that already belongs to a DataSet
                // cannot be added to another one; Tables.Add would throw.
                DataTable? tblItemSubGroupMaster = subGroupDs.Tables[0].Copy();
                tblItemSubGroupMaster.TableName = "tblItemSubGroupMaster";
                ds.Tables.Add(tblItemSubGroupMaster);
                #endregion

                #region MainGroupData
                sqlQuery = @"select Id,Title from sIp.tItemMainGroupMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";
                var mainGroupds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                DataTable? tblItemMainGroupMaster = mainGroupds.Tables[0].Copy();
                tblItemMainGroupMaster.TableName = "tblItemMainGroupMaster";
                ds.Tables.Add(tblItemMainGroupMaster);
                #endregion

                #region Report Data
                // The report entries for the current user come back from SecurityDB and are turned
                // into a DataSet by ToDataSet, so they can be copied in like the other lists.
                var reportList = _securityDB.GetReportDropDownData(SecuritySession.UserProfile.UserId, 15);
                var reportlstData = await clConnObj.ToDataSet(reportList);

                DataTable? tblReportList = reportlstData.Tables[0].Copy();
                tblReportList.TableName = "tblReportList";
                ds.Tables.Add(tblReportList);

                // The join on tUserLocation keeps only store locations assigned to the current
                // user. These are further limited to the profile's OrgId and LocationId and to
                // active rows, ordered by Title.
                sqlQuery = @"SELECT Id,Title from sIp.tStoreLocationMaster SLM  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id " +
                "WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId AND SLM.LocationId =@rLocationId AND SLM.IsObsolete=@rIsObsolete Order by Title asc";

                var subLocationList = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                DataTable? tblStoreLocationMaster = subLocationList.Tables[0].Copy();
                tblStoreLocationMaster.TableName = "tblStoreLocationMaster";
                ds.Tables.Add(tblStoreLocationMaster);
                #endregion
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }

            return ds;
        }

        /// <summary>
        /// Returns the active transaction types. The query result replaces the empty DataSet
        /// created first, which is what callers get if the query fails.
        /// </summary>
        public async Task<DataSet> ReportDropDownChanged()
        {
            DataSet ds = new DataSet();
            try
            {
                #region StockTransactionData
                string sqlQuery = "select Id,Title from sIp.tStockTransactionTypeMaster where IsObsolete = @rIsObsolete";

                ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                #endregion
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the active sub groups of the chosen main group in the current org, to refill the
        /// sub group list after a main group is picked.
        /// </summary>
        public async Task<DataSet> MainGroupDropDownChanged(int mainGroupId)
        {
            DataSet ds = new DataSet();
            try
            {
                #region MainGroupData
                string sqlQuery = @"select Id,Title from sIp.tItemSubGroupMaster where IsObsolete = @rIsObsolete AND ItemMainGroupId= @rItemMainGroupId AND OrgId = @rOrgId";
                ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.BigInt, mainGroupId.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                #endregion
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }


        /// <summary>
        /// Passes every filter to the report procedure in a single call, along with the session's
        /// OrgId. How each filter value narrows the rows is decided inside the procedure.
        /// </summary>
        public async Task<DataSet> SearchDatas(int mainGroupId, int subGroupId, int reportId, int filterId, int subLocationId, int itemCodeId, string code, string title, string titleLike, DateTime fromDate, DateTime toDate)
        {
            DataSet ds = new DataSet();
            try
            {
                // A null code is sent as "". For the item name, titleLike is used when it holds
                // non-blank text; otherwise title is sent, with null becoming "". For example, a
                // titleLike of "  " trims to length 0, so title is used. Both dates are formatted
                // as yyyy-MM-dd, so any time of day on either bound is dropped before the
                // procedure sees it.
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pRptStockItemWiseTransaction]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, reportId.ToString()),
                                    clConnObj.GetSqlParam("@rFilterId", SqlDbType.Int, filterId.ToString()),
                                       clConnObj.GetSqlParam("@rStoreLocationId ", SqlDbType.Int, subLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rMainGroupId", SqlDbType.Int, mainGroupId.ToString()),
                                     clConnObj.GetSqlParam("@rSubGroupId", SqlDbType.Int, subGroupId.ToString()),
                                     clConnObj.GetSqlParam("@rItemCode", SqlDbType.NVarChar, code == null ? "" : code.ToString()),
                                       !string.IsNullOrEmpty(titleLike) && titleLike.Trim().Length > 0 ? clConnObj.GetSqlParam("@rItemName", SqlDbType.NVarChar, titleLike) : clConnObj.GetSqlParam("@rItemName", SqlDbType.NVarChar, title == null ? "" : title.ToString()),
                                     clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate.ToString("yyyy-MM-dd")),
                                     clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fromDate.ToString("yyyy-MM-dd")),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }

        #endregion
    }
}
