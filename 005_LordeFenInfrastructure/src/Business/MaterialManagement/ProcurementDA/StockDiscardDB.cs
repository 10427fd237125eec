/*
 * Loads and saves stock discards for the user's current store location. Lookups return DataSets
 * from inline SQL or procedures in the sProcurement schema: discard headers by number, discard
 * lines by id, items due for discard up to a date, and the store and reason lists for the screen.
 * SaveDetails posts the edited lines as an XML string together with reason, remark and session
 * values. Every method logs exceptions and then returns an empty DataSet, so a failure shows up as
 * absent tables.
 */
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
  public class StockDiscardDB
  {
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public StockDiscardDB(IOptions<ConnectionStrings> _strConnectionString)
    {
      strConnectionString = _strConnectionString;
    }
    private clConn clConnObj
    {
      get { return new clConn(strConnectionString); }
    }

    /// <summary>
    /// Fetches discard lines by header Id, the value StockDiscardGet returns in its Id column.
    /// </summary>
    public async Task<DataSet> StockDiscardDetailsGet(int Id)
    {
        DataSet ds = new DataSet();
        try
        {
            ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockDiscardDetailsGet]", CommandType.StoredProcedure, new SqlParameter[] {  clConnObj.GetSqlParam("@rStockDiscardId", SqlDbType.Int, Id.ToString()) });
    }
        catch (Exception ex)
        { Serilog.Log.Error(ex, ex.Message); }
    return ds;
}


public async Task<DataSet> StockDiscardGet(string AdjustmentNumber)
    {
      DataSet ds = new DataSet();
      try
      {
        // The header is matched on both number and the session store location, so a number entered
        // at another store yields no rows.
        string sqlcmd = " select Id,FromStoreLocationId,DiscardReasonId,DiscardRemark from sProcurement.tStockDiscard "+
                       "  where Number=@rNumber and FromStoreLocationId=@rstorelocationid";
        ds = await clConnObj.getDataSetAsync(sqlcmd, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, AdjustmentNumber.ToString()),
            clConnObj.GetSqlParam("@rstorelocationid", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()) });
      }
      catch (Exception ex)
      { Serilog.Log.Error(ex, ex.Message); }
      return ds;
    }
    public async Task<DataSet> LoadStockDiscardDetail(DateTime toDate)
    {
      DataSet ds = new DataSet();
      try
      {
        // The date is sent as a yyyy/MM/dd string, so any time part of toDate is dropped; store
        // location and organisation come from the session.
        ds= await clConnObj.getDataSetAsync("[sProcurement].[pStockDiscardExpiryGet]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate.ToString("yyyy/MM/dd")),
            clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
      }
      catch (Exception ex)
      { Serilog.Log.Error(ex, ex.Message); }
      return ds;
    }
    public async Task<DataSet> LoadDropDownList()
    {
      DataSet ds = new DataSet();
      try
      {
        // Two SELECTs in one batch give two tables: store locations of the session location first,
        // then reasons of category 6, both limited to non-obsolete rows of the organisation.
        string sqlcmd = " select id,Title from sIp.tStoreLocationMaster where LocationId=@rLocationId "+
                      "  and IsObsolete=@rIsObsolete and OrgId=@rOrgId ORDER BY Title";
                      sqlcmd = sqlcmd + " select id,Title from sCommon.tReasonMaster where OrgId=@rOrgId "+
                      "  and IsObsolete=@rIsObsolete and ReasonCategoryId in (6)";
        ds = await clConnObj.getDataSetAsync(sqlcmd, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (false).ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()) });
      }
      catch (Exception ex)
      { Serilog.Log.Error(ex, ex.Message); }
      return ds;
    }
    public async Task<DataSet> SaveDetails( string remarks, string stringDepartmentXml, int reasonId)
    {
        DataSet ds = new DataSet();
        try
        {
             // Null remarks or detail XML are sent as empty strings; organisation, store, location
             // and creating user all come from the session, so the saved discard is tied to the
             // logged-in user's context.
             ds = await clConnObj.getDataSetAsync("sProcurement.pStockDiscard_New", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, stringDepartmentXml ?? ""), clConnObj.GetSqlParam("@rReasonId",SqlDbType.Int, reasonId.ToString()), 
            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, remarks ?? ""),clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), 
            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()), 
            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()) });
           
        }
        catch (Exception ex)
        { Serilog.Log.Error(ex, ex.Message); }
        return ds;
    }
    }
}
