/*
 * Handles group item issue setup. It lists group items for a location, adds stock items to a group
 * with a default quantity and unit, reads a group's items back, sets the batch for an item, and
 * deletes an entry. Each method maps GroupItemIssue fields to SqlParameters and runs one stored
 * procedure through a new clConn from clConnObj. Read methods return the raw DataSet, and write
 * methods return the procedure's scalar converted to an int status. On exceptions the methods log
 * the error and return an empty DataSet or a status of 0.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class GroupItemIssueDB
    {
        /// <summary>
        /// Connection options passed to each clConn that clConnObj builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public GroupItemIssueDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every access.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns whatever tables the group item list procedure yields for the given location and
        /// org. Returns an empty DataSet if the call throws.
        /// </summary>
        public async Task<DataSet> GetGroupItemList(GroupItemIssue groupItemData)
        {
            DataSet ds = new DataSet();
            try
            {
                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, groupItemData.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, groupItemData.OrgId.ToString())
                };
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pGroupItemList]", CommandType.StoredProcedure, sqlParameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Adds one stock item to a group with its default quantity and unit of measure, recording
        /// UserId as the creator. Returns the procedure's status paired with a readable message.
        /// </summary>
        public async Task<Tuple<int, string>> SaveGroupItemIssueDetails(GroupItemIssue groupItemData)
        {
            int statusCode = 0;
            string message = string.Empty;

            try
            {
                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rGroupItemId", SqlDbType.Int, groupItemData.GroupItemId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, groupItemData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, groupItemData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, groupItemData.StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rDefaultQty", SqlDbType.Decimal, groupItemData.DefaultQty.ToString()),
                    clConnObj.GetSqlParam("@rDefaultUOM", SqlDbType.NVarChar, groupItemData.DefaultUOM.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, groupItemData.UserId.ToString()),
                };
                var result = await clConnObj.ExecuteSQLScalarAsync("[sProcurement].[pSaveGroupItemIssueDetails]", CommandType.StoredProcedure, sqlParameters);
                statusCode = Convert.ToInt32(result);
                // Any positive status is a success, and -102 is the duplicate stock item case.
                // Zero or any other negative value reports a save error. For example, a scalar of
                // -102 gives (-102, "Stock Item Already Exist").
                if (statusCode > 0)
                {
                    message = "Success";
                }
                else if (statusCode == -102)
                {
                    message = "Stock Item Already Exist";
                }
                else
                {
                    message = "Error in Saving";
                }
            }
            catch (Exception ex)
            {
                // An exception leaves statusCode at 0 but sets its own message. Callers can tell a
                // thrown error from a returned 0 only by the message text.
                message = "Some Error Occured";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, message);
        }

        /// <summary>
        /// Reads the items saved under one group for a store location and org, returning the
        /// procedure's tables unchanged, or an empty DataSet on failure.
        /// </summary>
        public async Task<DataSet> GroupItemIssueDetailsGet(GroupItemIssue groupItemData)
        {
            DataSet ds = new DataSet();
            try
            {
                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rGroupItemId", SqlDbType.Int, groupItemData.GroupItemId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, groupItemData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, groupItemData.OrgId.ToString())
                };
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pGroupItemIssueDetailsGet]", CommandType.StoredProcedure, sqlParameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Sets the stock batch for one item in a group at a store location and org. Returns the
        /// procedure's scalar as an int, or 0 if the call throws.
        /// </summary>
        public async Task<int> BatchUpdateOnList(GroupItemIssue groupItemData)
        {
            int statusCode = 0;
            try
            {
                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rGroupItemId", SqlDbType.Int, groupItemData.GroupItemId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, groupItemData.StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rStockBatchId", SqlDbType.Int, groupItemData.StockBatchId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, groupItemData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, groupItemData.OrgId.ToString()),
                };
                var result = await clConnObj.ExecuteSQLScalarAsync("[sProcurement].[pBatchUpdateOnList]", CommandType.StoredProcedure, sqlParameters);
                statusCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return statusCode;
        }

        /// <summary>
        /// Deletes one group item issue entry by its Id within an org. Returns the procedure's
        /// scalar as the status, which stays 0 when an exception is caught.
        /// </summary>
        public async Task<int> DeleteGroupItemIssueById(GroupItemIssue groupItemData)
        {
            int statusCode = 0;
            try
            {
                SqlParameter[] sqlParameters =
                {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, groupItemData.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, groupItemData.OrgId.ToString()),
                    };

                var result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDeleteGroupItemIssueById]", CommandType.StoredProcedure, sqlParameters);
                statusCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return statusCode;
        }
    }
}
