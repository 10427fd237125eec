/*
 * Supplies procurement screens with item-group, category and store-location lists, and gathers
 * existing stock batches for a list of purchase items. Queries run through a clConn built from the
 * injected connection strings, with organisation, location and user taken from
 * SecuritySession.UserProfile. GetBatchList looks each item up through PurchaseOrderDB and then
 * asks StockIssueDB for its batches. The two dropdown methods catch and log exceptions and return
 * an empty DataSet instead of throwing.
 */
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
  public class StockBatchDB
  {
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public StockBatchDB(IOptions<ConnectionStrings> _strConnectionString)
    {
      strConnectionString = _strConnectionString;
    }
    /// <summary>
    /// Each access builds a new clConn from the same options, so one statement can create several
    /// instances; the two DB properties below work the same way.
    /// </summary>
    private clConn clConnObj
    {
      get { return new clConn(strConnectionString); }
    }
    private PurchaseOrderDB _purchaseOrderDB
    {
      get { return new PurchaseOrderDB(strConnectionString); }
    }
    public StockIssueDB _stockIssueDB
    {
      get { return new StockIssueDB(strConnectionString); }
    }
    public async Task<DataSet> LoadDropDownLists()
    {
      DataSet ds = new DataSet();
      try
      {
        // The three SELECTs go as one batch, so the DataSet holds three tables in this order: main
        // groups, stock item categories, then store locations linked to the current user at the
        // current location.
        string sqlcmd = "select Id,Title from sIp.tItemMainGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId Order by Title asc";
        sqlcmd = sqlcmd + " select Id,Title from sIp.tStockItemCategoryMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId Order by Title asc";
        sqlcmd = sqlcmd + " SELECT Id,Title from sIp.tStoreLocationMaster SLM INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId = @rUserId AND SLM.OrgId=@rOrgId AND SLM.LocationId = @rLocationId AND SLM.IsObsolete=0 ORDER BY SLM.Title";
        ds = await clConnObj.getDataSetAsync(sqlcmd, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (false).ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()) });
      }
      catch (Exception ex)
      { Serilog.Log.Error(ex, ex.Message); }
      return ds;
    }
    public async Task<DataSet> MainGroupDropDownChanged(StockBatch stockBatch)
    {
      DataSet ds = new DataSet();
      try
      {
        // Sub-groups are narrowed to the main group chosen on the screen, read from
        // stockBatch.MainGroupId, and to the session organisation.
        string sqlcmd = "select Id,Title from sIp.tItemSubGroupMaster where IsObsolete = @rIsObsolete and " +
          "  ItemMainGroupId=@rItemMainGroupId and OrgId = @rOrgId Order by Title asc";
        ds = await clConnObj.getDataSetAsync(sqlcmd, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (false).ToString()),
                                                                                    clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.BigInt, stockBatch.MainGroupId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()) });
      }
      catch (Exception ex)
      { Serilog.Log.Error(ex, ex.Message); }
      return ds;
    }
    /// <summary>
    /// For items A (found, batch-tracked, two batches), B (not found) and C (found, not
    /// batch-tracked), BatchList gets A's two rows and Item becomes "B, "; C adds to neither.
    /// </summary>
    public async Task<List<Tuple<string, Object>>> GetBatchList(List<PurchaseItem> purchaseItemlist)
    {
      List<StockBatchDetails> StockBatchDetailsDataList = new List<StockBatchDetails>();
      List<Tuple<string, Object>> _tplList = new List<Tuple<string, Object>>();
      string Item = string.Empty;
      for (int i = 0; i < purchaseItemlist.Count; i++)
      {
        // Items with a null or empty name are skipped entirely.
        if (!string.IsNullOrEmpty(purchaseItemlist[i].StockItemName))
        {
          DataSet ds = await _purchaseOrderDB.FetchPurchaseItemData(SecuritySession.UserProfile.OrgId, "", purchaseItemlist[i].StockItemName.Trim(), SecuritySession.UserProfile.LocationId, SecuritySession.UserProfile.StoreLocationId);
          // Only the first returned row is used; its Code, Id and IsBatchWiseTracking decide
          // whether batches are fetched.
          if (Common.CheckDsIsNull(ds))
          {
            string code = ds.Tables[0].Rows[0]["Code"].ToString();
            int itemmasterid = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"].ToString());
            if (Convert.ToBoolean(ds.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString()) && !string.IsNullOrEmpty(code))
            {
              var batchList = await _stockIssueDB.StockItemCodechanged(code.Trim(), "", itemmasterid);
              if (batchList != null && batchList.Count > 0)
              {
                // Batch rows come from the second tuple StockIssueDB returns, cast to
                // List<StockBatchDetails>.
                List<StockBatchDetails> objBatchList = (List<StockBatchDetails>)batchList[1].Item2;
                for (int j = 0; j < objBatchList.Count; j++) { StockBatchDetailsDataList.Add(objBatchList[j]); }
              }
              else
              {
                Item = Item + purchaseItemlist[i].StockItemName.Trim() + ", ";
              }
            }
          }
          else
          {
            Item = Item + purchaseItemlist[i].StockItemName.Trim() + ", ";
          }
        }
      }
      // "Item" is added first and "BatchList" second; a non-empty Item keeps its trailing ", ".
      _tplList.Add(new Tuple<string, Object>("Item", Item));
      _tplList.Add(new Tuple<string, Object>("BatchList", StockBatchDetailsDataList));
      return _tplList;
    }
  }
}
