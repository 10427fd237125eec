/*
 * Reads stock items for bulk editing and writes the edited values back, both through stored
 * procedures in the sCommon schema. GetStockItemUpdateList filters by the category, sub-category,
 * group and location values on the passed StockItem, and ModifyStockItemUpdateList sends the
 * edited rows as one XML string. Exceptions are logged and turn into an empty list or a status of
 * 0.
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
  public class StockDataUpdateDB
  {
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public StockDataUpdateDB(IOptions<ConnectionStrings> _strConnectionString)
    {
      strConnectionString = _strConnectionString;
    }
    private clConn clConnObj
    {
      get { return new clConn(strConnectionString); }
    }
    /// <summary>
    /// To Get StockItem List To Update
    /// </summary>
    public async Task<List<StockItem>> GetStockItemUpdateList(StockItem SetupObject)
    {
      List<StockItem> EmployeeList = new List<StockItem>();
      string SqlCmd = "sCommon.pStockItemUpdateGet";
      try
      {
        // OrgId and LocationId come from SetupObject rather than the session, so the caller must
        // fill them; IsBlank is passed in its string form for the bit parameter.
        IEnumerable < StockItem > count = await clConnObj.ExecuteSQLAsync<StockItem>(SqlCmd, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, SetupObject.CategoryId),
          clConnObj.GetSqlParam("@rSubCategory", SqlDbType.NVarChar, SetupObject.SubCategory),
          clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SetupObject.OrgId),
          clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SetupObject.LocationId),
          clConnObj.GetSqlParam("@rIsBlank", SqlDbType.Bit, SetupObject.IsBlank.ToString()),
          clConnObj.GetSqlParam("@rStockItemCategoryId", SqlDbType.Int, SetupObject.StockItemCategoryId),
                        clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.Int, SetupObject.ItemSubGroupId),
                        clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, SetupObject.ItemMainGroupId) });
        EmployeeList = count.ToList();
      }
      catch (Exception ex)
      {
        // On failure EmployeeList stays the empty list created above, so callers never receive
        // null.
        Serilog.Log.Error(ex.ToString());
      }
      return EmployeeList;
    }
    /// <summary>
    /// To Update StockItem
    /// </summary>
    public async Task<Int64> ModifyStockItemUpdateList(String XML, Int32 CategoryId, String SubCategoryField)
    {
      Int64 StatusCode = 0;
      string SqlCmd = "sCommon.pStockItemUpdate";
      try
      {
        // The procedure's single scalar result becomes the status code; a thrown exception leaves
        // StatusCode at 0.
        StatusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(SqlCmd, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, CategoryId),
          clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, XML),
          clConnObj.GetSqlParam("@rSubCategoryField", SqlDbType.NVarChar, SubCategoryField) }));
      }
      catch (Exception ex)
      {
        Serilog.Log.Error(ex.ToString());
      }
      return StatusCode;
    }
  }
}
