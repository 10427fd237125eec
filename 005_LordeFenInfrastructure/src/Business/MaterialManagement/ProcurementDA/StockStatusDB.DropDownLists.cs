/*
 * Loads the lists for the stock status screen's drop-downs. One method queries the stock item
 * category master table for the caller's OrgId, and the other queries the item tag master table
 * for OrgId and LocationId. Each wraps the outcome in an ItemMasterList with a status code. Both
 * use the same scheme: 1 with "Success"; -1 with a generic failure message after the exception is
 * logged; and 3 with "No Record Found" when the list is empty, which replaces the earlier success.
 */
using System.Data;
using Microsoft.Extensions.Options;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using LordeFen.Core;


namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public partial class StockStatusDB
    {
        /// <summary>
        /// Selects only active rows (IsObsolete = 0) of the caller's OrgId, ordered by Title. The
        /// OrgId is passed to GetSqlParam as a string, typed as Int.
        /// </summary>
        public async Task<ItemMasterList> GetGroupDropDownListData(StockStatusQueryString stockStatusQueryString)
        {
            ItemMasterList ItemMasterListObj = new ItemMasterList();
            List<ItemMaster> itemMasterList = new List<ItemMaster>();
            DataSet? ItemMasterData = null;

            try
            {

                string sqlQuery = "select Id,Title from sIp.tStockItemCategoryMaster where IsObsolete = 0 and OrgId = @rOrgId Order by Title asc";
                var ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockStatusQueryString.OrgId.ToString()));



                await Task.Run(() =>
                {
                   
                });

                ItemMasterListObj.StatusCode = 1;
                ItemMasterListObj.StatusMessage = "Success";
                ItemMasterListObj.ItemMasterListOut = itemMasterList;
            }
            catch (Exception e)
            {
                // A failure returns at once with status -1, so the empty-list check below never
                // runs for it.
                Serilog.Log.Error(e, e.Message);
                ItemMasterListObj.StatusCode = -1;
                ItemMasterListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ItemMasterListObj;
            }

            // This check runs after the try block, so it is reached only when no exception
            // occurred. An empty list turns status 1 into 3, and ItemMasterListOut still holds
            // that empty list.
            if (itemMasterList.Count <= 0)
            {
                ItemMasterListObj.StatusCode = 3;
                ItemMasterListObj.StatusMessage = "No Record Found";
                return ItemMasterListObj;
            }
            return ItemMasterListObj;
        }
        /// <summary>
        /// Follows the same flow as GetGroupDropDownListData, but the query also filters on
        /// LocationId, so both OrgId and LocationId of the query string must be set.
        /// </summary>
        public async Task<ItemMasterList> GetItemMasterDropDownListData(StockStatusQueryString stockStatusQueryString)
        {
            ItemMasterList ItemMasterListObj = new ItemMasterList();
            List<ItemMaster> itemMasterList = new List<ItemMaster>();
            DataSet? ItemMasterData = null;

            try
            {

                string sqlQuery = "SELECT Id,Title FROM sIp.tItemTagMaster WHERE IsObsolete = 0 AND OrgId= @rOrgId AND LocationId= @rLocationId  ORDER BY Title";

                var ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockStatusQueryString.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, stockStatusQueryString.LocationId.ToString()));

                await Task.Run(() =>
                {
                    
                });

                ItemMasterListObj.StatusCode = 1;
                ItemMasterListObj.StatusMessage = "Success";
                ItemMasterListObj.ItemMasterListOut = itemMasterList;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                ItemMasterListObj.StatusCode = -1;
                ItemMasterListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ItemMasterListObj;
            }

            // As above, an empty list turns the success status into 3 with "No Record Found".
            if (itemMasterList.Count <= 0)
            {
                ItemMasterListObj.StatusCode = 3;
                ItemMasterListObj.StatusMessage = "No Record Found";
                return ItemMasterListObj;
            }
            return ItemMasterListObj;
        }
    }
}
